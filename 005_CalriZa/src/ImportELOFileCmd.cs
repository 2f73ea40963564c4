using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Imports ELO data from ZIP or file path.
    /// </summary>
    /// <seealso cref="IXCmdlet" />
    [Cmdlet(VerbsData.Import, "ELOFile")]
    [CmdletDescription("Import ELO data from ZIP or file path")]
    public class ImportELOFileCmd : IXCmdlet
    {
        /// <summary>
        /// Gets or sets the import path.
        /// </summary>
        /// <value>
        /// The import path.
        /// </value>
        [Parameter(Mandatory = true, HelpMessage = "Import path")]
        public string ImportPath { get; set; }

        /// <summary>
        /// Gets or sets the parent identifier (ID or name).
        /// </summary>
        /// <value>
        /// The parent identifier (ID or name).
        /// </value>
        [Parameter(Mandatory = true, HelpMessage = "Import name or id")]
        public string ParentId { get; set; }

        /// <summary>
        /// Gets or sets the target arc path.
        /// </summary>
        /// <value>
        /// The target arc path.
        /// </value>
        [Parameter(Mandatory = false, HelpMessage = "Target arc path")]
        public string TargetArcPath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to read from a ZIP file.
        /// </summary>
        /// <value>
        ///   <c>true</c> to read from a ZIP file; otherwise, <c>false</c>.
        /// </value>
        [Parameter(Mandatory = false, HelpMessage = "Read from ZIP file")]
        public bool Zip { get; set; }

        /// <summary>
        /// Gets or sets the format for reading ZIP archives.
        /// </summary>
        /// <value>
        /// The format for reading ZIP archives.
        /// </value>
        [Parameter(Mandatory = false, HelpMessage = "ZIP format")]
        public ELOZipFormat ZipFormat { get; set; }

        /// <summary>
        /// Processes a record.
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            
            bool bZipped = Zip;
            using (var ixWrap = new PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                var eloFS = new ELOFileSystemExporter(ixWrap);

                var eloImportOptions = new ELOFileSystemImportOptions
                {
                    ImportPath = ImportPath,
                    ParentID = ParentId
                };

                // ZIP
                if (bZipped)
                {
                    if (ZipFormat == ELOZipFormat.ELOFormat)
                    {
                        long ba = 0L;
                        if (!string.IsNullOrEmpty(TargetArcPath)) ba |= 1L;

                        var upload = Connection.IXConnection.Ix.checkinDocBegin(new JalteTia.IndexServer.Document { docs = new[] { new JalteTia.IndexServer.DocVersion { ext = "zip" } } });
                        Connection.IXConnection.Upload(upload.docs[0].url, ImportPath);
                        string id = Connection.IXConnection.Ix.startImport(TargetArcPath, 1, ba);
                        var js = Connection.IXConnection.Ix.queryJobState(id, true, true, true);
                        while (js != null)
                        {
                            WriteObject(string.Format("Import status status: processed --> {0}, errors --> {1}", js.countProcessed, js.countErrors));
                            if (!js.jobRunning) break;
                            System.Threading.Thread.Sleep(1000);
                            js = Connection.IXConnection.Ix.queryJobState(js.jobGuid, true, true, true);
                        }
                    }
                    else
                    {
                        eloImportOptions.ImportFunction = eloFS.ImportFromZip;
                        eloFS.Import(eloImportOptions);
                    }
                }
                else
                {
                    eloImportOptions.ImportFunction = eloFS.ImportFromFileSystem;
                    eloFS.Import(eloImportOptions);
                }
            }
        }

        /// <summary>
        /// ELO ZIP format
        /// </summary>
        public enum ELOZipFormat
        {
            /// <summary>
            /// ELO internal format
            /// </summary>
            Internal,

            /// <summary>
            /// INDEXSERVER
            /// </summary>
            ELOFormat
        }
    }
}
