/*
 * Writes the boolean that DocumentHelpers.IsMSGFile returns for the given file name, one result
 * per processed record.
 */
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.DocumentHelpers;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet("Is", "MSGFile")]
    public class IsMSGFileCmd : PSCmdlet
    {
        [Parameter(Mandatory=true)]
        public string FileName
        { get; set; }

        // Methods
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            this.WriteObject(DocumentHelpers.IsMSGFile(this.FileName));
        }
    }
}
