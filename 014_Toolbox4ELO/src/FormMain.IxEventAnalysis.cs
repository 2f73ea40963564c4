/*
 * Measures how long IX event scripts run by scanning ix- log files under the enabled directories,
 * and shows the results in a master-detail grid with threshold colouring. AnalyzeIxEvents drives
 * the scan: FindIxLogFiles and EnumerateFilesSafe supply paths, while TryResolveFileDate,
 * TryParseIxLogLine and TryParseIxEvent turn each line into a timestamped record keyed by worker.
 * An event line is paired with the next non-event line from the same worker to give a duration,
 * and the durations are grouped per event name into rows that each carry up to 50 detail rows. The
 * grid handlers read those rows back through GetIxAnalysisDetails and colour them with the warning
 * and critical thresholds, which come from generalSettings or default to 1000 and 3000 ms.
 * TryShowIxAnalysisRangeDialog supplies the time range, and SetIxAnalysisRunning and
 * SetIxAnalysisProgress drive the progress bar and label.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Npgsql;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Toolbox4ELO
{
    public partial class FormMain
    {
        /// <summary>
        /// Returns grouped rows, a text summary and counts; progress may be null, in which case
        /// nothing is reported.
        /// </summary>
        private IxEventAnalysisResult AnalyzeIxEvents(IList<string> enabledDirectories, DateTime from, DateTime to, IProgress<IxAnalysisProgress> progress)
        {
            // Only the lower bound filters files here: a file last written before from is skipped,
            // and the upper bound is applied later to each event's start time. Ordering by write
            // time, then path, makes the occurrence order and tie-breaking in the grouping
            // repeatable between runs.
            var logFiles = FindIxLogFiles(enabledDirectories)
                .Where(path => File.GetLastWriteTime(path) >= from)
                .OrderBy(path => File.GetLastWriteTime(path))
                .ThenBy(path => path, StringComparer.OrdinalIgnoreCase)
                .ToList();

            var occurrences = new List<IxEventOccurrence>();
            var summaryLines = new List<string>
            {
                "IX event script analysis",
                "Time range: " + from.ToString("yyyy-MM-dd HH:mm:ss") + " - " + to.ToString("yyyy-MM-dd HH:mm:ss"),
                "Enabled directories: " + enabledDirectories.Count,
                "Matching log files: " + logFiles.Count
            };

            // The index is kept because it is the basis of the percentage reported below.
            for (var fileIndex = 0; fileIndex < logFiles.Count; fileIndex++)
            {
                var filePath = logFiles[fileIndex];
                // Pending starts are per file, so an event still open at the end of a file is
                // dropped and never paired with a line from the next file.
                var pendingByWorker = new Dictionary<string, PendingIxEvent>(StringComparer.Ordinal);
                var lineNumber = 0;
                // Log lines carry only a time of day, so the date comes from the file name or,
                // failing that, from the file's last write date.
                var fileDate = TryResolveFileDate(filePath, out var resolvedFileDate)
                    ? resolvedFileDate
                    : File.GetLastWriteTime(filePath).Date;

                foreach (var line in File.ReadLines(filePath))
                {
                    lineNumber++;
                    // Reports on the first line and then every 5000 lines. Percent counts finished
                    // files, not lines, so with 4 files it stays at 25 for the whole second file.
                    if (progress != null && (lineNumber == 1 || lineNumber % 5000 == 0))
                    {
                        progress.Report(new IxAnalysisProgress
                        {
                            CurrentFile = filePath,
                            CurrentLine = lineNumber,
                            Percent = logFiles.Count == 0
                                ? 0
                                : (int)Math.Round(fileIndex / (double)logFiles.Count * 100d),
                            StatusText = "Analyzing " + Path.GetFileName(filePath) + " line " + lineNumber.ToString("n0")
                        });
                    }

                    // Lines the log pattern rejects are skipped without touching pending events,
                    // so continuation lines do not end a measurement.
                    if (!TryParseIxLogLine(line, fileDate, out var parsedLine))
                    {
                        continue;
                    }

                    var isIxEvent = TryParseIxEvent(parsedLine.Message, out var eventName, out var scriptName);
                    // Any later parsed line from the same worker closes that worker's pending
                    // event, whether or not it yields a measurement.
                    if (pendingByWorker.TryGetValue(parsedLine.WorkerThread, out var pending))
                    {
                        // A new event line directly after a pending one produces no occurrence for
                        // the pending one; it is only removed and replaced. Only the start time is
                        // checked against the range, so the end may fall after to.
                        if (!isIxEvent && pending.Timestamp >= from && pending.Timestamp <= to)
                        {
                            var duration = parsedLine.Timestamp - pending.Timestamp;
                            // Both timestamps use the file date, so crossing midnight makes the
                            // difference negative: a start at 23:59:58 and a follow-up at 00:00:01
                            // gives minus 23:59:57, and adding a day yields 3 s.
                            if (duration < TimeSpan.Zero)
                            {
                                duration += TimeSpan.FromDays(1);
                            }

                            occurrences.Add(new IxEventOccurrence
                            {
                                EventName = pending.EventName,
                                ScriptName = pending.ScriptName,
                                Duration = duration,
                                FilePath = filePath,
                                StartLine = pending.LineNumber,
                                EndLine = lineNumber,
                                WorkerThread = pending.WorkerThread,
                                StartTime = pending.Timestamp,
                                EndTime = parsedLine.Timestamp,
                                FollowUpMessage = parsedLine.Message
                            });
                        }

                        pendingByWorker.Remove(parsedLine.WorkerThread);
                    }

                    // Registered after the removal above, so an event line both closes the
                    // previous pending event and opens a new one for the same worker.
                    if (isIxEvent)
                    {
                        pendingByWorker[parsedLine.WorkerThread] = new PendingIxEvent
                        {
                            EventName = eventName,
                            ScriptName = scriptName,
                            Timestamp = parsedLine.Timestamp,
                            LineNumber = lineNumber,
                            WorkerThread = parsedLine.WorkerThread
                        };
                    }
                }
            }

            // A lifted comparison: a null generalSettings or a value of zero or below falls back
            // to the default.
            var warningThresholdMs = generalSettings?.WarningThresholdMs > 0
                ? generalSettings.WarningThresholdMs
                : 1000d;
            var criticalThresholdMs = generalSettings?.CriticalThresholdMs > 0
                ? generalSettings.CriticalThresholdMs
                : 3000d;

            // Event names are grouped without regard to case, and the group key keeps the casing
            // of the first occurrence seen.
            var rows = occurrences
                .GroupBy(x => x.EventName, StringComparer.OrdinalIgnoreCase)
                .Select(group =>
                {
                    var average = TimeSpan.FromMilliseconds(group.Average(x => x.Duration.TotalMilliseconds));
                    // The sort is stable, so when durations tie the earliest occurrence in file
                    // order is taken as the sample.
                    var maximum = group.OrderByDescending(x => x.Duration).First();
                    // The detail list is capped at 50 of the longest occurrences; ties are broken
                    // by file path and then by start line.
                    var detailRows = group
                        .OrderByDescending(x => x.Duration.TotalMilliseconds)
                        .ThenBy(x => x.FilePath, StringComparer.OrdinalIgnoreCase)
                        .ThenBy(x => x.StartLine)
                        .Take(50)
                        .Select(x => new IxEventAnalysisDetailRow
                        {
                            EventName = x.EventName,
                            ScriptName = x.ScriptName,
                            DurationMs = x.Duration.TotalMilliseconds,
                            DurationText = FormatDuration(x.Duration),
                            WorkerThread = x.WorkerThread,
                            FileName = x.FilePath,
                            LineRange = x.StartLine + " -> " + x.EndLine,
                            FollowUpMessage = x.FollowUpMessage
                        })
                        .ToList();

                    // ScriptNames lists distinct non-blank script names, ignoring case.
                    // AboveCriticalCount uses a strict greater-than, so a duration exactly at the
                    // threshold is not counted.
                    return new IxEventAnalysisRow
                    {
                        EventName = group.Key,
                        ScriptNames = string.Join(", ", group
                            .Select(x => x.ScriptName)
                            .Where(x => !string.IsNullOrWhiteSpace(x))
                            .Distinct(StringComparer.OrdinalIgnoreCase)
                            .OrderBy(x => x)),
                        Count = group.Count(),
                        AverageDurationMs = average.TotalMilliseconds,
                        MaximumDurationMs = maximum.Duration.TotalMilliseconds,
                        AboveCriticalCount = group.Count(x => x.Duration.TotalMilliseconds > criticalThresholdMs),
                        MaximumDurationText = FormatDuration(maximum.Duration),
                        SampleFileName = Path.GetFileName(maximum.FilePath),
                        SampleWorkerThread = maximum.WorkerThread,
                        Details = detailRows
                    };
                })
                .OrderByDescending(x => x.MaximumDurationMs)
                .ThenByDescending(x => x.AverageDurationMs)
                .ThenBy(x => x.EventName, StringComparer.OrdinalIgnoreCase)
                .ToList();

            // The statistics lines are added only when at least one occurrence exists; otherwise
            // Average and Max would throw on an empty sequence.
            if (occurrences.Count > 0)
            {
                summaryLines.Add("Measured occurrences: " + occurrences.Count);
                summaryLines.Add("Distinct events: " + rows.Count);
                summaryLines.Add("Yellow threshold: " + FormatDuration(TimeSpan.FromMilliseconds(warningThresholdMs)));
                summaryLines.Add("Red threshold: " + FormatDuration(TimeSpan.FromMilliseconds(criticalThresholdMs)));
                summaryLines.Add("Average duration overall: " + FormatDuration(TimeSpan.FromMilliseconds(occurrences.Average(x => x.Duration.TotalMilliseconds))));
                summaryLines.Add("Maximum duration overall: " + FormatDuration(occurrences.Max(x => x.Duration)));
                summaryLines.Add("Occurrences above red threshold: " + occurrences.Count(x => x.Duration.TotalMilliseconds > criticalThresholdMs));
                summaryLines.Add("Detail view: expand an event row to browse the top 50 longest-running worker threads for that event.");
            }
            else
            {
                summaryLines.Add("No matching onBefore*/onAfter* event subscriptions with reliable durations were found in the selected time range.");
            }

            return new IxEventAnalysisResult
            {
                Rows = rows,
                Summary = string.Join(Environment.NewLine, summaryLines),
                MatchedFiles = logFiles.Count,
                ProcessedOccurrences = occurrences.Count
            };
        }

        /// <summary>
        /// Lazily yields files whose names start with "ix-" and contain ".log" or ".txt" anywhere,
        /// so rotated names such as "ix-server.log.1" also match. Duplicate directory strings are
        /// collapsed, ignoring case, and blank or missing directories are skipped.
        /// </summary>
        private IEnumerable<string> FindIxLogFiles(IEnumerable<string> enabledDirectories)
        {
            foreach (var directory in enabledDirectories.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory))
                {
                    continue;
                }

                foreach (var file in EnumerateFilesSafe(directory))
                {
                    var name = Path.GetFileName(file);
                    if (!name.StartsWith("ix-", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    if (name.IndexOf(".log", StringComparison.OrdinalIgnoreCase) >= 0 ||
                        name.IndexOf(".txt", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        yield return file;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the tree iteratively with a stack rather than by recursion; because of the stack,
        /// the last subdirectory listed is visited first.
        /// </summary>
        private IEnumerable<string> EnumerateFilesSafe(string rootDirectory)
        {
            var pending = new Stack<string>();
            pending.Push(rootDirectory);

            while (pending.Count > 0)
            {
                var current = pending.Pop();

                string[] files;
                // If a directory's files cannot be listed, that directory and everything below it
                // are skipped, because the continue also bypasses pushing its subdirectories.
                try
                {
                    files = Directory.GetFiles(current);
                }
                catch
                {
                    continue;
                }

                foreach (var file in files)
                {
                    yield return file;
                }

                string[] directories;
                // A failure here happens after the files were already yielded, so only the
                // subdirectories are lost.
                try
                {
                    directories = Directory.GetDirectories(current);
                }
                catch
                {
                    continue;
                }

                foreach (var directory in directories)
                {
                    pending.Push(directory);
                }
            }
        }

        /// <summary>
        /// IxLogLineRegex must provide the time, worker, request and message groups. A null line is
        /// matched as empty and fails like any other non-matching line.
        /// </summary>
        private bool TryParseIxLogLine(string line, DateTime fileDate, out ParsedIxLogLine parsedLine)
        {
            parsedLine = null;
            var match = IxLogLineRegex.Match(line ?? string.Empty);
            if (!match.Success)
            {
                return false;
            }

            // A time group that TimeSpan cannot parse rejects the line, just as a failed match
            // does.
            if (!TimeSpan.TryParse(match.Groups["time"].Value, out var timeOfDay))
            {
                return false;
            }

            // The worker key joins the worker and request groups with a space, so the same worker
            // serving different requests is tracked as separate pending slots.
            parsedLine = new ParsedIxLogLine
            {
                Timestamp = fileDate.Date + timeOfDay,
                WorkerThread = match.Groups["worker"].Value + " " + match.Groups["request"].Value,
                Message = match.Groups["message"].Value
            };

            return true;
        }

        /// <summary>
        /// Succeeds only when IxEventRegex matches and the event group is non-blank; the script
        /// name may be empty, and such names are later left out of ScriptNames.
        /// </summary>
        private bool TryParseIxEvent(string message, out string eventName, out string scriptName)
        {
            eventName = null;
            scriptName = null;

            var match = IxEventRegex.Match(message ?? string.Empty);
            if (!match.Success)
            {
                return false;
            }

            eventName = match.Groups["event"].Value;
            scriptName = match.Groups["script"].Value;
            return !string.IsNullOrWhiteSpace(eventName);
        }

        /// <summary>
        /// Uses the first four-digit, two-digit, two-digit group separated by hyphens in the file
        /// name. A group with an invalid month or day fails parsing, and the caller then falls back
        /// to the last write date.
        /// </summary>
        private bool TryResolveFileDate(string filePath, out DateTime date)
        {
            date = DateTime.MinValue;
            var match = Regex.Match(Path.GetFileName(filePath) ?? string.Empty, @"(?<date>\d{4}-\d{2}-\d{2})");
            if (!match.Success)
            {
                return false;
            }

            return DateTime.TryParseExact(
                match.Groups["date"].Value,
                "yyyy-MM-dd",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out date);
        }

        /// <summary>
        /// When the progress bar does not exist, the wait cursor is not changed either.
        /// </summary>
        private void SetIxAnalysisRunning(bool running)
        {
            if (progressIxAnalysis == null)
            {
                return;
            }

            UseWaitCursor = running;
            progressIxAnalysis.Enabled = !running;
        }

        /// <summary>
        /// A null progress resets the display to its idle state.
        /// </summary>
        private void SetIxAnalysisProgress(IxAnalysisProgress progress)
        {
            if (progressIxAnalysis == null || lblIxAnalysisProgress == null)
            {
                return;
            }

            if (progress == null)
            {
                progressIxAnalysis.Position = 0;
                lblIxAnalysisProgress.Text = "Ready.";
                return;
            }

            // Clamps the percentage into the bar's own minimum and maximum, so values outside that
            // range cannot be assigned.
            progressIxAnalysis.Position = Math.Max(
                progressIxAnalysis.Properties.Minimum,
                Math.Min(progressIxAnalysis.Properties.Maximum, progress.Percent));
            // The second line, with file path and line number, is shown only when a current file
            // is set.
            lblIxAnalysisProgress.Text = string.IsNullOrWhiteSpace(progress.CurrentFile)
                ? progress.StatusText
                : progress.StatusText + Environment.NewLine + progress.CurrentFile + " | line " + progress.CurrentLine.ToString("n0");
        }

        /// <summary>
        /// Colours a summary row by its maximum duration. The thresholds are read again on each
        /// call, so changed settings take effect on the next repaint.
        /// </summary>
        private void ViewIxAnalysis_RowStyle(object sender, RowStyleEventArgs e)
        {
            if (e.RowHandle < 0 || viewIxAnalysis == null)
            {
                return;
            }

            // A handle that maps to something other than an analysis row is left with its default
            // appearance.
            var row = viewIxAnalysis.GetRow(e.RowHandle) as IxEventAnalysisRow;
            if (row == null)
            {
                return;
            }

            var warningThresholdMs = generalSettings?.WarningThresholdMs > 0
                ? generalSettings.WarningThresholdMs
                : 1000d;
            var criticalThresholdMs = generalSettings?.CriticalThresholdMs > 0
                ? generalSettings.CriticalThresholdMs
                : 3000d;

            // Red takes precedence over yellow. Both comparisons are strict, and rows at or below
            // the warning threshold keep the default colours.
            if (row.MaximumDurationMs > criticalThresholdMs)
            {
                e.Appearance.BackColor = Color.MistyRose;
                e.Appearance.ForeColor = Color.DarkRed;
            }
            else if (row.MaximumDurationMs > warningThresholdMs)
            {
                e.Appearance.BackColor = Color.LightYellow;
                e.Appearance.ForeColor = Color.DarkGoldenrod;
            }
        }

        /// <summary>
        /// Offering one relation only when details exist keeps the expand button off rows with no
        /// details.
        /// </summary>
        private void ViewIxAnalysis_MasterRowGetRelationCount(object sender, MasterRowGetRelationCountEventArgs e)
        {
            e.RelationCount = GetIxAnalysisDetails(e.RowHandle).Count > 0 ? 1 : 0;
        }

        private void ViewIxAnalysis_MasterRowGetRelationName(object sender, MasterRowGetRelationNameEventArgs e)
        {
            e.RelationName = "Details";
        }

        /// <summary>
        /// Supplies the row's own Details list, which AnalyzeIxEvents has already capped at 50
        /// entries.
        /// </summary>
        private void ViewIxAnalysis_MasterRowGetChildList(object sender, MasterRowGetChildListEventArgs e)
        {
            e.ChildList = GetIxAnalysisDetails(e.RowHandle);
        }

        /// <summary>
        /// All expanded rows share the single viewIxAnalysisDetails view as their detail template.
        /// </summary>
        private void ViewIxAnalysis_MasterRowGetLevelDefaultView(object sender, MasterRowGetLevelDefaultViewEventArgs e)
        {
            e.DefaultView = viewIxAnalysisDetails;
        }

        private void ViewIxAnalysis_MasterRowEmpty(object sender, MasterRowEmptyEventArgs e)
        {
            e.IsEmpty = GetIxAnalysisDetails(e.RowHandle).Count == 0;
        }

        /// <summary>
        /// Shared by the master-row handlers. Negative handles, a missing view or a non-analysis
        /// row each yield a new empty list, so callers can always read Count.
        /// </summary>
        private List<IxEventAnalysisDetailRow> GetIxAnalysisDetails(int rowHandle)
        {
            if (viewIxAnalysis == null || rowHandle < 0)
            {
                return new List<IxEventAnalysisDetailRow>();
            }

            return (viewIxAnalysis.GetRow(rowHandle) as IxEventAnalysisRow)?.Details ?? new List<IxEventAnalysisDetailRow>();
        }

        /// <summary>
        /// Uses the same threshold logic as the summary rows, applied to each occurrence's own
        /// duration.
        /// </summary>
        private void ViewIxAnalysisDetails_RowStyle(object sender, RowStyleEventArgs e)
        {
            if (e.RowHandle < 0 || viewIxAnalysisDetails == null)
            {
                return;
            }

            var row = viewIxAnalysisDetails.GetRow(e.RowHandle) as IxEventAnalysisDetailRow;
            if (row == null)
            {
                return;
            }

            var warningThresholdMs = generalSettings?.WarningThresholdMs > 0
                ? generalSettings.WarningThresholdMs
                : 1000d;
            var criticalThresholdMs = generalSettings?.CriticalThresholdMs > 0
                ? generalSettings.CriticalThresholdMs
                : 3000d;

            if (row.DurationMs > criticalThresholdMs)
            {
                e.Appearance.BackColor = Color.MistyRose;
                e.Appearance.ForeColor = Color.DarkRed;
            }
            else if (row.DurationMs > warningThresholdMs)
            {
                e.Appearance.BackColor = Color.LightYellow;
                e.Appearance.ForeColor = Color.DarkGoldenrod;
            }
        }

        /// <summary>
        /// The out values are preset to midnight three days ago and to now; they are returned
        /// unchanged when the dialog is cancelled and are otherwise returned as entered, without
        /// reordering.
        /// </summary>
        private bool TryShowIxAnalysisRangeDialog(out DateTime from, out DateTime to)
        {
            from = DateTime.Now.Date.AddDays(-3);
            to = DateTime.Now;

            // The form is built in code and disposed by the using block when the method returns.
            using (var dialog = new XtraForm())
            {
                dialog.Text = "IX event script analysis";
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.Width = 560;
                dialog.Height = 180;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;

                var table = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    ColumnCount = 2,
                    RowCount = 3,
                    Padding = new Padding(12)
                };
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, 44));
                dialog.Controls.Add(table);

                var fromEdit = new DateEdit { Dock = DockStyle.Fill, EditValue = from };
                var toEdit = new DateEdit { Dock = DockStyle.Fill, EditValue = to };
                // Both editors show and accept the full date and time using the same mask that the
                // analysis summary prints.
                foreach (var edit in new[] { fromEdit, toEdit })
                {
                    edit.Properties.Mask.EditMask = "yyyy-MM-dd HH:mm:ss";
                    edit.Properties.Mask.UseMaskAsDisplayFormat = true;
                    edit.Properties.VistaEditTime = DevExpress.Utils.DefaultBoolean.False;
                }

                // Right-to-left flow places the first added button, OK, at the far right.
                var buttons = new FlowLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    FlowDirection = FlowDirection.RightToLeft
                };
                // Setting DialogResult on each button makes a click close the modal dialog with
                // that result.
                var okButton = new SimpleButton { Text = "OK", Width = 90, DialogResult = DialogResult.OK };
                var cancelButton = new SimpleButton { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
                buttons.Controls.Add(okButton);
                buttons.Controls.Add(cancelButton);

                table.Controls.Add(new LabelControl { Text = "From", Dock = DockStyle.Fill }, 0, 0);
                table.Controls.Add(fromEdit, 1, 0);
                table.Controls.Add(new LabelControl { Text = "To", Dock = DockStyle.Fill }, 0, 1);
                table.Controls.Add(toEdit, 1, 1);
                table.Controls.Add(buttons, 0, 2);
                // The button row spans both columns so it lines up under the whole form.
                table.SetColumnSpan(buttons, 2);

                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return false;
                }

                // Read after ShowDialog returns; the editors stay usable until the using block
                // disposes the form.
                from = fromEdit.DateTime;
                to = toEdit.DateTime;
                return true;
            }
        }

        /// <summary>
        /// Durations of 1000 ms or more are shown in seconds with three decimals, so 1500 ms
        /// becomes "1.500 s", and shorter ones in whole milliseconds, so 250.4 ms becomes "250 ms".
        /// Separators follow the current culture.
        /// </summary>
        private string FormatDuration(TimeSpan duration)
        {
            if (duration.TotalMilliseconds >= 1000)
            {
                return duration.TotalSeconds.ToString("n3") + " s";
            }

            return duration.TotalMilliseconds.ToString("n0") + " ms";
        }
    }
}
