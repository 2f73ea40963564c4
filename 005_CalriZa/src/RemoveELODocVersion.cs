/*
 * Removes versions of an ELO document through the index server connection provided by IXCmdlet.
 * When DocumentID is set, it takes precedence and only the first version in the checked-out
 * document is flagged as deleted. When ObjectID is set, exactly one of AllVersions or
 * InactiveVersions must be given; otherwise a warning is written and nothing changes.
 * InactiveVersions flags every version except the work version, which can instead receive a new
 * version label and comment. AllVersions calls deleteSord with options that target document
 * versions only.
 */
using System;
using System.Management.Automation;
using System.Xml.XPath;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Remove, "ELODocVersion")]
    public class RemoveELODocVersion : IXCmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "remove all versions")]
        public SwitchParameter AllVersions { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "remove all inactive versions")]
        public SwitchParameter InactiveVersions { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "document id to remove")]
        public string DocumentID { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "object id to remove")]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Version to set")]
        public string Version { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Comment to set")]
        public string Comment { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // remove single version
            if (!String.IsNullOrEmpty(this.DocumentID))
            {
                // The document is checked out with a lock, and the edited version list is sent
                // back with checkinDocEnd.
                EditInfo editInfo = this.Connection.IXConnection.Ix.checkoutDoc(null, this.DocumentID, EditInfoC.mbDocument,
                    LockC.YES);
                editInfo.document.docs[0].deleted = true;

                this.Connection.IXConnection.Ix.checkinDocEnd(
                    editInfo.sord,
                    SordC.mbMinDocVersion,
                    editInfo.document,
                    LockC.YES
                    );
            }
            else if (!String.IsNullOrEmpty(this.ObjectID))
            {
                bool removeInactive = false;
                bool removeAll = false;

                // IsPresent combined with ToBool means that -InactiveVersions:$false counts as not
                // given.
                if (this.InactiveVersions.IsPresent)
                    removeInactive = this.InactiveVersions.ToBool();

                if (this.AllVersions.IsPresent)
                    removeAll = this.AllVersions.ToBool();

                if (removeAll && removeInactive)
                    this.WriteWarning("AllVersions/InactiveVersions cannot be supplied together");
                else if (!removeAll && !removeInactive)
                    this.WriteWarning("Either AllVersions or InactiveVersions must be supplied");
                else if (removeInactive)
                {
                    EditInfo editInfo = this.Connection.IXConnection.Ix.checkoutDoc(this.ObjectID, "-1", EditInfoC.mbDocument,
                        LockC.YES);

                    foreach (DocVersion d in editInfo.document.docs)
                    {
                        // The work version is kept; Version and Comment change it only when they
                        // were passed, so omitted values keep the current text.
                        if (d.workVersion)
                        {
                            if (this.Version != null)
                                d.version = this.Version;
                            if (this.Comment != null)
                                d.comment = this.Comment;
                        }
                        else
                            d.deleted = true;
                    }

                    this.Connection.IXConnection.Ix.checkinDocEnd(
                        editInfo.sord,
                        SordC.mbMinDocVersion,
                        editInfo.document,
                        LockC.YES
                        );
                }
                else if (removeAll)
                {
                    // This path neither checks out nor locks the object, unlike the two
                    // checkinDocEnd paths.
                    DeleteOptions opts = new DeleteOptions();
                    opts.deleteDocumentVersionsOnly = true;
                    opts.deleteFinally = false;
                    this.Connection.IXConnection.Ix.deleteSord(null, this.ObjectID, LockC.NO, opts);
                }
            }
        }
    }
}
