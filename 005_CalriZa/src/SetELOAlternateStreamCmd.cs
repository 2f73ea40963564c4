/*
 * Writes a small info record into a named alternate stream attached to the given file: the object
 * GUID, the MD5, the file's UTC last write time and a type of 0. TestELOAlternateStreamCmd reads
 * this record back with ELOAlternateStreamInfo.FromStream.
 */
using Belveza.FileImporter4ELO;
using Belveza.IO.FileSystem;
using System;
using System.IO;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOAlternateStream")]
    public class SetELOAlternateStreamCmd : PSCmdlet
    {
        [Parameter(Mandatory = true)]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = false)]
        [AllowEmptyString]
        public string ArcId { get; set; }

        [Parameter(Mandatory = false)]
        public string MD5 { get; set; }

        [Parameter(Mandatory = true)]
        public string FileName { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var fi = new Win32FileInfo(FileName);
            var streamName = "ELO";
            // The stream name is ELO followed by ArcId, so ArcId 7 gives ELO7, and a null or empty
            // ArcId leaves plain ELO; the test cmdlet builds the name by the same rule.
            if (!string.IsNullOrEmpty(ArcId))
            {
                streamName += ArcId;
            }
            var stream = fi.GetAlternateStream(streamName);

            var ah = new ELOAlternateStreamInfo();
            ah.Guid = ObjectID;
            ah.MD5 = MD5;
            ah.LastWriteTime = File.GetLastWriteTimeUtc(FileName);
            ah.Type = 0;

            // The stream from OpenWrite is disposed right after Save, so the record is flushed and
            // the handle released before the cmdlet returns.
            using (FileStream outStream = stream.OpenWrite())
            {
                ah.Save(outStream);
            }
        }
    }
}
