/*
 * Writes each entry of the index server's color list as its own pipeline object. It uses a wrapper
 * around the connection's index server interface, which is disposed once the list has been
 * written.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOColor")]
    [OutputType(typeof(Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELOColor))]
    public class GetELOColorCmd : IXCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            using (PELRIRIOWrapper ix = new PELRIRIOWrapper(this.Connection.IXConnection.Ix))
            {
                Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELOColorList colors = ix.GetColorList();

                foreach (Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELOColor color in colors)
                {
                    WriteObject(color);
                }
            }
        }
    }
}
