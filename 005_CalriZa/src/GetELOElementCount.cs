/*
 * Counts the elements below one or more start objects. It starts a tree-processing job on the
 * index server, polls the job until it stops running, then writes the count result. Progress goes
 * to WriteVerbose while polling, so the cmdlet blocks for the job's whole duration.
 */
using Belveza.IO;
using Belveza.Parsers;
using Belveza.Utils;
using System.Collections.Generic;
using System.Management.Automation;
using System.Threading;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOElementCount")]
    [CmdletDescription("Get the number of documents within a folder")]
    public class GetELOElementCount : IXCmdlet
    {
        /// <summary>
        /// Passed unchanged as the navigation start IDs.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "List of GUIDs or IDs to traverse")]
        public string[] StartID
        {
            get { return m_startID; }
            set { m_startID = value; }
        }

        [Parameter(Mandatory = false, HelpMessage = "Include references into the counting process")]
        public SwitchParameter IncludeReferences
        {
            get { return m_includeReferences; }
            set { m_includeReferences = value; }
        }


        private string[] m_startID = null;
        private SwitchParameter m_includeReferences;


        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // count elements
            JalteTia.IndexServer.NavigationInfo navigationInfo = new JalteTia.IndexServer.NavigationInfo();
            JalteTia.IndexServer.ProcessInfo processInfo = new JalteTia.IndexServer.ProcessInfo();
            navigationInfo.startIDs = StartID;
            // Documents remain part of the traversal rather than being skipped.
            navigationInfo.ignoreDocuments = false;
            // IsPresent alone is not enough: -IncludeReferences:$false is present but false, and
            // references then stay excluded.
            if (IncludeReferences.IsPresent && IncludeReferences.ToBool())
                processInfo.inclReferences = true;
            else
                processInfo.inclReferences = false;

            // The result is read back later from the final job state's
            // procInfo.procCountElem.countResult.
            processInfo.procCountElem = new JalteTia.IndexServer.ProcessCountElements();

            JalteTia.IndexServer.JobState state = Connection.IXConnection.Ix.processTrees(navigationInfo, processInfo);

            // Polls every 200 ms while jobRunning is true, querying the job again by its jobGuid.
            // The last state returned is the one whose result is written.
            while (state != null && state.jobRunning)
            {
                WriteVerbose(string.Format("Count status: processed --> {0}, errors --> {1}", state.countProcessed, state.countErrors));
                Thread.Sleep(200);
                state = Connection.IXConnection.Ix.queryJobState(state.jobGuid, true, true, true);
            }

            WriteObject(state.procInfo.procCountElem.countResult);
        }
    }
}
