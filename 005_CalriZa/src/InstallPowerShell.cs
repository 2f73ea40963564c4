/*
 * Downloads a PowerShell zip archive to a temporary file, extracts it into InstallPath, and can
 * run the bundled remoting setup script with the new pwsh.exe. An existing InstallPath stops the
 * install with a warning unless Force is set; with Force the folder is deleted and recreated.
 * Download and extraction failures become non-terminating errors. The temporary file is removed on
 * every path through the method.
 */
using System;
using System.Management.Automation;
using System.Net;
using System.IO;
using SharpCompress.Archives;
using System.Diagnostics;

namespace CalriZa
{
    /// <summary>
    /// Downloads and installs PowerShell 6 into a local directory
    /// </summary>
    [Cmdlet("Install", "PowerShell")]
    public class InstallPowerShell : PSCmdlet
    {
        /// <summary>
        /// Default download source, used unless DownloadURL is given.
        /// </summary>
        String m_downloadURL = "https://github.com/PowerShell/PowerShell/releases/download/v6.2.2/PowerShell-6.2.2-win-x64.zip";
        /// <summary>
        /// Default target folder, used unless InstallPath is given.
        /// </summary>
        String m_installPath = "c:\\PS6";
        SwitchParameter m_force = new SwitchParameter(false);
        SwitchParameter m_installRemoting = new SwitchParameter(false);

        [Parameter(Mandatory = false, HelpMessage = "Download URL for powershell 6")]
        public String DownloadURL
        {
            get { return m_downloadURL; }
            set { m_downloadURL = value; }
        }

        [Parameter(Mandatory = false, HelpMessage = "Installation path for powershell 6")]
        public String InstallPath
        {
            get { return m_installPath; }
            set { m_installPath = value; }
        }

        [Parameter(Mandatory = false, HelpMessage = "Force purge of complete directory if it already exists")]
        public SwitchParameter Force
        {
            get { return m_force; }
            set { m_force = value; }
        }

        [Parameter(Mandatory = false, HelpMessage = "Install remoting")]
        public SwitchParameter InstallRemoting
        {
            get { return m_installRemoting; }
            set { m_installRemoting = value; }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // GetTempFileName creates an empty file, which DownloadFile then overwrites and the
            // finally block removes.
            String destFile = Path.GetTempFileName();

            try
            {
                using (WebClient client = new WebClient())
                {
                    // The archive is downloaded before InstallPath is checked.
                    client.DownloadFile(DownloadURL, destFile);
                    if (!Directory.Exists(InstallPath))
                        Directory.CreateDirectory(InstallPath);
                    else
                    {
                        if (!Force.ToBool())
                        {
                            WriteWarning("PS6 InstallDir already exists");
                            // Returning here still runs the finally block, so the downloaded file
                            // is deleted.
                            return; // break operation
                        }
                        else
                        {
                            try
                            {
                                // A failed delete is ignored. CreateDirectory then uses whatever
                                // remains, and extraction overwrites existing files.
                                Directory.Delete(InstallPath, true);
                            }
                            catch (Exception)
                            {
                            }
                            Directory.CreateDirectory(InstallPath); // purged: extract into a fresh folder
                        }
                    }

                    try
                    {
                        using (var archive = ArchiveFactory.Open(destFile))
                        {
                            foreach (var entry in archive.Entries)
                            {
                                // Directory entries are skipped because ExtractFullPath creates
                                // each file's folders as the file is written.
                                if (!entry.IsDirectory)
                                {
                                    entry.WriteToDirectory(InstallPath, new SharpCompress.Common.ExtractionOptions { ExtractFullPath = true, Overwrite = true }); // keep the zip's folders (Modules\...)
                                }
                            }
                        }
                        // Install powershell remoting
                        if (InstallRemoting.ToBool())
                        {
                            // Remoting setup runs only if pwsh.exe was extracted. The script path
                            // has its backslashes turned into forward slashes.
                            String installer = Path.Combine(InstallPath, "pwsh.exe");
                            String psRemotingScriptFile = Path.Combine(InstallPath, "Install-PowerShellRemoting.ps1").Replace("\\", "/");
                            if (File.Exists(installer))
                            {
                                // With InstallPath c:\PS6 the arguments are "-Command
                                // c:/PS6/Install-PowerShellRemoting.ps1 -PowerShellHome c:\PS6
                                // -Force". The cmdlet blocks until the process exits and reports
                                // the exit code only in verbose output; a non-zero code raises no
                                // error.
                                ProcessStartInfo psi = new ProcessStartInfo(installer, "-Command " + psRemotingScriptFile + " -PowerShellHome " + InstallPath + " -Force");
                                using (Process proc = System.Diagnostics.Process.Start(psi))
                                {
                                    proc.WaitForExit();
                                    WriteVerbose("Enable remoting exited with code: " + proc.ExitCode.ToString());
                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // Extraction and remoting failures are reported without rethrowing, so the
                        // cmdlet completes normally.
                        WriteError(new ErrorRecord(e, "Error while extracting file", ErrorCategory.InvalidOperation, null));
                    }
                }
            }
            catch (Exception e)
            {
                WriteError(new ErrorRecord(e, "Error while downloading powershell file from URL", ErrorCategory.NotSpecified, null));
            }
            finally
            {
                if (File.Exists(destFile)) File.Delete(destFile);
            }
        }


    }
}
