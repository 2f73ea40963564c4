// Stand-in for the Softek barcode maker (SoftekBarcodeMakerLib2.BarcodeMaker): the members the
// imaging library calls, drawing the barcode with ZXing.Net.
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace SoftekBarcodeMakerLib2
{
	public class BarcodeMaker
	{
		/// <summary>
		/// symbology: 1 Code 39, 2 Code 128, 4 Interleaved 2 of 5, 16 Codabar, 32 UPC-A, 64 UPC-E,
		/// 128 EAN-8, 256 EAN-13, 1024 PDF417, 2048 QR Code, 4096 Data Matrix
		/// </summary>
		public int Type { get; set; } = 1;
		public int Width { get; set; }
		public int Height { get; set; }
		/// <summary>the text to encode</summary>
		public string barcode { get; set; }

		public Bitmap MakeBarcode()
		{
			BarcodeFormat format;
			switch (Type)
			{
				case 1: format = BarcodeFormat.CODE_39; break;
				case 2: format = BarcodeFormat.CODE_128; break;
				case 4: format = BarcodeFormat.ITF; break;
				case 16: format = BarcodeFormat.CODABAR; break;
				case 32: format = BarcodeFormat.UPC_A; break;
				case 64: format = BarcodeFormat.UPC_E; break;
				case 128: format = BarcodeFormat.EAN_8; break;
				case 256: format = BarcodeFormat.EAN_13; break;
				case 1024: format = BarcodeFormat.PDF_417; break;
				case 2048: format = BarcodeFormat.QR_CODE; break;
				case 4096: format = BarcodeFormat.DATA_MATRIX; break;
				default: throw new ArgumentException("Barcode type not supported: " + Type);
			}
			BarcodeWriter writer = new BarcodeWriter();
			writer.Format = format;
			writer.Options = new EncodingOptions { Width = Width, Height = Height, Margin = 0, PureBarcode = true };
			return writer.Write(barcode);
		}
	}
}
