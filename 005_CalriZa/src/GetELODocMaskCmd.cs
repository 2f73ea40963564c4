/*
 * Fetches document masks from the index server, either one by id or every mask named by a freshly
 * created EditInfo, then filters them by the MaskType flags before writing them. Each mask is
 * checked out in full without a lock. Filtering then runs in two independent steps: system versus
 * custom by GUID prefix, then data organisation. OnlyMaskNames switches the output to each mask's
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.Utils;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELODocMask")]
    [OutputType(typeof(DocMask))]
    [OutputType(typeof(string[]), ParameterSetName = new string[] { "OnlyMaskNames" })]
    public class GetELODocMaskCmd : IXCmdlet
    {
        // When set, only this mask is checked out and the maskNames lookup is skipped, but the
        // MaskType filters still apply to it.
        [Parameter(Mandatory = false, HelpMessage = "Mask id")]
        public string MaskId { get; set; }


        [Parameter(Mandatory = false, HelpMessage = "Only mask names", ParameterSetName = "OnlyMaskNames")]
        public SwitchParameter OnlyMaskNames { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Filter mask types of specific types")]
        public ELOMaskType MaskType { get; set; } = ELOMaskType.All;

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            List<DocMask> maskList = new List<DocMask>();

            if (!string.IsNullOrEmpty(MaskId))
            {
                DocMask mask = Connection.IXConnection.Ix.checkoutDocMask(MaskId, DocMaskC.mbAll, LockC.NO);
                maskList.Add(mask);
            }
            else
            {
                // The created EditInfo is used only for its maskNames list, which supplies the
                // GUIDs of the masks to check out.
                EditInfo searchMask = Connection.IXConnection.Ix.createSord("0", null, new EditInfoZ(1L, new SordZ(0)));

                foreach (MaskName mask in searchMask.maskNames)
                {

                    DocMask fullMask = Connection.IXConnection.Ix.checkoutDocMask(mask.guid, DocMaskC.mbAll, LockC.NO);
                    maskList.Add(fullMask);

                }

            }

            IEnumerable<DocMask> enu = maskList;
            // Masks whose guid starts with this prefix count as system masks; all others count as
            // custom.
            string sysGuidPrefix = "(E10E1000-E100-E100-E100-E10E10";

            // The GUID filter runs only when exactly one of System and Custom is set. With both or
            // neither set, every mask passes this step.
            if (MaskType.HasFlag(ELOMaskType.System) && !MaskType.HasFlag(ELOMaskType.Custom))
            {
                enu = maskList.Where(i => i.guid.StartsWith(sysGuidPrefix));

            }
            else if (MaskType.HasFlag(ELOMaskType.Custom) && !MaskType.HasFlag(ELOMaskType.System))
            {
                enu = maskList.Where(i => !i.guid.StartsWith(sysGuidPrefix));
                
            }

            // Collects the dataOrganisation values to keep: ObjKeys adds 0, Table adds 1 and
            // Aspects adds 2, so Table|Aspects keeps masks with 1 or 2. If none of these flags is
            // set, the list stays empty and no organisation filter is applied.
            List<int> dorgs = new List<int>();
            if(MaskType.HasFlag(ELOMaskType.ObjKeys))
                dorgs.Add(0);

            if (MaskType.HasFlag(ELOMaskType.Table))
                dorgs.Add(1);

            if (MaskType.HasFlag(ELOMaskType.Aspects))
                dorgs.Add(2);

            if (dorgs.Count > 0)
            {
                // Filters enu rather than maskList, so it combines with the GUID filter above.
                enu = enu.Where(i => dorgs.Contains(i.dataOrganisation));

            }

            foreach(DocMask mask in enu)
            {
                if (OnlyMaskNames.ToBool())
                {
                    WriteObject(mask.name);
                }
                else
                {
                    WriteObject(mask);

                }
            }
        }
    }
}
