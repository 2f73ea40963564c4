/*
 * Nested data types and two static helpers for FormMain, most of them plain property holders that
 * carry discovery results, grid rows, options and analysis output between other parts of the form.
 * The two static helpers add entries to caller-owned lists and skip blank or duplicate values.
 * HMailIniFile is a small INI reader and writer: Load parses a file into sections, GetValue and
 * SetValue work on that in-memory map, and Save rewrites the whole file from it.
 * OraclePreparationDialog is a modal form that is pre-filled from an OracleDetectionInfo and
 * returns what the user entered as an OraclePreparationOptions.
 */
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using Belveza.Azure.Common;
using Belveza.Azure.Graph;
using Belveza.Management.ELO;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Security.LicenseManagement;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Controls;

namespace Toolbox4ELO {
    public partial class FormMain : XtraForm {
        /// <summary>
        /// Adds a trimmed value to the caller's list unless it is blank or already present when
        /// case is ignored. For example, with candidates ["Foo"], the value " foo " trims to "foo",
        /// matches "Foo" and is not added. A null value becomes empty and is skipped. The duplicate
        /// check scans the whole list on each call.
        /// </summary>
        private static void AddCandidate(string value, List<string> candidates) {
            value = (value ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(value)) {
                return;
            }

            if (!candidates.Any(x => string.Equals(x, value, StringComparison.OrdinalIgnoreCase))) {
                candidates.Add(value);
            }
        }

        /// <summary>
        /// Resolves a path to a folder and records it once in results, with a matching log line. A
        /// path to an existing file is reduced to its containing directory, and a path to a
        /// directory is used as given. A path that exists as neither is dropped, as is a file whose
        /// parent cannot be resolved.
        /// </summary>
        private static void AddRunnerRoot(string displayName, string path, List<RunnerRootInfo> results, HashSet<string> seen, IList<string> logLines) {
            if (string.IsNullOrWhiteSpace(path)) return;
            string rootPath = path;
            if (File.Exists(path)) {
                rootPath = Path.GetDirectoryName(path);
            }

            if (string.IsNullOrWhiteSpace(rootPath) || !Directory.Exists(rootPath)) {
                return;
            }

            // HashSet.Add returns false when rootPath is already in the set, so duplicates are
            // dropped without a log line. Whether two paths count as equal depends on the comparer
            // the caller gave the set.
            if (seen.Add(rootPath)) {
                results.Add(new FormMain.RunnerRootInfo { DisplayName = displayName, RootPath = rootPath });
                logLines.Add("Runner root: " + displayName + " -> " + rootPath);
            }
        }

        /// <summary>
        /// Several discovery results in this file have a get-only LogLines list that starts out
        /// empty. Callers append to it, and it can never be replaced or set to null.
        /// </summary>
        private sealed class HMailDiscoveryResult
        {
            public string ServerType { get; set; }
            public string BinDirectory { get; set; }
            public string IniPath { get; set; }
            public HMailIniFile Ini { get; set; }
            public List<string> LogLines { get; } = new List<string>();
        }

        private sealed class MailDomainRow
        {
            public long DomainId { get; set; }
            public string DomainName { get; set; }
            public bool Active { get; set; }
        }

        private sealed class MailAccountRow
        {
            public long AccountId { get; set; }
            public long AccountDomainId { get; set; }
            public string DomainName { get; set; }
            public string AccountAddress { get; set; }
            public bool Active { get; set; }
            /// <summary>
            /// A raw byte copied from an account row. Its values are not interpreted anywhere in
            /// this file.
            /// </summary>
            public byte PasswordEncryption { get; set; }
        }

        /// <summary>
        /// Keeps an INI file as a map of sections to key/value pairs, plus a list that records the
        /// order in which sections first appeared. Save writes back only what this map holds.
        /// Comment lines, blank lines, lines without '=' and anything before the first header are
        /// dropped.
        /// </summary>
        private sealed class HMailIniFile
        {
            private readonly string _path;
            private readonly List<string> _sectionOrder = new List<string>();
            /// <summary>
            /// Section names are compared without regard to case, so "[General]" and "[GENERAL]"
            /// refer to the same section. Each section's key dictionary is also created
            /// case-insensitive.
            /// </summary>
            private readonly Dictionary<string, Dictionary<string, string>> _sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

