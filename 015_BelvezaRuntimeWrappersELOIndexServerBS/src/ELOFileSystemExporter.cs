/*
 * Export of repository folders and documents to a folder or a zip file, and import of such an
 * export into a repository folder. A folder becomes a directory, a document the file of its
 * current version named "<short name>.<ext>". With metadata each object also gets
 * "<entry>.elometa.json" beside it (mask, memo, dates, index fields, aspect values, version data),
 * which the import uses to restore the object as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Newtonsoft.Json;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public class ELOFileSystemExporter
    {
        internal const string METADATA_SUFFIX = ".elometa.json";
        private readonly PELRIRIOWrapper m_wrapper;

        public ELOFileSystemExporter(PELRIRIOWrapper wrapper)
        {
            m_wrapper = wrapper;
        }

        public ELOFileSystemExportOptions PrepareExportToFileSystem(string[] objectIds, string targetPath)
        {
            return new ELOFileSystemExportOptions { ObjectIds = objectIds, TargetPath = targetPath };
        }

        public ELOFileSystemExportOptions PrepareExportToZip(string objectId, string targetPath)
        {
            return PrepareExportToZip(new[] { objectId }, targetPath);
        }

        public ELOFileSystemExportOptions PrepareExportToZip(string[] objectIds, string targetPath)
        {
            return new ELOFileSystemExportOptions { ObjectIds = objectIds, TargetPath = targetPath, Zip = true };
        }

        public ELOFileSystemExporterResult Export(ELOFileSystemExportOptions options)
        {
            string[] ids = options.ObjectIds == null || options.ObjectIds.Length == 0 ? new[] { "1" } : options.ObjectIds;
            var roots = ids.Select(id => m_wrapper.ReadNode(id, ReadNodeFlags.IncludeBase | ReadNodeFlags.IncludeFilePath)).ToList();
            var result = new ELOFileSystemExporterResult();

            if (!options.Zip)
            {
                result.TargetPath = options.TargetPath;
                Directory.CreateDirectory(options.TargetPath);
                var target = new FolderTarget(options.TargetPath);
                ExportRoots(roots, target, options, result);
                return result;
            }

            string zipPath = options.TargetPath;
            if (Directory.Exists(zipPath) || !zipPath.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                Directory.CreateDirectory(zipPath);
                string name = roots.Count == 1 && roots[0].Sord.id != 1 ? roots[0].ShortName : m_wrapper.GetArcName();
                zipPath = Path.Combine(zipPath, SafeName(name) + ".zip");
            }
            result.TargetPath = zipPath;

            using (var zip = new ZipFile(Encoding.UTF8))
            {
                zip.AlternateEncodingUsage = ZipOption.AsNecessary;
                zip.UseZip64WhenSaving = options.UseZip64.HasValue ? (options.UseZip64.Value ? Zip64Option.Always : Zip64Option.Never) : Zip64Option.AsNecessary;
                if (!string.IsNullOrEmpty(options.ZipPassword))
                {
                    zip.Password = options.ZipPassword;
                    zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                }
                ExportRoots(roots, new ZipTarget(zip), options, result);
                if (File.Exists(zipPath))
                    File.Delete(zipPath);
                zip.Save(zipPath);
            }
            return result;
        }

        private void ExportRoots(List<ELORepositoryNode> roots, ExportTarget target, ELOFileSystemExportOptions options, ELOFileSystemExporterResult result)
        {
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ELORepositoryNode root in roots)
            {
                if (root.Sord.id == 1)
                    ExportChildren(root, "", target, options, result);
                else
                    ExportNode(root, "", used, target, options, result);
            }
            foreach (KeyValuePair<string, string> file in options.AdditionalFiles)
                target.WriteFile(file.Key, File.ReadAllBytes(file.Value));
        }

        private void ExportNode(ELORepositoryNode node, string dir, HashSet<string> usedNames, ExportTarget target, ELOFileSystemExportOptions options, ELOFileSystemExporterResult result)
        {
            Sord sord = node.Sord;
            try
            {
                DocVersion version = null;
                string entryName;
                if (node.IsDocument)
                {
                    Document doc = m_wrapper.IndexServer.checkoutDoc(sord.id.ToString(), null, EditInfoC.mbDocument, LockC.NO).document;
                    version = PELRIRIOWrapper.CurrentVersion(doc);
                    string ext = version?.ext;
                    entryName = UniqueName(SafeName(sord.name) + (string.IsNullOrEmpty(ext) ? "" : "." + ext), usedNames);
                    string path = CombineEntry(dir, entryName);
                    if (version != null)
                    {
                        string temp = m_wrapper.DownloadToTempFile(version.url, ext);
                        try
                        {
                            target.WriteFile(path, File.ReadAllBytes(temp));
                        }
                        finally
                        {
                            PELRIRIOWrapper.DeleteTempFile(temp);
                        }
                    }
                    else
                        target.WriteFile(path, new byte[0]);
                    result.Documents++;
                }
                else
                {
                    entryName = UniqueName(SafeName(sord.name), usedNames);
                    target.CreateDirectory(CombineEntry(dir, entryName));
                    result.Folders++;
                }

                if (options.IncludeMetadata)
                    target.WriteFile(CombineEntry(dir, entryName + METADATA_SUFFIX), Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ObjectMetadata.From(node, version, m_wrapper), Formatting.Indented)));

                if (!node.IsDocument)
                    ExportChildren(node, CombineEntry(dir, entryName), target, options, result);
            }
            catch (Exception ex)
            {
                result.Errors.Add(sord.name + " (" + sord.id + "): " + ex.Message);
            }
        }

        private void ExportChildren(ELORepositoryNode folder, string dir, ExportTarget target, ELOFileSystemExportOptions options, ELOFileSystemExporterResult result)
        {
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            SordZ z = SordC.mbAll;
            foreach (Sord child in m_wrapper.FindChildren(folder.Sord.id.ToString(), z, false).ToList())
            {
                var node = new ELORepositoryNode(child, z, m_wrapper) { Path = (folder.Path ?? "").TrimEnd('/') + "/" + child.name };
                if (!node.IsDocument && !options.ExportSubFolders)
                    continue;
                if (!IsIncluded(node, options))
                {
                    result.Skipped++;
                    continue;
                }
                ExportNode(node, dir, used, target, options, result);
            }
        }

        private static bool IsIncluded(ELORepositoryNode node, ELOFileSystemExportOptions options)
        {
            if (options.NameFilter != null && (node.IsDocument ? options.NameFilterDocuments : options.NameFilterFolders))
            {
                bool match = options.NameFilter.IsMatch(node.ShortName ?? "");
                if (match == options.ExcludeFilter)
                    return false;
            }
            return options.FilterFunction == null || options.FilterFunction(node) == FilterMode.VISIBLE;
        }

        #region import

        public void Import(ELOFileSystemImportOptions options)
        {
            (options.ImportFunction ?? ImportFromFileSystem)(options);
        }

        /// <summary>Imports the folders and documents of an export folder below the parent.</summary>
        public void ImportFromFileSystem(ELOFileSystemImportOptions options)
        {
            string parentId = m_wrapper.GetSordID(options.ParentID).ToString();
            ImportDirectory(options.ImportPath, parentId);
        }

        /// <summary>Imports the folders and documents of an export zip file below the parent.</summary>
        public void ImportFromZip(ELOFileSystemImportOptions options)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                using (ZipFile zip = ZipFile.Read(options.ImportPath, new ReadOptions { Encoding = Encoding.UTF8 }))
                    zip.ExtractAll(dir, ExtractExistingFileAction.OverwriteSilently);
                ImportFromFileSystem(new ELOFileSystemImportOptions { ImportPath = dir, ParentID = options.ParentID });
            }
            finally
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        private void ImportDirectory(string dir, string parentId)
        {
            IXConnIXServicePortIF_2 ix = m_wrapper.IndexServer;
            foreach (string subDir in Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal))
            {
                ObjectMetadata meta = ObjectMetadata.Read(subDir + METADATA_SUFFIX);
                string name = meta?.Name ?? Path.GetFileName(subDir);
                Sord existing = m_wrapper.FindChildren(parentId, SordC.mbLean, false)
                    .FirstOrDefault(s => s.type < PELRIRIOWrapper.DOCUMENT_TYPE_MIN && string.Compare(s.name, name, StringComparison.OrdinalIgnoreCase) == 0);
                string folderId;
                if (existing != null)
                    folderId = existing.id.ToString();
                else
                {
                    Sord sord = ix.createSord(parentId, meta?.Mask, EditInfoC.mbSord).sord;
                    sord.name = name;
                    meta?.ApplyTo(sord);
                    folderId = ix.checkinSord(sord, SordC.mbAll, LockC.NO).ToString();
                    meta?.WriteAspectValues(m_wrapper, int.Parse(folderId));
                }
                ImportDirectory(subDir, folderId);
            }

            foreach (string file in Directory.GetFiles(dir).Where(f => !f.EndsWith(METADATA_SUFFIX, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal))
            {
                ObjectMetadata meta = ObjectMetadata.Read(file + METADATA_SUFFIX);
                var parameters = new ELOStoreDocumentParameters
                {
                    ParentGuid = parentId,
                    DocFileName = file,
                    ShortName = meta?.Name ?? Path.GetFileNameWithoutExtension(file),
                    KeywordingFormName = meta?.Mask,
                    VersionNumber = meta?.Version,
                    VersionComment = meta?.VersionComment
                };
                string objId = m_wrapper.StoreDocument(parameters);
                if (meta != null)
                {
                    Sord sord = ix.checkoutSord(objId, SordC.mbAll, LockC.NO);
                    meta.ApplyTo(sord);
                    ix.checkinSord(sord, SordC.mbAll, LockC.NO);
                    meta.WriteAspectValues(m_wrapper, sord.id);
                }
            }
        }

        #endregion

        #region helpers

        private static string SafeName(string name)
        {
            if (string.IsNullOrEmpty(name))
                name = "_";
            char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            var sb = new StringBuilder(name.Length);
            foreach (char c in name)
                sb.Append(invalid.Contains(c) || c < 32 ? '_' : c);
            string res = sb.ToString().TrimEnd('.', ' ');
            return res.Length == 0 ? "_" : res;
        }

        private static string UniqueName(string name, HashSet<string> used)
        {
            string res = name;
            string ext = Path.GetExtension(name);
            string stem = name.Substring(0, name.Length - ext.Length);
            for (int i = 2; !used.Add(res); i++)
                res = stem + " (" + i + ")" + ext;
            return res;
        }

        private static string CombineEntry(string dir, string name)
        {
            return string.IsNullOrEmpty(dir) ? name : dir + "/" + name;
        }

        private abstract class ExportTarget
        {
            public abstract void CreateDirectory(string path);
            public abstract void WriteFile(string path, byte[] data);
        }

        private class FolderTarget : ExportTarget
        {
            private readonly string m_root;
            public FolderTarget(string root) { m_root = root; }
            public override void CreateDirectory(string path) { Directory.CreateDirectory(Path.Combine(m_root, path)); }
            public override void WriteFile(string path, byte[] data) { File.WriteAllBytes(Path.Combine(m_root, path), data); }
        }

        private class ZipTarget : ExportTarget
        {
            private readonly ZipFile m_zip;
            public ZipTarget(ZipFile zip) { m_zip = zip; }
            public override void CreateDirectory(string path) { m_zip.AddDirectoryByName(path); }
            public override void WriteFile(string path, byte[] data) { m_zip.AddEntry(path, data); }
        }

        /// <summary>The index data of one exported object as written to its metadata file.</summary>
        private class ObjectMetadata
        {
            public string Name { get; set; }
            public string Guid { get; set; }
            public int Type { get; set; }
            public string Mask { get; set; }
            public string Desc { get; set; }
            public string IDateIso { get; set; }
            public string XDateIso { get; set; }
            public Dictionary<string, string[]> ObjKeys { get; set; }
            public Dictionary<string, Dictionary<string, string>> Aspects { get; set; }
            public string Version { get; set; }
            public string VersionComment { get; set; }
            public string Ext { get; set; }

            public static ObjectMetadata From(ELORepositoryNode node, DocVersion version, PELRIRIOWrapper wrapper)
            {
                Sord sord = node.Sord;
                var meta = new ObjectMetadata
                {
                    Name = sord.name,
                    Guid = sord.guid,
                    Type = sord.type,
                    Mask = sord.maskName,
                    Desc = sord.desc,
                    IDateIso = sord.IDateIso,
                    XDateIso = sord.XDateIso,
                    ObjKeys = (sord.objKeys ?? new ObjKey[0]).Where(k => k.data != null && k.data.Length > 0).ToDictionary(k => k.name, k => k.data),
                    Aspects = new Dictionary<string, Dictionary<string, string>>(),
                    Version = version?.version,
                    VersionComment = version?.comment,
                    Ext = version?.ext
                };
                foreach (ELOAspect aspect in wrapper.ReadAllAspects())
                {
                    Dictionary<string, string> values = node.AspectValues(aspect.Name);
                    if (values.Count > 0)
                        meta.Aspects[aspect.Name] = values;
                }
                return meta;
            }

            public static ObjectMetadata Read(string fileName)
            {
                return File.Exists(fileName) ? JsonConvert.DeserializeObject<ObjectMetadata>(File.ReadAllText(fileName, Encoding.UTF8)) : null;
            }

            public void ApplyTo(Sord sord)
            {
                sord.desc = Desc;
                if (!string.IsNullOrEmpty(IDateIso))
                    sord.IDateIso = IDateIso;
                if (!string.IsNullOrEmpty(XDateIso))
                    sord.XDateIso = XDateIso;
                if (ObjKeys == null)
                    return;
                List<ObjKey> keys = (sord.objKeys ?? new ObjKey[0]).ToList();
                foreach (KeyValuePair<string, string[]> value in ObjKeys)
                {
                    ObjKey key = keys.FirstOrDefault(k => string.Compare(k.name, value.Key, StringComparison.OrdinalIgnoreCase) == 0);
                    if (key == null)
                        keys.Add(key = new ObjKey { id = keys.Count, name = value.Key });
                    key.data = value.Value;
                }
                sord.objKeys = keys.ToArray();
            }

            public void WriteAspectValues(PELRIRIOWrapper wrapper, int objId)
            {
                if (Aspects == null)
                    return;
                foreach (KeyValuePair<string, Dictionary<string, string>> aspect in Aspects)
                {
                    if (wrapper.ReadAspect(aspect.Key) != null)
                        wrapper.WriteAspectValues(aspect.Key, objId, aspect.Value);
                }
            }
        }

        #endregion
    }
}
