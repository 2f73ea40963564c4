/*
 * Moves the ELO XC settings between the form's editors and a JSON config file, and builds the
 * Database tab. That tab detects a local Oracle installation, shows what it found, and prepares an
 * Oracle server for ELO by creating tablespaces and users and then producing a .NET connection
 * string. Detection starts from fixed defaults (XE, TCP, port 1521, this machine's name). It
 * collects Oracle root folders from ORACLE_HOME and the fixed drives, locates the TNS admin
 * folder, and lets entries parsed from tnsnames.ora override those defaults. The refresh handler,
 * the connection-string button and the preparation routine each rerun detection, so every click
 * reflects the current disk state. BuildDatabaseTab must run before RefreshDatabaseDetection,
 * because it creates the editors and memos that detection writes into.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Belveza.Azure.Graph;
using Belveza.Forms;
using Belveza.Security;

namespace Toolbox4ELO
{
    public partial class FormMain : XtraForm
    {

        /// <summary>
        /// Clears the mailbox list, fills blank editors with defaults, and then, if the config file
        /// exists, overwrites each editor from the JSON, falling back to a default for each missing
        /// key. Any failure, such as malformed JSON or a locked file, is only reported in an alert.
        /// In that case the editors and the mailbox list can be left partly filled.
        /// </summary>
        private void LoadEloXcConfiguration()
        {
            try
            {
                // Clearing first keeps a reload from appending duplicate rows to the ones already
                // in the grid.
                xcMailboxes.Clear();

                // Defaults go only into a combo that has items and is still blank, so a value the
                // user typed earlier survives when no file exists.
                if (cmbXcType != null && cmbXcType.Properties.Items.Count > 0 && string.IsNullOrWhiteSpace(GetEditorText(cmbXcType)))
                    SetEditorText(cmbXcType, "Graph");

                if (cmbXcAuthMode != null && cmbXcAuthMode.Properties.Items.Count > 0 && string.IsNullOrWhiteSpace(GetEditorText(cmbXcAuthMode)))
                    SetEditorText(cmbXcAuthMode, "Interactive (Public)");

                if (txtXcRepositoryDirectory != null && string.IsNullOrWhiteSpace(GetEditorText(txtXcRepositoryDirectory)))
                    SetEditorText(txtXcRepositoryDirectory, GetDefaultRepositoryDirectory());

                // Returning here also skips the empty-row step at the end, so with no config file
                // the mailbox grid starts with no rows at all.
                string configPath = GetEloXcConfigPath();
                if (!File.Exists(configPath))
                    return;

                string json = File.ReadAllText(configPath, Encoding.UTF8);
                JObject root = JObject.Parse(json);

                // An absent key or a JSON null casts to null, so the fallback after ?? applies. An
                // object or array value makes the string cast throw, which ends in the catch
                // alert.
                SetEditorText(cmbXcType, (string)root["type"] ?? "Graph");
                SetEditorText(txtXcClientId, (string)root["clientId"] ?? string.Empty);
                SetEditorText(txtXcCertificateThumbprint, (string)root["certificateThumbprint"] ?? string.Empty);
                SetEditorText(cmbXcAuthMode, (string)root["authMode"] ?? "Interactive (Public)");
                SetEditorText(txtXcRepositoryDirectory, (string)root["repositoryDir"] ?? GetDefaultRepositoryDirectory());
                SetEditorText(txtXcAuthAppId, (string)root["authAppId"] ?? string.Empty);
                SetEditorText(txtXcAuthTenantId, (string)root["authTenantId"] ?? string.Empty);
                SetEditorText(txtXcAuthClientSecret, (string)root["authClientSecret"] ?? string.Empty);
                // The endpoint has no editor; it is kept in a field so that SaveEloXcConfiguration
                // can write it back unchanged.
                xcAzureEndpoint = (string)root["azureEndpoint"];

                // The "as" cast makes a missing or non-array "mailboxes" value behave like an
                // empty list. OfType then skips any array element that is not an object.
                JArray mailboxes = root["mailboxes"] as JArray;
                if (mailboxes != null)
                {
                    foreach (JObject item in mailboxes.OfType<JObject>())
                    {
                        // Addresses are trimmed and blank ones skipped, but duplicates are kept as
                        // separate rows.
                        string email = ((string)item["emailAddress"] ?? string.Empty).Trim();
                        if (string.IsNullOrWhiteSpace(email))
                            continue;

                        xcMailboxes.Add(new EloXcMailboxRow
                        {
                            EmailAddress = email
                        });
                    }
                }

                // Guarantees one empty row so the grid offers a line to type into when the file
                // lists no usable address.
                if (xcMailboxes.Count == 0)
                    xcMailboxes.Add(new EloXcMailboxRow());
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("ELO XC config could not be loaded: " + ex.Message, "ELO XC");
            }
        }

        /// <summary>
        /// Builds a JSON object from the editors and the non-blank mailbox rows, then rewrites the
        /// whole config file as indented UTF-8. Passing false for showSuccessMessage lets a caller
        /// save silently. Errors are always shown, with the full exception text rather than just
        /// its message.
        /// </summary>
        private void SaveEloXcConfiguration(bool showSuccessMessage = true)
        {
            try
            {
                // Commits a cell edit still in progress, so an address the user is typing reaches
                // xcMailboxes before the list is read.
                viewXcMailboxes?.CloseEditor();
                viewXcMailboxes?.UpdateCurrentRow();

                // Every value is trimmed except the client secret, which is stored exactly as
                // typed. The key names must match the ones read in LoadEloXcConfiguration, or
                // values will not round-trip.
                JObject root = new JObject
                {
                    ["type"] = GetEditorText(cmbXcType).Trim(),
                    ["clientId"] = GetEditorText(txtXcClientId).Trim(),
                    ["certificateThumbprint"] = GetEditorText(txtXcCertificateThumbprint).Trim(),
                    ["authMode"] = GetEditorText(cmbXcAuthMode).Trim(),
                    ["repositoryDir"] = GetEditorText(txtXcRepositoryDirectory).Trim(),
                    ["authAppId"] = GetEditorText(txtXcAuthAppId).Trim(),
                    ["authTenantId"] = GetEditorText(txtXcAuthTenantId).Trim(),
                    ["authClientSecret"] = GetEditorText(txtXcAuthClientSecret)
                };

                JArray mailboxes = new JArray();
                // Blank rows, such as the empty row added on load, are dropped. A grid holding
                // only that row therefore saves an empty array.
                foreach (EloXcMailboxRow row in xcMailboxes.Where(x => !string.IsNullOrWhiteSpace(x.EmailAddress)))
                {
                    mailboxes.Add(new JObject { ["emailAddress"] = row.EmailAddress.Trim() });
                }
                root["mailboxes"] = mailboxes;
                // The key is written only when it has a value. A later load of a file without it
                // sets xcAzureEndpoint to null.
                if (!string.IsNullOrWhiteSpace(xcAzureEndpoint))
                    root["azureEndpoint"] = xcAzureEndpoint;

                string configPath = GetEloXcConfigPath();
                string directory = Path.GetDirectoryName(configPath);
                // Creates the folder on the first save. A bare file name has an empty directory
                // part and skips this step.
                if (!string.IsNullOrWhiteSpace(directory) && !Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // FileMode.Create truncates an existing file, so no leftover text from a longer
                // earlier version remains. UTF8Encoding(true) writes a byte order mark, which
                // File.ReadAllText in the load path recognises.
                using (FileStream fs = new FileStream(configPath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (StreamWriter writer = new StreamWriter(fs, new UTF8Encoding(true)))
                using (JsonTextWriter jsonWriter = new JsonTextWriter(writer))
                {
                    // Two-space indentation keeps the file readable when edited by hand.
                    jsonWriter.Formatting = Formatting.Indented;
                    jsonWriter.IndentChar = ' ';
                    jsonWriter.Indentation = 2;

                    JsonSerializer serializer = JsonSerializer.CreateDefault();
                    serializer.Serialize(jsonWriter, root);
                    // Flushes both writers explicitly so all text is in the file stream before the
                    // using blocks dispose it.
                    jsonWriter.Flush();
                    writer.Flush();
                }

                if (showSuccessMessage)
                    DialogTools.ShowInfoBox("ELO XC config saved to " + configPath);
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Error saving ELO XC config: " + ex, "Save ELO XC config");
            }
        }

        #region Database

        /// <summary>
        /// Lays out the tab as three rows: a fixed 180-pixel detection area, then the remaining
        /// height split 45/55 between the detected-server memo and the connection-string memo. The
        /// detection panel has a 170-pixel label column, a stretching editor column and a 330-pixel
        /// button column. Detection runs once at the end so the tab is filled as soon as it is
        /// built.
        /// </summary>
        private void BuildDatabaseTab(XtraTabPage tabPage)
        {
            TableLayoutPanel root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 3,
                Padding = new Padding(12)
            };
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 180F));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 45F));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 55F));
            tabPage.Controls.Add(root);

            TableLayoutPanel detectionPanel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                RowCount = 5
            };
            detectionPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170F));
            detectionPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            detectionPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 330F));
            // Five rows of 32 pixels take 160 pixels, which fits inside the 180-pixel top row.
            for (int i = 0; i < 5; i++)
                detectionPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));

            cmbDatabaseType = new ComboBoxEdit { Dock = DockStyle.Fill };
            // The handlers compare this item text, ignoring case, with "Oracle". Renaming an item
            // therefore changes which path runs.
            cmbDatabaseType.Properties.Items.AddRange(new object[] { "SQLServer", "Oracle", "PostGres" });
            cmbDatabaseType.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            // Index 1 selects "Oracle". It is set before the SelectedIndexChanged handler is
            // attached below, so detection does not run twice during construction.
            cmbDatabaseType.SelectedIndex = 1;

            // Read-only because these boxes only display detection results.
            txtDatabaseOracleHome = new TextEdit { Dock = DockStyle.Fill, ReadOnly = true };
            txtDatabaseTnsAdmin = new TextEdit { Dock = DockStyle.Fill, ReadOnly = true };

            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false
            };

            SimpleButton btnPrepare = new SimpleButton { Text = "Prepare database server for ELO...", Width = 220, Height = 26 };
            SimpleButton btnMakeConnection = new SimpleButton { Text = "Make .NET connection string", Width = 190, Height = 26 };
            SimpleButton btnRefresh = new SimpleButton { Text = "Refresh detection", Width = 130, Height = 26 };
            btnPrepare.Click += BtnPrepareDatabase_Click;
            btnMakeConnection.Click += BtnMakeDatabaseConnectionString_Click;
            btnRefresh.Click += BtnRefreshDatabaseDetection_Click;
            // Every change of database type reruns the full detection, including the drive and
            // folder scans.
            cmbDatabaseType.SelectedIndexChanged += (sender, e) => RefreshDatabaseDetection();

            buttons.Controls.Add(btnPrepare);
            buttons.Controls.Add(btnMakeConnection);
            buttons.Controls.Add(btnRefresh);

            detectionPanel.Controls.Add(new LabelControl { Text = "DbType", Dock = DockStyle.Fill }, 0, 0);
            detectionPanel.Controls.Add(cmbDatabaseType, 1, 0);
            detectionPanel.Controls.Add(buttons, 2, 0);

            detectionPanel.Controls.Add(new LabelControl { Text = "Oracle home", Dock = DockStyle.Fill }, 0, 1);
            detectionPanel.Controls.Add(txtDatabaseOracleHome, 1, 1);
            // The path boxes span both the editor and the button columns so long paths have room.
            detectionPanel.SetColumnSpan(txtDatabaseOracleHome, 2);

            detectionPanel.Controls.Add(new LabelControl { Text = "TNS admin", Dock = DockStyle.Fill }, 0, 2);
            detectionPanel.Controls.Add(txtDatabaseTnsAdmin, 1, 2);
            detectionPanel.SetColumnSpan(txtDatabaseTnsAdmin, 2);

            LabelControl lblInfo = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.Vertical,
                Text = "Oracle preparation uses the ELO XE sample approach: create ELOSYS/ELOLOG tablespaces, create ELODB, archive, and eloam users, and generate a .NET Oracle connection string."
            };
            detectionPanel.Controls.Add(lblInfo, 0, 3);
            detectionPanel.SetColumnSpan(lblInfo, 3);

            root.Controls.Add(detectionPanel, 0, 0);

            memoDatabaseServerStatus = new MemoEdit { Dock = DockStyle.Fill };
            memoDatabaseServerStatus.Properties.ReadOnly = true;
            memoDatabaseConnectionString = new MemoEdit { Dock = DockStyle.Fill };
            memoDatabaseConnectionString.Properties.ReadOnly = true;

            GroupControl grpStatus = new GroupControl { Text = "Detected server information", Dock = DockStyle.Fill };
            grpStatus.Controls.Add(memoDatabaseServerStatus);

            GroupControl grpConnection = new GroupControl { Text = ".NET connection string", Dock = DockStyle.Fill };
            grpConnection.Controls.Add(memoDatabaseConnectionString);

            root.Controls.Add(grpStatus, 0, 1);
            root.Controls.Add(grpConnection, 0, 2);

            // Must come after every control above is assigned, because RefreshDatabaseDetection
            // writes to txtDatabaseOracleHome, txtDatabaseTnsAdmin and both memos.
            RefreshDatabaseDetection();
        }

        private void BtnRefreshDatabaseDetection_Click(object sender, EventArgs e)
        {
            RefreshDatabaseDetection();
        }

        /// <summary>
        /// Only the Oracle type proceeds; any other type gets an alert. Detection is rerun to
        /// prefill the dialog. If the user confirms, the string is built for the archive user and
        /// the default password, then shown in the memo and copied to the clipboard.
        /// </summary>
        private void BtnMakeDatabaseConnectionString_Click(object sender, EventArgs e)
        {
            string dbType = GetEditorText(cmbDatabaseType).Trim();
            if (!string.Equals(dbType, "Oracle", StringComparison.OrdinalIgnoreCase))
            {
                DialogTools.ShowAlertBox("Connection string generation is implemented for Oracle right now.", "Database");
                return;
            }

            try
            {
                // Detection runs again here instead of reusing the tab's values, so the dialog
                // starts from the current state on disk.
                OracleDetectionInfo detection = DetectOracleEnvironment("XE");
                using (OraclePreparationDialog dlg = new OraclePreparationDialog(detection, false))
                {
                    dlg.Text = "Make .NET connection string";
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;

                    string connectionString = BuildOracleConnectionString(
                        dlg.Options.Host,
                        dlg.Options.Port,
                        dlg.Options.Protocol,
                        dlg.Options.DatabaseName,
                        dlg.Options.ArchiveName,
                        dlg.Options.DefaultPassword);

                    memoDatabaseConnectionString.Text = connectionString;
                    // Clipboard.SetText throws on an empty string or when the clipboard is busy.
                    // Either case lands in the catch alert after the memo has already been
                    // updated.
                    Clipboard.SetText(connectionString);
                    DialogTools.ShowInfoBox("Oracle connection string created and copied to clipboard.");
                }
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Could not create connection string: " + ex.Message, "Database");
            }
        }

        private void BtnPrepareDatabase_Click(object sender, EventArgs e)
        {
            string dbType = GetEditorText(cmbDatabaseType).Trim();
            if (string.Equals(dbType, "Oracle", StringComparison.OrdinalIgnoreCase))
                PrepareOracleDatabaseServer();
            else
                DialogTools.ShowAlertBox("Preparation is implemented for Oracle first. SQLServer and PostGres can follow in a next step.", "Database");
        }

        /// <summary>
        /// For a non-Oracle type it clears the two path boxes, writes a notice into the status memo
        /// and leaves the connection-string memo as it was. For Oracle it shows the detected paths
        /// and status and fills the connection-string memo from the detected host, port, protocol
        /// and database name.
        /// </summary>
        private void RefreshDatabaseDetection()
        {
            string dbType = GetEditorText(cmbDatabaseType).Trim();

            if (!string.Equals(dbType, "Oracle", StringComparison.OrdinalIgnoreCase))
            {
                txtDatabaseOracleHome.Text = string.Empty;
                txtDatabaseTnsAdmin.Text = string.Empty;
                memoDatabaseServerStatus.Text = "Database preparation is currently implemented for Oracle.";
                return;
            }

            OracleDetectionInfo detection = DetectOracleEnvironment("XE");
            txtDatabaseOracleHome.Text = detection.OracleHome ?? string.Empty;
            txtDatabaseTnsAdmin.Text = detection.TnsAdmin ?? string.Empty;
            memoDatabaseServerStatus.Text = BuildOracleDetectionText(detection);
            if (!string.IsNullOrWhiteSpace(detection.Host))
            {
                // Fallbacks match those in BuildOracleDetectionText. For example, a detected port
                // of 0 becomes 1521 and a blank database name becomes XE.
                memoDatabaseConnectionString.Text = BuildOracleConnectionString(
                    detection.Host,
                    detection.Port <= 0 ? 1521 : detection.Port,
                    detection.Protocol ?? "TCP",
                    string.IsNullOrWhiteSpace(detection.DatabaseName) ? "XE" : detection.DatabaseName,
                    "XXX",
                    "XXX");
            }
            else
            {
                memoDatabaseConnectionString.Text = string.Empty;
            }
        }

        /// <summary>
        /// Runs the steps in a fixed order. It detects the environment, shows the preparation
        /// dialog and validates its options before any connection opens. It then connects with the
        /// admin account, ensures both tablespaces and then the three users, and finally builds a
        /// connection string for the archive user. The tablespaces come first because each user is
        /// given them as arguments.
        /// </summary>
        private void PrepareOracleDatabaseServer()
        {
            // Declared outside the try block so the catch block can include it. It stays null if
            // the failure happens before the admin string is built.
            string connString = null;
            try
            {
                OracleDetectionInfo detection = DetectOracleEnvironment("XE");
                using (OraclePreparationDialog dlg = new OraclePreparationDialog(detection, true))
                {
                    dlg.Text = "Prepare Oracle database server for ELO";
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;

                    OraclePreparationOptions options = dlg.Options;
                    ValidateOraclePreparationOptions(options);

                    connString = BuildOracleAdminConnectionString(
                        options.Host,
                        options.Port,
                        options.Protocol,
                        options.DatabaseName,
                        options.AdminUser,
                        options.AdminPassword);

                    using (OracleConnection conn = new OracleConnection(connString))
                    {
                        conn.Open();
                        // The data file path is the tablespace directory plus the upper-cased name
                        // plus ".dbf". For example, directory D:\oradata and tablespace elosys
                        // give D:\oradata\ELOSYS.dbf.
                        EnsureOracleTablespace(conn, options.SystemTablespace, Path.Combine(options.TablespaceDirectory, options.SystemTablespace.ToUpperInvariant() + ".dbf"));
                        EnsureOracleTablespace(conn, options.LogTablespace, Path.Combine(options.TablespaceDirectory, options.LogTablespace.ToUpperInvariant() + ".dbf"));

                        // The first user name is fixed, while the eloam and archive names come
                        // from the dialog. All three share the default password and the same two
                        // tablespaces.
                        EnsureOracleEloUser(conn, "ELODB", options.DefaultPassword, options.SystemTablespace, options.LogTablespace);
                        EnsureOracleEloUser(conn, options.EloamName, options.DefaultPassword, options.SystemTablespace, options.LogTablespace);
                        EnsureOracleEloUser(conn, options.ArchiveName, options.DefaultPassword, options.SystemTablespace, options.LogTablespace);
                    }

                    // This string is built for the archive user, not the admin account used for
                    // the setup steps above.
                    string finalConnString = BuildOracleConnectionString(
                        options.Host,
                        options.Port,
                        options.Protocol,
                        options.DatabaseName,
                        options.ArchiveName,
                        options.DefaultPassword);

                    memoDatabaseConnectionString.Text = finalConnString;
                    Clipboard.SetText(finalConnString);
                    RefreshDatabaseDetection();
                    DialogTools.ShowInfoBox(
                        "Oracle database preparation completed." + Environment.NewLine +
                        "Created/updated users: ELODB, " + options.EloamName + ", " + options.ArchiveName + Environment.NewLine +
                        "Connection string copied to clipboard.");
                }
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Oracle preparation failed: " + ex.Message +
                                         "\r\nConnString: " + connString,
                    "Database");
            }
        }

        /// <summary>
        /// Returns one line per detected value. A null path shows as "&lt;not found&gt;", a null
        /// host as "&lt;unknown&gt;", and a port of zero or less as 1521. The alias list is added
        /// only when tnsnames.ora produced entries.
        /// </summary>
        private string BuildOracleDetectionText(OracleDetectionInfo detection)
        {
            List<string> lines = new List<string>();
            lines.Add("Implementation focus: Oracle");
            lines.Add("Oracle home: " + (detection.OracleHome ?? "<not found>"));
            lines.Add("TNS admin: " + (detection.TnsAdmin ?? "<not found>"));
            lines.Add("tnsnames.ora: " + (detection.TnsNamesPath ?? "<not found>"));
            lines.Add("Suggested data dir: " + (detection.SuggestedDataDirectory ?? "<not found>"));
            lines.Add("Host: " + (detection.Host ?? "<unknown>"));
            lines.Add("Port: " + (detection.Port <= 0 ? 1521 : detection.Port) );
            lines.Add("Protocol: " + (detection.Protocol ?? "TCP"));
            lines.Add("Database/SID: " + (detection.DatabaseName ?? "XE"));
            if (!string.IsNullOrWhiteSpace(detection.ListenerAlias))
                lines.Add("Listener alias: " + detection.ListenerAlias);

            if (detection.Entries.Count > 0)
            {
                lines.Add(string.Empty);
                lines.Add("TNS aliases:");
                // At most six aliases are listed. A file with ten aliases shows its first six in
                // file order.
                foreach (OracleTnsEntry item in detection.Entries.Take(6))
                    lines.Add(" - " + item.Alias + " -> " + (item.Host ?? "?") + ":" + (item.Port <= 0 ? 1521 : item.Port) + " / " + (item.SidOrService ?? "?") );
            }

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Starts from defaults and overrides them in layers. ORACLE_HOME and TNS_ADMIN count only
        /// when they name existing folders; otherwise the scanned roots are used. tnsnames.ora
        /// entries are then applied, first a listener alias and then a preferred entry, so where
        /// both set a value the preferred entry wins.
        /// </summary>
        private OracleDetectionInfo DetectOracleEnvironment(string preferredDbName)
        {
            OracleDetectionInfo detection = new OracleDetectionInfo
            {
                DatabaseName = string.IsNullOrWhiteSpace(preferredDbName) ? "XE" : preferredDbName,
                Protocol = "TCP",
                Port = 1521,
                Host = Environment.MachineName
            };

            // The roots are collected once and shared by the Oracle home fallback, the TNS admin
            // search and the data-directory suggestion.
            List<string> roots = FindOracleRootDirectories();
            detection.OracleHome = NormalizeExistingDirectory(Environment.GetEnvironmentVariable("ORACLE_HOME"));
            if (string.IsNullOrWhiteSpace(detection.OracleHome))
                detection.OracleHome = roots.FirstOrDefault();

            detection.TnsAdmin = NormalizeExistingDirectory(Environment.GetEnvironmentVariable("TNS_ADMIN"));
            if (string.IsNullOrWhiteSpace(detection.TnsAdmin))
                detection.TnsAdmin = FindOracleTnsAdmin(detection.OracleHome, roots);

            if (!string.IsNullOrWhiteSpace(detection.TnsAdmin))
            {
                detection.TnsNamesPath = Path.Combine(detection.TnsAdmin, "tnsnames.ora");
                if (!File.Exists(detection.TnsNamesPath))
                    detection.TnsNamesPath = null;
            }

            if (!string.IsNullOrWhiteSpace(detection.TnsNamesPath))
            {
                detection.Entries.AddRange(ParseOracleTnsNames(detection.TnsNamesPath));
                // For preferredDbName XE this matches an alias named LISTENER_XE or LISTNER_XE,
                // ignoring case.
                OracleTnsEntry listener = detection.Entries.FirstOrDefault(x => string.Equals(x.Alias, "LISTNER_" + preferredDbName, StringComparison.OrdinalIgnoreCase)
                                                                             || string.Equals(x.Alias, "LISTENER_" + preferredDbName, StringComparison.OrdinalIgnoreCase));
                if (listener != null)
                {
                    detection.ListenerAlias = listener.Alias;
                    // If no name can be extracted from the alias, the DatabaseName set so far is
                    // kept.
                    detection.DatabaseName = ExtractDbNameFromListenerAlias(listener.Alias) ?? detection.DatabaseName;
                    if (!string.IsNullOrWhiteSpace(listener.Host)) detection.Host = listener.Host;
                    if (listener.Port > 0) detection.Port = listener.Port;
                    if (!string.IsNullOrWhiteSpace(listener.Protocol)) detection.Protocol = listener.Protocol;
                }

                // Picks the entry whose alias or SID/service equals the preferred name, or else
                // the first entry in the file. For example, if the listener set port 1522 and the
                // XE entry says 1521, the result is 1521.
                OracleTnsEntry preferred = detection.Entries.FirstOrDefault(x => string.Equals(x.Alias, preferredDbName, StringComparison.OrdinalIgnoreCase)
                                                                               || string.Equals(x.SidOrService, preferredDbName, StringComparison.OrdinalIgnoreCase))
                                            ?? detection.Entries.FirstOrDefault();
                if (preferred != null)
                {
                    if (!string.IsNullOrWhiteSpace(preferred.Host)) detection.Host = preferred.Host;
                    if (preferred.Port > 0) detection.Port = preferred.Port;
                    if (!string.IsNullOrWhiteSpace(preferred.Protocol)) detection.Protocol = preferred.Protocol;
                    if (!string.IsNullOrWhiteSpace(preferred.SidOrService)) detection.DatabaseName = preferred.SidOrService;
                }
            }

            // The data-directory suggestion depends only on the home and the roots, not on
            // anything found in tnsnames.ora.
            detection.SuggestedDataDirectory = FindOracleDataDirectory(detection.OracleHome, roots);
            return detection;
        }

        /// <summary>
        /// Gathers candidate Oracle folders. These are ORACLE_HOME and, when found, its ancestors
        /// up to a folder named oracle. Each ready fixed drive adds \oracle, \Oracle and
        /// \app\oracle, plus any top-level folder whose name contains "oracle". The
        /// case-insensitive set stores \oracle and \Oracle as one path.
        /// </summary>
        private List<string> FindOracleRootDirectories()
        {
            HashSet<string> result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            string oracleHome = NormalizeExistingDirectory(Environment.GetEnvironmentVariable("ORACLE_HOME"));
            if (!string.IsNullOrWhiteSpace(oracleHome))
            {
                result.Add(oracleHome);
                AddOracleParents(result, oracleHome);
            }

            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(x => x.IsReady && x.DriveType == DriveType.Fixed))
            {
                AddIfDirectoryExists(result, Path.Combine(drive.RootDirectory.FullName, "oracle"));
                AddIfDirectoryExists(result, Path.Combine(drive.RootDirectory.FullName, "Oracle"));
                AddIfDirectoryExists(result, Path.Combine(drive.RootDirectory.FullName, "app", "oracle"));

                // Listing a drive root can fail, for example when access is denied. The error is
                // swallowed so one drive does not stop the scan of the others.
                try
                {
                    foreach (string item in Directory.GetDirectories(drive.RootDirectory.FullName))
                    {
                        string name = Path.GetFileName(item);
                        if (name.IndexOf("oracle", StringComparison.OrdinalIgnoreCase) >= 0)
                            result.Add(item);
                    }
                }
                catch
                {
                }
            }

            // The final Directory.Exists filter drops any folder that vanished during the scan.
            return result.Where(Directory.Exists).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// Walks upward from the path, collecting each folder on the way. Only if an ancestor named
        /// oracle is found are the collected folders and that ancestor added. For
        /// C:\app\oracle\product\21c\dbhomeXE it adds dbhomeXE, 21c, product and C:\app\oracle.
        /// With no such ancestor nothing is added, and the walk ends at the drive root where
        /// GetParent returns null.
        /// </summary>
        private void AddOracleParents(HashSet<string> result, string path)
        {
            string current = NormalizeExistingDirectory(path);
            List<string> parents = new List<string>();
            while (!string.IsNullOrWhiteSpace(current))
            {
                parents.Add(current);
                DirectoryInfo parent = Directory.GetParent(current);
                if (parent == null || string.Equals(parent.FullName, current, StringComparison.OrdinalIgnoreCase))
                    break;

                current = parent.FullName;
                if (Path.GetFileName(current).Equals("oracle", StringComparison.OrdinalIgnoreCase))
                {
                    result.UnionWith(parents);
                    result.Add(current);
                    break;
                }
            }
        }

        private void AddIfDirectoryExists(HashSet<string> result, string path)
        {
            if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
                result.Add(path);
        }

        /// <summary>
        /// Expands %VARIABLES%, makes the path absolute and returns it only if the folder exists.
        /// Blank input, a missing folder, or a path that makes the conversion throw all yield null.
        /// </summary>
        private string NormalizeExistingDirectory(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;

            try
            {
                string full = Path.GetFullPath(Environment.ExpandEnvironmentVariables(path.Trim()));
                return Directory.Exists(full) ? full : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Candidates are tried in a fixed order: the home's network\admin first, then for each
        /// root its direct network\admin followed by every nested folder ending in network\admin.
        /// The first existing folder that contains tnsnames.ora wins, and null is returned when
        /// none does. The nested search walks each root's entire subtree.
        /// </summary>
        private string FindOracleTnsAdmin(string oracleHome, IEnumerable<string> roots)
        {
            List<string> candidates = new List<string>();
            if (!string.IsNullOrWhiteSpace(oracleHome))
                candidates.Add(Path.Combine(oracleHome, "network", "admin"));

            foreach (string root in roots ?? Enumerable.Empty<string>())
            {
                candidates.Add(Path.Combine(root, "network", "admin"));
                try
                {
                    candidates.AddRange(SafeGetAllDirectories(root)
                                                 .Where(x => x.EndsWith(Path.Combine("network", "admin"), StringComparison.OrdinalIgnoreCase)));
                }
                catch
                {
                }
            }

            return candidates.Where(Directory.Exists).FirstOrDefault(x => File.Exists(Path.Combine(x, "tnsnames.ora")));
        }

        /// <summary>
        /// Walks the tree breadth-first with a queue and returns every descendant folder but not
        /// the root itself. Because shallower folders come first, FindOracleTnsAdmin tries a
        /// shallower network\admin before a deeper one under the same root.
        /// </summary>
        private List<string> SafeGetAllDirectories(string root)
        {
            List<string> found = new List<string>();
            Queue<string> pending = new Queue<string>();
            pending.Enqueue(root);
            while (pending.Count > 0)
            {
                foreach (string child in SafeGetDirectories(pending.Dequeue()))
                {
                    found.Add(child);
                    pending.Enqueue(child);
                }
            }
            return found;
        }

        #endregion
    }
}
