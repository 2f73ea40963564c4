/*
 * PowerShell cmdlet Expand-ZipFile that extracts an archive into a directory, using SharpCompress
 * when UseSharpCompress is set and Ionic.Zip otherwise. ProcessRecord first resolves the output
 * directory and creates it. By default this is the current directory, with a subfolder named after
 * the archive when MakeSubDir is set. Before anything is written, EnsureInsideDirectory checks
 * each entry name. Both branches overwrite existing files, and the archive is deleted only if
 * extraction returns without throwing.
 */
using System;
using System.Management.Automation;
using System.IO;
using SharpCompress.Archives;
namespace WelvaRio.Core
{

    [Cmdlet(VerbsData.Expand, "ZipFile")]
    public class ExpandZipFileCmd : PSCmdlet {

        private SwitchParameter deleteFile;

        private SwitchParameter makeSubDir;

        private SwitchParameter useSharpCompress;

        [Parameter(Mandatory = true, HelpMessage = "File to extract")]
        public string FileName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Output directory")]
        public string OutputDir { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Password for the zip file")]
        public string Password { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Delete ZIP file on successful expand")]
        public SwitchParameter DeleteFile {
            get => deleteFile;
            set => deleteFile = value;
        }

        [Parameter(Mandatory = false, HelpMessage = "Make sub directory")]
        public SwitchParameter MakeSubDir {
            get => makeSubDir;
            set => makeSubDir = value;
        }

        [Parameter(Mandatory = false, HelpMessage = "Use sharp compress library")]
        public SwitchParameter UseSharpCompress {
            get => useSharpCompress;
            set => useSharpCompress = value;
        }

        protected override void ProcessRecord() {
            base.ProcessRecord();

            // OutputDir is reassigned in place, so the later steps and the verbose message all see
            // the resolved path.
            if (string.IsNullOrEmpty(OutputDir)) {
                OutputDir = System.IO.Directory.GetCurrentDirectory();
            }

            if (MakeSubDir.ToBool()) {
                // For example, FileName C:\data\pkg.zip with OutputDir C:\out gives C:\out\pkg.
                OutputDir = System.IO.Path.Combine(OutputDir, System.IO.Path.GetFileNameWithoutExtension(FileName));
            }

            try {

                WriteVerbose("Extracting ZIP file " + FileName + " to " + OutputDir);

                if (!Directory.Exists(OutputDir)) {
                    Directory.CreateDirectory(OutputDir);
                }

                if (UseSharpCompress.ToBool()) {
                    SharpCompress.Readers.ReaderOptions readerOptions = null;
                    // Null reader options are passed when no password is given.
                    if (!string.IsNullOrEmpty(Password)) {
                        readerOptions = new SharpCompress.Readers.ReaderOptions() { Password = Password };
                    }
                    using (var archive = SharpCompress.Archives.ArchiveFactory.Open(FileName, readerOptions)) {
                        // All entries are checked in a first pass, so one bad name aborts before
                        // any file is written.
                        foreach (var entry in archive.Entries) {
                            EnsureInsideDirectory(OutputDir, entry.Key);
                        }
                        foreach (var entry in archive.Entries) {
                            // Directory entries are skipped; ExtractFullPath rebuilds folders from
                            // each file's key.
                            if (!entry.IsDirectory) {
                                entry.WriteToDirectory(OutputDir, new SharpCompress.Common.ExtractionOptions() { ExtractFullPath = true, Overwrite = true });
                            }
                        }
                    }

                }
                else {
                    using ( var zip = Ionic.Zip.ZipFile.Read(FileName)) {
                        if (!string.IsNullOrEmpty(Password)) zip.Password = Password;
                        foreach (var entry in zip.Entries) {
                            // This is the same pre-check as the SharpCompress branch, run before
                            // ExtractAll writes anything.
                            EnsureInsideDirectory(OutputDir, entry.FileName);
                        }
                        zip.ExtractAll(OutputDir, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                    }
                }

                if (DeleteFile.ToBool()) {
                    // Clearing attributes first lets a read-only archive be deleted, since
                    // File.Delete throws on read-only files.
                    File.SetAttributes(FileName, FileAttributes.Normal);
                    File.Delete(FileName);
                }
            }
            finally {
            }
        }

        /// <summary>
        /// Throws IOException when entryName, combined with baseDir and made absolute, falls
        /// outside baseDir; null names pass.
        /// </summary>
        private static void EnsureInsideDirectory(string baseDir, string entryName) {
            if (entryName == null) return;
            var basePath = Path.GetFullPath(baseDir);
            // The trailing separator makes the prefix test exact, so a base of C:\out cannot
            // accept C:\outside\x.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                basePath += Path.DirectorySeparatorChar;
            }
            var targetPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            if (!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) {
                throw new IOException("Archive entry '" + entryName + "' resolves outside of the output directory " + baseDir);
            }
        }
    }
}
