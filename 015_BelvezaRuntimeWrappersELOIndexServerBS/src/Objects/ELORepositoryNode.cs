/*
 * One repository object (folder or document) with its index data: the object keys of its Sord and
 * the values of its aspects. Aspect values live on the server as map entries: the map domain is
 * the aspect's name, the map id the object's id, each aspect line one key. Several values of one
 * field are joined with "¶".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JalteTia.IndexServer;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELORepositoryNode
    {
        internal const char MULTI_VALUE_SEPARATOR = '¶';

        private readonly Sord m_sord;
        private readonly SordZ m_sordZ;
        private readonly Dictionary<string, Dictionary<string, string>> m_aspectValues = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public ELORepositoryNode(Sord sord, SordZ sordZ, PELRIRIOWrapper ixWrapper)
        {
            if (sord == null)
                throw new ArgumentNullException(nameof(sord));
            m_sord = sord;
            m_sordZ = sordZ ?? SordC.mbAll;
            IXWrapper = ixWrapper;
        }

        public PELRIRIOWrapper IXWrapper { get; set; }

        public Sord Sord
        {
            get { return m_sord; }
        }

        public string ShortName
        {
            get { return m_sord.name; }
        }

        /// <summary>The repository path of the object (its folders and its name), when read with ReadNodeFlags.IncludeFilePath.</summary>
        public string Path { get; internal set; }

        internal bool IsDocument
        {
            get { return m_sord.type >= PELRIRIOWrapper.DOCUMENT_TYPE_MIN; }
        }

        public static explicit operator Sord(ELORepositoryNode node)
        {
            return node?.m_sord;
        }

        /// <summary>
        /// True if a folder of that name is on one of the object's paths.
        /// </summary>
        public bool IsInPath(string folderName)
        {
            if (m_sord.refPaths == null && IXWrapper != null && m_sord.id > 0)
                m_sord.refPaths = IXWrapper.IndexServer.checkoutSord(m_sord.id.ToString(), new SordZ(SordC.mbRefPaths), LockC.NO).refPaths;
            if (m_sord.refPaths == null)
                return false;
            return m_sord.refPaths.Any(p => p.path != null && p.path.Any(i => string.Compare(i.name, folderName, StringComparison.OrdinalIgnoreCase) == 0));
        }

        /// <summary>
        /// The value of an object key ("NAME") or of an aspect field ("ASPECT.FIELD"): a string, or
        /// a string array when the field holds several values; null when absent.
        /// </summary>
        public object GetMetaKey(string name)
        {
            ObjKey key = FindObjKey(name);
            if (key != null)
                return FromStrings(key.data);

            string[] parts = name.Split(new[] { '.' }, 2);
            if (parts.Length == 2 && IXWrapper != null)
            {
                string value;
                if (AspectValues(parts[0]).TryGetValue(parts[1], out value))
                    return FromString(value);
            }
            return null;
        }

        /// <summary>
        /// The object's index values by name. OBJECT_KEYS gives the object keys, ASPECT_VALUES the
        /// fields of its aspects (of one aspect with aspectName, of one field with lineIndex) named
        /// "ASPECT.FIELD", or "FIELD" with ONLY_CONTENT_VALUES.
        /// </summary>
        public Dictionary<string, object> GetMetaData(IndexValueType valueType, string aspectName, int? lineIndex)
        {
            var res = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            if ((valueType & IndexValueType.OBJECT_KEYS) != 0 && m_sord.objKeys != null)
            {
                foreach (ObjKey key in m_sord.objKeys)
                    res[key.name] = FromStrings(key.data);
            }

            if ((valueType & IndexValueType.ASPECT_VALUES) != 0 && IXWrapper != null)
            {
                IEnumerable<ELOAspect> aspects;
                if (string.IsNullOrEmpty(aspectName))
                    aspects = IXWrapper.ReadAllAspects();
                else
                {
                    ELOAspect aspect = IXWrapper.ReadAspect(aspectName);
                    if (aspect == null)
                        throw new ArgumentException("Unknown aspect " + aspectName);
                    aspects = new[] { aspect };
                }

                foreach (ELOAspect aspect in aspects)
                {
                    Dictionary<string, string> values = AspectValues(aspect.Name);
                    List<ELOAspectLine> lines = aspect.Lines.Values.ToList();
                    if (lineIndex.HasValue)
                        lines = new List<ELOAspectLine> { lines[lineIndex.Value] };

                    foreach (ELOAspectLine line in lines)
                    {
                        string raw;
                        values.TryGetValue(line.Key, out raw);
                        object value = FromString(raw);

                        if (raw != null && (valueType & IndexValueType.RESOLVE_KEYWORD_LISTS) != 0 && !string.IsNullOrEmpty(line.KeywordListId))
                            value = ResolveKeywords(line.KeywordListId, value);
                        if (!string.IsNullOrEmpty(raw) && (valueType & IndexValueType.EXPAND_RELATIONS) != 0 && line.Type == AspectLineType.RELATION)
                            value = IXWrapper.ReadNode(raw).GetMetaData(valueType & ~IndexValueType.EXPAND_RELATIONS, null, null);

                        string name = (valueType & IndexValueType.ONLY_CONTENT_VALUES) != 0 ? line.Key : aspect.Name + "." + line.Key;
                        res[name] = value;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Sets an object key, or with aspectName a field of that aspect (named, or given by
        /// lineIndex). With save the value is written to the server at once.
        /// </summary>
        public void SetMetaData(string name, object value, string aspectName, int? lineIndex, bool save)
        {
            string[] data = ToStrings(value);

            if (string.IsNullOrEmpty(aspectName))
            {
                ObjKey key = FindObjKey(name);
                if (key == null)
                {
                    key = new ObjKey { name = name };
                    var keys = new List<ObjKey>(m_sord.objKeys ?? new ObjKey[0]);
                    keys.Add(key);
                    m_sord.objKeys = keys.ToArray();
                }
                key.data = data;
                if (save)
                    m_sord.id = IXWrapper.IndexServer.checkinSord(m_sord, new SordZ(SordC.mbObjKeys), LockC.NO);
                return;
            }

            if (lineIndex.HasValue)
            {
                ELOAspect aspect = IXWrapper.ReadAspect(aspectName);
                if (aspect == null)
                    throw new ArgumentException("Unknown aspect " + aspectName);
                name = aspect.Lines.Values.ElementAt(lineIndex.Value).Key;
            }

            string joined = data == null ? null : string.Join(MULTI_VALUE_SEPARATOR.ToString(), data);
            AspectValues(aspectName)[name] = joined;
            if (save)
                IXWrapper.WriteAspectValues(aspectName, m_sord.id, new Dictionary<string, string> { { name, joined } });
        }

        /// <summary>Reads the values of all aspects now rather than when first asked for.</summary>
        internal void LoadAspectValues()
        {
            foreach (ELOAspect aspect in IXWrapper.ReadAllAspects())
                AspectValues(aspect.Name);
        }

        internal Dictionary<string, string> AspectValues(string aspectName)
        {
            Dictionary<string, string> values;
            if (!m_aspectValues.TryGetValue(aspectName, out values))
            {
                values = m_sord.id > 0 && IXWrapper != null
                    ? IXWrapper.ReadAspectValues(aspectName, m_sord.id)
                    : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                m_aspectValues[aspectName] = values;
            }
            return values;
        }

        private object ResolveKeywords(string keywordListId, object value)
        {
            ELOKeyword list = IXWrapper.GetKeyword(keywordListId);
            string[] values = value as string[] ?? new[] { (string)value };
            string[] texts = values.Select(v => FindKeywordText(list, v) ?? v).ToArray();
            return texts.Length == 1 ? (object)texts[0] : texts;
        }

        private static string FindKeywordText(ELOKeyword keyword, string id)
        {
            if (keyword == null)
                return null;
            if (keyword.Id == id)
                return keyword.Text;
            foreach (ELOKeyword child in keyword.Children)
            {
                string text = FindKeywordText(child, id);
                if (text != null)
                    return text;
            }
            return null;
        }

        private ObjKey FindObjKey(string name)
        {
            if (m_sord.objKeys == null)
                return null;
            return m_sord.objKeys.FirstOrDefault(k => string.Compare(k.name, name, StringComparison.OrdinalIgnoreCase) == 0);
        }

        private static object FromStrings(string[] data)
        {
            if (data == null || data.Length == 0)
                return null;
            return data.Length == 1 ? (object)data[0] : data;
        }

        private static object FromString(string value)
        {
            if (value == null || value.IndexOf(MULTI_VALUE_SEPARATOR) < 0)
                return value;
            return value.Split(MULTI_VALUE_SEPARATOR);
        }

        internal static string[] ToStrings(object value)
        {
            if (value == null)
                return null;
            if (value is string)
                return new[] { (string)value };
            if (value is IEnumerable)
                return ((IEnumerable)value).Cast<object>().Select(ToSingleString).ToArray();
            return new[] { ToSingleString(value) };
        }

        private static string ToSingleString(object value)
        {
            if (value == null)
                return null;
            if (value is DateTime)
                return ELOTools.GetISODate((DateTime)value);
            var formattable = value as IFormattable;
            if (formattable != null)
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        public override string ToString()
        {
            return m_sord.name;
        }
    }
}
