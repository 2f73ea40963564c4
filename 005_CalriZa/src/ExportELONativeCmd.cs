/*
 * Provides the Export-ELONative cmdlet, which runs an export job on the index server and saves its
 * ZIP to a local file. ProcessRecord fills ExportExtOptions from the parameters, starts the job,
 * and polls its state until it stops running. It then asks the server for the ZIP's URL, downloads
 * it with WebClient, and finally tells the server the export is finished.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Management.Automation;
using System.Net;
using System.Threading;
using ExID = JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsData.Export, "ELONative")]
    public class ExportELONativeCmd : IXCmdlet
    {
        /// <summary>
        /// Only documents are exported by default; attachments, reminders and the other boolean
        /// options start false.
        /// </summary>
        public ExportELONativeCmd()
        {
            Documents = true;
            Attachments = false;
            Reminders = false;
        }

        [Parameter(Mandatory = false, HelpMessage = "Export documents")]
        public bool Documents { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Export attachments")]
        public bool Attachments { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Export reminders")]
        public bool Reminders { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Start date")]
        public DateTime? StartDate { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "End date")]
        public DateTime? EndDate { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Export all document versions")]
        public bool DocumentVersions { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Filter export to specific masks")]
        public string[] MasksList { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Keywords should be exported")]
        public bool Keywords { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Search id for the export")]
        public string SearchId { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "File name for the export")]
        public string FileName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Export structures")]
        public bool Structures { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Source id list")]
        public string[] SourceList { get; private set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // The WebClient is disposed when this block ends, after finishExport has run.
            using (WebClient client = new WebClient())
            {
                ExID.ExportExtOptions opts = new ExID.ExportExtOptions();
                // Dates are sent only when given, formatted as fourteen digits with no separators,
                // so a time of 14:05:09 ends the value with 140509.
                if (StartDate.HasValue)
                    opts.dateStartIso = StartDate.Value.ToString("yyyyMMddHHmmss");
                if (EndDate.HasValue)
                    opts.dateEndIso = EndDate.Value.ToString("yyyyMMddHHmmss");
                opts.exportAttachments = Attachments;
                opts.exportDocs = Documents;
                opts.exportDocsVersions = DocumentVersions;
                opts.exportKeywords = Keywords;
                opts.exportReminders = Reminders;
                opts.exportStructure = Structures;
                opts.masksList = MasksList;
                opts.searchId = SearchId;
                opts.srcList = SourceList;

                // The returned id names the server job in every later call: polling, URL lookup
                // and finishing.
                var exportId = (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).startExportExt(opts);
                var jobState = default(ExID.JobState);
                // Loops until the job reports it is no longer running, sleeping 10 ms between
                // state queries.
                while (true)
                {
                    jobState = (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).queryJobState(exportId, true, true, true);
                    if (jobState.jobRunning == false)
                        break;
                    Thread.Sleep(10);
                }
                // finishExport runs in the finally block, so the server job is ended even when the
                // URL lookup or the download throws.
                try
                {
                    string url = (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).getExportZipUrl(exportId);
                    // DownloadFile writes to FileName, replacing any existing file.
                    client.DownloadFile(url, FileName);
                }
                finally
                {
                    (Connection.IXConnection.Ix as ExID.IXServicePortIFAuth).finishExport(exportId);
                }
            }
        }
    }
}
