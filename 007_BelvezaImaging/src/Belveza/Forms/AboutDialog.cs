using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Belveza.Forms
{
	/// <summary>
	/// The About box of a program: product, version and copyright of the calling assembly, and the runtime.
	/// </summary>
	public static class AboutDialog
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ShowAbout()
		{
			Assembly assembly = Assembly.GetCallingAssembly();
			string product = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? assembly.GetName().Name;
			string copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty;
			string version = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? assembly.GetName().Version.ToString();

			using (Form form = new Form())
			{
				form.Text = "About " + product;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterScreen;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.ClientSize = new Size(420, 170);

				Label title = new Label { Name = "lblProduct", Text = product, Font = new Font(form.Font.FontFamily, 14F, FontStyle.Bold), Location = new Point(16, 12), AutoSize = true };
				Label details = new Label
				{
					Name = "lblDetails",
					Text = "Version " + version + Environment.NewLine + copyright + Environment.NewLine + Environment.NewLine +
						   "Runtime " + Environment.Version + " on " + Environment.OSVersion.VersionString,
					Location = new Point(16, 48),
					Size = new Size(388, 72)
				};
				Button ok = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(314, 130), Width = 90 };
				form.Controls.AddRange(new Control[] { title, details, ok });
				form.AcceptButton = ok;
				form.CancelButton = ok;
				form.ShowDialog();
			}
		}
	}
}
