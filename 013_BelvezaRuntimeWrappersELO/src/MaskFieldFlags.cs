/*
 * Bit flags read and written per mask attribute by GetObjAttribFlags and SetObjAttribFlags; each
 * member is its own bit, so ReadOnly | Invisible gives 0x30.
 */
using System.Runtime.InteropServices;

namespace Belveza.Runtime.Wrappers.ELO
{
	//
	// https://www.elo-integration-doku.de/integration/webhilfe_de/img_gswhilfe/ui_gswhilfe/_hilfeintro.htm
	//
	[ComVisible(true)]
	public enum MaskFieldFlags
	{ 
		OnlyBuzzwds = 0x0001,
		AutoPrependWildcard = 0x0002,
		AutoAppendWildcard = 0x0004,
		NewPageAfterThisLine = 0x0008,
		Invisible = 0x0010,
		ReadOnly = 0x0020,
		ColumnWithHighPriority = 0x0040
	}
}
