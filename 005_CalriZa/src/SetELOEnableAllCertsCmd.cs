/*
 * Calls Tools.EnableAllCerts with this cmdlet as its only argument, and what that changes is
 * decided entirely inside that helper.
 */
using System.Management.Automation;
using System.Net.Security;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOEnableAllCertsCmd")]
    public class SetELOEnableAllCertsCmd : PSCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            Tools.EnableAllCerts(this);
        }
    }
}
