/*
 * Bit values for CheckPage's mode; ORing both gives 0x03, and 0 names no member.
 */
using System.Runtime.InteropServices;

namespace Belveza.Runtime.Wrappers.ELO
{
	//
	// https://www.elo-integration-doku.de/integration/webhilfe_de/img_gswhilfe/ui_gswhilfe/_hilfeintro.htm
	//
	[ComVisible(true)]
	public enum CheckPageMode
	{ 
		CheckForEmptyPages = 0x01,
		CheckForDelimiterPages = 0x02
	}
}
