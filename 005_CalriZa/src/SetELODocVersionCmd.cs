/*
 * Edits fields of one document version in place. The document is checked out with a lock, and only
 * the first entry of its docs list is changed, and only for parameters that were supplied. The
 * whole document is then checked in with the same lock value, and omitted or empty parameters
 * leave stored values untouched.
 */
using JalteTia.IndexServer;
using System;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet("Set", "ELODocVersion")]
    public class SetELODocVersionCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Object id to update")]
        public string ObjectID { get; set; }
        [Parameter(Mandatory = true, HelpMessage = "Version id to update")]
        public string VersionID { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Version to set")]
        public string Version { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Comment to set")]
        public string Comment { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Work version")]
        public SwitchParameter WorkVersion { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Create date")]
        public DateTime? CreateDate { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Update date")]
        public DateTime? UpdateDate { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // The same lock value goes to checkoutDoc and checkinDocEnd, so the two calls must
            // stay paired.
            LockZ lZ = LockC.YES;
            var edi = Ix.checkoutDoc(ObjectID, VersionID, EditInfoC.mbDocument, lZ);
            var ver = edi.document.docs[0] as DocVersion;
            // The switch can only set the flag; leaving it off never clears an existing
            // work-version flag.
            if (WorkVersion.ToBool())
                ver.workVersion = true;
            if (!string.IsNullOrEmpty(Comment))
                ver.comment = Comment;
            if (!string.IsNullOrEmpty(Version))
                ver.version = Version;
            // The format gives 14 digits from year to second with no separators, and the DateTime
            // is formatted as given, with no time zone conversion.
            if (CreateDate!=null)
                ver.createDateIso = ((DateTime)CreateDate).ToString("yyyyMMddHHmmss");
            if (UpdateDate!=null)
                ver.updateDateIso = ((DateTime)UpdateDate).ToString("yyyyMMddHHmmss");
            Ix.checkinDocEnd(null, null, edi.document, lZ);
        }
    }
}
