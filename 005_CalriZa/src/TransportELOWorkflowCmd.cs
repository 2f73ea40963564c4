/*
 * Copies a workflow, given by id, name or guid, from the session's connection to TargetConnection.
 * A PELRIRIOWrapper is created around each side and TransportWorkflow is called on the source
 * wrapper. Nothing is written to the pipeline.
 */
using System;
using System.Management.Automation;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using JalteTia.IndexServer;
namespace CalriZa
{
    [Cmdlet("Transport", "ELOWorkflow")]
    public class TransportELOWorkflowCmd : IXCmdlet
    {
        /// <summary>
        /// Source workflow id
        /// </summary>
        [Parameter(
            Mandatory = true,
            HelpMessage = "Workflow id/name/guid to be transported")]
        public String SourceWorkflowID { get; set; }

        [Parameter(
            Mandatory = true,
            HelpMessage = "Target connection")]
        public IXConnectionHandle TargetConnection { get; set; }

        override protected void ProcessRecord()
        {
            base.ProcessRecord();

            IXConnIXServicePortIF_2 sourceConn = this.Connection.IXConnection.Ix;
            IXConnIXServicePortIF_2 targetConn = this.TargetConnection.IXConnection.Ix;

            using (PELRIRIOWrapper elo = new PELRIRIOWrapper(sourceConn))
            using (PELRIRIOWrapper eloTarget = new PELRIRIOWrapper(targetConn))
            {
                // Both wrappers are disposed when the block ends, in reverse order of creation.
                elo.TransportWorkflow(SourceWorkflowID, eloTarget);
            }
        }
    }
}
