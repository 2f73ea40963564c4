using System.Management.Automation;
using Belveza.Parsers.Expressions;
using JalteTia.IndexServer;
using System.Diagnostics;

namespace CalriZa
{
	/// <summary>
	/// exports the available sord types in ELO to a csv file
	/// </summary>
	public class ExportELOSordTypesCmd : IXCmdlet
	{
		#region Parameters



		#endregion

		/// <summary>
		/// Process of data
		/// </summary>
		protected override void ProcessRecord()
		{
			base.ProcessRecord();


        }
	}
}
