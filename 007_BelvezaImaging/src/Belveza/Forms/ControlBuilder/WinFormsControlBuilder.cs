using System;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace Belveza.Forms.ControlBuilder
{
	/// <summary>
	/// Builds the common controls of the tool windows.
	/// </summary>
	public class WinFormsControlBuilder
	{
		/// <summary>
		/// Gives the form a bar manager with one bar on top (Bars[0]): the form's main menu when mainMenu is set,
		/// a tool bar otherwise; with statusBar a status bar at the bottom.
		/// </summary>
		public BarManager InstallBarManager(Form form, bool mainMenu, bool statusBar)
		{
			BarManager manager = new BarManager(form);
			new Bar(manager, mainMenu ? "Main menu" : "Tools", BarDockStyle.Top, mainMenu);
			if (statusBar)
			{
				new Bar(manager, "Status bar", BarDockStyle.Bottom, false);
			}
			return manager;
		}
	}
}
