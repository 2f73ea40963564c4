using System;
using System.Drawing;
using System.Drawing.Printing;

namespace Belveza.Imaging
{
	/// <summary>
	/// bitmap helpers and printing of image documents
	/// </summary>
	public static class ImageTools
	{
		/// <summary>
		/// copies the bitmap (its active frame) in its own pixel format; null if it can't be copied
		/// </summary>
		public static Bitmap CloneBitmap(Bitmap bmp)
		{
			try
			{
				return bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), bmp.PixelFormat);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// prints the pages minpage..maxpage (1-based) of the document on the named printer ("" = default printer);
		/// sizemode 0 prints in original size, any other value fits each page into the margins
		/// </summary>
		public static bool PrintImage(ImageDocument doc, string printerName, int minpage, int maxpage, int sizemode)
		{
			PrintDocument pd = new PrintDocument();
			if (printerName != "")
				pd.PrinterSettings.PrinterName = printerName;
			if (!pd.PrinterSettings.IsValid || doc == null || doc.FrameCount == 0)
				return false;
			int first = Math.Max(minpage, 1);
			int last = Math.Min(maxpage, doc.FrameCount);
			int page = first;
			int oldFrame = doc.FrameIndex;
			pd.PrintPage += (sender, e) =>
			{
				doc.FrameIndex = page - 1;
				Bitmap bmp = doc.BitmapManager.FrameBitmap;
				Rectangle target;
				if (sizemode == 0)
					target = new Rectangle(e.MarginBounds.X, e.MarginBounds.Y,
						(int)(bmp.Width * 100 / bmp.HorizontalResolution), (int)(bmp.Height * 100 / bmp.VerticalResolution));
				else
				{
					float f = Math.Min((float)e.MarginBounds.Width / bmp.Width, (float)e.MarginBounds.Height / bmp.Height);
					target = new Rectangle(e.MarginBounds.X, e.MarginBounds.Y, (int)(bmp.Width * f), (int)(bmp.Height * f));
				}
				e.Graphics.DrawImage(bmp, target);
				page++;
				e.HasMorePages = page <= last;
			};
			pd.Print();
			doc.FrameIndex = oldFrame;
			return true;
		}
	}
}
