/*
 * Wraps a name, an optional aspect name and a value into an IXIndexValue and writes it. The Value
 * setter does the typing, so a string, integer or floating value becomes a typed IndexValue, and a
 * long outside the Int32 range throws at this point.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.New, "ELOIndexValue")]
    [OutputType(typeof(object))]
    public class NewELOIndexValueCmd : PSCmdlet
    {
        [Parameter(Mandatory = true)]
        public string Name
        { get; set; }

        [Parameter(Mandatory = true)]
        public object Value
        { get; set; }

        [Parameter(Mandatory = false)]
        public string AspectName
        { get; set; }

        protected override void ProcessRecord()
        {
            IXIndexValue idxVal = new IXIndexValue() { Name = this.Name, AspectName = this.AspectName, Value = this.Value };

            base.ProcessRecord();
            this.WriteObject(idxVal);
        }
    }
}
