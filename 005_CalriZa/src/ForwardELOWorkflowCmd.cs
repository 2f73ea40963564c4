/*
 * Provides the Forward-ELOWorkflow cmdlet, which completes one node of an active workflow and
 * chooses which successor nodes continue. FlowId and NodeId may be numbers or names. A non-numeric
 * flow is checked out to get its numeric id, and a non-numeric node is found by name in the
 * checked-out diagram. The node is then opened for editing and closed with the selected successors
 * plus the Terminate and Cancel flags.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Management.Automation;
using ExID = JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet("Forward", "ELOWorkflow")]
    public class ForwardELOWorkflowCmd : IXCmdlet
    {
        [Parameter(HelpMessage = "Workflow id", Mandatory = true)]
        public String FlowId { get; set; }

        [Parameter(HelpMessage = "Node id", Mandatory = true)]
        public String NodeId { get; set; }

        [Parameter(HelpMessage = "Cancel workflow", Mandatory = false)]
        public bool Cancel { get; set; }

        [Parameter(HelpMessage = "Terminate workflow", Mandatory = false)]
        public bool Terminate { get; set; }

        [Parameter(HelpMessage = "Activate node name", Mandatory = false)]
        public string ActivateNodeName { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            int flowId = -1;
            int nodeId = -1;

            ExID.WFDiagram wfDiag = null;
            // A non-numeric FlowId is passed to checkoutWorkFlow as given, and the diagram is kept
            // for the node search below.
            if (!int.TryParse(FlowId, out flowId))
            {
                wfDiag = (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).checkoutWorkFlow(FlowId, ExID.WFTypeC.ACTIVE, ExID.WFDiagramC.mbAll, ExID.LockC.NO);
                flowId = wfDiag.id;
            }
            if (!int.TryParse(NodeId, out nodeId))
            {
                // nodeId stays -1 unless a node name matches NodeId, ignoring case; a numeric
                // NodeId of -1 also reaches the warning.
                nodeId = -1;
                if (wfDiag == null)
                    wfDiag = (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).checkoutWorkFlow(flowId.ToString(), ExID.WFTypeC.ACTIVE, ExID.WFDiagramC.mbAll, ExID.LockC.NO);
                foreach (var node in wfDiag.nodes)
                {
                    if (string.Compare(node.name, NodeId, true) == 0)
                    {
                        nodeId = node.id;
                        break;
                    }
                }
            }

            if (nodeId == -1)
            {
                WriteWarning("Cannot find node with name/id " + NodeId);
            }
            else
            {
                List<int> succNodeIds = new List<int>();
                // beginEditWorkFlowNode supplies the successors to choose from, plus the node name
                // and comment that endEditWorkFlowNode receives back unchanged.
                var wfEditNode = (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).beginEditWorkFlowNode(flowId, nodeId, ExID.LockC.NO);
                foreach (var succ in wfEditNode.succNodes)
                {
                    // With no ActivateNodeName every successor is chosen; otherwise only those
                    // whose name matches it, ignoring case.
                    if (string.IsNullOrEmpty(ActivateNodeName) || string.Compare(ActivateNodeName, succ.name, true) == 0)
                    {
                        succNodeIds.Add(succ.id);
                    }
                }
                (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).endEditWorkFlowNode(flowId, nodeId, Terminate, Cancel, wfEditNode.node.name, wfEditNode.node.comment, succNodeIds.ToArray());
            }
        }
    }
}
