/*
 * Deletes a stored connection profile whose name, alias or id matches Name, searching the profiles
 * loaded from ConfigPath.
 */
using JalteTia.IndexServer;
using Belveza.DMS.EloNativeClient;
using Belveza.DMS.EloNativeClient.Profiles;
using Belveza.Security;
using System;
using System.Linq;
using System.Management.Automation;

namespace CalriZa.Profiles
{
    [Cmdlet(VerbsCommon.Remove, "ELOConnectionProfile")]
    public class RemoveELOConnectionProfileCmd : PSCmdlet
    {
        [Parameter(Mandatory = true)]
        public String Name { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Config path where profiles are stored")]
        public String ConfigPath { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            IXConnectionProfile profile = IXConnectionProfile.LoadAll(ConfigPath).Where(i => i.MatchNameOrAliasOrId(Name)).FirstOrDefault();
            // Only the first match is deleted, even if several profiles match. No match is
            // reported as a non-terminating ObjectNotFound error rather than an exception.
            if (profile == null)
                WriteError(new ErrorRecord(new ItemNotFoundException("Cannot resolve profile name/id " + Name), "ProfileNotFound", ErrorCategory.ObjectNotFound, Name));
            else
                profile.Delete();
        }
    }
}
