/*
 * Creates one folder for a single user id, or for each member of a group, under TargetFolder. It
 * can also grant each user, and optionally that user's delegates, a fixed set of file system
 * rights on the folder, and it can place the real folder in a postbox location behind a symbolic
 * link. ProcessRecord loads UserInfo records over the index server connection and skips group
 * entries. For each user it builds the folder path, creates the directory, edits its ACL when
 * SetRights is given, and last calls makeSoftLink. ChooseRightName supplies the account name that
 * is resolved to a SID for each access entry.
 */
using System;
using System.IO;
using System.Management.Automation;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.InteropServices;
using JalteTia.IndexServer;

namespace CalriZa
{
    /// <summary>
	/// <para type="synopsis">Create legacy scan dirs for replacing WindowsClient deprecated features, (e.g. Scan.Dir.1 or Scan.Dir.2</para>
	/// <para type="description">Create legacy scan dirs for replacing WindowsClient deprecated features</para>
    /// <example>
    ///   <code>Create-ELOScanDirs -MemberOf 34 -TargetFolder "C:\Temp\Postbox_Export"</code>
    ///   <para>Creates folder for each user in group 34 and grant ACL permissions for user to write and read</para>
    /// </example>
    /// </summary>
	[Cmdlet("Create", "ELOScanDirs")]
    [CmdletDescription("Create legacy scan dirs for replacing WindowsClient deprecated features")]
    public class CreateELOScanDirsCmd : IXCmdlet
    {
        /// <summary>
        /// Win32 import used by makeSoftLink: the first argument is the link to create and the
        /// second is the existing target. SetLastError lets Marshal.GetLastWin32Error read the
        /// failure code after a false return.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode, SetLastError =true)]
        private static extern bool CreateSymbolicLink(string lpFileName, string lpExistingFileName, int flags);

        public string Format { get; set; }

        /// <summary>
        /// Used only when UserId is empty, as the group whose members are listed. If both UserId
        /// and MemberOf are empty, the user array stays empty and nothing is created.
        /// </summary>
        [Parameter(Mandatory=false, HelpMessage="Process all users that are members of this group")]
        public string MemberOf { get; set; }

        /// <summary>
        /// Takes precedence over MemberOf when both are given.
        /// </summary>
        [Parameter(Mandatory=false, HelpMessage="Process user with that specific id")]
        public string UserId { get; set; }

        /// <summary>
        /// Put in front of account names that contain neither a backslash nor an @, as DOMAIN\name.
        /// When empty, the USERDOMAIN environment variable is used instead.
        /// </summary>
        [Parameter(Mandatory=false, HelpMessage = "Default lookup domain if no domain has been specified")]
        public string DefaultDomain { get; set; }

        /// <summary>
        /// Must already exist, or ProcessRecord throws FileNotFoundException before any user is
        /// handled. When set, each user's real folder is PostboxFolder\&lt;user id&gt;, and the
        /// per-user path under TargetFolder becomes a link to it.
        /// </summary>
        [Parameter(Mandatory=false, HelpMessage="ELO postbox folder, if specified symbolic links are being created")]
        public string PostboxFolder { get; set; }

        [Parameter(Mandatory=true, HelpMessage ="Target folder for scan dir creation")]
        public string TargetFolder { get; set; }

        /// <summary>
        /// Adds entries for the user's substitutes. In the same run it also removes every explicit
        /// SID-based rule whose SID was not resolved from the wanted names.
        /// </summary>
        [Parameter(Mandatory=false, HelpMessage="Include delegations rights within the ACL")]
        public SwitchParameter IncludeDelegates { get; set; }

        /// <summary>
        /// Without this switch only folders and links are created, and ACLs are left untouched.
        /// </summary>
        [Parameter(Mandatory=false, HelpMessage="Tell the command it should set ACL rights")]
        public SwitchParameter SetRights { get; set; }


