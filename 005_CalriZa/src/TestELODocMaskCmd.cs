/*
 * Reports whether a document mask with the given id or name can be checked out, and any exception
 * from the checkout, whatever its cause, yields false.
 */
using JalteTia.IndexServer;
using System;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELODocMask")]
    [OutputType(typeof(bool))]
    public class TestELODocMaskCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Mask id to test")]
        public string MaskId { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            bool exists = false;

            try
            {
                // The returned mask is not used; only whether the call succeeds counts.
                var mask = Connection.IXConnection.Ix.checkoutDocMask(MaskId, new DocMaskZ(1L), LockC.NO);

                exists = true;
            }
            catch (Exception)
            {
            }

            WriteObject(exists);
        }
    }
}
