/*
 * Inserts one node into an existing workflow next to a named reference node. It hands every
 * parameter to PELRIRIOWrapper.InsertWorkflowNode, which does the work on the current index server
 * connection.
 */
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Shared.Objects;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Add, "ELOWorkflowNode")]
    public class AddELOWorkflowNodeCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public string FlowId { get; set; }

        [Parameter(Mandatory = true)]
        public string NodeName { get; set; }

        [Parameter(Mandatory = false)]
        public string NodeComments { get; set; }

        [Parameter(Mandatory = false)]
        public string NodeProperties { get; set; }

        [Parameter(Mandatory = false)]
        public string NodeIcon { get; set; }

        [Parameter(Mandatory = true)]
        public string ReferenceNodeName { get; set; }

        /// <summary>
        /// When the caller omits them, BeforeOrAfter is 1, YesOrNo is false, PosX and PosY are null
        /// and NodeType is TechnicalTask. All of them are passed through to the wrapper unchanged.
        /// </summary>
        [Parameter(Mandatory = false)]
        public int BeforeOrAfter { get; set; } = 1;

        [Parameter(Mandatory = false)]
        public bool YesOrNo { get; set; } = false;
        [Parameter(Mandatory = false)]
        public int? PosX { get; set; } = null;
        [Parameter(Mandatory = false)]
        public int? PosY { get; set; } = null;
        [Parameter(Mandatory = false)]
        public ELONodeType NodeType { get; set; } = ELONodeType.TechnicalTask;

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // The wrapper is created for each record and disposed as soon as the insert returns,
            // even if the insert throws.
            using (PELRIRIOWrapper wrapper = new PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                wrapper.InsertWorkflowNode(FlowId, ReferenceNodeName, this.BeforeOrAfter, this.YesOrNo, NodeName, null, NodeComments, PosX, PosY, NodeProperties,NodeIcon, this.NodeType);
            }
        }
    }
}
