/*
 * Copies a folder from the session's connection to TargetConnection and saves the transport result
 * as an XML log. The parameters are copied into an ELOTransportContext made by the source wrapper,
 * and TransportFolder runs with both wrappers. The log path defaults to the temp directory. Both
 * wrappers are disposed when the using block ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Transport;
using Belveza.Security;
namespace CalriZa
{
    [Cmdlet("Transport", "ELOFolder")]
    public class TransportELOFolderCmd : IXCmdlet
    {
        #region Parameters

        [Parameter(
            Mandatory = true,
            HelpMessage = "Target connection")]
        public IXConnectionHandle TargetConnection { get; set; }

        /// <summary>
        /// Source folder id
        /// </summary>
        [Parameter(
            Mandatory = true,
            HelpMessage = "Source folder id")]
        public String SourceFolderId { get; set; }

        /// <summary>
        /// Target folder id
        /// </summary>
        [Parameter(
            Mandatory = true,
            HelpMessage = "Target folder id")]
        public String TargetFolderId { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Output file name for log")]
        public String LogFileName { get; set; }

        /// <summary>
        /// These parameters are nullable Booleans with defaults, so leaving one out keeps its
        /// initializer. An explicit $null makes .Value throw in BeginProcessing.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Transport all document versions")]
        public Boolean? AllVersions { get; set; } = false;

        [Parameter(
            Mandatory = false,
            HelpMessage = "Restore deleted objects")]
        public Boolean? RestoreDeleted { get; set; } = false;

        [Parameter(
            Mandatory = false,
            HelpMessage = "Transport document masks")]
        public Boolean? TransportMasks { get; set; } = true;

        [Parameter(
            Mandatory = false,
            HelpMessage = "Translate the users from the source system to the target system"
            )]
        public Boolean? TranslateUsers { get; set; } = true;

        [Parameter(
            Mandatory = false)]
        public Boolean? TransportUsers { get; set; } = false;

        [Parameter(
            Mandatory = false)]
        public String TransportUserPrefix { get; set; } = null;

        /// <summary>
        /// This parameter has no initializer, so an unset value is treated as false in
        /// BeginProcessing.
        /// </summary>
        [Parameter(
             Mandatory = false,
             HelpMessage = "Reverse name lookup")]
        public Boolean? ReverseNameLookup { get; set; }

        #endregion

        /// <summary>
        /// The transport runs in BeginProcessing, once per invocation rather than once per pipeline
        /// input.
        /// </summary>
        override protected void BeginProcessing()
        {
            base.BeginProcessing();

            IXConnIXServicePortIF_2 sourceConn = this.Connection.IXConnection.Ix;
            IXConnIXServicePortIF_2 targetConn = this.TargetConnection.IXConnection.Ix;

            Boolean transportMasks = this.TransportMasks.Value;
            Boolean allVersions = this.AllVersions.Value;
            Boolean restoreDeleted = this.RestoreDeleted.Value;
            Boolean translateUsers = this.TranslateUsers.Value;
            Boolean transportUsers = this.TransportUsers.Value;
            Boolean reverseNameLookup = this.ReverseNameLookup ?? false;

            using (PELRIRIOWrapper elo = new PELRIRIOWrapper(sourceConn))
            using (PELRIRIOWrapper eloTarget = new PELRIRIOWrapper(targetConn))
            {
                ELOTransportContext cont = elo.NewTransportContext(eloTarget);
                cont.RestoreDeleted = restoreDeleted;
                cont.AllVersions = allVersions;
                cont.TransportMasks = transportMasks;
                cont.TranslateUsers = translateUsers;
                cont.TransportUsers = transportUsers;
                cont.TransportUserPrefix = this.TransportUserPrefix;
                cont.ReverseNameLookup = reverseNameLookup;
                // The null argument is passed as it stands. All other transport options reach
                // TransportFolder only through the context.
                ELOTransportFolderResult transportRes = elo.TransportFolder(SourceFolderId, TargetFolderId, eloTarget, null, cont);

                // Without -LogFileName, the log goes to the temp directory as
                // transport.<ticks>.xml. The tick count keeps separate runs apart, and the
                // property keeps the generated path.
                if (String.IsNullOrEmpty(LogFileName))
                {
                    LogFileName = Path.Combine(Path.GetTempPath(), "transport." + DateTime.Now.Ticks.ToString() + ".xml");
                }

                // The log is written after the transport returns, so an exception during the
                // transport leaves no log.
                transportRes.Save(LogFileName);
                this.WriteInformation("Transport-log has been saved to " + LogFileName, null);
            }

        }
    }
}
