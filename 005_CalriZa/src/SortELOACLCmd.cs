/*
 * Parses the ACL string, sorts its entries by user id with EloACL, and writes the resulting ACL
 * string to the pipeline.
 */
using Belveza.DMS.EloNativeClient.ELO.Security;
using System;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet("Sort", "ELOACL")]
    [global::System.Management.Automation.OutputType(typeof(string))]
    public class SortELOACLCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "ELO ACL")]
        public string ACL { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var eloAcl = new EloACL(ACL);
            eloAcl.SortByUserId();
            WriteObject(eloAcl.ToString());
        }
    }
}
