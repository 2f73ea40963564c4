/*
 * Rolls an active workflow back to an earlier node by editing the checked-out diagram and checking
 * it in again. The target node must already have been exited; it becomes a next node again. Every
 * other node entered or exited at or after the target's exit is reset. Nodes whose
 * designDepartment differs from their user are reassigned to it. Simulate skips locking and
 * writing back, and turns the parallel and not-exited checks into warnings. The result is true
 * only when the rollback reaches its end.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Domains;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Undo, "ELOWorkflow", ConfirmImpact = ConfirmImpact.Medium)]
    [Alias("Rollback-ELOWorkflow")]
    [global::System.Management.Automation.OutputType(typeof(bool))]
    public class UndoELOWorkflowCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage ="Workflow id to rollback")]
        public string WorkflowId { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Node id to rollback the workflow to")]
        public int NodeId { get; set; }


        [Parameter(Mandatory = false, HelpMessage = "Simulate the rollback (do not write back changes)")]
        public SwitchParameter Simulate { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Disable multi next check")]
        public SwitchParameter DisableMultiNextCheck { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            using (var ix = this.Connection.CreateIXWrapper())
            {
                var ret = false;
                var diagramComplexity = WFDiagramC.mbAll;
                // Simulation checks out without a lock, so the finally block never has a lock to
                // release.
                var lockmode = Simulate.ToBool() ? LockC.NO : LockC.YES;
                // The wrapper ix is only used for user name lookups; the diagram is read and
                // written through the raw connection.
                var diagram = Connection.IXConnection.Ix.checkoutWorkFlow(WorkflowId, WFTypeC.ACTIVE, diagramComplexity, lockmode);
                try
                {
                    // More than one node with isNext set is treated as a parallel workflow. Unless
                    // DisableMultiNextCheck is set, this throws normally and only stops the
                    // rollback in simulation.
                    var activeSteps = diagram.nodes.Where(i => i.isNext == 1).ToList();
                    var abort = false;
                    if (activeSteps.Count > 1)
                    {
                        WriteWarning("Multiple next nodes detected. Assuming parallel workflow.");
                        if (Simulate.ToBool())
                        {
                            if (!DisableMultiNextCheck.ToBool())
                                abort = true;
                        }
                        else
                        {
                            if (!DisableMultiNextCheck.ToBool())
                                throw new Exception("Multiple next nodes detected. Assuming parallel workflow. Cannot undo");
                        }
                    }

                    if (!abort)
                    {
                        // SingleOrDefault throws if two nodes share the id. An unknown id throws
                        // the error below, even in simulation.
                        var targetStep = diagram.nodes.SingleOrDefault(i => i.id == NodeId);
                        if (targetStep == null)
                            throw new Exception(String.Format("TargetNode {0} is not present in workflow", NodeId));

                        if (!String.IsNullOrEmpty(targetStep.exitDateIso))
                        {
                            WriteVerbose("Re-activating node " + targetStep.name);
                            DateTime targetDate = ELOTools.ConvertISODate(targetStep.exitDateIso);
                            targetStep.isNext = 1;
                            targetStep.exitDateIso = null;

                            // A negative designDepartment leaves the user as is. With
                            // designDepartment 5 and userId 9, the node gets userId 5 and the name
                            // looked up for 5.
                            if (targetStep.designDepartment >= 0 && targetStep.designDepartment != targetStep.userId)
                            {
                                var name = ix.LookupUserID(targetStep.designDepartment);
                                WriteVerbose("\tResetting user id " + targetStep.userName + " to --> " + name);
                                targetStep.userId = targetStep.designDepartment;
                                targetStep.userName = name;
                            }

                            // Only nodes with an enter or exit date and an id above 0 are
                            // candidates.
                            var touchedNodes = diagram.nodes.Where(i => (!String.IsNullOrEmpty(i.exitDateIso) || !String.IsNullOrEmpty(i.enterDateIso)) && i.id > 0);
                            foreach (var node in touchedNodes)
                            {
                                if (node.Equals(targetStep)) // skip target step
                                    continue;

                                DateTime nodeExitDate = ELOTools.ConvertISODate(node.exitDateIso);
                                DateTime nodeEnterDate = ELOTools.ConvertISODate(node.enterDateIso);

                                // A node is reset when it was entered or exited at or after the
                                // target's exit. With a target exit of 10:00, a node entered at
                                // 10:00 is reverted, while one entered at 09:00 and exited at
                                // 09:30 is kept.
                                if (nodeExitDate >= targetDate || nodeEnterDate >= targetDate)
                                {
                                    WriteVerbose("Reverting follow up node " + node.name);
                                    node.enterDateIso = null;
                                    node.exitDateIso = null;
                                    if (node.isNext == 1)
                                    {
                                        WriteVerbose("\tSetting isNext to 0");
                                        node.isNext = 0;
                                    }

                                    if (node.designDepartment >= 0 && node.designDepartment != node.userId)
                                    {
                                        var name = ix.LookupUserID(node.designDepartment);
                                        WriteVerbose("\tResetting user id " + node.userName + " to --> " + name);
                                        node.userId = node.designDepartment;
                                        node.userName = name;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An open target cannot be re-activated. This throws normally and only
                            // warns in simulation.
                            if (Simulate.ToBool())
                            {
                                WriteWarning("Target node not exited yet");
                                abort = true;
                            }
                            else
                                throw new Exception("Target node not exited yet");
                        }

                        if (!abort)
                        {
                            if (!Simulate.ToBool())
                            {
                                WriteVerbose(String.Format("Checkin for workflow {0} ...", diagram.id));
                                Connection.IXConnection.Ix.checkinWorkFlow(diagram, WFDiagramC.mbAll, lockmode);
                            }
                            else
                                WriteWarning("Simulation mode active. No errors occured on simulation. Workflow has not been changed");

                            ret = true;
                        }
                    }

                    // Clearing diagram tells the finally block that no unlock is needed. It stays
                    // set only when an exception left early, and then the lock from checkout is
                    // released with an mbOnlyLock checkin.
                    diagram = null;
                }
                finally
                {
                    if (diagram != null && lockmode == LockC.YES)
                    {
                        WriteVerbose(String.Format("Unlocking workflow {0}", diagram.id));
                        Connection.IXConnection.Ix.checkinWorkFlow(diagram, WFDiagramC.mbOnlyLock, lockmode);
                    }
                }

                WriteObject(ret);
            }
        }
    }
}
