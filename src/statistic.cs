/*
 * Tool window that shows the chosen adapter and the running download and upload totals kept in
 * FormMain. One 50 ms timer both fades the window toward o through options.fade and rereads those
 * static fields, so the labels follow FormMain without any call from it. Closing is cancelled and
 * the window is only hidden.
 */
namespace networkMonitor
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class statistic : System.Windows.Forms.Form
	{
		/// <summary>
		/// Target opacity, which the window approaches in 0.1 steps.
		/// </summary>
		public double o = 1;

		private System.Windows.Forms.Label labelAdapter;
		private System.Windows.Forms.Label labelDownloaded;
		private System.Windows.Forms.Label labelUploaded;
		private System.Windows.Forms.Timer timerRefresh;
		private System.ComponentModel.IContainer components;

		public statistic()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.components = new System.ComponentModel.Container();
			this.labelAdapter = new System.Windows.Forms.Label();
			this.labelDownloaded = new System.Windows.Forms.Label();
			this.labelUploaded = new System.Windows.Forms.Label();
			this.timerRefresh = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// labelAdapter
			// 
			this.labelAdapter.Location = new System.Drawing.Point(8, 8);
			this.labelAdapter.Name = "labelAdapter";
			this.labelAdapter.Size = new System.Drawing.Size(200, 16);
			this.labelAdapter.TabIndex = 0;
			// 
			// labelDownloaded
			// 
			this.labelDownloaded.Location = new System.Drawing.Point(8, 30);
			this.labelDownloaded.Name = "labelDownloaded";
			this.labelDownloaded.Size = new System.Drawing.Size(200, 16);
			this.labelDownloaded.TabIndex = 1;
			// 
			// labelUploaded
			// 
			this.labelUploaded.Location = new System.Drawing.Point(8, 52);
			this.labelUploaded.Name = "labelUploaded";
			this.labelUploaded.Size = new System.Drawing.Size(200, 16);
			this.labelUploaded.TabIndex = 2;
			// 
			// timerRefresh
			// 
			this.timerRefresh.Enabled = true;
			this.timerRefresh.Interval = 50;
			this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
			// 
			// statistic
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(216, 76);
			this.Controls.Add(this.labelAdapter);
			this.Controls.Add(this.labelDownloaded);
			this.Controls.Add(this.labelUploaded);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "statistic";
			this.ShowInTaskbar = false;
			this.Text = "statistic";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.statistic_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private void timerRefresh_Tick(object sender, System.EventArgs e)
		{
			o = options.fade(this, o);
			labelAdapter.Text = "adapter: " + FormMain.adapter.Name;
			// The sum is divided by 1000 and formatted with "n" (two decimals, group separators);
			// the tests expect a sum of 12345 to show as 12.345 in that format.
			labelDownloaded.Text = string.Format("downloaded: {0:n} Mb",FormMain.valDnSum/1000);
			labelUploaded.Text = string.Format("uploaded:      {0:n} Mb",FormMain.valUpSum/1000);
		}

		private void statistic_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}
	}
}
