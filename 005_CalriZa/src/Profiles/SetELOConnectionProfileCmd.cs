/*
 * Creates or updates a stored connection profile and saves it to ConfigPath. If SSO is not used
 * and either the user name or the password is missing, the user is prompted for credentials, and
 * the password is encrypted before it is stored. The target profile is found by Id first, then by
 * Name (which defaults to "Default"); if neither matches, a new profile is created. Only the
 * values that were actually supplied overwrite the profile's fields.
 */
using Belveza.DMS.EloNativeClient;
using Belveza.DMS.EloNativeClient.Profiles;
using System;
using System.Linq;
using System.Management.Automation;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace CalriZa.Profiles
{
    [Cmdlet(VerbsCommon.Set, "ELOConnectionProfile")]
    public class SetELOConnectionProfileCmd : PSCmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Password")]
        public String Password { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "User name")]
        public String UserName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Name of the profile")]
        public String Name { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Config path where to store the profile")]
        public String ConfigPath { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Absolute URL of IndexServer")]
        public String IndexServerURL { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Runas user for ELO")]
        public String RunAs { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Use SSO for authentication")]
        public SwitchParameter UseSSO { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Language")]
        public String Language { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter Default { get; set; }

        [Parameter(Mandatory = false)]
        public string[] AliasNames { get; set; }

        [Parameter(Mandatory = false)]
        public string Id { get; set; }

        /// <summary>
        /// Copies the SecureString into unmanaged memory, reads it out as a managed string, and
        /// zeroes and frees the unmanaged copy in the finally block.
        /// </summary>
        public string convertToUNSecureString(SecureString secstrPassword)
        {
            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(secstrPassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        private String readString(String txt)
        {
            StringBuilder sb = new StringBuilder();

            WriteObject(txt);
            sb.Append(this.Host.UI.ReadLine());

            return sb.ToString();
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // When this is true, the profile's user name and password are left unchanged.
            bool isPromptIfNeeded = false;

            // This branch runs when the UseSSO switch is absent or explicitly false.
            if (!UseSSO.IsPresent || !UseSSO.ToBool())
            {
                if (String.IsNullOrEmpty(UserName) || String.IsNullOrEmpty(Password))
                {
                    try
                    {
                        // The prompt is pre-filled with any given UserName. A cancelled prompt
                        // (null) or an exception leaves the stored credentials untouched instead
                        // of failing.
                        System.Management.Automation.PSCredential cred = Host.UI.PromptForCredential("Enter user/password", "User/password for ELO", UserName, null);
                        if (cred != null)
                        {
                            UserName = cred.UserName;
                            Password = convertToUNSecureString(cred.Password);
                        }
                        else
                        {
                            isPromptIfNeeded = true;
                        }
                    }
                    catch (Exception) { isPromptIfNeeded = true; }
                }
            }
            else if (UseSSO.ToBool())
            {
                isPromptIfNeeded = true;
            }

            // This is recorded before the "Default" fallback is applied, so the rule at
            // profile.Name below can tell a real name from the fallback.
            bool nameGiven = !String.IsNullOrEmpty(Name);
            if (String.IsNullOrEmpty(Name))
            {
                Name = "Default";
            }
            IXConnectionProfile profile = null;

            // Matching here passes false as the second argument to MatchNameOrAliasOrId, unlike
            // the other profile commands. A null Id is also passed to it.
            IXConnectionProfile[] profiles = IXConnectionProfile.LoadAll(this.ConfigPath);

            // on guid find
            profile = profiles.Where(i => i.MatchNameOrAliasOrId(Id, false)).FirstOrDefault();

            // On Name find
            if (profile == null)
                profile = profiles.Where(i => i.MatchNameOrAliasOrId(Name, false)).FirstOrDefault();

            // Fallback
            if (profile == null)
                profile = new IXConnectionProfile();

            if (!isPromptIfNeeded)
            {
                if (!String.IsNullOrEmpty(UserName)) profile.UserName = UserName;
                if (!String.IsNullOrEmpty(Password)) profile.Password = Belveza.Security.Utils.EncryptPassword(Password);
            }

            if (!String.IsNullOrEmpty(IndexServerURL)) profile.IndexServerURL = IndexServerURL;
            // A given Name always renames the profile. The fallback "Default" only names a new
            // profile. For example, if Id matches an existing profile "Prod" and no Name is given,
            // it keeps the name "Prod".
            if (!String.IsNullOrEmpty(Name) && (nameGiven || !profiles.Contains(profile))) profile.Name = Name;
            if (!String.IsNullOrEmpty(RunAs)) profile.RunAs = RunAs;
            if (!String.IsNullOrEmpty(Language)) profile.Language = Language;

            // Given aliases replace the whole alias array; they are not merged with the existing
            // ones.
            if (AliasNames != null)
            {
                profile.AliasNames = AliasNames;
            }

            if (!String.IsNullOrEmpty(Id)) profile.Id = Id;

            // The flag only changes when the switch is passed, so -Default:$false clears it while
            // leaving the switch out keeps the stored value.
            if (Default.IsPresent) profile.Default = Default.ToBool();

            profile.SaveToDir(this.ConfigPath);
        }
    }
}
