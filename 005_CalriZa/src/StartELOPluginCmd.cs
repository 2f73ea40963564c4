using System.Management.Automation;
using Extensions = CalriZa.Extensions;

namespace CalriZa
{
    /// <summary>
    /// Start an ELO plugin (JAR)
    /// </summary>
    [Cmdlet(VerbsLifecycle.Start, "ELOPlugin")]
    public class StartELOPluginCmd : IXCmdlet
    {
        /// <summary>
        /// Define plugin by symbolic name
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "BySymName")]
        public string SymbolicName { get; set; }

        /// <summary>
        /// Define plugin by id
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

            Connection.IXConnection.bclient.PluginService.start(PluginId);
            WriteVerbose($"Plugin ({PluginId}) started");
        }
    }
}
