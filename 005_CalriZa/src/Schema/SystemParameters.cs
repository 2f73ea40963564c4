/*
 * Settable bag of system settings in which setting CatalinaHome also derives WebAppDir.
 */
using System.IO;

namespace CalriZa.Schema
{
    public class SystemParameters
    {
        private string m_catalinaHome = null;

        public string ArchiveName { get; set; }

        public string AccessManagerName { get; set; }

        public string CatalinaHome
        {
            get
            {
                return m_catalinaHome;
            }
            set
            {
                m_catalinaHome = value;
                // Only a non-empty value updates WebAppDir, so C:\tomcat gives C:\tomcat\webapps.
                // Setting null or empty keeps the previous WebAppDir, and a later WebAppDir
                // assignment overrides the derived one.
                if (!string.IsNullOrEmpty(value))
                {
                    WebAppDir = Path.Combine(m_catalinaHome, "webapps");
                }
            }
        }

        public string ConfigDir { get; set; }

        public string DBSystem { get;set; }
        

        public string DBBackupPath { get; set; }

        public string JDBCUrl { get; set; }

        public string JDBCUserName { get; set; }

        public string JDBCPassword { get; set; }

        public string HostName { get; set; }

        public string LogPath { get; set; }

        public string SerialNumber { get; set; }

        public string WebAppDir { get; set; }

    }
}
