/*
 * A folder of an import: a source folder to import, or with Exclude a folder (and all below it)
 * to leave out.
 */
namespace Belveza.FileImporter4ELO.Config
{
    public class Folder
    {
        public string Path { get; set; }
        public bool Exclude { get; set; }
    }
}
