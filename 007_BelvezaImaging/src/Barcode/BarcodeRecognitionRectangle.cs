/*
 * Holds one BarcodeReaderOptions reference, which stays null until it is assigned.
 */
namespace Belveza.Imaging.Barcode
{
	public class BarcodeRecognitionRectangle
	{
		private BarcodeReaderOptions m_options			= null;
		
		public BarcodeRecognitionRectangle()
		{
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
