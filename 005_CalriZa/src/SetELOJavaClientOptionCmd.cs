/*
 * For two fixed program identifiers, looks up the class id stored as the default value of their
 * CLSID subkey under HKEY_CLASSES_ROOT. It warns for each one whose subkey is missing or whose
 * class id is empty. The lookup runs only when at least one of the three options is passed;
 * otherwise the cmdlet writes a single warning instead.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Management.Automation;

using JalteTia.IndexServer;
using Belveza.Parsers.Expressions;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Auth;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Newtonsoft.Json;
using Microsoft.Win32;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOJavaClientOption")]
    public class SetELOJavaClientOptionCmd : System.Management.Automation.Cmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Set min heap size")]
        public int? MinHeapSize { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Set max heap size")]
        public int? MaxHeapSize { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Enable/disable terminal server mode")]
        public bool? TerminalServer { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // The nullable parameters tell "not passed" apart from zero or false, so -MaxHeapSize
            // 0 or -TerminalServer $false still counts as an option.
            if (TerminalServer.HasValue || MaxHeapSize.HasValue || MinHeapSize.HasValue)
            {
                var tsmode = TerminalServer.GetValueOrDefault();

                string[] progids = new string[] { "elo.enterprise", "jniwrapper.elocomserver" };

                foreach (var pgid in progids)
                {
                    // OpenSubKey returns null when the subkey does not exist, and the using block
                    // disposes the key on every iteration, including the continue paths.
                    using (RegistryKey rk2 = Registry.ClassesRoot.OpenSubKey(pgid + @"\CLSID"))
                    {
                        if (rk2 == null)
                        {
                            WriteWarning("Cannot find registry key for progid " + pgid);
                            continue;
                        }
                        // An empty name reads the key's default value; a missing default yields
                        // null, which the next check treats like an empty string.
                        string clsid = (string)rk2.GetValue("");
                        if (string.IsNullOrEmpty(clsid))
                        {
                            WriteWarning("Class id for " + pgid + " is empty");
                            continue;
                        }
                    }
                }
            }
            else
                WriteWarning("No option has been specified");
        }
    }
}
