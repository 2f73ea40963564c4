using System.Drawing;

namespace Belveza.Imaging.Barcode
{
	/// <summary>
	/// a page of barcode labels: its size in pixels, resolution, label grid and symbology
	/// </summary>
	public class BarcodePage
	{
		// unprintable border of the page
		private const float MarginMillimeters = 10;

		public float Width { get; set; }
		public float Height { get; set; }
		/// <summary>dots per inch</summary>
		public float Resolution { get; set; }
		public BarcodeTypes Type { get; set; }
		public int Rows { get; set; }
		public int Cols { get; set; }

		/// <summary>the area inside the page margins the labels are painted in</summary>
		public RectangleF GetPaintRect()
		{
			float margin = MarginMillimeters / 25.4f * Resolution;
			return new RectangleF(margin, margin, Width - 2 * margin, Height - 2 * margin);
		}
	}
}
