/*
 * Builds a silent SQL Server setup command line from the cmdlet parameters and then either shows
 * it or runs setup.exe. The run first strips quotes from the inputs and derives the service
 * account names. It then fills the optional values (data directory, media directory, features)
 * before reading the setup version, because that version chooses the default feature list and the
 * Integration Services account. With WriteCommandLine nothing is installed, and the arguments are
 * only written to the verbose stream.
 */
using System;
using System.IO;
using System.Management.Automation;


namespace CalriZa
{
    [Cmdlet("Install", "SQLServer")]
    public class InstallSQLServerCmd : PSCmdlet
    {
        #region Parameters

        [Parameter(Mandatory = false, HelpMessage = "Instance name of the database server")]
        public string InstanceName { get; set; } = "MSSQLSERVER";

        [Parameter(Mandatory = false, HelpMessage = "Default collation for the database server")]
        public string Collation { get; set; } = "Latin1_General_CI_AS";

        [Parameter(Mandatory = false, HelpMessage = "Enable mixed mode authentication")]
        public SwitchParameter MixedAuthentication { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Data directory where to put the databases")]
        public string DataDir { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Data drive where to put the databases")]
        public string DataDrive { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Media directory")]
        public string MediaDir { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Write command line to output")]
        public SwitchParameter WriteCommandLine { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Features to install")]
        public string Features { get; set; }

        #endregion

        /// <summary>
        /// Removes double quotes so a value cannot break out of its setup argument
        /// </summary>
        private static string StripQuotes(string value)
        {
            return value == null ? null : value.Replace("\"", string.Empty);
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Each value is later wrapped in double quotes inside one argument, so an embedded
            // quote would end that argument early. Features also loses its spaces because
            // /FEATURES is appended without quotes, and a space would split it into separate
            // arguments.
            InstanceName = StripQuotes(InstanceName);
            Collation = StripQuotes(Collation);
            DataDir = StripQuotes(DataDir);
            Features = StripQuotes(Features)?.Replace(" ", string.Empty);

            // One password is shared by every service account and the sa login, and it is masked
            // when the arguments are echoed before a real run.
            var pass = "<SQL_SERVICE_PASSWORD>" + DateTime.Now.ToString("yyyy");

            // The caller's domain and user name, taken from the process environment, become the
            // sysadmin account passed to setup.
            string opuser = System.Environment.GetEnvironmentVariable("USERDOMAIN") + "\\" + System.Environment.GetEnvironmentVariable("USERNAME");
            bool VerboseOnly = WriteCommandLine.IsPresent && WriteCommandLine.ToBool();

            // The .NET Framework feature is installed only on a real run, before setup starts.
            if(!VerboseOnly)
                this.InvokeCommand.InvokeScript("Install-WindowsFeature Net-Framework-Core");

            var sqlArgs = new System.Collections.ArrayList();
            var sqlSvcName = "SQLSERVERAGENT";
            var agentSvcName = "MSSQLSERVER";

            // The comparison is case-sensitive, so only the exact text MSSQLSERVER keeps the
            // default names. For a named instance such as SQL01, agentSvcName becomes MSSQL$SQL01
            // and sqlSvcName becomes SQLAgent$SQL01. Note that agentSvcName feeds /SQLSVCACCOUNT
            // and sqlSvcName feeds /AGTSVCACCOUNT.
            if (!InstanceName.Equals("MSSQLSERVER"))
            {
                agentSvcName = "MSSQL$" + this.InstanceName;
                sqlSvcName = "SQLAgent$" + this.InstanceName;
            }

            sqlArgs.Add("/q");
            sqlArgs.Add(@"/ACTION=""Install""");
            sqlArgs.Add(@"/INSTANCENAME=""" + this.InstanceName + @"""");
            sqlArgs.Add(@"/INSTANCEID=""" + this.InstanceName + @"""");
            sqlArgs.Add(@"/SQLCOLLATION=""" + this.Collation + @"""");
            sqlArgs.Add(@"/TCPENABLED=""1""");
            sqlArgs.Add(@"/IACCEPTSQLSERVERLICENSETERMS");
            sqlArgs.Add(@"/ADDCURRENTUSERASSQLADMIN=""False""");
            sqlArgs.Add(@"/SQLSVCACCOUNT=""NT Service\" + agentSvcName + @"""");
            sqlArgs.Add(@"/AGTSVCACCOUNT=""NT Service\" + sqlSvcName + @"""");
            sqlArgs.Add(@"/SQLSVCPASSWORD=""" + pass + @"""");
            sqlArgs.Add(@"/AGTSVCPASSWORD=""" + pass + @"""");
            sqlArgs.Add(@"/ISSVCPASSWORD=""" + pass + @"""");
            sqlArgs.Add(@"/SQLSYSADMINACCOUNTS=""" + opuser + @"""");

            if (this.MixedAuthentication.IsPresent && this.MixedAuthentication.ToBool())
            {
                sqlArgs.Add("/SECURITYMODE=\"SQL\"");
                sqlArgs.Add(@"/SAPWD=""" + pass + @"""");
            }

            // DataDrive is only a fallback: with DataDrive E:\ and no DataDir, the data directory
            // becomes E:\Program Files\Microsoft SQL Server.
            if (!string.IsNullOrEmpty(this.DataDrive) && string.IsNullOrEmpty(this.DataDir))
            {
                this.DataDir = Path.Combine(DataDrive, "Program Files\\Microsoft SQL Server");
            }

            if (!string.IsNullOrEmpty(this.DataDir))
            {
                sqlArgs.Add(@"/INSTALLSQLDATADIR=""" + this.DataDir + @"""");
            }

            // Without MediaDir, the drives are scanned in the order GetDrives returns them, and
            // the first root that holds setup.exe is used.
            if (string.IsNullOrEmpty(MediaDir))
            {
                foreach (System.IO.DriveInfo d in System.IO.DriveInfo.GetDrives())
                {
                    string setupPath = Path.Combine(d.RootDirectory.FullName, "setup.exe");
                    if (System.IO.File.Exists(setupPath))
                    {
                        this.MediaDir = d.RootDirectory.FullName;
                        break;
                    }
                }
            }

            // When no media is found, the cmdlet only warns and ends without installing; a given
            // MediaDir that lacks setup.exe throws instead.
            if (string.IsNullOrEmpty(MediaDir))
            {
                WriteWarning("No media dir has been specified");
            }
            else
            {
                var setupFile = Path.Combine(this.MediaDir, "setup.exe");
                if (!File.Exists(setupFile))
                {
                    throw new System.Exception("Setup file " + setupFile + " not found");
                }
                else
                {
                    string params_;
                    var fver = System.Diagnostics.FileVersionInfo.GetVersionInfo(setupFile);
                    WriteVerbose("Setup-version: " + fver.ProductVersion.ToString());
                    WriteVerbose("File-version: " + fver.FileVersion.ToString());
                    // The major number of the product version picks the release; for example,
                    // ProductVersion 15.0.2000.5 sets only SQL2019.
                    bool SQL2022 =  fver.ProductVersion.StartsWith("16.") ;
                    bool SQL2019 =  fver.ProductVersion.StartsWith("15.") ;
                    bool SQL2017 =  fver.ProductVersion.StartsWith("14.") ;
                    bool SQL2016 = fver.ProductVersion.StartsWith("13.");
                    bool SQL2014 =  fver.ProductVersion.StartsWith("12.");
                    WriteVerbose("SQL-2022: "+SQL2022.ToString());
                    WriteVerbose("SQL-2019: "+SQL2019.ToString());
                    WriteVerbose("SQL-2017: "+SQL2017.ToString());
                    WriteVerbose("SQL-2016: "+SQL2016.ToString());
                    WriteVerbose("SQL-2014: "+SQL2014.ToString());

                    // An empty Features list gets a default: setups of major version 14, 15 and 16
                    // install only the engine and Integration Services, while older ones also add
                    // the connectivity and management tools.
                    if (string.IsNullOrEmpty(Features))
                    {
                        if(SQL2017 || SQL2019 || SQL2022)
                            Features = "SQLEngine,IS";
                        else
                            Features = "SQLENGINE,CONN,IS,SSMS,ADV_SSMS";
                    }
                    // Integration Services from major version 13 on runs as Network Service; other
                    // versions get the MsDtsServer120 service account.
                    if (SQL2016 || SQL2017 || SQL2019 || SQL2022)
                        sqlArgs.Add(@"/ISSVCACCOUNT=""NT AUTHORITY\Network Service""");
                    else
                        sqlArgs.Add(@"/ISSVCACCOUNT=""NT Service\MsDtsServer120""");

                    sqlArgs.Add("/FEATURES=" + Features);

                    // Arguments are joined with single spaces in the order they were added, so
                    // /FEATURES always comes last.
                    params_ = string.Join(" ", sqlArgs.ToArray());

                    // This mirrors VerboseOnly: setup is neither started nor checked, and the
                    // command line is written only as verbose output.
                    if (this.WriteCommandLine.IsPresent && this.WriteCommandLine.ToBool())
                    {
                        WriteVerbose("Executing setup " + setupFile + " ...");
                        WriteVerbose("Command line args: " + params_ + " ...");
                    }
                    else
                    {
                        if (System.IO.File.Exists(setupFile))
                        {
                            WriteVerbose("Executing setup " + setupFile + " ...");
                            WriteVerbose("Arguments: " + params_.Replace(pass, "********"));

                            var startInfo = new System.Diagnostics.ProcessStartInfo();
                            startInfo.UseShellExecute = false;
                            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                            startInfo.CreateNoWindow = true;
                            startInfo.Arguments = params_;
                            startInfo.FileName = setupFile;

                            // The cmdlet blocks until setup exits, and any nonzero exit code
                            // becomes a terminating exception that carries the code.
                            using (var process = System.Diagnostics.Process.Start(startInfo))
                            {
                                process.WaitForExit();
                                int exitCode = process.ExitCode;
                                if (exitCode != 0)
                                    throw new Exception("Unexpected setup exit code: " + exitCode);
                                else
                                    WriteVerbose("Setup exit code " + exitCode);
                            }
                        }
                    }
                }
            }
        }
    }
}
