/*
 * Writes a fixed set of link keys onto repository objects, either one object by id or every hit of
 * a search, and outputs the path built for each. ProcessRecord chooses the source: a given search
 * id, a registered-function search built from SearchMaskName, or ObjectID. Search hits are read in
 * pages of 200, and each is passed to ProcessSingleID, which locks, edits and checks in one
 * object. A failure there becomes a warning plus an unlock, so the batch goes on.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System;
using System.Management.Automation;
using System.Security.Cryptography;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace CalriZa
{
	[Cmdlet("Set", "ELOKeywordingForSAP")]
	public class SetELOKeywordingForSAP : IXCmdlet
	{
        public SetELOKeywordingForSAP()
        {
			DocIDPrefix = "ELO";
			SAPLinkVersion = "0046";
		}

		[Parameter(Mandatory=false)]
		public string AddKeys { get; set; }
		[Parameter(Mandatory=false)]
		public string AssignMaskName { get; set; }
		[Parameter(Mandatory=false, ValueFromPipeline=true, HelpMessage="Document ID prefix")]
		public string DocIDPrefix { get; set; }
		[Parameter(Mandatory=false, ValueFromPipeline=true, HelpMessage="Document ID")]
		public string DocID { get; set; }
		[Parameter(Mandatory=false, ValueFromPipeline=true, HelpMessage="Object ID of the object to set")]
		public string ObjectID { get; set; }
		[Parameter(Mandatory=false)]
		public string SearchMaskName { get; set; }
		[Parameter(Mandatory=false)]
		public SwitchParameter Overwrite { get; set; }
		[Parameter(Mandatory=false)]
		public string SAPARObject { get; set; }
		[Parameter(Mandatory=false)]
		public string SAPObjectID { get; set; }
		[Parameter(Mandatory=false)]
		public string SAPObject { get; set; }
		[Parameter(Mandatory=false)]
		public string SAPRepository { get; set; }
		[Parameter(Mandatory=false)]
		public string SAPLinkVersion { get; set; }
		[Parameter(Mandatory=false)]
		public string SearchID { get; set; }

		private string formatSAPDate(DateTime dat)
        {
			return dat.ToString("yyyyMMdd HHmmss");
        }

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			bool ow = false;
			string searchid = null;

			// True only when the switch is given and not set to false, so -Overwrite:$false leaves
			// ow false.
			if (Overwrite.IsPresent && Overwrite.ToBool())
				ow = true;

			FindResult findRes = null;

			// Only one source is used, in this order: SearchID, SearchMaskName, ObjectID. ObjectID
			// is processed at once, while the first two only supply a search id for the paging
			// loop.
			if (!string.IsNullOrEmpty(SearchID))
            {
				searchid = SearchID;
			}
			else if (!string.IsNullOrEmpty(SearchMaskName))
            { 
				var findInfo = new FindInfo();
				findInfo.findByRegisteredFunction = new FindByRegisteredFunction();
				findInfo.findByRegisteredFunction.functionName = "RF_SWXTools_emptyField";
				findInfo.findByRegisteredFunction.args = new Any();
				findInfo.findByRegisteredFunction.args.type = 1002;
				findInfo.findByRegisteredFunction.args.anyArray = new Any[]
				{
					new Any(){ stringValue = SearchMaskName,  type = 8 },
					new Any(){ stringValue = "SAPPATH", type = 8 }
				};
				// Only the search id is kept from this call; the loop below requests hits again
				// from index 0.
				findRes = Ix.findFirstSords(findInfo, 0, SordC.mbOnlyId);
				searchid = findRes.searchId;
			}
			else if (!string.IsNullOrEmpty(ObjectID))
            {
				ProcessSingleID(ObjectID, ow);
				
            }

			if (!string.IsNullOrEmpty(searchid))
			{
				int ix = 0;
				// Each pass asks for up to 200 hits starting at ix, and ix advances by the number
				// returned (0, 200, 400 …). The loop ends when moreResults is false.
				while (true)
				{
					findRes = Ix.findNextSords(searchid, ix, 200, SordC.mbLean);

					if (findRes.sords != null)
					{
						foreach (Sord srd in findRes.sords)
						{
							ProcessSingleID(srd.guid, ow);
						}
						ix += findRes.sords.Length;
					}

					if (!findRes.moreResults)
						break;

					searchid = findRes.searchId;
				}

				if (findRes != null)
					Ix.findClose(findRes.searchId);
			}
		}
        protected void ProcessSingleID(string guid, bool overwrite)
        {
			// sord is non-null only between checkout and a successful checkin, which tells the
			// finally block whether the lock must still be released.
			Sord sord = null;
			EditInfo edi = null;

			try
			{
				edi = Ix.checkoutSord(guid, EditInfoC.mbSordDoc, LockC.YES);
				sord = edi.sord;

				if (!string.IsNullOrEmpty(AssignMaskName))
				{
					edi = Ix.changeSordMask(sord, AssignMaskName, EditInfoC.mbSordDoc);
					sord = edi.sord;
				}

				string docid = null;
				// Without DocID, the 36-character GUID text loses its four hyphens and is
				// uppercased, leaving 32 hex digits. A fixed DocID gives every processed object
				// the same path.
				if (!string.IsNullOrEmpty(DocID))
					docid = DocID;
				else
					docid = System.Guid.NewGuid().ToString().Replace("-", "").ToUpper();

				// With SAPRepository "R1", the default prefix and docid "AB12", the path is
				// "R1/ELOAB12/data"; a null repository adds nothing before the slash.
				string path = this.SAPRepository + "/" + this.DocIDPrefix + docid + "/data";


				string ext = null;


				string filename = SordUtils.GetKey(sord, "ELO_FNAME");

				DateTime? crdate = null;
				DateTime? modate = null;
				long? fsize = null;

				// The version's update date, or else its creation date, becomes the modification
				// date. When the creation date has to come from IDateIso instead, no modification
				// date is set and SAPMODATE is skipped.
				if (edi.sord.docVersion != null)
				{
					ext = edi.sord.docVersion.ext;
					if (!string.IsNullOrEmpty(ext))
                    {
						// A leading dot is dropped, so ".PDF" later gives "application/pdf"; an
						// empty extension becomes "bin".
						if (ext.StartsWith("."))
						{
							ext = ext.Substring(1);
						}
					}
					fsize = edi.sord.docVersion.size;
					if (!string.IsNullOrEmpty(edi.sord.docVersion.createDateIso) )
					{
						crdate = ELOTools.ConvertISODate(edi.sord.docVersion.createDateIso);
						modate = crdate;
                    }
					if (!string.IsNullOrEmpty(edi.sord.docVersion.updateDateIso))
                    {
						modate = ELOTools.ConvertISODate(edi.sord.docVersion.updateDateIso);
					}
                }

				if (!crdate.HasValue)
				{
					if (!string.IsNullOrEmpty(edi.sord.IDateIso))
					{
						crdate = ELOTools.ConvertISODate(edi.sord.IDateIso);
					}
				}

				if (string.IsNullOrEmpty(ext))
				{
					ext = "bin";
				}

				SordUtils.SetKey(sord, "SAPALVER", this.SAPLinkVersion, overwrite);
				SordUtils.SetKey(sord, "SAPPRCH", "rucd", overwrite);
				SordUtils.SetKey(sord, "SAPCONT", "application/" + ext.ToLower(), overwrite);
				SordUtils.SetKey(sord, "SAPPATH", path, overwrite);
				SordUtils.SetKey(sord, "IDXSTATUS", "NoIndex", overwrite);
				if (crdate.HasValue)
				{
					SordUtils.SetKey(sord, "SAPCRDATE", this.formatSAPDate(crdate.Value), overwrite);
				}
				if (modate.HasValue)
                {
					SordUtils.SetKey(sord, "SAPMODATE", this.formatSAPDate(modate.Value), overwrite);
				}
				if (!string.IsNullOrEmpty(filename))
				{
					SordUtils.SetKey(sord, "SAPFILEN", filename, overwrite);
				}
				if (fsize.HasValue)
                {
					SordUtils.SetKey(sord, "SAPELODATA", fsize.Value.ToString(), overwrite);
				}
				if (!string.IsNullOrEmpty(this.SAPObject))
				{
					SordUtils.SetKey(sord, "SAP_OBJECT", this.SAPObject, overwrite);
				}
				if (!string.IsNullOrEmpty(this.SAPARObject))
				{
					SordUtils.SetKey(sord, "AR_OBJECT", this.SAPARObject, overwrite);
				}
				if (!string.IsNullOrEmpty(this.SAPObjectID))
				{
					SordUtils.SetKey(sord, "OBJECT_ID", this.SAPObjectID, overwrite);
				}
				if (!string.IsNullOrEmpty(this.AddKeys))
                {
					// AddKeys holds name¶value pairs: "A¶1¶B¶2¶C" sets A to 1 and B to 2, and the
					// unpaired C is ignored because i + 1 must stay below the length.
					var addkeyparts = this.AddKeys.Split('¶');
					for (var i = 0; i + 1 < addkeyparts.Length; i += 2)
                    {
						SordUtils.SetKey(sord, addkeyparts[i], addkeyparts[i + 1], overwrite);
                    }
                }

				// Clearing sord after the checkin keeps the finally block from unlocking again,
				// and the path is output only for objects that were checked in.
				Ix.checkinSord(sord, SordC.mbLean, LockC.YES);
				sord = null;

				WriteObject(path);
			}
			catch (Exception ex)
			{
				WriteWarning("Error setting SAP keywording for " + guid + " --> " + ex.Message);
			}
			finally
			{
				// Runs only when a step after checkout failed, calling checkinSord with
				// mbOnlyUnlock on the sord held at that point.
				if (sord != null)
					Ix.checkinSord(sord, SordC.mbOnlyUnlock, LockC.YES);
			}
		}
	}
}
