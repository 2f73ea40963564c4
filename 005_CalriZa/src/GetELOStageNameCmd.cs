/*
 * Writes the server's stage name, obtained by calling a registered IX function with an empty
 * argument, only when Connection reports the plugins installed. Otherwise it writes a warning and
 * no object.
 */
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Gets the stage name of the current server.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "ELOStageName")]
    [OutputType(typeof(string))]
    public class GetELOStageNameCmd : IXCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            if (Connection.PluginsInstalled)
            {
                WriteObject(Connection.IXConnection.Ix.executeRegisteredFunctionString("RF_SYLERIXTools_OSGI_getStageName", string.Empty));
            }
            else
            {
                WriteWarning("SYLERIX IX Plugins not installed. Cannot get stage name");
            }

        }
    }
}
