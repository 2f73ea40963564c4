/*
 * Three abstract PowerShell cmdlet bases read, lock or unlock, and create or update user and group
 * records over the index server connection that IXCmdlet exposes as Connection. UserGetCmdlet
 * chooses a checkout mode or a paged search from its switches, wraps each record in IXUserInfo,
 * and filters by timestamp, type and system/custom. It then streams the records to the pipeline or
 * collects them into one JSON file. UserLockCmdlet either calls a registered server function or
 * does a locked checkout, flag edit and checkin for each id. UserSetCmdlet checks out or creates a
 * single record, copies only the supplied parameters onto it while tracking whether anything
 * changed, and checks it in only when needed or forced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Security.AccessControl;
using Newtonsoft.Json;
using System.IO;
using System.Security;

namespace CalriZa
{
    /// <summary>
    /// Shared body of the user and group getter cmdlets. The concrete subclass type (GetELOGroupCmd
    /// or GetELOUserCmd) acts like an implicit switch, so the same parameters give different
    /// defaults depending on which cmdlet runs.
    /// </summary>
    public abstract class UserGetCmdlet : IXCmdlet
    {

        /// <summary>
        /// When Id is null or empty, the checkout mode becomes one of the "all" variants instead of
        /// a lookup by ids; during a search Id is not used at all.
        /// </summary>
        [Parameter(HelpMessage = "User Ids, GUIDs, name or OS Names")]
        public string[] Id { get; set; } = null;
        /// <summary>
        /// Entries without a LastModified value are dropped as soon as this is set, not only
        /// entries older than it.
        /// </summary>
        [Parameter]
        public DateTime? MinTimestamp { get; set; } = null;
        [Parameter]
        public SwitchParameter Groups { get; set; } = new SwitchParameter();
        [Parameter]
        public SwitchParameter Users { get; set; } = new SwitchParameter();
        [Parameter]
        public SwitchParameter UseSearch { get; set; } = false;
        [Parameter]
        public string SearchName { get; set; } = null;
        [Parameter]
        public string FileName { get; set; } = null;
        [Parameter]
        public SwitchParameter System { get; set; } = new SwitchParameter();
        [Parameter]
        public SwitchParameter Custom { get; set; } = new SwitchParameter();
        [Parameter]
        public string SearchDescription { get; set; } = null;

        [Parameter]
        public SwitchParameter Compiled { get; set; } = false;

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // Each pipeline input record runs a complete, independent fetch.
            ExecuteCommand();
        }


        /*
         * main function
         */
        protected void ExecuteCommand()
        {
            // Lookup by the given ids is the default and is replaced below when there are no ids
            // or when group members are requested.
            JalteTia.IndexServer.CheckoutUsersZ checkoutCmd = Compiled ? JalteTia.IndexServer.CheckoutUsersC.BY_IDS : JalteTia.IndexServer.CheckoutUsersC.BY_IDS_RAW;

            bool includeGroups = this is GetELOGroupCmd || Groups; // For a "Get-ELOGroup" or if the parameter "Groups" is passed.
            bool includeUsers = this is GetELOUserCmd || Users; // For a "Get-ELOUser" or if the parameter "Users" is passed.

            if (Id == null || Id.Length == 0)
            {
                // Without ids, a plain getter with neither Groups nor Users still falls into the
                // final else, because the subclass check has already set one of the two flags.
                if (includeGroups && includeUsers)
                    checkoutCmd = Compiled ? JalteTia.IndexServer.CheckoutUsersC.ALL_USERS : JalteTia.IndexServer.CheckoutUsersC.ALL_USERS_AND_GROUPS_RAW;
                else if (includeGroups)
                    checkoutCmd = Compiled ? JalteTia.IndexServer.CheckoutUsersC.ALL_GROUPS : JalteTia.IndexServer.CheckoutUsersC.ALL_GROUPS_RAW;
                else // includeUsers
                    checkoutCmd = Compiled ? JalteTia.IndexServer.CheckoutUsersC.ALL_USERS : JalteTia.IndexServer.CheckoutUsersC.ALL_USERS_RAW;
            }

            // The member mode overrides whatever the id check chose. Recursive is honoured only
            // together with Members.
            if (this is GetELOGroupCmd)
            {
                var cmd = (GetELOGroupCmd)this;

                if (cmd.Members.IsPresent)
                {
                    // Auswertung welchen Parameter 
                    if (cmd.Recursive.IsPresent && cmd.Recursive.ToBool())
                        checkoutCmd = Compiled ? JalteTia.IndexServer.CheckoutUsersC.MEMBERS_OF_GROUP_RECURSIVE : JalteTia.IndexServer.CheckoutUsersC.MEMBERS_OF_GROUP_RECURSIVE_RAW;
                    else
                        checkoutCmd = Compiled ? JalteTia.IndexServer.CheckoutUsersC.MEMBERS_OF_GROUP : JalteTia.IndexServer.CheckoutUsersC.MEMBERS_OF_GROUP_RAW;
                }
            }

            // Default settings for the search function
            var findObj = new JalteTia.IndexServer.FindUserInfo { returnUserInfoMap = true };
            // findResult stays null on the checkout path, which makes the do/while below run
            // exactly once; on the search path it carries the search id between pages.
            JalteTia.IndexServer.FindResult findResult = null;
            List<IXUserInfo> userInfoList = new List<IXUserInfo>();
            JalteTia.IndexServer.UserInfo[] userInfoArray = null;
            // Page size asked of the server per search call.
            int raster = 200; // standard raster is set to 200
            // Running count of rows already received, passed to findNextUsers as the start index.
            // For example, with 200-row pages it is 0, then 200, then 400.
            int fetchSize = 0;

            // The try/finally makes sure an open server-side search is closed even when a page
            // fails or the pipeline stops.
            try
            {
            do
            {
                // Using search or checkout
                if (UseSearch.IsPresent && UseSearch.ToBool())
                {
                    WriteVerbose("Using search method to get the users ...");
                    // The first pass builds the filter and opens the search; later passes only
                    // continue it by searchId.
                    if (findResult == null)
                    {
                        // Neither user nor group specified, then both are listed anyway.
                        if (!includeUsers || !includeGroups)
                        {
                            // onlyUsers/onlyGroups are set only when exactly one kind is wanted.
                            // When both are wanted, the filter stays open and returns both.
                            if (!includeGroups)
                                findObj.onlyUsers = true;
                            else if (!includeUsers)
                                findObj.onlyGroups = true;
                        }

                        if (!string.IsNullOrEmpty(SearchName))
                            findObj.name = SearchName;
                        if (!string.IsNullOrEmpty(SearchDescription))
                            findObj.desc = SearchDescription;

                        // Later passes reuse this searchId, and the finally block closes it.
                        findResult = Connection.IXConnection.Ix.findFirstUsers(findObj, raster);
                    }
                    else
                    {
                        findResult = Connection.IXConnection.Ix.findNextUsers(findResult.searchId, fetchSize, raster);
                    }

                    // A page can arrive without a userInfos map; it is then handled as an empty
                    // page so the filtering below still runs and the loop ends on moreResults.
                    if (findResult.userInfos != null)
                    {
                        WriteVerbose($"User Infos from search results ({findResult.userInfos.Count.ToString()})");
                        fetchSize += findResult.userInfos.Count;
                        // Only the map values are used; the keys are discarded.
                        userInfoArray = findResult.userInfos.Values.ToArray();
                    }
                    else
                    {
                        WriteVerbose($"No user results from findUsers ({JsonConvert.SerializeObject(findObj, Formatting.None)})");
                        userInfoArray = new JalteTia.IndexServer.UserInfo[0];
                    }
                }
                else
                {
                    WriteVerbose("Using checkoutUsers to get the user list ...");
                    // The checkout path reads without a lock, so no matching release call is
                    // needed.
                    userInfoArray = Connection.IXConnection.Ix.checkoutUsers(Id, checkoutCmd, JalteTia.IndexServer.LockC.NO);
                }

                // Wrap user info objects into own PowerShell class, filtered by last modification timestamp
                List<IXUserInfo> userInfoListTemp = new List<IXUserInfo>();
                IEnumerable<IXUserInfo> userInfoQuery = null;

                WriteVerbose("Filtering users on last modified ...");
                foreach (JalteTia.IndexServer.UserInfo ui in userInfoArray)
                {
                    // Null slots in the returned array are skipped rather than wrapped.
                    if (ui == null)
                        continue;

                    var x = new IXUserInfo(ui, Connection);

                    if (MinTimestamp.HasValue)
                    {
                        // With MinTimestamp set, a record of unknown modification time cannot be
                        // compared, so it is excluded.
                        if (!x.LastModified.HasValue)
                            continue;
                        // Ticks are compared raw, so DateTimeKind is not taken into account.
                        if (x.LastModified.Value.Ticks < MinTimestamp.Value.Ticks)
                            continue;
                    }

                    userInfoListTemp.Add(x);
                }

                // Cast with which queries can then be carried out
                userInfoQuery = userInfoListTemp;

                // Filtering on user and group required?
                WriteVerbose("Filtering users on type and system/custom ...");
                // A switch counts only when it is present and true, so -System:$false behaves like
                // leaving it out.
                bool includeSystem = this.System.IsPresent ? this.System.ToBool() : false;
                bool includeCustom = this.Custom.IsPresent ? this.Custom.ToBool() : false;

                // Runs only when one kind is excluded. It keeps entries whose IsUser equals the
                // user flag or whose IsGroup equals the group flag.
                if (!includeUsers || !includeGroups)
                    userInfoQuery = userInfoListTemp.Where(i => i.IsUser == includeUsers || i.IsGroup == includeGroups);

                // Filtering System and/or Custom users?
                if (includeSystem != includeCustom)
                    userInfoQuery = userInfoQuery.Where(i => i.IsSystemUser() == includeSystem || i.IsCustomUser() == includeCustom);

                // The LINQ filters are lazy, so they are evaluated here, once per page.
                if (!string.IsNullOrEmpty(FileName)) // Save User Infos in a text file
                {
                    foreach (IXUserInfo ui in userInfoQuery)
                        userInfoList.Add(ui);
                }
                else // pass results back to the pipeline
                {
                    foreach (IXUserInfo ui in userInfoQuery)
                        WriteObject(ui);
                }

            } while (findResult != null && findResult.moreResults);
            }
            finally
            {
            // Closes the search opened by findFirstUsers; on the checkout path there is nothing to
            // close.
            if (findResult != null)
                Connection.IXConnection.Ix.findClose(findResult.searchId);
            }

            // Time to write the due results to file, if we have a file name
            if (!string.IsNullOrEmpty(FileName))
            {
                // Overwrites any existing file with an indented JSON array of all collected
                // entries from every page. If nothing matched, an empty array is written.
                File.WriteAllText(FileName, JsonConvert.SerializeObject(userInfoList, Formatting.Indented), Encoding.UTF8);
            }
        }
    }

    /// <summary>
    /// Shared body of the lock and unlock cmdlets. An UnlockELOUserCmd instance unlocks; every
    /// other subclass locks.
    /// </summary>
    public abstract class UserLockCmdlet : IXCmdlet
    {
        [Parameter(HelpMessage = "User Ids, GUIDs, name or OS Names")]
        public string[] Id { get; set; } = null;

        [Parameter(HelpMessage = "Hide in user dialogues")]
        public SwitchParameter Hide { get; set; } = new SwitchParameter();

        [Parameter(HelpMessage = "Show in user dialogues")]
        public SwitchParameter Show { get; set; } = new SwitchParameter();

        [Parameter(HelpMessage = "Apply lock/unlock only for interactive login flag")]
        public SwitchParameter InteractiveLogin { get; set; } = new SwitchParameter();

        [Parameter(HelpMessage = "Combine InteractiveLogin switch with lock/unlock of user")]
        public SwitchParameter Both { get; set; } = new SwitchParameter();

        [Parameter(HelpMessage = "Use the OSGI server function instead of own logic")]
        public SwitchParameter UseServerFunction { get; set; } = new SwitchParameter();

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // Fixes the direction of the operation for the whole call.
            bool doLock = this is UnlockELOUserCmd ? false : true;
            // Set between the locked checkout and the successful checkin, so the finally block
            // knows a server lock may still be held.
            bool inTransaction = false;

            if (Id == null || Id.Length == 0)
            {
                WriteWarning("No user ids given for lock/unlock operation");
                return;
            }

            if (UseServerFunction.ToBool() && doLock)
            {
                for (int i = 0; i < Id.Length; i++)
                {
                    // The server function gets a single id and answers with a JSON string that
                    // SimpleResult parses.
                    string result = Connection.IXConnection.Ix.executeRegisteredFunctionString("RF_SYLERIXTools_OSGI_lockUser", Id[i]);
                    var o = Belveza.Runtime.Wrappers.ELOIndexServerBS.Plugins.SimpleResult.FromJson(result, false, false);
                    // Only an Error response code raises a PowerShell error; any other code is
                    // taken as success and produces no output.
                    if (o.ResponseCode == Belveza.Runtime.Wrappers.ELOIndexServerBS.Plugins.ResponseCode.Error)
                    {
                        var x = new Exception(o.ExceptionText);
                        WriteError(new ErrorRecord(x, string.Format("Error writing user {0}", Id[i]), ErrorCategory.InvalidOperation, Id[i]));
                    }
                }
            }
            else
            {
                for (int i = 0; i < Id.Length; i++)
                {
                    JalteTia.IndexServer.UserInfo[] ui = null;
                    try
                    {
                        // LockC.YES holds the record so no other writer can change it between this
                        // read and the checkin below.
                        ui = Connection.IXConnection.Ix.checkoutUsers(new string[] { this.Id[i] }, JalteTia.IndexServer.CheckoutUsersC.BY_IDS_RAW, JalteTia.IndexServer.LockC.YES);
                        inTransaction = true;

                        if (Show.ToBool())
                        {
                            WriteVerbose(string.Format("Show user {0} in user dialogues.", ui[0].name));
                            // Bit 4 of flags2 controls visibility in user dialogues: it is set to
                            // show the user and cleared to hide them.
                            ui[0].flags2 |= 4;
                        }
                        else if (Hide.ToBool())
                        {
                            WriteVerbose(string.Format("Hide user {0} in user dialogues.", ui[0].name));
                            ui[0].flags2 &= ~4;
                        }

                        if (InteractiveLogin.ToBool())
                        {
                            // Locking clears flags2 bit 1 and unlocking sets it, so this bit runs
                            // in the opposite direction to the lock bit below.
                            if (doLock)
                                ui[0].flags2 &= ~1;
                            else
                                ui[0].flags2 |= 1;
                        }

                        // Execute only if the user lock flag has to be set.
                        if (!InteractiveLogin.ToBool() || Both.ToBool())
                        {
                            // 134217728 is 0x8000000, a single bit in flags. Here it is set to
                            // lock and cleared to unlock.
                            if (doLock)
                                ui[0].flags |= 134217728;
                            else
                                ui[0].flags &= ~134217728;
                        }

                        // Writes the changes and releases the lock in one call; after this, no
                        // release is needed in finally.
                        Connection.IXConnection.Ix.checkinUsers(ui, JalteTia.IndexServer.CheckinUsersC.WRITE, JalteTia.IndexServer.LockC.YES);
                        inTransaction = false;
                    }
                    catch (Exception e)
                    {
                        // The error record targets the failing id, and the loop continues with the
                        // next one.
                        WriteError(new ErrorRecord(e, string.Format("Error writing user {0}", Id[i]), ErrorCategory.InvalidOperation, Id[i]));
                    }
                    finally
                    {
                        // Reached only when the checkout succeeded but the edit or the write
                        // failed. The record is checked in with NOTHING to release the held lock
                        // without saving changes.
                        if (inTransaction)
                        {
                            try
                            {
                                Connection.IXConnection.Ix.checkinUsers(ui, JalteTia.IndexServer.CheckinUsersC.NOTHING, JalteTia.IndexServer.LockC.YES);
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Shared create-or-update logic for the user and group setter cmdlets. Parameters left at null
    /// mean "leave as is". Every real difference is noted in a changed flag, and the server is
    /// written to only when that flag or Force is set.
    /// </summary>
    public abstract class UserSetCmdlet : IXCmdlet
    {
        public UserSetCmdlet()
        {
            // Because Action starts as an empty string and not null, the Action step in
            // ExecuteCommand runs even when the parameter is not passed, and an empty string is
            // written into userProps slot 3.
            Action = string.Empty;
        }

        [Parameter(Mandatory = true, HelpMessage = "User Id, GUID, name or OS Name")]
        public string Id { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Action field for user")]
        public string Action { get; set; }

        [Alias("Name")]
        [Parameter(Mandatory = false, HelpMessage = "User name")]
        public string UserName { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Password")]
        public string Password { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "OS system name")]
        public string NTName { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "E-Mail address")]
        public string Email { get; set; } = null;

        [Alias("P1")]
        [Parameter(Mandatory = false, HelpMessage = "Custom property 1")]
        public string Property1 { get; set; } = null;

        [Alias("P2")]
        [Parameter(Mandatory = false, HelpMessage = "Custom property 2")]
        public string Property2 { get; set; } = null;

        [Alias("P3")]
        [Parameter(Mandatory = false, HelpMessage = "Custom property 3")]
        public string Property3 { get; set; } = null;

        [Alias("P4")]
        [Parameter(Mandatory = false, HelpMessage = "Custom property 4")]
        public string Property4 { get; set; } = null;

        [Alias("P5")]
        [Parameter(Mandatory = false, HelpMessage = "Custom property 5")]
        public string Property5 { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Superior Id")]
        public string SuperiorId { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Group names")]
        public string[] Groups { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Rights as")]
        public string RightsAs { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Unlock user")]
        public SwitchParameter Unlock { get; set; } = false;

        [Parameter(Mandatory = false, HelpMessage = "Show in user list")]
        public bool? Show { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Allow interactive login (default true)")]
        public bool? InteractiveLogin { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Merge the group list")]
        public SwitchParameter AddGroups { get; set; } = false;

        [Parameter(Mandatory = false, HelpMessage = "LDAP properties")]
        public Hashtable LDAPProperties { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Generate new password")]
        public SwitchParameter GenerateNewPassword { get; set; } = new SwitchParameter();

        [Parameter(Mandatory = false, HelpMessage = "force the update of the user")]
        public SwitchParameter Force { get; set; } = new SwitchParameter();

        [Parameter(Mandatory = false, HelpMessage = "name of the package")]
        public string PackageName { get; set; } = null;
        [Parameter(Mandatory = false, HelpMessage = "description for the user")]
        public string Description { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "administrator id for the user")]
        public string AdministratorId { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Show user in user lists")]
        public bool? VisibleInUserLists { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "User rights")]
        public Schema.UserRights? Rights { get; set; } = null;
        [Parameter(Mandatory = false, HelpMessage = "User flags")]
        public Schema.UserRights2? Flags { get; set; } = null;

        protected bool isNull(object val)
        {
            return val == null;
        }

        /// <summary>
        /// Returns val unchanged and only ever sets changed to true, never back to false, so one
        /// shared flag collects changes from many calls. Comparison is ordinal string equality; for
        /// example, "a" against null counts as a change.
        /// </summary>
        protected string setValue(string val, string currentVal, ref bool changed)
        {
            if (val != currentVal)
            {
                changed = true;
            }
            return val;

        }

        /// <summary>
        /// A numeric string is returned as it is without checking on the server, so "42" gives 42.
        /// Any other string is looked up by checkout and gives that record's id. A failed lookup
        /// gives -1, which callers treat as invalid.
        /// </summary>
        protected int resolveUser(string userNameOrId)
        {
            JalteTia.IndexServer.IXConnection ix = Connection.IXConnection;
            int userId = -1;
            if (!int.TryParse(userNameOrId, out userId))
            {
                userId = -1;
                try
                {
                    var uiTemp = Connection.IXConnection.Ix.checkoutUser(userNameOrId, JalteTia.IndexServer.CheckoutUsersC.BY_IDS_RAW, JalteTia.IndexServer.LockC.NO);
                    userId = uiTemp.id;
                }
                catch (Exception)
                {
                }
            }
            return userId;
        }

        [Flags]
        protected enum CommandType
        {
            Auto   = 0x00,
            Add    = 0x01,
            Update = 0x02
        }

        protected void ExecuteCommand(CommandType ct, bool isGroup)
        {
            JalteTia.IndexServer.UserInfo ui = null;
            JalteTia.IndexServer.IXConnection ix = Connection.IXConnection;

            // The initial checkin mode for updates. The Add branch replaces it, and the Update
            // branch may OR in bit 2 for a password change.
            JalteTia.IndexServer.CheckinUsersZ checkinFlag = new JalteTia.IndexServer.CheckinUsersZ(1L);

            // A successful checkout means the record exists, so this becomes an update; any
            // exception during it is taken as "not found" and leads to creation.
            if (ct == CommandType.Auto)
            {
                try
                {
                    if (!string.IsNullOrEmpty(Id))
                    {
                        ui = Connection.IXConnection.Ix.checkoutUser(Id, JalteTia.IndexServer.CheckoutUsersC.BY_IDS_RAW, JalteTia.IndexServer.LockC.NO);
                    }
                    else
                    {
                        ui = Connection.IXConnection.Ix.checkoutUsers(new string[] { Id }, JalteTia.IndexServer.CheckoutUsersC.BY_IDS_RAW, JalteTia.IndexServer.LockC.NO)[0];
                    }
                    ct = CommandType.Update;
                }
                catch (Exception)
                {
                    ct = CommandType.Add;
                }
            }

            bool isChanged = false;
            List<string> whyChanged = new List<string>();

            if (ct == CommandType.Add)
            {
                // From here on, the Add branch starts from a template record and marks it changed,
                // so it is always checked in.
                WriteVerbose("Trying to create new user " + Id);

                isChanged = true;
                ui = Connection.IXConnection.Ix.createUser(RightsAs);
                ui.pwd = Password;
                // For example, "(ABC)" is stored as the GUID and "ABC" as the name.
                if (Id.StartsWith("(") && Id.EndsWith(")"))
                    ui.guid = Id;
                else
                    ui.name = Id;
                // The type field gets 0 for a group and 1 for a user.
                if (isGroup)
                    ui.type = 0;
                else
                    ui.type = 1;
                checkinFlag = JalteTia.IndexServer.CheckinUsersC.NEW_USER;
                // The checkin mode is chosen by the connection's version string prefix. For any
                // version starting with "9.", value 5 is used in place of NEW_USER.
                if (Connection.IXConnection.Version.StartsWith("9."))
                {
                    checkinFlag = new JalteTia.IndexServer.CheckinUsersZ(5L);
                }
            }
            else if (ct == CommandType.Update)
            {
                // Checks the record out again, so the Update path also works when the caller
                // passes Update directly without going through Auto.
                ui = Connection.IXConnection.Ix.checkoutUsers(new string[] { Id }, JalteTia.IndexServer.CheckoutUsersC.BY_IDS_RAW, JalteTia.IndexServer.LockC.NO)[0];

                if (!string.IsNullOrEmpty(RightsAs))
                {
                    // take rights from user <RightsAs>
                    JalteTia.IndexServer.UserInfo[] rightsSource = Connection.IXConnection.Ix.checkoutUsers(new string[] { RightsAs }, JalteTia.IndexServer.CheckoutUsersC.BY_IDS_RAW, JalteTia.IndexServer.LockC.NO);
                    // The flags are copied by value from the RightsAs record; Rights and Flags
                    // parameters applied later can still override them.
                    ui.flags = rightsSource[0].flags;
                    ui.flags2 = rightsSource[0].flags2;
                    isChanged = true;
                }

                if (!string.IsNullOrEmpty(Password))
                {
                    WriteVerbose("Password has been provided");
                    ui.pwd = Password;
                    // Adds bit 2 to the checkin mode, so the new password is part of the write;
                    // with the initial value 1 this gives 3.
                    checkinFlag.bset |= 2L;
                    isChanged = true;
                    whyChanged.Add("Password");
                }


            }


            // Name and description are skipped when empty; the userProps fields below are skipped
            // only when null, so an empty string clears them.
            if (!string.IsNullOrEmpty(UserName))
                ui.name = setValue(UserName, ui.name, ref isChanged);

            if (!string.IsNullOrEmpty(Description))
                ui.desc = setValue(Description, ui.desc, ref isChanged);

            // Custom properties 1 to 5 are stored in userProps slots 4 to 8, in order.
            if (!isNull(Property1)) ui.userProps[4] = setValue(Property1, ui.userProps[4], ref isChanged);
            if (!isNull(Property2)) ui.userProps[5] = setValue(Property2, ui.userProps[5], ref isChanged);
            if (!isNull(Property3)) ui.userProps[6] = setValue(Property3, ui.userProps[6], ref isChanged);
            if (!isNull(Property4)) ui.userProps[7] = setValue(Property4, ui.userProps[7], ref isChanged);
            if (!isNull(Property5)) ui.userProps[8] = setValue(Property5, ui.userProps[8], ref isChanged);

            // Email goes into slot 1, the OS name into slot 0 and Action into slot 3.
            if (!isNull(Email)) ui.userProps[1] = setValue(Email, ui.userProps[1], ref isChanged);
            if (!isNull(NTName)) ui.userProps[0] = setValue(NTName, ui.userProps[0], ref isChanged);
            if (!isNull(Action)) ui.userProps[3] = setValue(Action, ui.userProps[3], ref isChanged);

            if (!string.IsNullOrEmpty(SuperiorId))
            {
                // An unresolvable superior only causes a warning. The remaining changes are still
                // applied and checked in.
                int sid = resolveUser(SuperiorId);
                if (sid == -1)
                {
                    WriteWarning("Superior id [" + SuperiorId + "] is invalid. Ignored");
                }
                else
                {
                    if (ui.superiorId != sid)
                    {
                        ui.superiorId = sid;
                        isChanged = true;
                        whyChanged.Add("SuperiorId");
                    }
                }
            }


            // Same handling as the superior, but the resolved id is stored in the parent field.
            if (!string.IsNullOrEmpty(AdministratorId))
            {
                int aid = resolveUser(AdministratorId);
                if (aid == -1)
                {
                    WriteWarning("Administrator id [" + AdministratorId + "] is invalid. Ignored");
                }
                else
                {
                    if (ui.parent != aid)
                    {
                        ui.parent = aid;
                        isChanged = true;
                        whyChanged.Add("AdministratorId");
                    }
                }
            }

            if (LDAPProperties != null && LDAPProperties.Count > 0)
            {

                // A record without LDAP properties gets an empty map so new keys can be added.
                if (ui.ldapProperties == null)
                    ui.ldapProperties = new Dictionary<string, string>();

                foreach (DictionaryEntry ldapEntry in LDAPProperties)
                {
                    string key = ldapEntry.Key.ToString();


                    bool keyExists = false;
                    bool valueEquals = false;
                    string val1 = null;
                    string val2 = null;

                    // Linear, case-insensitive scan of the existing map. For example, a key "Mail"
                    // finds an existing "mail", and the existing spelling "mail" is then used for
                    // the write.
                    foreach (KeyValuePair<string, string> kvp in ui.ldapProperties)
                    {
                        if (string.Compare(kvp.Key, key, true) == 0)
                        {
                            keyExists = true;

                            // Null values on either side are compared as empty strings, so null
                            // and "" count as equal.
                            val1 = (ldapEntry.Value == null) ? string.Empty : ldapEntry.Value.ToString();
                            val2 = (kvp.Value == null) ? string.Empty : kvp.Value;

                            if (string.Compare(val1, val2) == 0)
                            {
                                valueEquals = true;
                            }

                            key = kvp.Key;
                        }
                    }

                    // A key that is not present leaves valueEquals false and val1/val2 null, so it
                    // is always added and logged with empty values.
                    if (!valueEquals)
                    {
                        whyChanged.Add("LDAP-Prop: " + key + ", " + val1 + " != " + val2);
                        string valStr = string.Empty;
                        if (ldapEntry.Value != null)
                        {
                            valStr = ldapEntry.Value.ToString();
                        }
                        if (keyExists)
                            ui.ldapProperties[key] = valStr;
                        else
                        {
                            ui.ldapProperties.Add(key, valStr);
                        }
                        isChanged = true;
                    }
                }
            }

            if (Rights.HasValue)
            {
                // The word is always assigned; only a real difference marks the record changed.
                if (ui.flags != (int)Rights.Value)
                    isChanged = true;
                ui.flags = (int)Rights.Value;
            }


            // Clears the same 0x8000000 lock bit that the lock cmdlet sets, and counts as a change
            // only if the bit was set.
            if (Unlock.IsPresent && Unlock.ToBool() && (ui.flags & 134217728) != 0)
            {
                ui.flags &= ~134217728;
                isChanged = true;
            }

            if (Flags.HasValue)
            {
                if (ui.flags2 != (int)Flags.Value)
                    isChanged = true;
                ui.flags2 = (int)Flags.Value;
            }

            if (Show.HasValue)
            {
                // Each step flips bit 4 only when its current state differs from the wanted one,
                // so an already matching state is no change. The ^= below clears the bit, since it
                // runs only when the bit is set.
                if (Show.Value && !((ui.flags2 & 4) == 4))
                {
                    ui.flags2 |= 4;
                    isChanged = true;
                }
                else if (!Show.Value && (ui.flags2 & 4) == 4)
                {
                    ui.flags2 ^= 4;
                    isChanged = true;
                }
            }

            if (InteractiveLogin.HasValue)
            {
                // Same pattern for flags2 bit 1, which the lock cmdlet's InteractiveLogin switch
                // also uses.
                if (InteractiveLogin.Value && !((ui.flags2 & 1) == 1))
                {
                    ui.flags2 |= 1;
                    isChanged = true;
                }
                else if (!InteractiveLogin.Value && (ui.flags2 & 1) == 1)
                {
                    ui.flags2 ^= 1;
                    isChanged = true;
                }
            }

            if (VisibleInUserLists.HasValue)
            {
                if (VisibleInUserLists.Value && !((ui.flags2 & 4) == 4))
                {
                    ui.flags2 |= 4;
                    isChanged = true;
                }
                else if (!VisibleInUserLists.Value && (ui.flags2 & 4) == 4)
                {
                    ui.flags2 ^= 4;
                    isChanged = true;
                }
            }

            if (Groups != null)
            {
                // Starts empty for a replacement, or with the current ids when AddGroups merges.
                List<int> gl = new List<int>();
                if (AddGroups.ToBool())
                {
                    if (ui.groupList != null && ui.groupList.Length > 0)
                        gl.AddRange(ui.groupList);
                }

                foreach (string grp in Groups)
                {
                    try
                    {
                        JalteTia.IndexServer.UserInfo[] resultGroups = Connection.IXConnection.Ix.checkoutUsers(new string[] { grp }, JalteTia.IndexServer.CheckoutUsersC.BY_IDS_RAW, JalteTia.IndexServer.LockC.NO);

                        // Duplicate ids are not added twice. Only a newly added id marks a change,
                        // so when merging, groups the record already has produce no change.
                        if (!gl.Contains(resultGroups[0].id))
                        {
                            gl.Add(resultGroups[0].id);
                            isChanged = true;
                        }
                    }
                    catch (Exception)
                    {
                        // A group that cannot be resolved is skipped with a warning, and the rest
                        // of the list is still applied.
                        WriteWarning("Cannot resolve group " + grp);
                    }
                }

                // Without AddGroups, an empty Groups array writes an empty membership list, but it
                // does not set the changed flag by itself.
                ui.groupList = gl.ToArray();
            }

            // The package name is assigned without setting the changed flag, so it is written only
            // together with another change or with Force.
            if (!string.IsNullOrEmpty(PackageName)) ui.packageName = PackageName;


            int[] rv = null;

            // Published as session variables before any write, so scripts can read whether and why
            // the record changed. The reasons list covers only password, superior, administrator
            // and LDAP differences.
            SessionState.PSVariable.Set("ELOUserChanged", isChanged);
            SessionState.PSVariable.Set("ELOChangedReasons", string.Join(", ", whyChanged.ToArray()));

            if (isChanged || Force.ToBool())
            {
                if (Force.ToBool())
                {
                    WriteVerbose("Force switch has been set");
                    var gl = string.Join(", ", (ui.groupList ?? new int[0]).Select(i => i.ToString()).ToArray());
                    WriteVerbose("User groups [" + gl + "]");
                }
                // Written without a lock, because the update path also checked out without one.
                rv = Connection.IXConnection.Ix.checkinUsers(new JalteTia.IndexServer.UserInfo[] { ui }, checkinFlag, JalteTia.IndexServer.LockC.NO);
            }
            else
            {
                WriteVerbose(string.Format("User {0} has not been changed", ui.id));
                // When nothing is written, the existing id is returned so the output has the same
                // shape as after a checkin.
                rv = new int[] { ui.id };
            }
            // Only the first id from the checkin result reaches the pipeline.
            WriteObject(rv[0]);
        }
    }

}
