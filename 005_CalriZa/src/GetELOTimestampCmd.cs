/*
 * Writes one ELOTimestamp, built from TimestampString when that is non-empty and from the
 * parameterless constructor otherwise. It derives from plain PSCmdlet, so it uses no IX
 * connection.
 */
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Gets an ELO timestamp
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "ELOTimestamp")]
    [OutputType(typeof(Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELOTimestamp))]
    public class GetELOTimestampCmd : PSCmdlet
    {
        [Parameter(Mandatory = false)]
        public string TimestampString { get; set; }
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            var data = new Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELOTimestamp();
            if (!string.IsNullOrEmpty(TimestampString))
            {
                data = new Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELOTimestamp(TimestampString);
            }
            WriteObject(data);
        }
    }
}