            private HMailIniFile(string path)
            {
                _path = path;
            }

            /// <summary>
            /// Reads the file right away, so the path must exist and be readable, or
            /// File.ReadAllLines throws.
            /// </summary>
            public static HMailIniFile Load(string path)
            {
                HMailIniFile result = new HMailIniFile(path);
                result.Read();
                return result;
            }

            /// <summary>
            /// Does not touch the disk. The file is first written when Save is called, which suits
            /// a file that does not exist yet.
            /// </summary>
            public static HMailIniFile Create(string path)
            {
                return new HMailIniFile(path);
            }

            /// <summary>
            /// Returns string.Empty when either the section or the key is missing, so callers
            /// cannot tell a missing key from an empty value. A null section or key is looked up as
            /// an empty string.
            /// </summary>
            public string GetValue(string section, string key)
            {
                Dictionary<string, string> values;
                string value;
                if (_sections.TryGetValue(section ?? string.Empty, out values) && values.TryGetValue(key ?? string.Empty, out value)) {
                    return value;
                }

                return string.Empty;
            }

            /// <summary>
            /// Creates the section on first use and appends it to _sectionOrder, so Save writes it
            /// after every section that already exists. Setting an existing key replaces its value
            /// in place. A null value is stored as an empty string.
            /// </summary>
            public void SetValue(string section, string key, string value)
            {
                section = section ?? string.Empty;
                key = key ?? string.Empty;

                Dictionary<string, string> values;
                if (!_sections.TryGetValue(section, out values)) {
                    values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    _sections[section] = values;
                    _sectionOrder.Add(section);
                }

                values[key] = value ?? string.Empty;
            }

            /// <summary>
            /// Writes each section header followed by its keys in the dictionary's enumeration
            /// order, with no blank lines in between. File.WriteAllLines replaces the whole file.
            /// The encoding is UTF-8 without a byte-order mark.
            /// </summary>
            public void Save()
            {
                List<string> lines = new List<string>();
                foreach (string section in _sectionOrder) {
                    lines.Add("[" + section + "]");
                    Dictionary<string, string> values;
                    if (_sections.TryGetValue(section, out values)) {
                        foreach (KeyValuePair<string, string> pair in values) {
                            lines.Add(pair.Key + "=" + (pair.Value ?? string.Empty));
                        }
                    }
                }

                File.WriteAllLines(_path, lines, new UTF8Encoding(false));
            }

            /// <summary>
            /// Parses line by line. Each line is trimmed, then blank lines and lines that start
            /// with ';' are skipped. A "[name]" line starts or resumes a section, and a later
            /// header with the same name merges into the earlier one.
            /// </summary>
            private void Read()
            {
                string currentSection = null;
                foreach (string raw in File.ReadAllLines(_path)) {
                    string line = raw == null ? string.Empty : raw.Trim();
                    if (string.IsNullOrWhiteSpace(line) || line.StartsWith(";")) {
                        continue;
                    }

                    if (line.StartsWith("[") && line.EndsWith("]")) {
                        currentSection = line.Substring(1, line.Length - 2);
                        // Checking before adding keeps _sectionOrder free of duplicates, so Save
                        // writes each section header only once.
                        if (!_sections.ContainsKey(currentSection)) {
                            _sections[currentSection] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            _sectionOrder.Add(currentSection);
                        }
                        continue;
                    }

                    // Keys that appear before any header, or under a blank header such as "[]",
                    // are ignored.
                    if (string.IsNullOrWhiteSpace(currentSection)) {
                        continue;
                    }

                    // Only the first '=' separates the key from the value, so "a=b=c" stores key
                    // "a" with value "b=c".
                    int separator = line.IndexOf('=');
                    if (separator < 0) {
                        continue;
                    }

                    // The key is trimmed but the value is not, so its leading spaces stay. For
                    // example, "Port = 25" gives key "Port" and value " 25". A repeated key in the
                    // same section keeps the last value read.
                    string key = line.Substring(0, separator).Trim();
                    string value = line.Substring(separator + 1);
                    _sections[currentSection][key] = value;
                }
            }
        }

