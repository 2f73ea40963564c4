/*
 * Field kinds for GetObjAttribType and SetObjAttribType, numbered 0 to 12; they are single
 * choices, not bits, since ISODate | ListEntry (3 | 4) gives 7, another member.
 */
using System.Runtime.InteropServices;

namespace Belveza.Runtime.Wrappers.ELO
{
	//
	// https://www.elo-integration-doku.de/integration/webhilfe_de/img_gswhilfe/ui_gswhilfe/_hilfeintro.htm
	//
	[ComVisible(true)]
	public enum MaskFieldType
	{ 
		Text = 0,
		Date = 1,
		Numerical = 2,
		ISODate = 3,
		ListEntry = 4,
		UserNameField = 5,
		Thesaurus = 6,
		NumericalFixedLength = 7,
		NumericalFixedLength1Decimal = 8,
		NumericalFixedLength2Decimal = 9,
		NumericalFixedLength4Decimal = 10,
		NumericalFixedLength6Decimal = 11,
		ReferenceNumber = 12
	}
}
