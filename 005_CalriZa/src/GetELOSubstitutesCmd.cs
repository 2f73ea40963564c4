/*
 * Writes index-server substitution records to the pipeline, each wrapped in IXSubsInfo. The loop
 * runs once per Id, or once with a null id when none is given. Each pass first calls checkoutSubs.
 * If that throws, it builds a CheckoutSubstitutionsInfo filter and calls checkoutSubstitutions
 * instead. The filter uses the current id when Id was supplied, otherwise the SubstitutesId list.
 * base.ProcessRecord must run first because it fails when there is no connection.
 */
using JalteTia.IndexServer;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using de.elo.ix.client.subs;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOSubstitutes")]
    public class GetELOSubstitutesCmd : IXCmdlet
    {
        [Parameter(Mandatory=false)]
        public string[] Id { get; set; }

        [Parameter(Mandatory = false)]
        public string[] SubstitutesId { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            IXConnection conn = this.Connection.IXConnection;

            var ids = this.Id;
            // With no Id, a single null entry keeps the loop running exactly once, and
            // checkoutSubs receives null.
            if (ids == null || ids.Length == 0)
                ids = new string[] { null };

            foreach (var id in ids)
            {
                try
                {
                    JalteTia.IndexServer.SubsInfo[] si = conn.Ix.checkoutSubs(id, LockC.NO);
                    foreach (var s in si)
                    {
                        WriteObject(new IXSubsInfo(s));
                    }
                }
                catch (System.Exception ex)
                {
                    // This fallback runs only after checkoutSubs has thrown, and any exception it
                    // raises itself is not caught.
                    var info = new CheckoutSubstitutionsInfo();
                    if (this.Id != null && this.Id.Length > 0)
                    {
                        info.userIds = new List<int>();
                        int uid;
                        // A non-numeric id leaves userIds as an empty list instead of skipping the
                        // filter.
                        if (int.TryParse(id, out uid)) info.userIds.Add(uid);
                    }else if(this.SubstitutesId!=null && this.SubstitutesId.Length>0){
                        info.substituteIds = new List<int>();
                        // SubstitutesId is consulted only when Id is empty, so giving both ignores
                        // SubstitutesId.
                        foreach (var sid in this.SubstitutesId)
                        {
                            int n;
                            // Entries that do not parse as int are dropped silently, e.g.
                            // {"3","x","7"} yields {3,7}.
                            if (int.TryParse(sid, out n)) info.substituteIds.Add(n);
                        }
                    }

                    var res = conn.Ix.checkoutSubstitutions(info, SubstitutionC.mbAll, LockC.NO);
                    foreach (var s in res.substitutions)
                    {
                        WriteObject(new IXSubsInfo(s));
                    }
                }
            }
        }
    }
}
