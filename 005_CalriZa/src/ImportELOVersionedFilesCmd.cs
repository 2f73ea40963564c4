/*
 * Groups the files of one directory by their name with the version number removed. Each group
 * becomes one repository document, and each file becomes one document version. Files are filtered
 * by extension, the version text is cut out by a regex and parsed into System.Version, and the
 * nested VersionEntry records path, version and whether the repository already holds that version.
 * For each group the document is looked up by file-system path under the parent, or prepared as
 * new. Repository versions older than the local file are marked deleted and checked in first, then
 * every remaining version is uploaded in ascending order.
 */
using JalteTia.IndexServer;
using Belveza.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Management.Automation;
using System.Text.RegularExpressions;


namespace CalriZa
{
    [Cmdlet(VerbsData.Import, "ELOVersionedFiles")]
    [CmdletDescription("Imports files with a version number from a path")]
    public class ImportELOVersionedFilesCmd : IXCmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "extensions for importing")]
        public string[] Extensions { get; set; } = new string[] { ".exe", ".zip", ".msi" };

        [Parameter(Mandatory = false, HelpMessage = "Regex for recognizing Version numbers")]
        public string VersionRegEx { get; set; } = "(?:(\\d+)\\.)?(?:(\\d+)\\.)?(?:(\\d+)\\.\\d+)";
        [Parameter(Mandatory = true, HelpMessage = "Directory of the files to import")]
        public string InputDir { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Parent id for the import")]
        public string ParentId { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // The wrapper only resolves ParentId to a numeric id; the other calls go through
            // Connection.IXConnection.Ix directly.
            using (var ix = this.Connection.CreateIXWrapper())
            {
                int parentIdInt = 0; //Arcname = 0 - this way we ensure that this works, even if no parent was given
                if (!string.IsNullOrEmpty(ParentId))
                    parentIdInt = ix.GetSordID(ParentId);

                var versionExpression = new Regex(VersionRegEx);
                // Keys ignore case, so Setup1.0.exe and setup1.1.exe end up in one group.
                var versionedFiles = new Dictionary<string, List<VersionEntry>>(StringComparer.CurrentCultureIgnoreCase);

                // A missing directory leaves the map empty, so nothing is imported and no error is
                // raised.
                if (Directory.Exists(InputDir))
                {
                    // Only top-level files are listed, and the extension check ignores case.
                    var filesToImport = Directory.GetFiles(InputDir, "*.*").Where(i => Extensions.Contains(Path.GetExtension(i), StringComparer.CurrentCultureIgnoreCase));
                    foreach (var fi in filesToImport)
                    {
                        var fileName = Path.GetFileNameWithoutExtension(fi);
                        // For Setup1.2.3.exe the base name is Setup1.2.3, the match is 1.2.3 and
                        // the group key is Setup.exe. Files without a match are skipped.
                        var match = versionExpression.Match(fileName);
                        if (match.Success)
                        {
                            var versionString = match.Value;
                            // Replace removes every occurrence of the version text, not only the
                            // matched position.
                            var nameWithoutVersion = fileName.Replace(versionString, "") + Path.GetExtension(fi);
                            List<VersionEntry> versionEntries = new List<VersionEntry>();
                            if (versionedFiles.ContainsKey(nameWithoutVersion))
                            {
                                versionEntries = versionedFiles[nameWithoutVersion];
                            }
                            else
                            {
                                versionedFiles[nameWithoutVersion] = versionEntries;
                            }
                            // new Version throws if a number exceeds Int32, which stops the whole
                            // import.
                            var ve = new VersionEntry() { Version = new Version(versionString), FullName = fi };
                            versionEntries.Add(ve);

                        }
                    }

                }
                //now actually import
                foreach (var vf in versionedFiles)
                {
                    // Finds the document by its file-system path below the numeric parent, for
                    // example FSPATH[42]:/Setup.exe.
                    var objectName = "FSPATH["+parentIdInt+"]:/" + vf.Key;
                    EditInfo ei = null;
                    try
                    {
                        ei = Connection.IXConnection.Ix.checkoutDoc(objectName, "-1",EditInfoC.mbAll, LockC.NO);
                    }
                    catch (Exception)
                    {
                        // Any checkout failure is treated as a missing document. A new one is
                        // prepared under the parent, and its ELO_FNAME field is set to the group
                        // key, with the field added if the mask lacks it.
                        ei = Connection.IXConnection.Ix.createDoc(parentIdInt.ToString(), "0", null, EditInfoC.mbAll);
                        var ufName = ei.sord.objKeys.SingleOrDefault(i => string.Compare(i.name, "ELO_FNAME", true) == 0);
                        if (ufName == null)
                        {
                            ufName = new ObjKey() { name = "ELO_FNAME" };
                            ei.sord.objKeys = ei.sord.objKeys.Append(ufName).ToArray();
                        }
                        ufName.data = new string[] { vf.Key };
                    }
                    // Sorts ascending by Version through VersionEntry.CompareTo, so older versions
                    // are uploaded first.
                    vf.Value.Sort();
                    //Delete existing versions in repo, if they are the same name
                    var mustCheckin = false;
                    foreach (var ve in vf.Value)
                    {
                        var docVer = ei.document.docs.SingleOrDefault(i => i.version == ve.Version.ToString());
                        if (docVer != null)
                        {
                            var localFileTime = new FileInfo(ve.FullName).LastWriteTimeUtc;
                            // The repository date is parsed as local time and converted to UTC so
                            // it can be compared with the file's UTC write time. A newer local
                            // file marks the old version deleted for replacement; otherwise the
                            // file is skipped.
                            var repoTime = DateTime.ParseExact(docVer.createDateIso, "yyyyMMddHHmmss", null).ToUniversalTime();
                            if (repoTime < localFileTime)
                            {
                                docVer.deleted = true;
                                mustCheckin = true;
                            }
                            else
                            {
                                ve.AlreadyImported = true;
                            }
                        }
                    }
                    if (mustCheckin)
                    {
                        // Deletions are stored before any upload, because each upload below
                        // replaces the document's version list.
                        Connection.IXConnection.Ix.checkinDocEnd(ei.sord, SordC.mbMinDocVersion, ei.document, LockC.NO);
                    }
                    foreach (var ve in vf.Value.Where(i => !i.AlreadyImported))
                    {

                        var newVersion = new DocVersion();
                        newVersion.version = ve.Version.ToString();
                        newVersion.ext = Path.GetExtension(ve.FullName);
                        // Each new version is sent alone. checkinDocBegin supplies the upload URL,
                        // the upload result is attached, and checkinDocEnd returns the document
                        // state that the next iteration builds on.
                        ei.document.docs = new DocVersion[] { newVersion };
                        ei.document = Connection.IXConnection.Ix.checkinDocBegin(ei.document);
                        ei.document.docs[0].uploadResult = Connection.IXConnection.Upload(ei.document.docs[0].url, ve.FullName);
                        
                        ei.document = Connection.IXConnection.Ix.checkinDocEnd(ei.sord, SordC.mbAll, ei.document, LockC.NO);
                    }
                }
            }
        }
        /// <summary>
        /// Ordering compares Version only; FullName takes no part.
        /// </summary>
        class VersionEntry : IComparable<VersionEntry>
        {
            public string FullName { get; set; }
            public Version Version { get; set; }
            public bool AlreadyImported { get; set; }

            public int CompareTo(VersionEntry other)
            {
                return this.Version.CompareTo(other.Version);
            }
        }
    }
}
