/*
 * COM-visible contract, under a fixed GUID, for the delimiter and sign strings used with a locale.
 */
using System;
using System.Runtime.InteropServices;

namespace Belveza.Imaging.OCR
{
	[ComVisible(true), Guid("70348C97-A050-44b1-969F-5693DA5447EB")]
	public interface IOCRTextParameterOptions
	{
		string DateDelimiter { get; set; }
		string DecimalDelimiter { get; set; }
		string Locale { get; }
		string NegativeSign { get; set; }
		string PositiveSign { get; set; }
		string ThousandsDelimiter { get; set; }

		/// <summary>
		/// Locale has no setter, so this is the only member here that takes a locale value.
		/// </summary>
		void InitInstance(string locale);
	}
}
