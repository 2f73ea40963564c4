/*
 * Pairs a name with a BarcodeReaderOptions set; Options starts as a new instance with default
 * values, while Name starts as null.
 */
namespace Belveza.Imaging.Barcode
{
	public class BarcodeRecognitionProfile
	{
		private string m_name							= null;
		private BarcodeReaderOptions m_options			= new BarcodeReaderOptions();
		public BarcodeRecognitionProfile()
		{
		}
	
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name		= value;
			}
		}
		
		public BarcodeReaderOptions Options
		{
			get
			{
				return m_options;
			}
			set
			{
				m_options	= value;
			}
		}
		
		#region private methods
		
		#endregion
		
	}
}
