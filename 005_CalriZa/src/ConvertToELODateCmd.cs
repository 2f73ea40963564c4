/*
 * Converts a DateTime either to the numeric date from ELOTools.GetELODate or, with -Timestamp, to
 * dotted UTC text. If Input is omitted, it stays DateTime.MinValue.
 */
using System;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace CalriZa
{
    [Cmdlet(VerbsData.ConvertTo, "ELODate")]
    [OutputType(typeof(int))]
    [OutputType(typeof(string), ParameterSetName = new[] { "ReturnTimestamp"})]
    public class ConvertToELODateCmd : PSCmdlet
    {                
        /// <summary>
        /// Input date
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Input date")]        
        public DateTime Input { get; set; }

        /// <summary>
        /// Return the difference between 1899/12/30 in minutes (default)
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Return the timestamp instead of the numeric date value", ParameterSetName = "ReturnTimestamp")]
        public SwitchParameter Timestamp { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // convert value
            object outVal;
            if(!Timestamp.ToBool()) 
                outVal = ELOTools.GetELODate(Input);
            else
            {
                // A Local or Unspecified input is taken as local time and shifted to UTC.
                // ConvertFrom-ELODate parses this format and converts it back to local time.
                DateTime dtIn = Input.ToUniversalTime();
                outVal = dtIn.ToString("yyyy.MM.dd.HH.mm.ss");
            }            

            WriteObject(outVal);
        }
    }

}
