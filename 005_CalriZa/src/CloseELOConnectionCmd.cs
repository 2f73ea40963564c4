/*
 * Disposes the index-server connection held by the inherited Connection. The session variable
 * named by GetIXConnectionSessionVarName is then removed, but only when it refers to that same
 * handle. Any exception is reported through WriteError as a non-terminating error.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using CalriZa;
using System.ServiceProcess;
using System.Management;
using Belveza.JalteTiaCS.Session;
using Belveza.JalteTiaCS;
using Belveza.JalteTiaCS.Extensions;
using Belveza.JalteTiaCS.Services;
using Belveza.JalteTiaCS.Results;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Close, "ELOConnection"), CmdletDescription("Close connection to ELO IndexServer")]

    public class CloseELOConnectionCmd : IXCmdlet
    {

        public CloseELOConnectionCmd()
        {
            // Clears the inherited CheckCommandLicense flag for this command.
            CheckCommandLicense = false;
        }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            try
            {
                WriteVerbose("Trying to close index server connection");
                Connection.Dispose();

                IXConnectionHandle checkConn = SessionState.PSVariable.GetValue(this.GetIXConnectionSessionVarName()) as IXConnectionHandle;

                // There should be same object references
                if (checkConn != null && checkConn.Equals(Connection))
                {
                    // The Equals check keeps a session variable that points to a different
                    // connection handle; it is removed only if it matched the disposed one.
                    WriteVerbose("Resetting variable IXConnection");
                    SessionState.PSVariable.Remove(this.GetIXConnectionSessionVarName());
                }

            }
            catch (Exception exc)
            {
                WriteError(new ErrorRecord(exc, "Error while logging out from ELO system", ErrorCategory.InvalidArgument, null));
            }

        }
    }
}
