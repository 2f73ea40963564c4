/*
 * Registers a named color on the index server through the wrapper and writes the wrapper's result
 * to the pipeline. The color comes either from a System.Drawing.Color or from a raw integer RGB
 * value, and the parameter set decides which.
 */
using System;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOColor")]
    public class SetELOColorCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "name of the color")]
        public string Name { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "ByRGB", HelpMessage = "name of the color")]
        public Int32? RGB { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "ByColor", HelpMessage = "system color / CLR color")]
        public System.Drawing.Color? Color { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            ELOColor color = null;
            // Color wins when it is set. Otherwise the ByRGB set is active, where RGB is
            // mandatory, so RGB.Value is read directly.
            if(Color.HasValue)
            {
                color = new ELOColor(Color.Value, Name);
            }
            else
            {
                color = new ELOColor() { Name = this.Name, RGB = RGB.Value };
            }

           using (var ix = new PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                WriteObject(ix.RegisterColor(color));
            }
        }
    }
}
