/*
 * Options of ELOFileSystemExporter: what to export where (a folder or a zip file) and which
 * objects to leave out; where to import from and to; and the summary of an export.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public class ELOFileSystemExportOptions
    {
        /// <summary>Objects (id, guid or path) to export; none means the whole repository.</summary>
        public string[] ObjectIds { get; set; }
        /// <summary>Target folder, or zip file (for a zip export into a folder: a zip named after the object).</summary>
        public string TargetPath { get; set; }
        public bool Zip { get; set; }
        public string ZipPassword { get; set; }
        /// <summary>Zip64 extensions: always (true), never (false), as necessary (null).</summary>
        public bool? UseZip64 { get; set; }
        public bool ExportSubFolders { get; set; } = true;
        /// <summary>Writes each object's index data beside it ("name.elometa.json").</summary>
        public bool IncludeMetadata { get; set; }
        /// <summary>Names of objects to export (or with ExcludeFilter: to leave out).</summary>
        public Regex NameFilter { get; set; }
        public bool ExcludeFilter { get; set; }
        public bool NameFilterDocuments { get; set; } = true;
        public bool NameFilterFolders { get; set; }
        /// <summary>Decides for each object below the exported ones; HIDDEN leaves it (and what is below it) out.</summary>
        public Func<ELORepositoryNode, FilterMode> FilterFunction { get; set; }
        /// <summary>Further files written into the target: name in the target, path of the file.</summary>
        public Dictionary<string, string> AdditionalFiles { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    public class ELOFileSystemImportOptions
    {
        /// <summary>The folder (or zip file) written by an export.</summary>
        public string ImportPath { get; set; }
        /// <summary>The folder (id, guid or path) that receives the imported objects.</summary>
        public string ParentID { get; set; }
        /// <summary>How to read ImportPath: ELOFileSystemExporter.ImportFromFileSystem or ImportFromZip.</summary>
        public Action<ELOFileSystemImportOptions> ImportFunction { get; set; }
    }

    public class ELOFileSystemExporterResult
    {
        public string TargetPath { get; set; }
        public int Folders { get; set; }
        public int Documents { get; set; }
        public int Skipped { get; set; }
        public List<string> Errors { get; } = new List<string>();
    }
}
