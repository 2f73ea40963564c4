/*
 * Provides the Export-ELOWorkflow cmdlet, which saves workflow diagrams of one kind (template,
 * active or completed) as item packages on disk. The kind comes from WorkflowType, matched against
 * WFTypeC's constants. With ItemId set, one diagram is checked out and written to FileName or to a
 * name derived from the diagram. Otherwise, a paged search by type, object id and template id
 * writes each hit to its own file and stamps it with the server timestamp. In both cases the
 * package holds the diagram plus the users it references, gathered by getWorkflowUserIds and added
 * through PackUsers before SerializeToFile.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Management.Automation;
using System.Reflection;
using ExID = JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsData.Export, "ELOWorkflow")]
    [CmdletDescription("Export workflow template/active/completed instance")]
    public class ExportELOWorkflowCmd : ExportItemCmdlet
    {
        [Parameter(Mandatory = false)]
        public string WorkflowType { get; set; }

        [Parameter(Mandatory = false)]
        public String ObjectID { get; set; }

        [Parameter(Mandatory = false)]
        public String TemplateID { get; set; }

        /// <summary>
        /// Collects distinct non-negative ids from each node's userId, designDepartment and
        /// department2 and from its escalations' userIds, skipping null nodes. For a node with
        /// userId 5, designDepartment -1, department2 5 and one escalation for 7, the list is [5,
        /// 7].
        /// </summary>
        private List<int> getWorkflowUserIds(ExID.WFDiagram wfDiag)
        {
            List<int> ids = new List<int>();
            foreach (var node in wfDiag.nodes)
            {
                if (node == null)
                {
                    continue;
                }

                if (node.userId >= 0 && !ids.Contains(node.userId))
                    ids.Add(node.userId);
                if (node.designDepartment >= 0 && !ids.Contains(node.designDepartment))
                    ids.Add(node.designDepartment);
                if (node.department2 >= 0 && !ids.Contains(node.department2))
                    ids.Add(node.department2);
                foreach (var escalation in node.timeLimitEscalations)
                {
                    if (escalation.userId >= 0 && !ids.Contains(escalation.userId))
                    {
                        ids.Add(escalation.userId);
                    }
                }
            }
            return ids;
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Without WorkflowType the kind is TEMPLATE. A given name is looked up as a public
            // static field of WFTypeC, ignoring case, so active selects WFTypeC.ACTIVE; an unknown
            // name throws.
            ExID.WFTypeZ type = ExID.WFTypeC.TEMPLATE;
            if (!string.IsNullOrEmpty(WorkflowType))
            {
                FieldInfo wfTypeFld = typeof(ExID.WFTypeC).GetField(WorkflowType, BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (wfTypeFld != null)
                {
                    type = (ExID.WFTypeZ)wfTypeFld.GetValue(null);
                }
                else
                {
                    throw new Exception("Invalid workflow type " + WorkflowType);
                }
            }

            if (!string.IsNullOrEmpty(ItemId))
            {
                ExID.WFDiagram wfDiag = (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).checkoutWorkFlow(this.ItemId, type, ExID.WFDiagramC.mbAll, ExID.LockC.NO);
                if (wfDiag == null)
                    throw new Exception(string.Format("Cannot find workflow of type {0} with id {1}", type.ToString(), this.ItemId));
                // An explicit FileName wins; otherwise the name is ExportPath joined with the
                // diagram's naming property plus the extension.
                string exportFilename = null;
                if (!string.IsNullOrEmpty(FileName))
                    exportFilename = FileName;
                else
                    exportFilename = System.IO.Path.Combine(ExportPath, EvalNamingProperty(wfDiag)) + GetExtension();

                var exportPackage = new ImportExportItemPackage();
                exportPackage.WFDiagrams = new ExID.WFDiagram[] { wfDiag };
                var wfUserIds = getWorkflowUserIds(wfDiag);
                PackUsers(wfUserIds, exportPackage);
                SerializeToFile(exportPackage, exportFilename);
            }
            else
            {
                ExID.FindWorkflowInfo findInfo = new ExID.FindWorkflowInfo();
                findInfo.type = type;
                if (!String.IsNullOrEmpty(ObjectID))
                    findInfo.objId = ObjectID;
                if (!String.IsNullOrEmpty(TemplateID))
                    findInfo.templateId = TemplateID;
                // Results are requested in pages of up to 200.
                ExID.FindResult fRes = (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).findFirstWorkflows(findInfo, 200, ExID.WFDiagramC.mbAll);
                // The search is closed in the finally block, using the search id of the latest
                // result page, even when writing a file throws.
                try
                {
                // n counts the workflows received so far and is the start index for the next page.
                // After a full first page of 200 with moreResults set, findNextWorkflows is asked
                // for entries from index 200.
                for (int n = 0; ; )
                {
                    if (fRes.workflows != null)
                    {
                        foreach (var wfDiag in fRes.workflows)
                        {
                            var exportPackage = new ImportExportItemPackage();
                            exportPackage.WFDiagrams = new ExID.WFDiagram[] { wfDiag };
                            var wfUserIds = getWorkflowUserIds(wfDiag);
                            PackUsers(wfUserIds, exportPackage);
                            string expFileName = System.IO.Path.Combine(ExportPath, EvalNamingProperty(wfDiag)) + GetExtension();
                            SerializeToFile(exportPackage, expFileName);

                            // File times are set only after SerializeToFile has written the file,
                            // and only when the diagram carries a timestamp.
                            if (!string.IsNullOrEmpty(wfDiag.tStamp))
                            {
                                ELOTimestamp ts = new ELOTimestamp(wfDiag.tStamp);
                                File.SetLastWriteTime(expFileName, ts.Date);
                                File.SetCreationTime(expFileName, ts.Date);
                            }
                        }
                        n += fRes.workflows.Length;
                    }

                    if (!fRes.moreResults)
                        break;
                    fRes = (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).findNextWorkflows(fRes.searchId, n, 200);
                }
                }
                finally
                {
                (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).findClose(fRes.searchId);
                }
            }
        }
    }
}
