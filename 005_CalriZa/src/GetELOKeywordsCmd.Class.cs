/*
 * Reads one keyword list by id through a temporary wrapper, which is disposed when the record is
 * done. With Root the list object itself is written, even if it is null. Otherwise its direct
 * children are written one by one, and a null or childless list writes nothing.
 */
using Belveza.IO.FileSystem;
using Belveza.Management.Windows.SystemNativeWrappers.IO;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.OCR;
using Belveza.Utils;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
	[Cmdlet(VerbsCommon.Get, "ELOKeywords")]
	[OutputType(typeof(ELOKeyword))]
	public class GetELOKeywordsCmd : CalriZa.IXCmdlet
	{
		[Parameter(Mandatory=true)]
		public string ItemId{get;set;}

		[Parameter(Mandatory=false)]
		public SwitchParameter Root{get;set;}

		protected override void ProcessRecord()
		{
			base.ProcessRecord();
			using (var ix=this.Connection.CreateIXWrapper())
		 	{
				var kws=ix.GetKeyword(this.ItemId);
				if (this.Root.ToBool())
				{
					this.WriteObject(kws);
				}
				else if (kws!=null && kws.Children.Count>0)
				{
					foreach (var p in kws.Children)
					{
						this.WriteObject(p);					
					}
				}
		  	}
		}
	}
}
