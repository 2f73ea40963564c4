/*
 * Writes two SQL scripts into OutputDir, <AccessManagerName>.sql and <ArchiveName>.sql, by joining
 * template script parts from the server setup folder. In each part, {key} macros are replaced with
 * texts from a language XML file and with values derived from the parameters, and extra insert
 * statements are appended. ProcessRecord first fills empty host names and paths, then flattens the
 * language file through loadXmlAsDic and adds its own keys. It then picks the template folder,
 * file list, statement separator and encoding from DatabaseType, and writes each output file.
 * ServerSetupPath, DataPath and ArchivePath must end up set, either directly or through HomeDir,
 * because Path.Combine throws on null.
 */
using System;
using System.IO;
using System.Management.Automation;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Text;

namespace CalriZa
{
    [Cmdlet("Create", "ELOSQLScripts"), CmdletDescription("Create SQL scripts for AM/DM")]
    public class CreateELOSQLScripts : Cmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Archive path")]
        public string ArchivePath
        {
            get;
            set;
        }


        [Parameter(Mandatory = false, HelpMessage = "Data path")]
        public string DataPath
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Name of the database")]
        public string DatabaseName
        {
            get;
            set;
        }


        [Parameter(Mandatory = true, HelpMessage = "Full path of the data file")]
        public string SQLDataPath
        {
            get;
            set;
        }

        [Parameter(Mandatory = true, HelpMessage = "Full path of the transaction log file")]
        public string SQLLogPath
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Grow step of log file")]
        public string SQLLogFileGrowth
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Grow step of data file")]
        public string SQLDataFileGrowth
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Path of ELO Home dir")]
        public string HomeDir
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Server setup path")]
        public string ServerSetupPath
        {
            get;
            set;
        }

        [Parameter(Mandatory = true, HelpMessage = "Switch for creating AM database")]
        public string AccessManagerName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Host name of the access manager")]
        public string AccessManagerHostName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Port of the access manager")]
        public int AccessManagerPort
        {
            get;
            set;
        }

        [Parameter(Mandatory = true, HelpMessage = "Switch for creating DM database")]
        public string ArchiveName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Document manager host name")]
        public string DocumentManagerHostName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Port of the document manager")]
        public int DocumentManagerPort
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Host name for generating URLs")]
        public string HostName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Language for texts")]
        public string Language
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Admin user name")]
        public string AdminUserName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Password")]
        public string Password
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Service user name")]
        public string ServiceUserName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Serial number")]
        public string SerialNumber
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Full text source")]
        public string FulltextSource
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Number of IndexServer connections")]
        public int IndexServerDBConnections
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Database server type")]
        public string DatabaseType
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Output directory")]
        public string OutputDir
        {
            get;
            set;
        }


        /// <summary>
        /// These defaults are set before parameter binding, so any bound parameter overwrites them;
        /// OutputDir takes the working directory at the time the cmdlet is constructed.
        /// </summary>
        public CreateELOSQLScripts()
        {
            AccessManagerPort = 8080;
            DocumentManagerPort = 8080;
            ServiceUserName = "EloService";
            AdminUserName = "Administrator";
            SQLLogFileGrowth = "10MB";
            SQLDataFileGrowth = "10MB";
            SerialNumber = "--INVALID--";
            FulltextSource = "ISEARCH";
            IndexServerDBConnections = 20;
            Password = "elo";
            Language = "english";
            DatabaseType = "mssql";
            OutputDir = Environment.CurrentDirectory;
        }


