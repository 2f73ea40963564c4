/*
 * Asks the index server, through registered functions, which stage it is in, and writes true when
 * that matches the requested test. A stage name is compared case-insensitively. The production and
 * development switches require the function to return "true" in any casing. Without the plugins
 * flagged as installed on the connection, only a warning is written and the result is false.
 */
using JalteTia.IndexServer;
using System;
using System.Management.Automation;
using Belveza.FileImporter4ELO.Config;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Domains;
using Belveza.Utils;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOStage", ConfirmImpact = ConfirmImpact.Medium)]
    [global::System.Management.Automation.OutputType(typeof(bool))]
    public class TestELOStageCmd : IXCmdlet
    {
        [Parameter(Mandatory = false, ParameterSetName = "StageName", HelpMessage = "Stage name to test against")]
        public string StageName { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "SwitchProd", HelpMessage = "Check if we are in a production stage")]
        public SwitchParameter Production { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "SwitchDev", HelpMessage = "Check if we are in a development stage")]
        public SwitchParameter Development { get; set; }

        protected override void ProcessRecord()
        {                    
            base.ProcessRecord();

            // False is also the result when no parameter is given, since none of the branches
            // runs.
            bool ret = false;                                                        
            if (Connection.PluginsInstalled == true)
            {
                var ix = Connection.IXConnection.Ix;
                if (!String.IsNullOrEmpty(StageName))
                {
                    var res = ix.executeRegisteredFunctionString("RF_SWXTools_OSGI_getStageName", string.Empty); // This functions might not exists !POSSIBLE BREAKING CHANGE!
                    // A server result "PROD" matches StageName "prod", and a null result never
                    // matches a non-empty name.
                    ret = String.Compare(res, StageName, true) == 0;
                }
                else if(Production.ToBool())
                {
                    var res = ix.executeRegisteredFunctionString("RF_SWXTools_OSGI_isProductionStage", string.Empty); // This functions might not exists !POSSIBLE BREAKING CHANGE!
                    // Any other result, including null, counts as false.
                    ret = String.Compare(res, "true", true) == 0;
                }
                else if (Development.ToBool())
                {
                    var res = ix.executeRegisteredFunctionString("RF_SWXTools_OSGI_isDevelopmentStage", string.Empty); // This functions might not exists !POSSIBLE BREAKING CHANGE!
                    ret = String.Compare(res, "true", true) == 0;
                }
            }
            else
                WriteWarning("SWX IX Plugins not installed. Cannot get stage name/no stage functions available");

            WriteObject(ret);            
        }
    }
}
