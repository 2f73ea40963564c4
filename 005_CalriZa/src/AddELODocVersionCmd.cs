using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System;
using System.IO;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// The Add-ELODocVersion command
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "ELODocVersion")]
    public class AddELODocVersionCmd : IXCmdlet
    {
        #region auto properties
        /// <summary>
        /// Gets or sets the filename to add as a new version
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "File name to import")]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the filesTream to add as a new version
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "File stream to import")]
        public Stream FileStream { get; set; }

        /// <summary>
        /// Gets or sets the version string
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Version to set")]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the version comment
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Comment to set")]
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the object id
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ByObjectId", HelpMessage = "Object id to update")]
        public string ObjectID { get; set; }

        /// <summary>
        /// Gets or sets the optional path ID to defien where the document will be stored
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Path id to store new document version")]
        public string PathID { get; set; }

        /// <summary>
        /// Gets or sets the signature file name
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Signature file to import")]
        public string SigFileName { get; set; }

        /// <summary>
        /// Gets or sets the create date
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Create date")]
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Gets or sets the update date
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Update date")]
        public DateTime? UpdateDate { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "ByDocumentID", HelpMessage = "Document id to update")]
        public string DocumentID { get; set; }
        #endregion

        #region methods
        public string ProcessDirect(IXConnection ixConn)
        {
            using (PELRIRIOWrapper ixWrapper = new PELRIRIOWrapper(ixConn.Ix))
            {
                ELOStoreDocumentOptions stDocOptions = new ELOStoreDocumentOptions();
                if (Comment != null)
                    stDocOptions.Comment = Comment;
                if (Version != null)
                    stDocOptions.Version = Version;
                if (!String.IsNullOrEmpty(DocumentID))
                    stDocOptions.DocumentGUID = DocumentID;
                else
                    stDocOptions.ObjectID = ObjectID;
                stDocOptions.FileName = FileName;
                stDocOptions.SigFileName = SigFileName;
                stDocOptions.CreateDate = CreateDate;
                stDocOptions.UpdateDate = UpdateDate;
                stDocOptions.FileStream = FileStream;
                if (PathID != null)
                {
                    stDocOptions.DocPathID = PathID;
                }
                ixWrapper.StoreDocumentVersion(stDocOptions);

                return stDocOptions.DocumentGUID;
            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            WriteObject(ProcessDirect(Connection.IXConnection));
        }
        #endregion
    }
}
