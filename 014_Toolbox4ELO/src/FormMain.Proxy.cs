/*
 * Downloads, installs or updates Apache httpd on Windows and writes its reverse-proxy
 * configuration. ResolveLatestApachePackage reads the current 2.4 version from one web listing and
 * looks up a Win64 zip link on up to two further sites. DownloadCurrentApachePackage saves that
 * zip into the repository folder and puts its path into txtProxyPackagePath. InstallOrUpdateApache
 * uses that path, or else the newest matching zip in the repository, extracts it to a temp folder,
 * deploys it, and registers and starts the Windows service. WriteApacheProxyConfiguration keeps
 * the proxy rules in a separate file that httpd.conf includes once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Belveza.Forms;

namespace Toolbox4ELO;

public partial class FormMain
{
    /// <summary>
    /// Whether bin\httpd.exe exists under the install directory decides the mode. An update asks
    /// for confirmation and stops the service first, while a fresh install asks which modules to
    /// enable. Cancelling the module dialog throws and ends up in the "failed" alert below.
    /// </summary>
    private void InstallOrUpdateApache()
    {
        try
        {
            var packagePath = GetEditorText(txtProxyPackagePath).Trim();
            if (string.IsNullOrWhiteSpace(packagePath) || !File.Exists(packagePath))
            {
                // An editor path that is empty or points to no file falls back to the newest
                // downloaded zip in the repository folder.
                packagePath = FindDownloadedApachePackage(GetEditorText(txtProxyRepositoryPath).Trim());
            }

            if (string.IsNullOrWhiteSpace(packagePath) || !File.Exists(packagePath))
            {
                DialogTools.ShowAlertBox("No downloaded Apache package found. Download Apache first.", "Proxy");
                return;
            }

            var installDir = GetEditorText(txtProxyInstallDirectory).Trim();
            var serviceName = GetEditorText(txtProxyServiceName).Trim();
            if (string.IsNullOrWhiteSpace(serviceName))
            {
                // The default name is written back to the editor so the user sees which service
                // name was used.
                serviceName = "Apache24";
                SetEditorText(txtProxyServiceName, serviceName);
            }

            var existingInstallDetected = File.Exists(Path.Combine(installDir, "bin", "httpd.exe"));
            string[] selectedModules = null;
            if (existingInstallDetected)
            {
                var answer = XtraMessageBox.Show(
                    "Apache appears to be installed already. Update the existing installation?",
                    "Proxy",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                if (answer != DialogResult.Yes)
                {
                    return;
                }

                // The service is stopped before files are replaced, so the running process holds
                // no locks on them.
                StopServiceIfPresent(serviceName);
            }
            else
            {
                selectedModules = PromptApacheModuleSelection();
            }

            // A GUID in the name gives each run its own folder, so a run never extracts over
            // another run's leftovers.
            var tempDir = Path.Combine(Path.GetTempPath(), "Toolbox4ELO_Apache_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tempDir);
            try
            {
                ZipFile.ExtractToDirectory(packagePath, tempDir);
                // The archive's first top-level folder is used as the source, or the temp root
                // when there is none. For example, a zip holding Apache24\... and a readme gives
                // tempDir\Apache24.
                var sourceDir = Directory.GetDirectories(tempDir).FirstOrDefault() ?? tempDir;
                DeployApacheFiles(sourceDir, installDir, existingInstallDetected);
                if (!existingInstallDetected)
                {
                    EnableApacheModules(installDir, selectedModules);
                }
            }
            finally
            {
                // The finally block removes the temp folder even when extraction or deployment
                // throws. Cleanup errors are swallowed so they do not hide the real result.
                try { Directory.Delete(tempDir, true); } catch { }
            }

            var httpdExe = Path.Combine(installDir, "bin", "httpd.exe");
            if (!File.Exists(httpdExe))
            {
                throw new FileNotFoundException("httpd.exe was not found after extraction.", httpdExe);
            }

            // The service is registered on a fresh install, or on an update only when it is
            // missing. For example, the name Apache24 and install directory D:\web give: -k
            // install -n "Apache24" -f "D:\web\conf\httpd.conf".
            if (!existingInstallDetected || TryGetService(serviceName) is null)
            {
                var arguments = $"-k install -n \"{serviceName}\" -f \"{Path.Combine(installDir, "conf", "httpd.conf")}\"";
                RunProcessOrThrow(httpdExe, arguments, installDir);
            }

            // Runs for both a fresh install and an update, restarting a service stopped above.
            StartServiceIfPresent(serviceName);
            RefreshProxyStatus("Apache install/update completed from " + packagePath);
            DialogTools.ShowInfoBox("Apache install/update completed successfully.", null);
        }
        catch (Exception ex)
        {
            DialogTools.ShowAlertBox("Apache install/update failed: " + ex.Message, "Proxy");
        }
    }

    /// <summary>
    /// Shows the seven default modules, all pre-checked, and returns the checked values with blank
    /// entries dropped. Unchecking everything returns an empty array, not null. Closing the dialog
    /// any way other than OK throws, which cancels the whole install.
    /// </summary>
    private string[] PromptApacheModuleSelection()
    {
        var defaultModules = new[]
        {
            "proxy_module",
            "proxy_http_module",
            "proxy_connect_module",
            "proxy_wstunnel_module",
            "rewrite_module",
            "headers_module",
            "ssl_module"
        };

        using var form = new DevExpress.XtraEditors.XtraForm
        {
            Text = "Apache modules",
            StartPosition = FormStartPosition.CenterParent,
            Width = 520,
            Height = 420
        };
        var panel = new TableLayoutPanel { Dock = DockStyle.Fill, RowCount = 2, ColumnCount = 1, Padding = new Padding(8) };
        panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 42f));

        var list = new DevExpress.XtraEditors.CheckedListBoxControl { Dock = DockStyle.Fill };
        foreach (var module in defaultModules)
        {
            list.Items.Add(module, true);
        }

        var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
        var ok = new DevExpress.XtraEditors.SimpleButton { Text = "OK", Width = 90, DialogResult = DialogResult.OK };
        var cancel = new DevExpress.XtraEditors.SimpleButton { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
        buttons.Controls.Add(ok);
        buttons.Controls.Add(cancel);

        panel.Controls.Add(list, 0, 0);
        panel.Controls.Add(buttons, 0, 1);
        form.Controls.Add(panel);
        // Enter and Escape map to OK and Cancel; the buttons' DialogResult values close the form.
        form.AcceptButton = ok;
        form.CancelButton = cancel;

        if (form.ShowDialog(this) != DialogResult.OK)
        {
            throw new InvalidOperationException("Apache install cancelled.");
        }

        return list.CheckedItems.OfType<DevExpress.XtraEditors.Controls.CheckedListBoxItem>()
            .Select(x => x.Value?.ToString())
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .ToArray();
    }

    /// <summary>
    /// Overwrites extra\elo-proxy.conf on every call with shared header lines plus one
    /// ProxyPass/ProxyPassReverse pair per app, sorted by context path. Each app forwards to the
    /// same path on a loopback HTTP port. For example, context "/app" with port 9090 proxies "/app"
    /// to loopback port 9090, path /app.
    /// </summary>
    private void WriteApacheProxyConfiguration(string installDir, IList<ProxyApplicationRow> selectedApps, string proxyHost, string proxyProtocol)
    {
        var confDir = Path.Combine(installDir, "conf");
        // Creating conf\extra up front keeps the write below from failing on a fresh tree; it also
        // creates conf if missing.
        Directory.CreateDirectory(Path.Combine(confDir, "extra"));

        var httpdConf = Path.Combine(confDir, "httpd.conf");
        var proxyConfPath = Path.Combine(confDir, "extra", "elo-proxy.conf");
        var builder = new StringBuilder();
        builder.AppendLine("# Generated by Toolbox4ELO");
        builder.AppendLine("ProxyPreserveHost On");
        // proxyProtocol and proxyHost are placed inside quoted header values as given, with no
        // escaping.
        builder.AppendLine("RequestHeader set X-Forwarded-Proto \"" + proxyProtocol + "\"");
        builder.AppendLine("RequestHeader set X-Forwarded-Host \"" + proxyHost + "\"");
        builder.AppendLine();

        foreach (var app in selectedApps.OrderBy(x => x.ContextPath))
        {
            var target = "http://127.0.0.1:" + app.BackendPort.ToString() + app.ContextPath;
            builder.AppendLine("ProxyPass \"" + app.ContextPath + "\" \"" + target + "\"");
            builder.AppendLine("ProxyPassReverse \"" + app.ContextPath + "\" \"" + target + "\"");
            builder.AppendLine();
        }

        File.WriteAllText(proxyConfPath, builder.ToString(), Encoding.UTF8);

        // The Include line is added only when httpd.conf exists and does not yet mention the file,
        // so repeated calls never duplicate it. Without httpd.conf, the proxy file is written but
        // not included anywhere.
        if (File.Exists(httpdConf))
        {
            var conf = File.ReadAllText(httpdConf, Encoding.UTF8);
            if (!conf.Contains("conf/extra/elo-proxy.conf"))
            {
                conf += Environment.NewLine + "Include conf/extra/elo-proxy.conf" + Environment.NewLine;
                File.WriteAllText(httpdConf, conf, Encoding.UTF8);
            }
        }
    }

    /// <summary>
    /// Returns the most recently written httpd-2.4*.zip directly in the folder. It returns null for
    /// a missing folder, no match or any IO error.
    /// </summary>
    private string FindDownloadedApachePackage(string repositoryPath)
    {
        try
        {
            if (!Directory.Exists(repositoryPath))
            {
                return null;
            }

            return Directory.GetFiles(repositoryPath, "httpd-2.4*.zip", SearchOption.TopDirectoryOnly)
                .OrderByDescending(File.GetLastWriteTimeUtc)
                .FirstOrDefault();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Returns true on success and false after showing an alert. An empty repository path is
    /// replaced by the default and written back to the editor.
    /// </summary>
    private async System.Threading.Tasks.Task<bool> DownloadCurrentApachePackage()
    {
        try
        {
            var repositoryPath = GetEditorText(txtProxyRepositoryPath).Trim();
            if (string.IsNullOrWhiteSpace(repositoryPath))
            {
                repositoryPath = GetDefaultProxyRepositoryPath();
                SetEditorText(txtProxyRepositoryPath, repositoryPath);
            }

            Directory.CreateDirectory(repositoryPath);

            var latest = ResolveLatestApachePackage();
            SetEditorText(txtProxyLatestVersion, latest.Version);
            // The file name is the last segment of the URL path; LocalPath leaves out any query
            // string.
            var targetFile = Path.Combine(repositoryPath, Path.GetFileName(new Uri(latest.DownloadUrl).LocalPath));
            await DownloadFileWithHttpClient(latest.DownloadUrl, targetFile).ConfigureAwait(false);
            // After ConfigureAwait(false) the code may no longer be on the UI thread, so the
            // editor updates are marshalled through Invoke.
            Invoke(new MethodInvoker(() =>
            {
                SetEditorText(txtProxyPackagePath, targetFile);
                RefreshProxyStatus("Downloaded Apache " + latest.Version + " from " + latest.DownloadUrl);
            }));
            DialogTools.ShowInfoBox("Apache package downloaded to " + targetFile, null);
        }
        catch (Exception ex)
        {
            DialogTools.ShowAlertBox("Apache download failed: " + ex.Message, "Proxy");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Version detection is mandatory and throws when it fails. Each URL source is tried only while
    /// no URL has been found, and its network or parse errors are swallowed so the next source
    /// still runs. Links are taken from raw HTML, so "&amp;amp;" is turned back into "&amp;".
    /// </summary>
    private (string Version, string DownloadUrl) ResolveLatestApachePackage()
    {
        string version = null;
        string downloadUrl = null;
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

        var currentIs = DownloadStringWithHttpClient("https://downloads.apache.org/httpd/");
        // Text containing "CURRENT-IS-2.4.62" gives the version "2.4.62".
        var match = System.Text.RegularExpressions.Regex.Match(currentIs, @"CURRENT-IS-(2\.4\.\d+)");
        if (!match.Success)
        {
            throw new InvalidOperationException("Could not determine the current Apache 2.4 version.");
        }

        version = match.Groups[1].Value;

        try
        {
            var appendix = DownloadStringWithHttpClient("https://www.apachelounge.com/download/");
            // Regex.Escape makes the dots in the version literal, so "2.4.62" cannot match
            // something like "2x4y62".
            var candidate = System.Text.RegularExpressions.Regex.Match(
                appendix,
                @"https://[^\s""']*httpd-" + System.Text.RegularExpressions.Regex.Escape(version) + @"[^\s""']*win64[^\s""']*\.zip",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (candidate.Success)
            {
                downloadUrl = candidate.Value.Replace("&amp;", "&");
            }
            else
            {
                // Falls back to a site-relative /download/ href, which is then prefixed with the
                // site's own host.
                var relative = System.Text.RegularExpressions.Regex.Match(
                    appendix,
                    @"(?:href\s*=\s*[""'])(/download/[^\s""']*httpd-" + System.Text.RegularExpressions.Regex.Escape(version) + @"[^\s""']*win64[^\s""']*\.zip)",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (relative.Success)
                {
                    downloadUrl = "https://www.apachelounge.com" + relative.Groups[1].Value.Replace("&amp;", "&");
                }
            }
        }
        catch
        {
        }

        if (string.IsNullOrWhiteSpace(downloadUrl))
        {
            try
            {
                var listing = DownloadStringWithHttpClient("https://fossies.org/windows/www/index_a.html");
                var candidate = System.Text.RegularExpressions.Regex.Match(
                    listing,
                    @"httpd-" + System.Text.RegularExpressions.Regex.Escape(version) + @"-[A-Za-z0-9\-]+-Win64-VS\d+\.zip",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (candidate.Success)
                {
                    downloadUrl = "https://fossies.org/windows/www/" + candidate.Value;
                }
            }
            catch
            {
            }
        }

        // Reaching this point with no URL means every link source failed or found no match.
        if (string.IsNullOrWhiteSpace(downloadUrl))
        {
            throw new InvalidOperationException("Could not resolve a Windows Apache package URL automatically for version " + version + ".");
        }

        return (version, downloadUrl);
    }
}
