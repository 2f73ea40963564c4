using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Belveza.Forms;

namespace Toolbox4ELO
{
    public partial class FormMain
    {
        /// <summary>
        /// Writes the profiles of the grid into de.elo.ix.plugin.auth.json: a profile removed from the grid is removed
        /// from the file; other settings of a profile and of the file are kept.
        /// </summary>
        private void SaveAuthProfiles()
        {
            string configPath = txtAuthConfigPath.Text.Trim();
            if (string.IsNullOrWhiteSpace(configPath))
            {
                DialogTools.ShowAlertBox("No auth config path detected yet.", "Save auth config");
                return;
            }

            try
            {
                viewAuthProfiles?.CloseEditor();
                viewAuthProfiles?.UpdateCurrentRow();

                JObject config = File.Exists(configPath) ? JObject.Parse(File.ReadAllText(configPath, Encoding.UTF8)) : new JObject();
                foreach (JProperty removed in config.Properties().Where(x => x.Value is JObject && !authProfiles.Any(r => r.ProfileName?.Trim() == x.Name)).ToList())
                    removed.Remove();
                foreach (AuthProfileRow row in authProfiles.Where(x => !string.IsNullOrWhiteSpace(x.ProfileName)))
                {
                    JObject profile = config[row.ProfileName.Trim()] as JObject ?? new JObject();
                    SetOrRemove(profile, "mapping", row.Mapping);
                    SetOrRemove(profile, "api", row.Api);
                    SetOrRemove(profile, "appKey", row.AppKey);
                    SetOrRemove(profile, "appSecret", row.AppSecret);
                    SetOrRemove(profile, "azureTenant", row.AzureTenant);
                    config[row.ProfileName.Trim()] = profile;
                }

                WriteJsonWithBackup(configPath, config);
                DialogTools.ShowInfoBox("Auth config saved to " + configPath);
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Error saving auth config: " + ex.Message, "Save auth config");
            }
        }

        /// <summary>Writes the ELOSync tab back into appsettings.json (other settings are kept).</summary>
        private void SaveEloSyncConfiguration()
        {
            string configPath = txtSyncConfigPath.Text.Trim();
            if (string.IsNullOrWhiteSpace(configPath))
            {
                DialogTools.ShowAlertBox("No ELOSync appsettings.json detected yet.", "Save ELOSync config");
                return;
            }

            try
            {
                foreach (var view in new[] { viewSyncRepositories, viewSyncCertificates })
                {
                    view?.CloseEditor();
                    view?.UpdateCurrentRow();
                }

                JObject root = File.Exists(configPath) ? JObject.Parse(File.ReadAllText(configPath, Encoding.UTF8)) : new JObject();
                // a JObject put back where it is would be put in as a copy: only new ones are added
                JObject azureAd = root["AzureAd"] as JObject;
                if (azureAd == null)
                    root["AzureAd"] = azureAd = new JObject();
                azureAd["Instance"] = txtSyncAzureInstance.Text.Trim();
                azureAd["Domain"] = txtSyncAzureDomain.Text.Trim();
                azureAd["ClientId"] = txtSyncAzureClientId.Text.Trim();
                azureAd["TenantId"] = txtSyncAzureTenantId.Text.Trim();
                azureAd[azureAd["ClientSecret"] == null && azureAd["ClientSecret1"] != null ? "ClientSecret1" : "ClientSecret"] = txtSyncAzureClientSecret.Text;
                azureAd["CallbackPath"] = txtSyncCallbackPath.Text.Trim();
                azureAd[azureAd["ClientCertificates"] == null && azureAd["ClientCertificates1"] != null ? "ClientCertificates1" : "ClientCertificates"] =
                    new JArray(syncCertificates
                        .Where(x => !string.IsNullOrWhiteSpace(x.CertificateDiskPath))
                        .Select(x => new JObject
                        {
                            ["SourceType"] = string.IsNullOrWhiteSpace(x.SourceType) ? "Path" : x.SourceType.Trim(),
                            ["CertificateDiskPath"] = x.CertificateDiskPath.Trim(),
                            ["CertificatePassword"] = x.CertificatePassword ?? string.Empty
                        }));

                root["Repositories"] = new JArray(syncRepositories
                    .Where(x => !string.IsNullOrWhiteSpace(x.Key) || !string.IsNullOrWhiteSpace(x.Name))
                    .Select(x => new JObject
                    {
                        ["name"] = x.Name ?? string.Empty,
                        ["key"] = x.Key ?? string.Empty,
                        ["url"] = x.Url ?? string.Empty,
                        ["webclienturl"] = x.WebClientUrl ?? string.Empty,
                        ["oauthcallbackurl"] = x.OAuthCallbackUrl ?? string.Empty,
                        ["loginmode"] = x.LoginMode ?? string.Empty
                    }));

                string database = txtSyncDatabase.Text.Trim();
                root["Database"] = database;
                if (!string.IsNullOrWhiteSpace(database))
                {
                    JObject connectionStrings = root["ConnectionStrings"] as JObject;
                    if (connectionStrings == null)
                        root["ConnectionStrings"] = connectionStrings = new JObject();
                    connectionStrings[database] = txtSyncConnectionString.Text.Trim();
                }

                JArray writeTo = root["Serilog"]?["WriteTo"] as JArray;
                JObject fileSink = writeTo?.OfType<JObject>().FirstOrDefault(x => string.Equals((string)x["Name"], "File", StringComparison.OrdinalIgnoreCase));
                if (fileSink == null && !string.IsNullOrWhiteSpace(txtSyncSerilogPath.Text))
                {
                    JObject serilog = root["Serilog"] as JObject;
                    if (serilog == null)
                        root["Serilog"] = serilog = new JObject();
                    writeTo = serilog["WriteTo"] as JArray;
                    if (writeTo == null)
                        serilog["WriteTo"] = writeTo = new JArray();
                    fileSink = new JObject { ["Name"] = "File" };
                    writeTo.Add(fileSink);
                }
                if (fileSink != null)
                {
                    JObject args = fileSink["Args"] as JObject;
                    if (args == null)
                        fileSink["Args"] = args = new JObject();
                    args["path"] = txtSyncSerilogPath.Text.Trim();
                    args["rollingInterval"] = cmbSyncSerilogRollingInterval.Text;
                }

                WriteJsonWithBackup(configPath, root);
                DialogTools.ShowInfoBox("ELOSync config saved to " + configPath);
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Error saving ELOSync config: " + ex.Message, "Save ELOSync config");
            }
        }

