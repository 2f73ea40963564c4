/*
 * Passes the mandatory ObjectID and FeedText to a wrapper created from the current connection and
 * writes the string that WriteFeedComment returns to the pipeline.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Add, "ELOFeedComment")]
    [OutputType(typeof(string))]
    public class AddELOFeedCommentCmd : IXCmdlet
    {
        [Parameter( Mandatory = true)]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = true)]
        public string FeedText { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // The wrapper is disposed when this block ends, after WriteObject has already emitted
            // its result.
            using (var ixWrapper = Connection.CreateIXWrapper())
            {
                WriteObject(ixWrapper.WriteFeedComment(ObjectID, FeedText));
            }
        }
    }
}
