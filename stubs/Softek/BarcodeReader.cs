// Stand-in for the Softek barcode reader (SoftekBarcodeNet.BarcodeReader): the members the imaging
// library calls, handing recognition on to ZXing.Net. Settings ZXing has no counterpart for
// (QuietZoneSize, SkewTolerance, MinSpaceBarWidth, LineJump, ColorThreshold, ReadNumeric,
// ReadPatchCodes, ReadCode25ni) are kept but have no effect.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using ZXing;
using ZXing.Common;

namespace SoftekBarcodeNet
{
	public class BarcodeReader : IDisposable
	{
		private class Found
		{
			public string Text;
			public int Page;
			public Rectangle Rect;
			public string Type;
		}

		private List<Found> m_found = new List<Found>();

		public int QuietZoneSize { get; set; }
		public int SkewTolerance { get; set; }
		public int MinLength { get; set; }
		public int MaxLength { get; set; } = 999;
		public int MinSpaceBarWidth { get; set; }
		public bool MultipleRead { get; set; }
		public int LineJump { get; set; }
		public int ColorThreshold { get; set; }
		/// <summary>bit mask: 1 left to right, 2 top to bottom, 4 right to left, 8 bottom to top (0: all)</summary>
		public int ScanDirection { get; set; }

		public bool ReadCodabar { get; set; }
		public bool ReadCode128 { get; set; }
		public bool ReadCode25 { get; set; }
		public bool ReadCode25ni { get; set; }
		public bool ReadCode39 { get; set; }
		public bool ReadEAN13 { get; set; }
		public bool ReadEAN8 { get; set; }
		public bool ReadNumeric { get; set; }
		public bool ReadPatchCodes { get; set; }
		public bool ReadPDF417 { get; set; }
		public bool ReadUPCA { get; set; }
		public bool ReadUPCE { get; set; }
		public bool ReadQRCode { get; set; }
		public bool ReadDataMatrix { get; set; }

		/// <summary>scans every page of an image file; returns the number of barcodes found or -1</summary>
		public int ScanBarCode(string fileName)
		{
			m_found.Clear();
			if (!File.Exists(fileName))
				return -1;
			try
			{
				using (Image img = Image.FromFile(fileName))
				{
					int pages = img.GetFrameCount(FrameDimension.Page);
					for (int i = 0; i < pages; i++)
					{
						img.SelectActiveFrame(FrameDimension.Page, i);
						using (Bitmap page = new Bitmap(img))
							scanPage(page, i + 1);
					}
				}
			}
			catch (Exception)
			{
				return -1;
			}
			return m_found.Count;
		}

		public int ScanBarCodeFromBitmap(Bitmap bmp)
		{
			m_found.Clear();
			using (Bitmap page = new Bitmap(bmp))
				scanPage(page, 1);
			return m_found.Count;
		}

		/// <summary>scans a GDI bitmap handle</summary>
		public int ScanBarCodeFromBitmap(IntPtr hBitmap)
		{
			using (Bitmap bmp = Image.FromHbitmap(hBitmap))
				return ScanBarCodeFromBitmap(bmp);
		}

