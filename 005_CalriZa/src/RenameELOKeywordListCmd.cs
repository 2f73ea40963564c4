/*
 * Renames a keyword list by checking out the source list, checking it in under an upper-cased id
 * and deleting the source, then writes the final name to the pipeline.
 */
using System;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Rename, "ELOKeywordList"), OutputType(typeof(string))]
    public class RenameELOKeywordListCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Source name of the keywording list")]
        public string Source { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Destination name of the keywording list")]
        public string Destination { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var kwlist = this.Connection.IXConnection.Ix.checkoutKeywordList(this.Source, JalteTia.IndexServer.KeywordC.mbEdit, -1, JalteTia.IndexServer.LockC.NO);
            // Without a destination, the list is just checked in again with its name upper-cased,
            // so colors becomes COLORS.
            if (string.IsNullOrEmpty(this.Destination))
                this.Destination = this.Source.ToUpper();
            else
                this.Destination = this.Destination.ToUpper();

            kwlist.id = this.Destination;
            // Names are compared ignoring case. For colors to COLORS the guid is kept and nothing
            // is deleted. Any other rename gives the list a fresh upper-case guid in parentheses,
            // and the source list is deleted after checkin.
            if (string.Compare(this.Source, this.Destination, true) != 0)
            {
                kwlist.guid = "(" + Guid.NewGuid().ToString().ToUpper() + ")";
            }

            this.Connection.IXConnection.Ix.checkinKeywordList(kwlist, JalteTia.IndexServer.LockC.NO);

            if (string.Compare(this.Source, this.Destination, true) != 0)
            {
                this.WriteVerbose("Deleting source keywording list " + this.Source);
                this.Connection.IXConnection.Ix.deleteKeywordList(this.Source, JalteTia.IndexServer.LockC.NO);
            }

            this.WriteObject(this.Destination);
        }
    }
}
