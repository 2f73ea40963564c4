/*
 * Copies a single mask, given by id, name or guid, from the session's connection to
 * TargetConnection. A wrapper is created around each side and TransportMask is called on the
 * source wrapper. Nothing is written to the pipeline.
 */
using System;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
namespace CalriZa
{
    [Cmdlet("Transport", "ELOMask")]
    public class TransportELOMaskCmd : IXCmdlet
    {
        [Parameter(
            Mandatory = true,
            HelpMessage = "Mask id/name/guid to be transported")]
        public String MaskID { get; set; }

        [Parameter(
            Mandatory = true,
            HelpMessage = "Target connection")]
        public IXConnectionHandle TargetConnection { get; set; }

        override protected void ProcessRecord()
        {
            base.ProcessRecord();

            IXConnIXServicePortIF_2 sourceConn = this.Connection.IXConnection.Ix;
            IXConnIXServicePortIF_2 targetConn = this.TargetConnection.IXConnection.Ix;

            // Both wrappers are disposed when the block ends, in reverse order of creation.
            using (PELRIRIOWrapper elo = new PELRIRIOWrapper(sourceConn))
            using (PELRIRIOWrapper eloTarget = new PELRIRIOWrapper(targetConn))
            {
                elo.TransportMask(MaskID, eloTarget);
            }
        }
    }

}
