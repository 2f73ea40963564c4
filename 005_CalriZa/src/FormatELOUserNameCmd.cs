/*
 * Writes the user name with its diacritics removed by StringExtensions.RemoveDiacritics. An empty
 * name writes nothing to the pipeline.
 */
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Format, "ELOUserName")]
    [OutputType(typeof(string))]
    public class FormatELOUserNameCmd : PSCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "ELO Username that contains special characters")]
        public string UserName { get; set; }
                
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            if(!string.IsNullOrEmpty(UserName))
                WriteObject(StringExtensions.RemoveDiacritics(UserName));
        }
    }
}
