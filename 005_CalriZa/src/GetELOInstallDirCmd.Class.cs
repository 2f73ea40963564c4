/*
 * Finds installation folders by inspecting the binary paths of the Windows services that
 * GetServices returns for a name prefix. Each path is cut before its first "\servers\" segment,
 * and that head becomes the install directory. Services that share a directory are gathered on one
 * ELOInstallInfo. Results are kept in a dictionary keyed by directory and are written only after
 * every service has been examined.
 */
using Belveza.Management.Services;
using Belveza.Management.Windows.SystemNativeWrappers.Security;
using Belveza.Utils;
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOInstallDir")]
    [OutputType(typeof(CalriZa.Schema.ELOInstallInfo))]
    public class GetELOInstallDirCmd : PSCmdlet
    {
        // Methods
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            ServiceInstaller[] array = ServiceInstaller.GetServices("ELO-");
            // Keys compare without regard to case, so "C:\Arch" and "c:\arch" land on one entry.
            Dictionary<string, CalriZa.Schema.ELOInstallInfo> result = new Dictionary<string, CalriZa.Schema.ELOInstallInfo>(StringComparer.CurrentCultureIgnoreCase);
            if (array.Length > 0)
            {
                this.WriteVerbose("Found " + array.Length.ToString() + " services");
                string value = "\\servers\\";
                foreach (ServiceInstaller i in array)
                {
                    try
                    {
                        // If this call or a later step throws, the outer catch turns the error
                        // into a warning for this service and the loop goes on with the next one.
                        string serviceBinaryPath = i.GetServiceBinaryPath(true);
                        if (!string.IsNullOrEmpty(serviceBinaryPath))
                        {
                            this.WriteVerbose("Found binary path " + i.ServiceName + ": " + serviceBinaryPath);
                            // The search ignores case. For "D:\Arch\servers\ix\svc.exe" the match
                            // starts at index 7, so the Substring below gives "D:\Arch".
                            int num2 = serviceBinaryPath.IndexOf(value, StringComparison.CurrentCultureIgnoreCase);
                            if (num2 != -1)
                            {
                                try
                                {
                                    string installDir = serviceBinaryPath.Substring(0, num2);
                                    this.WriteVerbose("Found install dir: " + installDir);
                                    // The first service found for a directory creates its entry,
                                    // and later services with the same directory only add their
                                    // names to it.
                                    CalriZa.Schema.ELOInstallInfo installInfo = result.ContainsKey(installDir) ? result[installDir] : null;
                                    if (installInfo == null)
                                    {
                                        installInfo = new CalriZa.Schema.ELOInstallInfo {
                                            InstallDir = installDir
                                        };
                                        result.Add(installDir, installInfo);
                                    }
                                    installInfo.ServiceNames.Add(i.ServiceName);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                this.WriteVerbose("Cannot find servers part in service path. Ignoring");
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        this.WriteWarning("Error getting binary path for service " + i.ServiceName + ": " + exception.ToString());
                    }
                }
            }
            // Output order follows dictionary enumeration, and exactly one object is written per
            // distinct directory.
            foreach (KeyValuePair<string, CalriZa.Schema.ELOInstallInfo> pair in result)
            {
                this.WriteObject(pair.Value);
            }
        }
    }
}