        private sealed class AuthConfigDiscoveryResult
        {
            public string AuthConfigPath { get; set; }
            public string IxExePath { get; set; }
            public string TomcatDirectory { get; set; }
            public string ContextDirectory { get; set; }
            public List<string> LogLines { get; } = new List<string>();
        }

        private sealed class EloSyncDiscoveryResult
        {
            public string ExePath { get; set; }
            public string VersionText { get; set; }
            /// <summary>
            /// Holds 0 unless a caller sets it, so 0 also stands for "not set".
            /// </summary>
            public int VersionMajor { get; set; }
            public string ConfigPath { get; set; }
            public List<string> LogLines { get; } = new List<string>();
        }

        private sealed class LicenseLoadResult
        {
            public bool Success { get; set; }
            public string Message { get; set; }
            public LicenseCertificate Certificate { get; set; }
        }

        private sealed class AuthProfileRow
        {
            public string ProfileName { get; set; }
            public string Mapping { get; set; }
            public string Api { get; set; }
            public string AppKey { get; set; }
            public string AppSecret { get; set; }
            public string AzureTenant { get; set; }
        }

        private sealed class EloSyncCertificateRow
        {
            public string SourceType { get; set; }
            public string CertificatePassword { get; set; }
            public string CertificateDiskPath { get; set; }
        }

        private sealed class EloSyncRepositoryRow
        {
            public string Name { get; set; }
            public string Key { get; set; }
            public string Url { get; set; }
            public string WebClientUrl { get; set; }
            public string OAuthCallbackUrl { get; set; }
            public string LoginMode { get; set; }
        }

        private sealed class EloXcMailboxRow
        {
            public string EmailAddress { get; set; }
        }

        private sealed class ProxyApplicationRow
        {
            public string AppKey { get; set; }
            public string ContextPath { get; set; }
            public int BackendPort { get; set; }
            public string ServiceName { get; set; }
            public EloTomcatTargetRow Tomcat { get; set; }
            /// <summary>
            /// Formats the row as "KEY | context -&gt; port (service)" with the key in upper case.
            /// For example, AppKey "ix", ContextPath "/app", port 9090 and service "S" give "IX |
            /// /app -&gt; 9090 (S)". A null AppKey is passed to string.Format as null, which leaves
            /// its slot empty.
            /// </summary>
            public override string ToString() { return string.Format("{0} | {1} -> {2} ({3})", AppKey == null ? null : AppKey.ToUpperInvariant(), ContextPath, BackendPort, ServiceName); }
        }

        private sealed class CertificateToolsDiscoveryResult
        {
            public string InstallationRootDirectory { get; set; }
            public string ServerSetupDirectory { get; set; }
            public string RootCaPemPath { get; set; }
            public List<string> LogLines { get; } = new List<string>();
            public List<JavaKeystoreTarget> JavaKeystoreTargets { get; } = new List<JavaKeystoreTarget>();
        }

        private sealed class RunnerRootInfo
        {
            public string DisplayName { get; set; }
            public string RootPath { get; set; }
        }

        private sealed class JavaKeystoreTarget
        {
            /// <summary>
            /// Display text made of the name and the JVM home path.
            /// </summary>
            public override string ToString() { return DisplayName + " | " + JvmHomePath; }
            public string DisplayName { get; set; }
            public string RunnerRootPath { get; set; }
            public string JvmDllPath { get; set; }
            public string JvmHomePath { get; set; }
            public string KeyToolPath { get; set; }
            public string CacertsPath { get; set; }
        }

