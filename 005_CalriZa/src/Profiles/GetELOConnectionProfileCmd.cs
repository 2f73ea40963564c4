/*
 * Loads all stored connection profiles from ConfigPath and writes each one to the pipeline. When
 * Name is given, only profiles whose name, alias or id match it are written.
 */
using JalteTia.IndexServer;
using Belveza.DMS.EloNativeClient.Profiles;
using System;
using System.Linq;
using System.Management.Automation;

namespace CalriZa.Profiles
{
    [Cmdlet(VerbsCommon.Get, "ELOConnectionProfile")]
    [OutputType(typeof(IXConnectionProfile))]
    public class GetELOConnectionProfileCmd : PSCmdlet
    {
        [Parameter(Mandatory = false)]
        public String Name { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Config path where profiles are stored")]
        public String ConfigPath { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            IXConnectionProfile[] profiles = IXConnectionProfile.LoadAll(ConfigPath);
            if (!String.IsNullOrEmpty(Name))
            {
                // The filter keeps every profile that matches, so one Name can return several
                // profiles. A null or empty Name skips filtering.
                profiles = profiles.Where(i => i.MatchNameOrAliasOrId(Name)).ToArray();
            }
            foreach (var p in profiles) WriteObject(p);
        }
    }
}
