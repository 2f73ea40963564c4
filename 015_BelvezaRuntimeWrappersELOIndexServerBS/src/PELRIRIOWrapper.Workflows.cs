/*
 * Workflows: starting a workflow compiled from its template with values filled in, inserting a
 * node into a workflow, and the users of an object's workflows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Shared.Objects;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public partial class PELRIRIOWrapper
    {
        private const int NODE_DISTANCE = 100;

        /// <summary>
        /// Starts a workflow from a template on an object, with each dictionary key (such as
        /// "{Invoice.number}") replaced by its value in the names, comments, properties and scripts
        /// of the nodes and in the workflow's name. Returns the new workflow's id.
        /// </summary>
        public int CompileWorkflow(string objId, string templateName, string instanceName, IDictionary<string, object> dictionary)
        {
            string name = Compile(instanceName, dictionary);
            int flowId = m_ix.startWorkFlow(templateName, name, objId);
            if (dictionary == null || dictionary.Count == 0)
                return flowId;

            WFDiagram diagram = m_ix.checkoutWorkFlow(flowId.ToString(), WFTypeC.ACTIVE, WFDiagramC.mbAll, LockC.YES);
            try
            {
                diagram.name = Compile(diagram.name, dictionary);
                foreach (WFNode node in diagram.nodes ?? new WFNode[0])
                {
                    node.name = Compile(node.name, dictionary);
                    node.comment = Compile(node.comment, dictionary);
                    node.properties = Compile(node.properties, dictionary);
                    node.onEnter = Compile(node.onEnter, dictionary);
                    node.onExit = Compile(node.onExit, dictionary);
                    node.yesNoCondition = Compile(node.yesNoCondition, dictionary);
                }
                m_ix.checkinWorkFlow(diagram, WFDiagramC.mbAll, LockC.YES);
                diagram = null;
            }
            finally
            {
                if (diagram != null)
                    m_ix.checkinWorkFlow(diagram, WFDiagramC.mbOnlyLock, LockC.YES);
            }
            return flowId;
        }

        private static string Compile(string text, IDictionary<string, object> dictionary)
        {
            if (string.IsNullOrEmpty(text) || dictionary == null)
                return text;
            foreach (KeyValuePair<string, object> entry in dictionary)
            {
                if (string.IsNullOrEmpty(entry.Key) || text.IndexOf(entry.Key, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                string value = entry.Value is IFormattable ? ((IFormattable)entry.Value).ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(entry.Value);
                text = ReplaceIgnoreCase(text, entry.Key, value ?? string.Empty);
            }
            return text;
        }

        private static string ReplaceIgnoreCase(string text, string search, string replacement)
        {
            int idx = text.IndexOf(search, StringComparison.OrdinalIgnoreCase);
            while (idx >= 0)
            {
                text = text.Substring(0, idx) + replacement + text.Substring(idx + search.Length);
                idx = text.IndexOf(search, idx + replacement.Length, StringComparison.OrdinalIgnoreCase);
            }
            return text;
        }

        /// <summary>
        /// Inserts a node into a workflow (active, else template) after (beforeOrAfter >= 1) or
        /// before (otherwise) the node named referenceNodeName: the new node takes over the
        /// reference node's outgoing (or incoming) connections and is connected to it. yesOrNo
        /// connects it on the "yes" branch of a decision (its yesNoCondition is set to "true").
        /// userName gives the user of the node; a technical task without user gets none.
        /// </summary>
        public void InsertWorkflowNode(string flowId, string referenceNodeName, int beforeOrAfter, bool yesOrNo, string nodeName, string userName,
            string comment, int? posX, int? posY, string properties, string iconId, ELONodeType nodeType)
        {
            WFDiagram diagram;
            try
            {
                diagram = m_ix.checkoutWorkFlow(flowId, WFTypeC.ACTIVE, WFDiagramC.mbAll, LockC.YES);
            }
            catch (Exception)
            {
                diagram = m_ix.checkoutWorkFlow(flowId, WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.YES);
            }

            try
            {
                List<WFNode> nodes = (diagram.nodes ?? new WFNode[0]).ToList();
                WFNode reference = nodes.FirstOrDefault(n => string.Compare(n.name, referenceNodeName, StringComparison.OrdinalIgnoreCase) == 0);
                if (reference == null)
                    throw new ArgumentException("Cannot find node " + referenceNodeName + " in workflow " + flowId);

                bool after = beforeOrAfter >= 1;
                var node = new WFNode
                {
                    id = nodes.Count == 0 ? 1 : nodes.Max(n => n.id) + 1,
                    name = nodeName,
                    comment = comment,
                    properties = properties,
                    iconId = iconId,
                    type = (int)ToWorkflowNodeType(nodeType),
                    posX = posX ?? reference.posX + (after ? NODE_DISTANCE : -NODE_DISTANCE),
                    posY = posY ?? reference.posY,
                    userId = -1,
                    designDepartment = -1,
                    yesNoCondition = yesOrNo ? "true" : null
                };
                if (!string.IsNullOrEmpty(userName))
                {
                    UserInfo user = m_ix.checkoutUsers(new[] { userName }, CheckoutUsersC.BY_IDS_RAW, LockC.NO)[0];
                    node.userId = node.designDepartment = user.id;
                    node.userName = user.name;
                }
                nodes.Add(node);

                if (diagram.matrix == null)
                    diagram.matrix = new WFNodeMatrix();
                List<WFNodeAssoc> assocs = (diagram.matrix.assocs ?? new WFNodeAssoc[0]).ToList();
                foreach (WFNodeAssoc assoc in assocs)
                {
                    if (after && assoc.nodeFrom == reference.id)
                        assoc.nodeFrom = node.id;
                    else if (!after && assoc.nodeTo == reference.id)
                        assoc.nodeTo = node.id;
                }
                assocs.Add(after ? new WFNodeAssoc { nodeFrom = reference.id, nodeTo = node.id } : new WFNodeAssoc { nodeFrom = node.id, nodeTo = reference.id });

                diagram.nodes = nodes.ToArray();
                diagram.matrix.assocs = assocs.ToArray();
                m_ix.checkinWorkFlow(diagram, WFDiagramC.mbAll, LockC.YES);
                diagram = null;
            }
            finally
            {
                if (diagram != null)
                    m_ix.checkinWorkFlow(diagram, WFDiagramC.mbOnlyLock, LockC.YES);
            }
        }

        private static WorkflowNodeType ToWorkflowNodeType(ELONodeType nodeType)
        {
            return WorkflowNodeType.DEFAULT_ACTION;
        }

        /// <summary>
        /// The ids of the users of the nodes (not start or end) of an object's active and/or finished
        /// workflows: the nodes that are next (active), with history also those that were entered; optionally only
        /// nodes with an enter and/or exit date.
        /// </summary>
        public int[] GetAllWorkflowUserIds(string objId, bool activeFlows, bool finishedFlows, bool history, bool mustHaveEnterDate, bool mustHaveExitDate)
        {
            string id = m_ix.checkoutSord(objId, SordC.mbOnlyId, LockC.NO).id.ToString();
            var users = new SortedSet<int>();
            var types = new List<WFTypeZ>();
            if (activeFlows)
                types.Add(WFTypeC.ACTIVE);
            if (finishedFlows)
                types.Add(WFTypeC.FINISHED);

            foreach (WFTypeZ type in types)
            {
                FindResult res = m_ix.findFirstWorkflows(new FindWorkflowInfo { objId = id, type = type }, PAGE_SIZE, WFDiagramC.mbAll);
                int idx = 0;
                while (true)
                {
                    foreach (WFDiagram diagram in res.workflows ?? new WFDiagram[0])
                    {
                        foreach (WFNode node in diagram.nodes ?? new WFNode[0])
                        {
                            bool entered = !string.IsNullOrEmpty(node.enterDateIso);
                            bool exited = !string.IsNullOrEmpty(node.exitDateIso);
                            if (node.userId < 0 || node.type == WFNodeC.TYPE_BEGIN || node.type == WFNodeC.TYPE_END || !(node.isNext == 1 || (history && entered)))
                                continue;
                            if ((mustHaveEnterDate && !entered) || (mustHaveExitDate && !exited))
                                continue;
                            users.Add(node.userId);
                        }
                    }
                    idx += res.workflows?.Length ?? 0;
                    if (!res.moreResults)
                        break;
                    res = m_ix.findNextWorkflows(res.searchId, idx, PAGE_SIZE);
                }
                if (!string.IsNullOrEmpty(res.searchId))
                    m_ix.findClose(res.searchId);
            }
            return users.ToArray();
        }
    }
}
