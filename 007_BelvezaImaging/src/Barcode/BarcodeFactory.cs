/*
 * Renders sheets of numbered barcodes into a white bitmap, either as a grid that fills the page's
 * paint rectangle or as one barcode centred on the page. GetPageImage lays out the cells. For each
 * cell it calls OnIncrementNumber to advance the number and build the caption, has BarcodeMaker
 * render the bars, then draws the bars with the caption beneath. The number string is passed by
 * ref from cell to cell, so each cell starts from the previous cell's value.
 */
using System;
using SoftekBarcodeMakerLib2;
using System.Drawing;
using System.Drawing.Imaging;

namespace Belveza.Imaging.Barcode
{
	public class BarcodeFactory
	{
		/// <summary>
		/// Parses the number as Int64, adds one and writes it back, then inserts a hyphen after the
		/// first two characters. For example, "12345" becomes "12346", shown as "12-346". Leading
		/// zeros are lost in the round trip, and a number shorter than two characters makes
		/// Substring throw.
		/// </summary>
		public virtual void OnIncrementNumber(ref string barcodeNumber, ref string displayName, bool skipIncrement) 
		{
			if(!skipIncrement) 
			{
				long number		= Convert.ToInt64(barcodeNumber);
				number++;
				barcodeNumber	= number.ToString();
			}
			displayName	= barcodeNumber.Substring(0, 2) + "-" + barcodeNumber.Substring(2);
		}

		public Bitmap GetPageImage(BarcodePage page, string startNumber) 
		{
			return GetPageImage(page, startNumber, false);
		}
		public Bitmap GetPageImage(BarcodePage page, string startNumber, bool singleBarcode) 
		{
			BarcodeMaker	barcodeMaker	= new BarcodeMaker();
			Bitmap			retBitmap		= new Bitmap((int)page.Width, (int)page.Height);
			Graphics		g				= Graphics.FromImage(retBitmap);

			g.Clear(Color.White);
			retBitmap.SetResolution(page.Resolution, page.Resolution);

			barcodeMaker.Type				= (int)page.Type;

			RectangleF		rect			= page.GetPaintRect();
			// Each cell is the paint rectangle divided by the grid in whole pixels, so a Rows or
			// Cols value of zero throws.
			int				retHeight		= (int)rect.Height / page.Rows;
			int				retWidth		= (int)rect.Width / page.Cols;
			int				loopCount		= 0;
			string			displayText		= "";
			Font			barFont			= new Font("Arial", 14, FontStyle.Regular);

			if(singleBarcode) 
			{
				int			xPos			= (int)page.Width / 2 - retWidth / 2;
				int			yPos			= (int)page.Height / 2 - retHeight / 2;

				Rectangle	borderRect		= new Rectangle(xPos, yPos, retWidth, retHeight);
				// The bar area is inset 20 px on the left, right and top and leaves 100 px free at
				// the bottom. A 400x300 cell gives a 360x200 bar, with the caption box from 230 to
				// 280 px down.
				Rectangle	barRect			= new Rectangle(borderRect.X + 20, borderRect.Y + 20, borderRect.Width - 40, borderRect.Height - 100);
				RectangleF	textRect		= new RectangleF(xPos, yPos + (retHeight - 70), retWidth, 50);

				barcodeMaker.Width			= barRect.Width;
				barcodeMaker.Height			= barRect.Height;

				// loopCount is 0 here, so the increment is skipped and the single barcode always
				// shows startNumber unchanged.
				OnIncrementNumber(ref startNumber, ref displayText, (loopCount++ == 0));

				barcodeMaker.barcode		= startNumber;
				Bitmap					barBitmap		= barcodeMaker.MakeBarcode();

				StringFormat			stringFormat	= new StringFormat(StringFormat.GenericTypographic);
				stringFormat.Alignment		= StringAlignment.Center;
				stringFormat.LineAlignment	= StringAlignment.Center;

				g.DrawImage(barBitmap, barRect);
				g.DrawString(displayText, barFont, Brushes.Black, textRect, stringFormat);

				barBitmap.Dispose();
				stringFormat.Dispose();
			} 
			else 
			{
				for(int y = 0; y < page.Rows; y++) 
				{
					for(int x = 0; x < page.Cols; x++)
					{
						int			xPos			= retWidth * x + (int)rect.X;
						int			yPos			= retHeight * y + (int)rect.Y;

						Rectangle	borderRect		= new Rectangle(xPos, yPos, retWidth, retHeight);
						Rectangle	barRect			= new Rectangle(borderRect.X + 20, borderRect.Y + 20, borderRect.Width - 40, borderRect.Height - 100);
						RectangleF	textRect		= new RectangleF(xPos, yPos + (retHeight - 70), retWidth, 50);

						barcodeMaker.Width			= barRect.Width;
						barcodeMaker.Height			= barRect.Height;

						// Only the first cell skips the increment, so a start of "1000" on a 2x2
						// grid gives 1000, 1001, 1002, 1003, row by row.
						OnIncrementNumber(ref startNumber, ref displayText, (loopCount++ == 0));

						barcodeMaker.barcode		= startNumber;
						Bitmap					barBitmap		= barcodeMaker.MakeBarcode();

						StringFormat			stringFormat	= new StringFormat(StringFormat.GenericTypographic);
						stringFormat.Alignment		= StringAlignment.Center;
						stringFormat.LineAlignment	= StringAlignment.Center;

						g.DrawImage(barBitmap, barRect);
						g.DrawString(displayText, barFont, Brushes.Black, textRect, stringFormat);

						barBitmap.Dispose();
						stringFormat.Dispose();
					}
				}
			}
			g.Dispose();
			barFont.Dispose();

			return retBitmap;
		}

	}
}
