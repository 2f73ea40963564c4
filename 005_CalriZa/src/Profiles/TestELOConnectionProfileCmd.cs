/*
 * Looks up one stored profile by name, alias or id and writes a single Boolean. The result is true
 * when the profile exists, or, if Connect or CopyArcIdToProfileId is given, when a connection
 * could be opened with it. Explicit UserName, Password and RunAs override the profile's values,
 * and an encrypted password is decrypted before use. With CopyArcIdToProfileId, the guid of the
 * object with id "1" is stored as the profile Id and the profile is saved.
 */
using JalteTia.IndexServer;
using Belveza.DMS.EloNativeClient;
using Belveza.DMS.EloNativeClient.Profiles;
using Belveza.Security;
using System;
using System.Linq;
using System.Management.Automation;

namespace CalriZa.Profiles
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOConnectionProfile")]
    [OutputType(typeof(Boolean))]
    public class TestELOConnectionProfileCmd : PSCmdlet
    {
        [Parameter(Position = 0, Mandatory = true)]
        public String Name { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter CopyArcIdToProfileId { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter CheckStatus { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter Connect { get; set; }

        [Parameter(Mandatory = false)]
        public String Password { get; set; }

        [Parameter(Mandatory = false)]
        public String RunAs { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter UseSSO { get; set; }

        [Parameter(Mandatory = false)]
        public String UserName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Config path where profiles are stored")]
        public String ConfigPath { get; set; }

        protected override void ProcessRecord()
        {
            // The result stays false when the profile is missing, its URL is empty, CheckStatus is
            // chosen, or connecting throws.
            Boolean success = false;

            base.ProcessRecord();

            IXConnectionProfile[] profiles = IXConnectionProfile.LoadAll(ConfigPath);
            IXConnectionProfile profile = profiles.Where(i => i.MatchNameOrAliasOrId(Name)).FirstOrDefault();

            if (profile != null)
            {
                if (String.IsNullOrEmpty(profile.IndexServerURL))
                {
                    WriteVerbose("IndexServer URL of profile is empty");
                }
                else if (CheckStatus.ToBool())
                {
                    WriteVerbose("CheckStatus is not yet implemented");
                    var checkURL = profile.IndexServerURL + "?cmd=status&mode=text";
                    WriteVerbose("Status-URL: " + checkURL);
                }
                else if (Connect.ToBool() || CopyArcIdToProfileId.ToBool())
                {
                    try
                    {
                        // Parameter values take precedence; the profile's own values are used only
                        // for those left empty.
                        if (String.IsNullOrEmpty(RunAs)) RunAs = profile.RunAs;
                        if (String.IsNullOrEmpty(UserName)) UserName = profile.UserName;
                        if (String.IsNullOrEmpty(Password)) Password = profile.Password;

                        string cleanPassword = Password;
                        if (Belveza.Security.Utils.IsEncrypted(cleanPassword))
                        {
                            cleanPassword = Belveza.Security.Utils.DecryptPassword(cleanPassword);
                        }

                        WriteVerbose("Connecting using profile " + profile.Name + "(User := " + profile.UserName + ")");

                        string comp = Environment.MachineName;

                        IXConnFactory f2 = new IXConnFactory(profile.IndexServerURL, "CalriZa", "1.0");

                        // With UseSSO, the explicit credentials and RunAs are ignored. Only the
                        // machine name is passed to CreateSso.
                        using (IXConnection conn = !UseSSO ? f2.Create(UserName, cleanPassword, comp, RunAs) : f2.CreateSso(comp, null, null, null))
                        {
                            // The profile is saved while the connection is still open, inside the
                            // using block.
                            if (CopyArcIdToProfileId.ToBool())
                            {
                                profile.Id = conn.Ix.checkoutSord("1", SordC.mbLean, LockC.NO).guid;
                                profile.Save();
                            }

                        }

                        // This is reached only after the connection was created and disposed
                        // without an exception.
                        success = true;
                    }
                    catch (Exception ex)
                    {
                        WriteVerbose("Cannot connect: " + ex.Message);
                    }
                }
                else
                {
                    // Without Connect or CopyArcIdToProfileId, finding a profile with a URL is
                    // enough to return true.
                    WriteVerbose("Connection profile is present. Use Connect to connect to the archive");
                    success = true;
                }
            }
            else
            {
                WriteVerbose("Cannot resolve profile name/id " + Name);
            }

            WriteObject(success);
        }

    }
}
