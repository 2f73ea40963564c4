using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Newtonsoft.Json.Linq;
using Belveza.Azure.Common.Authentication;
using Belveza.Forms;
using Belveza.Security;

namespace Toolbox4ELO
{
    public partial class FormMain
    {
        private const string JavaCacertsPassword = "changeit";

        private static string GetCertificateAuthorityConfigPath()
        {
            return Path.Combine(GetToolboxSettingsDirectory(), "ca.json");
        }

        private string GetEloXcConfigPath()
        {
            return Path.Combine(GetToolboxSettingsDirectory(), "eloxc.json");
        }

        /// <summary>The JVM of a jvm.dll (JAVA_HOME\bin\server\jvm.dll or JAVA_HOME\jre\bin\server\jvm.dll) with its cacerts and keytool.</summary>
        private JavaKeystoreTarget BuildJavaKeystoreTarget(string displayName, string runnerRootPath, string jvmDllPath)
        {
            DirectoryInfo binDirectory = new FileInfo(jvmDllPath).Directory?.Parent;
            DirectoryInfo javaHome = binDirectory?.Parent;
            if (javaHome == null)
                return null;

            string cacerts = Path.Combine(javaHome.FullName, "lib", "security", "cacerts");
            if (!File.Exists(cacerts))
                return null;

            string keytool = Path.Combine(binDirectory.FullName, "keytool.exe");
            if (!File.Exists(keytool) && string.Equals(javaHome.Name, "jre", StringComparison.OrdinalIgnoreCase) && javaHome.Parent != null)
                keytool = Path.Combine(javaHome.Parent.FullName, "bin", "keytool.exe");

            return new JavaKeystoreTarget
            {
                DisplayName = displayName,
                RunnerRootPath = runnerRootPath,
                JvmDllPath = jvmDllPath,
                JvmHomePath = javaHome.FullName,
                KeyToolPath = keytool,
                CacertsPath = cacerts
            };
        }

        /// <summary>Imports the certificate file into the cacerts of the JVM with keytool, replacing an entry of that alias.</summary>
        private void InstallCertificateToJavaKeystore(string certificateFile, string alias, JavaKeystoreTarget target)
        {
            if (!File.Exists(target.KeyToolPath))
                throw new FileNotFoundException("keytool not found.", target.KeyToolPath);

            string keystore = "-keystore \"" + target.CacertsPath + "\" -storepass " + JavaCacertsPassword;
            if (RunKeytool(target, "-list -alias \"" + alias + "\" " + keystore).Item1 == 0)
                RunKeytool(target, "-delete -alias \"" + alias + "\" " + keystore);

            Tuple<int, string> import = RunKeytool(target, "-importcert -noprompt -trustcacerts -alias \"" + alias + "\" -file \"" + certificateFile + "\" " + keystore);
            if (import.Item1 != 0)
                throw new InvalidOperationException("keytool exit code " + import.Item1 + ": " + import.Item2.Trim());
        }

        private static Tuple<int, string> RunKeytool(JavaKeystoreTarget target, string arguments)
        {
            var startInfo = new ProcessStartInfo(target.KeyToolPath, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(startInfo))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return Tuple.Create(process.ExitCode, output);
            }
        }

        /// <summary>"ldaps://dc01.example.com:636" gives the alias "dc01.example.com-636".</summary>
        private string BuildKeytoolAliasFromUrl(string url)
        {
            Uri uri;
            string name = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host + (uri.IsDefaultPort || uri.Port < 0 ? string.Empty : "-" + uri.Port) : url ?? string.Empty;
            name = Regex.Replace(name.ToLowerInvariant(), "[^a-z0-9.-]+", "-").Trim('-');
            return string.IsNullOrEmpty(name) ? "imported" : name;
        }

        /// <summary>kse.exe of KeyStore Explorer below Program Files.</summary>
        private string FindKeystoreExplorerExe()
        {
            return new[] { Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86 }
                .Select(Environment.GetFolderPath)
                .Where(x => !string.IsNullOrWhiteSpace(x) && Directory.Exists(x))
                .SelectMany(x => SafeGetDirectories(x).Where(d => Path.GetFileName(d).StartsWith("KeyStore Explorer", StringComparison.OrdinalIgnoreCase)))
                .Select(x => Path.Combine(x, "kse.exe"))
                .FirstOrDefault(File.Exists);
        }

        private void SaveCertificateAuthorityConfiguration()
        {
            try
            {
                var config = new JObject
                {
                    ["authorityPath"] = GetEditorText(txtServerCertAuthorityPath).Trim(),
                    ["authorityName"] = GetEditorText(txtServerCertAuthorityName).Trim(),
                    ["authorityPassword"] = Utils.EncryptPassword(GetEditorText(txtServerCertAuthorityPassword)),
                    ["hostName"] = GetEditorText(txtServerCertHostName).Trim(),
                    ["alternativeNames"] = GetEditorText(txtServerCertAltNames).Trim()
                };

                string configPath = GetCertificateAuthorityConfigPath();
                Directory.CreateDirectory(Path.GetDirectoryName(configPath));
                File.WriteAllText(configPath, config.ToString(), new UTF8Encoding(true));
                DialogTools.ShowInfoBox("CA config saved to " + configPath, null, false);
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Error saving CA config: " + ex.Message, "Server certificates", false);
            }
        }

