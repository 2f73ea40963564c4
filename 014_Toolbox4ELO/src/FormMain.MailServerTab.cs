/*
 * Builds the mail server tab's controls and provides HTTP download helpers. BuildMailServerTab
 * stacks three areas: discovered server settings with action buttons, database credentials with a
 * read-only discovery log, and a domain grid beside an account grid with a create-account row. Its
 * button clicks and the domain grid's focus change are wired to the tab's handlers. The two grids
 * are bound to the mailDomains and mailAccounts collections, and the account controls start
 * disabled. CreateToolboxHttpClient configures the client that both download helpers create and
 * dispose on each call: one blocks and returns text, the other streams to a temporary file and
 * then replaces the target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraTab;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.DXErrorProvider;



namespace Toolbox4ELO
{
    public partial class FormMain
    {
        /// <summary>
        /// Creates every control field this tab uses, so this must run before any handler reads
        /// txtMailServerType, the grids or the create-account inputs. Each call builds new
        /// instances and adds them to tabPage.
        /// </summary>
        private void BuildMailServerTab(XtraTabPage tabPage)
        {
            // Root rows are 205 px for settings, 120 px for database credentials and the discovery
            // memo, and the remainder for the grids. The settings table needs 6 × 28 = 168 px plus
            // 16 px of padding, which is 184 px and fits within 205.
            var root = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3, Padding = new Padding(12) };
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 205F));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 120F));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tabPage.Controls.Add(root);

            var settings = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 6, Padding = new Padding(8) };
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            // One fixed 28 px style for each of the six settings rows; the loop count must match
            // RowCount.
            for (int i = 0; i < 6; i++) settings.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            txtMailServerType = new TextEdit { Dock = DockStyle.Fill };
            // The server type, paths and password status are display-only, so the user cannot edit
            // them here.
            txtMailServerType.Properties.ReadOnly = true;
            txtMailServerBinPath = new TextEdit { Dock = DockStyle.Fill };
            txtMailServerBinPath.Properties.ReadOnly = true;
            txtMailServerIniPath = new TextEdit { Dock = DockStyle.Fill };
            txtMailServerIniPath.Properties.ReadOnly = true;
            txtMailAdminPasswordStatus = new TextEdit { Dock = DockStyle.Fill };
            txtMailAdminPasswordStatus.Properties.ReadOnly = true;

            cmbMailDatabaseType = new ComboBoxEdit { Dock = DockStyle.Fill };
            cmbMailDatabaseType.Properties.Items.AddRange(new object[] { "MSSQL", "MYSQL" });
            // DisableTextEditor blocks free typing, so the selection can only be one of the two
            // listed values.
            cmbMailDatabaseType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            txtMailDatabaseServer = new TextEdit { Dock = DockStyle.Fill };
            txtMailDatabasePort = new TextEdit { Dock = DockStyle.Fill };
            txtMailDatabaseName = new TextEdit { Dock = DockStyle.Fill };
            txtMailDatabaseUser = new TextEdit { Dock = DockStyle.Fill };
            txtMailDatabasePassword = new TextEdit { Dock = DockStyle.Fill };
            txtMailDatabasePassword.Properties.UseSystemPasswordChar = true;

            var reloadMailButton = new SimpleButton { Text = "Reload mail server", Dock = DockStyle.Left, Width = 150 };
            reloadMailButton.Click += BtnReloadMailServer_Click;
            var resetMailPasswordButton = new SimpleButton { Text = "Reset admin password", Dock = DockStyle.Left, Width = 150 };
            resetMailPasswordButton.Click += BtnResetMailAdminPassword_Click;
            // Unlike the reload and reset buttons, which are locals, the save and load buttons are
            // kept in fields and stay reachable after this method returns.
            btnSaveMailServerConfig = new SimpleButton { Text = "Save MailServer config", Dock = DockStyle.Left, Width = 165 };
            btnSaveMailServerConfig.Click += BtnSaveMailServerConfig_Click;
            btnLoadMailData = new SimpleButton { Text = "Load domains/accounts", Dock = DockStyle.Left, Width = 160 };
            btnLoadMailData.Click += BtnLoadMailData_Click;
            var actionFlow = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = true, FlowDirection = FlowDirection.LeftToRight };
            actionFlow.Controls.Add(reloadMailButton);
            actionFlow.Controls.Add(resetMailPasswordButton);
            actionFlow.Controls.Add(btnSaveMailServerConfig);
            actionFlow.Controls.Add(btnLoadMailData);

            settings.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "Mail server", Dock = DockStyle.Fill }, 0, 0);
            settings.Controls.Add(txtMailServerType, 1, 0);
            settings.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "Install bin", Dock = DockStyle.Fill }, 2, 0);
            settings.Controls.Add(txtMailServerBinPath, 3, 0);
            settings.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "INI file", Dock = DockStyle.Fill }, 0, 1);
            settings.Controls.Add(txtMailServerIniPath, 1, 1);
            // The INI path spans columns 1–3, because a full file path needs more room than the
            // half-width value columns give it.
            settings.SetColumnSpan(txtMailServerIniPath, 3);
            settings.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "Admin password", Dock = DockStyle.Fill }, 0, 2);
            settings.Controls.Add(txtMailAdminPasswordStatus, 1, 2);
            settings.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "Actions", Dock = DockStyle.Fill }, 0, 3);
            settings.Controls.Add(actionFlow, 1, 3);
            // The action buttons span columns 1–3. WrapContents lets them move to a second line
            // when the form is narrow.
            settings.SetColumnSpan(actionFlow, 3);
            settings.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "DB type", Dock = DockStyle.Fill }, 0, 4);
            settings.Controls.Add(cmbMailDatabaseType, 1, 4);
            settings.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "DB server", Dock = DockStyle.Fill }, 2, 4);
            settings.Controls.Add(txtMailDatabaseServer, 3, 4);
            settings.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "DB port", Dock = DockStyle.Fill }, 0, 5);
            settings.Controls.Add(txtMailDatabasePort, 1, 5);
            settings.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "DB name", Dock = DockStyle.Fill }, 2, 5);
            settings.Controls.Add(txtMailDatabaseName, 3, 5);

            // In the root's 120 px row, the 32 px credentials row and 16 px of padding leave about
            // 72 px for the discovery memo below.
            var dbOnly = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 2, Padding = new Padding(8) };
            dbOnly.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            dbOnly.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            dbOnly.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            dbOnly.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            dbOnly.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            dbOnly.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            dbOnly.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "DB user", Dock = DockStyle.Fill }, 0, 0);
            dbOnly.Controls.Add(txtMailDatabaseUser, 1, 0);
            dbOnly.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "DB password", Dock = DockStyle.Fill }, 2, 0);
            dbOnly.Controls.Add(txtMailDatabasePassword, 3, 0);
            memoMailServerDiscovery = new MemoEdit { Dock = DockStyle.Fill };
            memoMailServerDiscovery.Properties.ReadOnly = true;
            memoMailServerDiscovery.Properties.WordWrap = true;
            dbOnly.Controls.Add(memoMailServerDiscovery, 0, 1);
            // The memo spans all four columns so long discovery text wraps across the full width.
            dbOnly.SetColumnSpan(memoMailServerDiscovery, 4);

            var crud = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
            crud.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
            // Domains take 35% of the width and the account area takes the remaining 65%.
            crud.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65F));

            // The grid is bound at construction to the mailDomains collection, so it shows
            // whatever that collection holds.
            gridMailDomains = new DevExpress.XtraGrid.GridControl { Dock = DockStyle.Fill, DataSource = mailDomains };
            // The view is created with the grid as owner, set as MainView and registered in
            // ViewCollection, so the grid renders through it.
            viewMailDomains = new DevExpress.XtraGrid.Views.Grid.GridView(gridMailDomains);
            gridMailDomains.MainView = viewMailDomains;
            gridMailDomains.ViewCollection.Add(viewMailDomains);
            viewMailDomains.OptionsView.ShowGroupPanel = false;
            // Editing in the grid is off, so rows cannot be changed in place. Changes go through
            // the buttons and the create row instead.
            viewMailDomains.OptionsBehavior.Editable = false;
            // Column field names such as DomainName and Active must match property names on the
            // bound items, or the cells stay empty.
            viewMailDomains.Columns.AddVisible("DomainName", "Domain");
            viewMailDomains.Columns.AddVisible("Active", "Active");
            // Moving the focus to another domain row raises ViewMailDomains_FocusedRowChanged.
            viewMailDomains.FocusedRowChanged += ViewMailDomains_FocusedRowChanged;

            var accountArea = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3 };
            accountArea.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            accountArea.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            // 72 px fits the create area: a 26 px hint row, a 30 px input row and 16 px of
            // padding.
            accountArea.RowStyles.Add(new RowStyle(SizeType.Absolute, 72F));
            var accountActions = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, Padding = new Padding(8, 4, 8, 4) };
            btnEnableMailAccount = new SimpleButton { Text = "Enable selected", Width = 120 };
            btnEnableMailAccount.Click += BtnEnableMailAccount_Click;
            btnDisableMailAccount = new SimpleButton { Text = "Disable selected", Width = 120 };
            btnDisableMailAccount.Click += BtnDisableMailAccount_Click;
            accountActions.Controls.Add(btnEnableMailAccount);
            accountActions.Controls.Add(btnDisableMailAccount);
            gridMailAccounts = new DevExpress.XtraGrid.GridControl { Dock = DockStyle.Fill, DataSource = mailAccounts };
            viewMailAccounts = new DevExpress.XtraGrid.Views.Grid.GridView(gridMailAccounts);
            gridMailAccounts.MainView = viewMailAccounts;
            gridMailAccounts.ViewCollection.Add(viewMailAccounts);
            viewMailAccounts.OptionsView.ShowGroupPanel = false;
            viewMailAccounts.OptionsBehavior.Editable = false;
            viewMailAccounts.Columns.AddVisible("DomainName", "Domain");
            viewMailAccounts.Columns.AddVisible("AccountAddress", "Account");
            viewMailAccounts.Columns.AddVisible("Active", "Active");
            viewMailAccounts.Columns.AddVisible("PasswordEncryption", "PW type");

            var createArea = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 5, RowCount = 2, Padding = new Padding(8) };
            createArea.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            createArea.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            createArea.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            createArea.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            // The fifth column is a fixed 140 px so the Create account button keeps its size while
            // the two input columns share the rest.
            createArea.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            createArea.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            createArea.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            txtMailNewAccountLocalPart = new TextEdit { Dock = DockStyle.Fill };
            txtMailNewAccountPassword = new TextEdit { Dock = DockStyle.Fill };
            txtMailNewAccountPassword.Properties.UseSystemPasswordChar = true;
            btnCreateMailAccount = new SimpleButton { Text = "Create account", Dock = DockStyle.Fill };
            btnCreateMailAccount.Click += BtnCreateMailAccount_Click;
            var createHint = new DevExpress.XtraEditors.LabelControl { Text = "Select a domain on the left, then create a new account. Passwords are stored as salted SHA256.", Dock = DockStyle.Fill, AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical };
            createArea.Controls.Add(createHint, 0, 0);
            createArea.SetColumnSpan(createHint, 5);
            createArea.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "Local part", Dock = DockStyle.Fill }, 0, 1);
            createArea.Controls.Add(txtMailNewAccountLocalPart, 1, 1);
            createArea.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "Password", Dock = DockStyle.Fill }, 2, 1);
            createArea.Controls.Add(txtMailNewAccountPassword, 3, 1);
            createArea.Controls.Add(btnCreateMailAccount, 4, 1);
            accountArea.Controls.Add(accountActions, 0, 0);
            accountArea.Controls.Add(gridMailAccounts, 0, 1);
            accountArea.Controls.Add(createArea, 0, 2);
            crud.Controls.Add(gridMailDomains, 0, 0);
            crud.Controls.Add(accountArea, 1, 0);

            root.Controls.Add(settings, 0, 0);
            root.Controls.Add(dbOnly, 0, 1);
            root.Controls.Add(crud, 0, 2);
            // Called last, after every control exists, so the account controls start disabled.
            SetMailCrudEnabled(false);
        }

        /// <summary>
        /// By default the proxy is bypassed. Only useProxy = true keeps the handler's default proxy
        /// behaviour.
        /// </summary>
        private HttpClient CreateToolboxHttpClient(bool useProxy = false)
        {
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = true,
                AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate
            };
            // With useProxy false, UseProxy is set to false and Proxy is cleared, so requests go
            // direct. With true, the handler's defaults are left unchanged.
            if (!useProxy)
            {
                handler.UseProxy = useProxy;
                handler.Proxy = null;
            }

            // The 5-minute timeout and the Toolbox4ELO/1.0 User-Agent apply to every request from
            // this client. Callers dispose the client, which also disposes its handler.
            var client = new HttpClient(handler)
            {
                Timeout = TimeSpan.FromMinutes(5)
            };
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Toolbox4ELO/1.0");
            return client;
        }

        /// <summary>
        /// Blocks the calling thread until the whole body has been read. GetAwaiter().GetResult()
        /// rethrows the original exception rather than wrapping it in an AggregateException.
        /// </summary>
        private string DownloadStringWithHttpClient(string url)
        {
            using (var client = CreateToolboxHttpClient())
            using (var response = client.GetAsync(url, HttpCompletionOption.ResponseContentRead).GetAwaiter().GetResult())
            {
                // Any non-success status throws HttpRequestException here, so the caller never
                // receives an error page as the result.
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Returns true on success. Every failure surfaces as an exception instead of a false
        /// result.
        /// </summary>
        private async Task<bool> DownloadFileWithHttpClient(string url, string targetFile)
        {
            var targetDirectory = Path.GetDirectoryName(targetFile);
            // GetDirectoryName returns an empty value for a bare file name, and in that case no
            // directory is created.
            if (!string.IsNullOrWhiteSpace(targetDirectory) && !Directory.Exists(targetDirectory))
            {
                Directory.CreateDirectory(targetDirectory);
            }

            // The data is written to "<target>.download" first. Any leftover temp file is deleted
            // so the new download does not mix with stale bytes.
            var tempFile = targetFile + ".download";
            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }

            using (var client = CreateToolboxHttpClient())
            using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                using (var sourceStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                using (var fileStream = new FileStream(tempFile, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // Copies in 128560-byte chunks using synchronous Read and Write calls, even
                    // though the method itself is async.
                    var buffer = new byte[128560];
                    int read;
                    while ((read = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fileStream.Write(buffer, 0, read);
                    }

                    // Flushes buffered bytes to disk before the stream is disposed and the file is
                    // moved.
                    fileStream.Flush();
                }
            }

            // File.Move throws if the destination exists, so the old target is deleted first. If
            // the download fails earlier, the existing target is left untouched and the temp file
            // may remain.
            if (File.Exists(targetFile))
            {
                File.Delete(targetFile);
            }

            // The completed file only appears under the target name after every byte has been
            // written.
            File.Move(tempFile, targetFile);
            return true;
        }
    }
}
