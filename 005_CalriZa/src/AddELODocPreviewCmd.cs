using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// The Add-ELODocPreview command
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "ELODocPreview")]
    public class AddELODocPreviewCmd : IXCmdlet
    {
        #region auto properties
        /// <summary>
        /// Gets or sets the object id
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Object ID")]
        public string ObjectID { get; set; }

        /// <summary>
        /// Gets or sets the file name of the preview file
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "File name to import")]
        public string FileName { get; set; }
        #endregion

        #region methods
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            using (PELRIRIOWrapper ixWrapper = new PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                ixWrapper.StoreDocumentPreview(ObjectID, FileName);
            }
        }
        #endregion
    }
}
