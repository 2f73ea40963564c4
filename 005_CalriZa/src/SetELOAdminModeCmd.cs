/*
 * Switches the server into or out of administration mode on the current connection. Exactly one
 * direction is chosen, with On taking precedence over Off. The user is asked to confirm unless
 * -Quiet is set, and failures from the server call are reported as errors rather than thrown.
 */
using System;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Security;
namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOAdminMode")]
    [CmdletDescription("Enables/disables ELO administration mode")]
    public class SetELOAdminModeCmd : IXCmdlet
    {
        [Parameter(
            Mandatory = false,
            HelpMessage = "turn on admin mode")]
        public SwitchParameter On { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "switch off admin mode")]
        public SwitchParameter Off { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "avoid verbose/continue messages"
            )]
        public SwitchParameter Quiet { get; set; }

        override protected void ProcessRecord()
        {
            base.ProcessRecord();

            Int32 mode = 0;
            String modeString = String.Empty;
            String description = String.Empty;
            // If both -On and -Off are given, -On wins.
            if (On.ToBool())
            {
                mode = 1;
                modeString = "ON";
                description = "This will terminate all open connections.";
            }
            else if (Off.ToBool())
            {
                mode = 0;
                modeString = "OFF";
                description = "This will allow clients to connect again.";
            }
            else
            {
                // Without either switch, an error is written and no server call is made.
                ArgumentException ex = new ArgumentException("Please specify on/off parameter");
                WriteError(new ErrorRecord(ex, ex.Message, ErrorCategory.InvalidArgument, String.Empty));
                return;
            }
            
            // The confirmation prompt runs only when -Quiet is absent. Declining it returns
            // silently, without an error.
            if(!Quiet.ToBool())
            if (!ShouldContinue(
                "Turning admin mode to " + modeString + Environment.NewLine + description + Environment.NewLine + "Are you sure?", 
                "Confirm" ))
            {
                return;
            }

            try
            {
                ((IXServicePortIFAuth)this.Connection.IXConnection.Ix).adminMode(mode);
            }
            catch (System.Exception ex)
            {
                // A failed cast to IXServicePortIFAuth and a server rejection are both reported
                // under SecurityError.
                WriteError(new ErrorRecord(ex, ex.Message, ErrorCategory.SecurityError, String.Empty));
            }
        }
    }
}
