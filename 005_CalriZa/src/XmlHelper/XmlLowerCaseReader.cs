using System;
using System.Xml;

namespace CalriZa.XmlHelper
{
    public class XmlLowerCaseReader : XmlTextReader
    {
        public XmlLowerCaseReader():base() { this.XmlResolver = null; }

        public XmlLowerCaseReader(System.IO.Stream stm) : base(stm){ this.XmlResolver = null; }

        public override bool MoveToAttribute(string name, string ns)
        {
            return base.MoveToAttribute(this.NameTable.Add(name).ToLower(), ns);
        }

        public override string this[string name]
        {
            get
            {
                return this[name, string.Empty];
            }
        }

        public override string this[string name, string namespaceURI]
        {
            get
            {
                return base[this.NameTable.Add(name.ToLower()), namespaceURI];
            }
        }

        public override string Name
        {
            get
            {
                if (this.NamespaceURI == "http://www.w3.org/2000/xmlns/")
                    return base.Name;
                else
                {
                    if (base.Name.IndexOf(":") == -1)
                        return base.Name.ToLower();
                    else
                    {
                        // prefixed name
                        String newPrefixedName = base.Name.Substring(0, base.Name.IndexOf(":") + 1);
                        newPrefixedName += base.Name.Substring(base.Name.IndexOf(":") + 1).ToLower();
                        return this.NameTable.Add(newPrefixedName);
                    }
                }
            }
        }

        /// <summary>
        /// override LocalName property to convert returned value to all lowercase
        /// </summary>
        public override string LocalName
        {
            get
            {
                if (base.NodeType == XmlNodeType.Element || base.NodeType == XmlNodeType.EndElement || base.NodeType == XmlNodeType.Attribute)
                {
                    return (
                        (this.NamespaceURI == "http://www.w3.org/2000/xmlns/") ?
                        base.LocalName : base.LocalName.ToLower()
                    );
                }
                else
                    return base.LocalName;
            }
        }
    }
}
