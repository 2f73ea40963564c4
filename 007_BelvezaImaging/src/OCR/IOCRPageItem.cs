using System;
using System.Runtime.InteropServices;

namespace Belveza.Imaging.OCR
{
	[ComVisible(true), Guid("7DCDF437-212A-45B2-B58B-3876631D07D3")]
	public interface IOCRPageItem
	{
		OCRBlockCollection Blocks { get; set; }
		int PageIndex { get; set; }
		int Height { get; set; }
		bool IsMissing { get; set; }
		string Text { get; set; }
		int Width { get; set; }
	}
}
