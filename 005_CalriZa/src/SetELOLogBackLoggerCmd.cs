/*
 * Adds or updates a logger and a dedicated file appender in one or more logback.xml files. For
 * each target file it finds the appender named FILE plus the upper-cased AppenderName, or clones
 * an existing appender to create it. It rewrites the appender's log file and rolling file pattern
 * when a directory and file name are known. It then points a logger for Namespace at that appender
 * and saves the file in place. Each file is loaded, changed and saved on its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Xml;

namespace CalriZa
{
    /// <summary>
    /// Adds a logger and a file appender to the logback.xml configuration in the java apps in an ELO folder
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "ELOLogBackLogger")]
    public class SetELOLogBackLoggerCmd : PSCmdlet
    {
        /// <summary>
        /// The configuration directory with the logback.xml files
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ByConfigDir")]
        public string ConfigDir { get; set; }

        /// <summary>
        /// The log back config file
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ByConfigFile")]
        public string LogbackConfigFile { get; set; }

        /// <summary>
        /// The namespace or java type for the logging type
        /// </summary>
        [Parameter(Mandatory = true)]
        public string Namespace { get; set; }

        /// <summary>
        /// Type of the appender class
        /// </summary>
        [Parameter(Mandatory = true)]
        public string AppenderName { get; set; }

        /// <summary>
        /// The log directory for the appender
        /// </summary>
        [Parameter(Mandatory = false)]
        public string LogDir { get; set; }

        /// <summary>
        /// The log file name for the appender
        /// </summary>
        [Parameter(Mandatory = false)]
        public string LogFileName { get; set; }

        /// <summary>
        /// Switch defines that the log files will get a new hour or daily file name
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter Hourly { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            var configList = new List<string>();

            if (!string.IsNullOrEmpty(LogbackConfigFile))
            {
                configList.Add(LogbackConfigFile);
            }
            else
            {
                var dir = new DirectoryInfo(ConfigDir);
                if (!dir.Exists)
                    throw new DirectoryNotFoundException("Cannot find configuration dir " + ConfigDir);

                // Only files in a directory whose path contains a separator followed by ix-,
                // compared in lower case, are taken. For example,
                // ...\config\IX-Archive\logback.xml matches, while ...\config\as-x\logback.xml
                // does not.
                configList = dir.GetFiles("logback.xml", SearchOption.AllDirectories).Where(i => i.DirectoryName.ToLower().Contains(Path.DirectorySeparatorChar + "ix-")).Select(i => i.FullName).ToList();
            }

            // This list can be empty only in the ConfigDir case, when no matching file exists
            // below that directory.
            if (configList.Count == 0)
                throw new Exception("Cannot find any logback.xml configuration files");

            char backslash = Path.DirectorySeparatorChar;
            // AppenderName audit gives FILEAUDIT, which is the name used both for the appender
            // node and for the logger's appender-ref.
            string appenderName = "FILE" + AppenderName.ToUpper();

            foreach (var configFile in configList)
            {
                WriteVerbose("Processing config file " + configFile);
                string logDir = LogDir, logFileName = LogFileName; // per file: a name taken from one file's appender is not carried to the next
                var xDoc = new XmlDocument();
                xDoc.Load(configFile);

                var appenderNode = xDoc.SelectSingleNode("configuration/appender[@name='" + appenderName + "']") as XmlElement;
                bool isNewNode = false;
                if (appenderNode == null)
                {
                    // The appender named FILE is the preferred template, and otherwise the first
                    // appender in the configuration is copied with all its children. The copy must
                    // contain file and rollingPolicy/fileNamePattern elements, or the rewrites
                    // below fail with a null reference.
                    XmlElement cloneNode = xDoc.SelectSingleNode("configuration/appender[@name='FILE']") as XmlElement;
                    if (cloneNode == null)
                        cloneNode = xDoc.SelectSingleNode("configuration/appender") as XmlElement;

                    if (cloneNode == null)
                        throw new Exception("Cannot find existing appender node for cloning. Check logback.xml file");

                    appenderNode = cloneNode.CloneNode(true) as XmlElement;
                    appenderNode.SetAttribute("name", appenderName);
                    // The clone is appended as the last child of the root element.
                    xDoc.DocumentElement.AppendChild(appenderNode);
                    isNewNode = true;
                }

                if (isNewNode)
                {
                    // Defaults come from the cloned appender's file path, and only for a new node.
                    // For example, logs/ix.log with AppenderName audit gives directory logs and
                    // file name ix-audit. A given LogFileName keeps only its name without the
                    // extension, so audit.txt becomes audit.
                    string oldFileName = appenderNode.SelectSingleNode("file").InnerText.Replace('/', backslash);
                    if (string.IsNullOrEmpty(logDir))
                        logDir = Path.GetDirectoryName(oldFileName);

                    if (string.IsNullOrEmpty(logFileName))
                        logFileName = Path.GetFileNameWithoutExtension(oldFileName) + "-" + AppenderName;
                    else
                        logFileName = Path.GetFileNameWithoutExtension(logFileName);
                }

                // modify new or existing nodes
                if (!string.IsNullOrEmpty(logDir) && !string.IsNullOrEmpty(logFileName))
                {
                    // Directory C:\logs and name ix-audit give C:\logs\ix-audit.log and, with a
                    // daily pattern, the rolling name C:\logs\ix-audit.log-%d{yyyy-MM-dd}.log.
                    // Both are stored with forward slashes. For an existing appender this block
                    // runs only when both LogDir and LogFileName are passed; otherwise its file
                    // settings stay unchanged.
                    var logFile = Path.Combine(logDir, logFileName) + ".log";

                    string datePattern = "%d{yyyy-MM-dd}";
                    if (Hourly.ToBool())
                    {
                        datePattern = "%d{yyyy-MM-dd-HH}";
                    }

                    var logFileRollingName = logFile + "-" + datePattern + ".log";

                    appenderNode.SelectSingleNode("file").InnerText = logFile.Replace("\\", "/");
                    appenderNode.SelectSingleNode("rollingPolicy/fileNamePattern").InnerText = logFileRollingName.Replace("\\", "/");
                    
                }

                // Add/modify logger node and appender ref
                var confNode = xDoc.DocumentElement as XmlElement;

                // The logger is matched by a name attribute equal to Namespace, and a missing
                // logger is appended to the root element.
                var loggerNode = confNode.SelectSingleNode("logger[@name='" + Namespace + "']") as XmlElement;
                if (loggerNode == null)
                    loggerNode = confNode.AppendChild(xDoc.CreateElement("logger")) as XmlElement;

                // These attributes are set on every run, so an existing logger's additivity and
                // level are overwritten with false and info.
                loggerNode.SetAttribute("name", Namespace);
                loggerNode.SetAttribute("additivity", "false");
                loggerNode.SetAttribute("level", "info");

                // Only the first appender-ref child is retargeted, and any further refs in an
                // existing logger are left as they are.
                var appenderRefNode = loggerNode.SelectSingleNode("appender-ref") as XmlElement;
                if (appenderRefNode == null)
                    appenderRefNode = loggerNode.AppendChild(xDoc.CreateElement("appender-ref")) as XmlElement;

                appenderRefNode.SetAttribute("ref", appenderName);

                // Save overwrites the file that was loaded.
                xDoc.Save(configFile);
            }
        }
    }
}
