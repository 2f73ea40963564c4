/*
 * Hands all of its work to UserSetCmdlet.ExecuteCommand with CommandType.Auto and true.
 * SetELOUserCmd calls the same method with false.
 */
using System;
using JalteTia.IndexServer;
using Belveza.PowerShell;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOGroup")]
    public class SetELOGroupCmd : UserSetCmdlet
    {
        [Parameter]
        public Boolean OptionGroup { get; set; } = false;

        override protected void ProcessRecord()
        {
            base.ProcessRecord();
            ExecuteCommand(CommandType.Auto, true);
        }
    }
}
