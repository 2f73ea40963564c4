/*
 * Merges a CAB file into an MSI, signs the MSI with a PFX certificate, or does both. With
 * -UseMSIDB, the CAB merge always runs and signing follows when a PFX is given. Otherwise the MSI
 * is opened, merged and updated only when a CAB is given, and then signed when a PFX is given.
 * Signing failures and missing write permission produce warnings rather than errors.
 */
using Belveza.Management.Services;
using System.Management.Automation;
using Microsoft.Deployment.WindowsInstaller;
using System.IO;
using Belveza.ECM.Formats.Xml;
using Belveza.Security;
using System.ServiceProcess;
using System.Management;

namespace CalriZa
{
    [Cmdlet(VerbsData.Merge, "MSI")]
    [CmdletDescription("Merges a CAB file into a MSI file")]
    public class MergeMSICmd : System.Management.Automation.Cmdlet
    {
        [Parameter(Mandatory=true, HelpMessage="MSI input file")]
        public string InputFile { get; set; }

        [Parameter(Mandatory=false, HelpMessage="CAB file")]
        public string CABFile { get; set; }

        [Parameter(Mandatory=false, HelpMessage="Use MSIDB tool instead of direct method")]
        public SwitchParameter UseMSIDB { get; set; }

        [Parameter(Mandatory=false, HelpMessage="PFX file containing a certificate")]
        public string PFXFileName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "PFX password")]
        public string PFXPassword { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Timestamp server URL")]
        public string TimestampServerURL { get; set; }

        protected override void ProcessRecord()
        {
            bool useMSIDB = false;

            // The PFX path is validated before anything touches the MSI, so a wrong path fails
            // without modifying it.
            if (!string.IsNullOrEmpty(PFXFileName))
            {
                if (!File.Exists(PFXFileName))
                {
                    throw new FileNotFoundException("Cannot find PFX file name: " + PFXFileName);
                }
            }

            // Only -UseMSIDB or -UseMSIDB:$true selects this path.
            if (this.UseMSIDB.IsPresent && this.UseMSIDB.ToBool())
                useMSIDB = true;

                if (useMSIDB)
                {
                    // Runs with CABFile exactly as given, even when it is null or empty.
                    MSIHelper.MergeCABFile(InputFile, CABFile);
                    if (!string.IsNullOrEmpty(this.PFXFileName) && !SignTool.SignWithCert(InputFile, PFXFileName, PFXPassword, TimestampServerURL, false))
                    {
                        WriteWarning("Error while signing MSI file " + InputFile);
                    }
                }
                else
                {
                    // Missing write permission only warns; the merge below is still attempted.
                    if (!Belveza.Security.Utils.HasWritePermission(InputFile))
                    {
                        WriteWarning($"Current user does not have write permission on {InputFile}");
                    }

                    bool updated = false;
                    if (!string.IsNullOrEmpty(CABFile))
                    {
                        // The context is disposed before signing, so the signature is applied to
                        // the file after Update has written the merge.
                        using(MSIHelper.MSIContext ctx = MSIHelper.OpenMSI(InputFile, false))
                        {
                     
                            MSIHelper.MergeCABFile(ctx, this.CABFile);
                            ctx.Update();

                            updated = true;
                        }
                    }

                    if (!string.IsNullOrEmpty(this.PFXFileName))
                    {
                        WriteVerbose("Trying to sign the MSI package using the PFX file " + PFXFileName);
                        bool signResult = SignTool.SignWithCert(InputFile, PFXFileName, PFXPassword, TimestampServerURL, false);
                        if (!signResult)
                        {
                            WriteWarning("Error while signing MSI file " + InputFile);
                        }

                        // Set even when signing fails, so the warning below appears only when
                        // neither a CAB nor a PFX was given.
                        updated = true;
                    }

                    if (!updated)
                    {
                        WriteWarning("No action has been committed (no PFX file or CAB file specified)");
                    }

                    

                }

        }
    }
}
