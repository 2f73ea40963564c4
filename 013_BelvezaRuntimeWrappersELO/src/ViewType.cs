/*
 * View numbers passed to SelectView, consecutive from 0 to 8; QueryCurrentView, being 0, is also
 * default(ViewType).
 */
using System.Runtime.InteropServices;

namespace Belveza.Runtime.Wrappers.ELO
{
	//
	// https://www.elo-integration-doku.de/integration/webhilfe_de/img_gswhilfe/ui_gswhilfe/wgs_as_script_befehle_selectview.htm
	//
	[ComVisible(true)]
	public enum ViewType
	{ 
		QueryCurrentView = 0,
		ArchiveView = 1,
		TerminalBoard = 2,
		Postbox = 3,
		Search = 4,
		Reminders = 5,
		Messages = 6,
		Files = 7,
		CheckoutView = 8
	}
}
