/*
 * Reads one object key of a Sord by name, matching names without regard to case. A key with
 * exactly one data entry yields that single string, and several entries yield the whole array.
 * When the Sord, its keys, the named key or its data are missing, nothing is written at all.
 */
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOObjectKey")]
    [OutputType(typeof(object))]
    public class GetELOObjectKeyCmd : PSCmdlet
    {
        // Properties
        [Parameter(Mandatory = true, HelpMessage = "Name of the object key", Position = 1)]
        public string Name { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Instance of sord object", Position = 0, ValueFromPipeline=true)]
        public JalteTia.IndexServer.Sord Sord { get; set; }

                // Methods
        protected override void  ProcessRecord()
        {
            base.ProcessRecord();

            object value = null;

            if (this.Sord != null && this.Sord.objKeys!=null)
            {
                // SingleOrDefault throws if two keys share this name when case is ignored.
                var objKey=this.Sord.objKeys.SingleOrDefault(i=>string.Compare(i.name, this.Name,true)==0);
                if (objKey!=null)
                {
                    if (objKey.data != null)
                    {
                        if (objKey.data.Length == 1)
                            value = objKey.data[0];
                        else
                            value = objKey.data;
                    }
                }

            }

            if (value!=null)
            {
                this.WriteObject(value);
            }        
        }
    }
}
