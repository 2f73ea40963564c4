/*
 * Starts a server job that moves documents to the storage path named by PathID, choosing the
 * documents by exactly one of a search ID, an archive path or a list of start IDs. The job request
 * is built first. The selectors are then counted to reject zero or several sources, and the
 * matching server call starts the job. The cmdlet may then poll the job state once a second until
 * it stops running.
 */
using JalteTia;
using System.Threading;


namespace CalriZa
{
    [System.Management.Automation.Cmdlet("Move", "ELODocuments")]
    public class MoveELODocumentsCmd : IXCmdlet
    {
        #region Parameters

        [System.Management.Automation.Parameter(Mandatory = false,
                                                HelpMessage = "Archive path to traverse")]
        public string ArcPath
        {
            get
            {
                return m_arcPath;
            }
            set
            {
                m_arcPath = value;
            }
        }

        [System.Management.Automation.Parameter(Mandatory = true,
                                                HelpMessage = "Name or id of path where to move to")]
        public string PathID
        {
            get
            {
                return m_pathID;
            }
            set
            {
                m_pathID = value;
            }
        }

        [System.Management.Automation.Parameter(Mandatory = false,
                                                HelpMessage = "Specify the search ID you have obtained through a search")]
        public string SearchID
        {
            get
            {
                return m_searchID;
            }
            set
            {
                m_searchID = value;
            }
        }

        [System.Management.Automation.Parameter(Mandatory = false,
                                                HelpMessage = "List of GUIDs or IDs to traverse")]
        public string[] StartID
        {
            get
            {
                return m_startID;
            }

            set
            {
                m_startID = value;
            }
        }

        [System.Management.Automation.Parameter(Mandatory = false,
                                                HelpMessage = "Wait until job is finished")]
        public System.Management.Automation.SwitchParameter Wait
        {
            get
            {
                return m_wait;
            }

            set
            {
                m_wait = value;
            }
        }
        #endregion

        protected override void ProcessRecord()
        {
            IndexServer.ProcessMoveDocumentsToStoragePath t_procMove = null;
            IndexServer.ProcessInfo t_procInfo = null;
            IndexServer.JobState t_state = null;
            int moveMethodSelector = 0;

            base.ProcessRecord();

            t_procMove = new IndexServer.ProcessMoveDocumentsToStoragePath();
            // PathID is passed as given, so the server receives the value exactly as the caller
            // supplied it.
            t_procMove.pathId = this.m_pathID;

            // create processInfo
            t_procInfo = new IndexServer.ProcessInfo();
            t_procInfo.procMoveDocumentsToStoragePath = t_procMove;

            // The message is written to the output pipeline before the selectors are checked, so
            // it also appears when the cmdlet aborts.
            base.WriteObject(string.Format("Moving documents to path {0}...", this.PathID));

            // add selector switches
            if (!string.IsNullOrEmpty(this.SearchID)) moveMethodSelector++;
            if (!string.IsNullOrEmpty(this.ArcPath)) moveMethodSelector++;
            if (this.StartID != null && this.StartID.Length > 0 ) moveMethodSelector++;

            // Each non-empty selector adds one; for example, SearchID together with ArcPath gives
            // 2 and only warns, so neither warning branch starts a job.
            if(moveMethodSelector > 1)
            {
                //not defined state selected
                WriteWarning("SearchID + ArcPath + StartID cannot be combined. Aborting.");
            }
            else if (moveMethodSelector == 0)
            {
                //not defined state selected
                WriteWarning("Specify SearchID or ArcPath or StartID. Aborting.");
            }
            else
            {
                if (!string.IsNullOrEmpty(this.SearchID))
                {
                    t_state = Connection.IXConnection.Ix.processFindResult(this.SearchID, t_procInfo);
                }
                else if (!string.IsNullOrEmpty(ArcPath)) {
                    IndexServer.NavigationInfo navigationInfo = new IndexServer.NavigationInfo();
                    // An archive path is sent as a single start ID with the ARCPATH: prefix,
                    // through the same processTrees call that StartID uses.
                    navigationInfo.startIDs = new string[] { "ARCPATH:" + ArcPath };
                    t_state = Connection.IXConnection.Ix.processTrees(navigationInfo, t_procInfo);
                }
               else if (StartID != null && StartID.Length > 0)
                {
                    IndexServer.NavigationInfo navigationInfo = new IndexServer.NavigationInfo();
                    navigationInfo.startIDs = StartID;
                    t_state = Connection.IXConnection.Ix.processTrees(navigationInfo, t_procInfo);
                }

                // Polling is skipped only when -Wait:$false is passed; with no Wait switch at all,
                // the cmdlet still waits.
                if (!this.Wait.IsPresent || this.Wait.ToBool()) {
                    while (t_state != null && t_state.jobRunning)
                    {
                        // Each pass writes the processed and error counts of the previous state,
                        // so the final state after the job stops is not written.
                        base.WriteObject(string.Format("Move status: processed --> {0}, errors --> {1}", t_state.countProcessed, t_state.countErrors));
                        Thread.Sleep(1000);
                        // The next state is fetched by job guid one second later, and a null state
                        // ends the loop.
                        t_state = Connection.IXConnection.Ix.queryJobState(t_state.jobGuid, true, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Backing fields of the parameter properties; ProcessRecord reads m_pathID directly and
        /// the others through their properties.
        /// </summary>
        private string m_arcPath = null;
        private string m_pathID = null;
        private string m_searchID = null;
        private System.Management.Automation.SwitchParameter m_wait;
        private string[] m_startID = null;
    }
}
