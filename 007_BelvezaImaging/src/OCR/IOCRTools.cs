/*
 * COM-visible contract that recognizes fragments within a line range of input text, governed by a
 * settable options object.
 */
using System;
using System.Runtime.InteropServices;

namespace Belveza.Imaging.OCR
{
	[ComVisible(true), Guid("BE6F40D6-2381-4f25-B002-8729EC76F374")]
	public interface IOCRTools
	{
		OCRTextParameterOptions Options { get; set; }

		OCRTextFragmentCollection RecognizeFragments(string inputText, int startLine, int endLine);
	}
}
