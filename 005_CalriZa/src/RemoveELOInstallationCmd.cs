/*
 * Removes the parts of an installation described by an install-info object. Each switch selects
 * one part, and All selects every part. While the switches are checked, directory paths are only
 * collected. Processes under the servers directory are killed, services are stopped and
 * uninstalled, and their registry settings are removed before any directory is deleted. A failed
 * directory deletion becomes a warning, so one locked directory doesn't stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management.Automation;
using CalriZa.Schema;
using Belveza.Management.Services;
using Belveza.Management.Tomcat;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Remove, "ELOInstallation")]
    public class RemoveELOInstallationCmd : PSCmdlet
    {
        [Parameter(Mandatory = false)]
        public SwitchParameter All { get; set; } = false;

        [Parameter(Mandatory = false)]
        public SwitchParameter Config { get; set; } = false;

        [Parameter(Mandatory = false)]
        public SwitchParameter Data { get; set; } = false;

        [Parameter(Mandatory = false)]
        public SwitchParameter Servers { get; set; } = false;

        [Parameter(Mandatory = false)]
        public SwitchParameter Services { get; set; } = false;

        [Parameter(Mandatory = false)]
        public SwitchParameter Registry { get; set; } = false;

        [Parameter(Mandatory = true)]
        public ELOInstallInfo Info { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // All is read once and ORed into every section test below, so it adds every part on
            // top of whatever other switches are given.
            bool doAll = All.ToBool();

            // Directories are only queued here and deleted at the end, after processes, services
            // and registry settings have been handled. Null or empty paths are never queued.
            List<string> deleteDirs = new List<string>();
            if (doAll || Config.ToBool())
            {
                if (!string.IsNullOrEmpty(Info.ConfigDir))
                    deleteDirs.Add(Info.ConfigDir);
            }

            if (doAll || Data.ToBool())
            {
                if (!string.IsNullOrEmpty(Info.DataDir))
                    deleteDirs.Add(Info.DataDir);
            }

            if (doAll || Servers.ToBool())
            {
                if (!string.IsNullOrEmpty(Info.ServicesDir))
                {
                    deleteDirs.Add(Info.ServicesDir);

                    // A missing servers directory yields no subdirectories, so no process is
                    // killed, but the path stays queued and is checked again before deletion.
                    var direcs = Directory.Exists(Info.ServicesDir) ? Directory.GetDirectories(Info.ServicesDir) : new string[0];
                    foreach (var direc in direcs)
                    {
                        string binDir = Path.Combine(direc, "bin");

                        if (Directory.Exists(binDir))
                        {
                            // Each subdirectory's bin folder is searched for executables ending in
                            // w. A file svcw.exe gives the process name svcw, and every running
                            // process with that name is killed.
                            var files = Directory.GetFiles(binDir, "*w.exe");
                            foreach (var file in files)
                            {
                                string processName = Path.GetFileNameWithoutExtension(file);
                                foreach (var proc in Process.GetProcessesByName(processName))
                                {
                                    proc.Kill();
                                }
                            }
                        }
                    }
                }
            }

            if (doAll || Services.ToBool())
            {
                foreach (var serviceName in Info.ServiceNames)
                {
                    var svcInstaller = new ServiceInstaller(serviceName);

                    svcInstaller.StopService(true, 30);

                    // A failed uninstall is only reported, and the loop goes on with the next
                    // service name.
                    if (!svcInstaller.UnInstall())
                    {
                        this.WriteWarning("Cannot uninstall service " + serviceName);
                    }
                }
            }

            if (doAll || Registry.ToBool())
            {
                foreach (var serviceName in Info.ServiceNames)
                {
                    if (TomcatOptions.DeleteFromRegistry(serviceName, false))
                        this.WriteVerbose("Deleting tomcat registry settings for service " + serviceName);
                }
            }

            foreach (var deleteDir in deleteDirs)
            {
                // The existence check also covers duplicates: if ConfigDir and DataDir are the
                // same path, the second pass finds it already gone and skips it.
                if (Directory.Exists(deleteDir))
                {
                    // Only the last path segment goes into the warning, so a path ending in \data
                    // is reported as data.
                    string dirOnly = Path.GetFileName(deleteDir);

                    try
                    {
                        Directory.Delete(deleteDir, true);
                    }
                    catch (Exception ex)
                    {
                        this.WriteWarning("Error deleting dir " + dirOnly + " --> " + ex.Message);
                    }
                }
            }
        }
    }
}
