/*
 * Holds the parameters shared by CSV report commands and sets a tab default for the delimiter. It
 * has no Cmdlet attribute, so it is not exported as a command, and its ProcessRecord only calls
 * the base.
 */
using System.Data;
using System.Management.Automation;

namespace CalriZa
{
    public class ReportCmdlet : IXCmdlet
    {
        /// <summary>
        /// This has no Parameter attribute, so PowerShell never binds it and code must assign it.
        /// </summary>
        public IDbConnection DBConnection { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Delimiter for the CSV file")]
        public string Delimiter { get; set; }

        /// <summary>
        /// FileName and Direct belong to different parameter sets, so a call gives either a file
        /// name or the Direct switch. FileName is mandatory only in the ByFileName set.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Name of the file to export to", ParameterSetName = "ByFileName")]
        public string FileName { get; set; }

        /// <summary>
        /// The dates are plain strings. Only the help text states the yyyyMMdd form; nothing here
        /// parses or checks them.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Start date in ISO format (yyyyMMdd)")]
        public string StartDateISO { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "End date in ISO format (yyyyMMdd)")]
        public string EndDateISO { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Restrict export to certain user id")]
        public string UserID { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Restrict export to certain object id")]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Order by parameter")]
        public string OrderBy { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Maximum number of entries being returned")]
        public int? TotalCount { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Tell engine to use quotes")]
        public SwitchParameter UseQuotes { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Direct mode", ParameterSetName = "ByDirectMode")]
        public SwitchParameter Direct { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "ActionNo")]
        public int? ActionNo { get; set; }

        public ReportCmdlet()
        {
            // Parameter binding happens after construction, so an explicit Delimiter overrides
            // this tab.
            this.Delimiter = "\t";
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
        }
    }
}
