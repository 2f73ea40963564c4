/*
 * Reads the ACLs of several objects, folds them into one list with the server's combineAcl,
 * optionally drops one entry, and writes the result onto a target object. Every checkout and
 * checkin uses the same SordZ selector. The sources are read without a lock, and the target is
 * locked while it is changed.
 */
using JalteTia;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Merges ELO Access Control lists into one.
    /// </summary>
    [Cmdlet(VerbsData.Merge, "ELOACL")]
    [CmdletDescription("Merge ELO ACL of different objects")]
    public class MergeELOACLCmd: IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "list of ELO objects where")]
        public string[] ObjectIDList
        {
            get;set;
        }

        [Parameter(Mandatory = true, HelpMessage = "target object id within ELO")]
        public string TargetID
        {
            get;set;
        }

        [Parameter(Mandatory = false, HelpMessage = "removes group everyone if it is set." )]
        public SwitchParameter FilterEveryoneGroup
        {
            get;set;
        }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            List<IndexServer.AclItem[]> aclItemSet = new List<IndexServer.AclItem[]>();  
            IndexServer.SordZ sordZAcl = new IndexServer.SordZ(1125899906842624L);
            for (int i = 0; i < ObjectIDList.Length; i++)
            {
                var sord = Connection.IXConnection.Ix.checkoutSord(ObjectIDList[i], sordZAcl, IndexServer.LockC.NO);
                aclItemSet.Add(sord.aclItems);
            }

            IndexServer.AclItem[] sum = aclItemSet[0];

            // Lists are combined pairwise into a running sum: for sources A, B and C, the first
            // pass combines A with B and the second combines that result with C.
            if (aclItemSet.Count > 1)
            {

                for (int i = 0; i < (aclItemSet.Count - 1); i++)
                {
                    IndexServer.CombineAclOptions opt = new IndexServer.CombineAclOptions();

                    IndexServer.CombineAclResult result = this.Connection.IXConnection.Ix.combineAcl(sum, aclItemSet[i + 1], opt);

                    sum = result.sum;
                }
            }
            // Only the first entry with id 9999 is removed; the loop breaks right after Remove,
            // which also keeps the foreach from continuing over a changed list.
            if ( (this.FilterEveryoneGroup.IsPresent && this.FilterEveryoneGroup.ToBool()) && sum.Length > 0)
            {
                List<IndexServer.AclItem> aclList = new List<IndexServer.AclItem>(sum);
                foreach (var aclItem in aclList)
                {
                    if(aclItem.id == 9999)
                    {
                        aclList.Remove(aclItem);
                        break;
                    }
                };
                sum = aclList.ToArray(); 
            }
            IndexServer.Sord t_target = null;
            IndexServer.AclItem[] t_targetAcl = null;

            // t_target is cleared only after a successful checkin. If the assignment or the
            // checkin fails, the finally block checks the target back in with its original ACL. If
            // the checkout itself fails, t_target stays null and nothing is written.
            try
            {
                t_target = this.Connection.IXConnection.Ix.checkoutSord(TargetID, sordZAcl, IndexServer.LockC.YES);
                t_targetAcl = t_target.aclItems;

                t_target.aclItems = sum;

                this.Connection.IXConnection.Ix.checkinSord(t_target, sordZAcl, IndexServer.LockC.YES);
                t_target = null;
            }
            finally
            {
                if(t_target != null)
                {
                    t_target.aclItems = t_targetAcl;
                    this.Connection.IXConnection.Ix.checkinSord(t_target, sordZAcl, IndexServer.LockC.YES);
                }
            }
        }
    }
}
