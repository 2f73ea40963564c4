/*
 * Provides the Export-ELOFile cmdlet, which copies repository items to a ZIP archive or a folder
 * through ELOFileSystemExporter over the current index-server connection. ProcessRecord first
 * decides the output kind, then asks the exporter to prepare one options object, or one per object
 * id when per-object zipping applies. It copies the cmdlet's filter, recursion, metadata, ZIP and
 * extra-file settings onto each options object, runs the export and writes its result to the
 * pipeline. A failure in one export becomes a warning, and the loop continues with the next.
 */
using Belveza.IO.FileSystem;
using System;
using System.Management.Automation;
using System.Text.RegularExpressions;
using ExID = JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.Collections.Generic;

namespace CalriZa
{
    [Cmdlet(VerbsData.Export, "ELOFile")]
    [CmdletDescription("Export ELO data to ZIP or file path")]
    [OutputType(typeof(ELOFileSystemExporterResult))]
    public class ExportELOFileCmd : IXCmdlet
    {
        /// <summary>
        /// Default filter settings: include matches rather than exclude them, and apply the name
        /// filter to documents but not to folders.
        /// </summary>
        public ExportELOFileCmd()
        {
            FilterExclude = false;
            FilterDocuments = true;
            FilterFolders = false;
        }

        [Parameter(Mandatory = true, HelpMessage = "Exporting item to a path")]
        public String ExportPath { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Item id to export")]
        [Alias("ItemId")]
        public String[] ObjectId { get; set; }

        /// <summary>
        /// Recursive is on unless the caller passes -Recursive:$false.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Export recursively")]
        public SwitchParameter Recursive { get; set; } = true;

        [Parameter(Mandatory = false, HelpMessage = "Name filter for export")]
        public String FilterName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Exclude/include by filter")]
        public bool FilterExclude { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Filter documents (default=true)")]
        public bool FilterDocuments { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Filter folders (default=false)")]
        public bool FilterFolders { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Import script name for automated install")]
        public string ImportScriptName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Include meta data")]
        public SwitchParameter IncludeMetaData { get; set; }

        [Parameter(Mandatory = false)]
        public string ZipPassword { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Compress to ZIP file")]
        public Boolean? Zip { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Carry out export action on every object")]
        public Boolean ZipPerObject { get; set; } = false;

        [Parameter(Mandatory = false, HelpMessage = "Use ZIP 64 (default as necessary)")]
        public bool? UseZip64 { get; set; } = null;

        [Parameter(Mandatory = false)]
        public ScriptBlock FilterFunction { get; set; }

        /// <summary>
        /// Adapts the script block to the exporter's per-node filter delegate by forwarding each
        /// node to Tools.RepNodeFilterFunction.
        /// </summary>
        protected FilterMode RepNodeFilterFunction(ELORepositoryNode repNode)
        {
            return Tools.RepNodeFilterFunction(repNode, FilterFunction);
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // An explicit -Zip wins. Otherwise the extension decides, ignoring case, so a path
            // ending in Data.ZIP gives a ZIP export, while -Zip:$false still forces a folder
            // export for that path.
            bool isZip = false;
            if (Zip.HasValue)
            {
                isZip = Zip.Value;
            }
            else
            {
                if (ExportPath.ToLower().EndsWith(".zip"))
                    isZip = true;
            }
            WriteVerbose("Is-ZIP-Output: " + isZip.ToString());

            using (var wrap = new PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                var exportTool = new ELOFileSystemExporter(wrap);
                var export = new List<ELOFileSystemExportOptions>();
                // One archive per id is prepared only when output is ZIP, ZipPerObject is set and
                // ids were given; otherwise every id goes into a single options object.
                if (isZip && ZipPerObject && ObjectId != null)
                {
                    foreach (String oId in ObjectId)
                    {
                        export.Add(exportTool.PrepareExportToZip(oId, ExportPath));
                    }
                }
                else
                {
                    if (isZip)
                        export.Add(exportTool.PrepareExportToZip(ObjectId, ExportPath));
                    else
                        export.Add(exportTool.PrepareExportToFileSystem(ObjectId, ExportPath));
                }

                WriteVerbose("Processing export option list");
                foreach (var exp in export)
                {
                    try
                    {
                        // The filter flags are applied only together with a non-empty FilterName.
                        // An invalid pattern makes the Regex constructor throw, and the catch
                        // turns that into a warning.
                        if (!String.IsNullOrEmpty(FilterName))
                        {
                            exp.NameFilter = new Regex(FilterName);
                            exp.ExcludeFilter = FilterExclude;
                            exp.NameFilterDocuments = FilterDocuments;
                            exp.NameFilterFolders = FilterFolders;
                        }
                        // File.Exists returns false for a null or missing path, so the script is
                        // added, under its bare file name, only when it exists.
                        if (System.IO.File.Exists(ImportScriptName))
                        {
                            exp.AdditionalFiles.Add(System.IO.Path.GetFileName(ImportScriptName), ImportScriptName);
                        }
                        // Without a script block, the options' own filter function is left as
                        // prepared.
                        if (FilterFunction != null)
                            exp.FilterFunction = RepNodeFilterFunction;
                        exp.ExportSubFolders = Recursive.ToBool();
                        exp.IncludeMetadata = IncludeMetaData.ToBool();
                        exp.UseZip64 = UseZip64;
                        exp.ZipPassword = ZipPassword;

                        var expResult = exportTool.Export(exp);
                        WriteObject(expResult);
                    }
                    catch (Exception ex)
                    {
                        WriteWarning("Error processing export: " + ex.ToString());
                    }
                }
            }
        }
    }
}
