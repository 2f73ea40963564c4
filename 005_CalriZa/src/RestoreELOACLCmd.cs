/*
 * Restores an object's access control list from its history. The history entries are filtered by
 * user and time range, and the last matching entry with an ACL key supplies the old ACL. That ACL
 * is written back unless it already equals the current one or Simulate is set. A RestoreACLResult
 * is always written, with default values when nothing matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;
using log4net.Config;
using CalriZa.Schema;
using Belveza.Utils;

namespace CalriZa
{
    [Cmdlet(VerbsData.Restore, "ELOACL"), OutputType(typeof(RestoreACLResult))]
    public class RestoreELOACLCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = false)]
        public string UserID { get; set; }

        [Parameter(Mandatory = false)]
        public DateTime? TimestampStart { get; set; }

        [Parameter(Mandatory = false)]
        public DateTime? TimestampEnd { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter Simulate { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter UserNotMatch { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var histLog = this.Connection.IXConnection.Ix.checkoutSordHistory(this.ObjectID);
            RestoreACLResult outResult = new RestoreACLResult();

            // An empty history produces the default result without a warning; only an empty filter
            // result warns.
            if (histLog.Length > 0)
            {
                IList<SordHist> tmpHistory = histLog;

                // A user matches by name ignoring case or by its number as text, such as 42. With
                // UserNotMatch, both name and number must differ.
                if (!string.IsNullOrEmpty(this.UserID))
                {
                    if (this.UserNotMatch.ToBool())
                        tmpHistory = tmpHistory.Where(i => string.Compare(i.userName, this.UserID, true) != 0 && (!i.userNo.ToString().Equals(this.UserID))).ToList();
                    else
                        tmpHistory = tmpHistory.Where(i => string.Compare(i.userName, this.UserID, true) == 0 || (i.userNo.ToString().Equals(this.UserID))).ToList();
                }
                // Both bounds are inclusive and are compared with the parsed local timestamp of
                // each entry.
                if (this.TimestampStart != null)
                {
                    tmpHistory = tmpHistory.Where(i => (i.timeStampLocal.ParseISODate() >= this.TimestampStart)).ToList();
                }
                if (this.TimestampEnd != null)
                {
                    tmpHistory = tmpHistory.Where(i => (i.timeStampLocal.ParseISODate() <= this.TimestampEnd)).ToList();
                }

                if (tmpHistory.Count > 0)
                {
                    bool finished = false;
                    // iterate backwards
                    for (int i = tmpHistory.Count - 1; i >= 0; i--)
                    {
                        // Walking from the end, the first entry whose histKeys contain an ACL key
                        // wins, and entries without one are passed over.
                        var histEntry = tmpHistory[i];
                        if (histEntry.histKeys != null)
                        {
                            var historyMatch = histEntry.histKeys.FirstOrDefault(k => k.keyName == "ACL");

                            if (historyMatch != null)
                            {
                                // use the first one
                                string moveBackAcl = historyMatch.keyData;
                                // The same selector is passed to checkout and checkin, so both use
                                // the same field selection.
                                var z = new SordZ(134217728L);
                                var s = this.Connection.IXConnection.Ix.checkoutSord(this.ObjectID, z, LockC.NO);

                                // CurrentACL records the ACL before any change, so the result
                                // shows both sides even when Modified stays false.
                                outResult.CurrentACL = s.acl;
                                outResult.Success = true;
                                outResult.ObjectID = this.ObjectID;
                                outResult.UserName = histEntry.userName;
                                outResult.HistoryEntry = histEntry;
                                outResult.OldACL = moveBackAcl;
                                outResult.Timestamp = histEntry.timeStampLocal;

                                // The comparison is case-sensitive. Equal ACLs leave Modified
                                // false and skip the checkin.
                                if (string.Compare(s.acl, moveBackAcl) != 0)
                                {
                                    s.acl = moveBackAcl;
                                    outResult.Modified = true;
                                    if (!this.Simulate.ToBool())
                                    {
                                        this.Connection.IXConnection.Ix.checkinSord(s, z, LockC.NO);
                                    }
                                    else
                                    {
                                        // Simulate stops only the checkin; s.acl and Modified are
                                        // still set as in a real run.
                                        outResult.Simulated = true;
                                    }
                                }

                                finished = true;
                            }
                        }

                        if (finished)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    this.WriteWarning("No history entries matching the criteria");
                }
            }

            this.WriteObject(outResult);
        }
    }
}
