/*
 * Indented XmlTextWriter that lowercases the local name of each element, attribute and qualified
 * name it writes, leaving prefixes and namespace URIs as given; WriteStartElement("Order") emits
 * <order>.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
namespace CalriZa.XmlHelper
{
    public class XmlLowerCaseWriter: XmlTextWriter
    {
        public XmlLowerCaseWriter(TextWriter writer):base(writer)
        {
            this.Formatting = Formatting.Indented;
        }

        public XmlLowerCaseWriter(System.IO.Stream stm, System.Text.Encoding enc) : base(stm, enc)
        {
            this.Formatting = Formatting.Indented;
        }

        public override void WriteStartElement(string prefix, string localName, string ns)
        {
            // A null localName throws here before the base writer sees it.
            base.WriteStartElement(prefix, localName.ToLower(), ns);
        }

        public override void WriteQualifiedName(string localName, string ns)
        {
            base.WriteQualifiedName(localName.ToLower(), ns);
        }

        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            base.WriteStartAttribute(prefix, localName.ToLower(), ns);
        }
    }
}