		/// <summary>scans a packed device independent bitmap (BITMAPINFOHEADER, colour table, bits)</summary>
		public int ScanBarCodeFromDIB(IntPtr dib)
		{
			int headerSize = Marshal.ReadInt32(dib, 0);
			int width = Marshal.ReadInt32(dib, 4);
			int height = Marshal.ReadInt32(dib, 8);
			int bitCount = Marshal.ReadInt16(dib, 14);
			int clrUsed = Marshal.ReadInt32(dib, 32);
			int colors = bitCount <= 8 ? (clrUsed != 0 ? clrUsed : 1 << bitCount) : 0;
			PixelFormat format;
			switch (bitCount)
			{
				case 1: format = PixelFormat.Format1bppIndexed; break;
				case 4: format = PixelFormat.Format4bppIndexed; break;
				case 8: format = PixelFormat.Format8bppIndexed; break;
				case 24: format = PixelFormat.Format24bppRgb; break;
				case 32: format = PixelFormat.Format32bppRgb; break;
				default: return -1;
			}
			int stride = ((width * bitCount + 31) / 32) * 4;
			int rows = Math.Abs(height);
			long bits = dib.ToInt64() + headerSize + colors * 4;
			using (Bitmap bmp = new Bitmap(width, rows, format))
			{
				if (colors > 0)
				{
					ColorPalette pal = bmp.Palette;
					for (int i = 0; i < colors && i < pal.Entries.Length; i++)
					{
						int bgr = Marshal.ReadInt32(dib, headerSize + i * 4);
						pal.Entries[i] = Color.FromArgb((bgr >> 16) & 0xFF, (bgr >> 8) & 0xFF, bgr & 0xFF);
					}
					bmp.Palette = pal;
				}
				// copy the rows; a positive height means the rows are stored bottom-up
				BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, rows), ImageLockMode.WriteOnly, format);
				byte[] row = new byte[Math.Min(stride, Math.Abs(data.Stride))];
				for (int y = 0; y < rows; y++)
				{
					Marshal.Copy(new IntPtr(bits + (long)(height > 0 ? rows - 1 - y : y) * stride), row, 0, row.Length);
					Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row.Length);
				}
				bmp.UnlockBits(data);
				return ScanBarCodeFromBitmap(bmp);
			}
		}

		/// <summary>text of barcode i (1-based)</summary>
		public string GetBarString(int index)
		{
			return m_found[index - 1].Text;
		}

		public int GetBarStringPage(int index)
		{
			return m_found[index - 1].Page;
		}

		public Rectangle GetBarStringRect(int index)
		{
			return m_found[index - 1].Rect;
		}

		/// <summary>type name such as CODE39, CODE128, CODE25, CODABAR, UPCA, UPCE, EAN8, EAN13, PDF417, QRCODE, DATAMATRIX</summary>
		public string GetBarStringType(int index)
		{
			return m_found[index - 1].Type;
		}

		public void Dispose()
		{
			m_found.Clear();
		}

		private List<BarcodeFormat> formats()
		{
			List<BarcodeFormat> f = new List<BarcodeFormat>();
			if (ReadCodabar) f.Add(BarcodeFormat.CODABAR);
			if (ReadCode128) f.Add(BarcodeFormat.CODE_128);
			if (ReadCode25) f.Add(BarcodeFormat.ITF);
			if (ReadCode39) f.Add(BarcodeFormat.CODE_39);
			if (ReadEAN13) f.Add(BarcodeFormat.EAN_13);
			if (ReadEAN8) f.Add(BarcodeFormat.EAN_8);
			if (ReadUPCA) f.Add(BarcodeFormat.UPC_A);
			if (ReadUPCE) f.Add(BarcodeFormat.UPC_E);
			if (ReadPDF417) f.Add(BarcodeFormat.PDF_417);
			if (ReadQRCode) f.Add(BarcodeFormat.QR_CODE);
			if (ReadDataMatrix) f.Add(BarcodeFormat.DATA_MATRIX);
			return f;
		}

		private static string typeName(BarcodeFormat format)
		{
			switch (format)
			{
				case BarcodeFormat.CODE_39: return "CODE39";
				case BarcodeFormat.CODE_128: return "CODE128";
				case BarcodeFormat.ITF: return "CODE25";
				case BarcodeFormat.CODABAR: return "CODABAR";
				case BarcodeFormat.UPC_A: return "UPCA";
				case BarcodeFormat.UPC_E: return "UPCE";
				case BarcodeFormat.EAN_8: return "EAN8";
				case BarcodeFormat.EAN_13: return "EAN13";
				case BarcodeFormat.PDF_417: return "PDF417";
				case BarcodeFormat.QR_CODE: return "QRCODE";
				case BarcodeFormat.DATA_MATRIX: return "DATAMATRIX";
			}
			return format.ToString();
		}

		// a linear code is found on one row: grow its rectangle up and down while the rows still hold its bars
		private static Rectangle barHeight(Bitmap bmp, Rectangle rect)
		{
			int row = Math.Min(rect.Top, bmp.Height - 1);
			int bars = darkPixels(bmp, rect, row);
			int top = row, bottom = row;
			while (top > 0 && darkPixels(bmp, rect, top - 1) * 2 >= bars)
				top--;
			while (bottom < bmp.Height - 1 && darkPixels(bmp, rect, bottom + 1) * 2 >= bars)
				bottom++;
			return Rectangle.FromLTRB(rect.Left, top, rect.Right, bottom + 1);
		}

		private static int darkPixels(Bitmap bmp, Rectangle rect, int y)
		{
			int n = 0;
			for (int x = Math.Max(rect.Left, 0); x < Math.Min(rect.Right, bmp.Width); x++)
				if (bmp.GetPixel(x, y).GetBrightness() < 0.5f)
					n++;
			return n;
		}

		private void scanPage(Bitmap page, int pageNumber)
		{
			List<BarcodeFormat> f = formats();
			if (f.Count == 0)
				return;
			int dir = ScanDirection == 0 ? 15 : ScanDirection;
			if ((dir & 5) != 0)
				decode(page, pageNumber, f, false);
			if ((dir & 10) != 0)
			{
				using (Bitmap turned = (Bitmap)page.Clone())
				{
					turned.RotateFlip(RotateFlipType.Rotate90FlipNone);
					decode(turned, pageNumber, f, true);
				}
			}
		}

		private void decode(Bitmap bmp, int pageNumber, List<BarcodeFormat> f, bool turned)
		{
			ZXing.BarcodeReader reader = new ZXing.BarcodeReader();
			reader.Options = new DecodingOptions { PossibleFormats = f, TryHarder = true };
			Result[] results;
			if (MultipleRead)
				results = reader.DecodeMultiple(bmp);
			else
			{
				Result one = reader.Decode(bmp);
				results = one == null ? null : new Result[] { one };
			}
			if (results == null)
				return;
			foreach (Result r in results)
			{
				bool oneD = (r.BarcodeFormat & BarcodeFormat.All_1D) != 0;
				if (oneD && (r.Text.Length < MinLength || r.Text.Length > MaxLength))
					continue;
				if (m_found.Exists(x => x.Page == pageNumber && x.Text == r.Text && x.Type == typeName(r.BarcodeFormat)))
					continue;
				float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
				foreach (ResultPoint p in r.ResultPoints)
				{
					x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y);
					x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y);
				}
				Rectangle rect = r.ResultPoints.Length == 0 ? Rectangle.Empty
					: Rectangle.FromLTRB((int)x0, (int)y0, (int)Math.Ceiling(x1) + 1, (int)Math.Ceiling(y1) + 1);
				if (oneD && !rect.IsEmpty)
					rect = barHeight(bmp, rect);
				// a page turned clockwise maps (x, y) back to (y, height - 1 - x)
				if (turned)
					rect = new Rectangle(rect.Top, bmp.Width - rect.Right, rect.Height, rect.Width);
				Found item = new Found();
				item.Text = r.Text;
				item.Page = pageNumber;
				item.Type = typeName(r.BarcodeFormat);
				item.Rect = rect;
				m_found.Add(item);
				if (!MultipleRead)
					return;
			}
		}
	}
}
