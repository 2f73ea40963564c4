/*
 * Generates C# source text for XPO classes from index-server mask definitions. ELOXpoClassBuilder
 * turns each line of the EditInfo's mask into a property, named from the line key by
 * TranslatePropertyName and typed from the line's type code. XpoClassBuilder.Build renders those
 * properties as backing fields with SetPropertyValue accessors, plus a Session constructor.
 * XpoClassExporter writes each builder's output to its own .cs file, and XpoProperty carries a
 * name and type between them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CalriZa
{
    /// <summary>
    /// XPO class builder
    /// </summary>
    public class XpoProperty
    {
        #region parameters

        /// <summary>
        /// get/set name
        /// </summary>
        public String Assocation { get; set; }

        /// <summary>
        /// get/set name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// get/set type
        /// </summary>
        public Type Type { get; set; }

        #endregion
    }

    /// <summary>
    /// XPO class builder
    /// </summary>
    public class ELOXpoClassBuilder : XpoClassBuilder
    {
        /// <summary>
        /// einfo must be non-null. Without a mask or mask lines no properties are added, and Name
        /// keeps className as passed, which may be null.
        /// </summary>
        public ELOXpoClassBuilder(JalteTia.IndexServer.EditInfo einfo, 
            JalteTia.IndexServer.MapData md = null,
            String className = null,
            Dictionary<String, String> mapClassDic = null)
        {
            // get sord object - get properties and types
            JalteTia.IndexServer.Sord sord = einfo.sord;

            // get doc mask object - get properties and types
            JalteTia.IndexServer.DocMask docMask = einfo.mask;
            if (docMask != null && docMask.lines != null)
            {
                // check
                if (String.IsNullOrEmpty(className))
                {
                    // The class name defaults to the mask name without spaces, so 'Incoming
                    // Invoice' becomes IncomingInvoice.
                    className = docMask.name.Replace(" ", "");
                }

                // iterate
                foreach (JalteTia.IndexServer.DocMaskLine line in docMask.lines)
                {
                    // find field type
                    Type ftype = typeof(String);
                    // Codes 3002 and 3008 to 3012 give decimal?, codes 3001 and 3004 give
                    // DateTime?, and any other code gives String. The key is converted as well, so
                    // INVOICE_DATE becomes property InvoiceDate.
                    if (line.type == 3002 ||
                        line.type == 3008 ||
                        line.type == 3009 ||
                        line.type == 3010 ||
                        line.type == 3011 ||
                        line.type == 3012)
                    {
                        ftype = typeof(Nullable<Decimal>);
                    }
                    else if (line.type == 3001 ||
                        line.type == 3004)
                    {
                        ftype = typeof(Nullable<DateTime>);
                    }

                    // add prop
                    this.AddProperty(this.TranslatePropertyName(line.key), ftype);
                }
            }

            // set names
            this.Name = className;

            // check for map
            if (mapClassDic != null)
            {
                // md must be non-null whenever mapClassDic is, since its mapItems are read.
                List<String> lstAssocMapIndex = new List<String>();
                Dictionary<String, ELOXpoClassBuilder> clsDic = new Dictionary<String, ELOXpoClassBuilder>(StringComparer.CurrentCultureIgnoreCase);

                // find root mappings
                lstAssocMapIndex.AddRange((md.mapItems.Keys.ToArray()).Where(i => i.EndsWith("1")));

                // iterate registered classes
                foreach (KeyValuePair<String, String> map in mapClassDic)
                {
                    // prefix
                    String ixMapPrefix = "IX_MAP_" + map.Key + "_";
                    String currentClassName = map.Value;

                    // map entries of the current class
                    List<JalteTia.IndexServer.MapValue> currentMapIndex = md.mapItems.Values.Where(i => i.key.StartsWith(ixMapPrefix)).ToList();
                    if (currentMapIndex.Count > 0)
                    {
                        Type propertyReferenceType = typeof(String);
                    }
                }
            }
        }
    }

    /// <summary>
    /// export helper
    /// </summary>
    public class XpoClassExporter
    {
        /// <summary>
        /// write one source file per class builder
        /// </summary>
        /// <param name="classBuilders"></param>
        /// <param name="exportPath"></param>
        public void Export(IList<XpoClassBuilder> classBuilders, String exportPath)
        {
            // Writes one file per builder, named <Name>.cs inside exportPath. File.WriteAllText
            // replaces an existing file and writes UTF-8 without a byte order mark.
            foreach (XpoClassBuilder cur in classBuilders)
            {
                // class file, always in the default folder
                String fileName = cur.Name + ".cs";
                // Build returns the whole file text, including the using lines and the optional
                // namespace block.
                String classSrc = cur.Build();

                // write
                fileName = Alphaleonis.Win32.Filesystem.Path.Combine(exportPath, fileName);
                System.IO.File.WriteAllText(fileName, classSrc);

            }
        }
    }

    /// <summary>
    /// Definition of the base types for the XPO classes
    /// </summary> 
    public class XpoClassBuilder
    {
        #region parameters

        /// <summary>
        /// mode
        /// </summary>
        private ClassBuilderMode m_classBuilderMode = ClassBuilderMode.Xpo;

        /// <summary>
        /// get/set namespace
        /// </summary>
        public String Namespace { get; set; }

        /// <summary>
        /// get/set name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// properties
        /// </summary>
        protected List<XpoProperty> m_properties = new List<XpoProperty>();

        /// <summary>
        /// sub classes
        /// </summary>
        protected List<XpoClassBuilder> m_subClasses = new List<XpoClassBuilder>();
        /// <summary>
        /// Returns the live list, so changes made through it affect this builder.
        /// </summary>
        public List<XpoClassBuilder> SubClasses { get{return this.m_subClasses;} }

        /// <summary>
        /// base class
        /// </summary>
        public XpoBaseClass BaseClass { get; set; } = XpoBaseClass.XPObject;
        #endregion

        #region methods

        /// <summary>
        /// add propperty
        /// </summary>
        /// <param name="name"></param>
        /// <param name="t"></param>
        public void AddProperty(String name, Type t = null)
        {
            // A null type falls back to String, which Build renders as 'String'.
            if (t == null)
                t = typeof(String);
            this.m_properties.Add(new XpoProperty() { Name = name, Type = t });
        }

        /// <summary>
        /// generate source for the current class
        /// </summary>
        /// <returns></returns>
        public String Build()
        {
            // use base class
            String baseClass = this.BaseClass.ToString();

            Boolean isPersistentClass = false;
            if (this.BaseClass != XpoBaseClass.XPObject)
                isPersistentClass = true;

            // build class text
            StringBuilder sb = new StringBuilder();
            // Xpo mode adds the DevExpress.Xpo using that the generated Session constructor and
            // SetPropertyValue calls need.
            if (this.m_classBuilderMode == ClassBuilderMode.Xpo)
                sb.AppendLine("using DevExpress.Xpo;");
            sb.AppendLine("using System;");
            sb.AppendLine("using System.IO;");

            // Without a Namespace no braces are written and the class is emitted at global scope.
            // The closing brace further down follows the same test.
            if (!string.IsNullOrEmpty(this.Namespace))
            {
                sb.AppendLine("namespace " + this.Namespace + "{");
            }
            sb.AppendLine("\t#region " + this.Name);
            sb.AppendLine("");
            // The base class text is the BaseClass enum name, so XPObject gives ': XPObject'.
            sb.AppendLine("\tpublic class " + this.Name + " : " + baseClass);
            sb.AppendLine("\t{");
            // Field declarations go straight into sb while accessor blocks wait in this list. The
            // output order is therefore fields, then the constructor, then properties.
            List<String> properties = new List<string>();

            foreach (XpoProperty xProp in this.m_properties)
            {
                // declare
                String propName = xProp.Name;
                // Nullable types print as their underlying short name plus '?', so
                // Nullable<Decimal> gives 'Decimal?', while String stays 'String'.
                String propType = Nullable.GetUnderlyingType(xProp.Type) != null ? Nullable.GetUnderlyingType(xProp.Type).Name + "?" : xProp.Type.Name;
                // The backing field is 'm_' plus the property name, such as m_InvoiceDate.
                String localName = "m_" + xProp.Name;

                // declaration
                sb.AppendLine("\t\tprivate " + propType + " " + localName + ";");

                // property accessors
                StringBuilder sbProps = new StringBuilder();
                sbProps.AppendLine("\t\tpublic " + propType + " " + propName);
                sbProps.AppendLine("\t\t{");
                sbProps.AppendLine("\t\t\tget");
                sbProps.AppendLine("\t\t\t{");
                sbProps.AppendLine("\t\t\t\treturn " + localName + ";");
                sbProps.AppendLine("\t\t\t}");
                sbProps.AppendLine("\t\t\tset");
                sbProps.AppendLine("\t\t\t{");
                // A property Amount of type decimal? gives SetPropertyValue<Decimal?>("Amount",
                // ref m_Amount, value); followed by RaisePropertyChangedEvent("Amount").
                sbProps.AppendLine("\t\t\t\tSetPropertyValue<" + propType + ">(\"" + propName + "\", ref " + localName + ", value);");
                sbProps.AppendLine("\t\t\t\tRaisePropertyChangedEvent(\"" + propName + "\");");
                sbProps.AppendLine("\t\t\t}");
                sbProps.AppendLine("\t\t}");

                // add
                properties.Add(sbProps.ToString());
            }

            // constructor
            sb.AppendLine("\t\tpublic " + this.Name + "(Session session) : base(session)");
            sb.AppendLine("\t\t{");
            sb.AppendLine("\t\t}");

            // properties
            if (properties.Count > 0)
            {
                foreach (String s in properties)
                {
                    sb.AppendLine(s);
                }
            }
            sb.AppendLine("\t}");
            sb.AppendLine("");
            sb.AppendLine("\t#endregion");
            sb.AppendLine("");
            if (!string.IsNullOrEmpty(this.Namespace))
                sb.AppendLine("}");

            // ok
            return sb.ToString();
        }

        /// <summary>
        /// Translates xsi:type Eigenschaftsnamen Technisch => ELO
        /// </summary> 
        public String TranslatePropertyNameToELO(string propertyName)
        {
            // Inserts '_' only where an uppercase letter follows a lowercase one, then uppercases
            // everything. 'invoiceDate' gives INVOICE_DATE and 'HTTPCode' gives HTTPCODE.
            // 'item2Name' gives ITEM2NAME, because a digit is not lowercase.
            String rtn = "";
            Boolean lastWasLower = false;

            for (int i = 0; i < propertyName.Length; i++)
            {
                // No separator goes before the first character, so a leading capital never
                // produces a leading '_'.
                if (rtn.Length > 0)
                {
                    // split?
                    if (Char.IsUpper(propertyName[i]))
                    {
                        // camel type
                        if (lastWasLower)
                        {
                            rtn += "_";
                        }
                    }
                }
                rtn += Char.ToUpper(propertyName[i]);
                lastWasLower = Char.IsLower(propertyName[i]);
            }

            // ok
            return rtn;
        }

        /// <summary>
        /// Translates Eigenschaftsnamen ELO => Technisch
        /// </summary> 
        public String TranslatePropertyName(string propertyName)
        {
            // Splits on '_', drops empty parts, and capitalises each part after lowercasing it.
            // 'INVOICE_DATE' gives InvoiceDate, '__A__B' gives AB, and null or empty gives an
            // empty string. For such names this reverses TranslatePropertyNameToELO.
            List<string> sl = new List<string>();
            if (!string.IsNullOrEmpty(propertyName))
            {
                string[] splits = propertyName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < splits.Length; i++)
                {
                    string sc = splits[i].ToLower();
                    // Parts are never empty after RemoveEmptyEntries, so Substring(0, 1) always
                    // has a character to take.
                    sc = sc.Substring(0, 1).ToUpper() + (sc.Length > 1 ? sc.Substring(1) : "");
                    sl.Add(sc);
                }
            }
            return String.Join("", sl.ToArray());
        }

        #endregion
    }
 }
