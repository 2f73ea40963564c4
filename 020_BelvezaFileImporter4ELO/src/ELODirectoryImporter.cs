/*
 * Imports folder trees from the file system into the repository. Each source folder becomes a
 * folder of the same name below the target (an existing folder of that name is used), each file a
 * document named after the file without its extension, with the file's last change as its date;
 * sub folders follow recursively. Excluded folders and everything below them are left out. A file
 * whose document name already exists in its folder is skipped, so an import can be run again to
 * add what is new.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Belveza.FileImporter4ELO.Config;
using JalteTia.IndexServer;
using log4net;

namespace Belveza.FileImporter4ELO
{
    public class ELODirectoryImporter
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ELODirectoryImporter));

        private readonly MigrationConfig m_config;
        private readonly IXConnection m_conn;
        private List<string> m_excluded = new List<string>();

        public ELODirectoryImporter(MigrationConfig config, IXConnection conn)
        {
            m_config = config;
            m_conn = conn;
        }

        /// <summary>
        /// Imports the folders that are not excluded below targetParentId (an id, GUID or
        /// ARCPATH), or below the configured target when it is empty.
        /// </summary>
        public void ImportDirectories(Folder[] folders, string targetParentId)
        {
            if (string.IsNullOrEmpty(targetParentId))
                targetParentId = m_config.TargetParentID;

            m_excluded = folders.Where(f => f.Exclude).Select(f => NormalizePath(f.Path)).ToList();
            string parentId = m_conn.Ix.checkoutSord(targetParentId, SordC.mbOnlyId, LockC.NO).id.ToString(CultureInfo.InvariantCulture);

            foreach (Folder folder in folders.Where(f => !f.Exclude))
            {
                DirectoryInfo dir = new DirectoryInfo(folder.Path);
                if (!dir.Exists)
                    throw new DirectoryNotFoundException("Source folder not found: " + folder.Path);
                ImportDirectory(dir, parentId);
            }
        }

        private static string NormalizePath(string path)
        {
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private bool IsExcluded(DirectoryInfo dir)
        {
            string path = NormalizePath(dir.FullName);
            StringComparison cmp = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return m_excluded.Any(x => string.Equals(path, x, cmp) || path.StartsWith(x + Path.DirectorySeparatorChar, cmp));
        }

        private void ImportDirectory(DirectoryInfo dir, string parentId)
        {
            if (IsExcluded(dir))
            {
                log.InfoFormat("Excluded: {0}", dir.FullName);
                return;
            }

            int[] ids = m_conn.Ix.checkinSordPath(parentId, new[] { new Sord { name = dir.Name } }, SordC.mbAll);
            string folderId = ids[ids.Length - 1].ToString(CultureInfo.InvariantCulture);
            log.InfoFormat("Folder {0} -> {1}", dir.FullName, folderId);

            HashSet<string> existing = new HashSet<string>(ChildDocumentNames(folderId), StringComparer.OrdinalIgnoreCase);
            foreach (FileInfo file in dir.GetFiles().OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase))
            {
                string name = Path.GetFileNameWithoutExtension(file.Name);
                if (existing.Contains(name))
                {
                    log.InfoFormat("Skipped, exists already: {0}", file.FullName);
                    continue;
                }
                string objId = StoreDocument(folderId, name, file);
                existing.Add(name);
                log.InfoFormat("Document {0} -> {1}", file.FullName, objId);
            }

            foreach (DirectoryInfo sub in dir.GetDirectories().OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
                ImportDirectory(sub, folderId);
        }

        private IEnumerable<string> ChildDocumentNames(string folderId)
        {
            FindInfo fi = new FindInfo
            {
                findChildren = new FindChildren { parentId = folderId, endLevel = 1 },
                findByType = new FindByType { typeDocuments = true }
            };
            List<string> names = new List<string>();
            FindResult res = m_conn.Ix.findFirstSords(fi, 1000, SordC.mbLean);
            try
            {
                int idx = 0;
                while (true)
                {
                    names.AddRange(res.sords.Select(s => s.name));
                    if (!res.moreResults)
                        break;
                    idx += res.sords.Length;
                    res = m_conn.Ix.findNextSords(res.searchId, idx, 1000, SordC.mbLean);
                }
            }
            finally
            {
                m_conn.Ix.findClose(res.searchId);
            }
            return names;
        }

        private string StoreDocument(string folderId, string name, FileInfo file)
        {
            string date = file.LastWriteTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            EditInfo ed = m_conn.Ix.createDoc(folderId, null, null, EditInfoC.mbSordDocAtt);
            ed.sord.name = name;
            ed.sord.XDateIso = date;

            Document doc = new Document
            {
                docs = new[] { new DocVersion { ext = file.Extension.TrimStart('.'), createDateIso = date } }
            };
            doc = m_conn.Ix.checkinDocBegin(doc);
            doc.docs[0].uploadResult = m_conn.Upload(doc.docs[0].url, file.FullName);
            doc = m_conn.Ix.checkinDocEnd(ed.sord, SordC.mbAll, doc, LockC.NO);
            return doc.objId;
        }
    }
}
