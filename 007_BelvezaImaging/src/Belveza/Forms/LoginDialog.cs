using System;
using System.Drawing;
using System.Windows.Forms;

namespace Belveza.Forms
{
	/// <summary>
	/// Asks for a user name and a password. An empty user name means: log in with the Windows account (SSO).
	/// </summary>
	public class LoginDialog : Form
	{
		private readonly TextBox txtUserName;
		private readonly TextBox txtPassword;

		public LoginDialog()
		{
			Text = "Login";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(360, 150);

			txtUserName = new TextBox { Name = "txtUserName", Location = new Point(110, 14), Width = 234 };
			txtPassword = new TextBox { Name = "txtPassword", Location = new Point(110, 44), Width = 234, UseSystemPasswordChar = true };
			Label hint = new Label { Text = "Leave the user name empty to log in with SSO.", Location = new Point(16, 76), AutoSize = true };
			Button ok = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(174, 110), Width = 80 };
			Button cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(264, 110), Width = 80 };

			Controls.Add(new Label { Text = "User name", Location = new Point(16, 17), AutoSize = true });
			Controls.Add(txtUserName);
			Controls.Add(new Label { Text = "Password", Location = new Point(16, 47), AutoSize = true });
			Controls.Add(txtPassword);
			Controls.Add(hint);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public string UserName
		{
			get { return txtUserName.Text.Trim(); }
			set { txtUserName.Text = value; }
		}

		public string Password
		{
			get { return txtPassword.Text; }
			set { txtPassword.Text = value; }
		}
	}
}
