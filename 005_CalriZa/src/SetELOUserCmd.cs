/*
 * Updates a user through UserSetCmdlet.ExecuteCommand with CommandType.Auto and false. The cmdlet
 * declares Int32 as its output type.
 */
using System;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Security;
namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOUser")]
    [OutputType(typeof(Int32))]
    public class SetELOUserCmd : UserSetCmdlet
    {
        override protected void ProcessRecord()
        {
            base.ProcessRecord();
            ExecuteCommand(CommandType.Auto, false);
        }
    }
}
