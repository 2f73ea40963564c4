/*
 * Registers Lock-ELOUser; UserLockCmdlet supplies all behaviour.
 */
using Belveza.Management.Services;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Lock, "ELOUser")]
    public class LockELOUserCmd : UserLockCmdlet
    {
    }
}
