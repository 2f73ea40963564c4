/*
 * Checks out one repository object by id and writes it as an EditInfo, as its Sord, or as an
 * ELORepositoryNode. Switch parameters widen the checkout mask by OR-ing bits into the EditInfo
 * part or its sordZ part before the single checkoutDoc call. SetVariables additionally calls
 * ApplyVariables on the sord with this cmdlet before output.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Utils;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOObject")]
    [OutputType(typeof(EditInfo))]
    [OutputType(typeof(Sord), ParameterSetName = new string[] { "ReturnSord" })]
    public class GetELOObjectCmd : IXCmdlet
    {
        [Parameter(Mandatory=false)]
        public SwitchParameter AllVersions { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter Attachments { get; set; }

        // AllowEmptyString lets an empty id through binding, and it is passed to checkoutDoc
        // unchanged.
        [Parameter(Mandatory = true)]
        [AllowEmptyString()]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter Notes { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter ReplNames { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter RefPaths { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter AclItems { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter PhysicalPath { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter SetVariables { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter ReturnSord { get; set; }

        // Passed as the second argument of checkoutDoc; AllVersions overwrites it with "-1".
        [Parameter(Mandatory=false)]
        public string DocumentId { get; set; }


        [Parameter(Mandatory = false)]
        public SwitchParameter AsRepositoryNode { get; set; }
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            EditInfo info = null;
            // Starts from EditInfoC.mbSordDoc. Each switch below ORs one fixed bit into mask.bset
            // or mask.sordZ.bset, so several switches combine.
            EditInfoZ mask = EditInfoC.mbSordDoc;
            // AllVersions takes precedence over any DocumentId the caller passed.
            if (AllVersions.IsPresent && AllVersions.ToBool())
                DocumentId = "-1";
            if (Notes.IsPresent && Notes.ToBool())
                mask.bset |= 2048L;
            if (Attachments.IsPresent && Attachments.ToBool())
                mask.bset |= 128L;
            if (ReplNames.IsPresent && ReplNames.ToBool())
                mask.bset |= 512L;
            if (RefPaths.IsPresent && RefPaths.ToBool())
                mask.sordZ.bset |= 576460752303423488L;
            if (AclItems.IsPresent && AclItems.ToBool())
                mask.sordZ.bset |= 1125899906842624L;
            if (PhysicalPath.IsPresent && PhysicalPath.ToBool())
                mask.sordZ.bset |= 72057594037927936L;
            // The single server call, made without a lock and with the mask built above.
            info = Connection.IXConnection.Ix.checkoutDoc(ObjectID, DocumentId, mask, LockC.NO);

            if (SetVariables.ToBool())
                info.sord.ApplyVariables(this);

            // AsRepositoryNode wins over ReturnSord, which wins over the default EditInfo output.
            // The node is built from the sord, the same sordZ mask used for the checkout, and the
            // connection's IXWrapper.
            if(AsRepositoryNode.ToBool())
            {
                WriteObject(new ELORepositoryNode(info.sord, mask.sordZ, Connection.IXWrapper));
            }
            else if (ReturnSord.ToBool())
            {
                WriteObject(info.sord);
            }
            else
            {
                WriteObject(info);
            }
        }

    }
}
