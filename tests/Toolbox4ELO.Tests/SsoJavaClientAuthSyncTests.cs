using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Xunit;
using static Toolbox4ELO.Tests.FormTestHost;

namespace Toolbox4ELO.Tests
{
    /// <summary>
    /// 014: the SSO tab (URL checks, SSO test over HTTP, IX connection test, WebClient of a JavaClient profile), the
    /// JavaClient ribbon helper, the ELOauth profiles and the ELOSync settings, install and database test.
    /// </summary>
    public class SsoJavaClientAuthSyncTests : IDisposable
    {
        private readonly List<string> folders = new List<string>();

        public void Dispose()
        {
            foreach (string folder in folders)
                try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        // ---- SSO ------------------------------------------------------------------------------------------

        [Fact]
        public void TheUrlFieldEnablesTheTestsForIxAndWebClientUrlsAndShowsTheZone()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    form.Controls.OfType<XtraTabControl>().Single().SelectedTabPage = Page(form, "SSO");
                    var url = Field<TextEdit>(form, "txtIndexServerURL");
                    var testSso = Field<SimpleButton>(form, "simpleButton1");
                    var testIx = Field<SimpleButton>(form, "cmdTestIXConnection");

                    foreach (string ok in new[] { "http://localhost:9090/ix-archive/ix", "http://localhost:9090/web-archive" })
                    {
                        url.Text = ok;
                        Assert.True(testSso.Enabled && testIx.Enabled, ok);
                        Assert.Equal("Intranet", Field<TextEdit>(form, "txtZone").Text);
                        Assert.False(Field<LabelControl>(form, "lblZoneWarning").Visible);
                    }

                    url.Text = "http://localhost:9090/ix-archive/ix/";
                    Assert.False(testSso.Enabled || testIx.Enabled);
                    url.Text = "http://archive.example.com:9090/ix-archive/ix";
                    Assert.Equal("Internet", Field<TextEdit>(form, "txtZone").Text);
                    Assert.True(Field<LabelControl>(form, "lblZoneWarning").Visible);
                }
            });
        }

        [Fact]
        public void TestSsoIxShowsTheReplyOrExplainsTheRefusal()
        {
            using (var server = new SsoServer())
            {
                OnUiThread(() =>
                {
                    using (FormMain form = Open())
                    {
                        var url = Field<TextEdit>(form, "txtIndexServerURL");
                        List<string> boxes = MessageBoxes(() =>
                        {
                            foreach (string name in new[] { "ix-ok", "ix-401", "ix-403", "ix-500" })
                            {
                                url.Text = server.Url + name + "/ix";
                                Menu(form, "SSO", "Test SSO");
                            }
                            Field<CheckEdit>(form, "chkUseBypsAuth").Checked = false;
                            url.Text = server.Url + "ix-ok/ix";
                            Menu(form, "Test", "Test SSO");
                            url.Text = server.Url + "web-ok";
                            Menu(form, "Test", "Test SSO");
                        });

                        Assert.Equal(6, boxes.Count);
                        Assert.Equal("INFO|SSO-OK: ticket for /ix-ok/bypsauth/auth", boxes[0]);
                        Assert.StartsWith("PROBLEM|Unauthorized 401 --> SSO seems to be not configured correctly", boxes[1]);
                        Assert.StartsWith("PROBLEM|Forbidden 403 --> Auto-User creation not enabled.", boxes[2]);
                        Assert.Equal("PROBLEM|Server-Error 500 --> You are likely using admin account (Your user name --> " + Environment.UserName + ")\r\n\r\nResponse:\r\nrefused /ix-500/bypsauth/auth", boxes[3]);
                        Assert.Equal("INFO|SSO-OK: ticket for /ix-ok/ixlogin", boxes[4]);
                        Assert.Equal("INFO|SSO-OK: ticket for /web-ok/pages/startup.jsp", boxes[5]);
                        Assert.Contains("/ix-ok/bypsauth/auth?streamversion=9.00.000.000&responseformat=byps-json", server.Requests[0]);
                        Assert.Equal("/ix-ok/ixlogin?streamversion=8", server.Requests[4]);
                        Assert.Equal("/web-ok/pages/startup.jsp?useSSO=true", server.Requests[5]);

                        url.Text = "http://localhost:9090/archive";
                        Assert.Equal(new[] { "PROBLEM|No IndexServer URL provided or not ending with /ix or containing /web-" },
                            MessageBoxes(() => Menu(form, "SSO", "Test SSO")));
                    }
                });
            }
        }

        [Fact]
        public void TestIxConnectionLogsInThroughTheLoginDialogAndShowsTheServerVersion()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Field<TextEdit>(form, "txtIndexServerURL").Text = "http://127.0.0.1:" + FreePort() + "/ix-ssotest/ix";
                    var messages = new List<string>();
                    foreach (string[] login in new[] { new[] { "Administrator", "admin" }, new[] { "jdoe", "wrong" }, new[] { "", "" } })
                    {
                        using (DismissWhenOpen(f => f.Text == "Login", f =>
                        {
                            f.Controls["txtUserName"].Text = login[0];
                            f.Controls["txtPassword"].Text = login[1];
                        }))
                            messages.AddRange(CollectMessages(() => Menu(form, "SSO", "Test IX Connection")));
                    }

                    Assert.Equal(3, messages.Count);
                    Assert.Equal("Information|Connection ok (SSO-Used: False) --> IX-version 20.4.0.000", messages[0]);
                    Assert.StartsWith("Alert|Error on connect: ", messages[1]);
                    Assert.Contains("wrong user name or password, user=jdoe", messages[1]);
                    Assert.StartsWith("Alert|Error on connect: ", messages[2]);
                    Assert.Contains("single sign-on found no user for the account " + Environment.UserName, messages[2]);

                    // Cancel in the login dialog: no connection, no message
                    using (DismissWhenOpen(f => f.Text == "Login", null, "Cancel"))
                        Assert.Empty(CollectMessages(() => Menu(form, "SSO", "Test IX Connection")));
                }
            });
        }

        [Fact]
        public void AJavaClientProfileFillsTheUrlAndOpensItsWebClientWithSso()
        {
            string bin = NewFolder();
            string log = Path.Combine(bin, "opened.txt");
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" >> '" + log + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                OnUiThread(() =>
                {
                    using (FormMain form = Open())
                    {
                        form.Show();
                        form.Controls.OfType<XtraTabControl>().Single().SelectedTabPage = Page(form, "SSO");
                        var profiles = Field<ComboBoxEdit>(form, "cmbJavaClientProfile");
                        var webClient = Field<SimpleButton>(form, "btnWebClient");
                        Assert.False(webClient.Enabled);
                        // the profiles GetProfiles reads from the Java preferences in the Windows registry
                        profiles.Properties.Items.AddRange(new object[]
                        {
                            new Belveza.Management.ELO.JavaClientProfile("Archive", "http://localhost:9090/ix-archive/ix"),
                            new Belveza.Management.ELO.JavaClientProfile("Test", "http://localhost:9091/ix-test/ix")
                        });

                        ((ComboBox)profiles.Controls[0]).SelectedIndex = 1;
                        Assert.Equal("http://localhost:9091/ix-test/ix", Field<TextEdit>(form, "txtIndexServerURL").Text);
                        Assert.True(webClient.Enabled);
                        Assert.True(Field<SimpleButton>(form, "cmdTestIXConnection").Enabled);

                        webClient.PerformClick();
                        Menu(form, "SSO", "Open WebClient");
                        DateTime end = DateTime.UtcNow.AddSeconds(20);
                        while ((!File.Exists(log) || File.ReadAllLines(log).Length < 2) && DateTime.UtcNow < end)
                            Thread.Sleep(50);
                        Assert.Equal(new[] { "http://localhost:9091/web-test/pages/startup.jsp?useSSO=true", "http://localhost:9091/web-test/pages/startup.jsp?useSSO=true" },
                            File.ReadAllLines(log));
                    }
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }

            // the registry keeps Java preference names encoded ("/X" = upper-case X, '\' = '/')
            MethodInfo decode = typeof(Belveza.Management.ELO.JavaClientProfile).GetMethod("DecodeJavaName", BindingFlags.Static | BindingFlags.NonPublic);
            Assert.Equal("ELO Digital Office", decode.Invoke(null, new object[] { "/E/L/O /Digital /Office" }));
            Assert.Equal("http://server:9090/ix-Archive/ix", decode.Invoke(null, new object[] { @"http:\\server:9090\ix-/Archive\ix" }));
        }

        // ---- JavaClient -----------------------------------------------------------------------------------

        [Fact]
        public void JavaClientSuggestsIdsAndAddButtonWritesTheRibbonScriptToTheMemoAndTheClipboard()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    TextEdit tabId = Field<TextEdit>(form, "txtTabId"), bandId = Field<TextEdit>(form, "txtBandId"), buttonId = Field<TextEdit>(form, "txtButtonId");
                    Assert.Equal(new[] { "11", "30", "20" }, new[] { tabId.Text, bandId.Text, buttonId.Text });
                    tabId.Text = string.Empty;
                    bandId.Text = string.Empty;
                    ((ComboBox)Field<ComboBoxEdit>(form, "cmbTabPositionHint").Controls[0]).SelectedIndex = 2;
                    Assert.Equal(new[] { "31", "30", "20" }, new[] { tabId.Text, bandId.Text, buttonId.Text });

                    Assert.Equal(new[] { "Missing data|Please provide Tab-Titel, Band-Titel and Button-Titel." },
                        CollectMessages(() => Menu(form, "JavaClient", "Add Java Button")));

                    Field<TextEdit>(form, "txtTabTitle").Text = "Tools";
                    Field<TextEdit>(form, "txtBandTitle").Text = "Invoice's export";
                    Field<TextEdit>(form, "txtButtonTitle").Text = "Run";
                    buttonId.Text = "25";
                    Assert.Equal(new[] { "Information|JavaClient ribbon snippet created and copied to clipboard." },
                        CollectMessages(() => Menu(form, "JavaClient", "Add Java Button")));

                    string script = Field<MemoEdit>(form, "memoGeneratedScript").Text;
                    Assert.StartsWith("// JavaClient scripting base folder: ARCPATH:/Administration/Java Client Scripting Base" + Environment.NewLine
                        + "var tab = ribbon.addTab(31, null, 'TAB_TOOLS_31');" + Environment.NewLine + "tab.setTitle('Tools');", script);
                    Assert.Contains("var group = ribbon.addBand(tab.id, '30', 'GRP_31_INVOICE_S_EXPORT_30');" + Environment.NewLine + "group.setTitle('Invoice\\'s export');", script);
                    Assert.Contains("var BTN_31_30_25 = ribbon.addButton(tab.id, group.id, 'BTN_31_30_25');", script);
                    Assert.Contains("BTN_31_30_25.setOrdinal(25);", script);
                    Assert.Equal(script, Clipboard.GetText());

                    Assert.Equal(new[] { "Information|Get Buttons --> not implemented yet." }, CollectMessages(() => Menu(form, "JavaClient", "Get Java Buttons")));
                }
            });
        }

        // ---- ELOauth --------------------------------------------------------------------------------------

        [Fact]
        public void AuthConfigIsFoundBesideTheTomcatOfTheIxAndSavedBack()
        {
            string root = NewFolder();
            string ixExe = MakeTomcatWithIx(root, out string authFile);
            File.WriteAllText(authFile, "{ \"version\": 2,\n  \"azure\": { \"api\": \"azure\", \"mapping\": \"upn\", \"appKey\": \"app-1\", \"appSecret\": \"s1\", \"azureTenant\": \"tenant-1\" },\n"
                + "  \"local\": { \"mapping\": \"name\", \"redirect\": \"https://localhost/cb\" } }");
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    form.Controls.OfType<XtraTabControl>().Single().SelectedTabPage = Page(form, "ELOSync");
                    Control fill = Descendants(Page(form, "ELOSync")).Single(c => c.Text == "Fill repos from SSO");
                    Assert.True(fill.Right <= fill.Parent.ClientSize.Width, fill.Bounds + " outside " + fill.Parent.ClientSize);
                    Call(form, "LoadAuthProfiles", Call(form, "DiscoverAuthConfig", "ELO-archive-IX", ixExe));
                    Assert.Equal(authFile, Field<TextEdit>(form, "txtAuthConfigPath").Text);
                    string log = Field<MemoEdit>(form, "memoAuthDiscovery").Text;
                    Assert.Contains("IX service: ELO-archive-IX", log);
                    Assert.Contains("Tomcat directory: " + Path.Combine(root, "servers", "ELO-archive"), log);
                    Assert.Contains("IX context descriptors: 1", log);
                    var profiles = Field<System.Collections.IList>(form, "authProfiles");
                    Assert.Equal(new[] { "azure|upn|azure|app-1|s1|tenant-1", "local|name||||" }, profiles.Cast<object>().Select(Row));

                    // the user edits the grid: a profile removed, one changed, one added
                    profiles.RemoveAt(0);
                    SetProperty(profiles[0], "Api", "elo");
                    object added = Activator.CreateInstance(profiles[0].GetType(), true);
                    SetProperty(added, "ProfileName", " partner ");
                    SetProperty(added, "AppKey", "k-2");
                    profiles.Add(added);
                    Assert.Equal(new[] { "Information|Auth config saved to " + authFile }, CollectMessages(() => Menu(form, "Config", "Save auth config")));

                    var saved = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(authFile));
                    Assert.Equal(new[] { "version", "local", "partner" }, saved.Properties().Select(x => x.Name));
                    Assert.Equal("{\"mapping\":\"name\",\"redirect\":\"https://localhost/cb\",\"api\":\"elo\"}", saved["local"].ToString(Newtonsoft.Json.Formatting.None));
                    Assert.Equal("{\"appKey\":\"k-2\"}", saved["partner"].ToString(Newtonsoft.Json.Formatting.None));
                    Assert.Contains("\"azure\"", File.ReadAllText(authFile + ".bak"));

                    // no IX found: nothing to load, nothing to save
                    Call(form, "LoadAuthProfiles", Call(form, "DiscoverAuthConfig", null, null));
                    Assert.Contains("IX service: not found", Field<MemoEdit>(form, "memoAuthDiscovery").Text);
                    Assert.Empty(profiles);
                    Assert.Equal(new[] { "Save auth config|No auth config path detected yet." }, CollectMessages(() => Menu(form, "Config", "Save auth config")));
                }
            });
        }

        // ---- ELOSync --------------------------------------------------------------------------------------

        [Fact]
        public void EloSyncAppSettingsAreReadIntoTheTabAndSavedBack()
        {
            string folder = NewFolder();
            string exe = Path.Combine(folder, "ELO-Sync.exe");
            File.WriteAllText(exe, "not a program");
            string settings = Path.Combine(folder, "appsettings.json");
            File.WriteAllText(settings, SampleAppSettings);
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Call(form, "LoadEloSyncConfiguration", Call(form, "DiscoverEloSyncConfig", "ELO-Sync", exe));
                    Assert.Equal(exe, Text(form, "txtSyncExePath"));
                    Assert.Equal(settings, Text(form, "txtSyncConfigPath"));
                    Assert.Equal(new[] { "https://login.microsoftonline.com/", "contoso.example", "client-1", "tenant-1", "secret-1", "/signin-oidc", "Postgres", "Host=localhost;Database=sync", "logs/sync-.log", "Month" },
                        new[] { "txtSyncAzureInstance", "txtSyncAzureDomain", "txtSyncAzureClientId", "txtSyncAzureTenantId", "txtSyncAzureClientSecret", "txtSyncCallbackPath", "txtSyncDatabase", "txtSyncConnectionString", "txtSyncSerilogPath", "cmbSyncSerilogRollingInterval" }.Select(x => Text(form, x)));
                    var repositories = Field<System.Collections.IList>(form, "syncRepositories");
                    var certificates = Field<System.Collections.IList>(form, "syncCertificates");
                    Assert.Equal(new[] { "Archive|archive|http://localhost:9090/ix-archive/ix|http://localhost:9090/web-archive/|http://localhost:9092/sync/cb|ELOauth2", "Test|test|http://localhost:9090/ix-test/ix|||ELOauth" },
                        repositories.Cast<object>().Select(Row));
                    Assert.Equal(new[] { "Path|pfx-pw|/etc/sync/sync.pfx" }, certificates.Cast<object>().Select(Row));

                    // the user changes settings and saves with Config > Save ELOSync config
                    Field<TextEdit>(form, "txtSyncAzureClientSecret").Text = "secret-2";
                    SetProperty(repositories[1], "LoginMode", "ELOauth2");
                    object certificate = Activator.CreateInstance(certificates[0].GetType(), true);
                    SetProperty(certificate, "CertificateDiskPath", " /etc/sync/second.pfx ");
                    certificates.Add(certificate);
                    ((ComboBox)Field<ComboBoxEdit>(form, "txtSyncDatabase").Controls[0]).SelectedIndex = 0;
                    Field<TextEdit>(form, "txtSyncConnectionString").Text = "Data Source=sync.db";
                    ((ComboBox)Field<ComboBoxEdit>(form, "cmbSyncSerilogRollingInterval").Controls[0]).SelectedIndex = 3;
                    Assert.Equal(new[] { "Information|ELOSync config saved to " + settings }, CollectMessages(() => Menu(form, "Config", "Save ELOSync config")));

                    var saved = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(settings));
                    Assert.Equal("Information", (string)saved["Logging"]["LogLevel"]["Default"]);
                    Assert.Equal("secret-2", (string)saved["AzureAd"]["ClientSecret1"]);
                    Assert.Null(saved["AzureAd"]["ClientSecret"]);
                    Assert.Equal("[{\"SourceType\":\"Path\",\"CertificateDiskPath\":\"/etc/sync/sync.pfx\",\"CertificatePassword\":\"pfx-pw\"},{\"SourceType\":\"Path\",\"CertificateDiskPath\":\"/etc/sync/second.pfx\",\"CertificatePassword\":\"\"}]",
                        saved["AzureAd"]["ClientCertificates1"].ToString(Newtonsoft.Json.Formatting.None));
                    Assert.Equal("ELOauth2", (string)saved["Repositories"][1]["loginmode"]);
                    Assert.Equal("SqLite", (string)saved["Database"]);
                    Assert.Equal("{\"Postgres\":\"Host=localhost;Database=sync\",\"SqLite\":\"Data Source=sync.db\"}", saved["ConnectionStrings"].ToString(Newtonsoft.Json.Formatting.None));
                    Assert.Equal("[{\"Name\":\"Console\"},{\"Name\":\"File\",\"Args\":{\"path\":\"logs/sync-.log\",\"rollingInterval\":\"Day\"}}]", saved["Serilog"]["WriteTo"].ToString(Newtonsoft.Json.Formatting.None));
                    Assert.Equal(SampleAppSettings, File.ReadAllText(settings + ".bak"));

                    // reloaded, the tab shows what was saved
                    Call(form, "BtnReloadSync_Click", null, EventArgs.Empty);
                    Assert.Contains("ELOSync discovery failed:", Text(form, "memoSyncDiscovery")); // the service lookup (WMI) is Windows-only
                    Call(form, "LoadEloSyncConfiguration", Call(form, "DiscoverEloSyncConfig", "ELO-Sync", exe));
                    Assert.Equal(new[] { "secret-2", "SqLite", "Data Source=sync.db", "Day" },
                        new[] { "txtSyncAzureClientSecret", "txtSyncDatabase", "txtSyncConnectionString", "cmbSyncSerilogRollingInterval" }.Select(x => Text(form, x)));

                    // a program without appsettings.json beside it, and no program at all
                    File.Delete(settings);
                    Call(form, "LoadEloSyncConfiguration", Call(form, "DiscoverEloSyncConfig", "ELO-Sync", exe));
                    Assert.Contains("appsettings.json not found next to the service EXE.", Text(form, "memoSyncDiscovery"));
                    Assert.Empty(repositories);
                    Assert.Equal(new[] { "Path||" }, certificates.Cast<object>().Select(Row));
                    Call(form, "LoadEloSyncConfiguration", Call(form, "DiscoverEloSyncConfig", null, null));
                    Assert.Equal("ELO-Sync service not found.", Text(form, "memoSyncDiscovery"));
                    Assert.Equal(new[] { "Save ELOSync config|No ELOSync appsettings.json detected yet." }, CollectMessages(() => Menu(form, "Config", "Save ELOSync config")));
                }
            });
        }

        [Fact]
        public void OracleIsWarnedAboutFromEloSyncVersion25On()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    var database = (ComboBox)Field<ComboBoxEdit>(form, "txtSyncDatabase").Controls[0];
                    var warning = Field<LabelControl>(form, "lblSyncOracleWarning");
                    Field<TextEdit>(form, "txtSyncVersion").Text = "25.1.0.12";
                    database.SelectedIndex = 3;
                    Assert.Equal("Warning: Oracle is not supported for ELO-Sync version 25 or newer. Use version 23 for Oracle.", warning.Text);
                    Assert.Equal(System.Drawing.Color.DarkRed, warning.Appearance.ForeColor);
                    database.SelectedIndex = 1;
                    Assert.Equal("No Oracle-specific warning.", warning.Text);
                    Field<TextEdit>(form, "txtSyncVersion").Text = "23.4.1";
                    database.SelectedIndex = 3;
                    Assert.Equal("Oracle configuration is acceptable for version 23.x.", warning.Text);
                }
            });
        }

        [Fact]
        public void FillReposFromSsoAddsARepositoryPerAuthProfile()
        {
            string root = NewFolder();
            string ixExe = MakeTomcatWithIx(root, out string authFile);
            File.WriteAllText(authFile, "{ \"Archive\": { \"mapping\": \"name\" }, \"azure\": { \"api\": \"Azure\" }, \"partner\": { \"appKey\": \"k-1\" }, \"local\": { } }");
            string exe = Path.Combine(NewFolder(), "ELO-Sync.exe");
            File.WriteAllText(exe, string.Empty);
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(exe), "appsettings.json"), SampleAppSettings);
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    form.Show();
                    form.Controls.OfType<XtraTabControl>().Single().SelectedTabPage = Page(form, "ELOSync");
                    Control fill = Descendants(Page(form, "ELOSync")).Single(c => c.Text == "Fill repos from SSO");
                    Assert.True(fill.Right <= fill.Parent.ClientSize.Width, fill.Bounds + " outside " + fill.Parent.ClientSize);
                    Call(form, "LoadAuthProfiles", Call(form, "DiscoverAuthConfig", "ELO-archive-IX", ixExe));
                    Call(form, "LoadEloSyncConfiguration", Call(form, "DiscoverEloSyncConfig", "ELO-Sync", exe));
                    Call(form, "BtnFillRepos_Click", null, EventArgs.Empty);
                    Assert.Equal(new[]
                    {
                        "Archive|archive|http://localhost:9090/ix-archive/ix|http://localhost:9090/web-archive/|http://localhost:9092/sync/cb|ELOauth2",
                        "Test|test|http://localhost:9090/ix-test/ix|||ELOauth",
                        "azure|azure|http://localhost:9090/ix-archive/ix|http://localhost:9090/web-archive/|http://localhost:9092/sync/cb|ELOauth2",
                        "partner|partner|http://localhost:9090/ix-archive/ix|http://localhost:9090/web-archive/|http://localhost:9092/sync/cb|ELOauth2",
                        "local|local|http://localhost:9090/ix-archive/ix|http://localhost:9090/web-archive/|http://localhost:9092/sync/cb|ELOauth"
                    }, Field<System.Collections.IList>(form, "syncRepositories").Cast<object>().Select(Row));

                    // without repositories to copy the URLs from, the new ones stay without URLs
                    Field<System.Collections.IList>(form, "syncRepositories").Clear();
                    Call(form, "BtnFillRepos_Click", null, EventArgs.Empty);
                    Assert.Equal("Archive|Archive||||ELOauth", Row(Field<System.Collections.IList>(form, "syncRepositories")[0]));
                }
            });
        }

        [Fact]
        public void InstallEloSyncUnpacksThePackageKeepsTheSettingsAndThenNeedsTheWindowsServiceManager()
        {
            string folder = NewFolder();
            string exe = Path.Combine(folder, "ELO-Sync.exe");
            File.WriteAllText(exe, "old program");
            File.WriteAllText(Path.Combine(folder, "appsettings.json"), SampleAppSettings);
            string package = Path.Combine(NewFolder(), "ELO-Sync-25.1.zip");
            using (var zip = System.IO.Compression.ZipFile.Open(package, System.IO.Compression.ZipArchiveMode.Create))
            {
                foreach (string[] entry in new[] { new[] { "ELO-Sync.exe", "new program" }, new[] { "appsettings.json", "{ }" }, new[] { "wwwroot/js/site.js", "// site" }, new[] { "../outside.txt", "x" } })
                    using (var writer = new StreamWriter(zip.CreateEntry(entry[0]).Open()))
                        writer.Write(entry[1]);
            }

            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Call(form, "LoadEloSyncConfiguration", Call(form, "DiscoverEloSyncConfig", "ELO-Sync", exe));

                    // cancelled in the file dialog: nothing happens
                    using (DismissWhenOpen(f => f.Text == "ELO-Sync package", null, "Cancel"))
                        Assert.Empty(CollectMessages(() => Call(form, "BtnInstallSync_Click", null, EventArgs.Empty)));
                    Assert.Equal("old program", File.ReadAllText(exe));

                    List<string> messages;
                    using (DismissWhenOpen(f => f.Text == "ELO-Sync package", f => ChooseFile(f, package), "Open"))
                        messages = CollectMessages(() => Call(form, "BtnInstallSync_Click", null, EventArgs.Empty));

                    Assert.Equal("new program", File.ReadAllText(exe));
                    Assert.Equal("// site", File.ReadAllText(Path.Combine(folder, "wwwroot", "js", "site.js")));
                    Assert.Equal(SampleAppSettings, File.ReadAllText(Path.Combine(folder, "appsettings.json")));
                    Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(folder), "outside.txt")));
                    // creating the Windows service (sc.exe) is the Windows-only step
                    Assert.Single(messages);
                    Assert.StartsWith("Install ELOSync|ELO-Sync install/update failed: ApplicationName='sc.exe', CommandLine='create ELO-Sync binPath= \"" + exe + "\" start= auto", messages[0]);
                }
            });
        }

        [Fact]
        public void TestEloSyncDatabaseOpensPostgresAndSqlite()
        {
            string folder = NewFolder();
            string host = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1", port = Environment.GetEnvironmentVariable("PGPORT") ?? "5432";
            string user = Environment.GetEnvironmentVariable("PGUSER") ?? "postgres", password = Environment.GetEnvironmentVariable("PGPASSWORD") ?? "postgres";
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    var database = (ComboBox)Field<ComboBoxEdit>(form, "txtSyncDatabase").Controls[0];
                    TextEdit connection = Field<TextEdit>(form, "txtSyncConnectionString");
                    Func<string, string, string> test = (type, text) =>
                    {
                        database.SelectedIndex = Array.IndexOf(new[] { "SqLite", "Postgres", "MsSql", "Oracle" }, type);
                        connection.Text = text;
                        return CollectMessages(() => Menu(form, "Test", "Test ELOSync database")).Single();
                    };

                    Assert.Equal("Test database|Please select a database type first.", CollectMessages(() => Menu(form, "Test", "Test ELOSync database")).Single());
                    Assert.Equal("Test database|Please enter a connection string first.", test("Postgres", " "));
                    Assert.Equal("Information|Database connection successful.\r\nProvider: Postgres".Replace("\r\n", Environment.NewLine),
                        test("Postgres", "Host=" + host + ";Port=" + port + ";Username=" + user + ";Password=" + password + ";Database=postgres"));
                    string refused = test("Postgres", "Host=" + host + ";Port=" + port + ";Username=" + user + ";Password=wrong-" + password + ";Database=postgres");
                    Assert.StartsWith("Test database|Database connection failed: 28P01", refused);

                    string file = Path.Combine(folder, "sync.db");
                    Assert.Equal("Information|Database connection successful." + Environment.NewLine + "Provider: SqLite", test("SqLite", "Data Source=" + file));
                    Assert.True(File.Exists(file));
                    Assert.StartsWith("Test database|Database connection failed: unable to open database file", test("SqLite", "Data Source=" + Path.Combine(folder, "missing", "sync.db")));
                }
            });
        }

        // ---- helpers ------------------------------------------------------------------------------------

        private const string SampleAppSettings = @"{
  ""Logging"": { ""LogLevel"": { ""Default"": ""Information"" } },
  ""AzureAd"": {
    ""Instance"": ""https://login.microsoftonline.com/"", ""Domain"": ""contoso.example"", ""ClientId"": ""client-1"", ""TenantId"": ""tenant-1"",
    ""ClientSecret1"": ""secret-1"", ""CallbackPath"": ""/signin-oidc"",
    ""ClientCertificates1"": [ { ""SourceType"": ""Path"", ""CertificateDiskPath"": ""/etc/sync/sync.pfx"", ""CertificatePassword"": ""pfx-pw"" } ]
  },
  ""Repositories"": [
    { ""name"": ""Archive"", ""key"": ""archive"", ""url"": ""http://localhost:9090/ix-archive/ix"", ""webclienturl"": ""http://localhost:9090/web-archive/"", ""oauthcallbackurl"": ""http://localhost:9092/sync/cb"", ""loginmode"": ""ELOauth2"" },
    { ""name"": ""Test"", ""key"": ""test"", ""url"": ""http://localhost:9090/ix-test/ix"", ""loginmode"": ""ELOauth"" }
  ],
  ""Database"": ""Postgres"",
  ""ConnectionStrings"": { ""Postgres"": ""Host=localhost;Database=sync"" },
  ""Serilog"": { ""WriteTo"": [ { ""Name"": ""Console"" }, { ""Name"": ""File"", ""Args"": { ""path"": ""logs/sync-.log"", ""rollingInterval"": ""Month"" } } ] }
}";

        /// <summary>
        /// A Tomcat as the IX runs in it: servers/ELO-archive/bin/ELO-archive-IX.exe, its context descriptor
        /// conf/Catalina/localhost/ix-archive.xml pointing (webappconfigdir) at config/ix-archive, where the auth config lives.
        /// </summary>
        private static string MakeTomcatWithIx(string root, out string authFile)
        {
            string tomcat = Path.Combine(root, "servers", "ELO-archive");
            string config = Path.Combine(root, "config", "ix-archive");
            Directory.CreateDirectory(Path.Combine(tomcat, "bin"));
            Directory.CreateDirectory(Path.Combine(tomcat, "conf", "Catalina", "localhost"));
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(tomcat, "conf", "Catalina", "localhost", "ix-archive.xml"),
                "<Context path=\"/ix-archive\" docBase=\"webapps/ix.war\">\n  <Environment name=\"webappconfigdir\" value=\"" + config + "\" type=\"java.lang.String\" override=\"false\"/>\n</Context>");
            string exe = Path.Combine(tomcat, "bin", "ELO-archive-IX.exe");
            File.WriteAllText(exe, string.Empty);
            authFile = Path.Combine(config, "de.elo.ix.plugin.auth.json");
            return exe;
        }

        /// <summary>Types the file's path into the file dialog's name field.</summary>
        private static void ChooseFile(Form dialog, string file)
        {
            Descendants(dialog).OfType<ComboBox>().First(x => x.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
        }

        private string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "toolbox-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            folders.Add(folder);
            return folder;
        }

        private static string Text(FormMain form, string field)
        {
            return Field<Control>(form, field).Text;
        }

        /// <summary>The public properties of a grid row, joined by '|'.</summary>
        private static string Row(object row)
        {
            return string.Join("|", row.GetType().GetProperties().Select(x => x.GetValue(row) as string));
        }

        private static void SetProperty(object row, string name, string value)
        {
            row.GetType().GetProperty(name).SetValue(row, value);
        }

        // ---- helpers ------------------------------------------------------------------------------------

        /// <summary>Presses an item of a menu of the bar, as a user would.</summary>
        private static void Menu(FormMain form, string menu, string item)
        {
            var owner = (ToolStripDropDownItem)form.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripItem>().Single(x => x.Text == menu);
            owner.DropDownItems.Cast<ToolStripItem>().Single(x => x.Text == item).PerformClick();
        }

        /// <summary>Runs the action and returns the message boxes (XtraMessageBox: "caption|text") it showed, each closed with OK.</summary>
        private static List<string> MessageBoxes(Action action)
        {
            var boxes = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(x => x.Visible && x.GetType().Name == "MessageBoxForm").ToList())
                {
                    FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    boxes.Add(box.Text + "|" + text.GetValue(box));
                    Descendants(box).OfType<Button>().First(x => x.Text == "OK").PerformClick();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return boxes;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A web server on 127.0.0.1 answering as an IX or Web Client with SSO would: a ticket for /*-ok/..., the status
        /// code of the name for /ix-401, /ix-403, /ix-500 (the 500 with a text).
        /// </summary>
        private sealed class SsoServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly List<string> Requests = new List<string>();
            public readonly string Url;

            public SsoServer()
            {
                Url = "http://127.0.0.1:" + FreePort() + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    string path = context.Request.Url.AbsolutePath;
                    lock (Requests) Requests.Add(context.Request.Url.PathAndQuery);
                    string name = path.Split('/')[1];
                    int status = name.EndsWith("-ok") ? 200 : int.Parse(name.Substring(3));
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(status == 200 ? "ticket for " + path : status == 500 ? "refused " + path : string.Empty);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