        private void LoadSavedCertificateAuthorityConfiguration()
        {
            string configPath = GetCertificateAuthorityConfigPath();
            if (!File.Exists(configPath))
                return;

            JObject config = JObject.Parse(File.ReadAllText(configPath, Encoding.UTF8));
            string password = (string)config["authorityPassword"];
            SetEditorText(txtServerCertAuthorityPath, (string)config["authorityPath"] ?? GetEditorText(txtServerCertAuthorityPath));
            SetEditorText(txtServerCertAuthorityName, (string)config["authorityName"] ?? GetEditorText(txtServerCertAuthorityName));
            if (!string.IsNullOrEmpty(password))
                SetEditorText(txtServerCertAuthorityPassword, Utils.IsEncrypted(password) ? Utils.DecryptPassword(password) : password);
            if (!string.IsNullOrWhiteSpace((string)config["hostName"]))
                SetEditorText(txtServerCertHostName, (string)config["hostName"]);
            SetEditorText(txtServerCertAltNames, (string)config["alternativeNames"] ?? string.Empty);
        }

        /// <summary>"azureEndpoint" of the ELO XC config: one base address for sign-in and Graph (&lt;it&gt;v1.0/); unset: Azure's own.</summary>
        private string xcAzureEndpoint;

        /// <summary>The sign-in of the ELO XC tab: the auth app, its tenant and, in client secret mode, its secret.</summary>
        private AzureAuthenticationConfig CreateEloXcAzureConfig()
        {
            var config = new AzureAuthenticationConfig
            {
                TenantId = GetEditorText(txtXcAuthTenantId).Trim(),
                ClientId = GetEditorText(txtXcAuthAppId).Trim(),
                ClientSecret = GetEditorText(txtXcAuthClientSecret),
                UseClientSecret = GetEditorText(cmbXcAuthMode).StartsWith("Client Secret", StringComparison.OrdinalIgnoreCase)
            };
            if (!string.IsNullOrWhiteSpace(xcAzureEndpoint))
            {
                config.Instance = xcAzureEndpoint;
                config.GraphEndpoint = xcAzureEndpoint.TrimEnd('/') + "/v1.0/";
            }
            return config;
        }

        private X509Certificate2 GetCertificateFromLocalMachineStore(string thumbprint)
        {
            string normalized = Regex.Replace(thumbprint ?? string.Empty, @"[^0-9A-Fa-f]", string.Empty);
            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadOnly);
                return store.Certificates.Find(X509FindType.FindByThumbprint, normalized, false).OfType<X509Certificate2>().FirstOrDefault();
            }
        }

        /// <summary>'+' creates a self-signed certificate, '...' picks one with a private key from LocalMachine\My.</summary>
        private void TxtXcCertificateThumbprint_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == ButtonPredefines.Plus)
            {
                CreateEloXcClientCertificate();
                return;
            }

            try
            {
                CertificateListItem[] certificates;
                using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                {
                    store.Open(OpenFlags.ReadOnly);
                    certificates = store.Certificates.OfType<X509Certificate2>().Where(x => x.HasPrivateKey).Select(x => new CertificateListItem(x)).ToArray();
                }

                if (certificates.Length == 0)
                {
                    DialogTools.ShowAlertBox("LocalMachine\\My holds no certificate with a private key.", "ELO XC");
                    return;
                }

                using (var dialog = new XtraForm { Text = "Choose certificate", StartPosition = FormStartPosition.CenterParent, Width = 720, Height = 360 })
                {
                    var list = new ListBox { Dock = DockStyle.Fill };
                    list.Items.AddRange(certificates);
                    list.SelectedIndex = 0;
                    var ok = new SimpleButton { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                    list.DoubleClick += (s, args) => dialog.DialogResult = DialogResult.OK;
                    dialog.Controls.Add(list);
                    dialog.Controls.Add(ok);
                    dialog.AcceptButton = ok;
                    if (dialog.ShowDialog(this) == DialogResult.OK && list.SelectedItem is CertificateListItem selected)
                        SetEditorText(txtXcCertificateThumbprint, selected.Certificate.Thumbprint);
                }
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Could not read LocalMachine\\My: " + ex.Message, "ELO XC");
            }
        }

        private bool IsAdministrator()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>A DNS name from free text: lower case, letters, digits, dots and hyphens; the machine name when nothing is left.</summary>
        private string NormalizeCertificateDnsName(string value)
        {
            string name = Regex.Replace((value ?? string.Empty).Trim().ToLowerInvariant(), "[^a-z0-9.-]+", "-").Trim('-', '.');
            return string.IsNullOrEmpty(name) ? Environment.MachineName.ToLowerInvariant() : name;
        }
    }
}
