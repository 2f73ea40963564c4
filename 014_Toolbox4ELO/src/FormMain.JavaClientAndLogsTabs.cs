/*
 * Builds the controls of two tabs of the main form and runs the IX event script analysis started
 * from the second one. The builder methods create DevExpress editors, place them in
 * TableLayoutPanel grids and store many of them in form fields (txtTabTitle, memoGeneratedScript,
 * gridIxAnalysis, the progress label and bar) that handlers elsewhere in the partial class read.
 * The logs tab stacks three sections: a client-log collection panel, whose editors are later
 * reached through an anonymous object in the tab page's Tag; an analysis header with progress
 * display; and a master-detail grid bound to ixEventAnalysisRows above a summary memo. An analysis
 * run saves the General configuration, asks for a time range, runs AnalyzeIxEvents on a worker
 * thread with progress marshalled back to the UI, and then refills the bound collection.
 * BuildIxAnalysisResults has to run before any analysis, because the run writes to
 * memoIxAnalysisSummary without a null check.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using Newtonsoft.Json;
using Belveza.Forms;
using Belveza.Management.ELO;
using Belveza.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace Toolbox4ELO
{
    public partial class FormMain
    {

        /// <summary>
        /// Lays out the button-definition tab as a fixed 430 px input column on the left and the
        /// generated-script memo filling the rest, and assigns the title, ID and hint fields that
        /// the definition handlers read.
        /// </summary>
        private void BuildJavaClientTab(XtraTabPage tabPage)
        {
            TableLayoutPanel panel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                Padding = new Padding(12)
            };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 430));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tabPage.Controls.Add(panel);

            // The 11 declared rows match the styles added below: 7 rows of 32 px, two 48 px rows,
            // one 42 px row and one row taking the remaining height.
            TableLayoutPanel inputPanel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 11,
                Padding = new Padding(18, 18, 18, 18)
            };
            inputPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
            inputPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Rows 0 to 6 hold the seven label/editor pairs, so this count must change together
            // with the pairs added further down.
            for (int rowIndex = 0; rowIndex < 7; rowIndex++)
            {
                inputPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            }
            // Rows 7 and 8 get extra height for the two hint labels, which span both columns and
            // can hold longer text.
            inputPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 48));
            inputPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 48));
            // Row 9 holds the action buttons; row 10 absorbs the leftover height so the rows above
            // keep their fixed sizes.
            inputPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 42));
            inputPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            panel.Controls.Add(inputPanel, 0, 0);

            txtTabTitle = new TextEdit { Dock = DockStyle.Fill };
            txtBandTitle = new TextEdit { Dock = DockStyle.Fill };
            txtButtonTitle = new TextEdit { Dock = DockStyle.Fill };
            cmbTabPositionHint = new ComboBoxEdit { Dock = DockStyle.Fill };
            // The three ID editors are docked left at a fixed 120 px instead of filling the cell
            // like the title editors.
            txtTabId = new TextEdit { Dock = DockStyle.Left, Width = 120 };
            txtBandId = new TextEdit { Dock = DockStyle.Left, Width = 120 };
            txtButtonId = new TextEdit { Dock = DockStyle.Left, Width = 120 };
            // Only the three title editors and the position combo raise
            // JavaClientDefinitionChanged; edits in the ID editors do not trigger it.
            txtTabTitle.EditValueChanged += JavaClientDefinitionChanged;
            txtBandTitle.EditValueChanged += JavaClientDefinitionChanged;
            txtButtonTitle.EditValueChanged += JavaClientDefinitionChanged;
            // The combo box reports through SelectedValueChanged rather than EditValueChanged, but
            // it feeds the same handler.
            cmbTabPositionHint.SelectedValueChanged += JavaClientDefinitionChanged;

            // AutoSizeMode None lets the docked hint labels take the size of their spanned cell
            // instead of resizing to fit their text.
            lblJavaClientFolderHint = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None
            };
            lblTabIdHint = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None
            };

            SimpleButton cmdAddButton = new SimpleButton { Text = "Add Button", Dock = DockStyle.Left, Width = 120 };
            cmdAddButton.Click += cmdAddJavaButton_Click;
            SimpleButton cmdGetButtons = new SimpleButton { Text = "Get Buttons", Dock = DockStyle.Left, Width = 120 };
            cmdGetButtons.Click += cmdGetButtons_Click;

            // The flow panel places the two buttons side by side inside the single spanned action
            // row.
            FlowLayoutPanel actionPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoSize = true
            };
            actionPanel.Controls.Add(cmdAddButton);
            actionPanel.Controls.Add(cmdGetButtons);

            // Column 0 holds fixed captions and column 1 the editors, one pair per row in the
            // order of the 32 px rows.
            inputPanel.Controls.Add(new LabelControl { Text = "Tab-Titel", Dock = DockStyle.Fill }, 0, 0);
            inputPanel.Controls.Add(txtTabTitle, 1, 0);
            inputPanel.Controls.Add(new LabelControl { Text = "Band-Titel", Dock = DockStyle.Fill }, 0, 1);
            inputPanel.Controls.Add(txtBandTitle, 1, 1);
            inputPanel.Controls.Add(new LabelControl { Text = "Button-Titel", Dock = DockStyle.Fill }, 0, 2);
            inputPanel.Controls.Add(txtButtonTitle, 1, 2);
            inputPanel.Controls.Add(new LabelControl { Text = "Tab Position", Dock = DockStyle.Fill }, 0, 3);
            inputPanel.Controls.Add(cmbTabPositionHint, 1, 3);
            inputPanel.Controls.Add(new LabelControl { Text = "TabId", Dock = DockStyle.Fill }, 0, 4);
            inputPanel.Controls.Add(txtTabId, 1, 4);
            inputPanel.Controls.Add(new LabelControl { Text = "BandId", Dock = DockStyle.Fill }, 0, 5);
            inputPanel.Controls.Add(txtBandId, 1, 5);
            inputPanel.Controls.Add(new LabelControl { Text = "ButtonId", Dock = DockStyle.Fill }, 0, 6);
            inputPanel.Controls.Add(txtButtonId, 1, 6);
            // Each hint label and the action panel span both columns so they can use the full
            // width of the 430 px input area.
            inputPanel.Controls.Add(lblTabIdHint, 0, 7);
            inputPanel.SetColumnSpan(lblTabIdHint, 2);
            inputPanel.Controls.Add(lblJavaClientFolderHint, 0, 8);
            inputPanel.SetColumnSpan(lblJavaClientFolderHint, 2);
            inputPanel.Controls.Add(actionPanel, 0, 9);
            inputPanel.SetColumnSpan(actionPanel, 2);

            // AcceptsReturn lets Enter insert line breaks, and with WordWrap off long script lines
            // scroll horizontally instead of wrapping.
            memoGeneratedScript = new MemoEdit { Dock = DockStyle.Fill };
            memoGeneratedScript.Properties.AcceptsReturn = true;
            memoGeneratedScript.Properties.WordWrap = false;
            panel.Controls.Add(memoGeneratedScript, 1, 0);
        }

        /// <summary>
        /// Returns true when the trimmed machine name starts with one of the listed prefixes,
        /// ignoring case; for example "ALPHADEV01" matches "alphadev", while "devalpha" matches no
        /// prefix and returns false.
        /// </summary>
        private bool IsLicenseBypassHost()
        {
            // A null machine name is turned into an empty string, so the whitespace check below
            // returns false instead of throwing.
            string machineName = (Environment.MachineName ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(machineName))
            {
                return false;
            }

            return machineName.StartsWith("alphadev", StringComparison.OrdinalIgnoreCase)
                || machineName.StartsWith("betadev", StringComparison.OrdinalIgnoreCase)
                || machineName.StartsWith("alphahv", StringComparison.OrdinalIgnoreCase)
                || machineName.StartsWith("gammahv", StringComparison.OrdinalIgnoreCase)
                || machineName.StartsWith("elo", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Stacks three sections in one column: the client-log panel at 190 px, the analysis header
        /// at 130 px, and the result grid filling the rest.
        /// </summary>
        private void BuildLogsTab(XtraTabPage tabPage)
        {
            TableLayoutPanel panel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 3,
                Padding = new Padding(12)
            };
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 190));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 130));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tabPage.Controls.Add(panel);

            // The client-log builder also writes the tab page's Tag, so it must get the same tab
            // page that shows this panel.
            Control clientLogPanel = BuildJavaClientLogsPanel(tabPage);
            // The header builder assigns the progress label and bar, and it also updates them as
            // soon as they exist.
            Control analysisHeader = BuildIxAnalysisHeader();
            Control analysisResult = BuildIxAnalysisResults();

            panel.Controls.Add(clientLogPanel, 0, 0);
            panel.Controls.Add(analysisHeader, 0, 1);
            panel.Controls.Add(analysisResult, 0, 2);
        }

        /// <summary>
        /// Builds a six-row grid: row 0 shows the local log path, row 1 the action buttons, rows 2
        /// and 3 the computer and user editors, row 4 the filter controls, and row 5 takes the
        /// spare height.
        /// </summary>
        private Control BuildJavaClientLogsPanel(XtraTabPage tabPage)
        {
            TableLayoutPanel panel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 6
            };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 44));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            // The path is taken from the temp directory of the account running this program, so it
            // is the log of that user on this machine only.
            string localClientLogPath = Path.Combine(Path.GetTempPath(), "ELO-client-log.txt");

            SimpleButton openLocalClientLogButton = new SimpleButton { Text = "Open local log", Width = 140, Height = 26, Margin = new Padding(4) };
            SimpleButton collectLogsButton = new SimpleButton { Text = "Collect logs", Width = 140, Height = 26, Margin = new Padding(4) };

            TextEdit computersEdit = new TextEdit { Dock = DockStyle.Fill };
            TextEdit userNamesEdit = new TextEdit { Dock = DockStyle.Fill };
            ComboBoxEdit filterModeCombo = new ComboBoxEdit { Dock = DockStyle.Left, Width = 220 };
            DateEdit fromDate = new DateEdit { Dock = DockStyle.Left, Width = 180 };
            DateEdit toDate = new DateEdit { Dock = DockStyle.Left, Width = 180 };
            ComboBoxEdit collectModeCombo = new ComboBoxEdit { Dock = DockStyle.Left, Width = 180 };

            // The prompt texts appear only while the editors are empty; they describe a
            // semicolon-separated input that the collect handler has to parse.
            computersEdit.Properties.NullValuePrompt = "Computer names (semicolon separated). Empty = local";
            userNamesEdit.Properties.NullValuePrompt = "User names (semicolon separated). Empty = current user for local";

            // DisableTextEditor limits the combo to the two listed entries; index 1 preselects
            // "LastWriteTime".
            filterModeCombo.Properties.Items.AddRange(new object[] { "ParseFile", "LastWriteTime" });
            filterModeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            filterModeCombo.SelectedIndex = 1;

            // The mask also serves as the display format, so the date and the time down to seconds
            // are both visible and editable.
            fromDate.Properties.Mask.EditMask = "yyyy-MM-dd HH:mm:ss";
            fromDate.Properties.Mask.UseMaskAsDisplayFormat = true;
            fromDate.Properties.VistaEditTime = DevExpress.Utils.DefaultBoolean.True;

            toDate.Properties.Mask.EditMask = "yyyy-MM-dd HH:mm:ss";
            toDate.Properties.Mask.UseMaskAsDisplayFormat = true;
            toDate.Properties.VistaEditTime = DevExpress.Utils.DefaultBoolean.True;

            // The default range runs from midnight today to the moment the tab is built.
            fromDate.EditValue = DateTime.Today;
            toDate.EditValue = DateTime.Now;

            // Index 0 preselects "Output Directory"; typing free text is disabled as in the filter
            // combo.
            collectModeCombo.Properties.Items.AddRange(new object[] { "Output Directory", "ZIP File" });
            collectModeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            collectModeCombo.SelectedIndex = 0;

            panel.Controls.Add(new LabelControl { Text = "JavaClient log (local)", Dock = DockStyle.Fill }, 0, 0);
            panel.Controls.Add(new LabelControl { Text = localClientLogPath, Dock = DockStyle.Fill, AutoSizeMode = LabelAutoSizeMode.None }, 1, 0);
            // Rows 2 and 3 pair captions with the computer and user editors; row 1 is left for the
            // action row added further down.
            panel.Controls.Add(new LabelControl { Text = "Computers", Dock = DockStyle.Fill }, 0, 2);
            panel.Controls.Add(computersEdit, 1, 2);
            panel.Controls.Add(new LabelControl { Text = "User names", Dock = DockStyle.Fill }, 0, 3);
            panel.Controls.Add(userNamesEdit, 1, 3);

            // WrapContents lets the eight filter controls move to a second line when the tab is
            // too narrow for one.
            FlowLayoutPanel filterRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = true,
                WrapContents = true
            };
            filterRow.Controls.Add(new LabelControl { Text = "Filter mode:" });
            filterRow.Controls.Add(filterModeCombo);
            filterRow.Controls.Add(new LabelControl { Text = "From:" });
            filterRow.Controls.Add(fromDate);
            filterRow.Controls.Add(new LabelControl { Text = "To:" });
            filterRow.Controls.Add(toDate);
            filterRow.Controls.Add(new LabelControl { Text = "Collect:" });
            filterRow.Controls.Add(collectModeCombo);

            panel.Controls.Add(filterRow, 0, 4);
            panel.SetColumnSpan(filterRow, 2);

            FlowLayoutPanel actionRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = false,
                Height = 36
            };
            actionRow.Controls.Add(openLocalClientLogButton);
            actionRow.Controls.Add(collectLogsButton);
            // The action row is placed in column 1 of row 1, under the path label and beside an
            // empty caption cell.
            panel.Controls.Add(actionRow, 1, 1);

            openLocalClientLogButton.Click += BtnOpenLocalClientLog_Click;
            collectLogsButton.Click += BtnCollectLogs_Click;

            // The editors are not stored in fields; any handler that reads them back from the Tag
            // depends on these property names, so renaming one here affects those readers.
            tabPage.Tag = new { LocalPath = localClientLogPath, ComputersControl = computersEdit, UsersControl = userNamesEdit, FilterControl = filterModeCombo, FromControl = fromDate, ToControl = toDate, CollectMethod = collectModeCombo };

            return panel;
        }


        /// <summary>
        /// Builds four rows: the buttons, the configured log directory summary, the progress text,
        /// and the progress bar filling the rest.
        /// </summary>
        private Control BuildIxAnalysisHeader()
        {
            TableLayoutPanel panel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 4
            };
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            FlowLayoutPanel buttonRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight
            };

            SimpleButton analysisButton = new SimpleButton { Text = "IX event script analysis", Width = 170, Height = 26 };
            analysisButton.Click += BtnIxEventScriptAnalysis_Click;

            SimpleButton saveGeneralPathsButton = new SimpleButton { Text = "Save General settings", Width = 170, Height = 26 };
            saveGeneralPathsButton.Click += BtnSaveGeneralSettings_Click;

            buttonRow.Controls.Add(analysisButton);
            buttonRow.Controls.Add(saveGeneralPathsButton);

            lblIxLogDirectories = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None
            };

            lblIxAnalysisProgress = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None,
                Text = "Ready."
            };

            // The bar runs from 0 to 100 and shows its value as a percent, which matches the
            // Percent values reported by the analysis.
            progressIxAnalysis = new ProgressBarControl
            {
                Dock = DockStyle.Fill,
                Properties =
                {
                    Minimum = 0,
                    Maximum = 100,
                    PercentView = true,
                    ShowTitle = true
                }
            };

            panel.Controls.Add(buttonRow, 0, 0);
            panel.Controls.Add(lblIxLogDirectories, 0, 1);
            panel.Controls.Add(lblIxAnalysisProgress, 0, 2);
            panel.Controls.Add(progressIxAnalysis, 0, 3);
            // These two calls come after the labels and bar are assigned, because they write to
            // those fields.
            UpdateIxLogDirectorySummary();
            SetIxAnalysisProgress(null);

            return panel;
        }

        /// <summary>
        /// Horizontal false stacks the split panels vertically: the result grid sits in the top 250
        /// px and the summary memo below it.
        /// </summary>
        private Control BuildIxAnalysisResults()
        {
            SplitContainerControl split = new SplitContainerControl
            {
                Dock = DockStyle.Fill,
                Horizontal = false,
                SplitterPosition = 250
            };

            // The grid is bound to the ixEventAnalysisRows instance itself; the analysis clears
            // and refills that same collection instead of assigning a new one.
            gridIxAnalysis = new GridControl
            {
                Dock = DockStyle.Fill,
                DataSource = ixEventAnalysisRows
            };

            // The master view is created on the grid and registered both as MainView and in
            // ViewCollection.
            viewIxAnalysis = new GridView(gridIxAnalysis);
            gridIxAnalysis.MainView = viewIxAnalysis;
            gridIxAnalysis.ViewCollection.Add(viewIxAnalysis);

            viewIxAnalysis.OptionsBehavior.Editable = false;
            viewIxAnalysis.OptionsBehavior.AllowPixelScrolling = DevExpress.Utils.DefaultBoolean.False;
            viewIxAnalysis.OptionsView.ShowGroupPanel = false;
            viewIxAnalysis.OptionsView.ShowIndicator = true;
            viewIxAnalysis.OptionsView.ShowDetailButtons = true;
            viewIxAnalysis.IndicatorWidth = 40;
            // Each column field name must match a property of the row objects in
            // ixEventAnalysisRows, or that column stays empty.
            viewIxAnalysis.Columns.AddVisible("EventName", "Event");
            viewIxAnalysis.Columns.AddVisible("ScriptNames", "Script");
            viewIxAnalysis.Columns.AddVisible("Count", "Count");
            // The n0 format shows whole numbers with group separators, so 12345.6 ms is shown as
            // "12,346" in an English culture.
            DevExpress.XtraGrid.Columns.GridColumn averageColumn = viewIxAnalysis.Columns.AddVisible("AverageDurationMs", "Average ms");
            averageColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            averageColumn.DisplayFormat.FormatString = "n0";
            DevExpress.XtraGrid.Columns.GridColumn maximumColumn = viewIxAnalysis.Columns.AddVisible("MaximumDurationMs", "Maximum ms");
            maximumColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            maximumColumn.DisplayFormat.FormatString = "n0";
            viewIxAnalysis.Columns.AddVisible("AboveCriticalCount", "> red");
            viewIxAnalysis.Columns.AddVisible("MaximumDurationText", "Maximum");
            viewIxAnalysis.Columns.AddVisible("SampleFileName", "Sample file");
            viewIxAnalysis.Columns.AddVisible("SampleWorkerThread", "Sample worker");
            // Row colours for master rows come from ViewIxAnalysis_RowStyle.
            viewIxAnalysis.RowStyle += ViewIxAnalysis_RowStyle;

            // Master-detail is enabled with expand buttons shown even when a row has no details,
            // and without tabs because there is only one detail level.
            viewIxAnalysis.OptionsDetail.EnableMasterViewMode = true;
            viewIxAnalysis.OptionsDetail.AllowExpandEmptyDetails = true;
            viewIxAnalysis.OptionsDetail.ShowDetailTabs = false;
            viewIxAnalysis.OptionsDetail.SmartDetailExpandButtonMode = DetailExpandButtonMode.AlwaysEnabled;

            // The detail view belongs to the same grid and is used only as the template for the
            // "Details" level, not as a main view.
            viewIxAnalysisDetails = new GridView(gridIxAnalysis);
            gridIxAnalysis.ViewCollection.Add(viewIxAnalysisDetails);
            viewIxAnalysisDetails.OptionsBehavior.Editable = false;
            viewIxAnalysisDetails.OptionsView.ShowGroupPanel = false;
            viewIxAnalysisDetails.Columns.AddVisible("EventName", "Event");
            viewIxAnalysisDetails.Columns.AddVisible("ScriptName", "Script");
            viewIxAnalysisDetails.Columns.AddVisible("DurationMs", "Duration ms").DisplayFormat.FormatString = "n0";
            viewIxAnalysisDetails.Columns.AddVisible("DurationText", "Duration");
            viewIxAnalysisDetails.Columns.AddVisible("WorkerThread", "Worker thread");
            viewIxAnalysisDetails.Columns.AddVisible("FileName", "File");
            viewIxAnalysisDetails.Columns.AddVisible("LineRange", "Lines");
            viewIxAnalysisDetails.Columns.AddVisible("FollowUpMessage", "Next line");
            viewIxAnalysisDetails.ViewCaption = "Long-running worker threads";
            viewIxAnalysisDetails.RowStyle += ViewIxAnalysisDetails_RowStyle;

            memoIxAnalysisSummary = new MemoEdit
            {
                Dock = DockStyle.Fill
            };
            memoIxAnalysisSummary.Properties.ReadOnly = true;

            // The level tree is cleared first so that "Details" is the only relation; this name is
            // matched against the relation the grid finds on the master row objects.
            gridIxAnalysis.LevelTree.Nodes.Clear();
            gridIxAnalysis.LevelTree.Nodes.Add(new GridLevelNode
            {
                RelationName = "Details",
                LevelTemplate = viewIxAnalysisDetails
            });

            // The grid goes in the top panel and the read-only summary memo in the bottom one.
            split.Panel1.Controls.Add(gridIxAnalysis);
            split.Panel2.Controls.Add(memoIxAnalysisSummary);

            return split;
        }

    #region IX log analysis

    /// <summary>
    /// The click handler starts the analysis and returns without awaiting it, so the UI stays
    /// responsive during the run.
    /// </summary>
    private void BtnIxEventScriptAnalysis_Click(object sender, EventArgs e)
    {
        RunIxEventScriptAnalysisAsync().Forget();
    }

    /// <summary>
    /// All failures are caught here and shown to the user, and the finally block resets the running
    /// state on every path, including the early returns.
    /// </summary>
    private async Task RunIxEventScriptAnalysisAsync()
    {
        try
        {
            // The General settings are saved before the enabled directories are read, so the run
            // uses what is currently entered there.
            SaveGeneralConfiguration(false);
            var enabledDirectories = GetEnabledLogDirectories().ToList();
            // With no enabled directory the run stops with an alert; the finally block still calls
            // SetIxAnalysisRunning(false).
            if (enabledDirectories.Count == 0)
            {
                DialogTools.ShowAlertBox("Please configure at least one enabled log directory in General.", "IX logs", false);
                return;
            }
            // Cancelling the range dialog ends the run quietly with the grid and summary
            // unchanged.
            if (!TryShowIxAnalysisRangeDialog(out DateTime from, out DateTime to))
            {
                return;
            }

            // The Progress instance is created on the UI thread, so each report from the worker
            // calls SetIxAnalysisProgress on that thread.
            IProgress<IxAnalysisProgress> progress = new Progress<IxAnalysisProgress>(SetIxAnalysisProgress);
            SetIxAnalysisRunning(true);
            // Old rows are removed before scanning so the grid does not show earlier results while
            // the new scan runs.
            ixEventAnalysisRows.Clear();
            memoIxAnalysisSummary.Text = "Scanning log files...";

            // The scan runs on a thread-pool thread; after the await the method continues on the
            // UI thread, so the control updates below stay on the UI thread.
            var result = await Task.Run(() => AnalyzeIxEvents(enabledDirectories, from, to, progress));

            // The list is cleared again before refilling it, and the rows are added one by one
            // into the bound collection.
            ixEventAnalysisRows.Clear();
            foreach (var row in result.Rows)
            {
                ixEventAnalysisRows.Add(row);
            }
            // Both refreshes make the grid and view pick up the refilled collection.
            gridIxAnalysis?.RefreshDataSource();
            viewIxAnalysis?.RefreshData();
            if (viewIxAnalysis != null)
            {
                // Each master row handle from 0 to DataRowCount - 1 gets its expand button
                // refreshed, so the buttons match the newly loaded details.
                for (int rowHandle = 0; rowHandle < viewIxAnalysis.DataRowCount; rowHandle++)
                {
                    viewIxAnalysis.RefreshDetailExpandButton(rowHandle);
                }
            }
            memoIxAnalysisSummary.Text = result.Summary;
            // The final status shows 100 percent with the counts returned by AnalyzeIxEvents.
            SetIxAnalysisProgress(new IxAnalysisProgress
            {
                StatusText = $"Done. {result.Rows.Count} event row(s), {result.MatchedFiles} matching log file(s), {result.ProcessedOccurrences} occurrence(s).",
                Percent = 100
            });
        }
        catch (Exception ex)
        {
            // On failure the short message goes to the dialog, the full exception with stack trace
            // goes to the summary memo, and progress is reset to 0.
            DialogTools.ShowAlertBox("IX event script analysis failed: " + ex.Message, "IX logs", false);
            memoIxAnalysisSummary.Text = ex.ToString();
            SetIxAnalysisProgress(new IxAnalysisProgress { StatusText = "Analysis failed.", Percent = 0 });
        }
        finally
        {
            // Runs after success, failure or an early return, so the running state never stays
            // set.
            SetIxAnalysisRunning(false);
        }
    }


        #endregion

    }
}
