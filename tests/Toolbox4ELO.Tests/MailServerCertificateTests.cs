using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using MySqlConnector;
using Xunit;
using static Toolbox4ELO.Tests.FormTestHost;
using static Toolbox4ELO.Tests.MailServerTests;

namespace Toolbox4ELO.Tests
{
    /// <summary>Tests that change the current directory of the process run alone.</summary>
    [CollectionDefinition("CurrentDirectory", DisableParallelization = true)]
    public class CurrentDirectoryCollection
    {
    }

    /// <summary>
    /// 014, MailServer tab (licensed: its handlers are called on the form; 'Save MailServer config' is on the bar):
    /// an hMailServer.INI where the program looks for it (C:\Program Files (x86)\hMailServer\Bin; off Windows that name
    /// is a folder below the current directory) and the hMailServer tables on MariaDB/MySQL, found by
    /// HMAIL_DB_HOST/PORT/NAME/USER/PASSWORD (defaults 127.0.0.1, 3306, hmailserver, hmail, hmail).
    /// </summary>
    [Collection("CurrentDirectory")]
    public class MailServerTests : IDisposable
    {
        private static readonly string s_host = Env("HMAIL_DB_HOST", "127.0.0.1");
        private static readonly string s_port = Env("HMAIL_DB_PORT", "3306");
        private static readonly string s_database = Env("HMAIL_DB_NAME", "hmailserver");
        private static readonly string s_user = Env("HMAIL_DB_USER", "hmail");
        private static readonly string s_password = Env("HMAIL_DB_PASSWORD", "hmail");

        private readonly string m_previousDirectory = Environment.CurrentDirectory;
        private readonly string m_directory = Path.Combine(Path.GetTempPath(), "hmail-" + Guid.NewGuid().ToString("N"));
        private readonly string m_ini;

        public MailServerTests()
        {
            // the program's own start folder stays as it is; the tests run in a folder of their own
            Directory.CreateDirectory(Path.Combine(m_directory, @"C:\Program Files (x86)\hMailServer\Bin"));
            Environment.CurrentDirectory = m_directory;
            m_ini = Path.Combine(@"C:\Program Files (x86)\hMailServer\Bin", "hMailServer.INI");
            WriteIni(Md5("secret"), "0", s_password);
            CreateTables();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_previousDirectory;
            Directory.Delete(m_directory, true);
        }

        [Fact]
        public void ReloadReadsTheIniBesideTheBinaries()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);
                    Assert.Equal(m_ini, Text(form, "txtMailServerIniPath"));
                    Assert.Equal("MD5 hash configured", Text(form, "txtMailAdminPasswordStatus"));
                    Assert.Equal("MYSQL", Text(form, "cmbMailDatabaseType").ToUpperInvariant());
                    Assert.Equal(new[] { s_host, s_port, s_database, s_user, s_password },
                        new[] { "txtMailDatabaseServer", "txtMailDatabasePort", "txtMailDatabaseName", "txtMailDatabaseUser", "txtMailDatabasePassword" }.Select(x => Text(form, x)));
                    Assert.Contains("INI path: " + m_ini, Text(form, "memoMailServerDiscovery"));

