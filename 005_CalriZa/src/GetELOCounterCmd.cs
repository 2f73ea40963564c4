/*
 * Checks out counters without a lock and writes each one separately.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Get Counters
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "Counter")]
    [OutputType(typeof(CounterInfo))]
    public class GetELOCounterCmd : IXCmdlet
    {
        [Parameter(Mandatory = false)]
        public string CounterName { get; set; }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // get counters 
            string[] names = string.IsNullOrEmpty(CounterName) ? null : new[] { CounterName };
            // Without CounterName the names array is null; otherwise it holds only that name.
            var counters = ((IXServicePortIFAuth)Connection.IXConnection.Ix).checkoutCounters(names, false, LockC.NO);

            // write counters
            foreach (CounterInfo counter in counters)
            {
                WriteObject(counter);
            }
        }
    }

}
