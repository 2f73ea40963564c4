/*
 * Builds the text of an automation-service job from an embedded XML template. It generates a short
 * script that logs entry and exit and, optionally, creates an instance of a class and calls one
 * method on it. That script and the other key/value pairs from GetMyProperties are then
 * substituted into {{Key}} placeholders in the template. The filled template reaches the pipeline
 * only when AsString is set.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Utils.Extensions;
using System;
using System.Management.Automation;
using System.Text;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOAsJob")]
    [OutputType(typeof(string))]
    public class SetELOAsJobCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Name of the AS job")]
        public string Name { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Java class name for the AS job")]
        public string JavaClassName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Java method name for the AS job")]
        public string JavaMethod { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Interval of the AS job")]
        public string Interval { get; set; } = "1M";

        [Parameter(Mandatory = false, HelpMessage = "Java method name for the AS job")]
        public SwitchParameter AsString { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            string template = LoadResource("Templates.AutomationService.asJobTemplate.xml");

            var props = GetMyProperties();

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("log.info(\"AS Job " + Name + " entering\")");
            sb.AppendLine("");

            // JavaMethod is used only together with JavaClassName. With JavaClassName my.Utils and
            // JavaMethod create, the script gets var utilsClass = new my.Utils();, then var
            // execClass = utilsClass.create(ixConnect);, then execClass.process();.
            if (!string.IsNullOrEmpty(JavaClassName))
            {
                sb.AppendLine("var utilsClass = new " + JavaClassName + "();");
                if (!string.IsNullOrEmpty(JavaMethod))
                {
                    sb.AppendLine("// new instantiator class");
                    sb.AppendLine($"var execClass = utilsClass.{JavaMethod}(ixConnect);");
                    sb.AppendLine("// carry out the logic");
                    sb.AppendLine("execClass.process();");
                }
            }

            sb.AppendLine("");
            sb.AppendLine("log.info(\"AS Job " + Name + " leaving\")");

            // The generated script fills the {{Script}} placeholder, the same way as every other
            // property.
            props.Add("Script", sb.ToString());

            foreach (var item in props)
            {
                try
                {
                    string templParamKey = "{{" + item.Key + "}}";
                    // A null value is skipped, so its {{Key}} placeholder remains in the output
                    // text. An exception during one replacement is swallowed, and the loop goes on
                    // with the next property.
                    if (item.Value == null)
                        continue;

                    template = template.Replace(templParamKey, item.Value.ToString());
                }
                catch (Exception)
                {
                }
            }

            // Without AsString the cmdlet writes nothing to the pipeline.
            if (AsString.ToBool())
            {
                WriteObject(template);
            }
            else
            {
            }
        }
    }
}
