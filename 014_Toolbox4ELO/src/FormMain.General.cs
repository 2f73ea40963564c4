using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using Newtonsoft.Json;
using Belveza.Forms;

namespace Toolbox4ELO
{
    public partial class FormMain
    {
        /// <summary>The folder of the toolbox's own settings files (per user).</summary>
        private static string GetToolboxSettingsDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Toolbox4ELO");
        }

        private static string GetGeneralConfigPath()
        {
            return Path.Combine(GetToolboxSettingsDirectory(), "general.json");
        }

        private string GetEditorText(BaseEdit editor)
        {
            return editor?.Text ?? string.Empty;
        }

        private void SetEditorText(BaseEdit editor, string value)
        {
            if (editor != null)
                editor.Text = value ?? string.Empty;
        }

        /// <summary>The repository of the toolbox (downloads, screenshots): the General setting, else a folder in ProgramData.</summary>
        private string GetDefaultRepositoryDirectory()
        {
            if (!string.IsNullOrWhiteSpace(generalSettings?.RepositoryDirectory))
                return generalSettings.RepositoryDirectory;

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Toolbox4ELO", "Repository");
        }

        private string GetScreenCaptureDirectory()
        {
            return Path.Combine(GetDefaultRepositoryDirectory(), "Screenshots");
        }

