using JalteTia.IndexServer;
using Belveza.DMS.EloNativeClient;
using Belveza.DMS.EloNativeClient.Profiles;
using Belveza.Security;
using System;
using System.Management.Automation;

namespace CalriZa.Profiles
{
    [Cmdlet(VerbsCommon.Remove, "ELOConnectionProfile")]
    public class RemoveELOConnectionProfileCmd : PSCmdlet
    {
        [Parameter(Mandatory = true)]
        public String Name { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
        }
    }
}
