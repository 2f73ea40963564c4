/*
 * Writes true when GroupId is among the groups of member Id, using direct memberships or, with
 * -Recursive, nested ones, and writes false otherwise. Each returned entry is tested with
 * MatchUserIdOrName, and the loop stops at the first hit.
 */
using JalteTia.IndexServer;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet("Is", "ELOMemberOf")]
    public class IsELOMemberOfCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public string Id { get; set; }
        [Parameter(Mandatory = true)]
        public string GroupId { get; set; }
        [Parameter(Mandatory = false)]
        public SwitchParameter Recursive { get; set; }
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            var result = false;
            var userInfos = Connection.IXConnection.Ix.checkoutUsers(new string[] { Id }, Recursive.ToBool() ? CheckoutUsersC.GROUPS_OF_MEMBER_RECURSIVE : CheckoutUsersC.GROUPS_OF_MEMBER, LockC.NO);
            foreach (var userInfo in userInfos)
            {
                if (userInfo.MatchUserIdOrName(GroupId))
                {
                    result = true;
                    break;
                }
            }
            WriteObject(result);
        }
    }
}
