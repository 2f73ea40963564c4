/*
 * Parses an ACL string into ELO ACL entries and turns each entry into an AclItem carrying an id, a
 * type (user, group or key) and an access bit mask. Unless NoVerification is set, each user/group
 * id is looked up on the server to learn whether it is a user and to fill in its name, while keys
 * are only reported. Entries with neither a user nor a key id are skipped with a warning, and all
 * converted items are written out together as one array.
 */
using JalteTia.IndexServer;
using Belveza.DMS.EloNativeClient.ELO.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Converts an ACL string to ELO AclItems
    /// </summary>
    [Cmdlet(VerbsData.ConvertFrom, "ELOACL")]
    [CmdletDescription("Converts ACL to ELO ACL items")]
    [OutputType(typeof(AclItem), typeof(AclItem[]))]
    public class ConvertFromELOACLCmd : IXCmdlet
    {
        /// <summary>
        /// Values stored in AclItem.type; an id with a user id is first typed as group and becomes
        /// user only if the server lookup says so.
        /// </summary>
        private const int AclTypeUser = 0;
        private const int AclTypeGroup = 1;
        private const int AclTypeKey = 10;

        /// <summary>
        /// Distinct bits ORed into AclItem.access, so several rights combine; for example bits 1
        /// and 4 together give 5.
        /// </summary>
        private const int AccessRead = 1;
        private const int AccessWrite = 2;
        private const int AccessDelete = 4;
        private const int AccessEdit = 8;
        private const int AccessPermission = 16;

        /// <summary>
        /// Define ACL items to convert: <userid/username>,<rights = RWDELP>
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "ACL items to convert (<userid/username><comma,><rights = RWDELP>")]
        public string ACLString { get; set; }
        /// <summary>
        /// Try to verify the owner name/user type (user or group)
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Don't check the user name/id against PelriRio")]
        public SwitchParameter NoVerification { get; set; }

        /// <summary>
        /// Process record
        /// </summary>
        protected override void ProcessRecord()
        {
            // With NoVerification the base step is skipped, and in that case nothing below touches
            // Connection.
            if (!NoVerification.ToBool()) base.ProcessRecord();

            var eloacl = new EloACL(ACLString);
            var resultAcl = new List<AclItem>();

            foreach (var ace in eloacl)
            {
                var userId = ace.UserID;
                var keyId = ace.KeyID;
                AclItem aiu = new AclItem();

                // The user id is tested first, so an entry carrying both a user and a key id is
                // treated as a user/group entry.
                if (userId >= 0)
                {
                    aiu.id = userId;
                    aiu.type = AclTypeGroup;                    
                }
                else if (keyId >= 0)
                {
                    aiu.id = keyId;                    
                    aiu.type = AclTypeKey;
                }
                else
                {
                    WriteWarning($"ACE does not contain a user/key id {ace.ToString()}");
                    continue;
                }

                // Without verification a user/group id keeps the group type and gets no name.
                if (!NoVerification.ToBool())
                {
                    if (aiu.type == AclTypeKey)
                    {
                        WriteWarning($"Key found {aiu.id}, {ace.ToString()}");
                    }
                    else
                    {
                        try
                        {
                            // If the lookup throws or returns no rows, the catch below only warns;
                            // the item is still added, typed as group and unnamed.
                            var users = Connection.IXConnection.Ix.checkoutUsers(new string[] { aiu.id.ToString() }, CheckoutUsersC.BY_IDS_RAW, LockC.NO);

                            if (users[0].type == AclTypeUser)
                            {
                                aiu.type = AclTypeUser;
                            }

                            aiu.name = users[0].name;
                        }
                        catch(Exception)
                        {
                            WriteWarning($"Cannot verify user {aiu.id}");
                        }
                    }
                }

                // Map rights

                if (ace.Rights.HasFlag(EloACERights.AddDocument)) aiu.access |= AccessRead;
                // Each set flag on the entry ORs exactly one access bit, so access ends as the sum
                // of the matched bits, or 0 if none match.
                if (ace.Rights.HasFlag(EloACERights.AddFolder)) aiu.access |= AccessWrite;
                if (ace.Rights.HasFlag(EloACERights.ChangeACL)) aiu.access |= AccessPermission;
                if (ace.Rights.HasFlag(EloACERights.Delete)) aiu.access |= AccessDelete;
                if (ace.Rights.HasFlag(EloACERights.Edit)) aiu.access |= AccessEdit;

                resultAcl.Add(aiu);
            }

            // The list goes out as a single array object rather than one pipeline item per
            // AclItem.
            WriteObject(resultAcl.ToArray());
        }
    }
}
