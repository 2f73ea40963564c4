/*
 * Registers Get-ELOUser; its behaviour comes entirely from UserGetCmdlet.
 */
using System.Management.Automation;
using Belveza.Management.Services;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOUser")]
    [CmdletDescription("Retrieve information about an ELO user")]
    [OutputType(typeof(IXUserInfo))]
    public class GetELOUserCmd : UserGetCmdlet
    {
    }
}
