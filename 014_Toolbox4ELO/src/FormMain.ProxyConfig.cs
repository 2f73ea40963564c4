using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using DevExpress.XtraEditors.Controls;
using Newtonsoft.Json.Linq;
using Belveza.Forms;

namespace Toolbox4ELO
{
    public partial class FormMain
    {
        private static string GetProxyConfigPath()
        {
            return Path.Combine(GetToolboxSettingsDirectory(), "proxy.json");
        }

        private string GetDefaultProxyRepositoryPath()
        {
            return Path.Combine(GetDefaultRepositoryDirectory(), "Apache");
        }

        /// <summary>The Windows service of that name, or null where there is none (or no service manager).</summary>
        private ServiceController TryGetService(string serviceName)
        {
            if (string.IsNullOrWhiteSpace(serviceName))
                return null;

            try
            {
                return ServiceController.GetServices().FirstOrDefault(x => string.Equals(x.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Loads the saved proxy settings and lists the ELO applications of the detected Tomcats.</summary>
        private void LoadProxyConfiguration()
        {
            try
            {
                JObject saved = File.Exists(GetProxyConfigPath()) ? JObject.Parse(File.ReadAllText(GetProxyConfigPath(), Encoding.UTF8)) : new JObject();
                SetEditorText(txtProxyRepositoryPath, (string)saved["repositoryPath"] ?? GetDefaultProxyRepositoryPath());
                SetEditorText(txtProxyInstallDirectory, (string)saved["installDirectory"] ?? @"C:\Apache24");
                SetEditorText(txtProxyServiceName, (string)saved["serviceName"] ?? "Apache24");
                SetEditorText(txtProxyHostName, (string)saved["hostName"] ?? Environment.MachineName);
                SetEditorText(cmbProxyProtocol, (string)saved["protocol"] ?? "https");
                SetEditorText(txtProxyPackagePath, FindDownloadedApachePackage(GetEditorText(txtProxyRepositoryPath)) ?? string.Empty);
                HashSet<string> selected = new HashSet<string>((saved["applications"] as JArray)?.Values<string>() ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);

                proxyApplications.Clear();
                listProxyApplications.Items.Clear();
                foreach (ProxyApplicationRow row in DiscoverProxyApplications())
                {
                    proxyApplications.Add(row);
                    listProxyApplications.Items.Add(row, selected.Count == 0 || selected.Contains(row.ContextPath));
                }

                RefreshProxyStatus("Proxy configuration loaded.");
            }
            catch (Exception ex)
            {
                SetEditorText(memoProxyStatus, "Proxy configuration could not be loaded:" + Environment.NewLine + ex);
            }
        }

        /// <summary>The web applications (context descriptors conf/Catalina/localhost/*.xml) of the detected ELO Tomcats.</summary>
        private IEnumerable<ProxyApplicationRow> DiscoverProxyApplications()
        {
            foreach (EloTomcatTargetRow tomcat in eloTomcatTargets.Where(x => File.Exists(x.ServerXmlPath)))
            {
                string contextDirectory = Path.Combine(tomcat.TomcatDirectory, "conf", "Catalina", "localhost");
                int backendPort = GetOrCreateTomcatHttpConnectorPort(tomcat, false);
                foreach (string descriptor in SafeGetFiles(contextDirectory, "*.xml", SearchOption.TopDirectoryOnly).OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
                {
                    string contextName = Path.GetFileNameWithoutExtension(descriptor);
                    yield return new ProxyApplicationRow
                    {
                        AppKey = contextName.Split('-')[0],
                        ContextPath = "/" + contextName.Replace('#', '/'),
                        BackendPort = backendPort,
                        ServiceName = tomcat.ServiceName,
                        Tomcat = tomcat
                    };
                }
            }
        }

        private void SaveProxyConfiguration()
        {
            try
            {
                var config = new JObject
                {
                    ["repositoryPath"] = GetEditorText(txtProxyRepositoryPath).Trim(),
                    ["installDirectory"] = GetEditorText(txtProxyInstallDirectory).Trim(),
                    ["serviceName"] = GetEditorText(txtProxyServiceName).Trim(),
                    ["hostName"] = GetEditorText(txtProxyHostName).Trim(),
                    ["protocol"] = GetEditorText(cmbProxyProtocol).Trim(),
                    ["applications"] = new JArray(GetSelectedProxyApplications().Select(x => x.ContextPath))
                };

                string configPath = GetProxyConfigPath();
                Directory.CreateDirectory(Path.GetDirectoryName(configPath));
                File.WriteAllText(configPath, config.ToString(), new UTF8Encoding(true));
                RefreshProxyStatus("Proxy config saved to " + configPath);
                DialogTools.ShowInfoBox("Proxy config saved to " + configPath, null);
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Error saving proxy config: " + ex.Message, "Proxy");
            }
        }

        private IEnumerable<ProxyApplicationRow> GetSelectedProxyApplications()
        {
            return listProxyApplications.CheckedItems.OfType<CheckedListBoxItem>().Select(x => x.Value).OfType<ProxyApplicationRow>();
        }

        /// <summary>Shows the message and the state of the Apache installation and its service.</summary>
        private void RefreshProxyStatus(string message)
        {
            string installDir = GetEditorText(txtProxyInstallDirectory).Trim();
            string serviceName = GetEditorText(txtProxyServiceName).Trim();
            string httpdExe = Path.Combine(installDir, "bin", "httpd.exe");
            bool installed = File.Exists(httpdExe);
            SetEditorText(txtProxyInstalledVersion, installed ? FileVersionInfo.GetVersionInfo(httpdExe).ProductVersion ?? "unknown" : "not installed");

            var lines = new List<string>();
            if (!string.IsNullOrWhiteSpace(message))
                lines.Add(message);
            lines.Add("Apache: " + (installed ? httpdExe : "not installed in " + installDir));
            using (ServiceController service = TryGetService(serviceName))
                lines.Add("Service " + serviceName + ": " + (service == null ? "not installed" : service.Status.ToString()));
            lines.Add("ELO applications: " + proxyApplications.Count + " detected, " + GetSelectedProxyApplications().Count() + " selected");
            SetEditorText(memoProxyStatus, string.Join(Environment.NewLine, lines));
        }
    }
}
