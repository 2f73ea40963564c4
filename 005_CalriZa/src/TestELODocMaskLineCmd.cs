/*
 * Reports whether a document mask contains a line, matched by its key or by its numeric id
 * depending on the parameter set. The mask is checked out with all members. Any exception leads to
 * false, and a verbose message is written only when the checkout itself failed.
 */
using JalteTia.IndexServer;
using System;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELODocMaskLine")]
    [OutputType(typeof(bool))]
    public class TestELODocMaskLineCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage ="Line key of the doc mask line", ParameterSetName = "ByLineKey")]
        public string Key { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Mask id or name to search for the line")]
        public string MaskId { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Line id of the doc mask line", ParameterSetName = "ByLineId")]
        public int? Id { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            bool exists = false;

            JalteTia.IndexServer.DocMask mask = null;

            try
            {
                mask = Connection.IXConnection.Ix.checkoutDocMask(MaskId, DocMaskC.mbAll, LockC.NO);

                DocMaskLine line = null;

                // Key is compared case-insensitively, so Key invoice matches a line keyed INVOICE,
                // and the first matching line wins.
                if(!string.IsNullOrEmpty(Key))
                    line = mask.lines.ToList().FirstOrDefault(i=> string.Compare(i.key, Key, true) == 0);
                else if(Id.HasValue)
                    line = mask.lines.ToList().FirstOrDefault(i => i.id == Id.Value);

                if (line != null)
                    exists = true;
            }
            catch(Exception)
            {
                // A mask that is still null means checkoutDocMask threw. A failure after the
                // checkout, such as a null lines array, gives false without a message.
                if(mask == null)
                    WriteVerbose("Mask with mask id " + MaskId + " does not exist");
            }

            WriteObject(exists);
        }
    }
}
