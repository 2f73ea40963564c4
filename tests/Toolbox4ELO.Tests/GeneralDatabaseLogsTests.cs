using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using Xunit;
using static Toolbox4ELO.Tests.FormTestHost;

namespace Toolbox4ELO.Tests
{
    /// <summary>
    /// 014: the Summary, General, Database and Logs tabs of the desktop program (not licence-gated), run as a user runs
    /// them on folders, settings and log files the tests make. Tests that write the General settings file
    /// (general.json in the toolbox's settings folder) point that folder at a folder of their own (Mono: the user's
    /// config folder XDG_CONFIG_HOME) and keep and put back any file there.
    /// </summary>
    public class GeneralDatabaseLogsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "t-general-" + Guid.NewGuid().ToString("N"));

        private static string SettingsFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Toolbox4ELO", "general.json"); }
        }

        public GeneralDatabaseLogsTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        // ---- Summary ----

        [Fact]
        public void SummaryRefreshListsDrivesAndTheExtensionAndVersionFoldersOfAnEloRootFolder()
        {
            // the tab looks for X:\ELO* folders on the fixed drives: here a folder ELO... at the root of this drive
            string root = Path.Combine(Path.GetPathRoot(Path.GetTempPath()), "ELOtoolboxtest" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                WriteFile(Path.Combine(root, "ftp4elo", "version.txt"), "ftp4elo\n2.1.0.17\n");
                WriteFile(Path.Combine(root, "prog", "eloxc", "version.txt"), "Version: 23.1.4");
                WriteFile(Path.Combine(root, "tools", "version.txt"), "\n5.0\n");
                WriteFile(Path.Combine(root, "prog", "tomcat", "webapps", "ix-Archiv", "version.txt"), "23.00.010");
                Directory.CreateDirectory(Path.Combine(root, "elosync"));

                OnUiThread(() =>
                {
                    using (FormMain form = Open())
                    {
                        form.Show();
                        XtraTabPage page = SelectTab(form, "Summary");
                        var status = Field<LabelControl>(form, "lblSummaryStatus");
                        WaitUntil(() => status.Text.StartsWith("Updated"));
                        status.Text = string.Empty;
                        ClickButton(page, "Refresh summary");
                        WaitUntil(() => status.Text.StartsWith("Updated"));

                        string memo = Field<MemoEdit>(form, "memoSummarySystem").Text;
                        Assert.Contains("Machine: " + Environment.MachineName, memo);
                        Assert.Contains("Physical memory: n/a", memo); // WMI Win32_ComputerSystem: Windows only
                        Assert.Contains("ELO Tomcat discovery (WMI) failed: ", memo); // Win32_Service: Windows only
                        int fixedDrives = DriveInfo.GetDrives().Count(x => x.DriveType == DriveType.Fixed && x.IsReady);
                        Assert.Contains("Fixed drives: " + fixedDrives, memo);

                        Assert.Contains(GridRows(Field<GridView>(form, "viewSummaryDrives")), x => x.StartsWith(Path.GetPathRoot(root) + "|"));
                        Assert.Equal(new[]
                        {
                            "Extension|eloxc|Version: 23.1.4|" + Path.Combine(root, "prog", "eloxc") + "|version.txt",
                            "Extension|ftp4elo|2.1.0.17|" + Path.Combine(root, "ftp4elo") + "|version.txt",
                            "Version file|tools|5.0|" + Path.Combine(root, "tools") + "|version.txt"
                        }, GridRows(Field<GridView>(form, "viewSummaryComponents")).Where(x => x.Contains(root)));
                        Assert.StartsWith("Updated " + DateTime.Now.ToString("yyyy-MM-dd"), status.Text);
                    }
                });
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TomcatVersionComesFromItsFolderNameOrReleaseNotesAndWebAppsFromTheirVersionFile()
        {
            string named = Directory.CreateDirectory(Path.Combine(dir, "apache-tomcat-9.0.85")).FullName;
            string plain = Path.Combine(dir, "server");
            WriteFile(Path.Combine(plain, "RELEASE-NOTES"), "\n                     Apache Tomcat Version 10.1.19\n                            Release Notes\n");
            WriteFile(Path.Combine(plain, "webapps", "ix-Archiv", "version.txt"), "build\n23.00.010.123\n");
            WriteFile(Path.Combine(plain, "webapps", "wf-Archiv", "version.txt"), "snapshot");
            Directory.CreateDirectory(Path.Combine(plain, "webapps", "ROOT"));
            string empty = Directory.CreateDirectory(Path.Combine(dir, "empty")).FullName;

            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Assert.Equal("9.0.85", Call(form, "ResolveTomcatVersion", named));
                    Assert.Equal("10.1.19", Call(form, "ResolveTomcatVersion", plain));
                    Assert.Equal("n/a", Call(form, "ResolveTomcatVersion", empty));

                    var webApps = ((IEnumerable)Call(form, "FindWebAppVersions", plain)).Cast<object>()
                        .Select(x => Props(x, "Category", "Name", "Version", "Details")).OrderBy(x => x).ToList();
                    Assert.Equal(new[] { "WebApp|ix-Archiv|23.00.010.123|version.txt", "WebApp|wf-Archiv|snapshot|version.txt" }, webApps);
                    Assert.Empty((IEnumerable)Call(form, "FindWebAppVersions", empty));
                }
            });
        }

        // ---- General ----

        [Fact]
        public void GeneralSettingsAreSavedToTheSettingsFileAndLoadedAtTheNextStart()
        {
            string repository = Path.Combine(dir, "repository");
            string logsA = Path.Combine(dir, "ix-logs-a");
            string logsB = Path.Combine(dir, "ix-logs-b");
            WithSettingsFileKept(() => OnUiThread(() =>
            {
                List<string> messages;
                using (FormMain form = Open())
                {
                    form.Show();
                    XtraTabPage page = SelectTab(form, "General");
                    Field<TextEdit>(form, "txtGeneralRepositoryDirectory").Text = repository;
                    AddLogDirectory(form, true, logsA);
                    AddLogDirectory(form, false, logsB);
                    AddLogDirectory(form, true, "  "); // an empty row is not saved
                    Field<SpinEdit>(form, "spIxWarningThresholdSeconds").Value = 2;
                    Field<SpinEdit>(form, "spIxCriticalThresholdSeconds").Value = 5;
                    messages = CollectMessages(() => ClickButton(page, "Save General settings"));

                    Assert.Equal(new[] { "Information|General settings saved to " + SettingsFile }, messages);
                    Assert.Equal("IX log directories: " + logsA, Field<LabelControl>(form, "lblIxLogDirectories").Text);
                    Assert.Equal(Path.Combine(repository, "Screenshots"), Call(form, "GetScreenCaptureDirectory"));
                }

                string json = File.ReadAllText(SettingsFile);
                Assert.Contains("\"WarningThresholdMs\": 2000.0", json);
                Assert.Contains("\"CriticalThresholdMs\": 5000.0", json);

                using (FormMain form = Open())
                {
                    Assert.Equal(repository, Field<TextEdit>(form, "txtGeneralRepositoryDirectory").Text);
                    Assert.Equal(2m, Field<SpinEdit>(form, "spIxWarningThresholdSeconds").Value);
                    Assert.Equal(5m, Field<SpinEdit>(form, "spIxCriticalThresholdSeconds").Value);
                    Assert.Equal(new[] { "True|" + logsA, "False|" + logsB }, GridRows(Field<GridView>(form, "viewGeneralLogDirectories")));
                    Assert.Equal(new[] { logsA }, (IEnumerable<string>)Call(form, "GetEnabledLogDirectories"));
                }
            }));
        }

        [Fact]
        public void GeneralSettingsReaderFallsBackToDefaultsOnAMissingOrBrokenFile()
        {
            WithSettingsFileKept(() => OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    File.Delete(SettingsFile);
                    Assert.Empty(CollectMessages(() => Call(form, "LoadGeneralConfiguration")));
                    Assert.Equal(1m, Field<SpinEdit>(form, "spIxWarningThresholdSeconds").Value);
                    Assert.Equal(3m, Field<SpinEdit>(form, "spIxCriticalThresholdSeconds").Value);
                    Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Toolbox4ELO", "Repository"),
                        Field<TextEdit>(form, "txtGeneralRepositoryDirectory").Text);
                    Assert.Equal("IX log directories: none enabled (configure them in General).", Field<LabelControl>(form, "lblIxLogDirectories").Text);

                    File.WriteAllText(SettingsFile, "{ \"RepositoryDirectory\": ");
                    List<string> messages = CollectMessages(() => Call(form, "LoadGeneralConfiguration"));
                    File.Delete(SettingsFile);
                    Assert.Single(messages);
                    Assert.StartsWith("General|General settings could not be loaded: ", messages[0]);
                    Assert.Equal(3m, Field<SpinEdit>(form, "spIxCriticalThresholdSeconds").Value);
                }
            }));
        }

        // ---- Database ----

        [Fact]
        public void DatabaseDetectionReadsOracleHomeAndTnsAdminAndTheirTnsNames()
        {
            string home = Path.Combine(dir, "oracle", "product", "21c", "dbhomeXE");
            WriteFile(Path.Combine(home, "network", "admin", "tnsnames.ora"), TnsNames);
            WriteFile(Path.Combine(dir, "oracle", "oradata", "XE", "system01.dbf"), "x");
            string tnsAdmin = Path.Combine(dir, "tns");
            WriteFile(Path.Combine(tnsAdmin, "tnsnames.ora"), "ORCL = (DESCRIPTION=(ADDRESS=(PROTOCOL=TCPS)(HOST=db.example)(PORT=2484))(CONNECT_DATA=(SERVICE_NAME=orcl.example)))\n");

            WithEnvironment(new Dictionary<string, string> { { "ORACLE_HOME", home }, { "TNS_ADMIN", null } }, () => OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    XtraTabPage page = SelectTab(form, "Database");
                    ClickButton(page, "Refresh detection");
                    Assert.Equal(home, Field<TextEdit>(form, "txtDatabaseOracleHome").Text);
                    Assert.Equal(Path.Combine(home, "network", "admin"), Field<TextEdit>(form, "txtDatabaseTnsAdmin").Text);
                    string[] status = Field<MemoEdit>(form, "memoDatabaseServerStatus").Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    Assert.Equal(new[]
                    {
                        "Implementation focus: Oracle",
                        "Oracle home: " + home,
                        "TNS admin: " + Path.Combine(home, "network", "admin"),
                        "tnsnames.ora: " + Path.Combine(home, "network", "admin", "tnsnames.ora"),
                        "Suggested data dir: " + Path.Combine(dir, "oracle", "oradata", "XE"),
                        "Host: 127.0.0.1",
                        "Port: 1522",
                        "Protocol: TCP",
                        "Database/SID: XE",
                        "Listener alias: LISTENER_XE",
                        "",
                        "TNS aliases:",
                        " - LISTENER_XE -> 127.0.0.1:1522 / ?",
                        " - XE -> 127.0.0.1:1522 / XE",
                        " - XEPDB1 -> dbhost:1521 / XEPDB1",
                        " - PDB1 -> dbhost:1521 / XEPDB1"
                    }, status);
                    Assert.Equal("Data Source=\"(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=127.0.0.1)(PORT=1522))(CONNECT_DATA=(SERVICE_NAME=XE)))\";User Id=XXX;Password=XXX",
                        Field<MemoEdit>(form, "memoDatabaseConnectionString").Text);

                    // TNS_ADMIN names the folder of tnsnames.ora; its first alias gives host, port and service
                    Environment.SetEnvironmentVariable("TNS_ADMIN", tnsAdmin);
                    ClickButton(page, "Refresh detection");
                    Assert.Equal(tnsAdmin, Field<TextEdit>(form, "txtDatabaseTnsAdmin").Text);
                    Assert.Contains("HOST=db.example)(PORT=2484))(CONNECT_DATA=(SERVICE_NAME=orcl.example)", Field<MemoEdit>(form, "memoDatabaseConnectionString").Text);
                    Assert.Contains("Protocol: TCPS", Field<MemoEdit>(form, "memoDatabaseServerStatus").Text);

                    // other database types: only a notice
                    Field<ComboBoxEdit>(form, "cmbDatabaseType").SelectedIndex = 2;
                    Assert.Equal("Database preparation is currently implemented for Oracle.", Field<MemoEdit>(form, "memoDatabaseServerStatus").Text);
                    Assert.Equal(string.Empty, Field<TextEdit>(form, "txtDatabaseOracleHome").Text);
                }
            }));
        }

        [Fact]
        public void MakeNetConnectionStringTakesTheDialogValuesToTheMemoAndClipboard()
        {
            WithEnvironment(new Dictionary<string, string> { { "ORACLE_HOME", null }, { "TNS_ADMIN", null } }, () => OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    XtraTabPage page = SelectTab(form, "Database");
                    bool adminEnabled = true;
                    List<string> messages;
                    using (DismissWhenOpen(f => f.Text == "Make .NET connection string", f =>
                    {
                        adminEnabled = Field<TextEdit>(f, "txtAdminPassword").Enabled;
                        Field<TextEdit>(f, "txtHost").Text = "127.0.0.1";
                        Field<TextEdit>(f, "txtPort").Text = "1530";
                        Field<TextEdit>(f, "txtDatabaseName").Text = "XEPDB1";
                        Field<TextEdit>(f, "txtArchiveName").Text = "archiv1";
                    }))
                        messages = CollectMessages(() => ClickButton(page, "Make .NET connection string"));

                    const string expected = "Data Source=\"(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=127.0.0.1)(PORT=1530))(CONNECT_DATA=(SERVICE_NAME=XEPDB1)))\";User Id=archiv1;Password=Elo123#1";
                    Assert.False(adminEnabled);
                    Assert.Equal(new[] { "Information|Oracle connection string created and copied to clipboard." }, messages);
                    Assert.Equal(expected, Field<MemoEdit>(form, "memoDatabaseConnectionString").Text);
                    Assert.Equal(expected, Clipboard.GetText());

                    Field<ComboBoxEdit>(form, "cmbDatabaseType").SelectedIndex = 0;
                    Assert.Equal(new[] { "Database|Connection string generation is implemented for Oracle right now." },
                        CollectMessages(() => ClickButton(page, "Make .NET connection string")));
                }
            }));
        }

        [Fact]
        public void PrepareDatabaseServerChecksItsOptionsThenConnectsAsSysdba()
        {
            int closedPort;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            WithEnvironment(new Dictionary<string, string> { { "ORACLE_HOME", null }, { "TNS_ADMIN", null } }, () => OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    XtraTabPage page = SelectTab(form, "Database");
                    Func<Action<Form>, List<string>> prepare = fill =>
                    {
                        using (DismissWhenOpen(f => f.Text == "Prepare Oracle database server for ELO", fill))
                            return CollectMessages(() => ClickButton(page, "Prepare database server for ELO..."));
                    };

                    // the admin password is left empty
                    Assert.Equal(new[] { "Database|Oracle preparation failed: Admin user and password are required.\r\nConnString: " },
                        prepare(f => Field<TextEdit>(f, "txtHost").Text = "127.0.0.1"));

                    // a tablespace name Oracle does not take
                    Assert.Equal(new[] { "Database|Oracle preparation failed: System tablespace 'ELO-SYS' is no valid Oracle name (letter first, then letters, digits, _ $ #, at most 30).\r\nConnString: " },
                        prepare(f =>
                        {
                            Field<TextEdit>(f, "txtAdminPassword").Text = "secret";
                            Field<TextEdit>(f, "txtSystemTablespace").Text = "ELO-SYS";
                        }));

                    // valid options: the admin connection (SYS as SYSDBA) is opened; no server listens on that port
                    List<string> messages = prepare(f =>
                    {
                        Field<TextEdit>(f, "txtHost").Text = "127.0.0.1";
                        Field<TextEdit>(f, "txtPort").Text = closedPort.ToString();
                        Field<TextEdit>(f, "txtAdminPassword").Text = "secret";
                        Field<ButtonEdit>(f, "txtTablespaceDirectory").Text = Path.Combine(dir, "oradata");
                    });
                    Assert.Single(messages);
                    Assert.StartsWith("Database|Oracle preparation failed: ORA-12541: TNS:no listener\r\nConnString: ", messages[0]);
                    Assert.Contains("(HOST=127.0.0.1)(PORT=" + closedPort + "))(CONNECT_DATA=(SERVICE_NAME=XE)))", messages[0]);
                    Assert.Contains("user id=sys;password=secret;DBA Privilege=SYSDBA", messages[0], StringComparison.OrdinalIgnoreCase);

                    Field<ComboBoxEdit>(form, "cmbDatabaseType").SelectedIndex = 2;
                    Assert.Equal(new[] { "Database|Preparation is implemented for Oracle first. SQLServer and PostGres can follow in a next step." },
                        CollectMessages(() => ClickButton(page, "Prepare database server for ELO...")));
                }
            }));
        }

        [Fact]
        public void TnsNamesParserListenerAliasAndDataDirectoryRules()
        {
            string file = Path.Combine(dir, "tnsnames.ora");
            WriteFile(file, TnsNames);
            WriteFile(Path.Combine(dir, "app", "oracle", "oradata", "readme.txt"), "no data files");
            string home = Directory.CreateDirectory(Path.Combine(dir, "app", "oracle", "product", "18c")).FullName;

            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    var entries = ((IEnumerable)Call(form, "ParseOracleTnsNames", file)).Cast<object>()
                        .Select(x => Props(x, "Alias", "Protocol", "Host", "Port", "SidOrService")).ToList();
                    Assert.Equal(new[]
                    {
                        "LISTENER_XE|TCP|127.0.0.1|1522|",
                        "XE|TCP|127.0.0.1|1522|XE",
                        "XEPDB1|TCP|dbhost|1521|XEPDB1",
                        "PDB1|TCP|dbhost|1521|XEPDB1"
                    }, entries);
                    Assert.Empty((IEnumerable)Call(form, "ParseOracleTnsNames", Path.Combine(dir, "missing.ora")));

                    Assert.Equal("XE", Call(form, "ExtractDbNameFromListenerAlias", "LISTENER_XE"));
                    Assert.Equal("XE", Call(form, "ExtractDbNameFromListenerAlias", "LISTNER_XE"));
                    Assert.Null(Call(form, "ExtractDbNameFromListenerAlias", "LISTENER"));
                    Assert.Null(Call(form, "ExtractDbNameFromListenerAlias", "LISTENER_"));

                    // oradata without a database folder holding .dbf files: oradata itself; none at all: null
                    Assert.Equal(Path.Combine(dir, "app", "oracle", "oradata"), Call(form, "FindOracleDataDirectory", home, new List<string>()));
                    WriteFile(Path.Combine(dir, "app", "oracle", "oradata", "ELO", "elosys.dbf"), "x");
                    Assert.Equal(Path.Combine(dir, "app", "oracle", "oradata", "ELO"), Call(form, "FindOracleDataDirectory", null, new List<string> { Path.Combine(dir, "app") }));
                    Assert.Null(Call(form, "FindOracleDataDirectory", Path.Combine(dir, "nothing"), new List<string>()));
                }
            });
        }

        // ---- Logs ----

        [Fact]
        public void IxEventScriptAnalysisMeasuresScriptEventsPerWorkerThreadAndColoursSlowRows()
        {
            string logsA = Path.Combine(dir, "ixA");
            string logsB = Path.Combine(dir, "ixB");
            string logsOff = Path.Combine(dir, "ixOff");
            string dated = "ix-elo-" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + ".log";
            WriteFile(Path.Combine(logsA, "2024", dated),
                "10:00:00.000 INFO http-nio-1 R1 (ScriptEngine) - [JS] checkin.js: [onBeforeCheckinSordEnd] start\n" +
                "10:00:00.250 INFO http-nio-1 R1 (IXServiceImpl) - checkinSord done\n" +
                "10:00:01.000 INFO http-nio-2 R2 (ScriptEngine) - [JS] checkin.js: [onBeforeCheckinSordEnd] start\n" +
                "10:00:01.100 INFO http-nio-3 R3 (ScriptEngine) - [JS] wf.js: [onAfterTakeWorkFlowNode] start\n" +
                "not a log line\n" +
                "10:00:03.100 INFO http-nio-2 R2 (IXServiceImpl) - checkinSord done\n" +
                "10:00:05.600 WARN http-nio-3 R3 (WFServiceImpl) - takeWorkFlowNode slow\n");
            WriteFile(Path.Combine(logsB, "ix-elo.txt"),
                "23:59:59.900 INFO worker-7 R9 (ScriptEngine) - [JS] sord.js: [onBeforeCheckoutSord] a\n" +
                "23:59:59.950 INFO worker-7 R9 (ScriptEngine) - [JS] sord.js: [onAfterCheckoutSord] b\n" +
                "00:00:00.250 INFO worker-7 R9 (IXServiceImpl) - checkoutSord done\n");
            File.SetLastWriteTime(Path.Combine(logsB, "ix-elo.txt"), DateTime.Now.AddDays(-1));
            File.SetLastWriteTime(Path.Combine(logsA, "2024", dated), DateTime.Now.AddHours(1));   // still written after the range's end
            WriteFile(Path.Combine(logsB, "server.log"), "10:00:00.000 INFO w R (S) - [JS] x.js: [onBeforeX] a\n10:00:09.000 INFO w R (S) - b\n");
            WriteFile(Path.Combine(logsB, "ix-old.log"), "10:00:00.000 INFO w R (S) - [JS] x.js: [onBeforeOld] a\n10:00:09.000 INFO w R (S) - b\n");
            File.SetLastWriteTime(Path.Combine(logsB, "ix-old.log"), DateTime.Now.AddDays(-10));
            WriteFile(Path.Combine(logsOff, "ix-off.log"), "10:00:00.000 INFO w R (S) - [JS] x.js: [onBeforeOff] a\n10:00:09.000 INFO w R (S) - b\n");

            WithSettingsFileKept(() => OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    ClearLogDirectories(form);
                    AddLogDirectory(form, true, logsA);
                    AddLogDirectory(form, true, logsB);
                    AddLogDirectory(form, false, logsOff);
                    XtraTabPage page = SelectTab(form, "Logs");
                    var progress = Field<LabelControl>(form, "lblIxAnalysisProgress");
                    List<string> messages;
                    using (DismissWhenOpen(f => f.Text == "IX event script analysis", null, "OK"))
                        messages = CollectMessages(() =>
                        {
                            ClickButton(page, "IX event script analysis");
                            WaitUntil(() => progress.Text.StartsWith("Done."));
                        });

                    Assert.Empty(messages);
                    Assert.Equal("Done. 3 event row(s), 2 matching log file(s), 4 occurrence(s).", progress.Text);
                    Assert.Equal("IX log directories: " + logsA + "; " + logsB, Field<LabelControl>(form, "lblIxLogDirectories").Text);
                    GridView view = Field<GridView>(form, "viewIxAnalysis");
                    Assert.Equal(new[]
                    {
                        "onAfterTakeWorkFlowNode|wf.js|1|4,500|4,500|1|4.500 s|" + dated + "|http-nio-3 R3",
                        "onBeforeCheckinSordEnd|checkin.js|2|1,175|2,100|0|2.100 s|" + dated + "|http-nio-2 R2",
                        "onAfterCheckoutSord|sord.js|1|300|300|0|300 ms|ix-elo.txt|worker-7 R9"
                    }, GridRows(view));
                    Assert.Equal(new[] { Color.MistyRose, Color.LightYellow, Color.Empty }, RowColours(view));

                    string summary = Field<MemoEdit>(form, "memoIxAnalysisSummary").Text;
                    Assert.Contains("Enabled directories: 2", summary);
                    Assert.Contains("Matching log files: 2", summary);
                    Assert.Contains("Measured occurrences: 4", summary);
                    Assert.Contains("Yellow threshold: 1.000 s", summary);
                    Assert.Contains("Red threshold: 3.000 s", summary);
                    Assert.Contains("Maximum duration overall: 4.500 s", summary);
                    Assert.Contains("Occurrences above red threshold: 1", summary);

                    // the details of the focused event: its occurrences, longest first
                    view.FocusedRowHandle = 1;
                    GridView details = Field<GridView>(form, "viewIxAnalysisDetails");
                    string file = Path.Combine(logsA, "2024", dated);
                    Assert.Equal(new[]
                    {
                        "onBeforeCheckinSordEnd|checkin.js|2,100|2.100 s|http-nio-2 R2|" + file + "|3 -> 6|checkinSord done",
                        "onBeforeCheckinSordEnd|checkin.js|250|250 ms|http-nio-1 R1|" + file + "|1 -> 2|checkinSord done"
                    }, GridRows(details));
                    Assert.Equal(new[] { Color.LightYellow, Color.Empty }, RowColours(details));

                    // the thresholds come from the General settings the analysis saved
                    Assert.Contains("\"WarningThresholdMs\": 1000.0", File.ReadAllText(SettingsFile));
                    Field<SpinEdit>(form, "spIxCriticalThresholdSeconds").Value = 2;
                    Call(form, "SaveGeneralConfiguration", false);
                    Assert.Equal(new[] { Color.MistyRose, Color.MistyRose, Color.Empty }, RowColours(view));

                    // no enabled directory: the analysis asks for one
                    ClearLogDirectories(form);
                    Assert.Equal(new[] { "IX logs|Please configure at least one enabled log directory in General." },
                        CollectMessages(() => ClickButton(page, "IX event script analysis")));
                }
            }));
        }

        [Fact]
        public void OpenLocalLogReadsTheLogPathOfTheTab()
        {
            string log = Path.Combine(Path.GetTempPath(), "ELO-client-log.txt");
            if (File.Exists(log))
                return; // a real client log of this machine: left alone
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    XtraTabPage page = SelectTab(form, "Logs");
                    Assert.Equal(new[] { "Not found|Local log not found: " + log }, CollectMessages(() => ClickButton(page, "Open local log")));

                    // an existing log is handed to the shell (on Windows its viewer opens; Mono refuses to shell-open a text file)
                    File.WriteAllText(log, "2025-01-01 10:00:00 client started");
                    try
                    {
                        List<string> messages = CollectMessages(() => ClickButton(page, "Open local log"));
                        Assert.NotEmpty(messages);
                        Assert.All(messages, x => Assert.StartsWith("Alert|Error opening local log: ", x));
                        Assert.DoesNotContain(messages, x => x.Contains("LocalPath"));
                    }
                    finally
                    {
                        File.Delete(log);
                    }
                }
            });
        }

        [Fact]
        public void CollectLogsCopiesTheClientLogsOfTheDateRangeToAFolderAndToOneZipPerHost()
        {
            // user profiles with the client logs in AppData\Local\Temp; a user name may be given as the profile's path
            string alice = Path.Combine(dir, "Users", "alice");
            string bob = Path.Combine(dir, "Users", "bob");
            string aliceTemp = Path.Combine(alice, "AppData", "Local", "Temp");
            string bobTemp = Path.Combine(bob, "AppData", "Local", "Temp");
            WriteFile(Path.Combine(aliceTemp, "ELO-client-log.txt"), "client started");
            WriteFile(Path.Combine(aliceTemp, "ELO-client-log-1.txt"), "older file\n" + DateTime.Now.AddHours(-2).ToString("dd.MM.yyyy HH:mm:ss") + " last entry\n");
            File.SetLastWriteTime(Path.Combine(aliceTemp, "ELO-client-log-1.txt"), DateTime.Now.AddDays(-5));
            WriteFile(Path.Combine(bobTemp, "ELO-client-log.txt"), DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd HH:mm:ss") + " old entry\n");
            File.SetLastWriteTime(Path.Combine(bobTemp, "ELO-client-log.txt"), DateTime.Now.AddDays(-5));
            WriteFile(Path.Combine(bobTemp, "other.txt"), "not a client log");
            string folderOut = Directory.CreateDirectory(Path.Combine(dir, "collected")).FullName;
            string zipOut = Directory.CreateDirectory(Path.Combine(dir, "zips")).FullName;
            string host = Environment.MachineName;

            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    XtraTabPage page = SelectTab(form, "Logs");
                    List<BaseEdit> edits = Descendants(page).OfType<BaseEdit>().ToList();
                    TextEdit computers = edits.OfType<TextEdit>().First(x => (x.Properties.NullValuePrompt ?? string.Empty).StartsWith("Computer names"));
                    TextEdit users = edits.OfType<TextEdit>().First(x => (x.Properties.NullValuePrompt ?? string.Empty).StartsWith("User names"));
                    List<ComboBoxEdit> combos = edits.OfType<ComboBoxEdit>().ToList();
                    List<DateEdit> dates = edits.OfType<DateEdit>().ToList();
                    users.Text = alice + ";" + bob;
                    dates[0].DateTime = DateTime.Now.AddDays(-1);
                    dates[1].DateTime = DateTime.Now.AddHours(1);

                    // by the files' last write time, to a folder
                    combos[0].Text = "LastWriteTime";
                    combos[1].Text = "Output Directory";
                    List<string> messages;
                    using (DismissWhenOpen(f => OwnerDialog(f) is FolderBrowserDialog, f => ((FolderBrowserDialog)OwnerDialog(f)).SelectedPath = folderOut))
                        messages = CollectMessages(() => ClickButton(page, "Collect logs"));
                    Assert.Equal(new[] { "Information|Logs collected to: " + folderOut + "\r\nFiles collected: 1" }, messages);
                    Assert.Equal(new[] { Path.Combine(folderOut, host, "alice", "ELO-client-log.txt") }, Directory.GetFiles(folderOut, "*", SearchOption.AllDirectories));

                    // by the newest timestamp in the files (or their write time), one zip per host
                    computers.Text = host + "; pc-remote";
                    combos[0].Text = "ParseFile";
                    combos[1].Text = "ZIP File";
                    using (DismissWhenOpen(f => OwnerDialog(f) is SaveFileDialog, f => Descendants(f).OfType<ComboBox>().Single(x => x.Text == "toolbox4elo-logs.zip").Text = Path.Combine(zipOut, "logs.zip")))
                        messages = CollectMessages(() => ClickButton(page, "Collect logs"));
                    Assert.Equal(new[] { "Information|Logs collected to ZIPs in: " + zipOut + "\r\nFiles collected: 2" }, messages);
                    Assert.Equal(new[] { "JavaClient-" + host + "-logs.zip", "JavaClient-pc-remote-logs.zip" }.OrderBy(x => x, StringComparer.Ordinal),
                        Directory.GetFiles(zipOut).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal));
                    using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(zipOut, "JavaClient-" + host + "-logs.zip")))
                        Assert.Equal(new[] { "alice/ELO-client-log-1.txt", "alice/ELO-client-log.txt" }, zip.Entries.Select(x => x.FullName.Replace('\\', '/')).OrderBy(x => x, StringComparer.Ordinal));
                    using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(zipOut, "JavaClient-pc-remote-logs.zip")))
                        Assert.Empty(zip.Entries); // \\pc-remote\c$\Users: Windows admin shares only
                }
            });
        }

        // ---- helpers ----

        private const string TnsNames =
            "# tnsnames.ora Network Configuration File\n" +
            "LISTENER_XE =\n" +
            "  (ADDRESS = (PROTOCOL = TCP)(HOST = 127.0.0.1)(PORT = 1522))\n" +
            "\n" +
            "XE =\n" +
            "  (DESCRIPTION =\n" +
            "    (ADDRESS = (PROTOCOL = TCP)(HOST = 127.0.0.1)(PORT = 1522)) # local\n" +
            "    (CONNECT_DATA =\n" +
            "      (SERVER = DEDICATED)\n" +
            "      (SERVICE_NAME = XE)\n" +
            "    )\n" +
            "  )\n" +
            "\n" +
            "XEPDB1, PDB1 = (DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=dbhost)(PORT=1521))(CONNECT_DATA=(SID=XEPDB1)))\n";

        private static void WriteFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>Runs the test with a settings folder of its own; a General settings file found there is put back afterwards.</summary>
        private void WithSettingsFileKept(Action test)
        {
            string keptConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            string file = SettingsFile;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            string kept = File.Exists(file) ? File.ReadAllText(file) : null;
            try { test(); }
            finally
            {
                if (kept != null)
                    File.WriteAllText(file, kept);
                else if (File.Exists(file))
                    File.Delete(file);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", keptConfigHome);
            }
        }

        private static void WithEnvironment(Dictionary<string, string> values, Action test)
        {
            var kept = values.Keys.ToDictionary(x => x, Environment.GetEnvironmentVariable);
            try
            {
                foreach (var item in values)
                    Environment.SetEnvironmentVariable(item.Key, item.Value);
                test();
            }
            finally
            {
                foreach (var item in kept)
                    Environment.SetEnvironmentVariable(item.Key, item.Value);
            }
        }

        private static XtraTabPage SelectTab(FormMain form, string name)
        {
            XtraTabPage page = Page(form, name);
            form.Controls.OfType<XtraTabControl>().Single().SelectedTabPage = page;
            Application.DoEvents();
            return page;
        }

        private static void ClickButton(Control page, string text)
        {
            Descendants(page).OfType<Button>().Single(x => x.Text == text && x.Visible).PerformClick();
        }

        private static void WaitUntil(Func<bool> condition, int timeoutSeconds = 60)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition(), "The window did not reach the expected state in time.");
        }

        /// <summary>A row of the General log directories grid, as the grid adds it when the user fills its new row.</summary>
        private static void AddLogDirectory(FormMain form, bool enabled, string path)
        {
            var rows = (IBindingList)Field<object>(form, "logDirectorySettings");
            object row = rows.AddNew();
            TypeDescriptor.GetProperties(row)["Enabled"].SetValue(row, enabled);
            TypeDescriptor.GetProperties(row)["Path"].SetValue(row, path);
            ((ICancelAddNew)rows).EndNew(rows.Count - 1);
        }

        private static void ClearLogDirectories(FormMain form)
        {
            ((IBindingList)Field<object>(form, "logDirectorySettings")).Clear();
        }

        /// <summary>The texts a grid shows, one "a|b|c" line per row.</summary>
        private static List<string> GridRows(GridView view)
        {
            return view.Grid.Rows.Cast<DataGridViewRow>().Where(x => !x.IsNewRow)
                .Select(x => string.Join("|", x.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.FormattedValue)))).ToList();
        }

        /// <summary>The background colour each row is painted with (the view's row style).</summary>
        private static List<Color> RowColours(GridView view)
        {
            var colours = new List<Color>();
            DataGridViewCellFormattingEventHandler read = (s, e) => colours.Add(e.CellStyle.BackColor == view.Grid.DefaultCellStyle.BackColor ? Color.Empty : e.CellStyle.BackColor);
            view.Grid.CellFormatting += read;
            try
            {
                foreach (DataGridViewRow row in view.Grid.Rows.Cast<DataGridViewRow>().Where(x => !x.IsNewRow))
                    Assert.NotNull(row.Cells[0].FormattedValue);
            }
            finally
            {
                view.Grid.CellFormatting -= read;
            }
            return colours;
        }

        private static string Props(object item, params string[] names)
        {
            return string.Join("|", names.Select(x => Convert.ToString(TypeDescriptor.GetProperties(item)[x].GetValue(item))));
        }

        /// <summary>The common dialog (folder browser, save file) a Mono dialog window belongs to.</summary>
        private static CommonDialog OwnerDialog(Form form)
        {
            return form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form) as CommonDialog;
        }
    }
}
