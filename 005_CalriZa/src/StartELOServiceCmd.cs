/*
 * Starts the Windows services whose names the base class resolves, matching each name
 * case-insensitively against the installed services. Services already running or starting are left
 * alone, and unknown names only produce a warning. The constructor fills in the message templates
 * held in base-class fields.
 */
using System;
using System.Linq;
using System.Management.Automation;
using System.ServiceProcess;
using Extensions = CalriZa.Extensions;

namespace CalriZa
{
    /// <summary>
    /// Start Windows services
    /// </summary>
    [Cmdlet(VerbsLifecycle.Start, "ELOService", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
    public class StartELOServiceCmd : ELOServiceCmdlet
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public StartELOServiceCmd()
        {
            // Each template has a {0} placeholder for the service names.
            m_verboseDescription = "Starting services {0}";
            m_verboseWarning = "Are you sure you want to start services {0}?";
            m_caption = "Starting services";
        }

        /// <summary>
        /// Process record
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var serviceNames = GetServiceNames(false);

            // When no names are resolved, the cmdlet ends without output or warning.
            if (serviceNames == null || serviceNames.Length == 0)
            {
                return;
            }

            foreach (var servName in serviceNames)
            {
                // The installed services are listed again for every name, and names are compared
                // after lowercasing both sides.
                var sc = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.ToLower().Equals(servName.ToLower()));

                if (sc != null)
                {
                    // Start is skipped for running or start-pending services, and the call does
                    // not wait for the service to reach Running.
                    if (sc.Status != ServiceControllerStatus.Running && sc.Status != ServiceControllerStatus.StartPending)
                    {
                        WriteVerbose($"Starting service {servName}");
                        sc.Start();
                    }
                    // Only the matched controller is disposed here.
                    sc.Dispose();
                }
                else
                {
                    WriteWarning($"Unknown service {servName}");
                }
            }
        }
    }
}
