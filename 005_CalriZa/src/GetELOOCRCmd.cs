/*
 * Runs OCR on a file through a PELRIRIOWrapper over the index server connection and writes the
 * recognized text as one string.
 */
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOOCR")]
    [OutputType(typeof(string))]
    public class GetELOOCRCmd : IXCmdlet
    {
        public GetELOOCRCmd()
        {
            // Timeout is -1 unless the caller passes a value, because parameter binding happens
            // after construction.
            Timeout = -1;
        }


        [Parameter(Mandatory = true, HelpMessage = "File name to recognize")]
        public string FileName { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Language for OCR recognition")]
        public string[] Language { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "OCR recognition rectangles")]
        public ELOOcrRect[] Rectangles { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Timeout for OCR recognition (default -1)")]
        public int Timeout { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // The wrapper is disposed when the block ends, after the result has been written.
            using(PELRIRIOWrapper wrapper = new PELRIRIOWrapper(Connection.IXConnection.Ix))
            {

                // The stream argument is null. FileName, the languages, Timeout and Rectangles
                // (null when not given) are handed on as they are.
                string res = wrapper.ProcessOCR(FileName, Language, (System.IO.Stream)null, Timeout, Rectangles);
                WriteObject(res);

            }
        }
    }

}
