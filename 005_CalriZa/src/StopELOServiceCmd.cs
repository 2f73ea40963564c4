/*
 * Stops one or more Windows services by name and can wait for, and if needed kill, their
 * processes. The names come from the base class, and each is matched ignoring case against all
 * installed services. Only services that are running or already stopping get a stop request. With
 * Wait, the process id is polled through WMI until it disappears or the timeout passes, and Kill
 * then ends a process that is still there. The constructor supplies confirmation and verbose texts
 * to the base class.
 */
using System;
using System.Diagnostics;
using System.Management.Automation;
using System.ServiceProcess;
using System.Linq;
using System.Threading;


namespace CalriZa
{
	/// <summary>
	/// Stops ELO services by name
	/// </summary>
	[Cmdlet(VerbsLifecycle.Stop,"ELOService",SupportsShouldProcess=true,ConfirmImpact=ConfirmImpact.High)]
	public class StopELOServiceCmd : ELOServiceCmdlet
	{
        /// <summary>
        /// Message templates for the base class; {0} is a format placeholder for the service names.
        /// </summary>
        public StopELOServiceCmd()
        {
            m_verboseDescription = "Stopping services {0}";
            m_verboseWarning = "Are you sure you want to stop services {0}?";
            m_caption = "Stopping services";
        }

        [Parameter(Mandatory=false,HelpMessage="Wait for service shutdown")]
        public SwitchParameter Wait { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Wait timeout")]
        public int Timeout { get; set; } = 30;
        [Parameter(Mandatory = false, HelpMessage = "Kill process if necessary")]
        public SwitchParameter Kill { get; set; }

        /// <summary>
        /// Reads a service's ProcessId from the WMI Win32_Service class. Backslashes and single
        /// quotes are escaped because the name is embedded in a quoted object path. Any failure,
        /// such as an unknown name, yields null, and a service that is not running reports 0.
        /// </summary>
        private int? getServiceProcessId(string serviceName)
        {
            int? ret = null;
            try
            {
                string escapedName = serviceName.Replace("\\", "\\\\").Replace("'", "\\'");
                using (var service = new System.Management.ManagementObject("Win32_service.Name='"+escapedName+"'"))
                {
                    Object o = service.GetPropertyValue("ProcessId");
                    ret = (int)((UInt32)o);
                }
            }
            catch (Exception)
            {
                // ignore services not running
            }
            return ret;
        }

        protected override void ProcessRecord()
		{
            String[] serviceNames = GetServiceNames(false);

            // A null or empty list means there is nothing to stop.
            if (serviceNames == null) return;
            if (serviceNames.Length == 0) return;

            foreach (string servName in serviceNames)
            {
                // Hack to get case insensitivity to work
                ServiceController serviceController = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.ToLower().Equals(servName.ToLower()));

                if (serviceController != null)
                {
                    // Services in any other state, such as Stopped or StartPending, are skipped
                    // without a message, but their controller is still disposed.
                    if (serviceController.Status.Equals(ServiceControllerStatus.Running)
                        || serviceController.Status.Equals(ServiceControllerStatus.StopPending))
                    {
                        WriteVerbose("Stopping service " + servName);
                        try
                        {
                            // Stop the service if its currently running.
                            serviceController.Stop();
                        }
                        catch (Exception ex)
                        {
                            // A failure while the service is already stopping is expected, so no
                            // warning is written in that case.
                            if (!serviceController.Status.Equals(ServiceControllerStatus.StopPending))
                                WriteWarning("Failed to stop service " + servName + ": " + ex.Message);
                        }
                        if (Wait.ToBool())
                        {
                            int? pid = null;
                            Stopwatch sw = new Stopwatch();
                            sw.Start();
                            // The loop polls every 500 ms, so the default 30-second timeout allows
                            // about 60 checks. It ends as soon as no process id, or 0, comes back.
                            while (sw.Elapsed.TotalSeconds < Timeout)
                            {
                                pid = getServiceProcessId(servName);
                                if (!pid.HasValue || pid.Value == 0)
                                {
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(500);
                                }
                            }
                            sw.Stop();
                            // pid still holds the result of the last poll, so a non-zero value
                            // means the process outlived the timeout.
                            if (pid.HasValue && pid.Value != 0)
                            {
                                WriteWarning("Process for service " + ServiceName?.ToString() + " is still running with PID #" + pid.Value.ToString());
                                if (Kill.ToBool())
                                {
                                    // Kill only takes effect together with Wait, because the
                                    // process id is looked up only inside the wait loop.
                                    using (var proc = Process.GetProcessById(pid.Value))
                                    {
                                        proc.Kill();
                                    }
                                }
                            }
                        }
                    }
                    serviceController.Dispose();
                }
                else
                {
                    WriteWarning("Unknown service " + servName);
                }
            }
		}
    }
}
