/*
 * Holds an installation directory and derives its config, data and servers subdirectory paths on
 * each read, returning null while InstallDir is null or empty; the archive and service name lists
 * start empty.
 */
using System.Collections.Generic;
using System.IO;

namespace CalriZa.Schema
{
    public class ELOInstallInfo
    {
        public string InstallDir { get; set; }

        public string ConfigDir
        {
            get
            {
                if (!string.IsNullOrEmpty(InstallDir))
                {
                    // Paths are joined without checking that they exist, so C:\Inst gives
                    // C:\Inst\config.
                    return Path.Combine(InstallDir, "config");
                }
                return null;
            }
        }

        public string DataDir
        {
            get
            {
                if (!string.IsNullOrEmpty(InstallDir))
                {
                    return Path.Combine(InstallDir, "data");
                }
                return null;
            }
        }

        public string ServicesDir
        {
            get
            {
                if (!string.IsNullOrEmpty(InstallDir))
                {
                    return Path.Combine(InstallDir, "servers");
                }
                return null;
            }
        }

        public List<string> ArcNames { get; set; } = new List<string>();

        public List<string> ServiceNames { get; set; } = new List<string>();



        /// <summary>
        /// Returns null while InstallDir is unset.
        /// </summary>
        public override string ToString()
        {
            return InstallDir;
        }
    }
}
