/*
 * These are the main form's handlers for testing an Index Server login, building a JavaClient
 * ribbon script snippet, and opening a tab's local log file. The toolbar and button clicks are
 * forwarded to other methods of the form. The ribbon path runs from cmdAddJavaButton_Click through
 * SuggestJavaClientIds, which fills any blank ID boxes. It then calls ToScriptKey to build the
 * script constants and EscapeScriptString to quote the titles. The result goes into
 * memoGeneratedScript and, when the clipboard allows it, onto the clipboard. The three ID text
 * boxes act as shared state: they are filled only while blank, so IDs the user types are kept.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using JalteTia.IndexServer;
using Belveza.Forms;
using Belveza.Management.ELO;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.ServiceProcess;
using Newtonsoft.Json;
using Microsoft.CSharp.RuntimeBinder;

namespace Toolbox4ELO
{
    public partial class FormMain : XtraForm
    {
        /// <summary>
        /// Shows a login dialog and, only on OK, builds a connection factory from the Index Server
        /// URL box and connects. The outcome is reported in an info box or an alert box.
        /// </summary>
        private void cmdTestIXConnection_Click(object sender, EventArgs e)
        {
            using (LoginDialog ld = new LoginDialog())
            {
                if (ld.ShowDialog() == DialogResult.OK)
                {
                    IXConnFactoryEx cf = null;
                    try
                    {
                        cf = new IXConnFactoryEx(txtIndexServerURL.Text, "Toolbox4ELO", "1.0");

                        // A null or empty user name selects single sign-on under the machine name.
                        // The flag repeats the same test as the branch below, so the message
                        // reports which path was taken.
                        bool ssoUsed = String.IsNullOrEmpty(ld.UserName);
                        IXConnection c = String.IsNullOrEmpty(ld.UserName)
                            ? cf.CreateSso(Environment.MachineName)
                            : cf.Create(ld.UserName, ld.Password, Environment.MachineName, null);

                        // The server version is fetched over the new connection. Any failure along
                        // the way (factory, login or the version call) lands in the catch, which
                        // shows the message plus the full exception text.
                        DialogTools.ShowInfoBox($"Connection ok (SSO-Used: {ssoUsed}) --> IX-version " + c.Ix.getServerInfo().version);
                    }
                    catch (Exception ex) { DialogTools.ShowAlertBox("Error on connect: " + ex.Message + "\r\n\r\n" + ex); }
                    finally
                    {
                        // cf stays null if the factory constructor threw, so the null-conditional
                        // call skips Done in that case. Otherwise the factory is released on both
                        // success and failure.
                        cf?.Done();
                    }
                }
            }
        }

        /// <summary>
        /// Re-suggests IDs when the definition changes. Because suggestions only fill blank boxes,
        /// changing the position hint does not overwrite a tab ID that is already there.
        /// </summary>
        private void JavaClientDefinitionChanged(object sender, EventArgs e)
        {
            SuggestJavaClientIds();
        }

        private void SuggestJavaClientIds()
        {
            // For example, position hint index 2 gives 31, which becomes the tab ID only if
            // txtTabId is blank.
            int rangeStart = GetSelectedRangeStart();

            if (string.IsNullOrWhiteSpace(txtTabId.Text))
            {
                txtTabId.Text = rangeStart.ToString();
            }

            if (string.IsNullOrWhiteSpace(txtBandId.Text))
            {
                // The band and button defaults are fixed and do not depend on the position hint.
                txtBandId.Text = "30";
            }

            if (string.IsNullOrWhiteSpace(txtButtonId.Text))
            {
                txtButtonId.Text = "20";
            }
        }

        /// <summary>
        /// Maps the position combo's selected index to the first tab ID of its range. Index 0, -1
        /// (nothing selected) and any unmapped index all fall through to 11.
        /// </summary>
        private int GetSelectedRangeStart()
        {
            switch (cmbTabPositionHint.SelectedIndex)
            {
                case 1: return 21; // Center
                case 2: return 31; // Right
                case 3: return 41; // Status
                case 4: return 51; // Context
                default: return 11; // Left
            }
        }

        /// <summary>
        /// Turns a title into an upper-case key that keeps only A–Z and 0–9, joined by single
        /// underscores. For example, "My Tab-1" becomes "MY_TAB_1". Letters outside A–Z, such as
        /// umlauts, count as separators.
        /// </summary>
        private string ToScriptKey(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return "NEW_ENTRY";
            }

            // Each run of disallowed characters collapses into one underscore. The next line trims
            // underscores at the ends, so "!Tab!" becomes "_TAB_" and then "TAB".
            string normalized = Regex.Replace(value.Trim().ToUpperInvariant(), "[^A-Z0-9]+", "_");
            normalized = Regex.Replace(normalized, "_{2,}", "_").Trim('_');

            // Input made only of symbols, such as "---", shrinks to "_" and then to an empty
            // string, so it falls back to NEW_ENTRY just like blank input.
            return string.IsNullOrWhiteSpace(normalized) ? "NEW_ENTRY" : normalized;
        }

        /// <summary>
        /// Prepares text for a single-quoted script literal; null becomes empty. Backslashes are
        /// doubled before quotes are escaped, so the backslash added for a quote is not doubled
        /// again: it's becomes it\'s.
        /// </summary>
        private string EscapeScriptString(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Walks up the Parent chain, starting with the control itself, and returns the first
        /// XtraTabPage it finds. It returns null if the chain ends without one.
        /// </summary>
        private XtraTabPage FindParentTabPage(Control ctrl)
        {
            while (ctrl != null)
            {
                if (ctrl is XtraTabPage) return ctrl as XtraTabPage;
                ctrl = ctrl.Parent;
            }
            return null;
        }


        /// <summary>
        /// Opens the local log recorded in the Tag of the tab page that contains the clicked
        /// control. The file is opened through the shell, so it uses the program associated with
        /// that file type.
        /// </summary>
        private void BtnOpenLocalClientLog_Click(object sender, EventArgs e)
        {
            try
            {
                var ctl = sender as Control;
                XtraTabPage page = FindParentTabPage(ctl);
                if (page?.Tag == null)
                {
                    DialogTools.ShowAlertBox("Could not determine Logs tab.", "Error");
                    return;
                }

                // The Tag is read dynamically. A Tag without a LocalPath member throws a runtime
                // binder exception, which the catch below reports.
                dynamic tag = page.Tag;
                // The as-cast turns a non-string LocalPath into null, which then takes the
                // not-found branch.
                string localPath = tag.LocalPath as string;

                if (string.IsNullOrWhiteSpace(localPath) || !System.IO.File.Exists(localPath))
                {
                    DialogTools.ShowAlertBox("Local log not found: " + localPath, "Not found");
                    return;
                }

                var psi = new System.Diagnostics.ProcessStartInfo(localPath) { UseShellExecute = true };
                System.Diagnostics.Process.Start(psi);
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Error opening local log: " + ex.Message);
            }
        }

        

        /// <summary>
        /// Reads the whole file and returns the latest timestamp that matches any of three
        /// patterns. It returns false when nothing parses or when reading throws.
        /// </summary>
        private bool TryParseTimestampFromFile(string filePath, out DateTime result)
        {
            // MinValue serves as both the out value on failure and the "nothing found yet" marker
            // for the comparisons below.
            result = DateTime.MinValue;
            try
            {
                string content = System.IO.File.ReadAllText(filePath);
                var formats = new[] {
                    new { Regex = new Regex(@"\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}"), Format = "yyyy-MM-dd HH:mm:ss" },
                    new { Regex = new Regex(@"\d{2}\.\d{2}\.\d{4} \d{2}:\d{2}:\d{2}"), Format = "dd.MM.yyyy HH:mm:ss" },
                    new { Regex = new Regex(@"\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}"), Format = "yyyy-MM-ddTHH:mm:ss" } };

                DateTime latest = DateTime.MinValue;
                foreach (var f in formats)
                {
                    var mc = f.Regex.Matches(content);
                    foreach (Match m in mc)
                    {
                        DateTime dt;
                        // The regexes check only the digit layout, so a match such as month 13
                        // fails the exact parse. It is then retried with a current-culture
                        // TryParse, which can accept or reject it.
                        if (DateTime.TryParseExact(m.Value, f.Format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt))
                        {
                            if (dt > latest) latest = dt;
                        }
                        else if (DateTime.TryParse(m.Value, out dt))
                        {
                            if (dt > latest) latest = dt;
                        }
                    }
                }

                // A file whose only timestamp equals MinValue is treated as having none, because
                // it never exceeds the starting value.
                if (latest != DateTime.MinValue)
                {
                    result = latest;
                    return true;
                }
            }
            catch
            {
                // ignore parse errors
            }

            return false;
        }

        /// <summary>
        /// Builds the ribbon snippet only when all three titles are given. Blank IDs are filled
        /// first, so the script never contains an empty ID.
        /// </summary>
        private void cmdAddJavaButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtTabTitle.Text)
                || string.IsNullOrWhiteSpace(txtBandTitle.Text)
                || string.IsNullOrWhiteSpace(txtButtonTitle.Text))
            {
                DialogTools.ShowAlertBox("Please provide Tab-Titel, Band-Titel and Button-Titel.", "Missing data");
                return;
            }

            SuggestJavaClientIds();

            // The IDs are only trimmed, not checked to be numbers, and go into the script
            // unchanged.
            string tabId = txtTabId.Text.Trim();
            string bandId = txtBandId.Text.Trim();
            string buttonId = txtButtonId.Text.Trim();

            // With tab "My Tab" and ID 11, band "Tools" and ID 30, and button ID 20, this yields
            // TAB_MY_TAB_11, GRP_11_TOOLS_30 and BTN_11_30_20.
            string tabConstant = "TAB_" + ToScriptKey(txtTabTitle.Text) + "_" + tabId;
            string groupConstant = "GRP_" + tabId + "_" + ToScriptKey(txtBandTitle.Text) + "_" + bandId;
            string buttonConstant = "BTN_" + tabId + "_" + bandId + "_" + buttonId;

            // Tab and button IDs are written as bare numbers, while the band ID is quoted. The
            // titles are escaped; the constants need no escaping because ToScriptKey leaves only
            // letters, digits and underscores.
            string[] lines = new string[]
            {
                "// JavaClient scripting base folder: " + PELRIRIOGlobals.JavaClientScriptingBaseFolderId,
                "var tab = ribbon.addTab(" + tabId + ", null, '" + tabConstant + "');",
                "tab.setTitle('" + EscapeScriptString(txtTabTitle.Text.Trim()) + "');",
                string.Empty,
                "// Neues BAND erzeugen",
                "var group = ribbon.addBand(tab.id, '" + bandId + "', '" + groupConstant + "');",
                "group.setTitle('" + EscapeScriptString(txtBandTitle.Text.Trim()) + "');",
                string.Empty,
                "var " + buttonConstant + " = ribbon.addButton(tab.id, group.id, '" + buttonConstant + "');",
                buttonConstant + ".setTitle('" + EscapeScriptString(txtButtonTitle.Text.Trim()) + "');",
                buttonConstant + ".setIconName('ScriptButton475');",
                buttonConstant + ".setOrdinal(" + buttonId + ");",
                string.Empty,
                buttonConstant + ".setCallback(function () {",
                "    workspace.showInfoBox('not implemented yet');",
                "}, this);"
            };

            // The lines are joined with the platform newline. SelectAll highlights the snippet so
            // it can be copied by hand.
            memoGeneratedScript.Text = string.Join(Environment.NewLine, lines);
            memoGeneratedScript.SelectAll();

            try
            {
                // Setting clipboard text can throw when another process holds the clipboard.
                // Catching it keeps the snippet in the memo box.
                System.Windows.Forms.Clipboard.SetText(memoGeneratedScript.Text);
            }
            catch
            {
                // Clipboard is optional here.
            }

            DialogTools.ShowInfoBox("JavaClient ribbon snippet created and copied to clipboard.");
        }


        private void cmdGetButtons_Click(object sender, EventArgs e)
        {
            DialogTools.ShowInfoBox("Get Buttons --> not implemented yet.");
        }

        private void BtnReloadAuth_Click(object sender, EventArgs e)
        {
            LoadAuthProfilesFromEnvironment();
        }

        private void BtnSaveAuthConfig_Click(object sender, EventArgs e)
        {
            SaveAuthProfiles();
        }

        // Bar-button clicks (delegate to existing logic)
        private void BtnTestSsoBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Bar items reuse the button handlers, passing the bar item as sender and empty event
            // args. The shown targets use neither argument.
            simpleButton1_Click(sender, System.EventArgs.Empty);
        }
        private void BtnTestIxConnectionBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            cmdTestIXConnection_Click(sender, System.EventArgs.Empty);
        }
        private void BtnWebClientBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            btnWebClient_Click(sender, System.EventArgs.Empty);
        }
        private void BtnAddJavaButtonBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            cmdAddJavaButton_Click(sender, System.EventArgs.Empty);
        }
        private void BtnGetJavaButtonsBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            cmdGetButtons_Click(sender, System.EventArgs.Empty);
        }
        private void BtnSaveAuthConfigBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveAuthProfiles();
        }
        /// <summary>
        /// Bar items and their matching buttons call the same save routines, so both entry points
        /// behave the same.
        /// </summary>
        private void BtnSaveSyncConfigBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveEloSyncConfiguration();
        }
        private void BtnSaveMailConfigBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveMailServerConfiguration();
        }
        private void BtnSaveCaConfigBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveCertificateAuthorityConfiguration();
        }
        private void BtnSaveXcConfigBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveEloXcConfiguration(true);
        }
        /// <summary>
        /// The await resumes on the UI context because ConfigureAwait is not used. As with any
        /// async void method, an exception escapes to that context instead of to a caller.
        /// </summary>
        private async void BtnRegisterXcCertificateBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            await RegisterEloXcCertificateAsync();
        }
        private void BtnSaveProxyConfigBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveProxyConfiguration();
        }
        private void BtnTestSyncDatabaseBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            TestEloSyncDatabaseConnection();
        }
        private void BtnImportRootCaBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ImportRootCaToSelectedJvm();
        }
        private void BtnImportFromServerBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ImportCertificateFromServer();
        }
        private void BtnKeystoreExplorerBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            OpenKeystoreExplorer();
        }
        private void BtnAboutBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Belveza.Forms.AboutDialog.ShowAbout();
        }

        // Documentation toggle (bar check item)
        private void BtnDocumentationBar_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Any sender that is not a BarCheckItem is ignored. Otherwise its checked state is
            // stored in the form field and then applied.
            var item = sender as DevExpress.XtraBars.BarCheckItem;
            if (item != null)
            {
                documentationEnabled = item.Checked;
                SetDocumentationVisible(documentationEnabled);
            }
        }

        private void BtnReloadSync_Click(object sender, EventArgs e)
        {
            LoadEloSyncConfiguration();
        }

        private void BtnSaveSync_Click(object sender, EventArgs e)
        {
            SaveEloSyncConfiguration();
        }

        private void BtnInstallSync_Click(object sender, EventArgs e)
        {
            InstallOrUpdateEloSync();
        }

        private void BtnSaveCaConfig_Click(object sender, EventArgs e)
        {
            SaveCertificateAuthorityConfiguration();
        }

        private void BtnSaveXc_Click(object sender, EventArgs e)
        {
            SaveEloXcConfiguration(true);
        }

        private async void BtnRegisterXcCertificate_Click(object sender, EventArgs e)
        {
            await RegisterEloXcCertificateAsync();
        }

        private void BtnSaveProxy_Click(object sender, EventArgs e)
        {
            SaveProxyConfiguration();
        }

        private async void BtnDownloadApache_Click(object sender, EventArgs e)
        {

            // The direct cast requires the sender to be a SimpleButton. It runs before the try, so
            // a different sender throws without reaching the finally.
            var btn = (SimpleButton)sender;
            try
            {
                // Disabling the button before awaiting stops a second click from starting a
                // parallel download while the first is still running.
                btn.Enabled = false;
                // ConfigureAwait(false) lets the code after the await run on a pool thread. That
                // is why the finally re-enables the button through Invoke on the UI thread.
                await DownloadCurrentApachePackage().ConfigureAwait(false);
            }
            finally { btn.Invoke(new MethodInvoker(() => btn.Enabled = true)); }
        }

        private void BtnInstallApache_Click(object sender, EventArgs e)
        {
            InstallOrUpdateApache();
        }

        private void BtnConfigureProxy_Click(object sender, EventArgs e)
        {
            ConfigureApacheProxy();
        }

        /// <summary>
        /// Fills the repository list from the loaded auth profiles. Reloading the profiles first,
        /// with the reload button, makes the list reflect the current environment.
        /// </summary>
        private void BtnFillRepos_Click(object sender, EventArgs e)
        {
            FillRepositoriesFromAuthProfiles();
        }
    }
}
