/*
 * Builds the Proxy, SSO and Summary tab pages of the main form in code and refreshes the summary
 * data. Each Build method nests TableLayoutPanels inside the given page and stores the editors it
 * creates in form fields that the rest of the class shares. Button clicks are wired to handlers
 * defined elsewhere in the class. The summary grids are bound to the summaryComponents and
 * summaryDrives collections. RefreshSummaryAsync gathers fresh data on a worker thread through
 * CollectSummaryData, then refills those same collections on the UI thread. It null-checks the
 * summary label and memo, so it also tolerates being called before BuildSummaryTab has run.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using System.Diagnostics.Eventing.Reader;

namespace Toolbox4ELO
{
    public partial class FormMain : DevExpress.XtraEditors.XtraForm
    {

        /// <summary>
        /// Fills the page with three stacked rows: an auto-sized settings grid, a fixed 190 px
        /// application checklist, and a status memo that takes the remaining height. Every editor
        /// is assigned to a form field, so other code reaches these controls only after this method
        /// has run.
        /// </summary>
        private void BuildProxyTab(XtraTabPage tabPage)
        {
            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 3,
                Padding = new Padding(12),
                AutoSize = true,
                AutoScroll = true
            };
            // Row 0 grows with the settings grid. Row 1 stays at 190 px. Row 2 takes 100 percent
            // of whatever height is left.
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 190));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tabPage.Controls.Add(root);

            var settingsGrid = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 4,
                RowCount = 7,
                Padding = new Padding(8),
                AutoSize = true
            };
            settingsGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            settingsGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            settingsGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            settingsGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            // Row 1 holds the button bar and gets 42 px, while the other six rows get 30 px each.
            // That gives 6 × 30 + 42 = 222 px before padding.
            for (int row = 0; row < 7; row++)
            {
                settingsGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, row == 1 ? 42 : 30));
            }

            txtProxyRepositoryPath = new TextEdit { Dock = DockStyle.Fill };
            txtProxyInstallDirectory = new TextEdit { Dock = DockStyle.Fill };
            txtProxyServiceName = new TextEdit { Dock = DockStyle.Fill };
            txtProxyInstalledVersion = new TextEdit { Dock = DockStyle.Fill };
            // Installed version, latest version and package path are read-only, so the user cannot
            // type into them here.
            txtProxyInstalledVersion.Properties.ReadOnly = true;
            txtProxyLatestVersion = new TextEdit { Dock = DockStyle.Fill };
            txtProxyLatestVersion.Properties.ReadOnly = true;
            txtProxyPackagePath = new TextEdit { Dock = DockStyle.Fill };
            txtProxyPackagePath.Properties.ReadOnly = true;
            txtProxyHostName = new TextEdit { Dock = DockStyle.Fill };
            cmbProxyProtocol = new ComboBoxEdit
            {
                Dock = DockStyle.Fill
            };
            // DisableTextEditor limits the protocol to the two listed entries. No item is selected
            // at this point.
            cmbProxyProtocol.Properties.Items.AddRange(new object[] { "https", "http" });
            cmbProxyProtocol.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;

            var saveProxy = new SimpleButton { Text = "Save proxy config", Width = 130 };
            saveProxy.Click += BtnSaveProxy_Click;

            var downloadApache = new SimpleButton { Text = "Download current Apache 2", Width = 185 };
            downloadApache.Click += BtnDownloadApache_Click;

            var installApache = new SimpleButton { Text = "Apache 2 install", Width = 130 };
            installApache.Click += BtnInstallApache_Click;

            var configureProxy = new SimpleButton { Text = "Configure proxy", Width = 140 };
            configureProxy.Click += BtnConfigureProxy_Click;

            // WrapContents is false and AutoScroll is true, so the four buttons stay on one line
            // and scroll sideways when the tab is narrower than their combined width. Their set
            // widths are 130 + 185 + 130 + 140 = 585 px plus margins.
            var toolbarFlow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoSize = true,
                WrapContents = false,
                FlowDirection = FlowDirection.LeftToRight,
                Margin = new Padding(0),
                AutoScroll = true
            };
            toolbarFlow.Controls.Add(saveProxy);
            toolbarFlow.Controls.Add(downloadApache);
            toolbarFlow.Controls.Add(installApache);
            toolbarFlow.Controls.Add(configureProxy);

            var note = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.Vertical,
                Text = "Downloads the current Apache HTTP Server 2.4 Windows package into the repository and installs or updates service Apache24."
            };

            // Columns 0 and 2 hold 150 px labels, and columns 1 and 3 split the rest evenly. A
            // span of 3 stretches an editor from column 1 to the right edge, and a span of 4
            // covers the full width.
            settingsGrid.Controls.Add(new LabelControl { Text = "Download repository", Dock = DockStyle.Fill }, 0, 0);
            settingsGrid.Controls.Add(txtProxyRepositoryPath, 1, 0);
            settingsGrid.SetColumnSpan(txtProxyRepositoryPath, 3);
            settingsGrid.Controls.Add(toolbarFlow, 0, 1);
            settingsGrid.SetColumnSpan(toolbarFlow, 4);
            settingsGrid.Controls.Add(new LabelControl { Text = "Install directory", Dock = DockStyle.Fill }, 0, 2);
            settingsGrid.Controls.Add(txtProxyInstallDirectory, 1, 2);
            settingsGrid.Controls.Add(new LabelControl { Text = "Service name", Dock = DockStyle.Fill }, 2, 2);
            settingsGrid.Controls.Add(txtProxyServiceName, 3, 2);
            settingsGrid.Controls.Add(new LabelControl { Text = "Installed version", Dock = DockStyle.Fill }, 0, 3);
            settingsGrid.Controls.Add(txtProxyInstalledVersion, 1, 3);
            settingsGrid.Controls.Add(new LabelControl { Text = "Latest version", Dock = DockStyle.Fill }, 2, 3);
            settingsGrid.Controls.Add(txtProxyLatestVersion, 3, 3);
            settingsGrid.Controls.Add(new LabelControl { Text = "Downloaded package", Dock = DockStyle.Fill }, 0, 4);
            settingsGrid.Controls.Add(txtProxyPackagePath, 1, 4);
            settingsGrid.SetColumnSpan(txtProxyPackagePath, 3);
            settingsGrid.Controls.Add(new LabelControl { Text = "Proxy host", Dock = DockStyle.Fill }, 0, 5);
            settingsGrid.Controls.Add(txtProxyHostName, 1, 5);
            settingsGrid.Controls.Add(new LabelControl { Text = "Proxy protocol", Dock = DockStyle.Fill }, 2, 5);
            settingsGrid.Controls.Add(cmbProxyProtocol, 3, 5);
            settingsGrid.Controls.Add(note, 0, 6);
            settingsGrid.SetColumnSpan(note, 4);

            var applicationsGroup = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Padding = new Padding(8)
            };
            applicationsGroup.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            applicationsGroup.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            var appsHint = new LabelControl
            {
                Text = "Detected ELO applications from Tomcats. Checked applications are written to Apache reverse proxy config and their Tomcat connectors are updated.",
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.Vertical
            };
            // The checklist starts empty because no items are added in this method.
            listProxyApplications = new CheckedListBoxControl
            {
                Dock = DockStyle.Fill
            };
            applicationsGroup.Controls.Add(appsHint, 0, 0);
            applicationsGroup.Controls.Add(listProxyApplications, 0, 1);

            memoProxyStatus = new MemoEdit
            {
                Dock = DockStyle.Fill
            };
            memoProxyStatus.Properties.ReadOnly = true;
            memoProxyStatus.Properties.WordWrap = true;

            root.Controls.Add(settingsGrid, 0, 0);
            root.Controls.Add(applicationsGroup, 0, 1);
            root.Controls.Add(memoProxyStatus, 0, 2);
        }

        /// <summary>
        /// Splits the page into a flexible form grid above a 120 px read-only info memo. The form
        /// grid uses a 130 px label column, a flexible editor column and a 160 px column, and the
        /// editors span the last two.
        /// </summary>
        private void BuildSsoTab(DevExpress.XtraTab.XtraTabPage tabPage)
        {
            var root = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2, Padding = new Padding(12) };
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 120));
            tabPage.Controls.Add(root);

            var formGrid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 9, Padding = new Padding(18) };
            formGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            formGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            formGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
            formGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            formGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            formGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            formGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            formGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            formGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            formGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            formGrid.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            formGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
            root.Controls.Add(formGrid, 0, 0);

            var lbl1 = new LabelControl { Text = "IndexServer-URL", AutoSizeMode = LabelAutoSizeMode.None, Dock = DockStyle.Fill };
            txtIndexServerURL = new TextEdit { Dock = DockStyle.Fill };
            // The URL field's change handler is attached here, while the editor is created, so it
            // also fires for values that code sets later.
            txtIndexServerURL.EditValueChanged += new EventHandler(txtIndexServerURL_EditValueChanged);
            var lbl2 = new LabelControl { Text = "JavaClient-Profile", AutoSizeMode = LabelAutoSizeMode.None, Dock = DockStyle.Fill };
            cmbJavaClientProfile = new ComboBoxEdit { Dock = DockStyle.Fill };
            // The profile combo box has two handlers on two different change events, so one
            // selection can run both.
            cmbJavaClientProfile.SelectedValueChanged += new System.EventHandler(this.cmbJavaClientProfile_SelectedValueChanged);
            cmbJavaClientProfile.EditValueChanged += new System.EventHandler(this.cmbJavaClientProfile_EditValueChanged);

            // EditValue true means Byps authentication is checked by default. Unchecking it falls
            // back to the legacy path described in the tooltip.
            chkUseBypsAuth = new CheckEdit { Dock = DockStyle.Fill, EditValue = true };
            chkUseBypsAuth.Properties.Caption = "Use Byps authentication (WebClient, modern JavaClient, IxClient)";
            chkUseBypsAuth.ToolTip = "If not enabled it uses the legacy streamversion=8 command on IX";

            // All three buttons start disabled, and nothing in this method enables them. They stay
            // off until other code sets Enabled.
            simpleButton1 = new SimpleButton { Text = "Test SSO Ix", Enabled = false, Dock = DockStyle.Left, Width = 140 };
            simpleButton1.Click += new EventHandler(simpleButton1_Click);
            btnWebClient = new SimpleButton { Text = "WebClient SSO", Enabled = false, Dock = DockStyle.Left, Width = 140 };
            btnWebClient.Click += new EventHandler(btnWebClient_Click);
            cmdTestIXConnection = new SimpleButton { Text = "Test IX Connection", Enabled = false, Dock = DockStyle.Left, Width = 160 };
            cmdTestIXConnection.Click += new EventHandler(cmdTestIXConnection_Click);

            var buttonFlow = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            buttonFlow.Controls.Add(simpleButton1);
            buttonFlow.Controls.Add(btnWebClient);
            buttonFlow.Controls.Add(cmdTestIXConnection);

            var lbl3 = new LabelControl { Text = "User-Name", AutoSizeMode = LabelAutoSizeMode.None, Dock = DockStyle.Fill };
            txtUserName = new TextEdit { Dock = DockStyle.Fill };
            // User name and zone are display-only fields.
            txtUserName.Properties.ReadOnly = true;

            var lbl4 = new LabelControl { Text = "Zone", AutoSizeMode = LabelAutoSizeMode.None, Dock = DockStyle.Fill };
            txtZone = new TextEdit { Dock = DockStyle.Fill };
            txtZone.Properties.ReadOnly = true;
            // The warning starts hidden, so it appears only when other code sets Visible.
            lblZoneWarning = new LabelControl
            {
                Text = "If not in Intranet zone, SSO will not work",
                Dock = DockStyle.Fill,
                Visible = false
            };
            var lblCopyright = new LabelControl { Text = "Copyright (c) Contoso Ltd. 2008-2025", Dock = DockStyle.Fill };

            formGrid.Controls.Add(lbl1, 0, 0);
            formGrid.Controls.Add(txtIndexServerURL, 1, 0);
            formGrid.SetColumnSpan(txtIndexServerURL, 2);
            formGrid.Controls.Add(lbl2, 0, 1);
            formGrid.Controls.Add(cmbJavaClientProfile, 1, 1);
            formGrid.SetColumnSpan(cmbJavaClientProfile, 2);
            // The checkbox and the button row go in column 1 with an empty column 0, so they line
            // up with the editors rather than the labels.
            formGrid.Controls.Add(chkUseBypsAuth, 1, 2);
            formGrid.SetColumnSpan(chkUseBypsAuth, 2);
            formGrid.Controls.Add(buttonFlow, 1, 3);
            formGrid.SetColumnSpan(buttonFlow, 2);
            formGrid.Controls.Add(lbl3, 0, 4);
            formGrid.Controls.Add(txtUserName, 1, 4);
            formGrid.SetColumnSpan(txtUserName, 2);
            formGrid.Controls.Add(lbl4, 0, 5);
            formGrid.Controls.Add(txtZone, 1, 5);
            formGrid.SetColumnSpan(txtZone, 2);
            formGrid.Controls.Add(lblZoneWarning, 1, 6);
            formGrid.SetColumnSpan(lblZoneWarning, 2);
            formGrid.Controls.Add(lblCopyright, 0, 8);
            formGrid.SetColumnSpan(lblCopyright, 3);

            var memoInfo = new MemoEdit { Dock = DockStyle.Fill };
            memoInfo.Properties.ReadOnly = true;
            memoInfo.Properties.WordWrap = true;
            // The info memo is static text and is not updated by anything in this method.
            memoInfo.Text = "Toolbox4ELO currently bundles the SSO/connection tester and a JavaClient ribbon helper.\r\n\r\nUse the SSO tab to validate IX or WebClient SSO behavior.\r\nUse the JavaClient tab to generate a ribbon button script snippet.";
            root.Controls.Add(memoInfo, 0, 1);
        }

        /// <summary>
        /// Stacks a 34 px toolbar, a 96 px system memo, and two grids that share the remaining
        /// height 65/35. Components take the larger share and drives the smaller.
        /// </summary>
        private void BuildSummaryTab(XtraTabPage tabPage)
        {
            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 4,
                Padding = new Padding(12)
            };
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 96));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 65));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 35));
            tabPage.Controls.Add(root);

            var toolbar = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight
            };

            var refreshSummaryButton = new SimpleButton
            {
                Text = "Refresh summary",
                Width = 140,
                Height = 26
            };
            // The async lambda acts as a fire-and-forget event handler. Exceptions inside
            // RefreshSummaryAsync are caught there and never reach this lambda.
            refreshSummaryButton.Click += async (sender, e) => await RefreshSummaryAsync();

            lblSummaryStatus = new LabelControl
            {
                AutoSizeMode = LabelAutoSizeMode.Vertical,
                Text = "Ready."
            };

            toolbar.Controls.Add(refreshSummaryButton);
            toolbar.Controls.Add(lblSummaryStatus);

            memoSummarySystem = new MemoEdit
            {
                Dock = DockStyle.Fill
            };
            memoSummarySystem.Properties.ReadOnly = true;

            // The grid binds to the summaryComponents field itself. RefreshSummaryAsync clears and
            // refills that same instance rather than replacing it, which keeps this binding valid.
            gridSummaryComponents = new DevExpress.XtraGrid.GridControl
            {
                Dock = DockStyle.Fill,
                DataSource = summaryComponents
            };
            // Creating the view with the grid, setting it as MainView and adding it to
            // ViewCollection makes it the view the grid renders.
            viewSummaryComponents = new DevExpress.XtraGrid.Views.Grid.GridView(gridSummaryComponents);
            gridSummaryComponents.MainView = viewSummaryComponents;
            gridSummaryComponents.ViewCollection.Add(viewSummaryComponents);
            viewSummaryComponents.OptionsBehavior.Editable = false;
            viewSummaryComponents.OptionsView.ShowGroupPanel = false;
            // Column field names come from nameof, so renaming a SummaryComponentRow property
            // breaks the build instead of silently leaving an empty column.
            viewSummaryComponents.Columns.AddVisible(nameof(SummaryComponentRow.Category), "Category");
            viewSummaryComponents.Columns.AddVisible(nameof(SummaryComponentRow.Name), "Name");
            viewSummaryComponents.Columns.AddVisible(nameof(SummaryComponentRow.Version), "Version");
            viewSummaryComponents.Columns.AddVisible(nameof(SummaryComponentRow.Location), "Location");
            viewSummaryComponents.Columns.AddVisible(nameof(SummaryComponentRow.Details), "Details");

            gridSummaryDrives = new DevExpress.XtraGrid.GridControl
            {
                Dock = DockStyle.Fill,
                DataSource = summaryDrives
            };
            viewSummaryDrives = new DevExpress.XtraGrid.Views.Grid.GridView(gridSummaryDrives);
            gridSummaryDrives.MainView = viewSummaryDrives;
            gridSummaryDrives.ViewCollection.Add(viewSummaryDrives);
            viewSummaryDrives.OptionsBehavior.Editable = false;
            viewSummaryDrives.OptionsView.ShowGroupPanel = false;
            viewSummaryDrives.Columns.AddVisible(nameof(SummaryDriveRow.DriveName), "Drive");
            viewSummaryDrives.Columns.AddVisible(nameof(SummaryDriveRow.Label), "Label");
            viewSummaryDrives.Columns.AddVisible(nameof(SummaryDriveRow.Format), "Format");
            // Size, free space and usage columns show the preformatted text properties of
            // SummaryDriveRow rather than raw numbers.
            viewSummaryDrives.Columns.AddVisible(nameof(SummaryDriveRow.TotalSizeText), "Total");
            viewSummaryDrives.Columns.AddVisible(nameof(SummaryDriveRow.FreeSpaceText), "Free");
            viewSummaryDrives.Columns.AddVisible(nameof(SummaryDriveRow.UsedPercentText), "Used %");

            root.Controls.Add(toolbar, 0, 0);
            root.Controls.Add(memoSummarySystem, 0, 1);
            root.Controls.Add(gridSummaryComponents, 0, 2);
            root.Controls.Add(gridSummaryDrives, 0, 3);
        }

        /// <summary>
        /// Runs CollectSummaryData on the thread pool. It then resumes on the UI thread, because
        /// the await has no ConfigureAwait(false), and the bound collections are only changed after
        /// that point. On failure the status label reports it and the memo shows the full exception
        /// text.
        /// </summary>
        private async Task RefreshSummaryAsync()
        {
            try
            {
                if (lblSummaryStatus != null)
                    lblSummaryStatus.Text = "Refreshing summary...";

                // If collection throws, control jumps to the catch before anything is cleared, so
                // the grids keep their previous rows.
                SummaryResult result = await Task.Run(() => CollectSummaryData());

                // Clearing and re-adding in place replaces the whole content on each refresh, and
                // the grids bound to these instances pick up the new rows.
                summaryComponents.Clear();
                foreach (SummaryComponentRow row in result.Components)
                    summaryComponents.Add(row);

                summaryDrives.Clear();
                foreach (SummaryDriveRow row in result.Drives)
                    summaryDrives.Add(row);

                if (memoSummarySystem != null)
                    memoSummarySystem.Text = result.SystemSummary;

                // The status line gives a local timestamp in yyyy-MM-dd HH:mm:ss form and the row
                // counts. For example, 12 components and 3 drives end the line with "Components:
                // 12, Drives: 3.".
                if (lblSummaryStatus != null)
                    lblSummaryStatus.Text = "Updated " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ". " +
                                            "Components: " + result.Components.Count + ", Drives: " + result.Drives.Count + ".";
            }
            catch (Exception ex)
            {
                if (lblSummaryStatus != null)
                    lblSummaryStatus.Text = "Summary refresh failed.";
                if (memoSummarySystem != null)
                    memoSummarySystem.Text = ex.ToString();
            }
        }

        /// <summary>
        /// Runs on a worker thread, so it builds plain row lists and text instead of touching
        /// controls. Drives feed the system summary. Tomcat targets contribute one row each plus
        /// their web-app rows. Each installation root adds extension and loose version-file rows.
        /// The combined list is then filtered, de-duplicated and sorted.
        /// </summary>
        private SummaryResult CollectSummaryData()
        {
            var components = new List<SummaryComponentRow>();
            // Drive rows are collected first because BuildSystemSummary takes them as input.
            var drives = GetDriveRows();
            var systemSummary = BuildSystemSummary(drives);

            var detectionNotes = new List<string>();
            var discoveredTargets = new List<EloTomcatTargetRow>();
            // A failed discovery is recorded as a note instead of aborting the summary, and
            // discoveredTargets stays the empty list. The same notes list is passed in, so
            // discovery can add its own notes too.
            try { discoveredTargets = DiscoverEloTomcatTargets(detectionNotes).ToList(); }
            catch (Exception ex) { detectionNotes.Add("ELO Tomcat discovery (WMI) failed: " + ex.Message); }
            foreach (var target in discoveredTargets)
            {
                // Name falls back to ServiceName when DisplayName is null, empty or whitespace.
                // The service name always appears in Details.
                components.Add(new SummaryComponentRow
                {
                    Category = "Tomcat",
                    Name = string.IsNullOrWhiteSpace(target.DisplayName) ? target.ServiceName : target.DisplayName,
                    Version = ResolveTomcatVersion(target.TomcatDirectory),
                    Location = target.TomcatDirectory,
                    Details = target.ServiceName
                });

                // Web-app rows are added right after their Tomcat row, so they come before any
                // root-based rows with the same key during de-duplication.
                foreach (var webApp in FindWebAppVersions(target.TomcatDirectory))
                    components.Add(webApp);
            }

            // Roots are de-duplicated case-insensitively, so "C:\ELO" and "c:\elo" are scanned
            // once. Paths that differ in other ways, such as a trailing backslash, are still
            // scanned separately.
            var roots = GetInstallationRoots().Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            foreach (var root in roots)
            {
                foreach (var component in FindKnownExtensionVersions(root))
                    components.Add(component);

                foreach (var component in FindLooseVersionFiles(root))
                    components.Add(component);
            }

            // Drops rows whose Name and Location are both blank. It then keeps the first row for
            // each case-insensitive Category|Name|Location key, where string.Join treats null
            // parts as empty. For example, ("Tomcat","ix","C:\a") and ("tomcat","IX","c:\A")
            // collapse to whichever was added first. Finally it sorts by category, then name.
            var orderedComponents = components
                .Where(x => !string.IsNullOrWhiteSpace(x.Location) || !string.IsNullOrWhiteSpace(x.Name))
                .GroupBy(x => string.Join("|", x.Category, x.Name, x.Location), StringComparer.OrdinalIgnoreCase)
                .Select(x => x.First())
                .OrderBy(x => x.Category, StringComparer.OrdinalIgnoreCase)
                .ThenBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();

            // SystemSummary is the summary text followed by each detection note on its own line.
            // With no notes it is the summary text alone.
            return new SummaryResult
            {
                Components = orderedComponents,
                Drives = drives,
                SystemSummary = string.Join(Environment.NewLine, new[] { systemSummary }.Concat(detectionNotes))
            };
        }

    }
}
