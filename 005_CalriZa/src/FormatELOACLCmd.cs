/*
 * Turns an ACL string into readable text. Each entry is resolved through the index server to a
 * user name, or to "KEY_" plus a key name, and written as name:rights. All entries are joined with
 * Delimiter into one output string. A lookup that fails gives one of the placeholder parameters
 * instead of stopping the cmdlet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Belveza.DMS.EloNativeClient.ELO.Security;
using Belveza.DMS.EloNativeClient.ELO.Keys;
using JalteTia.IndexServer;

namespace CalriZa
{
    [OutputType(typeof(String))]
    [Cmdlet("Format", "ELOACL")]
    public class FormatELOACLCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "ELO ACL")]
        public String ACL { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Delimiter")]
        public String Delimiter { get; set; } = ",";
        [Parameter(Mandatory = false, HelpMessage = "Place holder for invalid user info")]
        public String InvalidUserPlaceholder { get; set; } = "INVALID_USER";
        [Parameter(Mandatory = false, HelpMessage = "Place holder for invalid key info")]
        public String InvalidKeyPlaceholder { get; set; } = "INVALID_KEY";
        [Parameter(Mandatory = false, HelpMessage = "Place holder for invalid ace entry")]
        public String InvalidACEPlaceholder { get; set; } = "INVALID_ACE";

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            EloACL acl = new EloACL(ACL);
            // The joined text follows the order that SortByUserId leaves the entries in.
            acl.SortByUserId();
            List<String> aceInfos = new List<string>();
            foreach (var aceItem in acl)
            {
                String rights = aceItem.RightsAsString;
                String userOrKeyName = InvalidUserPlaceholder;
                // A non-negative UserID is used before KeyID. When both are negative, the entry
                // counts as an invalid ACE. A failed user checkout leaves InvalidUserPlaceholder.
                if (aceItem.UserID >= 0)
                {
                    try
                    {
                        UserInfo userInfo = Connection.IXConnection.Ix.checkoutUser(
                                aceItem.UserID.ToString(),
                                CheckoutUsersC.BY_IDS_RAW,
                                LockC.NO);
                        userOrKeyName = userInfo.name;
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (aceItem.KeyID >= 0)
                {
                    // Set before the lookup, so a failed key checkout, or an empty result that
                    // makes keys[0] throw, still yields the key placeholder.
                    userOrKeyName = InvalidKeyPlaceholder;

                    try
                    {
                        var keys = Connection.IXConnection.Ix.checkoutKeys(
                            new string[] { aceItem.KeyID.ToString() }, LockC.NO);
                        userOrKeyName = "KEY_" + keys[0].name;
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    userOrKeyName = InvalidACEPlaceholder;
                }

                // For example, a user named "Admin" whose rights text is "R" gives "Admin:R". With
                // the default delimiter, two entries join as "Admin:R,KEY_x:R".
                aceInfos.Add(userOrKeyName + ":" + rights);
            }
            WriteObject(String.Join(Delimiter, aceInfos.ToArray()));
        }

    }
}
