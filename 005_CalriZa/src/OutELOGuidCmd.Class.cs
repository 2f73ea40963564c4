/*
 * Scans a text file line by line for GUID-shaped strings and emits each distinct one once, either
 * to the pipeline or appended to an output file. Reading stops and returns at end of file, and the
 * using block closes the reader.
 */
using System.Collections.Generic;
using System.Management.Automation;
using System.Text.RegularExpressions;
using System.IO;

namespace CalriZa
{
    [Cmdlet(VerbsData.Out, "ELOGuid")]
    [OutputType(typeof(string))]
    public class OutELOGuidCmd: PSCmdlet
    {
        // Properties
        [Parameter(Mandatory=true)]
        public string InputFile
        { get; set; }

        [Parameter(Mandatory = false)]
        public string OutputFile
        { get; set; }

        // Methods
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // Seen values are tracked by exact text, so the same GUID with and without brackets,
            // or in different letter case, is emitted twice.
            Dictionary<string, string> keys = new Dictionary<string, string>();
            // The pattern is anchored to whole lines, so a line counts only if it consists of
            // nothing but a GUID, optionally bracketed and with optional hyphens.
            Regex re = new Regex("(?im)^[\\((]?[0-9A-F]{8}[-]?(?:[0-9A-F]{4}[-]?){3}[0-9A-F]{12}[)\\)]?$");
            using (StreamReader reader = new StreamReader(this.InputFile))
            {
                while (true)
                {
                    string input = reader.ReadLine();
                    if (input == null)
                    {
                        return;
                    }
                    foreach (Match match in re.Matches(input))
                    {
                        string str2 = match.Groups[0].Value;
                        if (!keys.ContainsKey(str2))
                        {
                            keys.Add(str2, "1");
                            if (!string.IsNullOrEmpty(this.OutputFile))
                            {
                                // Each value is appended with a CRLF, and any content already in
                                // the output file is kept.
                                File.AppendAllText(this.OutputFile, str2 + "\r\n");
                            }
                            else
                            {
                                this.WriteObject(str2);
                            }
                        }
                    }
                }
            }
        }
    }
}
