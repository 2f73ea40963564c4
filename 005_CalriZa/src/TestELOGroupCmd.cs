/*
 * Reports whether a group exists, looking it up in the connection's user cache or, with NoCache,
 * directly through checkoutUser. An entry counts only when its type equals GroupUserType, so a
 * matching plain user yields false. Any exception also yields false. Ids can be piped in, giving
 * one result per id.
 */
using JalteTia.IndexServer;
using System;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOGroup")]
    [CmdletDescription("Retrieves Tests if a group is present in ELO")]
    [OutputType(typeof(bool))]
    public class TestELOGroupCmd : IXCmdlet
    {
        private const int GroupUserType = 0;

        [Parameter(Position = 0, ValueFromPipeline = true, Mandatory = true, HelpMessage = "Group id/name")]
        public string Id { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Don't use user cache")]
        public SwitchParameter NoCache { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            bool exists = false;
            try
            {
                UserInfo group = null;

                if (!NoCache.ToBool())
                {
                    // The first cached entry whose id or name matches is taken, so when a user and
                    // a group share a name, the result depends on the cache's enumeration order.
                    group = Connection.UserCache.FirstOrDefault(i => i.MatchUserIdOrName(Id));
                }
                else
                {
                    group = Connection.IXConnection.Ix.checkoutUser(Id, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
                }

                if (group != null)
                {
                    if(group.type == GroupUserType)
                    {
                        exists = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            WriteObject(exists);
        }
    }
}
