/*
 * Creates a new folder node or a new document under a parent and writes it. An empty ParentID
 * becomes "0". If no wrapper is given, a new one is created. Either way the wrapper is stored on
 * the returned node, so later calls on that node use the same wrapper.
 */
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.New, "ELORepositoryNode")]
    [OutputType(typeof(Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELORepositoryNode))]
    public class NewELORepositoryNodeCmd : IXCmdlet
    {
        [Parameter(Mandatory=false)]
        public string ParentID
        {get;set;}

        [Parameter(Mandatory=false)]
        public string MaskID
        {get;set;}

        [Parameter(Mandatory=false)]
        public PELRIRIOWrapper IXWrapper
        {get;set;}

        [Parameter(Mandatory=false)]
        public SwitchParameter Document
        {get;set;}


        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            if (string.IsNullOrEmpty(this.ParentID))
                this.ParentID="0";

            if (this.IXWrapper==null)
                this.IXWrapper = this.Connection.CreateIXWrapper();

            Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELORepositoryNode nd = null;

            // MaskID is only passed to CreateNode; the Document branch ignores it.
            if (this.Document.ToBool())
                nd=this.IXWrapper.CreateDocument(this.ParentID);
            else
                nd = this.IXWrapper.CreateNode(this.ParentID, false, this.MaskID);

            nd.IXWrapper=this.IXWrapper;

            this.WriteObject(nd);
        }

    }
}
