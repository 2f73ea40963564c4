/*
 * Unlocks a user. The class adds no members, so all parameters and behaviour come from
 * UserLockCmdlet.
 */
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Security;
namespace CalriZa
{
    [Cmdlet(VerbsCommon.Unlock, "ELOUser")]
    public class UnlockELOUserCmd : UserLockCmdlet
    {
    }
}
