/*
 * Json.NET deserializes the file's top-level object into name/value pairs. Each pair sets one
 * session variable, replacing any variable of the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.IO;
using Newtonsoft.Json;

namespace CalriZa
{
    /// <summary>
    /// Imports config properties from a JSON file into session variables
    /// </summary>
    [Cmdlet("Import", "ELOConfig")]
    public class ImportELOConfigCmd : PSCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "JSON file holding config properties")]
        public String FileName { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // A missing file is skipped without a message. A JSON null yields no entries, and
            // nested objects arrive as Json.NET token objects rather than hashtables.
            if (File.Exists(FileName))
            {
                String content = File.ReadAllText(FileName);
                Dictionary<String, Object> d = JsonConvert.DeserializeObject<Dictionary<String, Object>>(content);
                foreach (var entry in d ?? new Dictionary<String, Object>())
                {
                    WriteVerbose("Settings " + entry.Key + " --> " + entry.Value?.ToString());
                    SessionState.PSVariable.Set(entry.Key, entry.Value);
                }
            }
        }
    }
}
