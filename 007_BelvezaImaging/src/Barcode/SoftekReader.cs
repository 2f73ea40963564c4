/*
 * Adapts the SoftekBarcodeNet reader to the BarcodeReader contract as a lazily created singleton.
 * Each ReadBarcodes call builds a new native reader in newReader, configured from the shared
 * m_options, and runs one scan. It then passes the count and the reader to collectBarcodeItems,
 * which copies each hit into a BarcodeResult, disposes the reader and turns a negative count into
 * an exception. Because there is only one instance, option changes made through it apply to every
 * later scan by any caller.
 */
using System;
using System.Collections;
using System.Drawing;
using SoftekBarcodeNet;
namespace Belveza.Imaging.Barcode
{
	public class SoftekReader : BarcodeReader
	{
		private SoftekReader()
		{
		}


		private static SoftekReader					m_singleton;
		#region private methods
		/// <summary>
		/// Hit indexes on the Softek reader run from 1 up to the count, and a count of 0 returns an
		/// empty array.
		/// </summary>
		private BarcodeResult[] collectBarcodeItems(int barcodeCount, SoftekBarcodeNet.BarcodeReader reader) 
		{
			ArrayList	barcodeItems	= new ArrayList();

			if(barcodeCount >= 0) 
			{
				for(int i = 1; i <= barcodeCount; i++) 
				{
					BarcodeResult  item		= new BarcodeResult();

					item.Text				= reader.GetBarString(i);
					item.Page				= reader.GetBarStringPage(i);

					item.BarcodeRect		= reader.GetBarStringRect(i);
					item.Status				= 0; // OK

					// Type strings not listed here leave BarcodeType at its default of None.
					switch(reader.GetBarStringType(i))
					{
						case "CODE39":
							item.BarcodeType	= BarcodeTypes.BarTypeCode39;
							break;
						case "CODE128":
							item.BarcodeType	= BarcodeTypes.BarTypeCode128;
							break;
						case "CODE25":
							item.BarcodeType	= BarcodeTypes.BarTypeI2of5;
							break;
						case "CODABAR":
							item.BarcodeType	= BarcodeTypes.BarTypeCodabar;
							break;
						case "UPCA":
							item.BarcodeType	= BarcodeTypes.BarTypeUpca;
							break;
						case "UPCE":
							item.BarcodeType	= BarcodeTypes.BarTypeUpce;
							break;
						case "EAN8":
							item.BarcodeType	= BarcodeTypes.BarTypeEan8;
							break;
						case "EAN13":
							item.BarcodeType	= BarcodeTypes.BarTypeEan13;
							break;
						case "PATCH":
							item.BarcodeType	= BarcodeTypes.BarTypePatch;
							break;
					}
					barcodeItems.Add(item);
				}
			} 
			else 
			{
				// The reader is disposed before throwing, as it is after collecting on the success
				// path, so each path releases it once.
				reader.Dispose();
				switch(barcodeCount)
				{
					// Code -6 gets its own message; any other negative count is reported with its
					// number.
					case -6: // raScanEvaluation
						throw(new Exception(String.Format("[SOFTEK-BARCODE] Evaluation expired or not valid")));
				}
				throw(new Exception(String.Format("[SOFTEK-BARCODE] Error reading barcode: {0}", barcodeCount)));
			}
			BarcodeResult[] retValue		= new BarcodeResult[barcodeItems.Count];
			barcodeItems.CopyTo(retValue, 0);

			reader.Dispose();

			return retValue;
		}
		private SoftekBarcodeNet.BarcodeReader newReader()
		{
			SoftekBarcodeNet.BarcodeReader		barcodeReader	= new SoftekBarcodeNet.BarcodeReader();

			// These engine settings are fixed; only MultipleRead, the symbology switches and
			// ScanDirection come from m_options.
			barcodeReader.QuietZoneSize			= 0;
			barcodeReader.SkewTolerance			= 0;
			barcodeReader.MinLength				= 4;
			barcodeReader.MinSpaceBarWidth		= 2;
			barcodeReader.MaxLength				= 99;
			
			barcodeReader.MultipleRead			= m_options.ReadMultiple;
			barcodeReader.LineJump				= 1;
			barcodeReader.ColorThreshold		= 128;

			barcodeReader.ReadCodabar			= m_options.HasBarcodeType(BarcodeTypes.BarTypeCodabar);
			barcodeReader.ReadCode128			= m_options.HasBarcodeType(BarcodeTypes.BarTypeCode128);
			barcodeReader.ReadCode25			= m_options.HasBarcodeType(BarcodeTypes.BarTypeI2of5);
			barcodeReader.ReadCode25ni			= m_options.HasBarcodeType(BarcodeTypes.BarTypeNI2of5);
			barcodeReader.ReadCode39			= m_options.HasBarcodeType(BarcodeTypes.BarTypeCode39);
			barcodeReader.ReadEAN13				= m_options.HasBarcodeType(BarcodeTypes.BarTypeEan13);
			barcodeReader.ReadEAN8				= m_options.HasBarcodeType(BarcodeTypes.BarTypeEan8);
			barcodeReader.ReadNumeric			= false;
			barcodeReader.ReadPatchCodes		= m_options.HasBarcodeType(BarcodeTypes.BarTypePatch);
			barcodeReader.ReadPDF417			= m_options.HasBarcodeType(BarcodeTypes.BarTypePDF417);
			barcodeReader.ReadUPCA				= m_options.HasBarcodeType(BarcodeTypes.BarTypeUpca);
			barcodeReader.ReadUPCE				= m_options.HasBarcodeType(BarcodeTypes.BarTypeUpce);
			barcodeReader.ReadQRCode			= m_options.HasBarcodeType(BarcodeTypes.BarTypeQRCode);
			barcodeReader.ReadDataMatrix		= m_options.HasBarcodeType(BarcodeTypes.BarTypeDataMatrix);

			// ScanDirection is a bit sum: left-to-right 1, top-to-bottom 2, right-to-left 4,
			// bottom-to-top 8. LeftToRight plus TopToBottom gives 3, and all four give 15.
			barcodeReader.ScanDirection			= 0;
			if(m_options.HasReadDirection(BarcodeReadDirection.LeftToRight))
				barcodeReader.ScanDirection++; // 1
			if(m_options.HasReadDirection(BarcodeReadDirection.RightToLeft))
				barcodeReader.ScanDirection+=4;// 4
			if(m_options.HasReadDirection(BarcodeReadDirection.TopToBottom))
				barcodeReader.ScanDirection+=2;// 2
			if(m_options.HasReadDirection(BarcodeReadDirection.BottomToTop))
				barcodeReader.ScanDirection+=8;// 8
			return barcodeReader;
		}
		#endregion

