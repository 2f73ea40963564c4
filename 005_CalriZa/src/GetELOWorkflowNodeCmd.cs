/*
 * Finds nodes in one workflow diagram by numeric id, by name, or as the current "next" nodes,
 * optionally narrowed by node type and by enter or exit script name, and writes each match. The
 * whole diagram is checked out without a lock, scanned once to collect candidates, and then
 * filtered. Having no match left raises an exception.
 */
using JalteTia.IndexServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOWorkflowNode")]
    [OutputType(typeof(WFNode))]
    public class GetELOWorkflowNodeCmd : IXCmdlet
    {

        [Parameter(Mandatory = true, HelpMessage = "Workflow id")]
        public string FlowId { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Node id")]
        public string NodeId { get; set; }

        /// <summary>
        /// Matched case-insensitively against public static fields of WFTypeC through reflection,
        /// so "active" selects WFTypeC.ACTIVE. ACTIVE is also the default when the value is empty.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Workflow type (ACTIVE|TEMPLATE|FINISHED)")]
        public string WorkflowType { get; set; }
        [Parameter(Mandatory = false)]
        public Belveza.Runtime.Wrappers.ELOIndexServerBS.WorkflowNodeType? NodeType { get; set; }

        [Parameter(Mandatory = false)]
        public string ScriptName { get; set; }
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            WFTypeZ type = WFTypeC.ACTIVE;
            if (!string.IsNullOrEmpty(WorkflowType))
            {
                System.Reflection.FieldInfo info = typeof(WFTypeC).GetField(WorkflowType, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                if (info != null)
                {
                    type =((WFTypeZ)info.GetValue(null));

                }
                else
                {
                    // An unknown type name stops the cmdlet before any server call.
                    throw new Exception("Invalid workflow type " + WorkflowType);
                }
            }
            WFDiagram diag = Connection.IXConnection.Ix.checkoutWorkFlow(FlowId, type, WFDiagramC.mbAll, LockC.NO);


            WFNode node = null;

            // A numeric NodeId matches nd.id, e.g. "3". A non-numeric one sets intId to -2, which
            // means a case-sensitive lookup by node name, e.g. "Approve". The value "-1" selects
            // every node whose isNext is 1 instead of a node with id -1.
            int intId;
            if (!int.TryParse(NodeId, out intId))
            {
                intId = -2;
            }

            // Every match is kept, so several nodes sharing a name, or several next nodes, all
            // reach the output.
            List<WFNode> nodes = new List<WFNode>();

            foreach (WFNode nd in diag.nodes)
            {
                if (intId == -1)
                {
                    if (nd.isNext == 1)
                    {
                        node = nd;
                        nodes.Add(node);
                    }
                }
                else
                {
                    if (nd.id == intId || (intId == -2 && nd.name == NodeId))
                    {
                        node = nd;
                        nodes.Add(node);
                    }
                }
            }

            IList<WFNode> outNodes = nodes;

            // A node passes if its onEnter or onExit equals ScriptName, ignoring case.
            if (!string.IsNullOrEmpty(ScriptName))
                outNodes = outNodes.Where(i => string.Compare(i.onEnter, ScriptName, true) == 0 || string.Compare(i.onExit, ScriptName, true) == 0).ToList();

            // Compares the node's integer type with the enum value cast to int.
            if (NodeType.HasValue)
                outNodes = outNodes.Where(i => i.type == (int)NodeType.Value).ToList();

            // Checked after filtering, so a node that exists but fails the ScriptName or NodeType
            // filter also raises this exception.
            if (outNodes.Count == 0)
                throw new Exception("Cannot find node " + NodeId + ", " + NodeType.ToString());



            foreach (WFNode nd in outNodes)
            {
                WriteObject(nd);
            }
        }
    }



}
