/*
 * Lists client machines connected to the server, taken either from an access manager's ticket info
 * at a given URL or from the index server's session list. Both paths rely on the already open,
 * logged-in Connection. Each entry is written to the pipeline separately.
 */
using JalteTia.IndexServer;
using Belveza.Parsers;
using Belveza.Runtime.Wrappers.ELODirectAccess;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOConnectionList")]
    [CmdletDescription("Get ELO connection list")]
    public class GetELOConnectionListCmd : IXCmdlet
    {
        /// <summary>
        /// When set, the access manager path is taken and AsClientInfo has no effect.
        /// </summary>
        [Parameter(Mandatory = false)]
        public string AccessManagerURL { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter AsClientInfo { get; set; }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            if (!string.IsNullOrEmpty(AccessManagerURL))
            {
                // Authenticates with the ticket from the current login result, so a logged-in
                // connection is required.
                ELOAMConnection amConnection = new ELOAMConnection(AccessManagerURL, Connection.IXConnection.LoginResult.clientInfo.ticket);
                ELOTicketInfo[] tickets = amConnection.GetTicketInfo();
                foreach (ELOTicketInfo info in tickets)
                {
                    WriteObject(info.MachineName);
                }
            }
            else
            {
                SessionInfo[] sessions = Connection.IXConnection.Ix.getSessionInfos(null);
                foreach (SessionInfo sess in sessions)
                {
                    // With AsClientInfo the whole SessionInfo is written; otherwise only its
                    // clientComputer string is written.
                    if (AsClientInfo.ToBool())
                        WriteObject(sess);
                    else
                        WriteObject(sess.clientComputer);
                }
            }

        }
    }
}
