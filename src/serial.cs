namespace networkMonitor
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class serial : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.TextBox tbSerial;
		private System.Windows.Forms.Button butOk;
		private System.ComponentModel.Container components = null;

		public serial()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The licence check. No key scheme is known, so no serial is accepted and the trial
		/// stays in force.
		/// </summary>
		public bool chkSerial(string sn)
		{
			return false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInfo = new System.Windows.Forms.Label();
			this.tbSerial = new System.Windows.Forms.TextBox();
			this.butOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new System.Drawing.Point(8, 8);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(240, 32);
			this.labelInfo.TabIndex = 0;
			this.labelInfo.Text = "The trial has expired. Please enter your serial.";
			// 
			// tbSerial
			// 
			this.tbSerial.Location = new System.Drawing.Point(8, 44);
			this.tbSerial.Name = "tbSerial";
			this.tbSerial.Size = new System.Drawing.Size(176, 20);
			this.tbSerial.TabIndex = 1;
			// 
			// butOk
			// 
			this.butOk.Location = new System.Drawing.Point(192, 43);
			this.butOk.Name = "butOk";
			this.butOk.Size = new System.Drawing.Size(56, 22);
			this.butOk.TabIndex = 2;
			this.butOk.Text = "OK";
			this.butOk.Click += new System.EventHandler(this.butOk_Click);
			// 
			// serial
			// 
			this.AcceptButton = this.butOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(256, 74);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.tbSerial);
			this.Controls.Add(this.butOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "serial";
			this.Text = "serial";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.serial_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private void butOk_Click(object sender, System.EventArgs e)
		{
			if(tbSerial.Text == "")
				labelInfo.Text = "Please enter a serial.";
			else if(chkSerial(tbSerial.Text))
			{
				FormMain.rgTsfs.SetValue("sn", tbSerial.Text);
				FormMain.rgTsfs.Flush();
			}
			else
				labelInfo.Text = "This serial is not valid.";
		}

		/// <summary>
		/// The window is only shown when the trial has expired, so closing it ends the program.
		/// </summary>
		private void serial_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			FormMain.bClose = true;
		}
	}
}
