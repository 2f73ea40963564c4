/*
 * Visits each directory in ConfigDirs recursively. It descends only into subdirectories named
 * exactly "config", so it follows chains such as root/config/config and skips every other
 * subdirectory. ConfigDirs must be set before ProcessRecord runs.
 */
using System.IO;
using System.Management.Automation;
using System.Security.Principal;
using JalteTia.IndexServer;
using Microsoft.Win32;
using Belveza.Security.SecurityManager;
using Belveza.Security.SecurityManager.DAO;
using Belveza.Security.SecurityManager.DAO.JDBC;
using Belveza.Security.SecurityManager.Factory;
using Belveza.Security.SecurityManager.Helpers;
// ReSharper disable RedundantOverriddenMember

namespace CalriZa
{
    public class RenameELOArchiveCmd : OdbcCmdlet
    {
        public string ArcName { get; set; }
        public string NewName { get; set; }
        public string[] ConfigDirs { get; set; }

        /// <summary>
        /// The name comparison is case-sensitive, and a directory that does not exist makes
        /// GetDirectories throw.
        /// </summary>
        private void processSingleConfigDir(string configDir)
        {
            DirectoryInfo di = new DirectoryInfo( configDir );

            foreach (var d in di.GetDirectories())
            {
                if (d.Name == "config")
                {
                    processSingleConfigDir(d.FullName);
                }
            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            foreach (var c in ConfigDirs)
            {
                processSingleConfigDir( c );
            }
        }
    }
}
