/*
 * Settings and state of a transport of objects, masks and workflows from one repository (Source)
 * to another (Target), and the results it reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Transport
{
    public class ELOTransportContext
    {
        internal ELOTransportContext(PELRIRIOWrapper source, PELRIRIOWrapper target)
        {
            Source = source;
            Target = target;
        }

        public PELRIRIOWrapper Source { get; private set; }
        public PELRIRIOWrapper Target { get; private set; }

        /// <summary>Transports every version of a document, not only the current one.</summary>
        public bool AllVersions { get; set; }
        /// <summary>Index fields set on each transported object (field key: value).</summary>
        public Hashtable Metadata { get; set; }
        /// <summary>Restores a target object that was deleted instead of leaving it deleted.</summary>
        public bool RestoreDeleted { get; set; }
        /// <summary>Finds the target object by its name in the target folder when no object has its guid.</summary>
        public bool ReverseNameLookup { get; set; }
        /// <summary>Maps user and group ids (owner, rights, workflow nodes) to the ids of the same names in the target.</summary>
        public bool TranslateUsers { get; set; } = true;
        /// <summary>Transports a mask that the target lacks; otherwise such objects get the target's default mask.</summary>
        public bool TransportMasks { get; set; } = true;
        /// <summary>Creates users the target lacks (named with TransportUserPrefix before the source name).</summary>
        public bool TransportUsers { get; set; }
        public string TransportUserPrefix { get; set; }

        internal Dictionary<int, int> UserIds { get; } = new Dictionary<int, int>();
        internal Dictionary<int, string> MaskNames { get; } = new Dictionary<int, string>();
    }

    public enum ELOTransportAction
    {
        Created,
        Updated,
        Restored,
        Failed
    }

    public class ELOTransportObjectResult
    {
        public string SourceId { get; set; }
        public string SourceGuid { get; set; }
        public string Name { get; set; }
        public string TargetId { get; set; }
        public ELOTransportAction Action { get; set; }
        public int Versions { get; set; }
        public string Error { get; set; }
    }

    public class ELOTransportFolderResult
    {
        public string SourceFolderId { get; set; }
        public string TargetFolderId { get; set; }
        public List<ELOTransportObjectResult> Objects { get; } = new List<ELOTransportObjectResult>();

        /// <summary>Writes the transport log as XML: one element per object.</summary>
        public void Save(string fileName)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new System.Text.UTF8Encoding(false) };
            using (XmlWriter w = XmlWriter.Create(fileName, settings))
            {
                w.WriteStartElement("Transport");
                w.WriteAttributeString("sourceFolderId", SourceFolderId ?? "");
                w.WriteAttributeString("targetFolderId", TargetFolderId ?? "");
                w.WriteAttributeString("date", XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local));
                foreach (ELOTransportObjectResult o in Objects)
                {
                    w.WriteStartElement("Object");
                    w.WriteAttributeString("sourceId", o.SourceId ?? "");
                    w.WriteAttributeString("sourceGuid", o.SourceGuid ?? "");
                    w.WriteAttributeString("name", o.Name ?? "");
                    w.WriteAttributeString("targetId", o.TargetId ?? "");
                    w.WriteAttributeString("action", o.Action.ToString());
                    w.WriteAttributeString("versions", XmlConvert.ToString(o.Versions));
                    if (o.Error != null)
                        w.WriteAttributeString("error", o.Error);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }
    }
}