        private sealed class EloTomcatTargetRow
        {
            public string ServiceName { get; set; }
            public string DisplayName { get; set; }
            public string TomcatDirectory { get; set; }
            public string ServerXmlPath { get; set; }
            public string CertificateFilePath { get; set; }
            public string Status { get; set; }
        }

        private sealed class CertificateListItem
        {
            public CertificateListItem(X509Certificate2 certificate) { Certificate = certificate; }
            public X509Certificate2 Certificate { get; private set; }
            /// <summary>
            /// Shows subject, thumbprint and expiry date as yyyy-MM-dd. The Certificate passed to
            /// the constructor must not be null, or this call throws.
            /// </summary>
            public override string ToString() { return string.Format("{0} | {1} | {2:yyyy-MM-dd}", Certificate.Subject, Certificate.Thumbprint, Certificate.NotAfter); }
        }

        private sealed class OracleTnsEntry
        {
            public string Alias { get; set; }
            public string Host { get; set; }
            public int Port { get; set; }
            public string Protocol { get; set; }
            public string SidOrService { get; set; }
            /// <summary>
            /// Sets Port only when the text parses as an integer, and otherwise keeps the earlier
            /// value. For example, "1521" sets 1521, while "" or "abc" changes nothing. It returns
            /// the same instance, so calls can be chained while an entry is being built.
            /// </summary>
            public OracleTnsEntry WithPort(string value) { int parsed; if (int.TryParse(value, out parsed)) Port = parsed; return this; }
        }

        private sealed class OracleDetectionInfo
        {
            public string OracleHome { get; set; }
            public string TnsAdmin { get; set; }
            public string TnsNamesPath { get; set; }
            public string SuggestedDataDirectory { get; set; }
            public string Host { get; set; }
            public int Port { get; set; }
            public string Protocol { get; set; }
            public string DatabaseName { get; set; }
            public string ListenerAlias { get; set; }
            /// <summary>
            /// Get-only and created empty, so callers add entries to it and it is never null.
            /// </summary>
            public List<OracleTnsEntry> Entries { get; } = new List<OracleTnsEntry>();
        }

        private sealed class OraclePreparationOptions
        {
            public string Host { get; set; }
            public int Port { get; set; }
            public string Protocol { get; set; }
            public string DatabaseName { get; set; }
            public string AdminUser { get; set; }
            public string AdminPassword { get; set; }
            public string TablespaceDirectory { get; set; }
            public string SystemTablespace { get; set; }
            public string LogTablespace { get; set; }
            public string ArchiveName { get; set; }
            public string EloamName { get; set; }
            public string DefaultPassword { get; set; }
        }

        /// <summary>
        /// Modal dialog that gathers the settings for the Oracle preparation step. Fields are
        /// pre-filled from detection where possible and from fixed defaults otherwise. The result
        /// is read through Options after the dialog closes.
        /// </summary>
        private sealed class OraclePreparationDialog : XtraForm
        {
            private readonly TextEdit txtHost;
            private readonly TextEdit txtPort;
            private readonly TextEdit txtProtocol;
            private readonly TextEdit txtDatabaseName;
            private readonly TextEdit txtAdminUser;
            private readonly TextEdit txtAdminPassword;
            private readonly ButtonEdit txtTablespaceDirectory;
            private readonly TextEdit txtSystemTablespace;
            private readonly TextEdit txtLogTablespace;
            private readonly TextEdit txtArchiveName;
            private readonly TextEdit txtEloamName;
            private readonly TextEdit txtDefaultPassword;
            /// <summary>
            /// When false, the admin user and password editors are disabled, and Options ignores
            /// their text.
            /// </summary>
            private readonly bool allowAdminCredentials;

