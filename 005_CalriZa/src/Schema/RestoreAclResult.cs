/*
 * Outcome record for one object, holding flags, the old and current ACL text, the user, a
 * timestamp string and a SordHist entry; both Save overloads write it as indented JSON.
 */
using JalteTia.IndexServer;
using Newtonsoft.Json;
using System.IO;
using System.Text;

namespace CalriZa.Schema
{
    public class RestoreACLResult
    {
        public bool Success { get; set; }

        public string CurrentACL { get; set; }

        public string OldACL { get; set; }

        public bool Modified { get; set; }

        public string ObjectID { get; set; }

        public bool Simulated { get; set; }

        public string UserName { get; set; }

        public SordHist HistoryEntry { get; set; }

        public string Timestamp { get; set; }

        public void Save(string fileName)
        {
            // Overwrites an existing file, and Encoding.UTF8 writes a byte order mark first.
            File.WriteAllText(fileName, JsonConvert.SerializeObject(this, Formatting.Indented), Encoding.UTF8);
        }

        public void Save(StreamWriter writer)
        {
            // The caller owns the writer and must flush or close it.
            writer.Write(JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
