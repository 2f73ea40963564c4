using System.Management.Automation;
using System.Reflection;
using System.Xml;

namespace CalriZa
{
    [Cmdlet(VerbsLifecycle.Build, "MAML")]
    [CmdletDescription("Build MAML documentation for PowerShell commands")]
    public class BuildMAMLCmd : Cmdlet
    {
        [Parameter(Mandatory = false)]
        public Assembly Assembly { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            XmlDocument xd = new XmlDocument();
            Assembly asm = Assembly;
            // If the Assembly parameter is omitted, this module's own cmdlets are documented.
            if (asm == null) asm = typeof(BuildMAMLCmd).Assembly;
            // Maps the command, maml and dev prefixes to their namespaces, so that each
            // CreateElement below can look up the URI by prefix.
            XmlNamespaceManager nsm = new XmlNamespaceManager(xd.NameTable);
            nsm.AddNamespace("command", "http://schemas.microsoft.com/maml/dev/command/2004/10");
            nsm.AddNamespace("maml", "http://schemas.microsoft.com/maml/2004/10");
            nsm.AddNamespace("dev", "http://schemas.microsoft.com/maml/dev/2004/10");
            XmlElement helpItems = (XmlElement)xd.AppendChild(xd.CreateElement("helpItems", "http://msh"));
            helpItems.SetAttribute("schema", "maml");
            // Declaring the three prefixes as attributes on the root makes the saved XML carry
            // each xmlns declaration once at the top, instead of repeating it on child elements.
            helpItems.SetAttribute("xmlns:command", "http://schemas.microsoft.com/maml/dev/command/2004/10");
            helpItems.SetAttribute("xmlns:maml", "http://schemas.microsoft.com/maml/2004/10");
            helpItems.SetAttribute("xmlns:dev", "http://schemas.microsoft.com/maml/dev/2004/10");
            object[] attribs = asm.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            AssemblyCopyrightAttribute copyright = attribs != null && attribs.Length > 0 ? (AssemblyCopyrightAttribute)attribs[0] : null;
            foreach (var type in asm.GetTypes())
            {
                attribs = type.GetCustomAttributes(typeof(CmdletAttribute), false);
                // Types without a CmdletAttribute, such as helpers and the empty placeholder
                // class, produce no help entry.
                if (attribs.Length == 0)
                {
                    continue;
                }

                // fcat supplies the Verb-Noun name used both in details and in the syntax item.
                CmdletAttribute fcat = (CmdletAttribute)attribs[0];
                attribs = type.GetCustomAttributes(typeof(CmdletDescriptionAttribute), false);
                // Only the first CmdletDescriptionAttribute is used. When there is none, subject
                // and description fall back to empty strings and their elements are skipped.
                CmdletDescriptionAttribute dscat = (CmdletDescriptionAttribute)(attribs.Length == 0 ? null : attribs[0]);
                string subject = dscat != null ? dscat.Subject : "";
                string description = dscat != null ? dscat.Description : "";
                string cpr = copyright != null ? copyright.Copyright : string.Empty;

                // command element for each command
                XmlElement command = (XmlElement)helpItems.AppendChild(
                xd.CreateElement("command", "command", nsm.LookupNamespace("command")));
                XmlElement details = (XmlElement)command.AppendChild(
                xd.CreateElement("command", "details", nsm.LookupNamespace("command")));
                details.AppendChild(
                xd.CreateElement("command", "name", nsm.LookupNamespace("command"))).InnerText = fcat.VerbName + "-" + fcat.NounName;
                XmlElement syntax = (XmlElement)command.AppendChild(
                xd.CreateElement("command", "syntax", nsm.LookupNamespace("command")));
                XmlElement syntaxItem = (XmlElement)syntax.AppendChild(
                xd.CreateElement("command", "syntaxItem", nsm.LookupNamespace("command")));
                XmlElement parameters = (XmlElement)command.AppendChild(
                xd.CreateElement("command", "parameters", nsm.LookupNamespace("command")));

                XmlElement copyrightElement = (XmlElement)details.AppendChild(
                xd.CreateElement("maml", "copyright", nsm.LookupNamespace("maml")));
                XmlElement copyrightPara = (XmlElement)copyrightElement.AppendChild(
                xd.CreateElement("maml", "para", nsm.LookupNamespace("maml")));

                // Subject becomes the short description inside details.
                if (!string.IsNullOrEmpty(subject))
                {
                    // description
                    XmlElement desc_01 = (XmlElement)details.AppendChild(
                    xd.CreateElement("maml", "description", nsm.LookupNamespace("maml")));
                    XmlElement p_desc_01 = (XmlElement)desc_01.AppendChild(
                    xd.CreateElement("maml", "para", nsm.LookupNamespace("maml")));
                    p_desc_01.InnerText = subject;
                }
                // Description becomes the long description. It is appended to command after syntax
                // and parameters rather than inside details.
                if (!string.IsNullOrEmpty(description))
                {
                    // description
                    XmlElement desc = (XmlElement)command.AppendChild(
                    xd.CreateElement("maml", "description", nsm.LookupNamespace("maml")));
                    XmlElement p_desc = (XmlElement)desc.AppendChild(
                    xd.CreateElement("maml", "para", nsm.LookupNamespace("maml")));
                    p_desc.InnerText = description;
                }
                if (!string.IsNullOrEmpty(cpr))
                {
                    copyrightPara.InnerText = cpr;
                }

                details.AppendChild(
                xd.CreateElement("command", "verb", nsm.LookupNamespace("command"))).InnerText = fcat.VerbName;
                details.AppendChild(
                xd.CreateElement("command", "noun", nsm.LookupNamespace("command"))).InnerText = fcat.NounName;
                syntaxItem.AppendChild(
                xd.CreateElement("maml", "name", nsm.LookupNamespace("maml"))).InnerText = fcat.VerbName + "-" + fcat.NounName;
                // Only public instance properties are inspected, and inherited public properties
                // that carry ParameterAttribute are listed as well.
                foreach (var prop in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    attribs = prop.GetCustomAttributes(false);
                    AliasAttribute alt = null;
                    ParameterAttribute ipt = null;
                    // If a property carries several ParameterAttribute instances, for example one
                    // per parameter set, the last one read decides Mandatory and HelpMessage.
                    foreach (var attrib in attribs)
                    {
                        if (attrib is ParameterAttribute)
                        {
                            ipt = (ParameterAttribute)attrib;
                        }
                        else if (attrib is AliasAttribute)
                        {
                            alt = (AliasAttribute)attrib;
                        }
                    }

                    // Properties without ParameterAttribute are not parameters, so they are left
                    // out.
                    if (ipt == null)
                    {
                        continue;
                    }

                    // <command:parameter>
                    string name = alt != null ? alt.AliasNames[0] : prop.Name;
                    // Every parameter is documented as named, non-globbing and without pipeline
                    // input, whatever its attribute says. The name is the first alias when an
                    // AliasAttribute exists, otherwise the property name.
                    string position = "named";
                    string helpMessage = ipt.HelpMessage;
                    // Type.Name gives the short type name without namespace or type arguments. For
                    // example, a DateTime? property yields Nullable`1 and a string property yields
                    // String.
                    string parameterValue = prop.PropertyType.Name;
                    bool required = ipt.Mandatory;
                    bool globbing = false;

                    // The first copy of the parameter, in the syntax item, carries the type and an
                    // empty default value but no help text.
                    XmlElement param_01 = (XmlElement)syntaxItem.AppendChild(
                    xd.CreateElement("command", "parameter", nsm.LookupNamespace("command")));
                    param_01.SetAttribute("required", required ? "true" : "false");
                    param_01.SetAttribute("globbing", globbing ? "true" : "false");
                    param_01.SetAttribute("position", position);
                    param_01.SetAttribute("pipelineInput", "false");

                    param_01.AppendChild(
                    xd.CreateElement("maml", "name", nsm.LookupNamespace("maml"))).InnerText = name;

                    XmlElement paramValue = (XmlElement)param_01.AppendChild(
                    xd.CreateElement("command", "parameterValue", nsm.LookupNamespace("command")));
                    paramValue.InnerText = parameterValue;
                    paramValue.SetAttribute("required", required ? "true" : "false");

                    XmlElement t = (XmlElement)param_01.AppendChild(
                    xd.CreateElement("dev", "type", nsm.LookupNamespace("dev")));
                    t.AppendChild(
                    xd.CreateElement("maml", "name", nsm.LookupNamespace("maml"))).InnerText = parameterValue;
                    t.AppendChild(
                    xd.CreateElement("maml", "uri", nsm.LookupNamespace("maml")));
                    param_01.AppendChild(
                    xd.CreateElement("dev", "defaultValue", nsm.LookupNamespace("dev")));


                    // The second copy, in the parameters section, is where HelpMessage appears as
                    // a description, followed by the value type.
                    param_01 = (XmlElement)parameters.AppendChild(
                    xd.CreateElement("command", "parameter", nsm.LookupNamespace("command")));

                    param_01.AppendChild(
                    xd.CreateElement("maml", "name", nsm.LookupNamespace("maml"))).InnerText = name;
                    param_01.SetAttribute("required", required ? "true" : "false");

                    param_01.SetAttribute("globbing", globbing ? "true" : "false");

                    param_01.SetAttribute("position", position);

                    param_01.SetAttribute("pipelineInput", "false");

                    if (!string.IsNullOrEmpty(helpMessage))
                    {
                        XmlElement descriptionElement = (XmlElement)param_01.AppendChild(
                           xd.CreateElement("maml", "description", nsm.LookupNamespace("maml")));
                        XmlElement paraDescr = (XmlElement)descriptionElement.AppendChild(
                            xd.CreateElement("maml", "para", nsm.LookupNamespace("maml")));
                        paraDescr.InnerText = helpMessage;
                    }
                    paramValue = (XmlElement)param_01.AppendChild(
                    xd.CreateElement("command", "parameterValue", nsm.LookupNamespace("command")));
                    paramValue.InnerText = parameterValue;
                    paramValue.SetAttribute("required", required ? "true" : "false");
                }
            }
            // Emits the document object itself, and the caller decides whether and where to save
            // it.
            WriteObject(xd);
        }
    }
}
