/*
 * Wraps an index-server UserInfo so its data can be read and set as named properties. Most
 * properties pass straight through to fields of the wrapped object, and the flag properties decode
 * single bits of flags or flags2. The wrapper keeps no copy: every get and set acts on the
 * UserInfo given to the constructor. On top of that it compares users: IsNewerThan by tStamp,
 * CompareGroups by group membership (resolving group names through checkoutUsers on the stored
 * connection handle), and IsSystemUser or IsCustomUser by GUID prefix.
 */
using JalteTia.IndexServer;
using Newtonsoft.Json;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    public class IXUserInfo
    {
        #region fields

        /// <summary>
        /// Every member except LastModified dereferences this without a null check, so a non-null
        /// UserInfo is a precondition.
        /// </summary>
        private UserInfo m_innerInfo = null;
        /// <summary>
        /// Used only by CompareGroups, to resolve group entries that are not numbers.
        /// </summary>
        private IXConnectionHandle m_connHandle = null;

        #endregion

        #region ctor

        public IXUserInfo(JalteTia.IndexServer.UserInfo uinfo, IXConnectionHandle connHandle)
        {
            this.m_innerInfo = uinfo;
            // NTName, Email, P5 and Action use userProps slots 0, 1, 2 and 3, and P1 to P4 use
            // slots 4 to 7. userProps must therefore hold at least eight entries before these
            // properties are touched.
            this.m_connHandle = connHandle;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// JalteTia.IndexServer.UserInfo object
        /// </summary>
        [JsonIgnore]
        public UserInfo InnerInfo
        {
            // Returns the wrapped object itself; JsonIgnore keeps it out of JSON output.
            get { return this.m_innerInfo; }
        }

        /// <summary>
        /// group/user flag 
        /// </summary>
        public bool IsGroup { get { return this.m_innerInfo.type == 0; } }
        /// <summary>
        /// IsGroup above tests type 0 and this tests type 1, so any other type value makes both
        /// false.
        /// </summary>
        public bool IsUser { get { return this.m_innerInfo.type == 1; } }

        /// <summary>
        /// user with interactive login
        /// </summary>
        public bool IsInteractiveLogin { get { return (this.m_innerInfo.flags2 & 0x00000001) == 0x00000001; } }

        /// <summary>
        /// flag
        /// </summary>
        public bool IsRole { get { return (this.m_innerInfo.flags2 & 0x00004000) == 0x00004000; } }

        /// <summary>
        /// tspamp format to DateTime
        /// </summary>
        public DateTime? LastLoginTime
        {
            get
            {
                DateTime? rtn = new DateTime?();
                if (!String.IsNullOrEmpty(this.m_innerInfo.lastLoginIso))
                {
                    DateTime dt;
                    // Only exactly eight digits in yyyyMMdd form parse. A value with a time part
                    // or separators yields null instead of throwing, as does a missing value.
                    if (DateTime.TryParseExact(this.m_innerInfo.lastLoginIso, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dt))
                    {
                        rtn = new DateTime?(dt);
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// get/set local ID
        /// </summary>
        public String Id { get { return Convert.ToString(this.m_innerInfo.id); } set { this.m_innerInfo.id = Convert.ToInt32(value); } }

        /// <summary>
        /// get/set action flag
        /// </summary>
        [Attributes.CheckSum]
        public String Action { get { return this.m_innerInfo.userProps[3]; } set { this.m_innerInfo.userProps[3] = value; } }

        /// <summary>
        /// get/set username
        /// </summary>
        [Attributes.CheckSum]
        public String UserName { get { return this.m_innerInfo.name; } set { this.m_innerInfo.name = value; } }

        /// <summary>
        /// set password
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Password")]
        public String Password { set { this.m_innerInfo.pwd = value; } }

        /// <summary>
        /// get/set ntname
        /// </summary>
        [Attributes.CheckSum]
        public String NTName { get { return this.m_innerInfo.userProps[0]; } set { this.m_innerInfo.userProps[0] = value; } }

        /// <summary>
        /// get/set email
        /// </summary>
        [Attributes.CheckSum]
        public String Email { get { return this.m_innerInfo.userProps[1]; } set { this.m_innerInfo.userProps[1] = value; } }

        /// <summary>
        /// get/set guid
        /// </summary>
        [Attributes.CheckSum]
        public String Guid { get { return this.m_innerInfo.guid; } set { this.m_innerInfo.guid = value; } }

        /// <summary>
        /// get/set p1
        /// </summary>
        [Attributes.CheckSum]
        public String P1 { get { return this.m_innerInfo.userProps[4]; } set { this.m_innerInfo.userProps[4] = value; } }

        /// <summary>
        /// get/set p2
        /// </summary>
        [Attributes.CheckSum]
        public String P2 { get { return this.m_innerInfo.userProps[5]; } set { this.m_innerInfo.userProps[5] = value; } }

        /// <summary>
        /// get/set p3
        /// </summary>
        [Attributes.CheckSum]
        public String P3 { get { return this.m_innerInfo.userProps[6]; } set { this.m_innerInfo.userProps[6] = value; } }

        /// <summary>
        /// get/set p4
        /// </summary>
        [Attributes.CheckSum]
        public String P4 { get { return this.m_innerInfo.userProps[7]; } set { this.m_innerInfo.userProps[7] = value; } }

        /// <summary>
        /// get/set p5
        /// </summary>
        [Attributes.CheckSum]
        public String P5 { get { return this.m_innerInfo.userProps[2]; } set { this.m_innerInfo.userProps[2] = value; } }

        /// <summary>
        /// get/et LDAPProperties
        /// </summary>
        public IDictionary<string, string> LDAPProperties { get { return this.m_innerInfo.ldapProperties; } set { this.m_innerInfo.ldapProperties = value; } }

        /// <summary>
        /// get/set super id
        /// </summary>
        [Attributes.CheckSum]
        public String SuperiorId
        {
            get
            {
                return Convert.ToString(this.m_innerInfo.superiorId);
            }
            set
            {
                // Convert.ToInt32 turns null into 0 and throws FormatException on non-numeric
                // text; the Id setter behaves the same way.
                this.m_innerInfo.superiorId = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// int array of group ids  
        /// </summary>
        [Attributes.CheckSum]
        public int[] GroupList
        {
            // Hands out and stores the array itself, so changes to its elements show in the
            // wrapped object.
            get { return this.m_innerInfo.groupList; }
            set { this.m_innerInfo.groupList = value; }
        }

        /// <summary>
        /// Get the last modification
        /// </summary> 
        public DateTime? LastModified
        {
            get
            {
                // Null when the wrapped object or its tStamp is missing; otherwise the date is
                // read through ELOTimestamp.
                if (this.m_innerInfo != null && !String.IsNullOrEmpty(this.m_innerInfo.tStamp))
                {
                    // convert
                    ELOTimestamp ts = new ELOTimestamp(this.m_innerInfo.tStamp);
                    return new DateTime?(ts.Date);
                }

                //none
                return new DateTime?();
            }
        }

        /// <summary>
        /// compare modification date with a user info
        /// </summary>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        public Boolean IsNewerThan(IXUserInfo userInfo)
        {
            // userInfo must be non-null. The result is true only when both timestamps exist and
            // this one is strictly later, so equal or missing times give false.
            Boolean newer = false;

            // both must have a value
            if (userInfo.LastModified.HasValue && this.LastModified.HasValue)
            {
                if (this.LastModified.Value > userInfo.LastModified.Value)
                    newer = true;
            }

            // ok
            return newer;
        }

        /// <summary>
        /// compare group membership
        /// </summary>
        /// <param name="compareGroupIds"></param>
        /// <returns></returns>
        public int CompareGroups(String[] compareGroupIds)
        {
            // return value
            int rtn = 0;
            // count is how many requested ids appear in this user's groups, and a null
            // compareGroupIds throws at the loop. The result is 1 if any requested id is missing,
            // -1 if all are present and the user has further groups, and 0 otherwise. For example,
            // groups {1,2,3} with ["1","2"] gives -1, ["1","4"] gives 1 and ["1","2","3"] gives 0.
            int count = 0;
            List<int> groupIdList = new List<int>();

            // collect all group ids
            if (this.m_innerInfo.groupList != null)
                groupIdList.AddRange(this.m_innerInfo.groupList);

            foreach (String id in compareGroupIds)
            {
                int convId = -1;
                // Entries that are not integers are looked up with checkoutUsers using BY_IDS_RAW
                // and LockC.NO, and the id of the first returned user is taken.
                if (!Int32.TryParse(id, out convId))
                {
                    // resolve name to id
                    UserInfo[] urs = this.m_connHandle.IXConnection.Ix.checkoutUsers(new string[] { id }, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
                    convId = urs[0].id;
                }

                // check
                if (groupIdList.Contains(convId))
                {
                    count++;
                }
            }

            // compare
            if (count == compareGroupIds.Length && groupIdList.Count > compareGroupIds.Length)
                rtn = -1;
            else if (count != compareGroupIds.Length)
                rtn = 1;

            // ok
            return rtn;

        }

        /// <summary>
        /// get/set group ids
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Group names")]
        public String[] Groups { get; set; }

        /// <summary>
        /// locked
        /// </summary>
        public bool IsLocked
        {
            get
            {
                // Tests a bit in flags, while the other flag properties test bits in flags2.
                return ((this.m_innerInfo.flags & 0x08000000) == 0x08000000);
            }
        }

        /// <summary>
        /// visible flag
        /// </summary>
        public bool IsVisible
        {
            get { return (this.m_innerInfo.flags2 & 0x00000004) == 0x00000004; }
        }

        /// <summary>
        /// test for only Everyone/empty group
        /// </summary>
        /// <returns></returns>
        public Boolean IsEmptyOrOnlyEveryoneGroup()
        {
            // True for an empty array or for one whose single entry is 9999. Null and any other
            // content give false, so {9999, 5} is false.
            bool rtn = false;

            // group list
            if (this.GroupList != null && this.GroupList.Length > 0)
            {
                if (this.GroupList.Length == 1)
                    if (this.GroupList[0] == 9999)
                        rtn = true;
            }
            else if (this.GroupList != null && this.GroupList.Length == 0)
                rtn = true;

            // ok
            return rtn;
        }

        /// <summary>
        /// system user (built in)
        /// </summary>
        /// <returns></returns>
        public Boolean IsSystemUser()
        {
            bool rtn = false;

            // guid test
            if (!String.IsNullOrEmpty(this.Guid))
            {
                // Only the GUID prefix decides. A null or empty GUID does not count as system, so
                // IsCustomUser is true for it.
                if (this.Guid.StartsWith("(E10E1000-"))
                {
                    rtn = true;
                }
            }

            return rtn;
        }

        /// <summary>
        /// custom user (user defined)
        /// </summary>
        /// <returns></returns>
        public Boolean IsCustomUser()
        {
            return !this.IsSystemUser();
        }

        #endregion
    }
}
