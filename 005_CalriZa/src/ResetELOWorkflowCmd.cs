/*
 * Rolls an active workflow back to its start and replays it. The workflow is checked out locked,
 * and every node except the start node is reset. Active nodes are then advanced level by level
 * from node 0 until none of the walked types is left. Condition nodes pick one outgoing
 * association by evaluating a field comparison against the workflow's object. The rewritten
 * workflow is checked in, and the finally block checks in with the lock-only selector, so the lock
 * is released whether or not the rollback succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Reset, "ELOWorkflow")]
    public class ResetELOWorkflowCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Workflow id to rollback")]
        public string WorkflowId { get; set; }

        /// <summary>
        /// Evaluates a condition such as AMOUNT&gt;=100 against the index fields of sord. The text
        /// before the operator names the field, matched ignoring case with only its first value
        /// used, and the text after the operator is the constant. The comparison is between
        /// strings, so 9 is greater than 10. A missing or empty field compares as the empty string,
        /// and a condition with no operator returns false.
        /// </summary>
        private bool evalYesNoCond(string yesNoCond, Sord sord, DocMask docMask)
        {
            // Two-character operators come first so that >= is not split on = or >. The index i
            // then selects the case in the switch below, and only the first operator found is
            // used.
            string[] criteria = new string[] { ">=", "<=", "=", "<>", ">", "<" };
            bool outValue = false;
            for (int i = 0; i < criteria.Length; i++)
            {
                if (yesNoCond.Contains(criteria[i]))
                {
                    string[] parts = yesNoCond.Split(new string[] { criteria[i] }, StringSplitOptions.None);

                    string fieldName = parts[0];
                    IComparable valCompare1 = parts[1];
                    IComparable valCompare2 = string.Empty;

                    var objKey = sord.objKeys.SingleOrDefault(k => string.Compare(k.name, fieldName, true)==0 && k.data != null && k.data.Length > 0);
                    if (objKey != null)
                    {
                        valCompare2 = objKey.data[0];
                    }

                    // valCompare1 is the constant and valCompare2 is the field value, so lessThan
                    // means the field is greater. For AMOUNT>=100 with a field value of 150, "100"
                    // < "150", so case 0 gives true.
                    bool lessThan = valCompare1.CompareTo(valCompare2) == -1;
                    bool greaterThan = valCompare1.CompareTo(valCompare2) == 1;
                    bool equals = (valCompare1.CompareTo(valCompare2) == 0);

                    switch (i)
                    {
                        case 0:
                            outValue = (lessThan || equals);
                            break;
                        case 1:
                            outValue = (greaterThan || equals);
                            break;
                        case 2:
                            outValue = equals;
                            break;
                        case 3:
                            outValue = !equals;
                            break;
                        case 4:
                            outValue = lessThan;
                            break;
                        case 5:
                            outValue = greaterThan;
                            break;
                    }

                    break;
                }
            }

            return outValue;
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            using (var ix = this.Connection.CreateIXWrapper())
            {
                WFDiagram wf = null;

                try
                {
                    bool success = false;
                    var wfZ = WFDiagramC.mbAll;
                    var lockz = LockC.YES;

                    Sord sord = null;
                    DocMask dm = null;

                    wf = this.Connection.IXConnection.Ix.checkoutWorkFlow(this.WorkflowId, WFTypeC.ACTIVE, wfZ, lockz);

                    // now we have a workflow in "RAW" mode with isStartNode = 0 or 1, isNext = 0 or 1
                    // scan through all nodes beginning with isNext = 1 and isStartnode = 1 until completed
                    // first step: set all isNext = 0

                    int level = 0;
                    while (true)
                    {
                        List<WFNode> fromNodes = new List<WFNode>();

                        if (level == 0)
                        {
                            fromNodes.Add(wf.nodes.SingleOrDefault(i => (i.id == 0)));
                        }
                        else if (level > 0)
                        {
                            // At later levels only flagged nodes of types 3, 4 and 5 advance. An
                            // active node of any other type stays active and is not walked
                            // further.
                            fromNodes = wf.nodes.Where(n => (n.type == 5 || n.type == 3 || n.type == 4) && n.isNext == 1).ToList();
                        }

                        if (level == 0)
                        {
                            foreach (var node in wf.nodes)
                            {
                                if (node.id == 0)
                                    continue;

                                // reset tasks to design departments
                                if (node.userId != node.designDepartment)
                                {
                                    node.userId = node.designDepartment;
                                    node.userName = ix.LookupUserID(node.userId);
                                }

                                // reset enter & exit dates
                                node.isNext = 0;
                                node.exitDateIso = null;
                                node.enterDateIso = null;
                            }
                        }
                        else if (fromNodes.Count == 0)
                        {
                            // Only levels after the first can stop here, once no node remains to
                            // advance.
                            break;
                        }

                        // level is raised before advancing, so the next pass selects the nodes
                        // activated in this one.
                        level++;
                        foreach (var fromNode in fromNodes)
                        {
                            var assocs = wf.matrix.assocs.Where(i => i.nodeFrom == fromNode.id).ToList();
                            var targets = new List<WFNodeAssoc>();

                            if (fromNode.type == 4)
                            {
                                // The object and its mask are fetched once, at the first condition
                                // node, and reused afterwards.
                                if (sord == null)
                                    sord = this.Connection.IXConnection.Ix.checkoutSord(wf.objId, SordC.mbLean, LockC.NO);

                                if (dm == null)
                                    dm = this.Connection.IXConnection.Ix.checkoutDocMask(sord.maskName, DocMaskC.mbAll, LockC.NO);

                                bool condition = this.evalYesNoCond(fromNode.yesNoCondition, sord, dm);

                                // Association order decides the branch: the first is taken when
                                // the condition holds and the second otherwise. Fewer than two
                                // aborts the whole reset through the exception.
                                if (assocs.Count > 1)
                                {
                                    if (condition)
                                        targets.Add(assocs[0]); // leftNodeAssoc;
                                    else
                                        targets.Add(assocs[1]); // rightNodeAssoc;
                                }
                                else
                                {
                                    throw new Exception(string.Format("If Node {0} assocs missing (lower than 2)", fromNode.name));
                                }
                            }
                            else
                            {
                                targets = assocs;
                            }

                            foreach (var assoc in targets)
                            {
                                // Targets whose id matches no node are skipped.
                                var toNode = wf.nodes.SingleOrDefault(i => i.id == assoc.nodeTo);

                                if (toNode != null)
                                {
                                    toNode.isNext = 1;
                                    toNode.exitDateIso = null;
                                    toNode.enterDateIso = ELOTools.GetISODate(DateTime.Now);
                                }
                            }

                            // Node 0 keeps its flags and dates. Every other source node gets an
                            // exit date and is made inactive.
                            if (fromNode.id != 0)
                            {
                                fromNode.exitDateIso = ELOTools.GetISODate(DateTime.Now);
                                fromNode.isNext = 0;
                            }
                        }
                    }

                    this.WriteVerbose(string.Format("Checkin for workflow {0} ...", wf.id));
                    this.Connection.IXConnection.Ix.checkinWorkFlow(wf, WFDiagramC.mbAll, LockC.YES);
                    success = true;

                    // This is only reached when the checkin did not throw, so the pipeline
                    // receives either true or nothing.
                    this.WriteObject(success);
                }
                finally
                {
                    if (wf != null)
                    {
                        this.WriteVerbose(string.Format("Unlocking workflow {0}", wf.id));
                        this.Connection.IXConnection.Ix.checkinWorkFlow(wf, WFDiagramC.mbOnlyLock, LockC.YES);
                    }
                }
            }
        }
    }
}
