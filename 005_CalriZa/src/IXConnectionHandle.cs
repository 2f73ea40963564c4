/*
 * IXConnectionHandle bundles an IXConnection with its profile, a lazily built wrapper, license
 * state, plugin information and a user list cache. Dispose releases the wrapper and logs out. The
 * license check runs under a lock. It succeeds once and then stays passed: either the server
 * reports at most 500 licenses, or a ps4elo*.lic container opens with the customer name taken from
 * the server serial. IXProfileOpt exposes a KeyValue together with user, group and context fields.
 * IXSubsInfo presents either a legacy SubsInfo or a newer Substitution through one property set,
 * and each property reads or writes whichever source it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.IO;
using System.Management.Automation;
using Belveza.IO.FileSystem;
using Belveza.Security.LicenseManagement;
using System.Reflection;

namespace CalriZa
{
    public class IXConnectionHandle : IDisposable
    {
        private IXConnection m_ixConnection = null;
        private IXConnectionProfile m_connectionProfile = null;
        private bool m_licenseOk = false;
        /// <summary>
        /// This one lock guards the license state, the used-command list and the user cache.
        /// </summary>
        private object m_licenseSyncObject = new object();
        /// <summary>
        /// Stays null when the 500-license shortcut applies, which leaves IXCmdlet with no
        /// AllowedCommands restriction.
        /// </summary>
        private LicenseCertificateContainer m_licContainer = null;

        private string m_customerName = null;

        private string m_profileName = null;
        private string m_pluginsVersion = null;
        private string m_pluginsException = null;
        /// <summary>
        /// A fresh Guid per instance, so two handles never share an Id.
        /// </summary>
        private Guid m_id = Guid.NewGuid();

        /// <summary>
        /// The wrapper is released before the connection logs out, and both fields are nulled, so a
        /// second Dispose does nothing.
        /// </summary>
        public void Dispose() {
            if (m_ixWrapper != null)
            {
                m_ixWrapper.Dispose();
                m_ixWrapper = null;
            }

            if (m_ixConnection != null)
            {
                m_ixConnection.Logout();
                m_ixConnection.Dispose();
                m_ixConnection = null;
            }
        }

        public string ActiveUserName
        {
            get
            {
                if (m_ixConnection != null)
                    return this.m_ixConnection.UserName;
                else
                    return null;
            }
        }

        public int? ActiveUserId
        {
            get
            {
                if (m_ixConnection != null)
                    return this.m_ixConnection.UserId;
                else
                    return null;
            }
        }


        /// <summary>
        /// One static slot per process, shared by all callers that set or read it.
        /// </summary>
        private static IXConnectionHandle m_currentInstance;
        public static IXConnectionHandle CurrentInstance { get => m_currentInstance; set => m_currentInstance = value; }
        public IXConnectionProfile ConnectionProfile { get => m_connectionProfile; set => m_connectionProfile = value; }
        public IXConnection IXConnection { get => m_ixConnection; set => m_ixConnection = value; }
        public Guid Id
        {
            get => m_id;
        }

        /// <summary>
        /// Builds a new wrapper from the connection on every call, unlike IXWrapper, which caches
        /// one built from the connection's Ix.
        /// </summary>
        public PELRIRIOWrapper CreateIXWrapper()
        {
            return new PELRIRIOWrapper(this.IXConnection);
        }

        public LicenseCertificateContainer LicContainer
        {
            get => m_licContainer;
        }

        /// <summary>
        /// Records the calling command's name in m_usedCommands, then verifies the license only
        /// while m_licenseOk is false.
        /// </summary>
        public void PerformLicenseCheck(PSCmdlet cmdlet)
        {
            lock (m_licenseSyncObject)
            {
                var cmdName = Extensions.GetCommandName(cmdlet);
                if (!m_usedCommands.ContainsKey(cmdName))
                    m_usedCommands[cmdName] = cmdName;

                if (!m_licenseOk)
                {
                    int nOfLics = this.IXConnection.Ix.getServerInfo().license.nbOfServerLicenses;
                    // The limit is inclusive: 500 server licenses pass without a file, 501 require
                    // one.
                    if (nOfLics <= 500)
                    {
                        m_licenseOk = true;
                        cmdlet.WriteVerbose(string.Format("Number of licenses <= 500 {0}. No license required", nOfLics));
                    }
                    else
                    {

                        //license code
                        var asm = this.GetType().Assembly;

                        List<string> dirs = new List<string>();
                        dirs.Add(Path.GetDirectoryName(asm.Location));
                        // Searched second, under the ProgramData folder; GetFiles throws if a
                        // searched directory does not exist.
                        dirs.Add(Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Belveza", "CalriZa"));

                        string[] licFiles = null;
                        foreach (var dir in dirs)
                        {
                            cmdlet.WriteVerbose(dir);
                            // The search stops at the first directory with any matching file, so
                            // files in later directories are never examined.
                            licFiles = Directory.GetFiles(dir, "ps4elo*.lic");

                            if (licFiles.Length > 0)
                                break;
                        }

                        if(licFiles.Length == 0)
                        {
                            cmdlet.WriteVerbose("Cannot find any license file in: " + String.Join(", ", dirs));
                        }

                        string licKey = this.IXConnection.Ix.getServerInfo().license.serno;

                        // The split first uses the two-character sequence backslash-n, then a real
                        // LF and then CR, keeping only the first segment; e.g. a serial "Example
                        // Ltd\n1234" with a literal backslash-n yields "Example Ltd".
                        m_customerName = licKey.Split(new string[] { "\\n" }, StringSplitOptions.None)[0];

                        if (m_customerName.Contains("\n"))
                        {
                            m_customerName = m_customerName.Split(new char[] { '\n' })[0];
                        }

                        if (m_customerName.Contains("\r"))
                        {
                            m_customerName = m_customerName.Split(new char[] { '\r' })[0];
                        }

                        if (string.IsNullOrEmpty(m_customerName))
                        {
                            throw new Exception("Unable to get customer name from serial number: " + licKey);
                        }

                       // Files are tried in the order GetFiles returns them, and the first
                       // container whose password equals the customer name wins.
                       foreach (var licFile in licFiles)
                        {
                            if (File.Exists(licFile))
                            {
                                if (LicenseCertificateContainer.IsContainerFile(licFile))
                                {
                                    LicenseCertificateContainer c = LicenseCertificateContainer.FromFile(licFile);

                                    //check password is the customer name
                                    var pwdOK = c.CheckPassword(m_customerName);
                                    cmdlet.WriteVerbose("Checking license file: " + licFile + " --> " + pwdOK);

                                    // Assigned before the password test, so after a failed search
                                    // this holds the last container examined.
                                    m_licContainer = c;

                                    if (pwdOK)
                                    {
                                        m_licenseOk = pwdOK;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // On failure m_licenseOk stays false, so the next call repeats the whole file
                    // search.
                    if(!m_licenseOk)
                    {
                        throw new System.Exception("Cannot verify license of the module calriza. Get valid license key for customer name: " + m_customerName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same connection as IXConnection.
        /// </summary>
        public IXConnection IXConnection90
        {
            get => m_ixConnection;
        }

        PELRIRIOWrapper m_ixWrapper = null;
        public PELRIRIOWrapper IXWrapper
        {
            get
            {
                if (m_ixWrapper == null)
                {
                    // Built outside any lock and from m_ixConnection.Ix; Dispose releases it and
                    // resets the field.
                    m_ixWrapper = new PELRIRIOWrapper(this.m_ixConnection.Ix);
                }

                return m_ixWrapper;
            }
        }

        public string ProfileName
        {
            get => this.m_profileName;
            internal set => this.m_profileName = value;
        }


        public string PluginsException
        {
            get => m_pluginsException;
            internal set => m_pluginsException = value;
        }

        public string PluginsVersion
        {
            get => m_pluginsVersion;
            internal set => m_pluginsVersion = value;
        }

        /// <summary>
        /// True whenever a non-empty plugins version was set.
        /// </summary>
        public bool PluginsInstalled
        {
            get => !string.IsNullOrEmpty(this.m_pluginsVersion);
        }

        private object m_userCacheSyncObject = new object();
        private DateTime? m_userCacheDate = null;
        private UserInfo[] m_userCache = null;
        /// <summary>
        /// Keys compare case-insensitively under the current culture, so command names differing
        /// only in case are stored once.
        /// </summary>
        private Dictionary<string, string> m_usedCommands = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// The cached checkoutUsers result for all users and groups is reloaded when it is null or
        /// at least 10 minutes old; a list loaded at minute 0 is served until minute 10.
        /// </summary>
        public UserInfo[] UserCache
        {
            get
            {
                lock (m_licenseSyncObject)
                {
                    if (m_userCache == null || !m_userCacheDate.HasValue || (DateTime.Now - m_userCacheDate.Value).TotalMinutes >= 10)
                    {
                        m_userCache = this.IXConnection.Ix.checkoutUsers(null, CheckoutUsersC.ALL_USERS_AND_GROUPS, LockC.NO);
                        m_userCacheDate = DateTime.Now;
                    }
                }

                return m_userCache;
            }
        }

        /// <summary>
        /// Nulling the array is enough to force a reload on the next UserCache read, since the date
        /// is ignored when the cache is null.
        /// </summary>
        public void ClearUserCache()
        {
            lock (m_licenseSyncObject)
            {
                if (m_userCache != null)
                {
                    m_userCache = null;
                }
            }
        }

    }

    /// <summary>
    /// Key and Value read and write the wrapped KeyValue directly, so edits show up in that object;
    /// context, group and user live only in this wrapper.
    /// </summary>
    public class IXProfileOpt
    {
        private string m_context = null;
        private string m_groupId = null;
        private KeyValue m_innerData = null;
        private string m_userId = null;

        public IXProfileOpt(KeyValue pd, string userId, string groupId, string context)
        {
            m_innerData = pd;
            m_userId = userId;
            m_groupId = groupId;
            m_context = context;
        }

        public string Context
        {
            get { return m_context; }
            set { m_context = value; }
        }

        public string Key
        {
            get { return m_innerData.key; }
            set { m_innerData.key = value; }
        }

        public string GroupId
        {
            get { return m_groupId; }
            set { m_groupId = value; }
        }

        public string UserId
        {
            get { return m_userId; }
            set { m_userId = value; }
        }

        public string Value
        {
            get { return m_innerData.value; }
            set { m_innerData.value = value; }
        }

        /// <summary>
        /// One tab-indented, CRLF-terminated line per property, in the order shown.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("\tContext := {0}\r\n", this.Context);
            sb.AppendFormat("\tGroupId := {0}\r\n", this.GroupId);
            sb.AppendFormat("\tKey := {0}\r\n", this.Key);
            sb.AppendFormat("\tValue := {0}\r\n", this.Value);
            sb.AppendFormat("\tUserId := {0}\r\n", this.UserId);

            return sb.ToString();
        }
    }


    /// <summary>
    /// Exactly one source is set, depending on the constructor, and IsNewFormat reports which one.
    /// </summary>
    public class IXSubsInfo {
        private SubsInfo m_innerInfo = null;
        private de.elo.ix.client.subs.Substitution m_sub = null;

        public IXSubsInfo(de.elo.ix.client.subs.Substitution sub)
        {
            m_sub = sub;
        }

        public IXSubsInfo(SubsInfo subsInfo)
        {
            m_innerInfo = subsInfo;
        }

        public bool IsNewFormat { get => m_sub != null; }
        public bool Active {
            get
            {
                if (m_sub != null)
                {
                    // For the new format, any status other than the enum's default value counts as
                    // active; the setter affects only the legacy record.
                    if (m_sub.status == default(de.elo.ix.client.subs.SubstitutionStatus))
                        return false;
                    else
                        return true;
                }
                else
                    return m_innerInfo.active;
            }
            set {
                if (m_innerInfo != null)
                    m_innerInfo.active = value;
            }
        }

        public bool CanAccessPostbox
        {
            get
            {
                // Without new-format settings this reports true, and assignments are ignored.
                if (m_sub != null && m_sub.settings != null)
                {
                    return m_sub.settings.canAccessPostbox;
                }
                else
                    return true;
            }
            set {
                if (m_sub != null && m_sub.settings != null)
                    m_sub.settings.canAccessPostbox = value;            
            }
        }


        public bool CanAccessTasks
        {
            get
            {
                if (m_sub != null && m_sub.settings != null)
                {
                    return m_sub.settings.canAccessPersonalTasks;
                }
                else
                    return true;
            }
            set
            {
                if (m_sub != null && m_sub.settings != null)
                    m_sub.settings.canAccessPersonalTasks = value;
            }
        }


        /// <summary>
        /// Legacy records have no guid and return an empty string.
        /// </summary>
        public string Guid {
            get
            {
                if (m_sub != null)
                    return m_sub.guid;
                else
                    return string.Empty;
            }
        }
        public bool InheritRights { 
            get {
                if (m_innerInfo != null)
                    return m_innerInfo.inheritRights;
                else
                {
                    // For the new format, rights count as inherited when at least one group is
                    // listed; the setter changes only legacy records.
                    if (m_sub.groupsToInheritRights != null && m_sub.groupsToInheritRights.Count > 0)
                        return true;
                    else
                        return false;
                }
            }
            set {
                if (m_innerInfo!=null) m_innerInfo.inheritRights = value;
            }
        }

        public int SubsId
        {
            get { return m_sub != null ? m_sub.substituteId : m_innerInfo.subsId; }
            set {
                if (m_sub != null)
                    m_sub.substituteId = value;
                else if (m_innerInfo != null)
                    m_innerInfo.subsId = value; 
            }
        }
        public string SubsName
        {
            get {
                if (m_sub != null)
                    return m_sub.substituteName;
                else if (m_innerInfo != null)
                    return m_innerInfo.subsName;
                else
                    return "";
            }
            set {
                if (m_sub != null)
                    m_sub.substituteName = value;
                else
                    m_innerInfo.subsName = value;
            }
        }
        public string UserName
        {
            get
            {
                if (m_sub != null)
                    return m_sub.userName;
                else
                    return m_innerInfo.userName;
            }
            set
            {
                if (m_sub != null)
                    m_sub.userName = value;
                else
                    m_innerInfo.userName = value;
            }
        }
        /// <summary>
        /// Returns -1 only when neither source is set, e.g. after construction with null.
        /// </summary>
        public int UserId {
            get {
                if (m_sub != null)
                    return m_sub.userId;
                else if (m_innerInfo != null)
                    return m_innerInfo.userId;
                else
                    return -1;
            }
            set {
                if (m_sub != null)
                    m_sub.userId = value;
                else if (m_innerInfo != null)
                    m_innerInfo.userId = value; 
            }
        }

    }

}