                    // an encrypted database password is not taken over; port 0 means the default port
                    WriteIni(Md5("secret"), "1", "4f2e9a0b77c1");
                    File.WriteAllText(m_ini, File.ReadAllText(m_ini).Replace("Port=" + s_port, "Port=0"));
                    Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);
                    Assert.Equal(string.Empty, Text(form, "txtMailDatabasePassword"));
                    Assert.Equal(string.Empty, Text(form, "txtMailDatabasePort"));
                    Assert.Contains("blowfish-encrypted", Text(form, "memoMailServerDiscovery"));

                    // no INI: nothing is filled, and the reset says so
                    File.Delete(m_ini);
                    Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);
                    Assert.Contains("INI path: not found", Text(form, "memoMailServerDiscovery"));
                    Assert.Equal(string.Empty, Text(form, "txtMailDatabaseServer"));
                    Assert.Equal(new[] { "MailServer|hMailServer.INI not found." },
                        CollectMessages(() => Call(form, "BtnResetMailAdminPassword_Click", null, EventArgs.Empty)));
                }
            });
        }

        [Fact]
        public void ResetAdminPasswordSetsChangeitAsMd5()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);
                    List<string> messages = CollectMessages(() => Call(form, "BtnResetMailAdminPassword_Click", null, EventArgs.Empty));
                    Assert.Equal(new[] { "Information|Administrator password reset to \"changeit\". Please change the password under settings/advanced." }, messages);
                    string ini = File.ReadAllText(m_ini);
                    Assert.Contains("AdministratorPassword=" + Md5("changeit"), ini);
                    Assert.Contains("Server=" + s_host, ini);
                    Assert.DoesNotContain("; made by the test", ini);
                    Assert.Equal("MD5 hash configured", Text(form, "txtMailAdminPasswordStatus"));
                }
            });
        }

        [Fact]
        public void ResetAdminPasswordClearsLongerHashesAndLeavesUnknownOrEmptyOnes()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    var cases = new[]
                    {
                        Tuple.Create(new string('a', 64), "Administrator password was cleared because a non-MD5 format was configured. Please change the password under settings/advanced.", "", "Empty password already set"),
                        Tuple.Create("abc123", "AdministratorPassword format is not recognized. No change has been made.", "abc123", "Unknown password format"),
                        Tuple.Create("", "Empty password already set. Please change the password under settings/advanced.", "", "Empty password already set")
                    };
                    foreach (var c in cases)
                    {
                        WriteIni(c.Item1, "0", s_password);
                        Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);
                        Assert.Equal(new[] { "Information|" + c.Item2 }, CollectMessages(() => Call(form, "BtnResetMailAdminPassword_Click", null, EventArgs.Empty)));
                        Assert.Contains("AdministratorPassword=" + c.Item3 + Environment.NewLine, File.ReadAllText(m_ini));
                        Assert.Equal(c.Item4, Text(form, "txtMailAdminPasswordStatus"));
                    }
                }
            });
        }

        [Fact]
        public void SaveWritesTheIniTestsTheDatabaseAndLoadsItsDomainsAndAccounts()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    WriteIni(Md5("secret"), "1", "4f2e9a0b77c1");
                    Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);

                    // a wrong database password: the INI is written, the connection test fails, no lists are loaded
                    SetText(form, "txtMailDatabasePassword", "wrong-" + s_password);
                    List<string> messages = CollectMessages(() => Menu(form, "Save MailServer config"));
                    Assert.Single(messages);
                    Assert.StartsWith("Save MailServer config|Error saving MailServer config: ", messages[0]);
                    Assert.Contains("Password=wrong-" + s_password, File.ReadAllText(m_ini));
                    Assert.Empty(Rows(form, "gridMailDomains"));

                    SetText(form, "txtMailDatabasePassword", s_password);
                    SetText(form, "txtMailDatabasePort", string.Empty);
                    messages = CollectMessages(() => Menu(form, "Config", "Save MailServer config"));
                    Assert.Equal(new[] { "Information|Loaded 2 domain(s) and 3 account(s).", "Information|MailServer config saved to " + m_ini + Environment.NewLine + "Database connection successful." }, messages);

                    string[] lines = File.ReadAllLines(m_ini);
                    Assert.Equal("[Directories]", lines[0]);
                    Assert.Equal((byte)'[', File.ReadAllBytes(m_ini)[0]);   // no byte-order mark before the first section
                    foreach (string line in new[] { "AdministratorPassword=" + Md5("secret"), "Type=MYSQL", "Server=" + s_host, "Port=0", "Database=" + s_database, "Username=" + s_user, "Password=" + s_password, "PasswordEncryption=0" })
                        Assert.Contains(line, lines);

                    // the domains in name order, the accounts of the focused domain
                    Assert.Equal(new[] { "example.test", "other.test" }, Rows(form, "gridMailDomains").Cast<object>().Select(x => (string)Prop(x, "DomainName")));
                    Assert.Equal(new[] { "admin@example.test", "info@example.test" }, Addresses(form));
                    Field<GridView>(form, "viewMailDomains").FocusedRowHandle = 1;
                    Assert.Equal(new[] { "sales@other.test" }, Addresses(form));
                }
            });
        }

        [Fact]
        public void EnableAndDisableChangeTheSelectedAccount()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { "MailServer|Please select an account first." },
                        CollectMessages(() => Call(form, "BtnEnableMailAccount_Click", null, EventArgs.Empty)));

                    CollectMessages(() => Call(form, "BtnLoadMailData_Click", null, EventArgs.Empty));
                    var accounts = Field<GridView>(form, "viewMailAccounts");
                    accounts.FocusedRowHandle = 1;
                    Assert.Equal(new[] { "Information|Account enabled: info@example.test" },
                        CollectMessages(() => Call(form, "BtnEnableMailAccount_Click", null, EventArgs.Empty)));
                    accounts.FocusedRowHandle = 0;
                    Assert.Equal(new[] { "Information|Account disabled: admin@example.test" },
                        CollectMessages(() => Call(form, "BtnDisableMailAccount_Click", null, EventArgs.Empty)));

                    Assert.Equal(new[] { "admin@example.test=0", "info@example.test=1", "sales@other.test=1" },
                        Query("SELECT CONCAT(accountaddress, '=', accountactive) FROM hm_accounts ORDER BY accountaddress"));
                    Assert.Equal(new[] { false, true }, Rows(form, "gridMailAccounts").Cast<object>().Select(x => (bool)Prop(x, "Active")));
                }
            });
        }

        [Fact]
        public void CreateAccountAddsItToTheSelectedDomainWithASaltedSha256Password()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);
                    CollectMessages(() => Call(form, "BtnLoadMailData_Click", null, EventArgs.Empty));
                    Field<GridView>(form, "viewMailDomains").FocusedRowHandle = 1;

                    SetText(form, "txtMailNewAccountLocalPart", "new.user");
                    Assert.Equal(new[] { "MailServer|Please provide local part and password." },
                        CollectMessages(() => Call(form, "BtnCreateMailAccount_Click", null, EventArgs.Empty)));
                    SetText(form, "txtMailNewAccountLocalPart", "new@user");
                    SetText(form, "txtMailNewAccountPassword", "S3cret!");
                    Assert.StartsWith("MailServer|Could not create account: The local part of the address is empty or holds '@'.",
                        CollectMessages(() => Call(form, "BtnCreateMailAccount_Click", null, EventArgs.Empty)).Single());

                    SetText(form, "txtMailNewAccountLocalPart", " new.user ");
                    Assert.Equal(new[] { "Information|Account created successfully." },
                        CollectMessages(() => Call(form, "BtnCreateMailAccount_Click", null, EventArgs.Empty)));
                    Assert.Equal(new[] { "new.user@other.test", "sales@other.test" }, Addresses(form));
                    Assert.Equal(string.Empty, Text(form, "txtMailNewAccountLocalPart"));

                    string[] row = Query("SELECT CONCAT_WS('|', d.domainname, a.accountactive, a.accountpwencryption, a.accountpassword) FROM hm_accounts a JOIN hm_domains d ON d.domainid = a.accountdomainid WHERE a.accountaddress = 'new.user@other.test'").Single().Split('|');
                    Assert.Equal(new[] { "other.test", "1", "3" }, row.Take(3));
                    string salt = row[3].Substring(0, 6);
                    Assert.Equal(salt + Hex(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(salt + "S3cret!"))), row[3]);
                }
            });
        }

        [Fact]
        public void TheDatabaseNeedsTypeServerAndNameAndMsSqlUsesWindowsSignInWithoutUser()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);
                    foreach (var c in new[] { Tuple.Create("cmbMailDatabaseType", "PGSQL", "Only MSSQL and MySQL hMailServer databases are supported right now."), Tuple.Create("txtMailDatabaseServer", "", "Database server is missing."), Tuple.Create("txtMailDatabaseName", " ", "Database name is missing.") })
                    {
                        Call(form, "BtnReloadMailServer_Click", null, EventArgs.Empty);
                        SetText(form, c.Item1, c.Item2);
                        Assert.Equal(new[] { "MailServer|Could not load hMailServer data: " + c.Item3 }, CollectMessages(() => Call(form, "BtnLoadMailData_Click", null, EventArgs.Empty)));
                    }

                    // MS SQL Server (Windows only here): "server,port", integrated security when no user is given
                    Assert.Equal("Data Source=sql01,1433;Initial Catalog=hMailServer;Integrated Security=True",
                        Vibemosphere.hMailServer.XPO.HMailRepository.BuildConnectionString("MSSQL", "sql01", "hMailServer", "", "", 1433));
                    Assert.Equal("Data Source=sql01;Initial Catalog=hMailServer;User ID=hm;Password=pw",
                        Vibemosphere.hMailServer.XPO.HMailRepository.BuildConnectionString("mssql", "sql01", "hMailServer", "hm", "pw", 0));
                }
            });
        }

        private void WriteIni(string adminPassword, string passwordEncryption, string databasePassword)
        {
            File.WriteAllLines(m_ini, new[]
            {
                "; made by the test",
                "[Directories]",
                @"ProgramFolder=C:\Program Files (x86)\hMailServer",
                @"DatabaseFolder=C:\Program Files (x86)\hMailServer\Database",
                "[Database]",
                "Type=MySQL",
                "Username=" + s_user,
                "Password=" + databasePassword,
                "PasswordEncryption=" + passwordEncryption,
                "Port=" + s_port,
                "Server=" + s_host,
                "Database=" + s_database,
                "Internal=0",
                "[Security]",
                "AdministratorPassword=" + adminPassword
            });
        }

        /// <summary>hm_domains and hm_accounts with the columns the program uses (types as hMailServer's MySQL schema), two domains, three accounts.</summary>
        private static void CreateTables()
        {
            Execute(
                "DROP TABLE IF EXISTS hm_accounts, hm_domains;" +
                "CREATE TABLE hm_domains (domainid int NOT NULL AUTO_INCREMENT PRIMARY KEY, domainname varchar(80) NOT NULL UNIQUE, domainactive tinyint NOT NULL);" +
                "CREATE TABLE hm_accounts (accountid int NOT NULL AUTO_INCREMENT PRIMARY KEY, accountdomainid int NOT NULL, accountadminlevel tinyint NOT NULL, " +
                "accountaddress varchar(255) NOT NULL UNIQUE, accountpassword varchar(255) NOT NULL, accountactive tinyint NOT NULL, accountisad tinyint NOT NULL, " +
                "accountaddomain varchar(255) NOT NULL, accountadusername varchar(255) NOT NULL, accountmaxsize int NOT NULL, accountvacationmessageon tinyint NOT NULL, " +
                "accountvacationmessage text NOT NULL, accountvacationsubject varchar(200) NOT NULL, accountpwencryption tinyint NOT NULL, accountforwardenabled tinyint NOT NULL, " +
                "accountforwardaddress varchar(255) NOT NULL, accountforwardkeeporiginal tinyint NOT NULL, accountenablesignature tinyint NOT NULL, " +
                "accountsignatureplaintext text NOT NULL, accountsignaturehtml text NOT NULL, accountlastlogontime datetime NOT NULL, accountvacationexpires tinyint unsigned NOT NULL, " +
                "accountvacationexpiredate datetime NOT NULL, accountpersonfirstname varchar(60) NOT NULL, accountpersonlastname varchar(60) NOT NULL);" +
                "INSERT INTO hm_domains (domainname, domainactive) VALUES ('other.test', 1), ('example.test', 1);" +
                "INSERT INTO hm_accounts SELECT NULL, d.domainid, 0, a.address, a.pw, a.active, 0, '', '', 0, 0, '', '', a.enc, 0, '', 0, 0, '', '', NOW(), 0, NOW(), '', '' FROM hm_domains d JOIN (" +
                "SELECT 'example.test' AS domain, 'admin@example.test' AS address, 'd41d8cd98f00b204e9800998ecf8427e' AS pw, 1 AS active, 2 AS enc UNION ALL " +
                "SELECT 'example.test', 'info@example.test', 'plain', 0, 0 UNION ALL SELECT 'other.test', 'sales@other.test', 'plain', 1, 0) a ON a.domain = d.domainname");
        }

        private static MySqlConnection Connect()
        {
            var connection = new MySqlConnection(new MySqlConnectionStringBuilder { Server = s_host, Port = uint.Parse(s_port), Database = s_database, UserID = s_user, Password = s_password }.ConnectionString);
            connection.Open();
            return connection;
        }

        private static void Execute(string sql)
        {
            using (MySqlConnection connection = Connect())
            using (var command = new MySqlCommand(sql, connection))
                command.ExecuteNonQuery();
        }

        private static string[] Query(string sql)
        {
            var result = new List<string>();
            using (MySqlConnection connection = Connect())
            using (var command = new MySqlCommand(sql, connection))
            using (MySqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    result.Add(reader.GetString(0));
            return result.ToArray();
        }

        private static string[] Addresses(FormMain form)
        {
            return Rows(form, "gridMailAccounts").Cast<object>().Select(x => (string)Prop(x, "AccountAddress")).ToArray();
        }

        internal static System.Collections.IList Rows(FormMain form, string grid)
        {
            return (System.Collections.IList)Field<GridControl>(form, grid).DataSource;
        }

        /// <summary>Clicks an item of the program's bar (menus work without a licence; the tabs do not).</summary>
        internal static void Menu(FormMain form, params string[] path)
        {
            ToolStripItem item = form.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripItem>().Single(x => x.Text == path[0]);
            if (path.Length > 1)
                item = ((ToolStripDropDownItem)item).DropDownItems.Cast<ToolStripItem>().Single(x => x.Text == path[1]);
            item.PerformClick();
        }

        internal static object Prop(object row, string name)
        {
            return row.GetType().GetProperty(name).GetValue(row);
        }

        internal static string Text(FormMain form, string editor)
        {
            return Field<BaseEdit>(form, editor).Text;
        }

        internal static void SetText(FormMain form, string editor, string value)
        {
            Field<BaseEdit>(form, editor).Text = value;
        }

        private static string Md5(string value)
        {
            using (MD5 md5 = MD5.Create())
                return Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }

        private static string Hex(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        private static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }

    /// <summary>
    /// 014, Certificate tools tab (licensed: its handlers are called on the form; the JVM jobs and 'Save CA config' are
    /// also in the bar's menus, which work without a licence). The reload finds the IX service, the
    /// runners and the elo Tomcats by WMI (Windows only; Mono has none), so the tests hand the steps below it folders they
    /// make: an IX installation with data\serversetup2\...\rootca.pem, JVMs (jvm.dll, lib/security/cacerts, keytool.exe
    /// linking to this machine's keytool), Tomcats with server.xml; the server of 'Import from Server' is a TLS listener
    /// on 127.0.0.1. The CA config goes to the per-user settings folder (XDG_CONFIG_HOME here).
    /// </summary>
    [Collection("CurrentDirectory")]
    public class CertificateToolsTests : IDisposable
    {
        private readonly string m_root = Path.Combine(Path.GetTempPath(), "certtools-" + Guid.NewGuid().ToString("N"));

        public CertificateToolsTests()
        {
            Directory.CreateDirectory(m_root);
        }

        public void Dispose()
        {
            Directory.Delete(m_root, true);
        }

        [Fact]
        public void ReloadFindsRootCaBelowTheIxAndAJvmTargetPerJvmWithCacerts()
        {
            string ixExe = MakeIx();
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    object auth = Activator.CreateInstance(typeof(FormMain).GetNestedType("AuthConfigDiscoveryResult", BindingFlags.NonPublic), true);
                    auth.GetType().GetProperty("IxExePath").SetValue(auth, ixExe);
                    string serverSetup = (string)Call(form, "FindServerSetupDirectory", auth);
                    Assert.Equal(Path.Combine(m_root, "data", "serversetup2"), serverSetup);
                    Assert.Equal(Path.Combine(serverSetup, "ssl", "rootca.pem"), Call(form, "FindRootCaPem", serverSetup));

                    var log = new List<string>();
                    string runnerRoot = Path.GetDirectoryName(ixExe);
                    string[] jvms = ((IEnumerable<string>)Call(form, "FindJvmDllCandidates", runnerRoot, log)).OrderBy(x => x).ToArray();
                    Assert.Equal(new[] { Path.Combine(m_root, "java", "jre", "bin", "server", "jvm.dll"), Path.Combine(m_root, "java", "nocacerts", "bin", "server", "jvm.dll"), Path.Combine(runnerRoot, "java", "bin", "server", "jvm.dll") }, jvms);
                    Assert.Equal(3, log.Count(x => x.StartsWith("JVM from java folder: ")));

                    object[] targets = jvms.Select(x => Call(form, "BuildJavaKeystoreTarget", "IX root", runnerRoot, x)).ToArray();
                    Assert.Null(targets[1]);
                    Assert.Equal(new[] { Path.Combine(m_root, "java", "jre", "lib", "security", "cacerts"), Path.Combine(m_root, "java", "bin", "keytool.exe") }, new[] { Prop(targets[0], "CacertsPath"), Prop(targets[0], "KeyToolPath") });
                    Assert.Equal(new[] { Path.Combine(runnerRoot, "java", "lib", "security", "cacerts"), Path.Combine(runnerRoot, "java", "bin", "keytool.exe") }, new[] { Prop(targets[2], "CacertsPath"), Prop(targets[2], "KeyToolPath") });
                    Assert.Equal("IX root | " + Path.Combine(runnerRoot, "java"), targets[2].ToString());
                }
            });
        }

        [Fact]
        public void ImportFromRootCaPemPutsItIntoTheSelectedJvmsCacerts()
        {
            string ixExe = MakeIx();
            string rootCa = Path.Combine(m_root, "data", "serversetup2", "ssl", "rootca.pem");
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Assert.Equal(new[] { "Certificate import|No JVM with cacerts selected." }, CollectMessages(() => Menu(form, "Certificates", "Import from rootca.pem")));
                    object[] targets = LoadJvmTargets(form, Path.GetDirectoryName(ixExe));
                    Assert.Equal(new[] { "Certificate import|rootca.pem not found." }, CollectMessages(() => Menu(form, "Certificates", "Import from rootca.pem")));

                    SetText(form, "txtCertificateRootCaPath", rootCa);
                    Assert.Equal(new[] { "Information|Certificate imported into " + Prop(targets[0], "CacertsPath") }, CollectMessages(() => Menu(form, "Certificates", "Import from rootca.pem")));
                    Field<ComboBoxEdit>(form, "cmbCertificateJvm").SelectedIndex = 1;
                    CollectMessages(() => Menu(form, "Certificates", "Import from rootca.pem"));
                    Assert.All(targets, t => Assert.Equal(Fingerprint(rootCa), KeystoreFingerprint((string)Prop(t, "CacertsPath"), "rootca")));

                    // a new rootca.pem replaces the entry of that alias
                    WritePem("Renewed Root CA", rootCa);
                    CollectMessages(() => Menu(form, "Certificates", "Import from rootca.pem"));
                    Assert.Equal(Fingerprint(rootCa), KeystoreFingerprint((string)Prop(targets[1], "CacertsPath"), "rootca"));
                    Assert.Contains("Your keystore contains 2 entries", Keytool("-list", "-keystore", (string)Prop(targets[1], "CacertsPath"), "-storepass", "changeit"));

                    File.Delete((string)Prop(targets[1], "KeyToolPath"));
                    Assert.Equal(new[] { "Certificate import|Keytool error: keytool not found." }, CollectMessages(() => Menu(form, "Certificates", "Import from rootca.pem")));
                }
            });
        }

        [Fact]
        public void ImportFromServerTakesTheCertificateOfTheTlsServer()
        {
            string ixExe = MakeIx();
            X509Certificate2 serverCertificate = Belveza.Security.CertificateTools.CreateSelfSignedCertificate("tls.example.test", -1, 30);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new Thread(() =>
            {
                try
                {
                    while (true)
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (var ssl = new SslStream(client.GetStream()))
                            ssl.AuthenticateAsServer(serverCertificate, false, System.Security.Authentication.SslProtocols.Tls12, false);
                }
                catch (Exception) { }
            }) { IsBackground = true };
            server.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                OnUiThread(() =>
                {
                    using (FormMain form = Open())
                    {
                        object[] targets = LoadJvmTargets(form, Path.GetDirectoryName(ixExe));
                        string cacerts = (string)Prop(targets[0], "CacertsPath");
                        Assert.Empty(Import(form, null));
                        Assert.Equal(new[] { "Certificate import|Error importing certificate: Only https:// and ldaps:// URLs are supported: http://127.0.0.1:" + port + "/" }, Import(form, "http://127.0.0.1:" + port + "/"));

                        string pem = Path.Combine(Path.GetTempPath(), "127.0.0.1_" + port + ".pem");
                        Assert.Equal(new[] { "Information|Certificate imported into " + cacerts + Environment.NewLine + "Temp file: " + pem }, Import(form, "https://127.0.0.1:" + port + "/"));
                        Assert.Equal(Fingerprint(pem), KeystoreFingerprint(cacerts, "127.0.0.1-" + port));
                        Assert.Equal(serverCertificate.Thumbprint, new X509Certificate2(pem).Thumbprint);
                        File.Delete(pem);
                    }
                });
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void KeystoreExplorerNeedsTheCacertsAndKseExe()
        {
            string ixExe = MakeIx();
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    object[] targets = LoadJvmTargets(form, Path.GetDirectoryName(ixExe));
                    // KeyStore Explorer is looked for below Program Files (Windows); here there is none
                    Assert.StartsWith("Keystore explorer|kse.exe not found. Checked the usual KeyStore Explorer installation folders below Program Files.",
                        CollectMessages(() => Menu(form, "Certificates", "Keystore explorer")).Single());
                    File.Delete((string)Prop(targets[0], "CacertsPath"));
                    Assert.Equal(new[] { "Keystore explorer|cacerts not found: " + Prop(targets[0], "CacertsPath") }, CollectMessages(() => Menu(form, "Certificates", "Keystore explorer")));
                }
            });
        }

        [Fact]
        public void CreateTheOwnCaAndSaveItsConfig()
        {
            string caDirectory = Path.Combine(m_root, "ELO", "ca");
            string previousConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_root, "config"));
            try
            {
                OnUiThread(() =>
                {
                    using (FormMain form = Open())
                    {
                        Assert.Equal(new[] { "Server certificates|Error creating certificate authority: CA directory/PFX path is required." }, CollectMessages(() => Call(form, "BtnCreateAuthority_Click", null, EventArgs.Empty)));
                        SetText(form, "txtServerCertAuthorityPath", caDirectory);
                        SetText(form, "txtServerCertAuthorityName", "Test Root CA");
                        SetText(form, "txtServerCertAuthorityPassword", "s3cret");
                        string ca = Path.Combine(caDirectory, "ca.pfx");
                        Assert.Equal(new[] { "Information|Certificate authority ready: " + ca }, CollectMessages(() => Call(form, "BtnCreateAuthority_Click", null, EventArgs.Empty)));
                        var certificate = new X509Certificate2(ca, "s3cret");
                        Assert.Equal("CN=Test Root CA", certificate.Subject);
                        Assert.True(certificate.HasPrivateKey);
                        Assert.Contains("CA:true", Keytool("-list", "-v", "-storetype", "PKCS12", "-keystore", ca, "-storepass", "s3cret"));

                        // an existing CA is kept
                        byte[] created = File.ReadAllBytes(ca);
                        CollectMessages(() => Call(form, "BtnCreateAuthority_Click", null, EventArgs.Empty));
                        Assert.Equal(created, File.ReadAllBytes(ca));

                        SetText(form, "txtServerCertHostName", "srv01.example.test");
                        SetText(form, "txtServerCertAltNames", "srv01;127.0.0.1");
                        string config = Path.Combine(m_root, "config", "Toolbox4ELO", "ca.json");
                        Assert.Equal(new[] { "Information|CA config saved to " + config }, CollectMessages(() => Menu(form, "Config", "Save CA config")));
                        Newtonsoft.Json.Linq.JObject saved = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(config));
                        Assert.Equal(caDirectory, (string)saved["authorityPath"]);
                        Assert.True(Belveza.Security.Utils.IsEncrypted((string)saved["authorityPassword"]));

                        foreach (string editor in new[] { "txtServerCertAuthorityPath", "txtServerCertAuthorityName", "txtServerCertAuthorityPassword", "txtServerCertHostName", "txtServerCertAltNames" })
                            SetText(form, editor, string.Empty);
                        Call(form, "LoadSavedCertificateAuthorityConfiguration");
                        Assert.Equal(new[] { caDirectory, "Test Root CA", "s3cret", "srv01.example.test", "srv01;127.0.0.1" },
                            new[] { "txtServerCertAuthorityPath", "txtServerCertAuthorityName", "txtServerCertAuthorityPassword", "txtServerCertHostName", "txtServerCertAltNames" }.Select(x => Text(form, x)));
                    }
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousConfig);
            }
        }

        [Fact]
        public void CreateServerCertificateIssuesAPfxForTheHostAndItsAlternativeNames()
        {
            string caDirectory = Path.Combine(m_root, "ca");
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    SetText(form, "txtServerCertAuthorityPath", caDirectory);
                    SetText(form, "txtServerCertAuthorityPassword", "changeit");
                    Assert.Equal(new[] { "Server certificates|Error creating server certificate: Host name is required." }, CollectMessages(() => Call(form, "BtnCreateServerCert_Click", null, EventArgs.Empty)));

                    SetText(form, "txtServerCertHostName", "srv01.example.test");
                    SetText(form, "txtServerCertAltNames", "srv01; 127.0.0.1," + Environment.NewLine + "SRV01.example.test");
                    string pfx = Path.Combine(caDirectory, "srv01.example.test.pfx");
                    Assert.Equal(new[] { "Information|Server certificate created: " + pfx }, CollectMessages(() => Call(form, "BtnCreateServerCert_Click", null, EventArgs.Empty)));
                    Assert.Equal(pfx, Text(form, "txtServerCertGeneratedPfx"));

                    string list = Keytool("-list", "-v", "-storetype", "PKCS12", "-keystore", pfx, "-storepass", "changeit");
                    Assert.Contains("Certificate chain length: 2", list);
                    Assert.Contains("Owner: CN=srv01.example.test", list);
                    Assert.Contains("Issuer: CN=Toolbox4ELO Root CA", list);
                    Assert.Contains("DNSName: srv01.example.test" + Environment.NewLine + "  DNSName: srv01" + Environment.NewLine + "  IPAddress: 127.0.0.1", list.Replace("\r", string.Empty));
                    Assert.Contains("serverAuth", list);
                }
            });
        }

        [Fact]
        public void ReplaceInEloTomcatsPutsThePfxIntoEachSslConnector()
        {
            X509Certificate2 generated = Belveza.Security.CertificateTools.CreateSelfSignedCertificate("srv02.example.test", -1, 30);
            string pfx = Path.Combine(m_root, "srv02.example.test.pfx");
            File.WriteAllBytes(pfx, generated.Export(X509ContentType.Pfx, "changeit"));
            string[] serverXml = new[] { "elotomcat1", "elotomcat2", "elotomcat3", "elotomcat4" }.Select(x => Path.Combine(m_root, "ELO", "servers", x, "conf", "server.xml")).ToArray();
            WriteServerXml(serverXml[0], "<Connector port=\"9093\" protocol=\"org.apache.coyote.http11.Http11NioProtocol\" SSLEnabled=\"true\">" +
                "<SSLHostConfig><Certificate certificateKeystoreFile=\"conf/old.jks\" certificateKeystorePassword=\"old\" type=\"RSA\" /></SSLHostConfig></Connector>");
            WriteServerXml(serverXml[1], "<Connector port=\"9094\" protocol=\"org.apache.coyote.http11.Http11NioProtocol\" SSLEnabled=\"true\" scheme=\"https\" secure=\"true\" />");
            WriteServerXml(serverXml[2], "<Connector port=\"9090\" protocol=\"HTTP/1.1\" />");
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    var tomcats = Field<System.Collections.IList>(form, "eloTomcatTargets");
                    Type row = typeof(FormMain).GetNestedType("EloTomcatTargetRow", BindingFlags.NonPublic);
                    foreach (string file in serverXml)
                    {
                        object tomcat = Activator.CreateInstance(row, true);
                        string name = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(file)));
                        row.GetProperty("ServiceName").SetValue(tomcat, name);
                        row.GetProperty("TomcatDirectory").SetValue(tomcat, Path.GetDirectoryName(Path.GetDirectoryName(file)));
                        row.GetProperty("ServerXmlPath").SetValue(tomcat, file);
                        row.GetProperty("Status").SetValue(tomcat, File.Exists(file) ? "Detected" : "server.xml missing");
                        tomcats.Add(tomcat);
                    }
                    SetText(form, "txtServerCertAuthorityPassword", string.Empty);   // left empty: the pfx has the default password
                    Field<BaseEdit>(form, "txtServerCertGeneratedPfx").Text = pfx;

                    Assert.Equal(new[] { "Information|Updated 2 Tomcat instance(s)." }, CollectMessages(() => Call(form, "BtnReplaceTomcatCerts_Click", null, EventArgs.Empty)));
                    Assert.Equal(new[] { "Updated", "Updated", "Error: No SSL connector found in server.xml.", "Error: server.xml not found." }, tomcats.Cast<object>().Select(x => (string)Prop(x, "Status")));

                    for (int i = 0; i < 2; i++)
                    {
                        string copied = Path.Combine(Path.GetDirectoryName(serverXml[i]), "ssl", "srv02.example.test.pfx");
                        Assert.Equal(copied, Prop(tomcats[i], "CertificateFilePath"));
                        XElement certificate = XDocument.Load(serverXml[i]).Descendants("Connector").Single().Element("SSLHostConfig").Element("Certificate");
                        Assert.Equal(new[] { copied, "changeit", "PKCS12", "RSA" }, new[] { "certificateKeystoreFile", "certificateKeystorePassword", "certificateKeystoreType", "type" }.Select(x => (string)certificate.Attribute(x)));
                        Assert.Single(XDocument.Load(serverXml[i]).Descendants("Certificate"));
                        Assert.Contains("PrivateKeyEntry", Keytool("-list", "-storetype", "PKCS12", "-keystore", copied, "-storepass", "changeit"));
                    }
                    Assert.Contains("conf/old.jks", File.ReadAllText(serverXml[0] + ".bak"));
                    Assert.Equal("<Server port=\"8005\"><Service name=\"Catalina\"><Connector port=\"9090\" protocol=\"HTTP/1.1\" /></Service></Server>", File.ReadAllText(serverXml[2]));
                }
            });
        }

        /// <summary>An IX installation: server\ELO-IX.exe, data\serversetup2\ssl\rootca.pem, a JDK in server\java, a JDK with its JRE and one JVM without cacerts in java.</summary>
        private string MakeIx()
        {
            string ixExe = Path.Combine(m_root, "server", "ELO-IX.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(ixExe));
            File.WriteAllText(ixExe, string.Empty);
            File.WriteAllText(Path.Combine(m_root, "server", "ix.ini"), @"jvm=C:\Java\jdk-17\bin\server\jvm.dll");
            Directory.CreateDirectory(Path.Combine(m_root, "data", "serversetup2", "ssl"));
            WritePem("Test Root CA", Path.Combine(m_root, "data", "serversetup2", "ssl", "rootca.pem"));
            MakeJvm(Path.Combine(m_root, "server", "java"), Path.Combine(m_root, "server", "java"));
            MakeJvm(Path.Combine(m_root, "java", "jre"), Path.Combine(m_root, "java"));
            Directory.CreateDirectory(Path.Combine(m_root, "java", "nocacerts", "bin", "server"));
            File.WriteAllText(Path.Combine(m_root, "java", "nocacerts", "bin", "server", "jvm.dll"), string.Empty);
            return ixExe;
        }

        private static void MakeJvm(string javaHome, string jdkHome)
        {
            Directory.CreateDirectory(Path.Combine(javaHome, "bin", "server"));
            Directory.CreateDirectory(Path.Combine(javaHome, "lib", "security"));
            Directory.CreateDirectory(Path.Combine(jdkHome, "bin"));
            File.WriteAllText(Path.Combine(javaHome, "bin", "server", "jvm.dll"), string.Empty);
            string keytool = Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator).Select(x => Path.Combine(x, "keytool")).First(File.Exists);
            Run("ln", "-s", keytool, Path.Combine(jdkHome, "bin", "keytool.exe"));
            string seed = Path.Combine(javaHome, "seed.pem");
            WritePem("Seed Root", seed);
            Keytool("-importcert", "-noprompt", "-alias", "seed", "-file", seed, "-keystore", Path.Combine(javaHome, "lib", "security", "cacerts"), "-storepass", "changeit");
        }

        /// <summary>What the reload does with the JVMs it finds below a runner root: the JVM combo box and its list.</summary>
        private static object[] LoadJvmTargets(FormMain form, string runnerRoot)
        {
            object[] targets = ((IEnumerable<string>)Call(form, "FindJvmDllCandidates", runnerRoot, new List<string>())).OrderBy(x => x)
                .Select(x => Call(form, "BuildJavaKeystoreTarget", "IX root", runnerRoot, x)).Where(x => x != null).ToArray();
            var combo = Field<ComboBoxEdit>(form, "cmbCertificateJvm");
            foreach (object target in targets)
            {
                Field<System.Collections.IList>(form, "certificateJvmTargets").Add(target);
                combo.Properties.Items.Add(target);
            }
            combo.SelectedIndex = 0;
            return targets;
        }

        /// <summary>'Import from Server': the URL typed into the input box (null: Cancel), the messages that follow.</summary>
        private static List<string> Import(FormMain form, string url)
        {
            using (DismissWhenOpen(f => f.Text == "Import from Server", f => { if (url != null) f.Controls.OfType<TextBox>().Single().Text = url; }, url == null ? "Cancel" : "OK"))
                return CollectMessages(() => Menu(form, "Certificates", "Import from Server"));
        }

        private static void WriteServerXml(string file, string connector)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "<Server port=\"8005\"><Service name=\"Catalina\">" + connector + "</Service></Server>");
        }

        private static void WritePem(string name, string file)
        {
            Belveza.Security.CertificateTools.ExportToPEM(Belveza.Security.CertificateTools.CreateSelfSignedCertificate(name.Replace(' ', '-').ToLowerInvariant(), -1, 365), file);
        }

        private static string Fingerprint(string pemFile)
        {
            return string.Join(":", new X509Certificate2(pemFile).GetCertHash().Select(b => b.ToString("X2")));
        }

        private static string KeystoreFingerprint(string keystore, string alias)
        {
            string list = Keytool("-list", "-alias", alias, "-keystore", keystore, "-storepass", "changeit", "-rfc");
            string pem = Path.GetTempFileName();
            File.WriteAllText(pem, list.Substring(list.IndexOf("-----BEGIN CERTIFICATE-----")));
            try { return Fingerprint(pem); }
            finally { File.Delete(pem); }
        }

        private static string Keytool(params string[] args)
        {
            return Run("keytool", args);
        }

        private static string Run(string program, params string[] args)
        {
            var start = new ProcessStartInfo(program, string.Join(" ", args.Select(x => "\"" + x + "\""))) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, program + " " + string.Join(" ", args) + ": " + output);
                return output;
            }
        }
    }
}
