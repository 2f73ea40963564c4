/*
 * Collects the user ids involved in one object's workflows through
 * PELRIRIOWrapper.GetAllWorkflowUserIds and writes the result as a single object per input id. The
 * parameters select active workflows, finished nodes and node history, and can require enter or
 * exit dates.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Management.Automation;
using System.Security.Cryptography;
using System.Xml.Schema;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOWorkflowUsers")]
    public class GetELOWorkflowUsersCmd: IXCmdlet
    {
        /// <summary>
        /// Active, history and finished default to true and the date requirements to false. Caller
        /// values replace them because binding happens after construction.
        /// </summary>
        public GetELOWorkflowUsersCmd()
        {
            IncludeActive = true;
            IncludeHistory = true;
            IncludeFinished = true;
            MustHaveEnterDate = false;
            MustHaveExitDate = false;
        }

        /// <summary>
        /// Accepts pipeline input, so ProcessRecord runs once per object id and creates a new
        /// wrapper each time.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, HelpMessage = "Object ID of the object to set")]
        public string ObjectID { get; set; }


        [Parameter(Mandatory = false, HelpMessage = "Include active workflows")]
        public bool IncludeActive { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Include finished node history")]
        public bool IncludeFinished { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Include workflow node history")]
        public bool IncludeHistory { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Only include nodes that have an entry date")]
        public bool MustHaveEnterDate { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Only include nodes that have an exit date")]
        public bool MustHaveExitDate { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            using PELRIRIOWrapper wrapper = new PELRIRIOWrapper(Connection.IXConnection.Ix);
            bool activeFlows = IncludeActive;
            bool history = IncludeHistory;
            bool finished = IncludeFinished;
            // Arguments follow the wrapper's order: object id, active, finished, history, then the
            // enter-date and exit-date requirements.
            WriteObject(wrapper.GetAllWorkflowUserIds(ObjectID, activeFlows, finished, history, MustHaveEnterDate, MustHaveExitDate));
        }
    }
}
