/*
 * Converts an input value to a DateTime in one of three formats. The format is taken from DateType
 * or, in Auto mode, guessed from the input text. When no case matches, nothing is written.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsData.ConvertFrom, "ELODate")]
    [OutputType(typeof(DateTime))]
    [CmdletDescription("Converts an ELO date to a DateTime")]
    public class ConvertFromELODateCmd : PSCmdlet
    {
        /// <summary>
        /// Input parameter
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "Input object (timestamp, numeric date, iso date)", ValueFromPipeline = true)]
        public object Input { get; set; }

        /// <summary>
        /// Date type of the input object
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Date type of the input object")]
        public ELODateType DateType { get; set; } = ELODateType.Auto;

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // convert to datetime
            DateTime? dt = null;
            // pipeline input arrives wrapped; each item gets its own date type
            if (Input is PSObject) Input = ((PSObject)Input).BaseObject;
            // The Auto guess is made on a local copy, so the parameter keeps Auto and each
            // pipeline record is guessed on its own.
            ELODateType dateType = DateType;

            // get dateType?
            if (dateType == ELODateType.Auto)
            {          
                string inputVal = Convert.ToString(Input);                
                // Guessing rule: text with a dot is treated as a timestamp, text starting with 1
                // or 2 as an ISO date, and anything else as a numeric date.
                if (inputVal.Contains("."))
                    dateType = ELODateType.Timestamp;
                else if (inputVal.StartsWith("1") || inputVal.StartsWith("2"))
                    dateType = ELODateType.ISODate;
                else
                    dateType = ELODateType.NumericDate;
            }

            // try to guess the datetype: numeric date, ISODate or string timestamp (with dots)

            switch (dateType)
            {
                case ELODateType.NumericDate:
                    // A numeric date counts minutes from the base date. Convert.ToInt32 accepts a
                    // number or numeric text; for example, 1440 gives midnight one day after the
                    // base date.
                    dt = new DateTime(1899, 12, 30).AddMinutes(Convert.ToInt32(Input));
                    break;
                case ELODateType.Timestamp:
                    // ParseExact returns an unspecified kind, which ToLocalTime treats as UTC.
                    // This matches ConvertTo-ELODate, which writes timestamps in UTC.
                    dt = DateTime.ParseExact(Convert.ToString(Input), "yyyy.MM.dd.HH.mm.ss", null).ToLocalTime();
                    break;
                case ELODateType.ISODate:
                    string str = Convert.ToString(Input);
                    // Exactly 8 characters means a date only. Any other length must match the
                    // 14-character date-time pattern, or ParseExact throws FormatException.
                    if (str.Length == 8)
                        dt = DateTime.ParseExact(str, "yyyyMMdd", null);
                    else
                        dt = DateTime.ParseExact(str, "yyyyMMddHHmmss", null);
                    break;
            }

            // write object
            if(dt.HasValue)            
                WriteObject(dt);
        }
    }
}
