/*
 * Creates a reference between SourceObjectId and TargetObjectId through a wrapper around the
 * current IX connection. The using block disposes the wrapper after the single CreateReference
 * call.
 */
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Adds an ELO reference
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "ELOReference")]
    public class AddELOReferenceCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Source object id")]
        public string SourceObjectId { get; set; }
        [Parameter(Mandatory = true, HelpMessage = "Target object id")]
        public string TargetObjectId { get; set; }
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            using (var wrapper = new Belveza.Runtime.Wrappers.ELOIndexServerBS.PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                wrapper.CreateReference(SourceObjectId, TargetObjectId);
            }
        }
    }
}
