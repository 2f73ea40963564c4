/*
 * Sets one value under one or more keys in a Java-style XML properties file. It either loads the
 * existing file or, when the file is missing or NewFile is set, builds a fresh properties document
 * with the standard DTD reference. Each key updates an existing entry element or appends a new
 * one. The value is encrypted for keys containing "pwd". The whole document is then saved back
 * over FileName.
 */
using Belveza.Utils;
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Xml;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOPropertiesEntry")]
    public class SetELOPropertiesEntryCmd : PSCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "file name of the configuration file")]
        public string FileName { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "name of the config file parameter")]
        public string[] Name { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Value for the parameter")]
        public string Value { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Comment for the properties node")]
        public string Comment { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "New file instead of opening existing")]
        public SwitchParameter NewFile { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            XmlDocument doc = new XmlDocument();
            // External resources are not resolved, so loading keeps the DOCTYPE reference without
            // fetching the DTD.
            doc.XmlResolver = null;
            XmlElement propertiesNode = null;

            if (File.Exists(this.FileName) && !NewFile.ToBool())
            {
                doc.Load(this.FileName);
                if (doc.DocumentType != null && doc.DocumentType.InternalSubset == "")   // written back as "[]", which Java's loadFromXML refuses
                    doc.ReplaceChild(doc.CreateDocumentType(doc.DocumentType.Name, doc.DocumentType.PublicId, doc.DocumentType.SystemId, null), doc.DocumentType);
                propertiesNode = doc.DocumentElement;
            }
            else
            {
                doc.AppendChild(doc.CreateDocumentType("properties", null, "http://java.sun.com/dtd/properties.dtd", null));
                doc.AppendChild(doc.CreateElement("properties"));
                propertiesNode = doc.DocumentElement;
            }

            // Each call appends a new comment element and leaves earlier ones in place, so
            // repeated runs with Comment accumulate comments.
            if (!String.IsNullOrEmpty(this.Comment))
            {
                var commentNode = doc.CreateElement("comment");
                commentNode.InnerText = this.Comment;
                propertiesNode.AppendChild(commentNode);
            }

            foreach (var n in this.Name)
            {
                // Only direct entry children are searched, and the key must match exactly and
                // case-sensitively. With duplicate keys, only the first one is updated.
                XmlElement setting = propertiesNode.SelectNodes("entry").OfType<XmlElement>().FirstOrDefault(e => e.GetAttribute("key") == n);
                if (setting == null)
                {
                    setting = (XmlElement)(propertiesNode.AppendChild(doc.CreateElement("entry")));
                    setting.SetAttribute("key", n);
                }

                var entryValue = Value;
                // This is a case-sensitive substring check: "db.pwd" and "pwdHash" are encrypted,
                // but "PWD" is not.
                if (n.Contains("pwd"))
                {
                    var pwdEnc = new CalriZa.Jvm.ELOPasswordGeneratorStub();
                    entryValue = pwdEnc.EncryptPassword(Value); // Encrypt password if we have a passwort key in the config
                }

                setting.InnerText = entryValue;
            }

            doc.Save(this.FileName);
        }
    }
}
