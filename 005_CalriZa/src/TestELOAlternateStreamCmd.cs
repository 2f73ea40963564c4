/*
 * Reports whether a file carries the alternate stream written by SetELOAlternateStreamCmd, named
 * ELO plus the optional ArcId. By default it writes true or false. With ReturnGuid it writes the
 * GUID stored in the stream, or nothing when the stream is absent.
 */
using Belveza.FileImporter4ELO;
using Belveza.IO.FileSystem;
using System.IO;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOAlternateStream")]
    [OutputType(typeof(bool))]
    [OutputType(typeof(string), ParameterSetName = new [] { "ReturnGuid" })]
    public class TestELOAlternateStreamCmd : PSCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "File name to check")]
        public string FileName { get; set; }
        
        [Parameter(Mandatory = false, HelpMessage = "Archive id to check")]
        [AllowEmptyString]
        public string ArcId { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Return the GUID instead of a boolean", ParameterSetName = "ReturnGuid")]
        public SwitchParameter ReturnGuid { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var fi = new Win32FileInfo(FileName);
            var streamName = "ELO";
            if (!string.IsNullOrEmpty(ArcId))
            {
                streamName += ArcId;
            }

            var stream = fi.GetAlternateStream(streamName);
            // The existence of the stream alone decides the true result: the content is parsed,
            // but true is written even if FromStream yields null. In the same case ReturnGuid
            // writes null.
            if (stream.Exists)
            {
                using (var streamRead = stream.OpenRead())
                {
                    var streamObj = ELOAlternateStreamInfo.FromStream(streamRead);
                    if (ReturnGuid.ToBool())
                        WriteObject(streamObj?.Guid);
                    else
                        WriteObject(true);
                }
            }
            else if (!ReturnGuid.ToBool())
            {
                // With ReturnGuid and no stream, no object is written at all.
                WriteObject(false);
            }
        }
    }
}
