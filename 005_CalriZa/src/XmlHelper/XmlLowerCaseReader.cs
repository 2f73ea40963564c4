/*
 * XmlTextReader that reports element and attribute names in lower case and finds attributes by
 * name regardless of case, with XmlResolver cleared so no external resources are resolved.
 * MoveToAttribute and the string indexers scan the attributes by index and then put the reader
 * back where it was. Name and LocalName lowercase what the base reader reports, leaving namespace
 * declarations untouched.
 */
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
            int index = FindAttributeIndex(name, ns ?? string.Empty);
            if (index < 0)
                return false;
            base.MoveToAttribute(index);
            return true;
        }

        /// <summary>
        /// A null ns compares the qualified Name; otherwise LocalName is compared and NamespaceURI
        /// must match exactly. The one-argument indexer passes null, while MoveToAttribute and the
        /// two-argument indexer turn a null ns into empty, which matches only attributes without a
        /// namespace.
        /// </summary>
        private int FindAttributeIndex(string name, string ns)
        {
            // Scanning moves across attributes, so an attribute the reader sat on is remembered
            // and returned to afterwards. Otherwise the reader is moved back to its element.
            string current = (base.NodeType == XmlNodeType.Attribute) ? base.Name : null;
            int found = -1;
            for (int i = 0; i < base.AttributeCount && found < 0; i++)
            {
                base.MoveToAttribute(i);
                // Case is ignored here, so looking up 'id' finds ID="1" or Id="1".
                if (ns == null ? string.Equals(base.Name, name, StringComparison.OrdinalIgnoreCase)
                    : (string.Equals(base.LocalName, name, StringComparison.OrdinalIgnoreCase) && base.NamespaceURI == ns))
                    found = i;
            }
            if (current != null)
                base.MoveToAttribute(current);
            else
                base.MoveToElement();
            return found;
        }

        public override string this[string name]
        {
            get
            {
                int index = FindAttributeIndex(name, null);
                return index < 0 ? null : base[index];
            }
        }

        public override string this[string name, string namespaceURI]
        {
            get
            {
                int index = FindAttributeIndex(name, namespaceURI ?? string.Empty);
                return index < 0 ? null : base[index];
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
                    // Prefixed names keep the prefix's case and lowercase only the local part, so
                    // 'Ns:ItemList' gives 'Ns:itemlist'. That result is added to NameTable so it
                    // comes back atomized.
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
                // Unlike Name, only elements, end elements and attributes are lowered here.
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