            public OraclePreparationDialog(OracleDetectionInfo detection, bool allowAdminCredentials)
            {
                this.allowAdminCredentials = allowAdminCredentials;
                Text = "Oracle preparation";
                StartPosition = FormStartPosition.CenterParent;
                Width = 760;
                Height = 470;
                MinimizeBox = false;
                MaximizeBox = false;
                FormBorderStyle = FormBorderStyle.FixedDialog;

                // Thirteen rows: the twelve editors fill rows 0 to 11 at 30 pixels each, and row
                // 12 takes the rest of the height for the note. The first column is fixed at 210
                // pixels for captions, and the second stretches.
                TableLayoutPanel panel = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    ColumnCount = 2,
                    RowCount = 13,
                    Padding = new Padding(12)
                };
                panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 210F));
                panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                for (int i = 0; i < 12; i++) {
                    panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
                }
                panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                Controls.Add(panel);

                // Only a null Host falls back to the machine's DNS host name, so an empty detected
                // host stays empty. Protocol and DatabaseName, by contrast, also replace blank
                // values.
                txtHost = new TextEdit { Dock = DockStyle.Fill, Text = detection.Host ?? Dns.GetHostName() };
                // Any port that is zero or negative, including the default 0 of an unset
                // detection, is shown as 1521.
                txtPort = new TextEdit { Dock = DockStyle.Fill, Text = (detection.Port <= 0 ? 1521 : detection.Port).ToString() };
                txtProtocol = new TextEdit { Dock = DockStyle.Fill, Text = string.IsNullOrWhiteSpace(detection.Protocol) ? "TCP" : detection.Protocol };
                txtDatabaseName = new TextEdit { Dock = DockStyle.Fill, Text = string.IsNullOrWhiteSpace(detection.DatabaseName) ? "XE" : detection.DatabaseName };
                txtAdminUser = new TextEdit { Dock = DockStyle.Fill, Text = "sys", Enabled = allowAdminCredentials };
                txtAdminPassword = new TextEdit { Dock = DockStyle.Fill, Enabled = allowAdminCredentials };
                txtAdminPassword.Properties.UseSystemPasswordChar = true;
                txtTablespaceDirectory = new ButtonEdit { Dock = DockStyle.Fill, Text = detection.SuggestedDataDirectory ?? @"C:\oracle\data" };
                // Removes the editor's default buttons so that the ellipsis added next is the only
                // one. Clicking it opens a folder picker.
                txtTablespaceDirectory.Properties.Buttons.Clear();
                txtTablespaceDirectory.Properties.Buttons.Add(new EditorButton(ButtonPredefines.Ellipsis));
                txtTablespaceDirectory.ButtonClick += TxtTablespaceDirectory_ButtonClick;
                txtSystemTablespace = new TextEdit { Dock = DockStyle.Fill, Text = "ELOSYS" };
                txtLogTablespace = new TextEdit { Dock = DockStyle.Fill, Text = "ELOLOG" };
                txtArchiveName = new TextEdit { Dock = DockStyle.Fill, Text = "elo" };
                txtEloamName = new TextEdit { Dock = DockStyle.Fill, Text = "eloam" };
                txtDefaultPassword = new TextEdit { Dock = DockStyle.Fill, Text = "Elo123#1" };

                AddEditor(panel, 0, "Host", txtHost);
                AddEditor(panel, 1, "Port", txtPort);
                AddEditor(panel, 2, "Protocol", txtProtocol);
                AddEditor(panel, 3, "Database name / SID", txtDatabaseName);
                AddEditor(panel, 4, "Admin user", txtAdminUser);
                AddEditor(panel, 5, "Admin password", txtAdminPassword);
                AddEditor(panel, 6, "Tablespace data dir", txtTablespaceDirectory);
                AddEditor(panel, 7, "System tablespace", txtSystemTablespace);
                AddEditor(panel, 8, "Log tablespace", txtLogTablespace);
                AddEditor(panel, 9, "Archive name", txtArchiveName);
                AddEditor(panel, 10, "eloam name", txtEloamName);
                AddEditor(panel, 11, "Default user password", txtDefaultPassword);

