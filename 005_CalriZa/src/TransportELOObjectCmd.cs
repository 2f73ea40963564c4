/*
 * Copies one object from the session's connection to TargetConnection and writes the
 * ELOTransportObjectResult to the pipeline. Only AllVersions and Metadata are set on the transport
 * context. The mask, the new-guid choice and the target parent are passed directly to
 * TransportObject.
 */
using System;
using System.Collections;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Transport;
namespace CalriZa
{
    [Cmdlet("Transport", "ELOObject")]
    [OutputType(typeof(ELOTransportObjectResult))]
    public class TransportELOObjectCmd : IXCmdlet
    {
        [Parameter(
            Mandatory = false,
            HelpMessage = "Transport all document versions")]
        public SwitchParameter AllVersions { get; set; }

        [Parameter(
            Mandatory = true,
            HelpMessage = "Object id to be transported")]
        public String ObjectID { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Target parent id")]
        public String ParentID { get; set; }

        [Parameter(
            Mandatory = true,
            HelpMessage = "Target connection")]
        public IXConnectionHandle TargetConnection { get; set; }

        [Parameter(
            Mandatory = false)]
        public String MaskId { get; set; }

        /// <summary>
        /// Defaults to an empty Hashtable, so the context never receives null unless $null is
        /// passed explicitly.
        /// </summary>
        [Parameter]
        public Hashtable Metadata { get; set; } = new Hashtable();

        [Parameter]
        public SwitchParameter NewGuids { get; set; }

        override protected void ProcessRecord()
        {
            base.ProcessRecord();

            IXConnIXServicePortIF_2 sourceConn = this.Connection.IXConnection.Ix;
            IXConnIXServicePortIF_2 targetConn = this.TargetConnection.IXConnection.Ix;

            using (PELRIRIOWrapper elo = new PELRIRIOWrapper(sourceConn))
            using (PELRIRIOWrapper eloTarget = new PELRIRIOWrapper(targetConn))
            {
                // Any context options not set below keep the values NewTransportContext gives
                // them.
                ELOTransportContext context = elo.NewTransportContext(eloTarget);
                context.AllVersions = AllVersions.ToBool();
                context.Metadata = this.Metadata;
                // MaskId and ParentID are optional and are passed as they stand, including when
                // they are null.
                var result = elo.TransportObject(ObjectID, eloTarget, MaskId, NewGuids.ToBool(), ParentID, context);

                WriteObject(result);
            }
        }
    }
}
