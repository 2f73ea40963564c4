using System;
using System.Runtime.InteropServices;

namespace Belveza.Imaging.OCR
{
	[ComVisible(true), Guid("B2C4F6DA-8A9A-4437-AD31-BFF7E9F86030")]
	public interface IOCRTextFragment
	{
		string ClassName { get; }
		float Height { get; set; }
		string Text { get; set; }
		object Value { get; set; }
		float Width { get; set; }
		float X { get; set; }
		float Y { get; set; }

		string GetString(string locale);
	}
}
