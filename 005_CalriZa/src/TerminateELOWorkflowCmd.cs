/*
 * Terminates ELO workflows, found either by the objects they run on or by a workflow id, and can
 * restart each one from its template. Object ids are searched page by page to collect workflow
 * ids, then each collected id is terminated in turn. With Restart, each workflow is first read to
 * get its name, object and template, and after termination a new one is started from that
 * template. Errors are reported per workflow, so the remaining ones still run.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace CalriZa
{
    /// <summary>Terminates a workflow</summary>
    [Cmdlet("Terminate", "ELOWorkflow")]
    public class TerminateELOWorkflowCmd : IXCmdlet
    {
        [Parameter(Mandatory=false,HelpMessage="Object id for terminating the workflows")]
        public string[] ObjectId
        {
            get { return m_objectId; }
            set { this.m_objectId = value; }
        }
        private string[] m_objectId=null;

        [Parameter(Mandatory=false,HelpMessage="Restart the workflow if possible through template")]
        public SwitchParameter Restart
        {
            get { return this.m_restart; }
            set { this.m_restart = value; }
        }
        SwitchParameter m_restart =new SwitchParameter();

        [Parameter(Mandatory=false,HelpMessage="Workflow ids")]
        public string WorkflowID
        {
            get { return this.m_workflowID; }
            set { this.m_workflowID = value; }
        }
        private string m_workflowID=null;

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            List<string> wfIds = new List<string>();
            if (ObjectId != null)
            {
                foreach (string strId in ObjectId)
                {
                    // Searches the workflows attached to this object in pages of 200. idx counts
                    // the results already read, so findNextWorkflows continues at the right
                    // offset; after a first page of 200, the next page starts at 200.
                    JalteTia.IndexServer.FindWorkflowInfo fwInfo = new JalteTia.IndexServer.FindWorkflowInfo();
                    fwInfo.objId = strId;

                    JalteTia.IndexServer.FindResult res = Connection.IXConnection.Ix.findFirstWorkflows(fwInfo, 200, new JalteTia.IndexServer.WFDiagramZ(1L));
                    int idx = 0;
                    while (true)
                    {
                        foreach (JalteTia.IndexServer.WFDiagram wf in res.workflows)
                        {
                            wfIds.Add(wf.id.ToString());
                        }
                        idx += res.workflows.Length;
                        if (!res.moreResults) break;
                        res = Connection.IXConnection.Ix.findNextWorkflows(res.searchId, idx, 200);
                    }
                    // Closes the search once all pages have been read.
                    Connection.IXConnection.Ix.findClose(res.searchId);
                }
            }

            // A single WorkflowID is added after the searched ids; duplicates are not removed.
            if (!string.IsNullOrEmpty(WorkflowID))
            {
                wfIds.Add(WorkflowID);
            }

            foreach (string strWfId in wfIds)
            {
                try
                {
                    string templateName = "";
                    string wfName="";
                    string objId = "";
                    // Need to checkout to determine the template
                    if (Restart.ToBool())
                    {
                        // Read without a lock, only to learn the template, name and object before
                        // termination.
                        JalteTia.IndexServer.WFDiagram diag=Connection.IXConnection.Ix.checkoutWorkFlow(strWfId, JalteTia.IndexServer.WFTypeC.ACTIVE, JalteTia.IndexServer.WFDiagramC.mbAll, JalteTia.IndexServer.LockC.NO);
                        wfName = diag.name;
                        objId = diag.objId;
                        if (!string.IsNullOrEmpty(diag.templateName))
                        {
                            templateName = diag.templateName;
                        }
                        else
                        {
                            // A workflow without a template cannot be restarted, so it is skipped
                            // entirely and is not terminated either.
                            WriteWarning("Cannot restart workflow " + strWfId + ". Ad-Hoc workflow. Ignoring");
                            continue;
                        }
                    }

                    int iRet = Connection.IXConnection.Ix.terminateWorkFlow(strWfId, JalteTia.IndexServer.LockC.NO);
                    // The server's return value is written to the pipeline as a string.
                    WriteObject(iRet.ToString());

                    if (!string.IsNullOrEmpty(templateName))
                    {
                        WriteVerbose("Starting new workflow " + templateName + " --> " + objId);
                        // The new workflow reuses the old workflow's name and object.
                        Connection.IXConnection.Ix.startWorkFlow(templateName, wfName, objId);
                    }
                } 
                catch (Exception ex)
                {
                    // Reported as a non-terminating error so the loop moves on to the next id.
                    WriteError(new ErrorRecord(ex, "Error terminating workflow " + strWfId, ErrorCategory.ObjectNotFound, strWfId));
                }
            }
        }
    }
}
