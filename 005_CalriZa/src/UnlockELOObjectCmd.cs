/*
 * Unlocks one object on the session's connection through PELRIRIOWrapper.UnlockSord. The wrapper
 * is disposed afterwards.
 */
using System;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
namespace CalriZa
{
    [Cmdlet(VerbsCommon.Unlock, "ELOObject")]
    public class UnlockELOObjectCmd : IXCmdlet
    {
        [Parameter(
            Mandatory = false,
            HelpMessage = "Object id to unlock")]
        public String ObjectID { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Force unlocking object (default = true)")]
        public Boolean Force { get; set; } = true;

        override protected void ProcessRecord()
        {
            base.ProcessRecord();
            using (PELRIRIOWrapper elo = new PELRIRIOWrapper(this.Connection.IXConnection.Ix))
            {
                // ObjectID is not mandatory and is passed as it stands, even when it is null.
                elo.UnlockSord(this.ObjectID, this.Force);
            }
        }
    }
}
