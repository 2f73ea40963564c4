/*
 * Creates or reconfigures a Windows service through a ServiceInstaller. Every parameter is copied
 * onto the installer, and unset ones are copied as null. ServiceExists then picks the path: a
 * missing service is installed, and an existing one has its configuration changed. MachineName
 * points the installer at the service manager of another machine.
 */
using Belveza.Management.Services;
using System.Management.Automation;
using System.Security.Principal;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOService")]
    public class SetELOServiceCmd : PSCmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Binary path")]
        public string BinPath { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Display name of the service")]
        public string DisplayName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "User name of the service account")]
        public string UserName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Password for the service account")]
        public string Password { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Dependencies for the service")]
        public string[] Dependencies { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Well known user sid for the service")]
        public WellKnownSidType? UserSid { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Machine name for the service manager")]
        public string MachineName { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Service name")]
        public string ServiceName { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // The installer is disposed when the block ends, whichever branch ran.
            using (var serviceInstaller = new ServiceInstaller())
            {
                // Copy properties the service installer can we can use
                serviceInstaller.DisplayName = DisplayName;
                serviceInstaller.ImagePath = BinPath;
                serviceInstaller.Password = Password;
                serviceInstaller.UserName = UserName;
                serviceInstaller.MachineName = MachineName;
                serviceInstaller.ServiceName = ServiceName;
                serviceInstaller.Dependencies = Dependencies;
                serviceInstaller.WellKnownUserSid = UserSid;

                // The existence check runs after all properties are assigned, so ServiceName and
                // MachineName decide which service and which machine are checked.
                if (!serviceInstaller.ServiceExists())
                    serviceInstaller.Install();
                else
                    serviceInstaller.ChangeConfig(null);
            }
        }
    }
}
