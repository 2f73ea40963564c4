/*
 * Tests for workflows and writes one boolean. With ObjectID, it searches the object's workflows
 * once per requested type, optionally filtered by template, and succeeds at the first match.
 * Without ObjectID but with template names, it succeeds only when every template can be checked
 * out. With neither, it writes false.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOWorkflow", ConfirmImpact = ConfirmImpact.Medium)]
    [global::System.Management.Automation.OutputType(typeof(bool))]
    public class TestELOWorkflowCmd : IXCmdlet
    {
        [Parameter(Mandatory = false)]
        public string[] TemplateName { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "OnObject")]
        public string ObjectID { get; set; }
        [Parameter(Mandatory = false, ParameterSetName = "OnObject")]
        public SwitchParameter Active { get; set; }
        [Parameter(Mandatory = false, ParameterSetName = "OnObject")]
        public SwitchParameter Finished { get; set; }

        [Parameter(Mandatory = false)]
        public string[] WorkflowType { get; set; }

        /// <summary>
        /// Logs the name, owner, start date and template of a matched diagram; null is ignored.
        /// </summary>
        protected void PrintInfo(WFDiagram diagram)
        {
            if (diagram != null)
            {
                var msg = $"{diagram.name} (Owner := {diagram.ownerName}, StartDate := {diagram.startDateIso}, TemplateName := {diagram.templateName})";
                WriteVerbose(msg);
            }
        }
        protected override void ProcessRecord()
        {                    
            base.ProcessRecord();

            bool ret = false;
                        
            // ObjectID is checked first, so template names given with it act as a filter, not as
            // an existence test.
            if (!String.IsNullOrEmpty(ObjectID))
            {
                var eloWorkflowTypes = new List<string>();

                if (WorkflowType != null && WorkflowType.Length > 0)
                {
                    eloWorkflowTypes.AddRange(WorkflowType);
                }

                if (Finished.ToBool())
                {
                    if (!eloWorkflowTypes.Contains("FINISHED"))
                        eloWorkflowTypes.Add("FINISHED");
                }

                // ACTIVE is the default. No WorkflowType and no switches give [ACTIVE], Finished
                // alone gives [FINISHED], and Active with Finished gives [FINISHED, ACTIVE],
                // searched in that order.
                if (Active.ToBool() || eloWorkflowTypes.Count == 0)
                {
                    if (!eloWorkflowTypes.Contains("ACTIVE"))
                        eloWorkflowTypes.Add("ACTIVE");
                }

                WriteVerbose("Searching for following workflow types: " + String.Join(", ", eloWorkflowTypes.ToArray()));

                foreach (var wftype in eloWorkflowTypes)
                {
                    FindWorkflowInfo fwi = new FindWorkflowInfo();
                    // One template name goes to the server as templateId. Two or more are matched
                    // on the client after the search. None means no template filter.
                    var resolveMultiple = TemplateName != null && TemplateName.Length > 1;
                    var resolveById = TemplateName == null || TemplateName.Length == 0;
                    fwi.objId = ObjectID;
                    if (TemplateName != null && TemplateName.Length == 1)
                        fwi.templateId = TemplateName[0];
                    if (!String.IsNullOrEmpty(wftype))
                        fwi.type = Tools.GetEloWorkflowType(wftype);

                    // Only the first page is read: up to 50 results when filtering on the client,
                    // 10 otherwise. Matches beyond that page are not seen.
                    int numResults = resolveMultiple ? 50 : 10;

                    WFDiagramZ dl = new WFDiagramZ(35330L);
                    FindResult result = null;
                    try
                    {
                        result = Connection.IXConnection.Ix.findFirstWorkflows(fwi, numResults, dl);
                        if (resolveMultiple)
                        {
                            var cntResults = 0;
                            while (true)
                            {
                                if (result.workflows != null)
                                {
                                    cntResults += result.workflows.Length;
                                }

                                break;
                            }
                        }

                        // A name matches templateName case-insensitively or matches templateId's
                        // string exactly, so "invoice" matches "INVOICE" and "12" matches
                        // templateId 12.
                        var matching = resolveMultiple
                            ? result.workflows.Where(w => TemplateName.Any(t => string.Equals(t, w.templateName, StringComparison.OrdinalIgnoreCase) || t == w.templateId.ToString())).ToArray()
                            : result.workflows;
                        if (matching.Length > 0)
                        {
                            WriteVerbose("Found active workflows of type " + wftype);
                            foreach (var wf in matching)
                                PrintInfo(wf);
                            ret = true;
                        }
                    }
                    finally
                    {                        
                        if (result != null)
                        {
                            // Once findFirstWorkflows has returned, the search is closed even if
                            // filtering throws.
                            Connection.IXConnection.Ix.findClose(result.searchId);
                        }
                    }

                    // Stops at the first type with a match, so later types are not searched.
                    if (ret)
                        break;
                }
            }
            else if (TemplateName != null && TemplateName.Length > 0)
            {
                var resolvedTemplates = 0;
                WFDiagramZ dl = new WFDiagramZ(524291L);
                foreach (var t in TemplateName)
                {
                    // A failed checkout is logged verbosely and left uncounted instead of ending
                    // the cmdlet.
                    try
                    {
                        var wf = Connection.IXConnection.Ix.checkoutWorkFlow(t, WFTypeC.TEMPLATE, dl, LockC.NO);
                        resolvedTemplates++;
                    }
                    catch (Exception)
                    {
                        WriteVerbose("Cannot resolve template name " + t);
                    }
                }
                // True only when every name resolved. With three names and one failing, 2 != 3
                // gives false.
                ret = resolvedTemplates == TemplateName.Length;
            }

            WriteObject(ret);
        }
    }
}