        private void BuildGeneralTab(XtraTabPage tabPage)
        {
            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 3,
                Padding = new Padding(12)
            };
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 110F));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tabPage.Controls.Add(root);

            var settings = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 4,
                RowCount = 3,
                Padding = new Padding(8)
            };
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190F));
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190F));
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            for (int i = 0; i < 3; i++) settings.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));

            txtGeneralRepositoryDirectory = new TextEdit { Dock = DockStyle.Fill };
            spIxWarningThresholdSeconds = new SpinEdit { Dock = DockStyle.Left, Width = 100 };
            spIxWarningThresholdSeconds.Properties.MinValue = 0;
            spIxWarningThresholdSeconds.Properties.MaxValue = 3600;
            spIxCriticalThresholdSeconds = new SpinEdit { Dock = DockStyle.Left, Width = 100 };
            spIxCriticalThresholdSeconds.Properties.MinValue = 0;
            spIxCriticalThresholdSeconds.Properties.MaxValue = 3600;

            var saveGeneral = new SimpleButton { Text = "Save General settings", Dock = DockStyle.Left, Width = 170 };
            saveGeneral.Click += BtnSaveGeneralSettings_Click;

            settings.Controls.Add(new LabelControl { Text = "Repository directory", Dock = DockStyle.Fill }, 0, 0);
            settings.Controls.Add(txtGeneralRepositoryDirectory, 1, 0);
            settings.SetColumnSpan(txtGeneralRepositoryDirectory, 3);
            settings.Controls.Add(new LabelControl { Text = "IX warning threshold (s)", Dock = DockStyle.Fill }, 0, 1);
            settings.Controls.Add(spIxWarningThresholdSeconds, 1, 1);
            settings.Controls.Add(new LabelControl { Text = "IX critical threshold (s)", Dock = DockStyle.Fill }, 2, 1);
            settings.Controls.Add(spIxCriticalThresholdSeconds, 3, 1);
            settings.Controls.Add(saveGeneral, 1, 2);

            var logHint = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.Vertical,
                Text = "IX log directories: the enabled directories are searched recursively for ix-*.log files by the IX event script analysis (Logs tab)."
            };

            gridGeneralLogDirectories = new GridControl
            {
                Dock = DockStyle.Fill,
                DataSource = logDirectorySettings
            };
            viewGeneralLogDirectories = new GridView(gridGeneralLogDirectories);
            gridGeneralLogDirectories.MainView = viewGeneralLogDirectories;
            gridGeneralLogDirectories.ViewCollection.Add(viewGeneralLogDirectories);
            viewGeneralLogDirectories.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            viewGeneralLogDirectories.OptionsView.ShowGroupPanel = false;
            viewGeneralLogDirectories.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            viewGeneralLogDirectories.Columns.AddVisible(nameof(LogDirectorySettingRow.Enabled), "Enabled");
            viewGeneralLogDirectories.Columns.AddVisible(nameof(LogDirectorySettingRow.Path), "Path");

            root.Controls.Add(settings, 0, 0);
            root.Controls.Add(logHint, 0, 1);
            root.Controls.Add(gridGeneralLogDirectories, 0, 2);
        }

        private void LoadGeneralConfiguration()
        {
            try
            {
                string configPath = GetGeneralConfigPath();
                generalSettings = File.Exists(configPath)
                    ? JsonConvert.DeserializeObject<Toolbox4EloGeneralSettings>(File.ReadAllText(configPath, Encoding.UTF8))
                    : null;
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("General settings could not be loaded: " + ex.Message, "General", false);
            }

            generalSettings = generalSettings ?? new Toolbox4EloGeneralSettings { WarningThresholdMs = 1000d, CriticalThresholdMs = 3000d };
            SetEditorText(txtGeneralRepositoryDirectory, GetDefaultRepositoryDirectory());
            spIxWarningThresholdSeconds.Value = (decimal)(generalSettings.WarningThresholdMs / 1000d);
            spIxCriticalThresholdSeconds.Value = (decimal)(generalSettings.CriticalThresholdMs / 1000d);
            logDirectorySettings.Clear();
            foreach (LogDirectorySetting directory in generalSettings.LogDirectories ?? new List<LogDirectorySetting>())
                logDirectorySettings.Add(new LogDirectorySettingRow { Enabled = directory.Enabled, Path = directory.Path });
            UpdateIxLogDirectorySummary();
        }

        private void SaveGeneralConfiguration(bool showSuccessMessage)
        {
            try
            {
                viewGeneralLogDirectories?.CloseEditor();
                viewGeneralLogDirectories?.UpdateCurrentRow();

                var settings = new Toolbox4EloGeneralSettings
                {
                    RepositoryDirectory = GetEditorText(txtGeneralRepositoryDirectory).Trim(),
                    LogDirectories = logDirectorySettings
                        .Where(x => !string.IsNullOrWhiteSpace(x.Path))
                        .Select(x => new LogDirectorySetting { Enabled = x.Enabled, Path = x.Path.Trim() })
                        .ToList(),
                    WarningThresholdMs = (double)spIxWarningThresholdSeconds.Value * 1000d,
                    CriticalThresholdMs = (double)spIxCriticalThresholdSeconds.Value * 1000d
                };

                string configPath = GetGeneralConfigPath();
                Directory.CreateDirectory(Path.GetDirectoryName(configPath));
                File.WriteAllText(configPath, JsonConvert.SerializeObject(settings, Formatting.Indented), new UTF8Encoding(true));
                generalSettings = settings;
                UpdateIxLogDirectorySummary();

                if (showSuccessMessage)
                    DialogTools.ShowInfoBox("General settings saved to " + configPath, null, false);
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox("Error saving General settings: " + ex.Message, "General", false);
            }
        }

        private void BtnSaveGeneralSettings_Click(object sender, EventArgs e)
        {
            SaveGeneralConfiguration(true);
        }

        private IEnumerable<string> GetEnabledLogDirectories()
        {
            return (generalSettings?.LogDirectories ?? new List<LogDirectorySetting>())
                .Where(x => x.Enabled && !string.IsNullOrWhiteSpace(x.Path))
                .Select(x => x.Path.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase);
        }

        private void UpdateIxLogDirectorySummary()
        {
            if (lblIxLogDirectories == null)
                return;

            List<string> directories = GetEnabledLogDirectories().ToList();
            lblIxLogDirectories.Text = directories.Count == 0
                ? "IX log directories: none enabled (configure them in General)."
                : "IX log directories: " + string.Join("; ", directories);
        }

        /// <summary>Shows or hides the explanatory texts of the tabs (the word-wrapped hint labels).</summary>
        private void SetDocumentationVisible(bool visible)
        {
            documentationEnabled = visible;
            var statusLabels = new Control[] { lblSummaryStatus, lblSyncOracleWarning };
            IEnumerable<Control> hints = EnumerateControls(tabMain)
                .OfType<LabelControl>()
                .Where(x => x.AutoSizeMode == LabelAutoSizeMode.Vertical && !statusLabels.Contains(x))
                .Concat(new Control[] { lblTabIdHint, lblJavaClientFolderHint });
            foreach (Control hint in hints.Where(x => x != null))
                hint.Visible = visible;
        }

        private static IEnumerable<Control> EnumerateControls(Control parent)
        {
            if (parent == null)
                yield break;

            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in EnumerateControls(child))
                    yield return grandChild;
            }
        }
    }
}
