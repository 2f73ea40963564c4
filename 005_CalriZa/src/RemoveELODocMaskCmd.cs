/*
 * Deletes the document mask MaskId on the server and writes a confirmation message.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Remove, "ELODocMask")]
    public class RemoveELODocMaskCmd:IXCmdlet
    {
        #region Properties
        [Parameter(Mandatory = true, 
            HelpMessage = "Mask id to delete")]
        public String MaskId { get; set; }
        [Parameter(Mandatory = false, 
            HelpMessage = "Assign mask id")]
        public String AssignMaskId { get; set; } = "0";
        #endregion
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // AssignMaskId goes to the server as the second argument, "0" when omitted, and no
            // lock is held. The message is written only when this call returns without throwing.
            Connection.IXConnection.Ix.deleteDocMask(MaskId, AssignMaskId, 
                JalteTia.IndexServer.LockC.NO);
            WriteObject("Mask " + MaskId + " has been deleted");
        }
    }
}
