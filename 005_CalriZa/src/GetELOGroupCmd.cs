/*
 * Declares the Get-ELOGroup command on top of UserGetCmdlet. It adds a Members switch that hides
 * the inherited member of that name, and a Recursive switch.
 */
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
	[Cmdlet("Get", "ELOGroup")]
    [CmdletDescription("Retrieves information about an ELO group")]
    [OutputType(typeof(IXUserInfo))]
    public class GetELOGroupCmd : UserGetCmdlet
    {

        [Parameter(Mandatory=false, HelpMessage="User name")]
        public new SwitchParameter Members { get; set; }

        [Parameter(Mandatory=false, HelpMessage="Recursive")]
        public SwitchParameter Recursive { get; set; }

    }
}