        /// <summary>
        /// Installs or updates ELO-Sync from a package: a ZIP is unpacked into the program folder (its appsettings.json
        /// is kept) with the service stopped, and the service is created when it is missing; an MSI or setup EXE is run.
        /// </summary>
        private void InstallOrUpdateEloSync()
        {
            try
            {
                string package;
                using (var dialog = new OpenFileDialog { Title = "ELO-Sync package", Filter = "ELO-Sync package (*.zip;*.msi;*.exe)|*.zip;*.msi;*.exe" })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    package = dialog.FileName;
                }

                if (!string.Equals(Path.GetExtension(package), ".zip", StringComparison.OrdinalIgnoreCase))
                {
                    bool msi = string.Equals(Path.GetExtension(package), ".msi", StringComparison.OrdinalIgnoreCase);
                    using (Process setup = Process.Start(new ProcessStartInfo(msi ? "msiexec.exe" : package, msi ? "/i \"" + package + "\"" : string.Empty) { UseShellExecute = true }))
                        setup.WaitForExit();
                    LoadEloSyncConfiguration();
                    DialogTools.ShowInfoBox("ELO-Sync setup finished: " + package);
                    return;
                }

                string exePath = txtSyncExePath.Text.Trim();
                string installDirectory = string.IsNullOrWhiteSpace(exePath) ? null : Path.GetDirectoryName(exePath);
                if (string.IsNullOrWhiteSpace(installDirectory))
                {
                    using (var folder = new FolderBrowserDialog { Description = "Install ELO-Sync into" })
                    {
                        if (folder.ShowDialog(this) != DialogResult.OK)
                            return;
                        installDirectory = folder.SelectedPath;
                    }
                }

                const string serviceName = "ELO-Sync";
                ServiceController service = TryGetService(serviceName) ?? TryGetService("ELOSync");
                if (service != null)
                    StopServiceIfPresent(service.ServiceName);

                using (ZipArchive archive = ZipFile.OpenRead(package))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries.Where(x => !string.IsNullOrEmpty(x.Name)))
                    {
                        string target = Path.GetFullPath(Path.Combine(installDirectory, entry.FullName));
                        if (!target.StartsWith(Path.GetFullPath(installDirectory), StringComparison.OrdinalIgnoreCase))
                            continue;
                        if (string.Equals(entry.Name, "appsettings.json", StringComparison.OrdinalIgnoreCase) && File.Exists(target))
                            continue;
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }

                if (service == null)
                {
                    string exe = Directory.GetFiles(installDirectory, "*.exe", SearchOption.TopDirectoryOnly)
                        .FirstOrDefault(x => Path.GetFileName(x).IndexOf("sync", StringComparison.OrdinalIgnoreCase) >= 0);
                    if (exe == null)
                        throw new FileNotFoundException("No ELO-Sync program (*sync*.exe) in " + installDirectory);
                    RunProcessOrThrow("sc.exe", "create " + serviceName + " binPath= \"" + exe + "\" start= auto DisplayName= \"" + serviceName + "\"", installDirectory);
                }

                StartServiceIfPresent(service?.ServiceName ?? serviceName);
                LoadEloSyncConfiguration();
                DialogTools.ShowInfoBox("ELO-Sync installed/updated in " + installDirectory);
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("ELO-Sync install/update failed: " + ex.Message, "Install ELOSync");
            }
        }

        private static void SetOrRemove(JObject target, string name, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                target.Remove(name);
            else
                target[name] = value.Trim();
        }

        private static void WriteJsonWithBackup(string path, JToken content)
        {
            if (File.Exists(path))
                File.Copy(path, path + ".bak", true);
            File.WriteAllText(path, content.ToString(Formatting.Indented), new UTF8Encoding(false));
        }
    }
}
