/*
 * Opens a SqlConnection and writes it, already open, to the pipeline. Parameter sets choose where
 * the connection data comes from: an explicit connection string, a server name, or an ELO
 * config.xml. From config.xml, the entries fill in user, password, database and a JDBC URL. Values
 * given as parameters take precedence over values from the file. A password that looks encrypted
 * is decrypted by ELOPasswordGeneratorStub, which receives JvmPath, before the connection string
 * is assembled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Xml;
using JalteTia.IndexServer;
using CalriZa.Jvm;

namespace CalriZa
{
    //OutputType should be IDbConnection, but is not available in older PowerShell versions
    [Cmdlet(VerbsCommon.Open, "ELODBConnection")]
    [OutputType(typeof(SqlConnection))]
    public class OpenELODBConnectionCmd : PSCmdlet
    {
        #region arguments
        [Parameter(Mandatory = false, HelpMessage = "Configuration file or directory from ELO", ParameterSetName = "ConfigFile")]
        public string Config { get; set; } = null;

        [Parameter(Mandatory = true, HelpMessage = "Server name to connect with", ParameterSetName = "ServerName")]
        public string ServerName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "User name to connect with")]
        public string UserName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Password name to connect with")]
        public string Password { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Database name to connect with")]
        public string Database { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Connection string to the database", ParameterSetName = "ConnectionString")]
        public string ConnectionString { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "JVM path")]
        public string JvmPath { get; set; } = null;
        #endregion

        /// <summary>
        /// Parses the string and replaces any non-empty password with "****". If the string cannot
        /// be parsed, "(not shown)" is returned instead of the raw text, so a password is never
        /// written to verbose output.
        /// </summary>
        private static string MaskPassword(string connectionString)
        {
            try
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
                if (!String.IsNullOrEmpty(builder.Password))
                    builder.Password = "****";
                return builder.ConnectionString;
            }
            catch (Exception)
            {
                return "(not shown)";
            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            IDbConnection ret = null;

            String jdbcUrl = null;

            if (!String.IsNullOrEmpty(Config))
            {
                // A directory must contain at most one subdirectory matching "ix-*.*" and,
                // anywhere below it, at most one config.xml. More than one match makes
                // SingleOrDefault throw. No config.xml makes Config null, so no file is loaded.
                if (Directory.Exists(Config))
                {
                    string archiveDir = Directory.GetDirectories(Config, "ix-*.*").SingleOrDefault();

                    if (!String.IsNullOrEmpty(archiveDir))
                        Config = Directory.GetFiles(archiveDir, "config.xml", SearchOption.AllDirectories).SingleOrDefault();
                }
            }

            if (!String.IsNullOrEmpty(Config))
            {
                if (File.Exists(Config))
                {
                    WriteVerbose("Loading config file " + Config);
                    using (StreamReader sr = new StreamReader(Config))
                    using (XmlTextReader xr = new XmlTextReader(sr))
                    {
                        // With both resolvers set to null, no external DTDs or entities are
                        // fetched while parsing.
                        xr.XmlResolver = null;
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;

                        doc.Load(xr);
                        WriteVerbose("Finished loading config file");

                        // The file must have a root "properties" element with "entry" children
                        // that carry a "key" attribute. Otherwise propertiesRoot is null and the
                        // loop throws.
                        XmlElement propertiesRoot = doc.SelectSingleNode("properties") as XmlElement;

                        foreach (var entryNode in propertiesRoot.SelectNodes("entry"))
                        {
                            XmlElement entry = entryNode as XmlElement;
                            string key = entry.GetAttribute("key");

                            // Keys are compared case-insensitively; entries with other keys are
                            // ignored.
                            if (String.Compare(key, "dbuser", true) == 0)
                            {
                                if (String.IsNullOrEmpty(this.UserName))
                                {
                                    this.UserName = entry.InnerText;
                                }
                            }
                            else if (String.Compare(key, "jdbcurl", true) == 0)
                            {
                                jdbcUrl = entry.InnerText;
                            }
                            else if (String.Compare(key, "database", true) == 0)
                            {
                                if (String.IsNullOrEmpty(this.Database))
                                {
                                    this.Database = entry.InnerText;
                                }
                            }
                            else if (String.Compare(key, "dbpwd", true) == 0)
                            {
                                if (String.IsNullOrEmpty(this.Password))
                                {
                                    this.Password = entry.InnerText;

                                    // A value with three or more dash-separated parts is treated
                                    // as encrypted. For example, "a-b-c" is decrypted, while
                                    // "secret" is used as it is.
                                    string[] parts = this.Password.Split('-');

                                    if (parts.Length >= 3) 
                                    {
                                        try
                                        {
                                            var stub = new ELOPasswordGeneratorStub();
                                            this.Password = stub.DecryptPassword(this.Password, null, JvmPath);
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteWarning("Error decoding the password: " + ex.Message);
                                            WriteWarning(ELOPasswordGeneratorStub.LastCommandLine);
                                            // If decryption fails, both warnings are written and
                                            // the cmdlet returns without creating or writing any
                                            // connection.
                                            return;
                                        }
                                    }
                                }
                                
                            }

                            WriteVerbose("Finished loading config file " + Config);
                        }
                    }
                }
            }

            string connectionString = null;

            // Order of precedence: an explicit connection string first, then a server name, then
            // the JDBC URL from the config file.
            if (!String.IsNullOrEmpty(this.ConnectionString))
                connectionString = this.ConnectionString;
            else if (!String.IsNullOrEmpty(this.ServerName))
                connectionString = "Data Source=" + this.ServerName + ";";
            else
            {
                if (String.IsNullOrEmpty(jdbcUrl))
                    throw new ArgumentException("No server name, connection string or jdbc url in the configuration given");
                Regex regex = new Regex(@"jdbc\:(sqlserver|oracle)\:(thin\:@|\/\/)(?<HostAndPort>(.+))");
                Match m = regex.Match(jdbcUrl);

                string[] hostAndPort = (m.Success ? m.Groups["HostAndPort"].Value : String.Empty).Split(':');
                if (hostAndPort != null)
                {
                    string ss = String.Join(",", hostAndPort);
                    connectionString = "Data Source=" + ss;
                }

            }

            // A user name switches to SQL authentication, with the password taken from the
            // parameter or from the config file.
            if (!String.IsNullOrEmpty(this.UserName))
                connectionString = connectionString + ";User Id=" + this.UserName + ";Password=" + this.Password + ";";
            else
            {
                // Integrated Security is added only for the ServerName set. A given connection
                // string and config-derived settings are left as they are.
                if (this.ParameterSetName == "ServerName")
                    connectionString += ";Integrated Security=SSPI;";
            }

            if (!String.IsNullOrEmpty(this.Database))
            {
                // With the ConnectionString set, the catalog must already be part of that string.
                if (this.ParameterSetName == "ServerName" || this.ParameterSetName == "ConfigFile")
                    connectionString = connectionString + ";Initial Catalog=" + this.Database;
            }

            WriteVerbose("Connection-String: " + MaskPassword(connectionString));

            ret = new SqlConnection();
            ret.ConnectionString = connectionString;
            WriteVerbose("SQL-ConnectionString: " + MaskPassword(connectionString));

            // Open throws if the server cannot be reached or the login fails, and then nothing is
            // written.
            if (ret != null)
                ret.Open();
            else
                throw new Exception("Invalid connection type provided");

            // The caller owns the open connection and must close it.
            WriteObject(ret);
        }
    }
}
