/*
 * Builds the main window of the toolbox and gates its tabs by license, and also handles the single
 * sign-on URL check on the SSO tab. BuildUi creates a bar manager with drop-down menus that route
 * to click handlers, then adds the tab pages and fills each one through its own Build*Tab method.
 * ApplyLicenseToTabs loads a license file next to the executable, trying passwords derived from
 * the machine, user and domain names, and enables or disables tabs from the license options it
 * finds. The SSO handlers rewrite the IndexServer URL into a login or startup URL and request it
 * with the current Windows credentials, turning common HTTP error codes into readable hints.
 */
using Belveza.Forms;
using Belveza.Forms.ControlBuilder;
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using Belveza.Security;
using Belveza.Security.LicenseManagement;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Runtime;
using System.Security.Policy;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using DevExpress.XtraGrid.Columns;
using Belveza.Azure.Common;
using Belveza.Azure.Graph;
using Belveza.Management.ELO;
using DevExpress.XtraTab;
using Oracle.ManagedDataAccess.Client;
using Npgsql;
using System.IO.Compression;
using System.Security.Principal;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
namespace Toolbox4ELO
{
    public partial class FormMain : XtraForm
    {
        /// <summary>
        /// Creates the whole UI in a fixed order: bar manager and menu items first, then the tab
        /// pages, then their contents. It must run before ApplyLicenseToTabs, which reads the tab
        /// fields assigned here.
        /// </summary>
        private void BuildUi()
        {
            var builder = new WinFormsControlBuilder();

            // The manager is installed on the form before any item or popup menu is created,
            // because the popup menus and the drop-down buttons below are all constructed against
            // it.
            var menuManager = builder.InstallBarManager(this, true, true);
            // The first bar of the installed manager serves as the main toolbar; every top-level
            // drop-down button and direct item below goes onto it.
            var barMain = menuManager.Bars[0];

            var btnTestSSO = new BarButtonItem { Caption = "Test SSO", Name = "btnTestSSO" };
            var btnTestIXConnection = new BarButtonItem { Caption = "Test IX Connection", Name = "btnTestIXConnection" };
            var btnOpenWebClient = new BarButtonItem { Caption = "Open WebClient", Name = "btnOpenWebClient" };
            var btnAddJavaButton = new BarButtonItem { Caption = "Add Java Button", Name = "btnAddJavaButton" };
            var btnGetJavaButtons = new BarButtonItem { Caption = "Get Java Buttons", Name = "btnGetJavaButtons" };
            var btnSaveAuthConfig = new BarButtonItem { Caption = "Save auth config", Name = "btnSaveAuthConfig" };
            var btnSaveSyncConfig = new BarButtonItem { Caption = "Save ELOSync config", Name = "btnSaveEloSyncConfig" };
            var btnSaveMailConfig = new BarButtonItem { Caption = "Save MailServer config", Name = "btnSaveMailServerConfig" };
            var btnSaveCaConfig = new BarButtonItem { Caption = "Save CA config", Name = "btnSaveCaConfig" };
            var btnSaveXcConfig = new BarButtonItem { Caption = "Save ELO XC config", Name = "btnSaveEloXcConfig" };
            var btnRegisterXcCertificate = new BarButtonItem { Caption = "Register ELO XC certificate", Name = "btnRegisterEloXcCertificate" };
            var btnSaveProxyConfig = new BarButtonItem { Caption = "Save proxy config", Name = "btnSaveProxyConfig" };
            var btnTestSyncDatabase = new BarButtonItem { Caption = "Test ELOSync database", Name = "btnTestEloSyncDatabase" };
            var btnImportRootCa = new BarButtonItem { Caption = "Import from rootca.pem", Name = "btnImportFromRootCa" };
            var btnImportServer = new BarButtonItem { Caption = "Import from Server", Name = "btnImportFromServer" };
            var btnKeystoreExplorer = new BarButtonItem { Caption = "Keystore explorer", Name = "btnKeystoreExplorer" };
            var btnAbout = new BarButtonItem { Caption = "About", Name = "btnAbout" };
            // A check item rather than a button, so it keeps an on/off state; it starts checked
            // and its handler is attached only afterwards, so this starting value raises nothing.
            var btnToggleDocumentation = new BarCheckItem { Caption = "Documentation", Name = "btnDocumentation", Checked = true };

            // Every icon comes from an embedded resource; a missing or unreadable resource only
            // leaves that item without an image and does not stop the UI from being built.
            ApplyBarSvg(btnTestSSO, "Toolbox4ELO.Svg.auth.svg");
            ApplyBarSvg(btnTestIXConnection, "Toolbox4ELO.Svg.cloud.svg");
            ApplyBarSvg(btnOpenWebClient, "Toolbox4ELO.Svg.search.svg");
            ApplyBarSvg(btnAddJavaButton, "Toolbox4ELO.Svg.code.svg");
            ApplyBarSvg(btnGetJavaButtons, "Toolbox4ELO.Svg.code.svg");
            ApplyBarSvg(btnSaveAuthConfig, "Toolbox4ELO.Svg.edit.svg");
            ApplyBarSvg(btnSaveSyncConfig, "Toolbox4ELO.Svg.edit.svg");
            ApplyBarSvg(btnSaveMailConfig, "Toolbox4ELO.Svg.edit.svg");
            ApplyBarSvg(btnSaveCaConfig, "Toolbox4ELO.Svg.edit.svg");
            ApplyBarSvg(btnSaveXcConfig, "Toolbox4ELO.Svg.edit.svg");
            ApplyBarSvg(btnRegisterXcCertificate, "Toolbox4ELO.Svg.security.svg");
            ApplyBarSvg(btnSaveProxyConfig, "Toolbox4ELO.Svg.edit.svg");
            ApplyBarSvg(btnTestSyncDatabase, "Toolbox4ELO.Svg.database.svg");
            ApplyBarSvg(btnImportRootCa, "Toolbox4ELO.Svg.security.svg");
            ApplyBarSvg(btnImportServer, "Toolbox4ELO.Svg.cloud.svg");
            ApplyBarSvg(btnKeystoreExplorer, "Toolbox4ELO.Svg.search.svg");
            ApplyBarSvg(btnAbout, "Toolbox4ELO.Svg.about.svg");
            ApplyBarSvg(btnToggleDocumentation, "Toolbox4ELO.Svg.about.svg");

            btnTestSSO.ItemClick += BtnTestSsoBar_ItemClick;
            btnTestIXConnection.ItemClick += BtnTestIxConnectionBar_ItemClick;
            btnOpenWebClient.ItemClick += BtnWebClientBar_ItemClick;
            btnAddJavaButton.ItemClick += BtnAddJavaButtonBar_ItemClick;
            btnGetJavaButtons.ItemClick += BtnGetJavaButtonsBar_ItemClick;
            btnSaveAuthConfig.ItemClick += BtnSaveAuthConfigBar_ItemClick;
            btnSaveSyncConfig.ItemClick += BtnSaveSyncConfigBar_ItemClick;
            btnSaveMailConfig.ItemClick += BtnSaveMailConfigBar_ItemClick;
            btnSaveCaConfig.ItemClick += BtnSaveCaConfigBar_ItemClick;
            btnSaveXcConfig.ItemClick += BtnSaveXcConfigBar_ItemClick;
            btnRegisterXcCertificate.ItemClick += BtnRegisterXcCertificateBar_ItemClick;
            btnSaveProxyConfig.ItemClick += BtnSaveProxyConfigBar_ItemClick;
            btnTestSyncDatabase.ItemClick += BtnTestSyncDatabaseBar_ItemClick;
            btnImportRootCa.ItemClick += BtnImportRootCaBar_ItemClick;
            btnImportServer.ItemClick += BtnImportFromServerBar_ItemClick;
            btnKeystoreExplorer.ItemClick += BtnKeystoreExplorerBar_ItemClick;
            btnAbout.ItemClick += BtnAboutBar_ItemClick;
            btnToggleDocumentation.CheckedChanged += BtnDocumentationBar_CheckedChanged;

            // One item can sit in several menus: Test SSO and Test IX Connection appear in both
            // the SSO and Test menus, and both copies raise the same single handler.
            var ssoMenu = new PopupMenu(menuManager);
            ssoMenu.AddItem(btnTestSSO);
            ssoMenu.AddItem(btnTestIXConnection);
            ssoMenu.AddItem(btnOpenWebClient);

            var javaClientMenu = new PopupMenu(menuManager);
            javaClientMenu.AddItem(btnAddJavaButton);
            javaClientMenu.AddItem(btnGetJavaButtons);

            var configMenu = new PopupMenu(menuManager);
            configMenu.AddItem(btnSaveAuthConfig);
            configMenu.AddItem(btnSaveSyncConfig);
            configMenu.AddItem(btnSaveMailConfig);
            configMenu.AddItem(btnSaveCaConfig);
            configMenu.AddItem(btnSaveXcConfig);
            configMenu.AddItem(btnRegisterXcCertificate);
            configMenu.AddItem(btnSaveProxyConfig);

            var testMenu = new PopupMenu(menuManager);
            testMenu.AddItem(btnTestSSO);
            testMenu.AddItem(btnTestIXConnection);
            testMenu.AddItem(btnTestSyncDatabase);

            var certificatesMenu = new PopupMenu(menuManager);
            certificatesMenu.AddItem(btnImportRootCa);
            certificatesMenu.AddItem(btnImportServer);
            certificatesMenu.AddItem(btnKeystoreExplorer);

            AddDropDownButton(barMain, menuManager, "SSO", "btnMenuSSO", ssoMenu, "Toolbox4ELO.Svg.auth.svg");
            AddDropDownButton(barMain, menuManager, "JavaClient", "btnMenuJavaClient", javaClientMenu, "Toolbox4ELO.Svg.code.svg");
            AddDropDownButton(barMain, menuManager, "Config", "btnMenuConfig", configMenu, "Toolbox4ELO.Svg.edit.svg");
            // Save MailServer config is placed both inside the Config menu and directly on the
            // toolbar, so the same item is reachable in two places.
            barMain.AddItem(btnSaveMailConfig);
            AddDropDownButton(barMain, menuManager, "Test", "btnMenuTest", testMenu, "Toolbox4ELO.Svg.test.svg");
            AddDropDownButton(barMain, menuManager, "Certificates", "btnMenuCertificates", certificatesMenu, "Toolbox4ELO.Svg.security.svg");
            barMain.AddItem(btnToggleDocumentation);
            barMain.AddItem(btnAbout);
            // Layout is suspended while the form size and the tab control are set up and all pages
            // are filled, then resumed once at the end so controls are not laid out again after
            // every addition.
            this.SuspendLayout();

            this.Text = "Toolbox4ELO";
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.ClientSize = new Size(980, 780);
            // Using the starting size as the minimum means the window can be enlarged but not
            // shrunk below that size.
            this.MinimumSize = new Size(980, 780);

            tabMain = new XtraTabControl
            {
                Dock = DockStyle.Fill
            };

            tabSummary = new XtraTabPage { Text = "Summary" };
            tabGeneral = new XtraTabPage { Text = "General" };
            tabDatabase = new XtraTabPage { Text = "Database" };
            tabSso = new XtraTabPage { Text = "SSO" };
            tabJavaClient = new XtraTabPage { Text = "JavaClient" };
            tabEloAuth = new XtraTabPage { Text = "ELOauth" };
            tabEloSync = new XtraTabPage { Text = "ELOSync" };
            tabEloXc = new XtraTabPage { Text = "ELO XC" };
            tabProxy = new XtraTabPage { Text = "Proxy" };
            tabMailServer = new XtraTabPage { Text = "MailServer" };
            tabCertificates = new XtraTabPage { Text = "Certificate tools" };

            // Tab order here is the display order; ApplyLicenseToTabs later picks the first
            // enabled page by this same order.
            tabMain.TabPages.AddRange(new XtraTabPage[]
            {
                tabSummary,
                tabGeneral,
                tabDatabase,
                tabSso,
                tabJavaClient,
                tabEloAuth,
                tabEloSync,
                tabEloXc,
                tabProxy,
                tabMailServer,
                tabCertificates
            });

            // The tab control is added to Controls before the pages are populated, so each
            // Build*Tab method works on a page that is already part of the form.
            Controls.Add(tabMain);

            BuildSummaryTab(tabSummary);
            BuildGeneralTab(tabGeneral);
            BuildDatabaseTab(tabDatabase);
            BuildSsoTab(tabSso);
            BuildJavaClientTab(tabJavaClient);
            BuildEloAuthTab(tabEloAuth);
            BuildEloSyncTab(tabEloSync);
            BuildEloXcTab(tabEloXc);
            BuildProxyTab(tabProxy);
            BuildMailServerTab(tabMailServer);
            BuildCertificateToolsTab(tabCertificates);

            // Passing true makes any pending layout run right away now that all controls exist.
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Loads the license, stores it in loadedLicense, then enables or disables each licensed
        /// tab. The store has to come first because HasLicensedOption reads loadedLicense. The
        /// Summary, General and Database tabs are never passed to ApplyTabLicense, so they stay
        /// enabled whatever the license holds.
        /// </summary>
        private void ApplyLicenseToTabs()
        {
            bool bypass = IsLicenseBypassHost();
            var licenseResult = LoadToolboxLicense();
            loadedLicense = licenseResult.Certificate;

            // The SSO tab is always enabled; the other gated tabs are forced on only on a bypass
            // host and otherwise depend on their license option.
            ApplyTabLicense(tabSso, "SSO", alwaysEnabled: true);
            ApplyTabLicense(tabJavaClient, "JavaClient", alwaysEnabled: bypass);
            ApplyTabLicense(tabEloAuth, "ELOauth", alwaysEnabled: bypass);
            ApplyTabLicense(tabEloSync, "ELOSync", alwaysEnabled: bypass);
            ApplyTabLicense(tabEloXc, "ELOXC", alwaysEnabled: bypass);
            ApplyTabLicense(tabProxy, "Proxy", alwaysEnabled: bypass);
            ApplyTabLicense(tabMailServer, "MailServer", alwaysEnabled: bypass);
            ApplyTabLicense(tabCertificates, "CertificateTools", alwaysEnabled: bypass);

            // If the current page was disabled by licensing, selection moves to the first enabled
            // page; with only SSO licensed that is Summary, since Summary comes first and is never
            // gated.
            var firstEnabledTab = tabMain?.TabPages.Cast<XtraTabPage>().FirstOrDefault(x => x.PageEnabled);
            if (firstEnabledTab != null && (tabMain.SelectedTabPage == null || !tabMain.SelectedTabPage.PageEnabled))
            {
                tabMain.SelectedTabPage = firstEnabledTab;
            }

            // The license error is shown only when it matters: a bypass host never sees it even if
            // no license file loaded.
            if (!bypass && !licenseResult.Success)
            {
                DialogTools.ShowAlertBox("No valid Toolbox4ELO license could be loaded." + Environment.NewLine + Environment.NewLine + licenseResult.Message, "Licensing", false);
            }
        }

        /// <summary>
        /// Applies one option to one tab: enabled state, caption suffix and tooltip are all derived
        /// from the same boolean so they cannot disagree. A null page is ignored.
        /// </summary>
        private void ApplyTabLicense(XtraTabPage tabPage, string optionName, bool alwaysEnabled = false)
        {
            if (tabPage == null)
            {
                return;
            }

            bool enabled = alwaysEnabled || HasLicensedOption(optionName);
            tabPage.PageEnabled = enabled;
            tabPage.Text = GetLicensedTabCaption(tabPage.Text, enabled);
            tabPage.Tooltip = enabled ? ("Licensed option: " + optionName) : ("License option missing: " + optionName);
        }

        /// <summary>
        /// A tab is licensed only by an option whose product name is Toolbox4ELO and whose name
        /// matches, both compared ignoring case, and whose value is not blank, "0", "false" or
        /// "disabled". For example Value "1" or "yes" enables the tab while "False" does not. With
        /// no license loaded, no options, or a blank option name the answer is false, except on a
        /// bypass host where it is always true.
        /// </summary>
        private bool HasLicensedOption(string optionName)
        {
            if (IsLicenseBypassHost())
            {
                return true;
            }

            if (loadedLicense?.Options == null || string.IsNullOrWhiteSpace(optionName))
            {
                return false;
            }

            // The null-conditional on x means a null entry in the options list fails the first
            // comparison and is skipped instead of throwing.
            return loadedLicense.Options.Any(x =>
                string.Equals(x?.ProductName, "Toolbox4ELO", StringComparison.OrdinalIgnoreCase) &&
                string.Equals(x.Name, optionName, StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(x.Value, "0", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(x.Value, "false", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(x.Value, "disabled", StringComparison.OrdinalIgnoreCase) &&
                !string.IsNullOrWhiteSpace(x.Value));
        }

        /// <summary>
        /// Strips any earlier " (unlicensed)" suffix before deciding, so calling this repeatedly
        /// never stacks suffixes: "ELOSync (unlicensed)" becomes "ELOSync" when enabled and stays
        /// "ELOSync (unlicensed)" when not.
        /// </summary>
        private string GetLicensedTabCaption(string baseCaption, bool enabled)
        {
            var normalized = (baseCaption ?? string.Empty).Replace(" (unlicensed)", string.Empty).Trim();
            return enabled ? normalized : normalized + " (unlicensed)";
        }

        /// <summary>
        /// Tries each password candidate in turn and returns on the first one that both loads and
        /// verifies the license; a load or verify failure is recorded and the next candidate is
        /// tried. If all fail, the result carries one error line per tried candidate so the
        /// licensing alert can list them.
        /// </summary>
        private LicenseLoadResult LoadToolboxLicense()
        {
            var licenseFile = GetToolboxLicenseFile();
            // GetToolboxLicenseFile returns the first name as a fallback when none exists, so this
            // File.Exists check is what turns "no file" into the not-found result.
            if (string.IsNullOrWhiteSpace(licenseFile) || !File.Exists(licenseFile))
            {
                return new LicenseLoadResult
                {
                    Success = false,
                    Message = "License file not found. Expected one of: toolbox4elo.lic, toolbox4elo-license.lic, license.lic in the application directory."
                };
            }

            var attemptErrors = new List<string>();
            foreach (var passwordCandidate in GetLicensePasswordCandidates())
            {
                try
                {
                    var certificate = LicenseCertificate.Load(licenseFile, passwordCandidate);
                    certificate.Verify(true);
                    return new LicenseLoadResult
                    {
                        Success = true,
                        Certificate = certificate,
                        Message = "License loaded from " + licenseFile + " with password probe '" + passwordCandidate + "'."
                    };
                }
                catch (Exception ex)
                {
                    attemptErrors.Add(passwordCandidate + ": " + ex.Message);
                }
            }

            return new LicenseLoadResult
            {
                Success = false,
                Message = "Tried to open " + licenseFile + " with hostname/domain-derived passwords." + Environment.NewLine + string.Join(Environment.NewLine, attemptErrors)
            };
        }

        /// <summary>
        /// Looks for the license in the application base directory under three names, in priority
        /// order; if several exist the first one in this list wins.
        /// </summary>
        private string GetToolboxLicenseFile()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var candidates = new[]
            {
                Path.Combine(baseDirectory, "toolbox4elo.lic"),
                Path.Combine(baseDirectory, "toolbox4elo-license.lic"),
                Path.Combine(baseDirectory, "license.lic")
            };

            return candidates.FirstOrDefault(File.Exists) ?? candidates[0];
        }

        /// <summary>
        /// Builds the ordered list of passwords to try from the machine name, the user domain name,
        /// the user name and the DNS domain, alone and in combinations. The local Add skips blank
        /// values and any value already present ignoring case, so for example a machine name equal
        /// to the domain name is tried only once, and earlier entries keep their position.
        /// </summary>
        private IEnumerable<string> GetLicensePasswordCandidates()
        {
            var candidates = new List<string>();

            void Add(string value)
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                if (candidates.Any(x => string.Equals(x, value, StringComparison.OrdinalIgnoreCase)))
                {
                    return;
                }

                candidates.Add(value);
            }

            Add(Environment.MachineName);
            Add(Environment.UserDomainName);
            Add(Environment.UserName + Environment.MachineName);
            Add(Environment.UserName + Environment.UserDomainName);
            Add(Environment.UserName + "@" + Environment.MachineName);
            Add(Environment.UserName + "@" + Environment.UserDomainName);

            // The network domain lookup can fail; its errors are swallowed so the
            // environment-based candidates added above are still returned.
            try
            {
                var domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                Add(domainName);
                // The domain-based combinations are only added when a DNS domain exists; without
                // one, concatenations like user plus empty domain would just repeat earlier
                // candidates.
                if (!string.IsNullOrWhiteSpace(domainName))
                {
                    Add(Environment.MachineName + "." + domainName);
                    // Adds the first label of the DNS domain on its own, for example "abc" from
                    // "abc.def".
                    Add(domainName.Split('.').FirstOrDefault());
                    Add(Environment.UserName + domainName);
                    Add(Environment.UserName + "." + domainName);
                    Add(Environment.UserName + "@" + domainName);
                }
            }
            catch
            {
            }

            return candidates;
        }

        /// <summary>
        /// Creates a toolbar button that opens the given popup menu when clicked, because
        /// ActAsDropDown makes the whole button act as the arrow. Passing the manager to the
        /// constructor ties the item to that manager before it is added to the bar.
        /// </summary>
        private void AddDropDownButton(Bar barMain, BarManager barManager, string caption, string name, PopupMenu menu, string svgResourceName)
        {
            var button = new BarButtonItem(barManager, caption)
            {
                Name = name,
                ButtonStyle = BarButtonStyle.DropDown,
                ActAsDropDown = true,
                DropDownControl = menu
            };

            ApplyBarSvg(button, svgResourceName);

            barMain.AddItem(button);
        }

        /// <summary>
        /// Sets an SVG icon on a bar item; a null item, a blank resource name or a resource that
        /// cannot be loaded leaves the item's image unchanged.
        /// </summary>
        private void ApplyBarSvg(BarItem barItem, string resourceName)
        {
            if (barItem == null || string.IsNullOrWhiteSpace(resourceName))
            {
                return;
            }

            var svgImage = LoadEmbeddedSvg(resourceName);
            if (svgImage != null)
            {
                barItem.ImageOptions.SvgImage = svgImage;
            }
        }

        /// <summary>
        /// Reads an SVG from this assembly's manifest resources, where names take the form default
        /// namespace, folder and file joined by dots, as in the names used in BuildUi. Returns null
        /// both when no such resource exists and when the stream cannot be parsed as SVG.
        /// </summary>
        private SvgImage LoadEmbeddedSvg(string resourceName)
        {
            try
            {
                var assembly = typeof(FormMain).Assembly;

                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                    {
                        return null;
                    }

                    return SvgImage.FromStream(stream);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Checks whether the text is a usable ELO URL and, through ref, rewrites it into the URL
        /// to request. A URL ending in "/ix" loses those three characters and gets either the
        /// bypsauth path or "/ixlogin?streamversion=8", chosen by the chkUseBypsAuth check box; so
        /// ".../ix-Arc/ix" becomes ".../ix-Arc/ixlogin?streamversion=8". A URL containing "/web-"
        /// gets a trailing slash if missing and then the SSO startup page. Anything else, including
        /// null, returns false and leaves url as it was.
        /// </summary>
        private bool isUrlOk(ref string url)
        {
            bool retVal = false;
            bool useBypsAuth = this.chkUseBypsAuth.Checked;


            if (url != null && url.EndsWith("/ix"))
            {

                url = url.Substring(0, url.Length - 3);
                if (useBypsAuth)
                {
                    url = url + @"/bypsauth/auth?streamversion=9.00.000.000&responseformat=byps-json&language=en&country=&callid=JSON-2&timezone=undefined&clientcomputer=";
                }
                else
                {
                    url = url + "/ixlogin?streamversion=8";
                }

                retVal = true;

            }
            else if (url != null && url.Contains("/web-"))
            {
                if (!url.EndsWith("/"))
                {
                    url = url + "/";
                }
                url = url + "pages/startup.jsp?useSSO=true";
                retVal = true;

            }

            return retVal;
        }




        /// <summary>
        /// Sends a GET to the rewritten URL with the current Windows user's credentials and shows
        /// the body on success. On an HTTP error it reads whatever body the server returned and
        /// shows it with a status line, so the user sees both a hint and the raw server reply.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            string url = this.txtIndexServerURL.Text;

            if (isUrlOk(ref url))
            {

                using (var client = new WebClient())
                {
                    client.UseDefaultCredentials = true;
                    try
                    {
                        string reply = client.DownloadString(url);
                        DevExpress.XtraEditors.XtraMessageBox.Show("SSO-OK: " + reply, "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (WebException error)
                    {
                        // Response is null when the request never got an HTTP answer, for example
                        // when the host cannot be reached; the status then reports "n/a" and no
                        // body is read.
                        var response = error.Response as HttpWebResponse;
                        string status = "Unknown result code " + ((response != null) ? response.StatusCode.ToString() : "n/a");

                        string reply = string.Empty;

                        // Failures while reading the error body are ignored so the status dialog
                        // is still shown, just without a response text.
                        try
                        {
                            // The error body is read in 32 KB chunks until Read returns zero, each
                            // chunk decoded with the system default encoding and appended.
                            byte[] buffer = new byte[32768];
                            using (var stream = (response != null) ? response.GetResponseStream() : null)
                            {
                                if (stream != null)
                                {
                                    while (true)
                                    {
                                        int read = stream.Read(buffer, 0, buffer.Length);
                                        if (read <= 0)
                                        {
                                            break;
                                        }

                                        reply += Encoding.Default.GetString(buffer, 0, read);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }

                        // Only 500, 401 and 403 get a specific hint; any other code keeps the
                        // generic "Unknown result code" text with the code name.
                        if (response != null)
                        {
                            if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                            {
                                status = "Server-Error 500 --> You are likely using admin account (Your user name --> " + Environment.UserName + ")";
                            }
                            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            {
                                status = "Unauthorized 401 --> SSO seems to be not configured correctly (adjust config.xml), also possible: you are not in the target domain";
                            }
                            else if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                            {
                                status = "Forbidden 403 --> Auto-User creation not enabled. No ELO user present.";
                            }
                        }

                        if (!string.IsNullOrEmpty(reply))
                        {
                            status = status + "\r\n\r\nResponse:\r\n" + reply;
                        }

                        DevExpress.XtraEditors.XtraMessageBox.Show(status, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                }
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("No IndexServer URL provided or not ending with /ix or containing /web-", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }


        }

        /// <summary>
        /// Enables both test buttons only while the text forms a URL that isUrlOk accepts; the
        /// check runs on a local copy, so the rewriting never shows up in the text box.
        /// </summary>
        private void txtIndexServerURL_EditValueChanged(object sender, EventArgs e)
        {
            string url = this.txtIndexServerURL.Text;

            if (isUrlOk(ref url))
            {
                this.simpleButton1.Enabled = true;
                this.cmdTestIXConnection.Enabled = true;
            }
            else
            {
                this.simpleButton1.Enabled = false;
                this.cmdTestIXConnection.Enabled = false;
            }
            // For any non-empty text, shows the security zone the URL falls in and raises the
            // warning label unless that zone is Intranet; empty text leaves the zone field and
            // warning as they were.
            if (!string.IsNullOrEmpty(this.txtIndexServerURL.Text))
            {
                Zone zone = Zone.CreateFromUrl(this.txtIndexServerURL.Text);
                this.txtZone.Text = zone.SecurityZone.ToString();
                this.lblZoneWarning.Visible = this.txtZone.Text != "Intranet";
            }
        }

        /// <summary>
        /// Choosing a Java client profile copies its IndexServer URL into the URL box; a value that
        /// is not a profile changes nothing.
        /// </summary>
        private void cmbJavaClientProfile_EditValueChanged(object sender, EventArgs e)
        {
            if (this.cmbJavaClientProfile.EditValue is JavaClientProfile profile)
            {
                this.txtIndexServerURL.Text = profile.IndexServerURL;
            }
        }

        /// <summary>
        /// The WebClient button is usable only while the selected item is an actual profile.
        /// </summary>
        private void cmbJavaClientProfile_SelectedValueChanged(object sender, EventArgs e)
        {

            this.btnWebClient.Enabled = this.cmbJavaClientProfile.SelectedItem is JavaClientProfile;
        }

        /// <summary>
        /// Starts the WebClient for the selected profile; with nothing selected the
        /// null-conditional call does nothing.
        /// </summary>
        private void btnWebClient_Click(object sender, EventArgs e)
        {
            var profile = this.cmbJavaClientProfile.SelectedItem as JavaClientProfile;
            profile?.StartWebClient(null, null, true);
        }
    }
}
