/*
 * Turns each "user,rights" string into an ACE, collects the ACEs in one EloACL and writes the
 * ACL's string form once per record. Users are checked against the server unless NoVerification is
 * set. In that case each user must already be a numeric id. A permission right switches the whole
 * ACL to the 12+ format.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Belveza.DMS.EloNativeClient.ELO.Security;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsData.ConvertTo, "ELOACL") ]
    [CmdletDescription("Converts ACE items to an ELO ACL")]
    public class ConvertToELOACLCmd:IXCmdlet
    {
        [Parameter( Mandatory=true ,  
            HelpMessage="ACL items to convert (<userid/username><comma,><rights = RWDELP>")]
        public string[] ACLItems { get; set; }
        [Parameter(Mandatory = false,
            HelpMessage = "Don't check the user name/id against PelriRio")]
        public SwitchParameter NoVerification { get; set; }
        [Parameter(Mandatory = false,
            HelpMessage = "Use ELO12+ ACL format")]
        public SwitchParameter Use12Format { get; set; }
        protected override void ProcessRecord()
        {
            // The base call runs only when verification is on, because only then is the server
            // connection used.
            if (!NoVerification.ToBool())
                base.ProcessRecord();
            EloACL ConstructedACL = new EloACL();
            ConstructedACL.Is12Format = Use12Format.ToBool();

            foreach (string Item in ACLItems)
            {
                EloACE e = new EloACE();
                string User=null;
                string RightsStr = "R";

                // LastIndexOf splits at the final comma, so "a,b,RW" gives user "a,b" and rights
                // "RW". An item with no comma keeps the default read-only right.
                if (Item.Contains(","))
                {
                    User = Item.Substring(0, Item.LastIndexOf(','));
                    RightsStr = Item.Substring(Item.LastIndexOf(',') + 1);
                }
                else
                    User = Item;

                Int32 UserID=0;
                // With verification on, a failed parse is allowed here because the lookup below
                // supplies the id.
                if (!Int32.TryParse(User, out UserID) && NoVerification.ToBool())
                {
                    throw new System.Exception("User id " + User + " is not of type int and verification is not enabled");
                }
                
                if (!NoVerification.ToBool())
                {
                    // Looks the user up by raw id or name. An unknown user returns no entries and
                    // aborts the whole command.
                    UserInfo[] ui = Connection.IXConnection.Ix.checkoutUsers(new String[] { User }, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
                    if (ui.Length > 0)
                        UserID=ui[0].id;
                    else
                        throw new Exception("Invalid user " + User);
                }
                WriteDebug("Before setting rights on ACE (" + RightsStr + ")");
                e.Rights = 0;
                e.UserID = UserID;
                // Letters are matched case-sensitively and in any order, so "RW" and "WR" both
                // give READ|WRITE, while "rw" gives no rights.
                if (RightsStr.Contains("R"))
                    e.Rights |= EloACERights.READ;
                if (RightsStr.Contains("W"))
                    e.Rights |= EloACERights.WRITE;
                if (RightsStr.Contains("L"))
                    e.Rights |= EloACERights.DOWNLOADSTAMPED;
                if (RightsStr.Contains("D"))
                    e.Rights |= EloACERights.DELETE;
                if (RightsStr.Contains("E"))
                    e.Rights |= EloACERights.EDIT;
                if (RightsStr.Contains("P"))
                {
                    e.Rights |= EloACERights.PERMISSION;
                    // Only the ACL flag changes and the switch itself stays off, so later items
                    // enter this branch again.
                    if (!Use12Format.ToBool())
                    {
                        WriteVerbose("Forcing 12+ ACL format, due to permission (P)/Grant");
                        ConstructedACL.Is12Format = true;
                    }
                }
                WriteDebug("Before adding entry");
                ConstructedACL.AddEntry(e);
                WriteDebug("After adding entry");
            }
            WriteDebug("BeforeToString");
            // One string is written per record, holding the entries of all items.
            WriteObject(ConstructedACL.ToString());
            WriteDebug("After ToString");
        }
    }
}
