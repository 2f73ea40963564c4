using System;
using System.Data;
using System.Windows.Forms;
using Belveza.Imaging.TWAIN;

namespace Belveza.Imaging.Forms
{
	/// <summary>
	/// lists the scanner profiles of TWAINClass.ProfileManager
	/// </summary>
	public class FormProfileList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstProfiles;
		private System.Windows.Forms.Button cmdClose;

		public FormProfileList()
		{
			InitializeComponent();
			DataTable profiles = TWAINClass.ProfileManager.GetProfileList();
			lstProfiles.DisplayMember = "name";
			lstProfiles.ValueMember = "id";
			lstProfiles.DataSource = profiles;
		}

		private void InitializeComponent()
		{
			this.lstProfiles = new System.Windows.Forms.ListBox();
			this.cmdClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lstProfiles
			// 
			this.lstProfiles.Location = new System.Drawing.Point(12, 12);
			this.lstProfiles.Name = "lstProfiles";
			this.lstProfiles.Size = new System.Drawing.Size(280, 160);
			this.lstProfiles.TabIndex = 0;
			// 
			// cmdClose
			// 
			this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdClose.Location = new System.Drawing.Point(192, 184);
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.Size = new System.Drawing.Size(100, 24);
			this.cmdClose.TabIndex = 1;
			this.cmdClose.Text = "&Schließen";
			// 
			// FormProfileList
			// 
			this.AcceptButton = this.cmdClose;
			this.CancelButton = this.cmdClose;
			this.ClientSize = new System.Drawing.Size(304, 220);
			this.Controls.Add(this.lstProfiles);
			this.Controls.Add(this.cmdClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormProfileList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Scanner-Profile";
			this.ResumeLayout(false);
		}
	}
}
