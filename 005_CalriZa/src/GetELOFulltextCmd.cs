/*
 * Fetches text for an object. By default it writes the full-text content for ObjectID and the
 * optional DocumentID. With -DocumentContent it downloads the document from the URL the wrapper
 * returns and writes it as one string.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Metastorage;
using System.Management.Automation;
using System.Net;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOFulltext")]
    [OutputType(typeof(string))]
    public class GetELOFulltextCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = false)]
        public string DocumentID { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter DocumentContent { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            using (var ix = new PELRIRIOWrapper(this.Connection.IXConnection.Ix))
            {
                if (DocumentContent.ToBool())
                {
                    // Get the document source url
                    var url = ix.GetDocumentURL(ObjectID);
                    //get the source (an HTML or XML file) 
                    using (var webClient = new WebClient())
                    {
                        // DocumentID is not used on this branch; the URL is looked up by ObjectID
                        // alone, and the WebClient is disposed after the download.
                        WriteObject(webClient.DownloadString(url));
                    }
                }
                else
                {
                    this.WriteObject(ix.GetFulltextContent(ObjectID, DocumentID));
                }
            }

        }
    }
}
