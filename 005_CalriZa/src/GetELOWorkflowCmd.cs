/*
 * Gets workflows from the index server, either one by workflow id or by a search on object,
 * template and user criteria, and writes the diagrams, their sub-workflows, or only their GUIDs.
 * The search pages through results 200 at a time. findFirstWorkflows opens the search,
 * findNextWorkflows continues it by offset, and findClose ends it in a finally block. WorkflowType
 * sets the type for both paths and defaults to TEMPLATE.
 */
using JalteTia.IndexServer;
using Belveza.Parsers.Expressions;
using Belveza.Utils;
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOWorkflow")]
    [OutputType(typeof(WFDiagram))]
    public class GetELOWorkflowCmd : IXCmdlet
    {
        /// <summary>
        /// Narrows the diagram mask and writes only each top-level diagram's guid. Sub-workflows
        /// written through SubWorkflows are still written in full.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter OnlyId { get; set; }


        /// <summary>
        /// ObjectID, TemplateID and UserID belong to the "other" set and are used only by the
        /// search path. Empty values leave their criterion unset.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "other", HelpMessage = "Object ID associated with workflow")]
        public string ObjectID
        {
            get { return m_objectID; }
            set { m_objectID = value; }
        }


        [Parameter(Mandatory = false, ParameterSetName = "other", HelpMessage = "Template id of the workflows to search")]
        public string TemplateID
        {
            get { return m_templateID; }
            set { m_templateID = value; }
        }

        /// <summary>
        /// Mandatory only in the "workflowId" set, where ProcessRecord checks out exactly this
        /// workflow.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "workflowId", HelpMessage = "ID of the workflow to checkout")]
        public string WorkflowID
        {
            get { return m_workflowID; }
            set { m_workflowID = value; }
        }

        [Parameter(Mandatory = false, ParameterSetName = "other", HelpMessage = "User id of the workflows to search")]
        public string[] UserID
        {
            get { return m_userId; }
            set { m_userId = value; }
        }

        [Parameter(Mandatory = false)]
        public string WorkflowType { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter SubWorkflows { get; set; }

        private string m_objectID = null;
        private string m_templateID = null;
        private string m_workflowID = null;
        private string[] m_userId = null;


        /// <summary>
        /// Writes either the guid or the whole diagram. Used for top-level results, but not for
        /// sub-workflows.
        /// </summary>
        private void writeObject(WFDiagram wfDiag, bool onlyId)
        {
            if (onlyId)
                WriteObject(wfDiag.guid);
            else
                WriteObject(wfDiag);
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Used when WorkflowType is empty; otherwise Tools.GetEloWorkflowType converts the
            // given string.
            WFTypeZ type = WFTypeC.TEMPLATE;
            WFDiagramZ mask = WFDiagramC.mbAll;
            bool idOnly = false;
            if (OnlyId.IsPresent && OnlyId.ToBool())
                idOnly = true;
            if(idOnly)
            {
                // Replaces mbAll for both the single checkout and the search.
                mask = new WFDiagramZ(524288L);
            }
            

            if (!string.IsNullOrEmpty(WorkflowType))
            {
                type = Tools.GetEloWorkflowType(WorkflowType);
            }

            // Branches on the bound parameter set name, so the id path cannot be combined with
            // ObjectID, TemplateID or UserID.
            if(ParameterSetName.Equals("workflowId"))
            {
                writeObject(
                    Connection.IXConnection.Ix.checkoutWorkFlow(WorkflowID, type, mask, LockC.NO), idOnly);

            }
            else
            {

                FindWorkflowInfo findInfo = new FindWorkflowInfo();
                if (!string.IsNullOrEmpty(ObjectID))
                    findInfo.objId = ObjectID;
                if (!string.IsNullOrEmpty(TemplateID))
                    findInfo.templateId = TemplateID;
                if (UserID != null && UserID.Length > 0)
                    findInfo.userIds = UserID;
                findInfo.type = type;

                // The first page holds up to 200 workflows. result.searchId identifies the open
                // search for the follow-up and close calls.
                FindResult result = Connection.IXConnection.Ix.findFirstWorkflows(findInfo, 200, mask);

                // Counts all workflows received so far and is the start position of the next page;
                // after two full pages it is 400.
                int offset = 0;

                try
                {
                while (true)
                {
                    // A page with null workflows adds nothing to offset, and the loop then depends
                    // only on moreResults.
                    if (result.workflows != null)
                    {
                        foreach (WFDiagram diag in result.workflows)
                        {
                            // With SubWorkflows, only the entries of each diagram's subWorkflows
                            // dictionary are written. The parent diagram itself is skipped.
                            if (SubWorkflows.ToBool())
                            {
                                if (diag.subWorkflows != null)
                                {
                                    foreach (KeyValuePair<int, WFDiagram> subDiag in diag.subWorkflows)
                                    {
                                        WriteObject(subDiag.Value);
                                    }
                                }
                            }
                            else
                            {
                                writeObject(diag, idOnly);

                            }

                        }
                        offset += result.workflows.Length;
                    }

                    if (!result.moreResults)
                        break;

                    // result is replaced before the next pass, so the finally block closes the
                    // searchId of the last page received.
                    result = Connection.IXConnection.Ix.findNextWorkflows(result.searchId, offset, 200);

                }
                }
                finally
                {
                    // Runs even when writing or paging throws, so the search is closed on every
                    // exit from the loop.
                    Connection.IXConnection.Ix.findClose(result.searchId);
                }

            }

        }

    }
}
