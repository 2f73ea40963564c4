/*
 * Writes plugin information from the connection's plugin service. This is a single plugin looked
 * up by SymbolicName, or else every plugin, optionally reduced to those whose id equals PluginId.
 */
using System;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer.plugin;

namespace CalriZa
{
    [Cmdlet("Get", "ELOPlugin")]
    [OutputType(typeof(PluginInfo))]
    public class GetELOPluginCmd : IXCmdlet
    {
        [Parameter(Mandatory = false)]
        public String SymbolicName { get; set; }
        [Parameter(Mandatory = false)]
        public long? PluginId { get; set; }
        
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // SymbolicName takes precedence, so PluginId is ignored when both are given.
            if (!String.IsNullOrEmpty(SymbolicName))
            {
                WriteObject(Connection.IXConnection.bclient.PluginService.getPlugin(SymbolicName));
            }
            else
            {
                var plugins = Connection.IXConnection.bclient.PluginService.getPlugins();
                if (PluginId != null)
                {
                    // An id that matches no plugin leaves the list empty, and nothing is written.
                    plugins = plugins.Where(i => i.id == PluginId.Value).ToList();
                }
                foreach (var plugin in plugins)
                {
                    WriteObject(plugin);
                }
            }
        }
    }
}
