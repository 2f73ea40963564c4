/*
 * Opens a connection to an index server and stores it as a session variable, where later cmdlets
 * can find it. Connection settings come from a named profile, the default or first stored profile,
 * or explicit parameters, and explicit values override profile values. If none of these supplies
 * anything, the ELOProfile, ELOUserName and ELOPassword session variables are read and resolution
 * runs again. A stored encrypted password is then decrypted. The login uses a ticket, a user name
 * and password, or single sign-on, and the resulting IXConnectionHandle is both saved and written
 * to the pipeline.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Security;
namespace CalriZa
{
    /// <summary>
    /// Open connection to ELO IndexServer
    /// </summary>
    [Cmdlet(VerbsCommon.Open, "ELOConnection")]
    [CmdletDescription("Open connection to ELO IndexServer")]
    [OutputType(typeof(IXConnectionHandle))]
    public class OpenELOConnectionCmd : IXCmdlet
    {
        public OpenELOConnectionCmd() {}

        #region Cmdlet parameters
        /// <summary>
        /// ELO IndexServer URL
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "ELO IndexServer URL")]
        [Alias("Url")]
        public String IndexServerURL { get; set; }

        /// <summary>
        /// Username for ELO
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Username for ELO")]
        public String UserName { get; set; }

        /// <summary>
        /// Password for ELO
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Password for ELO")]
        public String Password { get; set; }

        /// <summary>
        /// Runas user for ELO
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Runas user for ELO")]
        public String RunAs { get; set; }

        /// <summary>
        /// Connection profile
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Profile to be used as connection template")]
        public String Profile { get; set; }

        /// <summary>
        /// Config path where profiles are stored
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Config path where profiles are stored")]
        public String ConfigPath { get; set; }

        /// <summary>
        /// Language 
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Language")]
        public String Language { get; set; }

        /// <summary>
        /// TicketID to connect
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Ticket id")]
        public String TicketID { get; set; }

        /// <summary>
        /// Use SSO
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Use single sign on")]
        public SwitchParameter UseSSO { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Ignoring certificates")]
        public SwitchParameter IgnoreCerts { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Do not perform a plugin check")]
        public SwitchParameter NoPluginCheck { get; set; }

        #endregion

        override protected void ProcessRecord()
        {
            IXConnectionProfile profile = new IXConnectionProfile();
            IXConnectionHandle connHandle = null;

            // Tools.EnableAllCerts receives the cmdlet instance. It runs before any profile is
            // loaded or any connection is made.
            if(IgnoreCerts.ToBool())
            {
                Tools.EnableAllCerts(this);
            }

            Boolean parameterDone = false;
            // Runs at most twice. A first pass that sets nothing reads the session variables. If
            // any of them yields a non-empty profile, user or password, the second pass either
            // sets parameterDone or returns, so it always ends the loop.
            while (true)
            {
                IXConnectionProfile[] allProfiles = null;

                if (!String.IsNullOrEmpty(this.Profile))
                {
                    try
                    {
                        // The profile is first looked up by name in ConfigPath. If that fails,
                        // every profile there is searched by name, alias or id. Any exception,
                        // including the not-found case, is reported as InvalidArgument and ends
                        // the cmdlet without connecting.
                        profile  = IXConnectionProfile.LoadFromDir(this.ConfigPath, Profile, false);
                        if (profile == null)
                        {
                            allProfiles = IXConnectionProfile.LoadAll(this.ConfigPath);
                            profile = allProfiles.Where(i => i.MatchNameOrAliasOrId(this.Profile)).FirstOrDefault();
                        }
                        if (profile == null)
                            throw new ArgumentException("Profile not found: " + this.Profile);
                        parameterDone = true;
                    }
                    catch (Exception ex)
                    {
                        WriteError(new ErrorRecord(ex, "Error loading profile " + this.Profile, ErrorCategory.InvalidArgument, this.UserName));
                        return;
                    }
                }
                else if(String.IsNullOrEmpty(this.IndexServerURL))
                {
                    WriteVerbose("Loading default profile or first profile on system");
                    allProfiles = IXConnectionProfile.LoadAll();
                    // SingleOrDefault expects at most one profile flagged Default and throws
                    // InvalidOperationException if it finds two. If none is flagged, the first
                    // loaded profile is used.
                    var defaultProfile = allProfiles.SingleOrDefault(i => i.Default);
                    if(defaultProfile == null && allProfiles.Length>0)
                        defaultProfile = allProfiles[0];

                    if(defaultProfile != null)
                    {
                        profile = defaultProfile;
                        parameterDone = true;
                        WriteVerbose("Using profile " + defaultProfile.Name);
                    }
                }

                // Each non-empty parameter overrides the corresponding field of whichever profile
                // was chosen. Example: -Profile prod -UserName admin keeps the stored URL and
                // password but logs in as admin.
                if (!String.IsNullOrEmpty(this.UserName))
                {
                    profile.UserName = this.UserName;
                    parameterDone = true;
                }

                if (!String.IsNullOrEmpty(this.RunAs))
                {
                    profile.RunAs = this.RunAs;
                    parameterDone = true;
                }

                if(!String.IsNullOrEmpty(this.IndexServerURL))
                {
                    profile.IndexServerURL = this.IndexServerURL;
                    parameterDone = true;
                }

                if (!String.IsNullOrEmpty(this.Password))
                {
                    profile.Password = Password;
                    parameterDone = true;
                }

                if (!String.IsNullOrEmpty(this.Language))
                {
                    profile.Language = this.Language;
                    parameterDone = true;
                }

                if(parameterDone)
                    break;

                // This point is reached only when no parameter was given and no stored profile was
                // found. Variables that are missing or not strings leave the matching property
                // unchanged.
                Object varProfile = this.GetVar("ELOProfile");
                Object varUsername = this.GetVar("ELOUserName");
                Object varPassword = this.GetVar("ELOPassword");
                if (varProfile is String)
                    this.Profile = varProfile as String;
                if (varUsername is String)
                    this.UserName = varUsername as String;
                if (varPassword is String)
                    this.Password = varPassword as String;

                // If none of the three variables supplied a value, the loop ends with the empty
                // default profile.
                if (String.IsNullOrEmpty(this.Profile) && String.IsNullOrEmpty(this.UserName) && String.IsNullOrEmpty(this.Password))
                    break;
            }

            // Stored passwords may be kept encrypted. Only a value that Utils.IsEncrypted accepts
            // is decrypted, and a plain value is passed on as it is.
            if (!String.IsNullOrEmpty(profile.Password))
            {
                if (Utils.IsEncrypted(profile.Password))
                {
                    profile.Password = Utils.DecryptPassword(profile.Password);
                }
            }

            try
            {
                var clientInfo = new ClientInfo();

                clientInfo.timeZone = Belveza.Runtime.Wrappers.ELOIndexServerBS.TimeZoneHelper.GetOlsonTimeZone(TimeZoneInfo.Local);

                if (!String.IsNullOrEmpty(profile.Language))
                {
                    clientInfo.language = profile.Language;
                    // The same profile Language value is used for both language and country.
                    clientInfo.country = profile.Language;
                }

                var connFactory = new IXConnFactory(profile.IndexServerURL, "CalriZa", "1.0");
                IXConnection conn = null;

                // A ticket takes precedence over both the user login and single sign-on.
                if(!String.IsNullOrEmpty(TicketID))
                {
                    clientInfo.ticket = TicketID;
                    conn = connFactory.CreateFromTicket(clientInfo);
                }
                else
                {
                    // Single sign-on is used when -UseSSO is set, even if a user name is known,
                    // and also whenever no user name is available.
                    if (!String.IsNullOrEmpty(profile.UserName) && !UseSSO.ToBool())
                    {
                        WriteDebug("Trying to open connection with user " + profile.UserName + "/runas = " + profile.RunAs + "...");
                        conn = connFactory.Create(clientInfo, profile.UserName, profile.Password, System.Environment.MachineName, profile.RunAs);
                    }
                    else
                    {
                        WriteDebug("Trying to open SSO connection ...");
                        conn = connFactory.CreateSso(clientInfo, System.Environment.MachineName);
                    }
                }
                // ProfileName comes from the resolved profile. It can be null when only parameters
                // were given.
                connHandle = new IXConnectionHandle() {IXConnection = conn, ConnectionProfile = profile, ProfileName = profile.Name};

                // A failure to read the plugin version is recorded on the handle as a message and
                // does not stop the connection from being stored.
                if (!NoPluginCheck.ToBool())
                {
                    try
                    {
                        connHandle.PluginsVersion = conn.Ix.executeRegisteredFunctionString("RF_SYLERIXTools_OSGI_getPluginBuildVersion", string.Empty);
                    }
                    catch(Exception exPlugi)
                    {
                        connHandle.PluginsException = exPlugi.Message;
                    }
                }

                // AllScope makes the handle visible in child scopes as well. The variable name
                // comes from GetIXConnectionSessionVarName.
                this.SessionState.PSVariable.Set(new PSVariable(this.GetIXConnectionSessionVarName(), connHandle, ScopedItemOptions.AllScope));
                WriteObject(connHandle);
            }
            catch (Exception ex)
            {
                // The message uses the URL parameter, which is empty when the URL came from a
                // profile.
                WriteError(new ErrorRecord(ex, "Error connecting to ELO system " + this.IndexServerURL, ErrorCategory.InvalidArgument, this.UserName));
            }
        }
    }
}
