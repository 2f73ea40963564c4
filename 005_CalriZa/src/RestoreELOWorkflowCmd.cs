/*
 * Re-creates a finished workflow as a new active one. Nodes named like the completion node are
 * dropped, along with associations leading into them, and a new workflow is started either ad hoc
 * or from the template. Its nodes, associations, name, ACLs and time limits are then replaced with
 * those of the finished workflow before checkin. The new workflow id goes to the pipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsData.Restore, "ELOWorkflow")]
    public class RestoreELOWorkflowCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Flow id")]
        public string FlowId { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Node completion name")]
        public string CompletedNodeName { get; set; } = "Workflow abgeschlossen";

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            WFDiagram wfd = this.Connection.IXConnection.Ix.checkoutWorkFlow(this.FlowId, WFTypeC.FINISHED, WFDiagramC.mbAll, LockC.NO);

            List<WFNode> outNodes = new List<WFNode>();
            List<WFNodeAssoc> outAssocs = new List<WFNodeAssoc>();
            List<int> completedIds = new List<int>();

            foreach (var node in wfd.nodes)
            {
                bool completedNodeNameMatch = false;

                // The name must match exactly, including case, and every node with that name is
                // removed, not just the first.
                if (node.name == this.CompletedNodeName)
                {
                    completedNodeNameMatch = true;
                }

                if (!completedNodeNameMatch)
                {
                    outNodes.Add(node);
                }
                else
                {
                    completedIds.Add(node.id);
                }
            }

            foreach (var assoc in wfd.matrix.assocs)
            {
                // Associations starting from a removed node are kept; only those pointing to one
                // are dropped.
                if (!completedIds.Contains(assoc.nodeTo))
                {
                    outAssocs.Add(assoc);
                }
            }

            int id;

            // Either a template id of -1 or an empty template name is enough to fall back to an ad
            // hoc start.
            if (wfd.templateId == -1 || string.IsNullOrEmpty(wfd.templateName))
            {
                this.WriteVerbose("Starting new ad hoc workflow");
                id = this.Connection.IXConnection.Ix.startAdHocWorkFlow(wfd.name, wfd.objId, new string[] { "0" }, "replay", false, false, "0", null, "0", null, null);
            }
            else
            {
                this.WriteVerbose("Starting workflow from template");
                id = this.Connection.IXConnection.Ix.startWorkFlow(wfd.templateName, wfd.name, wfd.objId);
            }
            // The new workflow is read back by its id so that the finished workflow's nodes and
            // associations, with their ids as they were, can replace those of the started one.
            var newWf = this.Connection.IXConnection.Ix.checkoutWorkFlow(id.ToString(), WFTypeC.ACTIVE, WFDiagramC.mbAll, LockC.NO);

            newWf.nodes = outNodes.ToArray();
            newWf.matrix.assocs = outAssocs.ToArray();

            newWf.name = wfd.name;
            newWf.nameTranslationKey = wfd.nameTranslationKey;
            newWf.acl = wfd.acl;
            newWf.aclItems = wfd.aclItems;
            newWf.activeAcl = wfd.activeAcl;
            newWf.activeAclItems = wfd.activeAclItems;
            newWf.timeLimit = wfd.timeLimit;
            newWf.timeLimitEscalations = wfd.timeLimitEscalations;
            newWf.timeLimitIso = wfd.timeLimitIso;

            // templateId and templateName are only for the record
            newWf.templateId = wfd.templateId;
            newWf.templateName = wfd.templateName;

            this.Connection.IXConnection.Ix.checkinWorkFlow(newWf, WFDiagramC.mbAll, LockC.NO);

            this.WriteObject(id);
        }
    }
}
