/*
 * Builds a query URL that asks an automation-services endpoint to run or get a named rule,
 * downloads the response and writes it to the pipeline as one string. The query carries the
 * command, the escaped rule name, up to three optional escaped parameters and a tick-count
 * timestamp. When the inherited Connection holds an index connection, its login ticket is added as
 * well.
 */
using System;
using System.Management.Automation;
using System.Net;
using CalriZa;
using System.ServiceProcess;
using System.Management;

namespace CalriZa
{
    [Cmdlet("Call", "ELOASRule"), CmdletDescription("Call ELOAS rule synchronously/asynchronously")]

    public class CallELOASRuleCmd : IXCmdlet
    {

        [Alias("Url", "ASurl")]
        [Parameter(Mandatory = true, HelpMessage = "ELO AutomationServices URL")]
        public string ELOAsURL
        {
            get;
            set;
        }

        [Parameter(Mandatory = true, HelpMessage = "Rule name for ELOas")]
        public string RuleName
        {
            get;
            set;
        }

        [Alias("P1")]
        [Parameter(Mandatory = false, HelpMessage = "Parameter 1")]
        public string Parameter1
        {
            get;
            set;
        }

        [Alias("P2")]
        [Parameter(Mandatory = false, HelpMessage = "Parameter 2")]
        public string Parameter2
        {
            get;
            set;
        }

        [Alias("P3")]
        [Parameter(Mandatory = false, HelpMessage = "Parameter 3")]
        public string Parameter3
        {
            get;
            set;
        }


        [Parameter(Mandatory = false, HelpMessage = "Direct rule")]
        public SwitchParameter Direct
        {
            get;
            set;
        }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();


            // Direct selects cmd=get, otherwise cmd=run; "?cmd=" is appended straight to ELOAsURL,
            // so the base URL is expected to carry no query of its own.
            bool direct = Direct.ToBool();
            string url = ELOAsURL + "?cmd=";
            if (direct) url += "get"; else url += "run";
            url += "&name=" + Uri.EscapeDataString(RuleName);
            // Null or empty parameters are left out of the query rather than sent empty, e.g. P1
            // "a b" adds &param1=a%20b.
            if (!String.IsNullOrEmpty(Parameter1)) url += "&param1=" + Uri.EscapeDataString(Parameter1);
            if (!String.IsNullOrEmpty(Parameter2)) url += "&param2=" + Uri.EscapeDataString(Parameter2);
            if (!String.IsNullOrEmpty(Parameter3)) url += "&param3=" + Uri.EscapeDataString(Parameter3);
            // TickCount is an int that goes negative after it wraps, so the timestamp may carry a
            // minus sign.
            url += "&timestamp=" + Environment.TickCount;
            if (Connection.IXConnection != null)
            {
                url += "&ticket=" + Connection.IXConnection.LoginResult.clientInfo.ticket;
            }

          
            using (System.Net.WebClient wc = new WebClient())
            {

                // DownloadString blocks until the whole response has arrived, and it throws on
                // HTTP or network errors, which propagate out of the cmdlet.
                WriteObject(wc.DownloadString(url));
            }

        }
    }
}