        /// <summary>
        /// Flattens an element tree. Each leaf, meaning an element with no child nodes, adds its
        /// value attribute under three keys: "#" + basePath + "_" + name, "$" + name and "#" +
        /// name. For example, am under the root is called with basePath "", and its leaf child user
        /// gets basePath "am", which yields #am_user, $user and #user.
        /// </summary>
        private void loadXmlAsDicRec(XmlElement ele, Dictionary<string, string> dic, string basePath)
        {
            if (ele.HasChildNodes)
            {
                // branch node
                foreach (XmlNode chNode in ele.ChildNodes)
                {
                    // An element that contains only text counts as a branch here, so it adds
                    // nothing; a missing value attribute gives an empty string.
                    if (chNode is XmlElement)
                    {
                        string chBasePath = basePath;
                        if (!String.IsNullOrEmpty(chBasePath)) chBasePath += "_";
                        chBasePath += ele.Name;
                        loadXmlAsDicRec((XmlElement)chNode, dic, chBasePath);
                    }
                }
            }
            else
            {
                // leaf node
                dic.Add("#" + basePath + "_" + ele.Name, ele.GetAttribute("value"));
                // The short keys ignore the path, so two leaves with the same name anywhere in the
                // file make Dictionary.Add throw ArgumentException.
                dic.Add("$" + ele.Name, ele.GetAttribute("value"));
                dic.Add("#" + ele.Name, ele.GetAttribute("value"));
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null, and String.Format renders null as empty.
        /// </summary>
        private static string quoteLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The recursion starts at each element child of the root, so the root's own name never
        /// appears in a key; comments and text at root level are skipped.
        /// </summary>
        private Dictionary<string, string> loadXmlAsDic(string xmlFile)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFile);
            XmlElement ele = doc.DocumentElement;
            // each child
            foreach (XmlNode chNode in ele.ChildNodes)
            {
                if (chNode is XmlElement)
                {
                    loadXmlAsDicRec((XmlElement)chNode, dic, "");
                }
            }
            return dic;
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Host names cascade: HostName falls back to the machine name, and both manager host
            // names fall back to HostName.
            if (String.IsNullOrEmpty(HostName))
            {
                HostName = Environment.MachineName;
            }
            if (String.IsNullOrEmpty(AccessManagerHostName))
            {
                AccessManagerHostName = HostName;
            }
            if (String.IsNullOrEmpty(DocumentManagerHostName))
            {
                DocumentManagerHostName = HostName;
            }
            // HomeDir only fills paths that are still empty; explicitly given ServerSetupPath,
            // ArchivePath or DataPath values take precedence.
            if (!String.IsNullOrEmpty(HomeDir))
            {
                if (String.IsNullOrEmpty(ServerSetupPath))
                {
                    ServerSetupPath = Path.Combine(HomeDir, "prog", "serversetup");
                }
                if (String.IsNullOrEmpty(ArchivePath))
                {
                    ArchivePath = Path.Combine(HomeDir, @"archive");
                }
                if (String.IsNullOrEmpty(DataPath))
                {
                    DataPath = Path.Combine(HomeDir, "data");
                }
            }

            // load language file
            string langDir = Path.Combine(ServerSetupPath, "configdata", "configuration", "languages");
            // override with complete path 
            string langFile = Path.Combine(langDir, Language + ".xml");
            // An unknown Language falls back to english.xml and Language is reset to match;
            // english.xml itself is not checked, so XmlDocument.Load throws if it is missing too.
            if (!File.Exists(langFile))
            {
                langFile = Path.Combine(langDir, "english.xml");
                Language = "english";
            }
            Dictionary<string, string> texts = loadXmlAsDic(langFile);
            // modify some entries
            texts.Add("#am_user_elo_service", ServiceUserName);
            // Add throws ArgumentException if the language file already produced the same key,
            // e.g. a leaf named A yields #A. The SQL paths get a trailing backslash, e.g.
            // SQLDataPath D:\sql makes {#D} expand to D:\sql\.
            texts.Add("#A", ArchiveName);
            texts.Add("#am_A", AccessManagerName);
            texts.Add("#am_D", SQLDataPath + "\\");
            texts.Add("#am_L", SQLLogPath + "\\");
            texts.Add("#am_d", SQLDataFileGrowth);
            texts.Add("#am_l", SQLLogFileGrowth);
            texts.Add("#d", SQLDataFileGrowth);
            texts.Add("#l", SQLLogFileGrowth);
            texts.Add("#D", SQLDataPath + "\\");
            texts.Add("#L", SQLLogPath + "\\");
            texts.Add("$dm_servlet", "/dm-" + ArchiveName + "/dm");
            texts.Add("#dm_server", DocumentManagerHostName);
            texts.Add("#dm_port", DocumentManagerPort.ToString());
            texts.Add("$am_servlet", "/am-" + AccessManagerName + "/am");
            texts.Add("#am_server", AccessManagerHostName);
            texts.Add("#am_port", AccessManagerPort.ToString());
            texts.Add("#am_user", ServiceUserName);
            texts.Add("#am_serialnumber", SerialNumber);
            texts.Add("#am_user_pwd_encr", Password);
            
            // some extra Macros
            texts.Add("$objguid", "(" + Guid.NewGuid().ToString().ToUpper() + ")");
            // $objguid is a fresh upper-case GUID in parentheses and $isodatetime is the local
            // time as yyyyMMddHHmmss, so two runs never produce identical scripts.
            texts.Add("$isodatetime", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            texts.Add("$ix_ft_source", FulltextSource);
            texts.Add("$ix_urlbase", "");
            texts.Add("#computer_name", HostName);
            texts.Add("#ix_dbconnections", IndexServerDBConnections.ToString());

            texts.Add("$isearch_url", String.Format("http://{0}:{1}/is-{2}/is", DocumentManagerHostName, DocumentManagerPort, ArchiveName));

            // new calculations
            string amDataDir = Path.Combine(DataPath, "am-" + AccessManagerName);
            string ixDataDir = Path.Combine(DataPath, "ix-" + ArchiveName);
            string ixArchiveDir = Path.Combine(ArchivePath, ArchiveName);
            // Only the archive folder is created on disk; the am- and ix- data directories are
            // only written into macros.
            if (!Directory.Exists(ixArchiveDir))
            {
                Directory.CreateDirectory(ixArchiveDir);
            }

            texts.Add("$ix_data_dir", ixDataDir);
            texts.Add("$am_data_dir", amDataDir);
            texts.Add("#dm_path1_name", "Basis");
            texts.Add("$dm_path1", ixArchiveDir);
            texts.Add("#ft_file_max_size_mb", "20");

            // load main sql script parts
            string[] filesDM = new string[4] { "elodb7uni.txt", "elodm_mssql.txt", "eloft_mssql.txt", "pelririo_mssql.txt" };
            // Any DatabaseType other than DB2 or ORACLE (compared case-insensitively) keeps these
            // defaults: the mssqlserver folder, GO between statements and Encoding.Unicode
            // (UTF-16) output.
            string[] filesAM = new string[1] { "eloam_mssql.txt" };

            string sqlDir = Path.Combine(ServerSetupPath, "configdata", "configuration", "mssqlserver");
            string sqlSeparator = "GO";
            Encoding enc = Encoding.Unicode;

            if (String.Compare(DatabaseType, "DB2", true) == 0)
            {
                sqlDir = Path.Combine(ServerSetupPath, "configdata", "configuration", "ibmdb2");
                filesDM = new string[4] { "elodb2uni.txt", "elodm_db2.txt", "eloft_db2.txt", "pelririo_db2.txt" };
                filesAM = new string[1] { "eloam_db2.txt" };
                // DB2 and ORACLE write an empty separator line after each statement and use
                // Encoding.Default instead of UTF-16.
                sqlSeparator = "";
                enc = Encoding.Default;
            }
            else if (String.Compare(DatabaseType, "ORACLE", true) == 0)
            {
                sqlDir = Path.Combine(ServerSetupPath, "configdata", "configuration", "oracle");
                filesDM = new string[4] { "elodb8uni.txt", "elodm_oracle.txt", "eloft_oracle.txt", "pelririo_oracle.txt" };
                filesAM = new string[1] { "eloam_oracle.txt" };
                sqlSeparator = "";
                enc = Encoding.Default;
            }

            // The two arrays are paired by index: 0 is the AM script built from filesAM, and 1 is
            // the archive script built from filesDM; the tail sections below key on ndx.
            string[] outFiles = new string[2] { AccessManagerName + ".sql", ArchiveName + ".sql" };
            string[][] inFiles = new string[2][] { filesAM, filesDM };

            // create SQL scripts
            for (int ndx = 0; ndx < outFiles.Length; ndx++)
            {
                // The output file is overwritten, not appended to.
                using (StreamWriter wr = new StreamWriter(Path.Combine(OutputDir, outFiles[ndx]), false, enc))
                {
                    // Templates are split wherever '!' is followed by a CR or LF, and both
                    // characters are consumed; e.g. "a;!\r\nb" splits into "a;" and "\nb", and the
                    // Trim below removes the leftover "\n".
                    Regex conditionReg = new Regex(@"![\r\n]", RegexOptions.Multiline);

                    foreach (string file in inFiles[ndx])
                    {
                        string fileName = Path.Combine(sqlDir, file);

                        
                        string sqlScript = File.ReadAllText(fileName);
                        string[] parts = conditionReg.Split(sqlScript);

                        foreach (string part in parts)
                        {
                            string script = part.Trim();

                            // convert line comments
                            string[] lines = script.Split(new char[] { '\n' });
                            for (int i = 0; i < lines.Length; i++)
                            {
                                // Only lines whose trimmed start is // are changed, and every //
                                // on such a line becomes --, not just the leading one.
                                if (lines[i].Trim().StartsWith("//"))
                                {
                                    lines[i] = lines[i].Replace("//", "--");
                                }
                            }
                            script = String.Join("\n", lines);

                            // remove condition tags
                            if (script.StartsWith("<condition>")) script = script.Substring(11);
                            // A tag is stripped only at the very start or end of the trimmed part,
                            // 11 and 12 being the lengths of <condition> and </condition>; tags
                            // anywhere else stay in the script.
                            if (script.EndsWith("</condition>")) script = script.Substring(0, script.Length - 12);

                            // replace macros
                            foreach (string txtKey in texts.Keys)
                            {
                                // Each dictionary key is substituted in turn as {key}; macros with
                                // no matching key stay in the output as written.
                                script = script.Replace("{" + txtKey + "}", texts[txtKey]);
                            }

                            // A non-empty part gets a closing semicolon if it lacks one; an empty
                            // part, e.g. after a trailing '!', is still written as an empty line
                            // plus the separator.
                            if (!String.IsNullOrEmpty(script) && !script.EndsWith(";")) script += ";";

                            wr.WriteLine(script);
                            wr.WriteLine(sqlSeparator);
                        }


                    }


                    // insert additonal qualification for extra options
                    if (ndx == 0)
                    {
                        // The AM script ends with amoptions rows 3000 to 3003 holding ArchiveName,
                        // DocumentManagerHostName, DocumentManagerPort and /ix-<ArchiveName>/ix,
                        // each followed by the separator.
                        wr.WriteLine(String.Format("insert into amoptions (optid, optval) values (3000,'{0}');", quoteLiteral(ArchiveName)));
                        wr.WriteLine(sqlSeparator);
                        wr.WriteLine(String.Format("insert into amoptions (optid, optval) values (3001,'{0}');", quoteLiteral(DocumentManagerHostName)));
                        wr.WriteLine(sqlSeparator);
                        wr.WriteLine(String.Format("insert into amoptions (optid, optval) values (3002,'{0}');", DocumentManagerPort));
                        wr.WriteLine(sqlSeparator);
                        // relative path on http server
                        wr.WriteLine(String.Format("insert into amoptions (optid, optval) values (3003,'{0}');", quoteLiteral("/ix-" + ArchiveName + "/ix")));
                        wr.WriteLine(sqlSeparator);
                    }
                    else if (ndx == 1)
                    {
                        string foundTypesOutputFile = Path.Combine(ServerSetupPath, "configdata", "configuration", "fulltext-default.xml");

                        XmlDocument doc = new XmlDocument();
                        doc.Load(foundTypesOutputFile);

                        string basePathFtData = Path.Combine(DataPath, "ft-" + ArchiveName);
                        string docPath = Path.Combine(basePathFtData, "txt");

                        // Options 1200 and 1300 both point at <DataPath>\ft-<ArchiveName>\txt;
                        // 1300 prefixes that path with "txt?".
                        wr.WriteLine(String.Format("insert into eloftopt (optid, optval) values (1200,'{0}');", quoteLiteral(docPath)));
                        wr.WriteLine(sqlSeparator);
                        wr.WriteLine(String.Format("insert into eloftopt (optid, optval) values (1300,'txt?{0}');", quoteLiteral(docPath)));
                        wr.WriteLine(sqlSeparator);

                        // Every ext element adds one row with consecutive ids from 1301; a
                        // duplicate key attribute makes dict.Add throw.
                        int optId = 1301;
                        Dictionary<string, string> dict = new Dictionary<string, string>();

                        //<ext key="_2007" dirname="office2007" file="filters-2007.xml" />
                        foreach (XmlNode extNode in doc.SelectNodes("//ext"))
                        {
                            if (extNode is XmlElement)
                            {
                                XmlElement ele = (XmlElement)extNode;
                                string key = ele.GetAttribute("key");
                                string dirName = ele.GetAttribute("dirname");

                                dict.Add(key, dirName);
                            }
                        }

                        string[] sortedKeys = new String[dict.Count];
                        dict.Keys.CopyTo(sortedKeys, 0);
                        // Sorting the keys with the default string comparison makes the ids depend
                        // only on the set of keys, not on element order; e.g. keys b and a give
                        // a=1301 and b=1302.
                        Array.Sort(sortedKeys);

                        foreach (string key in sortedKeys)
                        {
                            string dirName = dict[key];
                            // For the sample ext element, key _2007 with dirname office2007
                            // becomes '_2007?<DataPath>\ft-<ArchiveName>\office2007'.
                            string path = Path.Combine(basePathFtData, dirName);
                            // optval="key?path"
                            wr.WriteLine(String.Format("insert into eloftopt (optid, optval) values ({0},'{1}?{2}');", optId, quoteLiteral(key), quoteLiteral(path)));
                            wr.WriteLine(sqlSeparator);
                            optId++;
                        }

                        // The search index folder lies under ArchivePath, not DataPath, and it is
                        // created after its row is written; the thesaurus path is only written to
                        // the script.
                        string searchIndexPath = Path.Combine(ArchivePath, "is-" + ArchiveName);

                        wr.WriteLine(String.Format("insert into profileopts (userid, optkey, optvalue) values (2147483647,'Elo.Search.indexdir', '{0}');", quoteLiteral(searchIndexPath)));
                        wr.WriteLine(sqlSeparator);
                        wr.WriteLine(String.Format("insert into profileopts (userid, optkey, optvalue) values (2147483647,'Elo.Search.thesaurusdir', '{0}');", quoteLiteral(Path.Combine(DataPath, "is", "thesaurus"))));
                        wr.WriteLine(sqlSeparator);

                        if (!Directory.Exists(searchIndexPath))
                        {
                            Directory.CreateDirectory(searchIndexPath);
                        }
                    }
                }

            }
        }
    }
}
