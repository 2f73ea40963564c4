/*
 * Finds the ELO-Sync and IX installations on the local machine, prepares Tomcat and Apache for a
 * reverse proxy, and runs smaller setup tasks for the form. Each discovery has two steps: a
 * parameterless method scans the Win32_Service list over WMI for the service's executable, and an
 * overload follows that path on disk and logs each step into a result object. The IX chain goes
 * from the executable to a nearby Tomcat folder, then into its ix-*.xml context descriptors, and
 * ends at the auth JSON file. For the proxy, each selected Tomcat first gets a plain HTTP
 * connector port in server.xml, and then that same connector is found by port and given proxy
 * attributes. Both steps reload and save the file, and each keeps a backup copy first.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DevExpress.XtraEditors;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using Belveza.Forms;

namespace Toolbox4ELO
{
    public partial class FormMain : XtraForm
    {
        /// <summary>
        /// Returns the port of the first Connector that has no SSLEnabled="true", no SSLHostConfig
        /// child and no AJP protocol. If there is no such connector, or its port is not a number,
        /// the result depends on createIfMissing. When it is false, the method only estimates a
        /// port and writes nothing. When it is true, it adds a connector to the first Service and
        /// saves server.xml.
        /// </summary>
        private int GetOrCreateTomcatHttpConnectorPort(EloTomcatTargetRow target, bool createIfMissing)
        {
            XDocument doc = XDocument.Load(target.ServerXmlPath, LoadOptions.PreserveWhitespace);
            XElement connector = doc.Descendants("Connector").FirstOrDefault(x => !string.Equals((string)x.Attribute("SSLEnabled"), "true", StringComparison.OrdinalIgnoreCase) && !x.Descendants("SSLHostConfig").Any() && ((string)x.Attribute("protocol") ?? string.Empty).IndexOf("AJP", StringComparison.OrdinalIgnoreCase) < 0);
            int port;
            if(connector != null && int.TryParse((string)connector.Attribute("port"), out port))
            {
                return port;
            }

            if(!createIfMissing)
            {
                // The estimate comes from the first SSL connector's port minus 3, with a floor of
                // 8080. For example, 8443 gives 8440, while 443 gives max(440, 8080) = 8080. With
                // no SSL connector the estimate is 8080.
                XElement ssl = doc.Descendants("Connector").FirstOrDefault(x => string.Equals((string)x.Attribute("SSLEnabled"), "true", StringComparison.OrdinalIgnoreCase) || x.Descendants("SSLHostConfig").Any());
                int sslPort;
                if(ssl != null && int.TryParse((string)ssl.Attribute("port"), out sslPort))
                {
                    return Math.Max(sslPort - 3, 8080);
                }

                return 8080;
            }

            // The new connector goes into the first Service element, so a server.xml without one
            // can't be changed.
            XElement service = doc.Descendants("Service").FirstOrDefault();
            if(service == null)
            {
                throw new InvalidOperationException("No <Service> element found in server.xml.");
            }

            int basePort = 8080;
            // This uses the same rule as the estimate above, so a read-only call and a creating
            // call on the same file give the same port.
            XElement referenceSsl = doc.Descendants("Connector").FirstOrDefault(x => string.Equals((string)x.Attribute("SSLEnabled"), "true", StringComparison.OrdinalIgnoreCase) || x.Descendants("SSLHostConfig").Any());
            int referencePort;
            if(referenceSsl != null && int.TryParse((string)referenceSsl.Attribute("port"), out referencePort))
            {
                basePort = Math.Max(referencePort - 3, 8080);
            }

            XElement newConnector = new XElement("Connector",
                new XAttribute("port", basePort),
                new XAttribute("protocol", "HTTP/1.1"),
                new XAttribute("connectionTimeout", "20000"),
                new XAttribute("URIEncoding", "UTF-8"));
            service.Add(newConnector);
            // The backup is taken before the save, so the .proxy.bak file holds the server.xml as
            // it was before this connector was added. A later run overwrites that backup.
            File.Copy(target.ServerXmlPath, target.ServerXmlPath + ".proxy.bak", true);
            doc.Save(target.ServerXmlPath);
            return basePort;
        }

        /// <summary>
        /// Looks up the connector by its port alone, so callers must pass the port returned by
        /// GetOrCreateTomcatHttpConnectorPort. This means the connector must already be saved to
        /// the file, because the file is loaded again here.
        /// </summary>
        private void ConfigureTomcatProxyConnector(EloTomcatTargetRow target, int backendPort, string proxyHost, string proxyProtocol)
        {
            XDocument doc = XDocument.Load(target.ServerXmlPath, LoadOptions.PreserveWhitespace);
            XElement connector = doc.Descendants("Connector").FirstOrDefault(x =>
            {
                int port;
                return int.TryParse((string)x.Attribute("port"), out port) && port == backendPort;
            });
            if(connector == null)
            {
                throw new InvalidOperationException("HTTP connector not found after creation.");
            }

            connector.SetAttributeValue("proxyName", proxyHost);
            connector.SetAttributeValue("scheme", proxyProtocol);
            // Only the value "https" (in any case) gives secure="true" and proxyPort 443. Any
            // other protocol text gives "false" and 80, while the scheme attribute keeps the text
            // exactly as passed in.
            connector.SetAttributeValue("secure", string.Equals(proxyProtocol, "https", StringComparison.OrdinalIgnoreCase) ? "true" : "false");
            connector.SetAttributeValue("proxyPort", string.Equals(proxyProtocol, "https", StringComparison.OrdinalIgnoreCase) ? "443" : "80");
            // The backup is written before the save, so .proxycfg.bak holds the file with the new
            // connector but without the proxy attributes.
            File.Copy(target.ServerXmlPath, target.ServerXmlPath + ".proxycfg.bak", true);
            doc.Save(target.ServerXmlPath);
        }

        /// <summary>
        /// Does nothing when TryGetService returns null. Otherwise it asks the service to stop and
        /// blocks until it reports Stopped. WaitForStatus throws a
        /// System.ServiceProcess.TimeoutException if that takes longer than 60 seconds.
        /// </summary>
        private void StopServiceIfPresent(string serviceName)
        {
            using(ServiceController service = TryGetService(serviceName))
            {
                if(service == null)
                {
                    return;
                }

                // Stop is skipped when the service is already stopped or is stopping, but the wait
                // below still runs in both cases.
                if(service.Status != System.ServiceProcess.ServiceControllerStatus.Stopped && service.Status != System.ServiceProcess.ServiceControllerStatus.StopPending)
                {
                    service.Stop();
                }

                service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
            }
        }

        /// <summary>
        /// Works the same way as StopServiceIfPresent, but in reverse: it skips Start when the
        /// service is already running or starting, then waits up to 60 seconds for Running.
        /// </summary>
        private void StartServiceIfPresent(string serviceName)
        {
            using(ServiceController service = TryGetService(serviceName))
            {
                if(service == null)
                {
                    return;
                }

                if(service.Status != System.ServiceProcess.ServiceControllerStatus.Running && service.Status != System.ServiceProcess.ServiceControllerStatus.StartPending)
                {
                    service.Start();
                }

                service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
            }
        }

        /// <summary>
        /// Runs the program directly, without the shell and without a window, and blocks until it
        /// exits. Output is not redirected or read. Only the exit code is checked: any nonzero code
        /// raises an exception that includes the code and the command line.
        /// </summary>
        private void RunProcessOrThrow(string fileName, string arguments, string workingDirectory)
        {
            using(Process process = new Process())
            {
                process.StartInfo = new ProcessStartInfo
                {
                    FileName = fileName,
                    Arguments = arguments,
                    WorkingDirectory = workingDirectory,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                process.Start();
                process.WaitForExit();
                if(process.ExitCode != 0)
                {
                    throw new InvalidOperationException("Process failed (" + process.ExitCode + "): " + fileName + " " + arguments);
                }
            }
        }

        /// <summary>
        /// Both fields are trimmed and checked before any connection is made, so a blank field only
        /// shows an alert. Any exception from creating or opening the connection, including an
        /// unsupported type, is shown as a failure message instead of being raised.
        /// </summary>
        private void TestEloSyncDatabaseConnection()
        {
            string database = this.GetEditorText(this.txtSyncDatabase).Trim();
            string connectionString = this.GetEditorText(this.txtSyncConnectionString).Trim();

            if(string.IsNullOrWhiteSpace(database))
            {
                DialogTools.ShowAlertBox("Please select a database type first.", "Test database");
                return;
            }

            if(string.IsNullOrWhiteSpace(connectionString))
            {
                DialogTools.ShowAlertBox("Please enter a connection string first.", "Test database");
                return;
            }

            try
            {
                using(DbConnection connection = this.CreateDbConnection(database, connectionString))
                {
                    connection.Open();
                    DialogTools.ShowInfoBox("Database connection successful." + Environment.NewLine + "Provider: " + database);
                }
            }
            catch(Exception exception)
            {
                DialogTools.ShowAlertBox("Database connection failed: " + exception.Message, "Test database");
            }
        }

        /// <summary>
        /// The type name is trimmed and upper-cased before the match, so "postgres" and " Postgres
        /// " both give Npgsql. Null becomes empty and reaches the default case, which throws. The
        /// connection is returned unopened, and the caller owns and disposes it.
        /// </summary>
        private DbConnection CreateDbConnection(string database, string connectionString)
        {
            switch((database ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "MSSQL":
                    return new SqlConnection(connectionString);
                case "POSTGRES":
                    return new NpgsqlConnection(connectionString);
                case "ORACLE":
                    return new OracleConnection(connectionString);
                // Both spellings choose the same SQLite provider.
                case "SQLITE":
                case "SQLLITE":
                    return new SQLiteConnection(connectionString);
                default:
                    throw new InvalidOperationException("Unsupported database type: " + database);
            }
        }

        /// <summary>
        /// Adds one repository row for each auth profile whose name is not yet used as a Key,
        /// compared without regard to case. Existing rows are never changed.
        /// </summary>
        private void FillRepositoriesFromAuthProfiles()
        {
            // Commits any cell still being edited in the grid, so the template and key checks
            // below see the values the user typed.
            this.viewSyncRepositories?.CloseEditor();
            this.viewSyncRepositories?.UpdateCurrentRow();

            // The URL fields for new rows are copied from the first existing row that has any of
            // the three URLs set. If no row has one, the fields are empty strings.
            EloSyncRepositoryRow template = this.syncRepositories.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Url) || !string.IsNullOrWhiteSpace(x.WebClientUrl) || !string.IsNullOrWhiteSpace(x.OAuthCallbackUrl));
            // The filter is lazy, so each profile is checked against syncRepositories as it stands
            // at that moment. Two profiles named "A" and "a" therefore produce only one row,
            // because the second one sees the row just added for the first.
            IEnumerable<AuthProfileRow> missingProfiles = this.authProfiles.Where(x => !string.IsNullOrWhiteSpace(x.ProfileName) && !this.syncRepositories.Any(r => string.Equals(r.Key, x.ProfileName, StringComparison.OrdinalIgnoreCase)));
            foreach(AuthProfileRow profile in missingProfiles)
            {
                this.syncRepositories.Add(new EloSyncRepositoryRow
                {
                    Name = profile.ProfileName,
                    Key = profile.ProfileName,
                    Url = template != null ? template.Url : string.Empty,
                    WebClientUrl = template != null ? template.WebClientUrl : string.Empty,
                    OAuthCallbackUrl = template != null ? template.OAuthCallbackUrl : string.Empty,
                    LoginMode = this.HasOAuthData(profile) ? "ELOauth2" : "ELOauth"
                });
            }
        }

        /// <summary>
        /// Treats a profile as OAuth-capable when it has an AppKey or when its Api is "azure". This
        /// choice picks "ELOauth2" over "ELOauth" for the login mode of new rows.
        /// </summary>
        private bool HasOAuthData(AuthProfileRow profile)
        {
            return profile != null && (!string.IsNullOrWhiteSpace(profile.AppKey) || string.Equals(profile.Api, "azure", StringComparison.OrdinalIgnoreCase));
        }

        private EloSyncDiscoveryResult DiscoverEloSyncConfig()
        {
            // Both values stay null when no service matches, and the overload then logs that the
            // service was not found.
            string syncExe = null;
            string serviceName = null;
            List<string> serviceNames = new List<string> { "ELO-Sync", "ELOSync" };

            using(ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name, DisplayName, PathName FROM Win32_Service"))
            {
                foreach(ManagementObject item in searcher.Get())
                {
                    string name = item["Name"] as string ?? string.Empty;
                    string displayName = item["DisplayName"] as string ?? string.Empty;
                    // A service matches if its Name or its DisplayName equals either listed name,
                    // ignoring case. Only the first match is used.
                    bool matches = serviceNames.Any(x => string.Equals(name, x, StringComparison.OrdinalIgnoreCase) || string.Equals(displayName, x, StringComparison.OrdinalIgnoreCase));
                    if(!matches)
                    {
                        continue;
                    }

                    syncExe = this.NormalizeServicePath(item["PathName"] as string);
                    serviceName = name;
                    break;
                }
            }

            return this.DiscoverEloSyncConfig(serviceName, syncExe);
        }

        /// <summary>From the ELO-Sync service's program (found by WMI) to its version and appsettings.json.</summary>
        private EloSyncDiscoveryResult DiscoverEloSyncConfig(string serviceName, string syncExe)
        {
            EloSyncDiscoveryResult result = new EloSyncDiscoveryResult();
            // serviceName can be set while syncExe is blank, for example when the service has no
            // PathName. In that case both log lines are written.
            if(serviceName != null)
            {
                result.LogLines.Add("ELO-Sync service: " + serviceName);
            }

            if(string.IsNullOrWhiteSpace(syncExe))
            {
                result.LogLines.Add("ELO-Sync service not found.");
                return result;
            }

            result.ExePath = syncExe;
            result.LogLines.Add("ELO-Sync EXE: " + syncExe);
            // Version details are read only when the executable exists. Otherwise VersionText and
            // VersionMajor keep their defaults, and the config path below is still worked out.
            if(File.Exists(syncExe))
            {
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(syncExe);
                result.VersionText = !string.IsNullOrWhiteSpace(versionInfo.FileVersion) ? versionInfo.FileVersion : versionInfo.ProductVersion;
                // Falls back to the first number in the version text when FileMajorPart is 0. For
                // example, the text "23.1.0" gives 23.
                result.VersionMajor = versionInfo.FileMajorPart > 0 ? versionInfo.FileMajorPart : this.ParseMajorVersion(result.VersionText);
            }

            // The config path is stored even when the file is missing. Only a log line records
            // that it was not found.
            string configPath = Path.Combine(Path.GetDirectoryName(syncExe) ?? string.Empty, "appsettings.json");
            result.ConfigPath = configPath;
            result.LogLines.Add("Appsettings: " + configPath);
            if(!File.Exists(configPath))
            {
                result.LogLines.Add("appsettings.json not found next to the service EXE.");
            }

            return result;
        }

        /// <summary>
        /// Shows one of three messages for the Oracle choice. For example, Oracle with major 25
        /// gives red, Oracle with major 23 gives green, and any other database gives grey. An
        /// unknown major version of 0 also gives green for Oracle.
        /// </summary>
        private void UpdateOracleSupportWarning(int versionMajor)
        {
            if(this.lblSyncOracleWarning == null)
            {
                return;
            }

            bool isOracle = string.Equals(this.txtSyncDatabase.Text, "Oracle", StringComparison.OrdinalIgnoreCase);
            if(isOracle && versionMajor >= 25)
            {
                this.lblSyncOracleWarning.Text = "Warning: Oracle is not supported for ELO-Sync version 25 or newer. Use version 23 for Oracle.";
                this.lblSyncOracleWarning.Appearance.ForeColor = Color.DarkRed;
            }
            else if(isOracle)
            {
                this.lblSyncOracleWarning.Text = "Oracle configuration is acceptable for version 23.x.";
                this.lblSyncOracleWarning.Appearance.ForeColor = Color.DarkGreen;
            }
            else
            {
                this.lblSyncOracleWarning.Text = "No Oracle-specific warning.";
                this.lblSyncOracleWarning.Appearance.ForeColor = Color.DimGray;
            }
        }

        /// <summary>
        /// Returns the value of the first run of digits, or 0 when the text is blank or has no
        /// digits. For example, "v24.2" gives 24.
        /// </summary>
        private int ParseMajorVersion(string versionText)
        {
            if(string.IsNullOrWhiteSpace(versionText))
            {
                return 0;
            }

            Match match = Regex.Match(versionText, @"\d+");
            return match.Success ? int.Parse(match.Value) : 0;
        }

        /// <summary>
        /// Selects the first service whose cleaned-up executable path ends in "-IX.exe", ignoring
        /// case. Services with no PathName are skipped.
        /// </summary>
        private AuthConfigDiscoveryResult DiscoverAuthConfig()
        {
            string ixExe = null;
            string serviceName = null;

            using(ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name, DisplayName, PathName FROM Win32_Service"))
            {
                foreach(ManagementObject item in searcher.Get())
                {
                    string pathName = item["PathName"] as string;
                    if(string.IsNullOrWhiteSpace(pathName))
                    {
                        continue;
                    }

                    string exe = this.NormalizeServicePath(pathName);
                    if(string.IsNullOrWhiteSpace(exe) || !exe.EndsWith("-IX.exe", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    ixExe = exe;
                    // Uses the service's Name and falls back to DisplayName when Name is missing.
                    serviceName = item["Name"] as string ?? item["DisplayName"] as string;
                    break;
                }
            }

            return this.DiscoverAuthConfig(serviceName, ixExe);
        }

        /// <summary>From the IX service's program (found by WMI) to its Tomcat, the IX context descriptors and the auth config.</summary>
        private AuthConfigDiscoveryResult DiscoverAuthConfig(string serviceName, string ixExe)
        {
            // Each step accepts the null result of the step before it, so a missing service still
            // yields a result with every step logged as "not found".
            AuthConfigDiscoveryResult result = new AuthConfigDiscoveryResult();
            result.LogLines.Add("IX service: " + (serviceName ?? "not found"));
            result.LogLines.Add("IX executable: " + (ixExe ?? "not found"));
            result.IxExePath = ixExe;

            string tomcatDir = this.FindTomcatDirectoryNearIx(ixExe);
            result.LogLines.Add("Tomcat directory: " + (tomcatDir ?? "not found"));
            result.TomcatDirectory = tomcatDir;

            string contextDirectory = this.FindIxContextDirectory(tomcatDir, result.LogLines);
            result.LogLines.Add("IX context directory: " + (contextDirectory ?? "not found"));
            result.ContextDirectory = contextDirectory;

            // The auth file path is set whenever a context folder was found, but the file's
            // existence is not checked here.
            if(!string.IsNullOrWhiteSpace(contextDirectory))
            {
                result.AuthConfigPath = Path.Combine(contextDirectory, "de.elo.ix.plugin.auth.json");
                result.LogLines.Add("Auth config file: " + result.AuthConfigPath);
            }

            return result;
        }

        /// <summary>
        /// Turns a service's command line into just the executable path. For a quoted path, the
        /// text between the first two quotes is returned, so "\"C:\\app\\svc.exe\" -run" gives
        /// C:\app\svc.exe. Otherwise the text is cut just after the first ".exe", so
        /// "C:\\app\\svc.exe -k" gives C:\app\svc.exe. With neither, the trimmed text is returned
        /// as it is.
        /// </summary>
        private string NormalizeServicePath(string pathName)
        {
            if(string.IsNullOrWhiteSpace(pathName))
            {
                return null;
            }

            string trimmed = pathName.Trim();
            if(trimmed.StartsWith("\"", StringComparison.Ordinal))
            {
                int end = trimmed.IndexOf('"', 1);
                // The end > 1 check rejects an empty pair of quotes, which then goes to the ".exe"
                // search below.
                if(end > 1)
                {
                    return trimmed.Substring(1, end - 1);
                }
            }

            int exeIndex = trimmed.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            if(exeIndex >= 0)
            {
                return trimmed.Substring(0, exeIndex + 4);
            }

            return trimmed;
        }

        /// <summary>
        /// Looks for a Tomcat home near the IX executable. It checks the executable's folder and up
        /// to three parent folders, together with the direct subfolders of each, so siblings of the
        /// IX folder and its parents are included. The first candidate that contains
        /// conf\Catalina\localhost wins.
        /// </summary>
        private string FindTomcatDirectoryNearIx(string ixExePath)
        {
            if(string.IsNullOrWhiteSpace(ixExePath))
            {
                return null;
            }

            string ixDirectory = Path.GetDirectoryName(ixExePath);
            if(string.IsNullOrWhiteSpace(ixDirectory))
            {
                return null;
            }

            List<string> candidates = new List<string>();
            DirectoryInfo current = new DirectoryInfo(ixDirectory);
            int depth = 0;
            // The depth limit stops the walk after four levels, or sooner at the drive root, where
            // Parent is null.
            while(current != null && depth < 4)
            {
                candidates.Add(current.FullName);
                // SafeGetDirectories returns nothing for folders that can't be listed, so one
                // denied folder doesn't stop the search.
                foreach(string childDir in this.SafeGetDirectories(current.FullName))
                {
                    candidates.Add(childDir);
                }
                current = current.Parent;
                depth++;
            }

            foreach(string candidate in candidates.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if(string.IsNullOrWhiteSpace(candidate) || !Directory.Exists(candidate))
                {
                    continue;
                }

                if(Directory.Exists(Path.Combine(candidate, "conf", "Catalina", "localhost")))
                {
                    return candidate;
                }

                string binDir = Path.Combine(candidate, "bin");
                if(Directory.Exists(binDir) && Directory.Exists(Path.Combine(binDir, "..", "conf", "Catalina", "localhost")))
                {
                    return Path.GetFullPath(Path.Combine(binDir, ".."));
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first folder that exists among the candidates from each ix-*.xml descriptor
        /// in conf\Catalina\localhost. The files are read one after another, and a file's own
        /// candidates are taken in the order they were gathered.
        /// </summary>
        private string FindIxContextDirectory(string tomcatDirectory, IList<string> logLines)
        {
            if(string.IsNullOrWhiteSpace(tomcatDirectory))
            {
                return null;
            }

            string configDir = Path.Combine(tomcatDirectory, "conf", "Catalina", "localhost");
            if(!Directory.Exists(configDir))
            {
                return null;
            }

            // Only the top level is searched, so descriptors in subfolders are ignored.
            string[] contextFiles = Directory.GetFiles(configDir, "ix-*.xml", SearchOption.TopDirectoryOnly);
            logLines.Add("IX context descriptors: " + contextFiles.Length);

            foreach(string contextFile in contextFiles)
            {
                logLines.Add("Checking context file: " + contextFile);
                IEnumerable<string> candidates = this.ExtractDirectoryCandidatesFromContext(contextFile, logLines);
                foreach(string candidate in candidates)
                {
                    if(Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gathers every folder that a context descriptor might name. The webappconfigdir
        /// Environment value comes first and is added without checking that it exists, which the
        /// caller does instead. After it come all other attribute values and element texts that
        /// turn out to be existing folders, or the folders of existing files.
        /// </summary>
        private IEnumerable<string> ExtractDirectoryCandidatesFromContext(string contextFile, IList<string> logLines)
        {
            List<string> candidates = new List<string>();
            // Malformed XML makes Load throw. This method doesn't catch that, so the exception
            // reaches the caller.
            XDocument doc = XDocument.Load(contextFile);

            string preferredValue = doc
                .Descendants("Environment")
                .FirstOrDefault(x => string.Equals((string)x.Attribute("name"), "webappconfigdir", StringComparison.OrdinalIgnoreCase))?
                .Attribute("value")?.Value;
            if(!string.IsNullOrWhiteSpace(preferredValue))
            {
                string directoryPath = this.NormalizeContextPath(preferredValue, contextFile);
                logLines.Add("Preferred webappconfigdir: " + directoryPath);
                if(!string.IsNullOrWhiteSpace(directoryPath))
                {
                    candidates.Add(directoryPath);
                }
            }

            IEnumerable<XElement> elements = doc.Root?.DescendantsAndSelf() ?? Enumerable.Empty<XElement>();

            foreach(XElement element in elements)
            {
                foreach(XAttribute attribute in element.Attributes())
                {
                    // Skips the webappconfigdir value because it was already added at the front of
                    // the list.
                    if(string.Equals(attribute.Name.LocalName, "value", StringComparison.OrdinalIgnoreCase) && string.Equals(element.Name.LocalName, "Environment", StringComparison.OrdinalIgnoreCase) && string.Equals((string)element.Attribute("name"), "webappconfigdir", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    this.AddPathCandidate(candidates, attribute.Value, contextFile);
                }

                // XElement.Value joins the text of all descendants, so a parent element's combined
                // text is also tried as a path.
                string text = element.Value;
                if(!string.IsNullOrWhiteSpace(text))
                {
                    this.AddPathCandidate(candidates, text, contextFile);
                }
            }

            // Duplicates that differ only in case are removed, so the same folder isn't checked
            // twice.
            return candidates.Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Expands %VARIABLES% and turns forward slashes into backslashes. A value that starts with
        /// ".\" or "..\" is resolved against the descriptor's own folder. For example,
        /// "../webapps/ix" in conf\Catalina\localhost\ix-a.xml becomes the full path of
        /// conf\Catalina\webapps\ix.
        /// </summary>
        private string NormalizeContextPath(string rawValue, string contextFile)
        {
            if(string.IsNullOrWhiteSpace(rawValue))
            {
                return null;
            }

            string value = Environment.ExpandEnvironmentVariables(rawValue.Trim());
            value = value.Replace('/', Path.DirectorySeparatorChar);
            if(value.StartsWith(".\\", StringComparison.Ordinal) || value.StartsWith("..\\", StringComparison.Ordinal))
            {
                string root = Path.GetDirectoryName(contextFile);
                value = Path.GetFullPath(Path.Combine(root ?? string.Empty, value));
            }

            return value;
        }

        /// <summary>
        /// Adds nothing unless the value names something that exists. A folder is added as it is, a
        /// file adds its folder, and any other text is dropped.
        /// </summary>
        private void AddPathCandidate(ICollection<string> target, string rawValue, string contextFile)
        {
            string value = this.NormalizeContextPath(rawValue, contextFile);
            if(string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            if(Directory.Exists(value))
            {
                target.Add(value);
            }
            else if(File.Exists(value))
            {
                string directory = Path.GetDirectoryName(value);
                if(!string.IsNullOrWhiteSpace(directory))
                {
                    target.Add(directory);
                }
            }
        }

        /// <summary>
        /// These three helpers catch every exception and return an empty array, so callers never
        /// need a try block.
        /// </summary>
        private IEnumerable<string> SafeGetDirectories(string path)
        {
            try
            {
                return Directory.GetDirectories(path, "*", SearchOption.TopDirectoryOnly);
            }
            catch
            {
                return Array.Empty<string>();
            }
        }

        private IEnumerable<string> SafeGetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            try
            {
                return Directory.GetFiles(path, searchPattern, searchOption);
            }
            catch
            {
                return Array.Empty<string>();
            }
        }

        private IEnumerable<string> SafeReadAllLines(string filePath)
        {
            try
            {
                return File.ReadAllLines(filePath);
            }
            catch
            {
                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// Disposes the designer container only when disposing is true, then lets the base class
        /// release the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the form itself only: font-based scaling at 6x13, the name, and a centred start
        /// position.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Checks the inputs, updates each selected Tomcat, then writes the Apache files. Every
        /// failure, including the checks, is shown as a "Proxy configuration failed" alert. Tomcat
        /// files already saved for earlier rows stay changed if a later step fails.
        /// </summary>
        private void ConfigureApacheProxy()
        {
            try
            {
                string installDir = this.GetEditorText(this.txtProxyInstallDirectory).Trim();
                if(string.IsNullOrWhiteSpace(installDir) || !Directory.Exists(installDir))
                {
                    throw new InvalidOperationException("Apache install directory not found.");
                }

                List<ProxyApplicationRow> selectedApps = this.GetSelectedProxyApplications().ToList();
                if(selectedApps.Count == 0)
                {
                    throw new InvalidOperationException("No ELO applications selected.");
                }

                string proxyHost = this.GetEditorText(this.txtProxyHostName).Trim();
                if(string.IsNullOrWhiteSpace(proxyHost))
                {
                    throw new InvalidOperationException("Proxy host is required.");
                }

                // A blank protocol defaults to "https", and the default is written back to the
                // combo box so the form shows the value that was used.
                string proxyProtocol = this.GetEditorText(this.cmbProxyProtocol).Trim().ToLowerInvariant();
                if(string.IsNullOrWhiteSpace(proxyProtocol))
                {
                    proxyProtocol = "https";
                    this.SetEditorText(this.cmbProxyProtocol, proxyProtocol);
                }

                foreach(ProxyApplicationRow row in selectedApps)
                {
                    // The port must be stored on the row before ConfigureTomcatProxyConnector
                    // runs, because that method finds the connector by this port. Rows that share
                    // a Tomcat reuse the connector the first row created.
                    row.BackendPort = this.GetOrCreateTomcatHttpConnectorPort(row.Tomcat, true);
                    this.ConfigureTomcatProxyConnector(row.Tomcat, row.BackendPort, proxyHost, proxyProtocol);
                }

                this.WriteApacheProxyConfiguration(installDir, selectedApps, proxyHost, proxyProtocol);
                this.RefreshProxyStatus("Proxy configuration written for " + selectedApps.Count + " application(s).");
                DialogTools.ShowInfoBox("Apache proxy configuration updated.");
            }
            catch(Exception exception)
            {
                DialogTools.ShowAlertBox("Proxy configuration failed: " + exception.Message, "Proxy");
            }
        }

        /// <summary>
        /// Copies every file under extractedRoot into installDir and overwrites files with the same
        /// relative path. When updateExisting is true, files under conf\ and logs\ are skipped so
        /// the existing configuration and logs are kept. For example, the relative path of
        /// ...\Apache24\conf\httpd.conf is conf\httpd.conf, which is skipped on update.
        /// </summary>
        private void DeployApacheFiles(string extractedRoot, string installDir, bool updateExisting)
        {
            if(!Directory.Exists(extractedRoot))
            {
                throw new DirectoryNotFoundException("Extracted Apache directory not found: " + extractedRoot);
            }

            Directory.CreateDirectory(installDir);
            foreach(string file in Directory.GetFiles(extractedRoot, "*", SearchOption.AllDirectories))
            {
                // The relative path is made by cutting the root's length off the front and then
                // removing any leading separator. This works whether or not extractedRoot ends
                // with a separator.
                string relative = file.Substring(extractedRoot.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                if(updateExisting && (relative.StartsWith("conf" + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) || relative.StartsWith("logs" + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                string target = Path.Combine(installDir, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        /// <summary>
        /// Uncomments the LoadModule line of each listed module in conf\httpd.conf, for example
        /// "#LoadModule proxy_module modules/mod_proxy.so". Lines that are already active are left
        /// alone. If there are no modules or no httpd.conf, the method returns without doing
        /// anything.
        /// </summary>
        private void EnableApacheModules(string installDir, string[] modules)
        {
            if(modules == null || modules.Length == 0)
            {
                return;
            }

            string httpd = Path.Combine(installDir, "conf", "httpd.conf");
            if(!File.Exists(httpd))
            {
                return;
            }

            string content = File.ReadAllText(httpd, Encoding.UTF8);
            foreach(string module in modules)
            {
                // In Multiline mode, $ matches just before \n, so a \r at the end of a line is
                // captured in $2 and written back, which keeps CRLF endings. Only lines whose
                // module path begins with "modules/" match.
                content = Regex.Replace(content, @"^\s*#\s*(LoadModule\s+" + Regex.Escape(module) + @"\s+modules/[^\r\n]+)(\r?)$", "$1$2", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            }
            File.WriteAllText(httpd, content, Encoding.UTF8);
        }
    }
}
