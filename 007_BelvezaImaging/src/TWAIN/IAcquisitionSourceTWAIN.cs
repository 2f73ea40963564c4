/*
 * Adds TWAIN scan settings, typed by TwainDLL enumerations, to the acquisition source contract,
 * plus an integer transfer count.
 */
namespace Belveza.Imaging.TWAIN
{
	public interface IAcquisitionSourceTWAIN : IAcquisitionSource
	{
		TwainDLL.SCANNER_PAGEFORMATS PageFormat
		{
			get;
			set;
		}

		TwainDLL.SCANNER_PIXELTYPES PixelType
		{
			get;
			set;
		}

		TwainDLL.SCANNER_UNITS Unit
		{
			get;
			set;
		}

		TwainDLL.SCANNER_TRANSFER TransferMechanism
		{
			get;
			set;
		}

		int XferCount
		{
			get;
			set;
		}
	}
}
