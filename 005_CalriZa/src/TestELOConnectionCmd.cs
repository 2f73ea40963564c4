using System.Management.Automation;
using System.Security.Principal;
using IXSC = JalteTia.IndexServer;

namespace CalriZa
{
    /// <summary>
    /// Tests if a connection to ELO can be established with the existing parameters
    /// </summary>
    [Cmdlet(VerbsDiagnostic.Test, "ELOConnection")]
    [OutputType(typeof(bool))]
    public class TestELOConnectionCmd : IXCmdlet
    {
        protected override void ProcessRecord()
        {
            bool rc = false;
            if (Connection != null)
                rc = true;

            WriteObject(rc);
        }
    }
}
