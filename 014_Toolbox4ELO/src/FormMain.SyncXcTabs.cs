/*
 * Builds the controls for two configuration tabs on the main form: one for ELOSync and one for ELO
 * XC. Each builder nests TableLayoutPanels, puts labels and editors into fixed cells, and stores
 * the editors and grids in form fields so that the click handlers wired here can read and write
 * them. The grids are bound to the syncRepositories, syncCertificates and xcMailboxes collections,
 * so rows added or edited in the UI land directly in those lists. BuildEloSyncTab also creates the
 * Logs page and attaches it to tabMain. The static regexes at the end split log lines into fields
 * and pick out script event names.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EloCmd;
using Belveza.Azure.Common.Authentication;
using Toolbox4ELO.Class;
using Toolbox4ELO.Code;

namespace Toolbox4ELO
{
    public partial class FormMain : XtraForm
    {
        /// <summary>
        /// Fills the given page with a four-row layout: a header with file info and action buttons,
        /// a discovery memo, the Azure and database settings, and sub-tabs for repositories,
        /// certificates and Serilog.
        /// </summary>
        private void BuildEloSyncTab(XtraTabPage tabPage)
        {
            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 4,
                Padding = new Padding(12)
            };
            // Row heights are 98, 92 and 162 pixels for the header, the memo and the settings
            // panel, and the tabs take whatever height remains.
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 98F));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 92F));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 162F));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tabPage.Controls.Add(root);

            // The header grid uses one row per line: EXE path, version, AppSettings path and the
            // Oracle warning, with label, value and button columns.
            var top = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                RowCount = 4,
                Padding = new Padding(8)
            };
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 330F));
            // This replaces the 330-pixel style added just above, so the button column is 600
            // pixels wide.
            top.ColumnStyles[2] = new ColumnStyle(SizeType.Absolute, 600F);
            // The first row is 32 pixels high to fit the buttons, and the other three text rows
            // are 22 pixels high.
            for (var i = 0; i < 4; i++) top.RowStyles.Add(new RowStyle(SizeType.Absolute, i == 0 ? 32F : 22F));

            // These three fields are read-only, so their values come from code and not from
            // typing.
            txtSyncExePath = new TextEdit { Dock = DockStyle.Fill, Properties = { ReadOnly = true } };
            txtSyncVersion = new TextEdit { Dock = DockStyle.Fill, Properties = { ReadOnly = true } };
            txtSyncConfigPath = new TextEdit { Dock = DockStyle.Fill, Properties = { ReadOnly = true } };
            txtSyncAzureInstance = new TextEdit { Dock = DockStyle.Fill };
            txtSyncAzureDomain = new TextEdit { Dock = DockStyle.Fill };
            txtSyncAzureClientId = new TextEdit { Dock = DockStyle.Fill };
            txtSyncAzureTenantId = new TextEdit { Dock = DockStyle.Fill };
            txtSyncAzureClientSecret = new TextEdit { Dock = DockStyle.Fill };
            txtSyncCallbackPath = new TextEdit { Dock = DockStyle.Fill };
            // The text editor is disabled, so the user can only pick one of the four listed
            // database kinds.
            txtSyncDatabase = new ComboBoxEdit { Dock = DockStyle.Fill };
            txtSyncDatabase.Properties.Items.AddRange(new object[] { "SqLite", "Postgres", "MsSql", "Oracle" });
            txtSyncDatabase.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // Changing the database re-runs the Oracle check against the major version parsed from
            // the version box at that moment, so the warning follows both values.
            txtSyncDatabase.EditValueChanged += (_, __) => UpdateOracleSupportWarning(ParseMajorVersion(txtSyncVersion.Text));
            txtSyncConnectionString = new TextEdit { Dock = DockStyle.Fill };

            // Each button is a fixed 140x26 pixels with a 4-pixel margin, so the four take 4 ×
            // (140 + 8) = 592 pixels, which fits in the 600-pixel column.
            var btnReloadSync = new SimpleButton { Text = "Reload ELOSync config", AutoSize = false, Width = 140, Height = 26, Margin = new Padding(4) };
            btnReloadSync.Click += BtnReloadSync_Click;
            var btnSaveSync = new SimpleButton { Text = "Save ELOSync config", AutoSize = false, Width = 140, Height = 26, Margin = new Padding(4) };
            btnSaveSync.Click += BtnSaveSync_Click;
            var btnInstallSync = new SimpleButton { Text = "Install ELOSync", AutoSize = false, Width = 140, Height = 26, Margin = new Padding(4) };
            btnInstallSync.Click += BtnInstallSync_Click;
            var btnFillRepos = new SimpleButton { Text = "Fill repos from SSO", AutoSize = false, Width = 140, Height = 26, Margin = new Padding(4) };
            btnFillRepos.Click += BtnFillRepos_Click;
            // Wrapping is off, so the four buttons stay on a single line in the 32-pixel header
            // row.
            var syncButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoSize = false,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false
            };
            syncButtons.Controls.Add(btnReloadSync);
            syncButtons.Controls.Add(btnSaveSync);
            syncButtons.Controls.Add(btnInstallSync);
            syncButtons.Controls.Add(btnFillRepos);

            // Controls.Add takes column then row, so each label sits in column 0 next to its value
            // in column 1.
            top.Controls.Add(new LabelControl { Text = "ELO-Sync EXE", Dock = DockStyle.Fill }, 0, 0);
            top.Controls.Add(txtSyncExePath, 1, 0);
            top.Controls.Add(syncButtons, 2, 0);
            top.Controls.Add(new LabelControl { Text = "Version", Dock = DockStyle.Fill }, 0, 1);
            top.Controls.Add(txtSyncVersion, 1, 1);
            top.Controls.Add(new LabelControl { Text = "AppSettings", Dock = DockStyle.Fill }, 0, 2);
            top.Controls.Add(txtSyncConfigPath, 1, 2);
            top.Controls.Add(new LabelControl { Text = "Oracle support", Dock = DockStyle.Fill }, 0, 3);
            // The Oracle warning spans the value and button columns and grows only vertically, so
            // long text wraps instead of widening the header.
            lblSyncOracleWarning = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical
            };
            top.Controls.Add(lblSyncOracleWarning, 1, 3);
            top.SetColumnSpan(lblSyncOracleWarning, 2);

            // The discovery output is read-only and word-wrapped to fit the fixed 92-pixel row.
            memoSyncDiscovery = new MemoEdit { Dock = DockStyle.Fill };
            memoSyncDiscovery.Properties.ReadOnly = true;
            memoSyncDiscovery.Properties.WordWrap = true;

            // The settings panel pairs a 120-pixel label column with a 50% value column, twice per
            // row, giving four rows of two settings each.
            var databasePanel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 4,
                RowCount = 4,
                Padding = new Padding(8)
            };
            databasePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            databasePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            databasePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            databasePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            for (var i = 0; i < 4; i++) databasePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));

            databasePanel.Controls.Add(new LabelControl { Text = "Instance", Dock = DockStyle.Fill }, 0, 0);
            databasePanel.Controls.Add(txtSyncAzureInstance, 1, 0);
            databasePanel.Controls.Add(new LabelControl { Text = "Domain", Dock = DockStyle.Fill }, 2, 0);
            databasePanel.Controls.Add(txtSyncAzureDomain, 3, 0);
            databasePanel.Controls.Add(new LabelControl { Text = "ClientId", Dock = DockStyle.Fill }, 0, 1);
            databasePanel.Controls.Add(txtSyncAzureClientId, 1, 1);
            databasePanel.Controls.Add(new LabelControl { Text = "TenantId", Dock = DockStyle.Fill }, 2, 1);
            databasePanel.Controls.Add(txtSyncAzureTenantId, 3, 1);
            databasePanel.Controls.Add(new LabelControl { Text = "ClientSecret", Dock = DockStyle.Fill }, 0, 2);
            databasePanel.Controls.Add(txtSyncAzureClientSecret, 1, 2);
            databasePanel.Controls.Add(new LabelControl { Text = "CallbackPath", Dock = DockStyle.Fill }, 2, 2);
            databasePanel.Controls.Add(txtSyncCallbackPath, 3, 2);
            databasePanel.Controls.Add(new LabelControl { Text = "Database", Dock = DockStyle.Fill }, 0, 3);
            databasePanel.Controls.Add(txtSyncDatabase, 1, 3);
            databasePanel.Controls.Add(new LabelControl { Text = "ConnectionString", Dock = DockStyle.Fill }, 2, 3);
            databasePanel.Controls.Add(txtSyncConnectionString, 3, 3);

            // The grid keeps a reference to the syncRepositories instance given here, so that
            // collection must exist before this method runs, and assigning a new collection to the
            // field later would not rebind the grid.
            gridSyncRepositories = new GridControl
            {
                Dock = DockStyle.Fill,
                DataSource = syncRepositories
            };
            viewSyncRepositories = new GridView(gridSyncRepositories);
            gridSyncRepositories.MainView = viewSyncRepositories;
            gridSyncRepositories.ViewCollection.Add(viewSyncRepositories);
            // The new-item row at the bottom lets the user add repositories, and Click mode opens
            // a cell editor on the first click.
            viewSyncRepositories.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            viewSyncRepositories.OptionsView.ShowGroupPanel = false;
            viewSyncRepositories.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            // Binding through nameof keeps each column tied to its property if the property is
            // renamed, and the captions are the lowercase names.
            viewSyncRepositories.Columns.AddVisible(nameof(EloSyncRepositoryRow.Name), "name");
            viewSyncRepositories.Columns.AddVisible(nameof(EloSyncRepositoryRow.Key), "key");
            viewSyncRepositories.Columns.AddVisible(nameof(EloSyncRepositoryRow.Url), "url");
            viewSyncRepositories.Columns.AddVisible(nameof(EloSyncRepositoryRow.WebClientUrl), "webclienturl");
            viewSyncRepositories.Columns.AddVisible(nameof(EloSyncRepositoryRow.OAuthCallbackUrl), "oauthcallbackurl");
            // The loginmode column gets a dropdown with two suggested values, and registering it
            // in RepositoryItems makes the grid own it. Its text editor is not disabled, unlike
            // the Database combo.
            var loginModeColumn = viewSyncRepositories.Columns.AddVisible(nameof(EloSyncRepositoryRow.LoginMode), "loginmode");
            var loginModeEdit = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            loginModeEdit.Items.AddRange(new object[] { "ELOauth", "ELOauth2" });
            gridSyncRepositories.RepositoryItems.Add(loginModeEdit);
            loginModeColumn.ColumnEdit = loginModeEdit;

            // The certificate grid follows the same pattern as the repository grid and is bound to
            // syncCertificates.
            gridSyncCertificates = new GridControl
            {
                Dock = DockStyle.Fill,
                DataSource = syncCertificates
            };
            viewSyncCertificates = new GridView(gridSyncCertificates);
            gridSyncCertificates.MainView = viewSyncCertificates;
            gridSyncCertificates.ViewCollection.Add(viewSyncCertificates);
            viewSyncCertificates.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            viewSyncCertificates.OptionsView.ShowGroupPanel = false;
            viewSyncCertificates.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            viewSyncCertificates.Columns.AddVisible(nameof(EloSyncCertificateRow.SourceType), "SourceType");
            viewSyncCertificates.Columns.AddVisible(nameof(EloSyncCertificateRow.CertificateDiskPath), "CertificateDiskPath");
            viewSyncCertificates.Columns.AddVisible(nameof(EloSyncCertificateRow.CertificatePassword), "CertificatePassword");

            // The Serilog path and the rolling interval are edited on their own sub-tab. The
            // interval list is fixed to six values and cannot be typed.
            txtSyncSerilogPath = new TextEdit { Dock = DockStyle.Fill };
            cmbSyncSerilogRollingInterval = new ComboBoxEdit { Dock = DockStyle.Left, Width = 180 };
            cmbSyncSerilogRollingInterval.Properties.Items.AddRange(new object[] { "Infinite", "Year", "Month", "Day", "Hour", "Minute" });
            cmbSyncSerilogRollingInterval.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

            // The inner tab control holds only three pages, because the Logs page is placed on the
            // top-level tabMain instead.
            var tabs = new XtraTabControl { Dock = DockStyle.Fill };
            var repoTab = new XtraTabPage { Text = "Repositories" };
            var certificateTab = new XtraTabPage { Text = "AzureAd Certificates" };
            var serilogTab = new XtraTabPage { Text = "Serilog" };
            tabLogs = new XtraTabPage { Text = "Logs" };
            tabs.TabPages.AddRange(new[] { repoTab, certificateTab, serilogTab });
            try
            {
                // Checking for null and Contains avoids a second copy of the Logs page if this
                // builder runs again, and skips attaching it when tabMain is not set.
                if (tabMain != null && !tabMain.TabPages.Contains(tabLogs))
                {
                    tabMain.TabPages.Add(tabLogs);
                }
            }
            catch { }
            repoTab.Controls.Add(gridSyncRepositories);
            certificateTab.Controls.Add(gridSyncCertificates);
            // The Logs page is filled whether or not it was attached to tabMain.
            BuildLogsTab(tabLogs);

            // The Serilog panel has two 32-pixel rows for path and interval, and a stretching
            // third row for the hint.
            var serilogPanel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 3,
                Padding = new Padding(12)
            };
            serilogPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            serilogPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            serilogPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            serilogPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            serilogPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            serilogPanel.Controls.Add(new LabelControl { Text = "Output log file", Dock = DockStyle.Fill }, 0, 0);
            serilogPanel.Controls.Add(txtSyncSerilogPath, 1, 0);
            serilogPanel.Controls.Add(new LabelControl { Text = "Rolling interval", Dock = DockStyle.Fill }, 0, 1);
            serilogPanel.Controls.Add(cmbSyncSerilogRollingInterval, 1, 1);
            var serilogHintLabel = new LabelControl
            {
                Text = "Manages the Serilog file sink variant under Serilog > WriteTo > Name=File.",
                Dock = DockStyle.Fill,
                AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical
            };
            serilogPanel.Controls.Add(serilogHintLabel, 0, 2);
            serilogPanel.SetColumnSpan(serilogHintLabel, 2);
            serilogTab.Controls.Add(serilogPanel);

            // Each child goes into the root row whose height was set at the top: header, memo,
            // settings, then tabs.
            root.Controls.Add(top, 0, 0);
            root.Controls.Add(memoSyncDiscovery, 0, 1);
            root.Controls.Add(databasePanel, 0, 2);
            root.Controls.Add(tabs, 0, 3);
        }

        /// <summary>
        /// Fills the given page with a 260-pixel settings form above a mailbox grid that takes the
        /// rest of the height.
        /// </summary>
        private void BuildEloXcTab(XtraTabPage tabPage)
        {
            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Padding = new Padding(12)
            };
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 260F));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tabPage.Controls.Add(root);

            // The form has eight rows. Row 5 is 38 pixels high for the action buttons, and the
            // others are 30 pixels.
            var form = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 4,
                RowCount = 8,
                Padding = new Padding(8)
            };
            form.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            form.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            form.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            form.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            for (var i = 0; i < 8; i++)
            {
                form.RowStyles.Add(new RowStyle(SizeType.Absolute, i == 5 ? 38F : 30F));
            }

            // The XC type is limited to EWS or Graph because its text editor is disabled.
            cmbXcType = new ComboBoxEdit { Dock = DockStyle.Fill };
            cmbXcType.Properties.Items.AddRange(new object[] { "EWS", "Graph" });
            cmbXcType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            txtXcClientId = new TextEdit { Dock = DockStyle.Fill };
            txtXcCertificateThumbprint = new ButtonEdit { Dock = DockStyle.Fill };
            // The default button is removed first. That makes Plus index 0 and Ellipsis index 1,
            // so the ButtonClick handler tells them apart by the button it receives, and
            // reordering these lines changes those indexes.
            txtXcCertificateThumbprint.Properties.Buttons.Clear();
            txtXcCertificateThumbprint.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Plus) { ToolTip = "Create self-signed certificate in LocalMachine\\My" });
            txtXcCertificateThumbprint.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis) { ToolTip = "Choose existing certificate from LocalMachine\\My" });
            txtXcCertificateThumbprint.ButtonClick += TxtXcCertificateThumbprint_ButtonClick;
            // The auth mode is one of two fixed labels, so any code that reads it compares against
            // these exact strings.
            cmbXcAuthMode = new ComboBoxEdit { Dock = DockStyle.Fill };
            cmbXcAuthMode.Properties.Items.AddRange(new object[] { "Interactive (Public)", "Client Secret (Confidential)" });
            cmbXcAuthMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            txtXcRepositoryDirectory = new TextEdit { Dock = DockStyle.Fill };
            txtXcAuthAppId = new TextEdit { Dock = DockStyle.Fill };
            txtXcAuthTenantId = new TextEdit { Dock = DockStyle.Fill };
            txtXcAuthClientSecret = new TextEdit { Dock = DockStyle.Fill };
            // The client secret is shown masked with the system password character.
            txtXcAuthClientSecret.Properties.UseSystemPasswordChar = true;

            var btnSaveXc = new SimpleButton { Text = "Save ELO XC config", Dock = DockStyle.Left, Width = 145 };
            btnSaveXc.Click += BtnSaveXc_Click;
            var btnRegisterXcCertificate = new SimpleButton { Text = "Register certificate", Dock = DockStyle.Left, Width = 145 };
            btnRegisterXcCertificate.Click += BtnRegisterXcCertificate_Click;
            // Save and register are laid out left to right in one non-wrapping strip that spans
            // the whole form width.
            var xcActions = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoSize = true,
                WrapContents = false,
                FlowDirection = FlowDirection.LeftToRight,
                Margin = new Padding(0)
            };
            xcActions.Controls.Add(btnSaveXc);
            xcActions.Controls.Add(btnRegisterXcCertificate);
            // The hint explains the two thumbprint buttons and which application receives the
            // uploaded certificate.
            var xcHintControl = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical,
                Text = "Use '+' to create a self-signed client certificate in LocalMachine\\My, or '...' to choose an existing certificate with private key. The XC ApplicationId above is the target application to receive the uploaded certificate."
            };

            form.Controls.Add(new LabelControl { Text = "Type", Dock = DockStyle.Fill }, 0, 0);
            form.Controls.Add(cmbXcType, 1, 0);
            form.Controls.Add(new LabelControl { Text = "XC ApplicationId", Dock = DockStyle.Fill }, 2, 0);
            form.Controls.Add(txtXcClientId, 3, 0);
            // The thumbprint editor spans columns 1 to 3, so no second field shares its row.
            form.Controls.Add(new LabelControl { Text = "Certificate thumbprint", Dock = DockStyle.Fill }, 0, 1);
            form.Controls.Add(txtXcCertificateThumbprint, 1, 1);
            form.SetColumnSpan(txtXcCertificateThumbprint, 3);
            form.Controls.Add(new LabelControl { Text = "Auth mode", Dock = DockStyle.Fill }, 0, 2);
            form.Controls.Add(cmbXcAuthMode, 1, 2);
            form.Controls.Add(new LabelControl { Text = "Repository dir", Dock = DockStyle.Fill }, 2, 2);
            form.Controls.Add(txtXcRepositoryDirectory, 3, 2);
            form.Controls.Add(new LabelControl { Text = "Auth AppId", Dock = DockStyle.Fill }, 0, 3);
            form.Controls.Add(txtXcAuthAppId, 1, 3);
            form.Controls.Add(new LabelControl { Text = "TenantId", Dock = DockStyle.Fill }, 2, 3);
            form.Controls.Add(txtXcAuthTenantId, 3, 3);
            // The client secret also spans three columns, leaving no paired field on row 4.
            form.Controls.Add(new LabelControl { Text = "ClientSecret", Dock = DockStyle.Fill }, 0, 4);
            form.Controls.Add(txtXcAuthClientSecret, 1, 4);
            form.SetColumnSpan(txtXcAuthClientSecret, 3);
            // The action strip takes row 5 across all four columns, the hint takes row 6, and row
            // 7 has no control.
            form.Controls.Add(xcActions, 0, 5);
            form.SetColumnSpan(xcActions, 4);
            form.Controls.Add(xcHintControl, 0, 6);
            form.SetColumnSpan(xcHintControl, 4);

            // The mailbox grid is bound to xcMailboxes with one EmailAddress column, and the user
            // adds new addresses through the bottom new-item row.
            gridXcMailboxes = new GridControl
            {
                Dock = DockStyle.Fill,
                DataSource = xcMailboxes
            };
            viewXcMailboxes = new GridView(gridXcMailboxes);
            gridXcMailboxes.MainView = viewXcMailboxes;
            gridXcMailboxes.ViewCollection.Add(viewXcMailboxes);
            viewXcMailboxes.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            viewXcMailboxes.OptionsView.ShowGroupPanel = false;
            viewXcMailboxes.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            viewXcMailboxes.Columns.AddVisible(nameof(EloXcMailboxRow.EmailAddress), "E-Mail Address");

            root.Controls.Add(form, 0, 0);
            root.Controls.Add(gridXcMailboxes, 0, 1);
        }

        /// <summary>
        /// Splits one log line into named groups. For example, "12:34:56.789 INFO w1 r42 (Src) -
        /// hello" gives time 12:34:56.789, worker w1, request r42, source Src and message hello;
        /// the word after the time is matched but not captured. The pattern is anchored at both
        /// ends, so a line without this prefix fails to match as a whole.
        /// </summary>
        private static readonly Regex IxLogLineRegex = new Regex(
            @"^(?<time>\d{2}:\d{2}:\d{2}\.\d{3})\s+\w+\s+(?<worker>[^\s]+)\s+(?<request>[^\s]+)\s+\((?<source>[^)]*)\)\s*-\s*(?<message>.*)$",
            RegexOptions.Compiled);

        /// <summary>
        /// Finds a script event anywhere in a text rather than across a whole line. For example, "]
        /// save.js: [onAfterSave" gives script save.js and event onAfterSave. The script name may
        /// not contain a colon or whitespace, and the event name must start with onBefore or
        /// onAfter.
        /// </summary>
        private static readonly Regex IxEventRegex = new Regex(
            @"\]\s+(?<script>[^:\s]+\.js):\s+\[(?<event>on(?:Before|After)[A-Za-z0-9_]+)",
            RegexOptions.Compiled);

        /// <summary>
        /// Eight lowercase extension names, in which "eloxc" and "xc" are separate entries.
        /// </summary>
        private static readonly string[] KnownExtensionNames =
        {
            "ftp4elo", "ddi4elo", "eloxc", "xc", "elosync", "eloam", "ecmproxy", "businesssolutions"
        };
    }
}
