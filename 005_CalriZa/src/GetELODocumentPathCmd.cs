/*
 * Writes the StoreInfo entries that checkoutStorage returns, either for one given path id or for a
 * null id array when none is given, checking them out without a lock.
 */
using JalteTia.IndexServer;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELODocumentPath")]
    [OutputType(typeof(StoreInfo))]
    public class GetELODocumentPathCmd : IXCmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Path id to retrieve")]
        public string PathID { get; set; }
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // Stays null when PathID is null or empty, and null is then passed to checkoutStorage.
            string[] pathIDs = null;
            if (!string.IsNullOrEmpty(PathID))
            {
                pathIDs = new string[] { PathID };
            }

            StoreInfo[] info = Connection.IXConnection.Ix.checkoutStorage(pathIDs, LockC.NO);
            foreach(StoreInfo inf in info)
            {
                WriteObject(inf);
            }
        }
    }
}
