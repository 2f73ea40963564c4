/*
 * Returns the metadata of one repository entry as a dictionary. The entry comes from one of three
 * parameter sets: a ready node, a Sord wrapped into a node, or an id read from the server. The
 * switch parameters are folded into one IndexValueType bit set, which GetMetaData receives
 * together with the optional aspect name and line index.
 */
using Belveza.IO.FileSystem;
using Belveza.Management.Windows.SystemNativeWrappers.IO;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.OCR;
using Belveza.Utils;
using System.Collections.Generic;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
	[Cmdlet(VerbsCommon.Get, "ELOMetaData")]
	[OutputType(typeof(Dictionary<string,object>))]
	public class GetELOMetaDataCmd : CalriZa.IXCmdlet
	{
		[Parameter(Mandatory=false)]
		public SwitchParameter ObjKeys{get;set;}

		[Parameter(Mandatory=false)]
		public SwitchParameter AspectValues{get;set;}

		[Parameter(Mandatory=false)]
		public SwitchParameter OmitAspectName{get;set;}

		[Parameter(Mandatory=false)]
		public SwitchParameter ResolveKeywordLists{get;set;}

		[Parameter(Mandatory=true,ParameterSetName="BySord")]
		public Sord Sord{get;set;}

		[Parameter(Mandatory=true,ParameterSetName="ByNode")]
		public Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELORepositoryNode RepNode{get;set;}

		[Parameter(Mandatory=true,ParameterSetName="ById")]
		public string ObjectId{get;set;}

		[Parameter(Mandatory=false)]
		public string AspectName{get;set;}

		[Parameter(Mandatory=false)]
		public int? AspectLineIndex{get;set;}

        [Parameter(Mandatory = false)]
        public SwitchParameter ExpandRelations { get; set; }

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

            var rp = this.RepNode;
			if (rp == null)
			{
                // In the ById set both RepNode and Sord are null, so the node is read by ObjectId.
                // A given Sord is wrapped with SordC.mbAll and the connection's shared wrapper.
                if (this.Sord == null)
                    rp = this.Connection.IXWrapper.ReadNode(this.ObjectId);
                else
                    rp = new ELORepositoryNode(this.Sord, SordC.mbAll, this.Connection.IXWrapper);
			}

			// The flags start empty and are OR-ed together below.
			IndexValueType idxValueType = (IndexValueType)0;
			// Leaving out both ObjKeys and AspectValues selects both, so the default result holds
			// object keys and aspect values. Setting just one of the two narrows the result to
			// that one.
			if (!this.ObjKeys.ToBool() && !this.AspectValues.ToBool())
				idxValueType |= IndexValueType.OBJECT_KEYS | IndexValueType.ASPECT_VALUES;
			else
			{
				if (this.ObjKeys.ToBool())
					idxValueType |= IndexValueType.OBJECT_KEYS;
				if (this.AspectValues.ToBool())
					idxValueType |= IndexValueType.ASPECT_VALUES;
			}

			// The remaining switches add to whichever content selection was made above and do not
			// replace it.
			if (this.OmitAspectName.ToBool())
				idxValueType |= IndexValueType.ONLY_CONTENT_VALUES;
			if (this.ResolveKeywordLists.ToBool())
				idxValueType |= IndexValueType.RESOLVE_KEYWORD_LISTS;
            if (this.ExpandRelations.ToBool())
                idxValueType |= IndexValueType.EXPAND_RELATIONS;

			var metaData = rp.GetMetaData(idxValueType, this.AspectName, this.AspectLineIndex);

			this.WriteObject(metaData);
		}
	}
}
