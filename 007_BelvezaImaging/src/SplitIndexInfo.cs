namespace Belveza.Imaging
{
	/// <summary>Contains information about the requested operations to be performed on a split page.</summary>
	public class SplitIndexInfo
	{
		public int PageIndex{get;set;}		

		public bool SkipPage{get;set;}

		public string OutputFileName{get;set;}
	}

}
