/*
 * Points the FI appender of the log4j.properties file found directly in ConfigPath to a new file
 * under LogPath, keeping the original log file name. Before the file is patched, it is copied once
 * to a .bak sibling. patchPath builds the new location, and with SubDirs it gives each log its own
 * folder. If ConfigPath is not an existing directory, the cmdlet does nothing.
 */
using System;
using System.IO;
using System.Management.Automation;
using System.Text;
using CalriZa;
using System.ServiceProcess;
using System.Management;
using System.Xml;

namespace CalriZa
{
    [Cmdlet("Change", "LogPath"), CmdletDescription("Change logging path through modifying log4j.properties")]
    public class ChangeLogPathCmd : Cmdlet
    {
        private const string LOGPATH_LINE = "log4j.appender.FI.File=";
        private const string LOG4J_PROP_FILE = "log4j.properties";
        private const string LOG4J_XML_FILE = "*.log4net";

        [Parameter(Mandatory = true, HelpMessage = "Config path")]
        public string ConfigPath
        {
            get;
            set;
        }

        [Parameter(Mandatory = true, HelpMessage = "New log path")]
        public string LogPath
        {
            get;
            set;
        }      

        [Parameter(Mandatory = false, HelpMessage = "Use sub directories for the log files")]
        public SwitchParameter SubDirs
        {
            get;
            set;
        }

        /// <summary>
        /// Returns LogPath joined with fileName, or with SubDirs LogPath\&lt;name without
        /// extension&gt;\fileName, and creates that subfolder if it is missing; e.g. C:\logs with
        /// print.log and SubDirs gives C:\logs\print\print.log. LogPath itself is never created
        /// here.
        /// </summary>
        private string patchPath(string fileName)
        {

            string dir = LogPath;
            if (SubDirs.IsPresent && SubDirs.ToBool())
            {
                dir = Path.Combine(dir, Path.GetFileNameWithoutExtension(fileName));
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            dir = Path.Combine(dir, fileName);

            return dir;
        }

        private void patchLog4jPropertiesFile(string propFileName)
        {

            string content = File.ReadAllText(propFileName);
            // Splitting on '\n' and then trimming drops each '\r' and any indentation, so every
            // line is rewritten with AppendLine's newline, and a trailing newline in the input
            // adds one extra empty line at the end.
            string[] lines = content.Split(new char[] { '\n' });
            
            StringBuilder buf = new StringBuilder();

            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = lines[i].Trim();
                // log4j.appender.FI.File=c:\\program files\\elo dms 9.00 Trunk\\data\\ftsolr\\print.log
                if (lines[i].StartsWith(LOGPATH_LINE, true, null))
                {
                    // The key match ignores case, and a null culture means the current culture is
                    // used; only the file name of the old path survives, while its directory is
                    // replaced.
                    string oldPath = lines[i].Substring(LOGPATH_LINE.Length);
                    string oldFile = Path.GetFileName(oldPath);
                    string path = patchPath(oldFile);
                    // Backslashes are doubled because a backslash starts an escape in properties
                    // files, e.g. C:\logs\print.log is written as C:\\logs\\print.log.
                    lines[i] = lines[i].Substring(0, LOGPATH_LINE.Length) + path.Replace("\\", "\\\\");                    
                }
                buf.AppendLine(lines[i]);

            }
            // The whole file is rewritten in place with the default UTF-8 encoding, even when no
            // line matched.
            File.WriteAllText(propFileName, buf.ToString());

        }


        private void patchLog4jXmlFile(string xmlFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFile);
                                   
            XmlNodeList appenders = doc.SelectNodes("//appender");
            foreach (XmlNode appenderNode in appenders)
            {
                XmlNode fileNode = appenderNode.SelectSingleNode("file");
                if (fileNode != null)
                {
                    if (fileNode is XmlElement)
                    {
                        XmlElement fileEle = (XmlElement)fileNode;
                        string oldPath = fileEle.GetAttribute("value");
                        if (!String.IsNullOrEmpty(oldPath))
                        {
                            oldPath = patchPath(oldPath);                            
                            fileEle.SetAttribute("value", oldPath);
                        }
                    }
                }
            }
            doc.Save(xmlFile);

        }


        protected override void ProcessRecord()
        {
                     
            base.ProcessRecord();

            if (Directory.Exists(ConfigPath))
            {

                // handle log4j.properties
                string[] files = Directory.GetFiles(ConfigPath, LOG4J_PROP_FILE);
                foreach (string file in files)
                {
                    // The backup is only made when log4j.properties.bak is absent, so later runs
                    // keep the first backup and not the already patched version.
                    string newFileName = Path.Combine(Path.GetDirectoryName(file), Path.GetFileName(file) + ".bak");
                    if (!File.Exists(newFileName))
                        File.Copy(file, newFileName);
                    base.WriteVerbose(String.Format("Modifying {0}...", file));
                    patchLog4jPropertiesFile(file);
                }

            }
        }

    }
}
