/*
 * Checks out the document ObjectID with its version list and writes each DocVersion to the
 * pipeline separately.
 */
using System;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELODocVersion")]
    [OutputType(typeof(DocVersion))]
    public class GetELODocVersionCmd : IXCmdlet
    {

        #region Properties
        [Parameter(Mandatory = true, 
            HelpMessage = "Object id to retrieve")]
        public String ObjectID { get; set; }
        [Parameter(Mandatory = false, 
            HelpMessage = "Version id to update")]
        public String VersionID { get; set; } = "-1";
        #endregion
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // No lock is taken, so others can still edit the document.
            EditInfo ei = Connection.IXConnection.Ix.checkoutDoc(ObjectID, VersionID, EditInfoC.mbDocument, 
                LockC.NO);
            foreach (DocVersion dv in ei.document.docs)
            {
                WriteObject(dv);
            }
        }
    }
}
