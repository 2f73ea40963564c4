/*
 * A fixed dialog with item and overall progress bars and a cancel button, which calls a method
 * found by reflection once the form starts processing messages. The constructor enables a 10 ms
 * timer. Its first tick turns the timer off and invokes TriggerMethod with Parameters. Set both
 * properties before showing the form. The cancel button is both the accept and the cancel button,
 * so Enter or Escape closes the dialog with Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace Belveza.Forms
{
	public class FormProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Label lblProgressItem;
		private System.Windows.Forms.ProgressBar pbProgressItem;
		private System.Windows.Forms.Label lblProgressOverall;
		private System.Windows.Forms.ProgressBar pbOverall;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer tmrMethod;

		private System.Reflection.MethodInfo m_triggermethod = null;
		private object[] m_params = null;

		public FormProgress()
		{
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		public object[] Parameters 
		{ 
			get { return m_params; }
			set { m_params = value; }
		}
	
		public System.Reflection.MethodInfo TriggerMethod
		{ 
			get { return m_triggermethod; }
			set { m_triggermethod = value; }
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.lblProgressItem = new System.Windows.Forms.Label();
			this.pbProgressItem = new System.Windows.Forms.ProgressBar();
			this.lblProgressOverall = new System.Windows.Forms.Label();
			this.pbOverall = new System.Windows.Forms.ProgressBar();
			this.tmrMethod = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(120, 168);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(152, 24);
			this.cmdCancel.TabIndex = 0;
			this.cmdCancel.Text = "&Abbrechen";
			// 
			// lblProgressItem
			// 
			this.lblProgressItem.Location = new System.Drawing.Point(16, 16);
			this.lblProgressItem.Name = "lblProgressItem";
			this.lblProgressItem.Size = new System.Drawing.Size(280, 16);
			this.lblProgressItem.TabIndex = 1;
			this.lblProgressItem.Text = "Item #x of #y";
			// 
			// pbProgressItem
			// 
			this.pbProgressItem.Location = new System.Drawing.Point(32, 40);
			this.pbProgressItem.Name = "pbProgressItem";
			this.pbProgressItem.Size = new System.Drawing.Size(320, 24);
			this.pbProgressItem.TabIndex = 2;
			// 
			// lblProgressOverall
			// 
			this.lblProgressOverall.Location = new System.Drawing.Point(16, 80);
			this.lblProgressOverall.Name = "lblProgressOverall";
			this.lblProgressOverall.Size = new System.Drawing.Size(280, 16);
			this.lblProgressOverall.TabIndex = 3;
			this.lblProgressOverall.Text = "Overall";
			// 
			// pbOverall
			// 
			this.pbOverall.Location = new System.Drawing.Point(32, 104);
			this.pbOverall.Name = "pbOverall";
			this.pbOverall.Size = new System.Drawing.Size(320, 24);
			this.pbOverall.TabIndex = 4;
			// 
			// tmrMethod
			// 
			this.tmrMethod.Enabled = true;
			this.tmrMethod.Interval = 10;
			this.tmrMethod.Tick += new System.EventHandler(this.tmrMethod_Tick);
			// 
			// FormProgress
			// 
			this.AcceptButton = this.cmdCancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(384, 205);
			this.Controls.Add(this.pbOverall);
			this.Controls.Add(this.lblProgressOverall);
			this.Controls.Add(this.pbProgressItem);
			this.Controls.Add(this.lblProgressItem);
			this.Controls.Add(this.cmdCancel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Progress-Form";
			this.ResumeLayout(false);

		}
		
		private void tmrMethod_Tick(object sender, System.EventArgs e)
		{
			// The timer is turned off before the call so that it fires only once, even if the
			// invoked method pumps messages.
			tmrMethod.Enabled = false;
			// The target is null, so TriggerMethod must be a static method, and Parameters must
			// match its signature.
			if(TriggerMethod != null)
				TriggerMethod.Invoke(null,Parameters);
		}
	}
}
