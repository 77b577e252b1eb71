/*
 * Tool window that edits settings held in FormMain's static fields and fades its own opacity. The
 * constructor copies the current settings into the controls and lists the adapters. Each control's
 * change handler then writes straight back to FormMain, so there is no confirm step. A 50 ms timer
 * moves Opacity toward o through fade, which statistic also calls. Closing is cancelled and the
 * window hidden, so the same instance and its settings are reused.
 */
namespace networkMonitor
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class options : System.Windows.Forms.Form
	{
		/// <summary>
		/// Target opacity, which the window approaches in 0.1 steps.
		/// </summary>
		public double o = 1;

		private System.Windows.Forms.Label labelAdapter;
		private System.Windows.Forms.ListBox ListAdapters;
		private System.Windows.Forms.CheckBox cbReflections;
		private System.Windows.Forms.CheckBox cbAutoSpeed;
		private System.Windows.Forms.Label labelLineSpeed;
		private System.Windows.Forms.TextBox tbLineSpeed;
		private System.Windows.Forms.Timer timerFade;
		private System.ComponentModel.IContainer components;

		public options()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The change handlers are already attached by InitializeComponent, so these
			// assignments can fire them, and they only write the same values back.
			cbReflections.Checked = FormMain.bReflections;
			cbAutoSpeed.Checked = FormMain.bAutoSpeed;
			tbLineSpeed.Text = Convert.ToString(FormMain.lineSpeed);

			// selecting the first adapter sets FormMain.adapter before the main window paints
			for (int i=0; i<FormMain.adapters.Length; i++)
				ListAdapters.Items.Add(FormMain.adapters[i].Name);
			// With no adapters nothing is selected and FormMain.adapter is left as it was.
			if (ListAdapters.Items.Count > 0)
				ListAdapters.SelectedIndex = 0;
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
			this.ListAdapters = new System.Windows.Forms.ListBox();
			this.cbReflections = new System.Windows.Forms.CheckBox();
			this.cbAutoSpeed = new System.Windows.Forms.CheckBox();
			this.labelLineSpeed = new System.Windows.Forms.Label();
			this.tbLineSpeed = new System.Windows.Forms.TextBox();
			this.timerFade = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// labelAdapter
			// 
			this.labelAdapter.Location = new System.Drawing.Point(8, 8);
			this.labelAdapter.Name = "labelAdapter";
			this.labelAdapter.Size = new System.Drawing.Size(200, 16);
			this.labelAdapter.TabIndex = 0;
			this.labelAdapter.Text = "adapter";
			// 
			// ListAdapters
			// 
			this.ListAdapters.Location = new System.Drawing.Point(8, 26);
			this.ListAdapters.Name = "ListAdapters";
			this.ListAdapters.Size = new System.Drawing.Size(200, 69);
			this.ListAdapters.TabIndex = 1;
			this.ListAdapters.SelectedIndexChanged += new System.EventHandler(this.ListAdapters_SelectedIndexChanged);
			// 
			// cbReflections
			// 
			this.cbReflections.Location = new System.Drawing.Point(8, 102);
			this.cbReflections.Name = "cbReflections";
			this.cbReflections.Size = new System.Drawing.Size(200, 20);
			this.cbReflections.TabIndex = 2;
			this.cbReflections.Text = "reflections";
			this.cbReflections.CheckedChanged += new System.EventHandler(this.cbReflections_CheckedChanged);
			// 
			// cbAutoSpeed
			// 
			this.cbAutoSpeed.Location = new System.Drawing.Point(8, 124);
			this.cbAutoSpeed.Name = "cbAutoSpeed";
			this.cbAutoSpeed.Size = new System.Drawing.Size(200, 20);
			this.cbAutoSpeed.TabIndex = 3;
			this.cbAutoSpeed.Text = "auto speed";
			this.cbAutoSpeed.CheckedChanged += new System.EventHandler(this.cbAutoSpeed_CheckedChanged);
			// 
			// labelLineSpeed
			// 
			this.labelLineSpeed.Location = new System.Drawing.Point(8, 150);
			this.labelLineSpeed.Name = "labelLineSpeed";
			this.labelLineSpeed.Size = new System.Drawing.Size(110, 16);
			this.labelLineSpeed.TabIndex = 4;
			this.labelLineSpeed.Text = "line speed (Kbps)";
			// 
			// tbLineSpeed
			// 
			this.tbLineSpeed.Location = new System.Drawing.Point(120, 148);
			this.tbLineSpeed.Name = "tbLineSpeed";
			this.tbLineSpeed.Size = new System.Drawing.Size(88, 20);
			this.tbLineSpeed.TabIndex = 5;
			this.tbLineSpeed.TextChanged += new System.EventHandler(this.tbLineSpeed_TextChanged);
			// 
			// timerFade
			// 
			this.timerFade.Enabled = true;
			this.timerFade.Interval = 50;
			this.timerFade.Tick += new System.EventHandler(this.timerFade_Tick);
			// 
			// options
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(216, 178);
			this.Controls.Add(this.labelAdapter);
			this.Controls.Add(this.ListAdapters);
			this.Controls.Add(this.cbReflections);
			this.Controls.Add(this.cbAutoSpeed);
			this.Controls.Add(this.labelLineSpeed);
			this.Controls.Add(this.tbLineSpeed);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "options";
			this.ShowInTaskbar = false;
			this.Text = "options";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.options_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private void ListAdapters_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The list items were added in the order of FormMain.adapters, so the selected index
			// maps straight into that array.
			FormMain.adapter = FormMain.adapters[ListAdapters.SelectedIndex];
		}

		private void cbReflections_CheckedChanged(object sender, System.EventArgs e)
		{
			FormMain.bReflections = cbReflections.Checked;
		}

		private void cbAutoSpeed_CheckedChanged(object sender, System.EventArgs e)
		{
			FormMain.bAutoSpeed = cbAutoSpeed.Checked;
		}

		/// <summary>
		/// An entry that is not a positive number leaves the line speed as it was.
		/// </summary>
		private void tbLineSpeed_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Convert.ToInt32 throws on text such as "fast" or on overflow, and the empty
				// catch keeps the old value: typing "100" then "fast" leaves 100.
				int speed = Convert.ToInt32(tbLineSpeed.Text);
				if(speed > 0)
					FormMain.lineSpeed = speed;
			}
			catch{}
		}

		private void timerFade_Tick(object sender, System.EventArgs e)
		{
			// Storing the returned value keeps o on the same one-decimal grid as Opacity.
			o = fade(this, o);
		}

		/// <summary>
		/// Moves the opacity of the form 0.1 toward o, as FormMain does, and returns o rounded.
		/// </summary>
		public static double fade(Form form, double o)
		{
			// Example: with o = 1 and Opacity 0.7, one tick gives 0.8.
			if(o != form.Opacity)
			{
				if(o<form.Opacity)
					form.Opacity -= 0.1f;
				else if(o>form.Opacity)
					form.Opacity += 0.1f;

				// Rounding removes the error of the float step (0.1f is not exactly 0.1), so
				// Opacity can become exactly equal to o and the steps stop.
				form.Opacity = System.Math.Round(form.Opacity,1);
			}
			return System.Math.Round(o,1);
		}

		private void options_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling the close keeps the form alive; FormMain can show it again with its
			// fields intact.
			e.Cancel = true;
			this.Hide();
		}
	}
}
