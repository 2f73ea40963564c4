/*
 * Opens a new wrapper from the current connection through CreateIXWrapper and writes it. It is not
 * disposed here, so the caller owns it.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.New, "PELRIRIOWrapper")]
    [OutputType(typeof(PELRIRIOWrapper))]
    public class NewPELRIRIOWrapperCmd : IXCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            this.WriteObject(this.Connection.CreateIXWrapper());
        }

    }
}
