/*
 * Undeletes an ELO object by id through PELRIRIOWrapper. Child objects are included only when
 * -Traverse is given, and the wrapper is disposed after the call.
 */
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.ECM.Xml.XmlStream.Internal;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace CalriZa
{
    [Cmdlet(VerbsData.Restore, "ELOObject")]
    public class RestoreELOObjectCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Object id to restore")]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Traverse child objects")]
        public SwitchParameter Traverse { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            using (PELRIRIOWrapper wrapper = new PELRIRIOWrapper(this.Connection.IXConnection.Ix))
            {
                // trav is true only when the switch is present and not set to $false.
                bool trav = false;
                if (this.Traverse.IsPresent)
                {
                    trav = this.Traverse.ToBool();
                }

                wrapper.UndeleteSord(this.ObjectID, trav);
            }
        }
    }
}
