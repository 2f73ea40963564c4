/*
 * Settable result record with a success flag, document, object and path identifiers, a DocMD5
 * string and two path strings.
 */
namespace CalriZa.Schema
{
    public class DocTestResult
    {
        public bool Success { get; set; }
        public int DocID { get; set; }
        public int ObjectID { get; set; }
        public string DocMD5 { get; set; }
        public int PathID { get; set; }

        public string PhysicalPath { get; set; }
        public string ArcPath { get; set; }
    }
}
