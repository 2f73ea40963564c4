/*
 * The tools' access to one repository: built on the IndexServer service port of an open
 * connection (conn.Ix), each method does its work through that port. Disposing the wrapper drops
 * its caches; the connection stays open, it belongs to whoever opened it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public partial class PELRIRIOWrapper : IDisposable
    {
        /// <summary>Sord types from this value on are documents, below it folders.</summary>
        internal const int DOCUMENT_TYPE_MIN = 254;
        internal const int PAGE_SIZE = 200;

        private readonly IXConnIXServicePortIF_2 m_ix;
        private readonly IXConnection m_connection;
        private ELOMaskCache m_maskCache;
        private Dictionary<int, string> m_userNames = new Dictionary<int, string>();
        private Dictionary<string, ELOKeyword> m_keywordLists = new Dictionary<string, ELOKeyword>(StringComparer.OrdinalIgnoreCase);

        public PELRIRIOWrapper(IXConnIXServicePortIF_2 ix)
        {
            if (ix == null)
                throw new ArgumentNullException(nameof(ix));
            m_ix = ix;
        }

        public PELRIRIOWrapper(IXConnection connection)
            : this(connection?.Ix)
        {
            m_connection = connection;
        }

        /// <summary>The service port the wrapper works on.</summary>
        public IXConnIXServicePortIF_2 IndexServer
        {
            get { return m_ix; }
        }

        /// <summary>The connection of the service port: file up- and downloads and the services beside the port.</summary>
        internal IXConnection Connection
        {
            get { return m_connection ?? m_ix.Connection; }
        }

        public ELOMaskCache MaskCache
        {
            get { return m_maskCache ?? (m_maskCache = new ELOMaskCache(this)); }
        }

        public void Dispose()
        {
            m_maskCache = null;
            m_userNames.Clear();
            m_keywordLists.Clear();
        }

        #region lookups

        /// <summary>The repository's name: the name of its root object.</summary>
        public string GetArcName()
        {
            return m_ix.checkoutSord("1", SordC.mbLean, LockC.NO).name;
        }

        public int GetSordID(string objId)
        {
            return m_ix.checkoutSord(objId, SordC.mbOnlyId, LockC.NO).id;
        }

        public string GetSordGuid(int objId)
        {
            return m_ix.checkoutSord(objId.ToString(), SordC.mbOnlyGuid, LockC.NO).guid;
        }

        /// <summary>The number of a mask given by id, name or guid.</summary>
        public int LookupMaskName(string maskName)
        {
            ELOMaskInfo mask = MaskCache[maskName];
            if (mask == null)
                throw new ArgumentException("Unknown mask " + maskName);
            return mask.Number;
        }

        public int[] LookupMaskNames(string[] maskNames)
        {
            return maskNames.Select(LookupMaskName).ToArray();
        }

        /// <summary>The name of a user or group.</summary>
        public string LookupUserID(int userId)
        {
            string name;
            if (!m_userNames.TryGetValue(userId, out name))
            {
                UserInfo[] users = m_ix.checkoutUsers(new[] { userId.ToString() }, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
                name = users[0].name;
                m_userNames[userId] = name;
            }
            return name;
        }

        /// <summary>A keyword list with its keywords.</summary>
        public ELOKeyword GetKeyword(string keywordListId)
        {
            ELOKeyword res;
            if (!m_keywordLists.TryGetValue(keywordListId, out res))
            {
                KeywordList list = m_ix.checkoutKeywordList(keywordListId, KeywordC.mbView, -1, LockC.NO);
                res = new ELOKeyword(new Keyword { id = list.id, text = list.id, children = list.children });
                m_keywordLists[keywordListId] = res;
            }
            return res;
        }

        public ELOColorList GetColorList()
        {
            var res = new ELOColorList();
            ColorData[] colors = m_ix.checkoutColors(LockC.NO);
            if (colors != null)
                res.AddRange(colors.Select(c => new ELOColor { Id = c.id, Name = c.name, RGB = c.RGB }));
            return res;
        }

        /// <summary>Adds a colour, or changes the value of the colour of that name; returns it with its id.</summary>
        public ELOColor RegisterColor(ELOColor color)
        {
            List<ColorData> colors = (m_ix.checkoutColors(LockC.NO) ?? new ColorData[0]).ToList();
            ColorData data = colors.FirstOrDefault(c => string.Compare(c.name, color.Name, StringComparison.OrdinalIgnoreCase) == 0);
            if (data == null)
            {
                data = new ColorData { id = colors.Count == 0 ? 1 : colors.Max(c => c.id) + 1, name = color.Name };
                colors.Add(data);
            }
            data.RGB = color.RGB;
            m_ix.checkinColors(colors.ToArray(), LockC.NO);
            color.Id = data.id;
            return color;
        }

        #endregion

        #region objects and paths

        /// <summary>Reads one object (id, guid or path).</summary>
        public ELORepositoryNode ReadNode(string objId, ReadNodeFlags flags = ReadNodeFlags.IncludeBase)
        {
            SordZ z = SordC.mbAll;
            Sord sord = m_ix.checkoutSord(objId, z, LockC.NO);
            var node = new ELORepositoryNode(sord, z, this);
            if ((flags & ReadNodeFlags.IncludeFilePath) != 0)
                node.Path = GetPath(sord);
            if ((flags & ReadNodeFlags.IncludeAspects) != 0)
                node.LoadAspectValues();
            return node;
        }

        /// <summary>A new, not yet stored folder (or document) below a parent, with the given mask or the default one.</summary>
        public ELORepositoryNode CreateNode(string parentId, bool isDocument, string maskId)
        {
            EditInfo ei = isDocument
                ? m_ix.createDoc(parentId, maskId, null, EditInfoC.mbSordDoc)
                : m_ix.createSord(parentId, maskId, EditInfoC.mbSord);
            return new ELORepositoryNode(ei.sord, SordC.mbAll, this);
        }

        public ELORepositoryNode CreateDocument(string parentId)
        {
            return CreateNode(parentId, true, null);
        }

        /// <summary>
        /// Looks up a folder path such as "¶A¶B" below parentId (default: the root), each part a
        /// folder name (case is ignored). Missing folders are created when create is set (with the
        /// mask and the "¶"-separated sort orders given), else the result is null. Returns the id
        /// of the last folder.
        /// </summary>
        public string LookupRepositoryPath(string path, string delimiter, bool create, string sortOrders, string maskId, string parentId)
        {
            if (string.IsNullOrEmpty(delimiter))
                delimiter = path.Substring(0, 1);
            string[] names = path.Split(new[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
            string[] orders = string.IsNullOrEmpty(sortOrders) ? new string[0] : sortOrders.Split(new[] { delimiter }, StringSplitOptions.None);

            string currentId = string.IsNullOrEmpty(parentId) ? "1" : m_ix.checkoutSord(parentId, SordC.mbOnlyId, LockC.NO).id.ToString();
            for (int i = 0; i < names.Length; i++)
            {
                Sord child = FindChildren(currentId, SordC.mbLean, false)
                    .FirstOrDefault(s => s.type < DOCUMENT_TYPE_MIN && string.Compare(s.name, names[i], StringComparison.OrdinalIgnoreCase) == 0);
                if (child != null)
                {
                    currentId = child.id.ToString();
                    continue;
                }
                if (!create)
                    return null;

                Sord sord = m_ix.createSord(currentId, maskId, EditInfoC.mbSord).sord;
                sord.name = names[i];
                int sortOrder;
                string order = i < orders.Length ? orders[i] : (orders.Length == 1 ? orders[0] : null);
                if (int.TryParse(order, out sortOrder))
                {
                    if (sord.details == null)
                        sord.details = new SordDetails();
                    sord.details.sortOrder = sortOrder;
                }
                currentId = m_ix.checkinSord(sord, SordC.mbAll, LockC.NO).ToString();
            }
            return currentId;
        }

        /// <summary>Creates the missing folders of a path below parentId (default: the root); returns the id of the last folder.</summary>
        public string CreateRepositoryPath(string path, string delimiter, string sortOrders, string parentId)
        {
            return LookupRepositoryPath(path, delimiter, true, sortOrders, null, parentId);
        }

        public string CreateRepositoryPath(string path, string delimiter, string sortOrders, string maskId, string parentId)
        {
            return LookupRepositoryPath(path, delimiter, true, sortOrders, maskId, parentId);
        }

        /// <summary>Moves an object into another folder.</summary>
        public void MoveObject(string objId, string newParentId)
        {
            m_ix.copySord(newParentId, objId, new CopyInfo { manSortIdx = -1 }, CopySordC.MOVE);
        }

        /// <summary>Adds a reference of an object into a folder.</summary>
        public void CreateReference(string objId, string parentId)
        {
            m_ix.copySord(parentId, objId, new CopyInfo { manSortIdx = -1 }, CopySordC.REFERENCE);
        }

        /// <summary>Removes the reference of an object in one folder (not its main place).</summary>
        public void DeleteReference(string objId, string parentId)
        {
            m_ix.deleteSord(parentId, objId, LockC.NO, new DeleteOptions());
        }

        public void AddLink(string fromId, string toId)
        {
            m_ix.linkSords(fromId, new[] { toId }, null);
        }

        /// <summary>Restores a deleted object; with traverse also the deleted objects below it.</summary>
        public void UndeleteSord(string objId, bool traverse)
        {
            Sord sord = m_ix.checkoutSord(objId, SordC.mbLean, LockC.NO);
            if (sord.deleted)
                m_ix.restoreSord(sord.id.ToString(), new RestoreOptions());
            if (traverse && sord.type < DOCUMENT_TYPE_MIN)
            {
                foreach (Sord child in FindChildren(sord.id.ToString(), SordC.mbLean, true).ToList())
                    UndeleteSord(child.id.ToString(), true);
            }
        }

        /// <summary>Removes the lock of an object; with force also another user's lock.</summary>
        public void UnlockSord(string objId, bool force)
        {
            Sord sord = m_ix.checkoutSord(objId, SordC.mbOnlyId, LockC.NO);
            m_ix.checkinSord(sord, SordC.mbOnlyUnlock, force ? LockC.FORCE : LockC.YES);
        }

        /// <summary>True if a folder holds a document; with recursive also in its subfolders.</summary>
        public bool ContainsDocument(string folderId, bool recursive, bool includeDeleted)
        {
            var folders = new List<string>();
            foreach (Sord child in FindChildren(folderId, SordC.mbLean, includeDeleted))
            {
                if (child.type >= DOCUMENT_TYPE_MIN)
                    return true;
                folders.Add(child.id.ToString());
            }
            return recursive && folders.Any(f => ContainsDocument(f, true, includeDeleted));
        }

        /// <summary>Searches the children of a folder; dispose the result to end the search.</summary>
        public ELOFindResult FindFirstSords(ELOFindOptions options)
        {
            var findInfo = new FindInfo
            {
                findChildren = new FindChildren { parentId = options.ParentID, mainParent = true },
                findByType = new FindByType { typeDocuments = options.IncludeDocuments, typeStructures = options.IncludeFolders }
            };
            var z = SordC.mbLean;
            if (options.IncludeDocVersion)
                z.bset |= SordC.mbDocVersion;
            if (options.IncludeRefPaths)
                z.bset |= SordC.mbRefPaths;
            return new ELOFindResult(this, findInfo, z);
        }

        /// <summary>The children of a folder (main place only), read page by page.</summary>
        internal IEnumerable<Sord> FindChildren(string parentId, SordZ z, bool includeDeleted)
        {
            var findInfo = new FindInfo
            {
                findChildren = new FindChildren { parentId = parentId, mainParent = true },
                findOptions = new FindOptions { inclDeleted = includeDeleted }
            };
            FindResult res = m_ix.findFirstSords(findInfo, PAGE_SIZE, z);
            try
            {
                int idx = 0;
                while (true)
                {
                    if (res.sords != null)
                    {
                        foreach (Sord sord in res.sords)
                        {
                            if (includeDeleted || !sord.deleted)
                                yield return sord;
                        }
                        idx += res.sords.Length;
                    }
                    if (!res.moreResults)
                        break;
                    res = m_ix.findNextSords(res.searchId, idx, PAGE_SIZE, z);
                }
            }
            finally
            {
                if (!string.IsNullOrEmpty(res.searchId))
                    m_ix.findClose(res.searchId);
            }
        }

        /// <summary>The path of an object: its main folder path and its name, separated by "/".</summary>
        internal string GetPath(Sord sord)
        {
            if (sord.refPaths == null || sord.refPaths.Length == 0 || sord.refPaths[0].path == null)
                sord.refPaths = m_ix.checkoutSord(sord.id.ToString(), new SordZ(SordC.mbRefPaths), LockC.NO).refPaths;
            ArcPath main = sord.refPaths?.FirstOrDefault(p => p.path != null && p.path.Length > 0 && p.path[p.path.Length - 1].id == sord.parentId)
                ?? sord.refPaths?.FirstOrDefault();
            IEnumerable<string> names = main?.path == null ? new string[0] : main.path.Where(p => p.id != 1).Select(p => p.name);
            return "/" + string.Join("/", names.Concat(new[] { sord.name }));
        }

        #endregion

        #region maps

        public void CreateMapDomain(string domainName)
        {
            m_ix.checkinMapDomain(new MapDomain { name = domainName }, LockC.NO);
        }

        /// <summary>
        /// Writes map values of an object or another map id. A byte array, a text longer than 255
        /// characters or any value with forceBlob is stored as a blob. With createDomain the domain
        /// is created first if the server doesn't have it.
        /// </summary>
        public void SetMapKeys(string domainName, string id, string[] keys, object[] values, bool forceBlob, bool createDomain)
        {
            if (createDomain)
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

            string objId = id;
            if (string.Compare(domainName, MAP_DOMAIN_OBJECTS, StringComparison.OrdinalIgnoreCase) == 0)
                objId = id = GetSordID(id).ToString();

            var items = new List<MapValue>();
            for (int i = 0; i < keys.Length; i++)
            {
                object value = values != null && i < values.Length ? values[i] : null;
                items.Add(ToMapValue(keys[i], value, forceBlob));
            }
            m_ix.checkinMap(domainName, id, objId, items.ToArray(), LockC.NO);
        }

        /// <summary>Writes map values of an object (domain "objekte").</summary>
        public void SetObjectMapKeys(string objId, string[] keys, string[] values)
        {
            SetMapKeys(MAP_DOMAIN_OBJECTS, objId, keys, values, false, false);
        }

        internal const string MAP_DOMAIN_OBJECTS = "objekte";
        private const int MAP_VALUE_MAX = 255;

        private static MapValue ToMapValue(string key, object value, bool forceBlob)
        {
            var bytes = value as byte[];
            if (bytes == null && value != null)
            {
                string text = value as string ?? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                if (!forceBlob && text.Length <= MAP_VALUE_MAX)
                    return new MapValue { key = key, value = text };
                bytes = System.Text.Encoding.UTF8.GetBytes(text);
            }
            if (bytes == null)
                return new MapValue { key = key };
            return new MapValue { key = key, blobValue = new FileData { data = bytes, contentType = "application/octet-stream" } };
        }

        private static string FromMapValue(MapValue value)
        {
            if (value == null)
                return null;
            if (value.blobValue != null && value.blobValue.data != null)
                return System.Text.Encoding.UTF8.GetString(value.blobValue.data);
            return value.value;
        }

        #endregion

        #region files

        /// <summary>Writes the content behind a document URL to a new temporary file; returns its path.</summary>
        internal string DownloadToTempFile(string url, string ext)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (string.IsNullOrEmpty(ext) ? "" : "." + ext));
            Connection.Download(url, path);
            return path;
        }

        /// <summary>Writes a stream to a new temporary file; returns its path.</summary>
        internal static string StreamToTempFile(Stream stream, string ext)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (string.IsNullOrEmpty(ext) ? "" : "." + ext));
            using (var fs = File.Create(path))
                stream.CopyTo(fs);
            return path;
        }

        internal static void DeleteTempFile(string path)
        {
            try
            {
                if (path != null && File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
