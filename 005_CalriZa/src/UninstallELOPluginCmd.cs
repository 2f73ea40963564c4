using System.Management.Automation;
using Extensions = CalriZa.Extensions;

namespace CalriZa
{
    /// <summary>
    /// Uninstalls the ELO plugin (JAR)
    /// </summary>
    [Cmdlet(VerbsLifecycle.Uninstall, "ELOPlugin")]
    public class UninstallELOPluginCmd : IXCmdlet
    {
        /// <summary>
        /// Symbolic name of the plugin to uninstall
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "BySymName")]
        public string SymbolicName { get; set; }

        /// <summary>
        /// Plugin id of the plugin to uninstall
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ByPluginId")]
        public long PluginId { get; set; }

        /// <summary>
        /// Process record
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            if (ParameterSetName == "BySymName")
            {
                WriteVerbose($"Checking for plugin with name {SymbolicName}");

                var plugin = Connection.IXConnection.bclient.PluginService.getPlugin(SymbolicName);
                PluginId = plugin.id;
            }

            Connection.IXConnection.bclient.PluginService.uninstall(PluginId);

            WriteVerbose($"Plugin ({PluginId}) uninstalled");
        }
    }
}
