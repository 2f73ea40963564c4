/*
 * The settings of an import from the file system: the repository folder that receives the import
 * and the source and excluded folders.
 */
using System.Collections.Generic;

namespace Belveza.FileImporter4ELO.Config
{
    public class MigrationConfig
    {
        public string TargetParentID { get; set; }
        public List<Folder> SourceFolders { get; } = new List<Folder>();
    }
}
