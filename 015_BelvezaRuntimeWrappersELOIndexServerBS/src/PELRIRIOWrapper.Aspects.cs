/*
 * Aspects, packages and feed comments. Aspect definitions are kept as JSON in the map domain
 * "eloaspects" (map id "definitions", one key per aspect); the values of an aspect on an object
 * are kept in the map domain named after the aspect, under the object's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Newtonsoft.Json;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public partial class PELRIRIOWrapper
    {
        internal const string ASPECT_DOMAIN = "eloaspects";
        internal const string ASPECT_DEFINITIONS_ID = "definitions";

        /// <summary>The definition of an aspect, null if there is none of that name.</summary>
        public ELOAspect ReadAspect(string aspectName)
        {
            ELOAspect aspect;
            return Aspects().TryGetValue(aspectName, out aspect) ? aspect : null;
        }

        /// <summary>Stores an aspect definition; an existing one of the same name is replaced only with overwrite.</summary>
        public void WriteAspect(ELOAspect aspect, bool overwrite)
        {
            Dictionary<string, ELOAspect> aspects = Aspects();
            if (!overwrite && aspects.ContainsKey(aspect.Name))
                throw new InvalidOperationException("Aspect " + aspect.Name + " exists already");

            if (aspects.Count == 0)
                EnsureMapDomain(ASPECT_DOMAIN);
            EnsureMapDomain(aspect.Name);

            string json = JsonConvert.SerializeObject(aspect);
            m_ix.checkinMap(ASPECT_DOMAIN, ASPECT_DEFINITIONS_ID, ASPECT_DEFINITIONS_ID, new[] { ToMapValue(aspect.Name, json, true) }, LockC.NO);
        }

        internal IEnumerable<ELOAspect> ReadAllAspects()
        {
            return Aspects().Values;
        }

        internal Dictionary<string, string> ReadAspectValues(string aspectName, int objId)
        {
            MapData data = m_ix.checkoutMap(aspectName, objId.ToString(), null, LockC.NO);
            var res = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (data?.mapItems != null)
            {
                foreach (KeyValuePair<string, MapValue> item in data.mapItems)
                    res[item.Key] = FromMapValue(item.Value);
            }
            return res;
        }

        internal void WriteAspectValues(string aspectName, int objId, IDictionary<string, string> values)
        {
            m_ix.checkinMap(aspectName, objId.ToString(), objId.ToString(), values.Select(v => ToMapValue(v.Key, v.Value, false)).ToArray(), LockC.NO);
        }

        /// <summary>The aspect definitions as the repository holds them now: read anew each time, since other wrappers of the session write them too.</summary>
        private Dictionary<string, ELOAspect> Aspects()
        {
            var aspects = new Dictionary<string, ELOAspect>(StringComparer.OrdinalIgnoreCase);
            MapData data;
            try
            {
                data = m_ix.checkoutMap(ASPECT_DOMAIN, ASPECT_DEFINITIONS_ID, null, LockC.NO);
            }
            catch (Exception)
            {
                // no aspect has been written to this repository yet: the domain doesn't exist
                data = null;
            }
            if (data?.mapItems != null)
            {
                foreach (KeyValuePair<string, MapValue> item in data.mapItems)
                {
                    ELOAspect aspect = JsonConvert.DeserializeObject<ELOAspect>(FromMapValue(item.Value));
                    foreach (ELOAspectLine line in aspect.Lines.Values)
                        line.Aspect = aspect;
                    aspects[aspect.Name] = aspect;
                }
            }
            return aspects;
        }

        private void EnsureMapDomain(string domainName)
        {
            try
            {
                CreateMapDomain(domainName);
            }
            catch (Exception)
            {
                // the domain exists already
            }
        }

        /// <summary>Stores a package (by name); an existing package of that name is changed only with overwrite.</summary>
        public void WritePackage(ELOPackage package, bool overwrite)
        {
            PackageService service = Connection.bclient.PackageService;
            PackageResult existing = service.checkoutPackages(new PackageCheckoutInfo { nameOrGuids = new List<string> { package.Name } }, new PackageDataZ(PACKAGE_ALL), LockC.NO);
            PackageData current = existing?.packageDataList?.FirstOrDefault();
            if (current != null && !overwrite)
                throw new InvalidOperationException("Package " + package.Name + " exists already");

            PackageData data = package.ToPackageData();
            if (current != null)
                data.guid = current.guid;
            package.Guid = service.checkinPackage(data, new PackageDataZ(PACKAGE_ALL), LockC.NO);
        }

        private const long PACKAGE_ALL = 1049599L;

        /// <summary>Adds a comment to the feed of an object; returns the comment's guid.</summary>
        public string WriteFeedComment(string objId, string text)
        {
            Sord sord = m_ix.checkoutSord(objId, SordC.mbOnlyGuid, LockC.NO);
            return Connection.bclient.FeedService.checkinAction(new FeedAction { objId = sord.guid, text = text, userName = Connection.UserName });
        }
    }

    /// <summary>
    /// Searches the objects of one mask whose aspect values (filters "ASPECT.FIELD") or object keys
    /// (filters "FIELD") match: equal ignoring case, "*" matching any characters.
    /// </summary>
    public class ELOSordAspectSearch
    {
        private readonly PELRIRIOWrapper m_wrapper;
        private readonly string m_docMask;
        private readonly List<KeyValuePair<string, string>> m_filters = new List<KeyValuePair<string, string>>();

        public ELOSordAspectSearch(PELRIRIOWrapper wrapper, string docMask)
        {
            m_wrapper = wrapper;
            m_docMask = docMask;
        }

        public void AddFilter(string field, object value)
        {
            string[] values = ELORepositoryNode.ToStrings(value);
            m_filters.Add(new KeyValuePair<string, string>(field, values == null ? null : string.Join(ELORepositoryNode.MULTI_VALUE_SEPARATOR.ToString(), values)));
        }

        /// <summary>At most maxResults matching objects.</summary>
        public List<ELORepositoryNode> Find(int maxResults)
        {
            var res = new List<ELORepositoryNode>();
            var findInfo = new FindInfo { findByIndex = new FindByIndex { maskId = m_docMask } };
            var z = SordC.mbAll;
            IXConnIXServicePortIF_2 ix = m_wrapper.IndexServer;
            FindResult fr = ix.findFirstSords(findInfo, PELRIRIOWrapper.PAGE_SIZE, z);
            try
            {
                int idx = 0;
                while (res.Count < maxResults)
                {
                    foreach (Sord sord in fr.sords ?? new Sord[0])
                    {
                        var node = new ELORepositoryNode(sord, z, m_wrapper);
                        if (m_filters.All(f => Matches(node, f.Key, f.Value)))
                            res.Add(node);
                        if (res.Count >= maxResults)
                            break;
                    }
                    idx += fr.sords?.Length ?? 0;
                    if (!fr.moreResults)
                        break;
                    fr = ix.findNextSords(fr.searchId, idx, PELRIRIOWrapper.PAGE_SIZE, z);
                }
            }
            finally
            {
                if (!string.IsNullOrEmpty(fr.searchId))
                    ix.findClose(fr.searchId);
            }
            return res;
        }

        private static bool Matches(ELORepositoryNode node, string field, string pattern)
        {
            object value = node.GetMetaKey(field);
            string[] values = value as string[] ?? (value == null ? new string[0] : new[] { (string)value });
            if (pattern == null)
                return values.Length == 0;
            var regex = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*") + "$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return values.Any(v => v != null && regex.IsMatch(v));
        }
    }
}
