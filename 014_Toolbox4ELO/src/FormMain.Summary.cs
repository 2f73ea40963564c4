/*
 * Builds a system and installation summary: usage rows for fixed drives, a short text with machine
 * name, OS, memory and drive count, and version rows for web apps, named extensions and other
 * version.txt files found under installation roots. Installation roots come from a resolved root
 * directory plus top-level "ELO*" folders on each fixed, ready drive. All directory and file
 * access goes through the Safe helpers, which catch exceptions and return empty results, so an
 * unreadable folder or file simply yields nothing. The directory walks are depth-limited lazy
 * iterators, so work happens only as a caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;

namespace Toolbox4ELO
{
    public partial class FormMain
    {
        /// <summary>
        /// Only fixed drives that report IsReady are included, and the rows are sorted by drive
        /// name, ignoring case.
        /// </summary>
        private List<SummaryDriveRow> GetDriveRows()
        {
            return DriveInfo.GetDrives()
                .Where(x => x.DriveType == DriveType.Fixed && x.IsReady)
                .Select(x =>
                {
                    // Example: 100 GB total with 25 GB free gives (1 - 0.25) * 100 = 75.0. The
                    // TotalSize check keeps a zero-size volume at 0 instead of the NaN that 0/0
                    // would produce in double arithmetic.
                    double usedPercent = x.TotalSize > 0
                        ? (1 - ((double)x.TotalFreeSpace / x.TotalSize)) * 100d
                        : 0d;

                    return new SummaryDriveRow
                    {
                        DriveName = x.Name,
                        Label = x.VolumeLabel,
                        Format = x.DriveFormat,
                        TotalSizeText = FormatBytes(x.TotalSize),
                        FreeSpaceText = FormatBytes(x.TotalFreeSpace),
                        UsedPercentText = usedPercent.ToString("n1")
                    };
                })
                .OrderBy(x => x.DriveName, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// Of the drive rows, only their count is used. The four lines are joined with
        /// Environment.NewLine.
        /// </summary>
        private string BuildSystemSummary(IList<SummaryDriveRow> drives)
        {
            string machineName = Environment.MachineName;
            string osVersion = Environment.OSVersion.VersionString;
            // A result of 0 means the query failed, and it is shown as "n/a" rather than "0 B".
            long physicalMemoryBytes = TryGetPhysicalMemoryBytes();

            List<string> lines = new List<string>
            {
                string.Format("Machine: {0}", machineName),
                string.Format("OS: {0}", osVersion),
                string.Format("Physical memory: {0}", physicalMemoryBytes > 0 ? FormatBytes(physicalMemoryBytes) : "n/a"),
                string.Format("Fixed drives: {0}", drives.Count)
            };

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Queries WMI Win32_ComputerSystem and returns the first TotalPhysicalMemory value that
        /// parses as a long. Returns 0 when nothing parses or when any exception is thrown.
        /// </summary>
        private long TryGetPhysicalMemoryBytes()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem"))
                {
                    foreach (ManagementObject item in searcher.Get())
                    {
                        object raw = item["TotalPhysicalMemory"];
                        long value;
                        // A null or non-numeric value is skipped, and the next result object is
                        // tried.
                        if (raw != null && long.TryParse(raw.ToString(), out value))
                            return value;
                    }
                }
            }
            catch
            {
            }

            return 0L;
        }

        /// <summary>
        /// The set ignores case, so a folder found both as the resolved root and by the drive scan
        /// appears only once.
        /// </summary>
        private IEnumerable<string> GetInstallationRoots()
        {
            HashSet<string> roots = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Any failure in config discovery is swallowed, so the drive scan below still runs.
            try
            {
                AuthConfigDiscoveryResult authDiagnostics = DiscoverAuthConfig();
                string resolvedRoot = ResolveInstallationRootDirectory(authDiagnostics);

                if (!string.IsNullOrWhiteSpace(resolvedRoot) && Directory.Exists(resolvedRoot))
                    roots.Add(resolvedRoot);
            }
            catch
            {
            }

            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(x => x.DriveType == DriveType.Fixed && x.IsReady))
            {
                // Each drive has its own try block, so one drive that can't be listed does not
                // stop the others.
                try
                {
                    foreach (string directory in Directory.GetDirectories(drive.RootDirectory.FullName, "ELO*", SearchOption.TopDirectoryOnly))
                        roots.Add(directory);
                }
                catch
                {
                }
            }

            return roots;
        }

        /// <summary>
        /// This is a lazy iterator. A null tomcatDirectory becomes a relative "webapps" path. Only
        /// direct children of webapps that contain a version.txt produce a row.
        /// </summary>
        private IEnumerable<SummaryComponentRow> FindWebAppVersions(string tomcatDirectory)
        {
            string webAppsDirectory = Path.Combine(tomcatDirectory ?? string.Empty, "webapps");
            if (!Directory.Exists(webAppsDirectory))
                yield break;

            foreach (string webAppDirectory in SafeGetDirectoriesSummary(webAppsDirectory))
            {
                string versionFile = Path.Combine(webAppDirectory, "version.txt");
                if (!File.Exists(versionFile))
                    continue;

                yield return new SummaryComponentRow
                {
                    Category = "WebApp",
                    Name = Path.GetFileName(webAppDirectory),
                    Version = ReadVersionFromFile(versionFile),
                    Location = webAppDirectory,
                    Details = "version.txt"
                };
            }
        }

        /// <summary>
        /// Directory names are matched against KnownExtensionNames, ignoring case. A matching
        /// folder without a version file is skipped.
        /// </summary>
        private IEnumerable<SummaryComponentRow> FindKnownExtensionVersions(string rootDirectory)
        {
            HashSet<string> knownNames = new HashSet<string>(KnownExtensionNames, StringComparer.OrdinalIgnoreCase);

            foreach (string directory in EnumerateDirectoriesSafe(rootDirectory, 5))
            {
                string name = Path.GetFileName(directory);
                if (!knownNames.Contains(name))
                    continue;

                string versionFile = FindVersionFileNear(directory);
                if (string.IsNullOrWhiteSpace(versionFile))
                    continue;

                yield return new SummaryComponentRow
                {
                    Category = "Extension",
                    Name = name,
                    Version = ReadVersionFromFile(versionFile),
                    Location = directory,
                    Details = Path.GetFileName(versionFile)
                };
            }
        }

        /// <summary>
        /// Files under any \webapps\ folder, and files whose parent folder has a known extension
        /// name, are excluded so they are not repeated here. Only files inside subdirectories
        /// returned by EnumerateDirectoriesSafe are searched, so a version.txt directly in
        /// rootDirectory is not listed.
        /// </summary>
        private IEnumerable<SummaryComponentRow> FindLooseVersionFiles(string rootDirectory)
        {
            foreach (string versionFile in EnumerateFilesSafe(rootDirectory, "version.txt", 5))
            {
                // Separators are normalized so that the webapps check matches paths written with
                // either slash.
                string normalized = versionFile.Replace('/', '\\');
                if (normalized.IndexOf("\\webapps\\", StringComparison.OrdinalIgnoreCase) >= 0)
                    continue;

                string name = Path.GetFileName(Path.GetDirectoryName(versionFile));
                if (KnownExtensionNames.Any(x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase)))
                    continue;

                yield return new SummaryComponentRow
                {
                    Category = "Version file",
                    Name = name,
                    Version = ReadVersionFromFile(versionFile),
                    Location = Path.GetDirectoryName(versionFile),
                    Details = "version.txt"
                };
            }
        }

        /// <summary>
        /// Tries three sources in order: the directory path itself, the "Apache Tomcat Version"
        /// line in RELEASE-NOTES, and the catalina.jar file version. Returns "n/a" when none gives
        /// a value.
        /// </summary>
        private string ResolveTomcatVersion(string tomcatDirectory)
        {
            if (string.IsNullOrWhiteSpace(tomcatDirectory))
                return "n/a";

            // The match runs over the whole path. Example: "C:\ELO\tomcat-9.0.65" yields "9.0.65",
            // while "C:\tomcat" does not match because at least one dot is required.
            Match directoryMatch = Regex.Match(tomcatDirectory, @"tomcat[- ]?(?<version>\d+(?:\.\d+)+)", RegexOptions.IgnoreCase);
            if (directoryMatch.Success)
                return directoryMatch.Groups["version"].Value;

            string releaseNotesFile = Path.Combine(tomcatDirectory, "RELEASE-NOTES");
            if (File.Exists(releaseNotesFile))
            {
                string versionLine = SafeReadLines(releaseNotesFile).FirstOrDefault(x => x.IndexOf("Apache Tomcat Version", StringComparison.OrdinalIgnoreCase) >= 0);
                if (!string.IsNullOrWhiteSpace(versionLine))
                {
                    // The first dotted number sequence on that line is returned.
                    Match lineMatch = Regex.Match(versionLine, @"\d+(?:\.\d+)+");
                    if (lineMatch.Success)
                        return lineMatch.Value;
                }
            }

            string catalinaJar = Path.Combine(tomcatDirectory, "lib", "catalina.jar");
            if (File.Exists(catalinaJar))
            {
                try
                {
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(catalinaJar);
                    // An empty ProductVersion falls through to "n/a".
                    if (!string.IsNullOrWhiteSpace(versionInfo.ProductVersion))
                        return versionInfo.ProductVersion;
                }
                catch
                {
                }
            }

            return "n/a";
        }

        /// <summary>
        /// Returns the path of a version.txt for the directory, or null when none is found.
        /// </summary>
        private string FindVersionFileNear(string directory)
        {
            string directoryVersionFile = Path.Combine(directory, "version.txt");
            if (File.Exists(directoryVersionFile))
                return directoryVersionFile;

            return SafeGetFilesSummary(directory, "version.txt").FirstOrDefault();
        }

        private string ReadVersionFromFile(string versionFile)
        {
            // Lines are trimmed and blank lines are dropped. An unreadable file gives no lines and
            // therefore "n/a".
            List<string> lines = SafeReadLines(versionFile)
                .Select(x => (x ?? string.Empty).Trim())
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .ToList();

            if (lines.Count == 0)
                return "n/a";

            // The whole line is returned, not just the number. Example: lines "Build info" and
            // "Version 12.3.1" give "Version 12.3.1". With no dotted number, the first non-blank
            // line is used.
            string versionLine = lines.FirstOrDefault(x => Regex.IsMatch(x, @"\d+\.\d+(\.\d+)*"));
            if (!string.IsNullOrWhiteSpace(versionLine))
                return versionLine;

            return lines[0];
        }

        /// <summary>
        /// Walks depth-first with an explicit stack and yields every subdirectory, but never the
        /// root itself. The root has depth 0, and a node is expanded only when its depth is at most
        /// maxDepth. With maxDepth 5, directories from 1 to 6 levels below the root are yielded.
        /// </summary>
        private IEnumerable<string> EnumerateDirectoriesSafe(string rootDirectory, int maxDepth)
        {
            if (string.IsNullOrWhiteSpace(rootDirectory) || !Directory.Exists(rootDirectory))
                yield break;

            Stack<Tuple<string, int>> stack = new Stack<Tuple<string, int>>();
            stack.Push(Tuple.Create(rootDirectory, 0));

            while (stack.Count > 0)
            {
                Tuple<string, int> current = stack.Pop();
                if (current.Item2 > maxDepth)
                    continue;

                foreach (string child in SafeGetDirectoriesSummary(current.Item1))
                {
                    // Each child is yielded before it is pushed, so a caller sees a folder before
                    // any of its descendants.
                    yield return child;
                    stack.Push(Tuple.Create(child, current.Item2 + 1));
                }
            }
        }

        /// <summary>
        /// Lists files matching the pattern in the top level of each yielded directory, lazily.
        /// </summary>
        private IEnumerable<string> EnumerateFilesSafe(string rootDirectory, string pattern, int maxDepth)
        {
            foreach (string directory in EnumerateDirectoriesSafe(rootDirectory, maxDepth))
            {
                foreach (string file in SafeGetFilesSummary(directory, pattern))
                    yield return file;
            }
        }

        private IEnumerable<string> SafeGetDirectoriesSummary(string rootDirectory)
        {
            try
            {
                // Any exception, such as access denied or a missing path, returns an empty array
                // instead.
                return Directory.GetDirectories(rootDirectory, "*", SearchOption.TopDirectoryOnly);
            }
            catch
            {
                return Array.Empty<string>();
            }
        }

        private IEnumerable<string> SafeGetFilesSummary(string rootDirectory, string pattern)
        {
            try
            {
                return Directory.GetFiles(rootDirectory, pattern, SearchOption.TopDirectoryOnly);
            }
            catch
            {
                return Array.Empty<string>();
            }
        }

        private IEnumerable<string> SafeReadLines(string filePath)
        {
            try
            {
                // File.ReadLines returns lines lazily. Exceptions thrown by this call return an
                // empty sequence.
                return File.ReadLines(filePath);
            }
            catch
            {
                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or the suffix reaches TB. Example: 1536
        /// gives "1.5 KB". Values above the TB range stay in TB, so 5 PB shows as "5,120.0 TB".
        /// Zero or negative input returns "0 B".
        /// </summary>
        private string FormatBytes(long bytes)
        {
            if (bytes <= 0)
                return "0 B";

            string[] suffixes = { "B", "KB", "MB", "GB", "TB" };
            double value = bytes;
            int suffixIndex = 0;

            while (value >= 1024d && suffixIndex < suffixes.Length - 1)
            {
                value /= 1024d;
                suffixIndex++;
            }

            // The n1 format uses the current culture's separators, and the same formatting applies
            // to the used percentage in the drive rows.
            return string.Format("{0:n1} {1}", value, suffixes[suffixIndex]);
        }
    }
}
