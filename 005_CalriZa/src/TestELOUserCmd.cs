/*
 * Writes true when a user with the given id or name exists and has type 1. The lookup uses the
 * connection's user cache by default, or the server directly with NoCache. Ids can come from the
 * pipeline, which gives one result per input.
 */
using System;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Services;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOUser", ConfirmImpact = ConfirmImpact.Medium)]
    [CmdletDescription("Tests if a user is present in ELO")]
    [global::System.Management.Automation.OutputType(typeof(bool))]
    public class TestELOUserCmd : IXCmdlet
    {
        [Parameter(Position = 0, ValueFromPipeline = true, Mandatory = true, HelpMessage = "User id/name")]
        public string Id { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Don't use user cache")]
        public SwitchParameter NoCache { get; set; }

        protected override void ProcessRecord()
        {                    
            base.ProcessRecord();

            bool ret = false;            
            // Any exception from the cache or the server lookup is swallowed and gives false.
            try
            {
                UserInfo userInfo = null;
                if (!NoCache.ToBool())
                {
                    userInfo = Connection.UserCache.FirstOrDefault(i => i.MatchUserIdOrName(Id));                    
                }
                else
                {
                    userInfo = Connection.IXConnection.Ix.checkoutUser(Id, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
                }

                if (userInfo != null)
                {
                    // An entry found with any other type value still yields false.
                    if (userInfo.type == 1)
                        ret = true;
                }
            }
            catch (Exception) { }

            WriteObject(ret);
        }
    }
}