        /// <summary>
        /// Chooses the name used for the ACL entry of a user
        /// </summary>
        /// <param name="user">the user info</param>
        /// <returns>display name of the user</returns>
        protected string ChooseRightName(UserInfo user)
        {
            string displayName = null;

            displayName = user.name;

            // user.name is the fallback, and a non-empty first userProps entry replaces it. For
            // example, name "scan1" with userProps[0] "CORP\scan1" yields "CORP\scan1", while a
            // null, empty or missing first entry keeps "scan1".
            if (user.userProps != null && user.userProps.Length > 0)
            {
                if (!String.IsNullOrEmpty(user.userProps[0]))
                    displayName = user.userProps[0];
            }
            return displayName;
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var conn = this.Connection.IXConnection;

            // Created if absent, together with any missing parent directories.
            if (!Directory.Exists(TargetFolder))
                Directory.CreateDirectory(TargetFolder);

            if (!String.IsNullOrEmpty(PostboxFolder) && !Directory.Exists(PostboxFolder))
                throw new FileNotFoundException("Postbox folder not found at " + PostboxFolder);

            // For example, with DefaultDomain empty and USERDOMAIN set to CORP, bare names are
            // later resolved as CORP\name.
            string domain = DefaultDomain;
            if (String.IsNullOrEmpty(DefaultDomain))
                domain = System.Environment.GetEnvironmentVariable("USERDOMAIN");


            // Mask granted to each resolved account. It is also the exact value an existing rule
            // is compared against below. It leaves out ChangePermissions and TakeOwnership.
            FileSystemRights right = FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData |
                FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile |
                FileSystemRights.DeleteSubdirectoriesAndFiles | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
                FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize;

            WriteDebug("Target folder: " + TargetFolder);
            WriteDebug("Default domain: " + domain);
            WriteDebug("Right matrix: " + right.ToString());

            // Starts empty, so the loop does nothing when neither UserId nor MemberOf is set.
            UserInfo[] info = new UserInfo[0];

            if (!String.IsNullOrEmpty(UserId))
            {
                info = conn.Ix.checkoutUsers(new string[] { UserId }, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
            }
            else if (!String.IsNullOrEmpty(MemberOf))
            {
                info = conn.Ix.checkoutUsers(new string[] { MemberOf }, CheckoutUsersC.MEMBERS_OF_GROUP_RAW, LockC.NO);
            }

            for (var k = 0; k < info.Length; k++)
            {
                string fsPath = null;
                string linkPath = null;

                UserInfo user = info[k];
                string folderName = user.name;

                if (user.type == 0) // Group
                {
                    continue;
                }

                // User
                fsPath = Path.Combine(this.TargetFolder, folderName);

                // For example, user id 17 named "scan1" yields fsPath PostboxFolder\17 and
                // linkPath TargetFolder\scan1. Without a postbox, fsPath stays TargetFolder\scan1
                // and no link is made.
                if (!String.IsNullOrEmpty(PostboxFolder))
                {
                    // Create symbolic link to postbox folder
                    linkPath = fsPath;
                    fsPath = Path.Combine(PostboxFolder, Convert.ToString(user.id));
                }

                // When linking, fsPath is the postbox folder, so the rights below are set on the
                // real directory and not on the link.
                if (!Directory.Exists(fsPath))
                    Directory.CreateDirectory(fsPath);


                // Set rights


                if (this.SetRights.ToBool())
                {
                    System.Collections.Generic.List<String> names = new System.Collections.Generic.List<String>();
                    System.Collections.Generic.List<SecurityIdentifier> sids = new System.Collections.Generic.List<SecurityIdentifier>();

                    // The user's own name is added first, and delegates follow in the order
                    // checkoutSubs returns them.
                    names.Add(ChooseRightName(user));

                    if (this.IncludeDelegates.ToBool())
                    {
                        // Each substitute is looked up by its user id, and only the first UserInfo
                        // returned for it is used.
                        SubsInfo[] subs = conn.Ix.checkoutSubs(user.id.ToString(), LockC.NO);
                        foreach (SubsInfo sub in subs)
                        {
                            UserInfo subUser = conn.Ix.checkoutUsers(new string[] { sub.userId.ToString() }, CheckoutUsersC.BY_IDS_RAW, LockC.NO) [0];
                            names.Add(ChooseRightName(subUser));
                        }
                    }

                    DirectoryInfo dirInfo = new DirectoryInfo(fsPath);

                    // Get a DirectorySecurity object that represents the
                    // current security settings.
                    DirectorySecurity dirSecurity = dirInfo.GetAccessControl();
                    bool isModified = false;


                    // Snapshot of explicit rules only, with inherited ones excluded and identities
                    // given as SecurityIdentifier. It is used both for matching and for the
                    // removal pass below, and is not reread after AddAccessRule or
                    // ModifyAccessRule.
                    AuthorizationRuleCollection accessRules = dirSecurity.GetAccessRules(true, false, typeof(SecurityIdentifier));

                    foreach (String name in names)
                    {
                        NTAccount userAccount = null;
                        SecurityIdentifier sid = null;
                        String userName = name;

                        // A bare name gets the domain prefix. Names that already contain \ or @
                        // are used as given, as is any name when the domain is empty.
                        if (!name.Contains(@"\") && !name.Contains("@") && !String.IsNullOrEmpty(domain))
                            userName = domain + @"\" + userName;

                        try
                        {
                            userAccount = new NTAccount(userName);
                            // Translate throws when the account cannot be resolved. The catch
                            // below turns that into a warning, and the name then gets neither an
                            // ACE nor an entry in sids.
                            sid = (SecurityIdentifier) userAccount.Translate(typeof(SecurityIdentifier));

                            WriteDebug("Adding allowed ACE for user " + userName);

                            // sids collects every resolved account, so the delegate cleanup pass
                            // keeps their rules.
                            sids.Add(sid);

                            bool allowAvailable = false;
                            FileSystemAccessRule existingRule = null;

                            // Stops at the first explicit FileSystemAccessRule for this SID,
                            // whether it allows or denies.
                            foreach (AuthorizationRule rule in accessRules)
                            {
                                if (!(rule is FileSystemAccessRule))
                                    continue;

                                if (rule.IdentityReference is SecurityIdentifier && rule.IdentityReference.Equals(sid))
                                {
                                    allowAvailable = true;
                                    existingRule = (FileSystemAccessRule) rule;
                                    break;
                                }
                            }

                            if (!allowAvailable)
                            {
                                dirSecurity.AddAccessRule(new FileSystemAccessRule(sid, right, AccessControlType.Allow));
                                isModified = true;
                            }
                            else
                            {
                                Boolean modified = false;
                                // A rule whose mask already equals the standard mask leaves the
                                // ACL as it is. Otherwise Set replaces this SID's Allow rules with
                                // one rule carrying the standard mask.
                                if (existingRule.FileSystemRights != right)
                                {
                                    existingRule = new FileSystemAccessRule(sid, right, AccessControlType.Allow);
                                    dirSecurity.ModifyAccessRule(AccessControlModification.Set, existingRule, out modified);
                                    isModified = modified;
                                }
                            }
                        }
                        catch (Exception )
                        {
                            WriteWarning("Cannot resolve user name " + userName + " for ACL. Ignoring ...");
                        }
                    }

                    // Now we need to search for is there more delegates than wanted by the user 

                    if (this.IncludeDelegates.ToBool())
                    {
                        // Runs over the snapshot taken before this run's changes. Any explicit SID
                        // rule outside sids is removed, whichever account it belongs to.
                        foreach (AuthorizationRule rule in accessRules)
                        {
                            if (!(rule is FileSystemAccessRule))
                                continue;

                            if (!(rule.IdentityReference is SecurityIdentifier))
                                continue;

                            if (!sids.Contains((SecurityIdentifier)rule.IdentityReference))
                            {
                                // rule has to be removed from the ACL
                                Boolean modified = false;
                                // The result flag from Remove is not checked, and the ACL is
                                // counted as changed either way.
                                dirSecurity.ModifyAccessRule(AccessControlModification.Remove, (FileSystemAccessRule)rule, out modified);
                                isModified = true;
                            }
                        }
                    }


                    // Set the new access settings.
                    if (isModified)
                    {
                        WriteDebug("Applying changed ACL to folder");
                        // Written back only when something changed, so folders whose ACL already
                        // matches are not rewritten.
                        dirInfo.SetAccessControl(dirSecurity);
                    }
                }

                // The link is created only after the directory and its ACL are in place.
                if (!String.IsNullOrEmpty(linkPath))
                    makeSoftLink(fsPath, linkPath);
            }
        }

        
        /// <summary>
        /// Creates destItem as a symbolic link that points at sourceItem.
        /// </summary>
        static void makeSoftLink(string sourceItem, string destItem)
        {
            int flags = 0;

            // Flag 1 is passed when the target is an existing directory, and 0 otherwise.
            if (Directory.Exists(sourceItem))
                flags |= 1;

            // Requires an OS major version of 6 or higher, as the exception message below states.
            if (System.Environment.OSVersion.Version.Major >= 6)
            {

                if (!CreateSymbolicLink(destItem, sourceItem, flags))
                {
                    int lastError = Marshal.GetLastWin32Error();
                    // Error code 183 makes the method return quietly. Any other failure throws an
                    // exception carrying the Win32 code.
                    if (lastError == 183)
                        return;
                    throw new Exception(string.Format("Error creating soft link error code {0}", lastError));
                }
            }
            else
            {
                throw new PlatformNotSupportedException("Error while creating soft link: requires WinVista or higher");
            }
        }

    }
}
