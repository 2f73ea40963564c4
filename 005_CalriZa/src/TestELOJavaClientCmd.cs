/*
 * Checks the registry for a COM server registered under ProgId and, with ReturnVersion, reports a
 * client version instead. Without the switch, it writes true or false depending on whether
 * ProgId\CLSID exists under HKEY_CLASSES_ROOT. With the switch, it reads the CLSID's LocalServer32
 * command line, takes its executable, and writes the product version of ELOClient.exe three
 * folders up. It writes null when any of those steps fails.
 */
using Microsoft.Win32;
using Belveza.FileImporter4ELO.Tools;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOJavaClient")]
    [global::System.Management.Automation.OutputType(typeof(bool))]
    [global::System.Management.Automation.OutputType(typeof(string), ParameterSetName = new string[] { "ReturnVersion" })]
    public class TestELOJavaClientCmd : PSCmdlet
    {
        private const string CONST_PROGID_DEFAULT = "jniwrapper.elocomserver";

        [Parameter(Mandatory = false)]
        public SwitchParameter ReturnVersion { get; set; }

        [Parameter(Mandatory = false)]
        public string ProgId { get; set; } = CONST_PROGID_DEFAULT;

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Starts as false, so a missing ProgId gives false in both modes, including
            // ReturnVersion.
            Object ret = false;
            // check if a COM server is registered for the Java progid
            using (var jcl = Registry.ClassesRoot.OpenSubKey(ProgId + "\\CLSID"))
            {
                if (jcl != null)
                {
                    string sGUID = jcl.GetValue(string.Empty) as string; // get CLSID default value                    

                    if (ReturnVersion.ToBool())
                    {
                        // From here on, any failed step (no LocalServer32, empty path, missing
                        // file) leaves null.
                        ret = null;
                        using (var ifl = Registry.ClassesRoot.OpenSubKey("CLSID\\" + sGUID + "\\LocalServer32"))
                        {
                            string path = ifl?.GetValue(string.Empty) as string;
                            if (!String.IsNullOrEmpty(path))
                            {
                                // The registry value may be quoted or carry arguments, so it is
                                // split into command-line parts first.
                                string[] commandParts = CommandLineHelper.SplitArgs(path);

                                if (commandParts.Length > 0)
                                {
                                    var srvpath = commandParts[0]; // assume only the path of the executable is the first entry whatever we return from the registry                    
                                    if (File.Exists(srvpath))
                                    {
                                        // Climbs three directories from the executable:
                                        // C:\A\B\C\srv.exe gives C:\A, then C:\A\ELOClient.exe.
                                        var eloclientdir = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(srvpath)));
                                        eloclientdir = Path.Combine(eloclientdir, "ELOClient.exe");
                                        if (File.Exists(eloclientdir))
                                        {
                                            var vinfo = FileVersionInfo.GetVersionInfo(eloclientdir);
                                            ret = vinfo.ProductVersion.ToString();
                                        }
                                        else
                                            WriteVerbose("Missing file: " + eloclientdir);
                                    }
                                }
                            }
                        }

                    }
                    else
                        ret = true;
                }
            }

            WriteObject(ret);
        }
    }
}
