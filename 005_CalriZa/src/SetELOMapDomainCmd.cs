/*
 * Creates a map domain with the given name on the index server, through a wrapper around the
 * cmdlet's connection. Nothing is written to the pipeline.
 */
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOMapDomain")]
    public class SetELOMapDomainCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Name of the ELO map")]
        public string Name { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            using (var ix = new PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                ix.CreateMapDomain(Name);
            }
        }
    }
}