                LabelControl note = new LabelControl
                {
                    Dock = DockStyle.Fill,
                    AutoSizeMode = LabelAutoSizeMode.None,
                    Text = "Archive name defaults to 'elo'. Users created for the ELO sample are ELODB, archive name, and eloam name. The generated .NET connection string uses the archive user."
                };
                // The note spans both columns so its text uses the full width of the dialog.
                panel.Controls.Add(note, 0, 12);
                panel.SetColumnSpan(note, 2);

                // With RightToLeft flow, Cancel, which is added first, sits at the far right and
                // OK sits to its left.
                FlowLayoutPanel buttons = new FlowLayoutPanel
                {
                    Dock = DockStyle.Bottom,
                    FlowDirection = FlowDirection.RightToLeft,
                    Height = 40
                };
                SimpleButton cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Width = 100 };
                // Each button's DialogResult closes a modal dialog with that result. AcceptButton
                // and CancelButton map Enter to OK and Esc to Cancel.
                SimpleButton ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Width = 100 };
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                AcceptButton = ok;
                CancelButton = cancel;
                Controls.Add(buttons);
            }

            /// <summary>
            /// Builds a new options object from the editors' current text each time it is read.
            /// Every text field is trimmed except the two passwords, which are passed through
            /// unchanged.
            /// </summary>
            public OraclePreparationOptions Options
            {
                get
                {
                    int port;
                    // int.TryParse allows surrounding white space, but any other text that is not
                    // an integer falls back to 1521. For example, "1522 " gives 1522 and "15x1"
                    // gives 1521.
                    if (!int.TryParse(txtPort.Text, out port)) {
                        port = 1521;
                    }

                    return new OraclePreparationOptions
                    {
                        Host = txtHost.Text.Trim(),
                        Port = port,
                        Protocol = txtProtocol.Text.Trim(),
                        DatabaseName = txtDatabaseName.Text.Trim(),
                        AdminUser = allowAdminCredentials ? txtAdminUser.Text.Trim() : "sys",
                        AdminPassword = allowAdminCredentials ? txtAdminPassword.Text : string.Empty,
                        TablespaceDirectory = txtTablespaceDirectory.Text.Trim(),
                        SystemTablespace = txtSystemTablespace.Text.Trim(),
                        LogTablespace = txtLogTablespace.Text.Trim(),
                        ArchiveName = txtArchiveName.Text.Trim(),
                        EloamName = txtEloamName.Text.Trim(),
                        DefaultPassword = txtDefaultPassword.Text
                    };
                }
            }

            /// <summary>
            /// Opens the folder picker at the current text. The field changes only when the user
            /// confirms with OK, and a cancelled picker leaves it as it was.
            /// </summary>
            private void TxtTablespaceDirectory_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog()) {
                    dialog.Description = "Select Oracle data directory";
                    dialog.SelectedPath = txtTablespaceDirectory.Text;
                    if (dialog.ShowDialog(this) == DialogResult.OK) {
                        txtTablespaceDirectory.Text = dialog.SelectedPath;
                    }
                }
            }

            /// <summary>
            /// Places a caption label in column 0 and the editor in column 1 of the given row.
            /// </summary>
            private void AddEditor(TableLayoutPanel panel, int rowIndex, string caption, Control editor)
            {
                panel.Controls.Add(new LabelControl { Text = caption, Dock = DockStyle.Fill }, 0, rowIndex);
                panel.Controls.Add(editor, 1, rowIndex);
            }
        }

        private sealed class Toolbox4EloGeneralSettings
        {
            public string RepositoryDirectory { get; set; }
            /// <summary>
            /// Starts out as an empty list, but the setter allows it to be replaced, including with
            /// null.
            /// </summary>
            public List<LogDirectorySetting> LogDirectories { get; set; } = new List<LogDirectorySetting>();
            /// <summary>
            /// Both thresholds are in milliseconds. No relationship between them is enforced here.
            /// </summary>
            public double WarningThresholdMs { get; set; }
            public double CriticalThresholdMs { get; set; }
        }

        private sealed class LogDirectorySetting
        {
            public bool Enabled { get; set; }
            public string Path { get; set; }
        }

        private sealed class LogDirectorySettingRow
        {
            public bool Enabled { get; set; }
            public string Path { get; set; }
        }

        private sealed class ParsedIxLogLine
        {
            public DateTime Timestamp { get; set; }
            public string WorkerThread { get; set; }
            public string Message { get; set; }
        }

        private sealed class PendingIxEvent
        {
            public string EventName { get; set; }
            public string ScriptName { get; set; }
            public DateTime Timestamp { get; set; }
            public int LineNumber { get; set; }
            public string WorkerThread { get; set; }
        }

        private sealed class IxEventOccurrence
        {
            public string EventName { get; set; }
            public string ScriptName { get; set; }
            public TimeSpan Duration { get; set; }
            public string FilePath { get; set; }
            public int StartLine { get; set; }
            public int EndLine { get; set; }
            public string WorkerThread { get; set; }
            public DateTime StartTime { get; set; }
            public DateTime EndTime { get; set; }
            public string FollowUpMessage { get; set; }
        }

        private sealed class IxAnalysisProgress
        {
            public string CurrentFile { get; set; }
            public int CurrentLine { get; set; }
            /// <summary>
            /// An int with no range check of its own. Any bounds come from whoever sets it.
            /// </summary>
            public int Percent { get; set; }
            public string StatusText { get; set; }
        }

        private sealed class IxEventAnalysisResult
        {
            public string Summary { get; set; }
            public int MatchedFiles { get; set; }
            public int ProcessedOccurrences { get; set; }
            public List<IxEventAnalysisRow> Rows { get; set; } = new List<IxEventAnalysisRow>();
        }

        private sealed class IxEventAnalysisRow
        {
            public string EventName { get; set; }
            public string ScriptNames { get; set; }
            public int Count { get; set; }
            public double AverageDurationMs { get; set; }
            public double MaximumDurationMs { get; set; }
            public int AboveCriticalCount { get; set; }
            /// <summary>
            /// A text form of MaximumDurationMs that is kept alongside the numeric value. The
            /// numeric value is still there for sorting or comparing.
            /// </summary>
            public string MaximumDurationText { get; set; }
            public string SampleFileName { get; set; }
            public string SampleWorkerThread { get; set; }
            public List<IxEventAnalysisDetailRow> Details { get; set; } = new List<IxEventAnalysisDetailRow>();
        }

        /// <summary>
        /// Public, unlike the other nested types here, so code outside FormMain can use its
        /// instances directly.
        /// </summary>
        public sealed class IxEventAnalysisDetailRow
        {
            public string EventName { get; set; }
            public string ScriptName { get; set; }
            public double DurationMs { get; set; }
            public string DurationText { get; set; }
            public string WorkerThread { get; set; }
            public string FileName { get; set; }
            public string LineRange { get; set; }
            public string FollowUpMessage { get; set; }
        }

        /// <summary>
        /// Results of the system summary. SystemSummary is free text, and the two lists hold rows
        /// for components and drives. Both lists start out empty and are never null unless a caller
        /// sets them to null.
        /// </summary>
        private sealed class SummaryResult
        {
            public string SystemSummary { get; set; }
            public List<SummaryComponentRow> Components { get; set; } = new List<SummaryComponentRow>();
            public List<SummaryDriveRow> Drives { get; set; } = new List<SummaryDriveRow>();
        }

        private sealed class SummaryComponentRow
        {
            public string Category { get; set; }
            public string Name { get; set; }
            public string Version { get; set; }
            public string Location { get; set; }
            public string Details { get; set; }
        }

        private sealed class SummaryDriveRow
        {
            public string DriveName { get; set; }
            public string Label { get; set; }
            public string Format { get; set; }
            /// <summary>
            /// Sizes and percentages are stored as text that is already formatted for display, not
            /// as numbers.
            /// </summary>
            public string TotalSizeText { get; set; }
            public string FreeSpaceText { get; set; }
            public string UsedPercentText { get; set; }
        }
    }
}
