/*
 * Control kinds passed to AddAutoDlgControl, numbered from 1, so default(AutoDlgItemType) names no
 * member.
 */
using System.Runtime.InteropServices;

namespace Belveza.Runtime.Wrappers.ELO
{
	//
	// https://www.elo-integration-doku.de/integration/webhilfe_de/img_gswhilfe/ui_gswhilfe/_hilfeintro.htm
	//
	[ComVisible(true)]
	public enum AutoDlgItemType
	{
		Label = 1,
		CheckBox = 2,
		RadioButton = 3,
		EditField = 4
	}
}
