/*
 * Keyword lists as XML files: one <Keyword> element per keyword with the attributes id, text,
 * enabled and raw, children nested inside their parent. Import reads such a file back into the
 * same Keyword tree.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using JalteTia.IndexServer;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public static class ELOKeywordXML
    {
        private const string ELEMENT = "Keyword";

        public static void Export(string fileName, Keyword keyword)
        {
            if (keyword == null)
                throw new ArgumentNullException(nameof(keyword));

            var settings = new XmlWriterSettings { Indent = true, Encoding = new System.Text.UTF8Encoding(false) };
            using (var writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartDocument();
                WriteKeyword(writer, keyword);
                writer.WriteEndDocument();
            }
        }

        public static Keyword Import(string fileName)
        {
            var doc = new XmlDocument();
            doc.Load(fileName);
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != ELEMENT)
                throw new FormatException("Not a keyword list file: " + fileName);
            return ReadKeyword(root);
        }

        private static void WriteKeyword(XmlWriter writer, Keyword keyword)
        {
            writer.WriteStartElement(ELEMENT);
            if (keyword.id != null)
                writer.WriteAttributeString("id", keyword.id);
            if (keyword.text != null)
                writer.WriteAttributeString("text", keyword.text);
            writer.WriteAttributeString("enabled", XmlConvert.ToString(keyword.enabled));
            writer.WriteAttributeString("raw", XmlConvert.ToString(keyword.raw));
            if (keyword.children != null)
            {
                foreach (Keyword child in keyword.children)
                    WriteKeyword(writer, child);
            }
            writer.WriteEndElement();
        }

        private static Keyword ReadKeyword(XmlElement element)
        {
            var keyword = new Keyword();
            if (element.HasAttribute("id"))
                keyword.id = element.GetAttribute("id");
            if (element.HasAttribute("text"))
                keyword.text = element.GetAttribute("text");
            if (element.HasAttribute("enabled"))
                keyword.enabled = XmlConvert.ToBoolean(element.GetAttribute("enabled"));
            if (element.HasAttribute("raw"))
                keyword.raw = XmlConvert.ToBoolean(element.GetAttribute("raw"));

            var children = new List<Keyword>();
            foreach (XmlNode node in element.ChildNodes)
            {
                var child = node as XmlElement;
                if (child != null && child.Name == ELEMENT)
                    children.Add(ReadKeyword(child));
            }
            if (children.Count > 0)
                keyword.children = children.ToArray();
            return keyword;
        }
    }
}
