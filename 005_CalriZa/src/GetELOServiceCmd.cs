/*
 * Writes each non-null name returned by the inherited GetServiceNames(true) to the pipeline, one
 * string per output object.
 */
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOService")]
    [OutputType(typeof(string))]
    public class GetELOServiceCmd : ELOServiceCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var serviceNames = GetServiceNames(true);
            foreach (var serviceName in serviceNames)
            {
                if (serviceName != null)
                    WriteObject(serviceName);
            }
        }
    }
}
