/*
 * Tests whether a string is a GUID wrapped in a matching pair of round or curly brackets, and
 * writes true or false. Whitespace around the input is trimmed first.
 */
using System;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.DocumentHelpers;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOGuid")]
    public class TestELOGuidCmd : PSCmdlet
    {
        [Parameter(Position=0, Mandatory=true)]
        public string Input
        { get; set; }

        // Methods
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            bool result = false; ;
            if (!string.IsNullOrEmpty(this.Input))
            {
                this.Input = this.Input.Trim();
                if (
                    (this.Input.StartsWith("(") && this.Input.EndsWith(")")) ||
                    (this.Input.StartsWith("{") && this.Input.EndsWith("}"))
                    )
                {
                    // For "{0f8fad5b-d9cb-469f-a165-70867728950e}" the brackets are stripped and
                    // Guid.TryParse receives the inner text. A bare GUID, or one wrapped in
                    // mismatched brackets such as "(…}", never reaches TryParse and gives false.
                    this.Input = this.Input.Substring(1, this.Input.Length - 2);
                    Guid gdout;
                    if (Guid.TryParse(this.Input, out gdout))
                        result = true;
                }
            }
            this.WriteObject(result);
        }
    }
}
