/*
 * Writes the boolean that DocumentHelpers.IsPDFFile returns for the given file name, one result
 * per processed record.
 */
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.DocumentHelpers;

namespace CalriZa
{
    [Cmdlet("Is", "PDF")]
    public class IsPDFFileCmd : PSCmdlet
    {
        [Parameter(Mandatory=true)]
        public string FileName
        { get; set; }

        // Methods
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            this.WriteObject(DocumentHelpers.IsPDFFile(this.FileName));
        }
    }
}
