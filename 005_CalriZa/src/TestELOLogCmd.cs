/*
 * Scans every *.log file under Path, including subfolders, and writes one LogRecord per file that
 * has error or warning lines, with the counts for that file. Lines are matched either by a plain
 * search for the level word between spaces or, with UseRegex, by patterns that also accept word
 * characters around it. A file that cannot be read produces an error record, and scanning
 * continues.
 */
using Belveza.Utils;
using System;
using System.Linq;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.IO;
using System.Text.RegularExpressions;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOLog")]        
    [global::System.Management.Automation.OutputType(typeof(LogRecord))]
    public class TestELOLogCmd : PSCmdlet
    {
        [Parameter(Mandatory = true)]        
        public string Path { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter UseRegex { get; set; }

        /// <summary>
        /// Output per file; counts are per line, not per occurrence within a line.
        /// </summary>
        public class LogRecord
        {
            public string FileName { get; set; } = null;
            public int ErrorCount { get; set; } = 0;
            public int WarnCount { get; set; } = 0;
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Both patterns are case-sensitive and need one word or whitespace character on each
            // side, so " ERROR " and "xERRORs" match, while "[ERROR]" or "ERROR" at the start of a
            // line do not.
            Regex eregex = new Regex(@"(\w|\s)ERROR(\w|\s)", RegexOptions.Compiled);
            Regex wwwregex = new Regex(@"(\w|\s)WARN(\w|\s)", RegexOptions.Compiled);

            // All files are listed before any is read. This listing is outside the try, so an
            // invalid Path throws out of the cmdlet.
            foreach (var logfile in Directory.GetFiles(Path, "*.log", SearchOption.AllDirectories))
            {
                try
                {
                    // Created lazily, so a file without any match writes nothing.
                    LogRecord record = null;

                    // FileShare.ReadWrite allows reading logs that another process still has open
                    // for writing.
                    using (var fs = new FileStream(logfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (var sr = new StreamReader(fs))
                        {
                            while (true)
                            {
                                string line = sr.ReadLine();
                                if (line == null)
                                    break;
                                if (UseRegex.ToBool())
                                {
                                    // A line counts as an error or a warning, never both, because
                                    // the warning test only runs when the error test fails.
                                    if (eregex.IsMatch(line))
                                    {
                                        if (record == null)
                                            record = new LogRecord();
                                        record.ErrorCount++;
                                    }
                                    else if (wwwregex.IsMatch(line))
                                    {
                                        if (record == null)
                                            record = new LogRecord();
                                        record.WarnCount++;
                                    }
                                }
                                else
                                {
                                    // Plain mode needs a space on both sides, so "\tERROR " or "
                                    // ERROR:" is not counted.
                                    if (line.Contains(" ERROR "))
                                    {
                                        if (record == null)
                                            record = new LogRecord();
                                        record.ErrorCount++;
                                    }
                                    else if (line.Contains(" WARN "))
                                    {
                                        if (record == null)
                                            record = new LogRecord();
                                        record.WarnCount++;
                                    }
                                }
                            }
                        }

                        if (record != null)
                        {
                            record.FileName = logfile;
                            this.WriteObject(record);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Open and read failures become non-terminating errors that target the file.
                    this.WriteError(new ErrorRecord(ex, "LogFileReadFailed", ErrorCategory.ReadError, logfile));
                }
            }
        }
    }
}
