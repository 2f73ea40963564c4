/*
 * Counts the workflows of one object by paging through an index-server workflow search and writes
 * the total as an integer. ProcessRecord builds the search filter from the parameters and opens
 * the search for a first page of up to 200 entries. It then fetches further pages until the server
 * reports no more results, and finally closes the search by its id.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet("Count", "ELOActiveWorkflow")]
    public class CountELOWorkflowCmd : IXCmdlet
    {
        [Parameter (Mandatory=false)]
        public SwitchParameter Active
        {get;set;}

        [Parameter (Mandatory=true)]
        public string ObjectID
        {get;set;}

        [Parameter(Mandatory = false)]
        public string TemplateID
        { get; set; }


        [Parameter(Mandatory = false)]
        public string[] UserID
        { get; set; }

        protected override void ProcessRecord()
        {

            FindWorkflowInfo findInfo = new FindWorkflowInfo();
            if (!string.IsNullOrEmpty(this.ObjectID))
                findInfo.objId = this.ObjectID;
            if (!string.IsNullOrEmpty(this.TemplateID))
                findInfo.templateId = this.TemplateID;
            if (this.UserID != null && this.UserID.Length > 0)
                findInfo.userIds = this.UserID;

            // Without the Active switch the search covers finished workflows only, not all of
            // them.
            if (this.Active.ToBool())
                findInfo.type = WFTypeC.ACTIVE;
            else
                findInfo.type = WFTypeC.FINISHED;


            var res=this.Connection.IXConnection.Ix.findFirstWorkflows(findInfo, 200, WFDiagramC.mbLean);
            if (res != null&& res.workflows.Length>0)
            {
                int count = res.workflows.Length;
                string searchId = res.searchId;
                // The running count is also the start index of the next page. After a first page
                // of 200 the next call asks from 200, then from 400, and so on.
                while (res != null && res.moreResults)
                {
                    res = this.Connection.IXConnection.Ix.findNextWorkflows(searchId, count, 200);
                    if (res != null && res.workflows != null)
                        count += res.workflows.Length;
                }
                this.Connection.IXConnection.Ix.findClose(searchId);
                this.WriteObject(count);
            }
            else
            {
                // A null or empty first page writes 0 and skips paging altogether.
                this.WriteObject(0);
            }
        }
    }
}
