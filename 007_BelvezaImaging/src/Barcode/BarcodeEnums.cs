using System;

namespace Belveza.Imaging.Barcode
{
	/// <summary>barcode symbologies (flags, combined in BarcodeReaderOptions.BarcodeType)</summary>
	[Flags]
	public enum BarcodeTypes
	{
		None = 0,
		BarTypeCode39 = 1,
		BarTypeCode128 = 2,
		BarTypeI2of5 = 4,
		BarTypeNI2of5 = 8,
		BarTypeCodabar = 16,
		BarTypeUpca = 32,
		BarTypeUpce = 64,
		BarTypeEan8 = 128,
		BarTypeEan13 = 256,
		BarTypePatch = 512,
		BarTypePDF417 = 1024,
		BarTypeQRCode = 2048,
		BarTypeDataMatrix = 4096,
		All = 8191
	}

	/// <summary>directions a page is scanned in (flags)</summary>
	[Flags]
	public enum BarcodeReadDirection
	{
		LeftToRight = 1,
		TopToBottom = 2,
		RightToLeft = 4,
		BottomToTop = 8,
		All = 15
	}

	/// <summary>barcode engines behind BarcodeReader.GetInstance</summary>
	public enum BarcodeReaderEngines
	{
		Softek
	}
}