		#region public methods

		#region Static Methods
		public static SoftekReader GetInstance() 
		{
			// Created on the first call and reused afterwards; the private constructor goes
			// through the base constructor, so the instance starts with default options.
			if(m_singleton == null) 
			{
				m_singleton	= new SoftekReader();
			}
			return m_singleton;
		}
		#endregion

		#region Instance methods
		public override BarcodeResult[] ReadBarcodes(string fileName)
		{
			SoftekBarcodeNet.BarcodeReader		barcodeReader	= newReader();

			int					barcodeCount	= barcodeReader.ScanBarCode(fileName);
			return collectBarcodeItems(barcodeCount, barcodeReader);
		}
		public override BarcodeResult[] ReadBarcodes(Bitmap bmp) 
		{
			SoftekBarcodeNet.BarcodeReader		barcodeReader	= newReader();

			int					barcodeCount	= barcodeReader.ScanBarCodeFromBitmap(bmp);
			return collectBarcodeItems(barcodeCount, barcodeReader);
		}
		public override BarcodeResult[] ReadBarcodes(System.IntPtr ptrBitmap, bool isDIB)
		{
			SoftekBarcodeNet.BarcodeReader		barcodeReader	= newReader();

			// isDIB chooses the Softek entry point for a packed DIB pointer; otherwise the pointer
			// goes to the bitmap overload.
			int					barcodeCount	= -1;
			if(isDIB)
				barcodeCount	= barcodeReader.ScanBarCodeFromDIB(ptrBitmap);
			else
				barcodeCount	= barcodeReader.ScanBarCodeFromBitmap(ptrBitmap);

			return collectBarcodeItems(barcodeCount, barcodeReader);
		}
		#endregion
		#endregion
	}
}
