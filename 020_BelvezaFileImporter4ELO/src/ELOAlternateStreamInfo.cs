/*
 * The mark a file carries in its "ELO" (or "ELO" + archive id) alternate data stream: the GUID
 * of the repository object it belongs to, its MD5, its last write time (UTC) and a type. Stored as
 * UTF-8 lines "Name=Value".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Belveza.FileImporter4ELO
{
    public class ELOAlternateStreamInfo
    {
        public string Guid { get; set; }
        public string MD5 { get; set; }
        public DateTime LastWriteTime { get; set; }
        public int Type { get; set; }

        public void Save(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Guid=").Append(Guid).Append('\n');
            sb.Append("MD5=").Append(MD5).Append('\n');
            sb.Append("LastWriteTime=").Append(LastWriteTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)).Append('\n');
            sb.Append("Type=").Append(Type.ToString(CultureInfo.InvariantCulture)).Append('\n');
            byte[] data = new UTF8Encoding(false).GetBytes(sb.ToString());
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>
        /// Reads a mark; null when the stream holds none (no Guid line).
        /// </summary>
        public static ELOAlternateStreamInfo FromStream(Stream stream)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }

            string guid;
            if (!values.TryGetValue("Guid", out guid) || guid.Length == 0)
                return null;

            ELOAlternateStreamInfo info = new ELOAlternateStreamInfo { Guid = guid };
            string v;
            if (values.TryGetValue("MD5", out v))
                info.MD5 = v;
            DateTime t;
            if (values.TryGetValue("LastWriteTime", out v) && DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out t))
                info.LastWriteTime = t;
            int type;
            if (values.TryGetValue("Type", out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out type))
                info.Type = type;
            return info;
        }
    }
}
