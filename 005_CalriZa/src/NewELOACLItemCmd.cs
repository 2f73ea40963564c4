/*
 * Builds an access entry string of the form UserId;flags from the switch parameters; nothing is
 * sent to the server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace CalriZa
{
    /// <summary>
    /// Creates a new entry for the eloaclitems
    /// </summary>
    [Cmdlet(VerbsCommon.New, "ELOACLItem")]
    [OutputType(typeof(string))]
    public class NewELOACLItemCmd : IXCmdlet
    {
        /// <summary>
        /// Userid to add to this ACL item
        /// </summary>
        [Parameter(Mandatory = false)]
        public string UserId { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter Read { get; set; }
        [Parameter(Mandatory = false)]
        public SwitchParameter Write { get; set; }
        [Parameter(Mandatory = false)]
        public SwitchParameter Delete { get; set; }
        [Parameter(Mandatory = false)]
        public SwitchParameter Edit { get; set; }
        [Parameter(Mandatory = false)]
        public SwitchParameter List { get; set; }
        [Parameter(Mandatory = false)]
        public SwitchParameter Permission { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Letters are appended in the fixed order R W D E L P, whatever the argument order.
            // For example, -List -Read -Write gives RWL, and no switches give an empty flag part.
            var sb = new StringBuilder();
            if (Read.ToBool()) sb.Append("R");
            if (Write.ToBool()) sb.Append("W");
            if (Delete.ToBool()) sb.Append("D");
            if (Edit.ToBool()) sb.Append("E");
            if (List.ToBool()) sb.Append("L");
            if (Permission.ToBool()) sb.Append("P");

            // With UserId 12 and those switches the output is 12;RWL. An empty UserId writes only
            // a warning and no object.
            if (!string.IsNullOrEmpty(UserId))
            {
                WriteObject(UserId + ";" + sb.ToString());
            }
            else
            {
                WriteWarning("UserId is empty");
            }
        }
    }
}
