/*
 * A small, always-on-top, borderless desktop window that shows download and upload speed for one
 * network adapter. It paints the speeds as smoothed bars, text and a scrolling history graph, and
 * mirrors them into a 16-pixel tray icon. The constructor builds the menu and image list, checks a
 * serial number or trial period stored in the registry, and starts the timers. TimerCounter eases
 * the bar values toward the adapter's current speeds and repaints. timer2 adds up the transferred
 * totals and redraws the tray icon. Paint also fades the window's Opacity toward the target held
 * in o, one 0.1 step per paint.
 */
namespace networkMonitor
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	// for registry settings
	using Microsoft.Win32;
	
	public partial class FormMain : System.Windows.Forms.Form
	{
		//integer indicates of up/downloadvalue
		public int valUp = 0;
		/// <summary>
		/// valDn and valUp are the bar lengths in pixels, which are also the widths passed to
		/// FillRectangle in Paint. TimerCounter_Tick scales them so that a full-scale speed gives
		/// 150.
		/// </summary>
		public int valDn = 0;
		/// <summary>
		/// Running totals that timer2 grows by Kbps/4 every 250 ms, so each holds kilobits
		/// transferred since start. Paint shows them divided by 1000.
		/// </summary>
		public static double valUpSum = 0;
		public static double valDnSum = 0;
		private static string date = "28.09.2004";
		public string sValUp;
		public string sValDn;

		//registry key
		public static RegistryKey rgTsfs = null;

		/// <summary>
		/// Static, so code outside this form can set it; the next TimerCounter tick then closes the
		/// form.
		/// </summary>
		public static bool bClose = false;

		// Network Monitor
		public static Echevil.NetworkMonitor monitor = null;

		// Network Adapter (must be static cause every class should use the same adapter)
		public static Echevil.NetworkAdapter adapter = null;

		// Network Adapters
		public static Echevil.NetworkAdapter[] adapters = null;
		
		/// <summary>
		/// bReflections switches the reflection overlay in Paint. bAutoSpeed chooses autoLineSpeed
		/// over lineSpeed as the full-scale value for the bars.
		/// </summary>
		public static bool bReflections = false;
		public static bool bAutoSpeed = true;

		/// <summary>
		/// Resolves to the ui/default folder under the startup path, with a trailing separator so
		/// that file names can be appended directly. Every Image.FromFile field below depends on
		/// it, and those run before the constructor body, so a missing file throws while the form
		/// is being created.
		/// </summary>
		public static string imgPath = System.IO.Path.Combine(Application.StartupPath, System.IO.Path.Combine("ui", "default")) + System.IO.Path.DirectorySeparatorChar;

		public static int lineSpeed = 1000;

		/// <summary>
		/// Starts at 1, not 0, so the first divisions in TimerCounter_Tick never divide by zero. It
		/// only ever grows to the largest whole speed seen.
		/// </summary>
		public static int autoLineSpeed = 1;

		private Utility.AdvMenu.AdvMenu advMenu = null;

		public System.Windows.Forms.ContextMenu origContex = null;

		public System.Collections.ArrayList ContexMenuStrings = new System.Collections.ArrayList();

		public string build = "1000";
        public string ver = "2005";

		public bool activated = false;
		public string expires = "0";
		public bool expired = false;

        public options opt = null;
        public statistic stat = null;
        public serial seri = null;

		Image img = null;
		Image imgB = null;
		Image imgO = null;
		Image imgReflect = null;
		Image icoImg = null;
		Image icoImgFilled = null;
		private System.Windows.Forms.Timer TimerCounter;
		private double upVal = 0;
		private double dnVal = 0;
		private System.Random upRnd = new Random();

        private System.Random dnRnd = new Random();

        /// <summary>
        /// o is the target opacity. Paint moves Opacity toward it by 0.1 per paint, so setting o to
        /// 0 fades the window out.
        /// </summary>
        double o = 1;
		string time = "";
		Image imgI = null;
		Graphics g1 = null;
		Bitmap bmp = null;
		Icon ic = null;

		TextureBrush brushIconDnUp = new TextureBrush(Image.FromFile(imgPath + "nIcon_filled.PNG"), System.Drawing.Drawing2D.WrapMode.Clamp);
        private System.Windows.Forms.Timer timer1;
		private System.Timers.Timer timer2;

		/// <summary>
		/// The graph history: one entry per six paints, capped at 67 entries, which at 2 pixels
		/// each fills the 135-pixel-wide graph.
		/// </summary>
		System.Collections.ArrayList samplesDn = new System.Collections.ArrayList();
		System.Collections.ArrayList samplesUp = new System.Collections.ArrayList();
		/// <summary>
		/// t is a phase counter for Paint. It runs 1, 2, 3, then cycles 4 to 9, taking the down
		/// sample at 4, the up sample at 5 and rebuilding the graph at 6.
		/// </summary>
		int t=0;

		// brushes
		// colors
		SolidBrush brush = new SolidBrush(Color.FromArgb(200, 162, 255,   0));	// green
		SolidBrush brush1 = new SolidBrush(Color.FromArgb(200, 248, 169,  50));	// red
		SolidBrush brushDn = new SolidBrush(Color.FromArgb(130, 162, 255,   0));	// green
		SolidBrush brushUp = new SolidBrush(Color.FromArgb(130, 253, 169,  50));	// red
		SolidBrush brushR = new SolidBrush(Color.FromArgb(200, 255,  50,  50));	// red

		// bitmaps as brush
		TextureBrush brushDnUp = new TextureBrush(Image.FromFile(imgPath + "dnUpBar.BMP"), System.Drawing.Drawing2D.WrapMode.Clamp);
		TextureBrush brushDnUp_bot = new TextureBrush(Image.FromFile(imgPath + "dnUpBar_bot.BMP"), System.Drawing.Drawing2D.WrapMode.Clamp);

		// fonts
		Font font = new Font( "Arial", 7f, FontStyle.Bold);
        private System.Windows.Forms.PictureBox pbStat;
        private System.Windows.Forms.PictureBox pbOptions;
        private System.Windows.Forms.MenuItem miStatistic;
        private System.Windows.Forms.MenuItem miBuy;
        private System.Windows.Forms.MenuItem miAuth;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem miTitleBars;

		Graphics g = null;

		bool bMinimize = false;

		public bool bMore = false;
        private System.Windows.Forms.MenuItem miTitleArea;

		Image imgTitleArea = Image.FromFile(imgPath+"bkg_area.bmp");
		Image imgTitleBars = Image.FromFile(imgPath+"bkg_bars.bmp");
		bool bTitleDspBars = true;
        private System.Windows.Forms.ContextMenu contextMenu1;

		Image imgOptStat = Image.FromFile(imgPath+"but_stat.bmp");
		Image imgOptStat_over = Image.FromFile(imgPath+"but_stat_over.bmp");
		Image imgOptStat_down = Image.FromFile(imgPath+"but_stat_down.bmp");

		Image imgOptBut = Image.FromFile(imgPath+"but_options.bmp");
		Image imgOptBut_over = Image.FromFile(imgPath+"but_options_over.bmp");
		Image imgOptBut_down = Image.FromFile(imgPath+"but_options_down.bmp");

		Image imgClose = Image.FromFile(imgPath+"but_close.BMP");
		Image imgClose_over = Image.FromFile(imgPath+"but_close_over.BMP");
		Image imgClose_down = Image.FromFile(imgPath+"but_close_down.BMP");
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem miOptions;
        private System.Windows.Forms.PictureBox pbClose;
        private System.Windows.Forms.ImageList imageListToolbar;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.MenuItem miForum;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.MenuItem miWeb;
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// The order of the steps matters. getRegestry removes three menu items before
		/// createContexMenuStrings snapshots the menu, so the fixed indices 5 and 6 used for the
		/// more and minimize labels line up. createImagelist must come before chkTitleDsp, because
		/// chkTitleDsp copies images out of the rebuilt list.
		/// </summary>
		public FormMain()
		{
            imgB = Image.FromFile(imgPath + "bar.bmp");
            imgReflect = Image.FromFile(imgPath + "reflect.png");
            icoImg = Image.FromFile(imgPath + "nIcon_bkg.PNG");
			
            //
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // traceStartup blocks on a web request, so a slow server holds up the window until the
            // request returns or fails.
            traceStartup();
            getRegestry();

            createImagelist();

			chkTitleDsp(true);
			// create new menu
			advMenu = new Utility.AdvMenu.AdvMenu();

			// Takes a snapshot of every menu text. From then on createMenu writes these strings
			// back into the menu, so labels are changed by editing this list rather than the
			// items.
			ContexMenuStrings = createContexMenuStrings(contextMenu1);
			createMenu();

			monitor = new Echevil.NetworkMonitor();

			// assign Monitor adapters-array to the adapters variable (provided by network-monitor)
			adapters = monitor.Adapters;

            opt = new options();
            this.stat = new statistic();

			this.TimerCounter.Start();
			drawReg(bMore);
			notifyIcon1.Visible = true;
		}

		/// <summary>
		/// Mirrors the menu's structure into a list. An item with more than one child becomes a
		/// nested list, with the item's own text at index 0 and the child texts after it. Every
		/// other item, including one with exactly one child, becomes a plain string. Each top-level
		/// item adds exactly one entry, so ar[i] always matches MenuItems[i].
		/// </summary>
		public System.Collections.ArrayList createContexMenuStrings(ContextMenu ctxMnu)
		{
			System.Collections.ArrayList ar= new System.Collections.ArrayList();
			for (int i=0; i<ctxMnu.MenuItems.Count;i++)
			{
				if (ctxMnu.MenuItems[i].MenuItems.Count>1)
				{
					ar.Add(new System.Collections.ArrayList());
					((System.Collections.ArrayList)ar[i]).Add(ctxMnu.MenuItems[i].Text);
					
					for (int j=0;j<ctxMnu.MenuItems[i].MenuItems.Count;j++)
					{
						((System.Collections.ArrayList)ar[i]).Add(ctxMnu.MenuItems[i].MenuItems[j].Text);
					}
				}
				else
				{
					ar.Add(ctxMnu.MenuItems[i].Text);					
				}
			}
			return ar;
		}

		/// <summary>
		/// The inverse of createContexMenuStrings: it copies the stored strings back onto the menu
		/// items by the same indices, then hands the menu to advMenu to restyle, with advMenuClick
		/// as the click callback. It runs again on every popup, so label changes in
		/// ContexMenuStrings show the next time the menu opens.
		/// </summary>
		public void createMenu()
		{
			for (int i=0; i<contextMenu1.MenuItems.Count;i++)
			{
				if (contextMenu1.MenuItems[i].MenuItems.Count>1)
				{
					// The nested list's first entry is the parent's text, so the child texts are
					// read from j+1.
					contextMenu1.MenuItems[i].Text = ((System.Collections.ArrayList)ContexMenuStrings[i])[0].ToString();

					for (int j=0;j<contextMenu1.MenuItems[i].MenuItems.Count;j++)
					{
						contextMenu1.MenuItems[i].MenuItems[j].Text = ((System.Collections.ArrayList)ContexMenuStrings[i])[j+1].ToString();
					}
				}
				else
				{
					contextMenu1.MenuItems[i].Text = ContexMenuStrings[i].ToString();					
				}
			}

			advMenu.MenuImages = imageListToolbar;
			advMenu.UpdateMenu(contextMenu1, new Utility.AdvMenu.AdvMenuClickEvent(advMenuClick));
			advMenu.BarColor = Color.FromArgb(110,110,130);
			advMenu.BackColor = Color.FromArgb(81,81,99);
			advMenu.FrameColor = Color.FromArgb(255,255,255);
			advMenu.SelectionColor = Color.FromArgb(110,110,130);
		}

		/// <summary>
		/// Rebuilds each image-list slot by clearing it to the menu bar colour, laying the
		/// background PNG over it, and then drawing one 25-pixel-wide slice of the toolbar strip.
		/// Slot i takes the slice starting at x = i*25, so slot 3 starts at x = 75.
		/// </summary>
		public void createImagelist()
		{
			// create pictures from bounded bitmap-file
			Image m_bmpBitmap = System.Drawing.Image.FromFile(imgPath+"toolbar_light.png");

			imageListToolbar.ColorDepth = ColorDepth.Depth32Bit;

			for (int i=0;i<imageListToolbar.Images.Count;++i)
			{
				Image m_bmorg = imageListToolbar.Images[i];
		
				Graphics gr = Graphics.FromImage(m_bmorg);
				gr.CompositingMode    = System.Drawing.Drawing2D.CompositingMode.SourceOver;
				gr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
				gr.Clear(Color.FromArgb(110,110,130));
				gr.DrawImageUnscaled(Image.FromFile(imgPath+"toolbar_light_bkg.png"), 0, 0);
				gr.DrawImage(m_bmpBitmap, 0, 0, new Rectangle(i*25,0,25+i*25,20), System.Drawing.GraphicsUnit.Pixel);
				gr.Flush();
				// The modified image is assigned back to the slot. Only this assignment changes
				// what the list holds.
				imageListToolbar.Images[i] = m_bmorg;
				gr.Dispose();
				m_bmorg.Dispose();
			}
		}

		/// <summary>
		/// Opens or creates the settings key under HKEY_CURRENT_USER and makes sure an "sn" value
		/// exists. A serial that passes seri.chkSerial marks the copy activated and skips the trial
		/// logic. Otherwise the trial stamp is read, or rewritten, and its age decides between
		/// expiry and a countdown label.
		/// </summary>
		public void getRegestry()
		{
			FormMain.rgTsfs = Registry.CurrentUser.CreateSubKey("Software\\io\\nm05b");
			if(FormMain.rgTsfs.GetValue("sn") == null)
				FormMain.rgTsfs.SetValue("sn", "");

            seri = new serial();

			// Removes menuItem8, miAuth and miBuy (indices 10, 9 and 8 as set up in
			// InitializeComponent). The highest index goes first, so the earlier removals leave
			// the lower indices unchanged.
			contextMenu1.MenuItems[10].Dispose();
			contextMenu1.MenuItems[9].Dispose();
			contextMenu1.MenuItems[8].Dispose();

			if(seri.chkSerial(FormMain.rgTsfs.GetValue("sn").ToString()))
			{				
				activated=true;
				return;
			}

			// stampValid ends up false when the stamp is missing, fails to parse, or has a build prefix
			// below 1000. In each case it is rewritten with the current time, which restarts the
			// trial count.
			bool stampValid = true;
			try
			{			
				string stamp = FormMain.rgTsfs.GetValue("nm_ts_fs").ToString();
				if (Convert.ToInt16(stamp.Substring(0,4)) < 1000)
					stampValid = false;
			}
			catch
			{
				stampValid = false;
			}

			
			if(!stampValid)
			{
				FormMain.rgTsfs.SetValue("nm_ts_fs", build + ":" + Convert.ToString(System.DateTime.Now.Ticks));
				Console.WriteLine("write: " + FormMain.rgTsfs.GetValue("nm_ts_fs"));
				FormMain.rgTsfs.Flush();
			}

			string s = rgTsfs.GetValue("nm_ts_fs").ToString();
			int release = Convert.ToInt32(s.Substring(0,4)); // First 4 Characters
			// Index 5 skips the four build characters and the colon, so the rest is the tick
			// count.
			long oldTicks = Convert.ToInt64(s.Substring(5, s.Length-5));
			long currentTicks = System.DateTime.Now.Ticks;
			long diff = currentTicks - oldTicks;
			TimeSpan dt = new TimeSpan(diff); 

			Console.WriteLine ("day: " + dt.Days);            

			// More than 15 whole days have passed since the stamp. The window is hidden, its
			// target opacity is set to 0 and the serial form is shown. For example, 3 days elapsed
			// leaves the label reading "12 days remaining".
			if(dt.Days>15)
			{
				expired=true;
				o=0;
				this.Hide();
				seri.Show();
			}
			else
				expires = Convert.ToString(15-dt.Days) + " days remaining";
		}

		/// <summary>
		/// Sends the build, the processor count and identifier, and the OS version as query
		/// parameters in a GET request. It reads the reply as ASCII and parses it as an integer.
		/// Any network or parse failure is swallowed by the empty catch, so startup goes on either
		/// way.
		/// </summary>
		private void traceStartup()
		{
            try
            {
			    System.Net.HttpWebRequest httpRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://www.welronex.example/nm05_startup.php?build=" + build + "&cpu=" + Environment.GetEnvironmentVariable("NUMBER_OF_PROCESSORS") + Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") + "&win=" + Environment.OSVersion);
			    System.Net.HttpWebResponse httpResponse = (System.Net.HttpWebResponse) httpRequest.GetResponse ();
			    System.IO.StreamReader reader = new System.IO.StreamReader(httpResponse.GetResponseStream (), System.Text.Encoding.ASCII);
			    string strhtml = reader.ReadToEnd (); 
			    reader.Close();
			    httpResponse.Close();

			    Console.WriteLine("compare: " + Convert.ToInt32(strhtml) + " " + Convert.ToInt32(build));

			    int newBuild = Convert.ToInt32(strhtml);
			    int oldBuild = Convert.ToInt32(build);

			    Console.WriteLine(strhtml);
			}
            catch
            {
            }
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
					// a tray icon left visible keeps Mono from exiting (and Windows shows it until hovered)
					notifyIcon1.Visible = false;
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormMain));
            this.TimerCounter = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Timers.Timer();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.miTitleBars = new System.Windows.Forms.MenuItem();
            this.miTitleArea = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.miOptions = new System.Windows.Forms.MenuItem();
            this.miStatistic = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.miBuy = new System.Windows.Forms.MenuItem();
            this.miAuth = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.miForum = new System.Windows.Forms.MenuItem();
            this.miWeb = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pbStat = new System.Windows.Forms.PictureBox();
            this.pbOptions = new System.Windows.Forms.PictureBox();
            this.pbClose = new System.Windows.Forms.PictureBox();
            this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.timer2)).BeginInit();
            this.SuspendLayout();
            // 
            // TimerCounter
            // 
            this.TimerCounter.Interval = 50;
            this.TimerCounter.Tick += new System.EventHandler(this.TimerCounter_Tick);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 5000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Enabled = true;
            this.timer2.Interval = 250;
            this.timer2.SynchronizingObject = this;
            this.timer2.Elapsed += new System.Timers.ElapsedEventHandler(this.timer2_Elapsed);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem4,
            this.menuItem7,
            this.miOptions,
            this.miStatistic,
            this.menuItem5,
            this.menuItem3,
            this.menuItem2,
            this.menuItem6,
            this.miBuy,
            this.miAuth,
            this.menuItem8,
            this.miForum,
            this.miWeb,
            this.menuItem9,
            this.menuItem1});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 0;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miTitleBars,
            this.miTitleArea});
            this.menuItem4.Text = "03title display";
            // 
            // miTitleBars
            // 
            this.miTitleBars.Index = 0;
            this.miTitleBars.Text = "20bars";
            // 
            // miTitleArea
            // 
            this.miTitleArea.Index = 1;
            this.miTitleArea.Text = "21area";
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 1;
            this.menuItem7.Text = "-";
            // 
            // miOptions
            // 
            this.miOptions.Index = 2;
            this.miOptions.Text = "01options";
            // 
            // miStatistic
            // 
            this.miStatistic.Index = 3;
            this.miStatistic.Text = "08statistic";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 4;
            this.menuItem5.Text = "-";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 5;
            this.menuItem3.Text = "13more";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 6;
            this.menuItem2.Text = "11minimize";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 7;
            this.menuItem6.Text = "-";
            // 
            // miBuy
            // 
            this.miBuy.Enabled = false;
            this.miBuy.Index = 8;
            this.miBuy.Text = "buy";
            this.miBuy.Click += new System.EventHandler(this.miBuy_Click);
            // 
            // miAuth
            // 
            this.miAuth.Enabled = false;
            this.miAuth.Index = 9;
            this.miAuth.Text = "enter serial";
            this.miAuth.Click += new System.EventHandler(this.miAuth_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 10;
            this.menuItem8.Text = "-";
            // 
            // miForum
            // 
            this.miForum.Index = 11;
            this.miForum.Text = "00forum (report bugs, post ideas, ...)";
            this.miForum.Click += new System.EventHandler(this.menuItem10_Click);
            // 
            // miWeb
            // 
            this.miWeb.Index = 12;
            this.miWeb.Text = "09website";
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 13;
            this.menuItem9.Text = "-";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 14;
            this.menuItem1.Text = "02close";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
            // 
            // pbStat
            // 
            this.pbStat.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbStat.BackgroundImage")));
            this.pbStat.Location = new System.Drawing.Point(9, 33);
            this.pbStat.Name = "pbStat";
            this.pbStat.Size = new System.Drawing.Size(70, 20);
            this.pbStat.TabIndex = 3;
            this.pbStat.TabStop = false;
            this.pbStat.Click += new System.EventHandler(this.pbStat_Click);
            this.pbStat.MouseEnter += new System.EventHandler(this.pbStat_MouseEnter);
            this.pbStat.MouseLeave += new System.EventHandler(this.pbStat_MouseLeave);
            this.pbStat.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbStat_MouseDown);
            // 
            // pbOptions
            // 
            this.pbOptions.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbOptions.BackgroundImage")));
            this.pbOptions.Location = new System.Drawing.Point(137, 33);
            this.pbOptions.Name = "pbOptions";
            this.pbOptions.Size = new System.Drawing.Size(70, 20);
            this.pbOptions.TabIndex = 4;
            this.pbOptions.TabStop = false;
            this.pbOptions.Click += new System.EventHandler(this.pbOptions_Click);
            this.pbOptions.MouseEnter += new System.EventHandler(this.pbOptions_MouseEnter);
            this.pbOptions.MouseLeave += new System.EventHandler(this.pbOptions_MouseLeave);
            this.pbOptions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbOptions_MouseDown);
            // 
            // pbClose
            // 
            this.pbClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbClose.BackgroundImage")));
            this.pbClose.Location = new System.Drawing.Point(157, 88);
            this.pbClose.Name = "pbClose";
            this.pbClose.Size = new System.Drawing.Size(50, 20);
            this.pbClose.TabIndex = 5;
            this.pbClose.TabStop = false;
            this.pbClose.Click += new System.EventHandler(this.pbClose_Click);
            this.pbClose.MouseEnter += new System.EventHandler(this.pbClose_MouseEnter);
            this.pbClose.MouseLeave += new System.EventHandler(this.pbClose_MouseLeave);
            this.pbClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbClose_MouseDown);
            // 
            // imageListToolbar
            // 
            this.imageListToolbar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListToolbar.ImageSize = new System.Drawing.Size(25, 20);
            this.imageListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolbar.ImageStream")));
            this.imageListToolbar.TransparentColor = System.Drawing.Color.Empty;
            // 
            // FormMain
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(220, 110);
            this.ContextMenu = this.contextMenu1;
            this.Controls.Add(this.pbClose);
            this.Controls.Add(this.pbOptions);
            this.Controls.Add(this.pbStat);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMain";
            this.Opacity = 0.01;
            this.ShowInTaskbar = false;
            this.Text = "down-, uploadspeed - creative_inspiration";
            this.TopMost = true;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMain_MouseDown);
            this.Click += new System.EventHandler(this.FormMain_Click);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.DoubleClick += new System.EventHandler(this.FormMain_DoubleClick);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormMain_MouseUp);
            this.Activated += new System.EventHandler(this.FormMain_Activated);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormMain_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormMain_MouseMove);
            this.Leave += new System.EventHandler(this.FormMain_Leave);
            this.Enter += new System.EventHandler(this.FormMain_Enter);
            this.Deactivate += new System.EventHandler(this.FormMain_Deactivate);
            ((System.ComponentModel.ISupportInitialize)(this.timer2)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Run blocks until the main form closes, which ends the application.
			Application.EnableVisualStyles();
				Application.Run(new FormMain());
		}

		private void FormMain_Load(object sender, System.EventArgs e)
		{
		}

		private void ListAdapters_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Runs every 50 ms. Each tick moves dnVal and upVal a fifteenth of the way toward the
		/// adapter's current speed. For example, from 0 toward 150 Kbps the first tick gives 10.
		/// The smoothed value is then turned into a bar length: (value / full scale) * 100 * 1.5.
		/// With auto speed, full scale is the largest speed seen so far, so the peak reaches 150
		/// pixels. For example, 50 Kbps on a scale of 100 gives 75.
		/// </summary>
		private void TimerCounter_Tick(object sender, System.EventArgs e)
		{
			if(bClose)
				this.Close();
			
			// Nothing updates or repaints while adapter is null.
			if(adapter != null)
			{
				double valDnD = adapter.DownloadSpeedKbps;
				double valUpD = adapter.UploadSpeedKbps;

				int intSmoothy = 15;
				if(dnVal<valDnD)
					dnVal += (valDnD-dnVal)/intSmoothy;
				if(dnVal>valDnD)
					dnVal -= (dnVal-valDnD)/intSmoothy;

				if(upVal<valUpD)
					upVal += (valUpD-upVal)/intSmoothy;
				if(upVal>valUpD)
					upVal -= (upVal-valUpD)/intSmoothy;

				if(bAutoSpeed)
				{
					if(autoLineSpeed<Convert.ToInt32(valDnD))
						autoLineSpeed=Convert.ToInt32(valDnD);

					if(autoLineSpeed<Convert.ToInt32(valUpD))
						autoLineSpeed=Convert.ToInt32(valUpD);

					valDn = Convert.ToInt32(((dnVal/autoLineSpeed)*100)*1.5);
					valUp = Convert.ToInt32(((upVal/autoLineSpeed)*100)*1.5);
				}
				else
				{
					valDn = Convert.ToInt32(((dnVal/lineSpeed)*100)*1.5);
					valUp = Convert.ToInt32(((upVal/lineSpeed)*100)*1.5);
				}

				// Refresh repaints synchronously, so Paint runs once per tick. That drives the
				// fade steps and the graph phase counter.
				this.Refresh();
			}
		}

		private void LabelUploadValue_Click(object sender, System.EventArgs e)
		{
		}

		private void FormMain_Leave(object sender, System.EventArgs e)
		{
			o=0.6f;
		}

		private void FormMain_Enter(object sender, System.EventArgs e)
		{
			o=1;
		}

		private void FormMain_Activated(object sender, System.EventArgs e)
		{
			o=1;
		}

		/// <summary>
		/// Only dims the window if it is currently more opaque than 0.6. A window that is fading
		/// out or minimized keeps its lower target.
		/// </summary>
		private void FormMain_Deactivate(object sender, System.EventArgs e)
		{
			if(this.Opacity>0.6)
				o=0.6f;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Fields are not zero-padded, so 9:05:03 becomes "9:5:3".
			time = System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute + ":" + System.DateTime.Now.Second;
		}

		/// <summary>
		/// System.Timers.Timer with SynchronizingObject set to the form, so this handler runs on
		/// the UI thread and can touch controls. It fires every 250 ms.
		/// </summary>
		private void timer2_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				this.Text = "d:" + string.Format("{0:n}",adapter.DownloadSpeedKbps) + " | u:" + string.Format("{0:n}",adapter.UploadSpeedKbps);
			}
			catch{}
			try
			{
				notifyIcon1.Text = "d:" + string.Format("{0:n}",adapter.DownloadSpeedKbps) + " | u:" + string.Format("{0:n}",adapter.UploadSpeedKbps);
			}
			catch{}

			// Kbps multiplied by a quarter second gives the kilobits moved in this interval.
			valDnSum = valDnSum + (adapter.DownloadSpeedKbps/4);
			valUpSum = valUpSum + (adapter.UploadSpeedKbps/4);

			imgI = (Image)icoImg.Clone();
			g1 = Graphics.FromImage(imgI);

			SolidBrush brush1 = new SolidBrush(Color.DarkGreen);
			SolidBrush brush2 = new SolidBrush(Color.DarkOrange);
			// Each half of the 16-pixel icon gets a column whose height is a tenth of the bar
			// length, grown up from the bottom edge. A bar of 150 gives a 15-pixel column starting
			// at y = 1.
			g1.FillRectangle(brushIconDnUp,0,16-Convert.ToInt32(valDn * 0.1f),8, Convert.ToInt32(valDn * 0.1f));
			g1.FillRectangle(brushIconDnUp,8,16-Convert.ToInt32(valUp * 0.1f),8, Convert.ToInt32(valUp * 0.1f));
			g1.Flush();
			try
			{
				bmp = new Bitmap(imgI);
				IntPtr hIcon = bmp.GetHicon();
				ic = Icon.FromHandle(hIcon);
				// The previous icon is disposed only after the new one is assigned, so the tray
				// always has an icon to show.
				Icon oldIcon = notifyIcon1.Icon;
				notifyIcon1.Icon = new Icon(ic,16,16);
				oldIcon.Dispose();
				bmp.Dispose();
				// the new icon holds its own copy of the handle; Mono has no user32, and the catch takes the call
				DestroyIcon(hIcon);
			}
			catch{}
			imgI.Dispose();
			g1.Dispose();
			brush1.Dispose();
			brush2.Dispose();
		}

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);

		/// <summary>
		/// Draws the speed bars in one of two spots depending on bTitleDspBars, the outlined speed
		/// and total texts, and the trial label when not activated. It adds graph samples and
		/// redraws the history graph on the t phase counter. Last, it steps Opacity toward o.
		/// </summary>
		private void FormMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

			e.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
			e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;


			sValDn = string.Format("{0:n} Kb/s",adapter.DownloadSpeedKbps);
			sValUp = string.Format("{0:n} Kb/s",adapter.UploadSpeedKbps);

			if(bTitleDspBars)
			{
				e.Graphics.FillRectangle(brushDnUp,19,3,valDn,8);
				e.Graphics.FillRectangle(brushDnUp,19,13,valUp,8);
			}
			else
			{
				e.Graphics.FillRectangle(brushDnUp_bot,11,85,valDn,8);
				e.Graphics.FillRectangle(brushDnUp_bot,11,95,valUp,8);
			}
			drawTextOut(e.Graphics, sValDn, font, brush, new Point(160,2));
			drawTextOut(e.Graphics, sValUp, font, brush1, new Point(160,12));

			if(!activated)
			{
				drawTextOut(e.Graphics, expires, font, brushR, new Point(175,56));
			}

			e.Graphics.Flush();

			drawTextOut(e.Graphics, string.Format("downloaded: {0:n} Mb",valDnSum/1000), font, brush, new Point(10,57));
			drawTextOut(e.Graphics, string.Format("uploaded:      {0:n} Mb",valUpSum/1000), font, brush1, new Point(10,70));
			

			// Steps 4 and 5 come before 6 in every cycle, so both sample lists hold at least one
			// entry by the time the graph is built and the averages divide by a nonzero count.
			t++;
			if(t==10)t=4;
			
			if(t==4)
			{
				samplesDn.Add(valDn);

				if(samplesDn.Count>67)
					samplesDn.RemoveAt(0);
			}
			if(t==5)
			{
				samplesUp.Add(valUp);

				if(samplesUp.Count>67)
					samplesUp.RemoveAt(0);
			}

			if(bMore || !bTitleDspBars)
			{
				if(imgB != null && t==6)
				{
					if(img != null)
						img.Dispose();
					img = (System.Drawing.Image)imgB.Clone();
					if(img != null)
					{
						g = Graphics.FromImage(img);

						int avg=0, cnt=0;
						
						Pen penD = new Pen(brushDn,2);
						Pen penDa = new Pen(brushDn,1);
						for(int i=0;i<samplesDn.Count;i++)
						{
							try
							{
								// Each sample becomes a vertical 2-pixel line from the baseline at
								// y = 20, with a height of the bar length divided by 8. A bar of
								// 80 reaches y = 10.
								g.DrawLine(penD,i*2, 20, i*2, 20-Convert.ToInt32(samplesDn[i])/8);
								avg = avg + (20-Convert.ToInt32(samplesDn[i])/8);
								cnt++;
							}
							catch{}
						}
						// Horizontal line across the graph at the mean top of all the down sample
						// lines.
						g.DrawLine(penDa, 0, avg/cnt, 135,avg/cnt);

						avg=0;cnt=0;
						
						Pen penU = new Pen(brushUp,2);
						Pen penUa = new Pen(brushUp,1);
						for(int i=0;i<samplesUp.Count;i++)
						{
							try
							{
								g.DrawLine(penU,i*2, 20, i*2, 20-Convert.ToInt32(samplesUp[i])/8);
								avg = avg + (20-Convert.ToInt32(samplesUp[i])/8);
								cnt++;
							}
							catch{}
						}
						g.DrawLine(penUa, 0, avg/cnt, 135,avg/cnt);
						
						penD.Dispose();
						penDa.Dispose();
						penU.Dispose();
						penUa.Dispose();
						

						g.Flush();
						g.Dispose();
					}
				}
			}

			if(imgReflect != null && bReflections)
			{
				e.Graphics.DrawImage(imgReflect, 0, 0, 280, 109);
			}
			if(img != null)
			{
				// The graph takes whichever spot the bars are not using: the bottom strip in bars
				// mode, the title strip in area mode.
				if(bTitleDspBars)
					e.Graphics.DrawImage(img, 10, 85, 135, 20);
				else
					e.Graphics.DrawImage(img, 19, 3, 135, 20);
			}
			e.Graphics.Flush();
			e.Dispose();

			if(expired)
				o=0;

			// Moves 0.1 per paint. Both values are rounded to one decimal so they can become
			// exactly equal and the stepping stops. From 1 toward 0.6 it takes four paints.
			if(o != this.Opacity)
			{
				if(o<this.Opacity)
					this.Opacity -= 0.1f;
				else if(o>this.Opacity)
					this.Opacity += 0.1f;

				this.Opacity = System.Math.Round(this.Opacity,1);
				o = System.Math.Round(o,1);
			}
		}

		/// <summary>
		/// Draws the text in black at four diagonal one-pixel offsets, then in the given brush on
		/// top, which gives it a dark outline.
		/// </summary>
		public void drawTextOut(Graphics e, string val, Font font, System.Drawing.Brush brush, Point point)
		{
			SolidBrush bOuter = new SolidBrush(Color.Black);
			SolidBrush bOuter1 = new SolidBrush(Color.Black);
			e.DrawString(val, font, bOuter1, new Point(point.X-1,point.Y-1));
			e.DrawString(val, font, bOuter, new Point(point.X+1,point.Y+1));
			e.DrawString(val, font, bOuter, new Point(point.X-1,point.Y+1));
			e.DrawString(val, font, bOuter, new Point(point.X+1,point.Y-1));

			e.DrawString(val, font, brush, point);
			e.Flush();
			bOuter.Dispose();
			bOuter1.Dispose();
		}
		

		/// <summary>
		/// Linear search of the installed decoders by MIME type. It returns null when none matches.
		/// </summary>
		private System.Drawing.Imaging.ImageCodecInfo GetEncoder(string mimeType)
		{
			System.Drawing.Imaging.ImageCodecInfo[] codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
			for (int i = 0; i < codecs.Length; i++)
			{
				if (codecs[i].MimeType == mimeType)
					return codecs[i];
			}

			return null;
		}

		Point mouse_offset;

		private void FormMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Stored as the negated client position of the click, so adding it to the cursor's
			// screen position keeps the grabbed point under the cursor while dragging.
			mouse_offset = new Point(-e.X, -e.Y);
		}
		
		private void FormMain_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				Point mousePos = Control.MousePosition;
				mousePos.Offset(mouse_offset.X, mouse_offset.Y);

				// Snaps to the screen's left or top edge when dragged within 8 pixels of it.
				if(mousePos.X < 8)
					mousePos = new Point(0, mousePos.Y);

				if (mousePos.Y < 8)
					mousePos = new Point(mousePos.X, 0);

				// Snaps down to 26 pixels above the primary screen's bottom once the form comes
				// within 8 pixels of that line. On a 768-pixel screen, any Y above 734 becomes
				// 742.
				if (mousePos.Y > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height-26-8)
					mousePos = new Point(mousePos.X, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height-26);
				
				Location = mousePos;
			}
		}

		private void FormMain_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{

		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Index 6 in ContexMenuStrings is the minimize entry, once the three items are removed in
		/// getRegestry. Changing the string relabels it on the next popup, and o fades the window
		/// out or back in. Nothing happens after expiry.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			if(!expired)
			{
				bMinimize=!bMinimize;
				if(bMinimize)
				{
					ContexMenuStrings[6] = "10maximize";
					o=0;
				}
				else
				{
					ContexMenuStrings[6] = "11minimize";
					o=1;
				}
			}
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			bMore=!bMore;
			drawReg(bMore);
		}

		/// <summary>
		/// Sets the window region to two arcs forming the rounded title tabs. The expanded (more)
		/// shape adds the body rectangle below them. It also swaps the label at index 5 between
		/// "12less" and "13more".
		/// </summary>
		private void drawReg(bool m)
		{
			try
			{
				System.Drawing.Drawing2D.GraphicsPath gPath = new System.Drawing.Drawing2D.GraphicsPath();
				if(m)
				{
					ContexMenuStrings[5] = "12less";
					gPath.AddArc(-1,-1,26,26,-90F,-180F);
					gPath.AddArc(190,-1,27,26,90F,-180F);
					gPath.AddRectangle(new Rectangle(7, 25, 202, 82));
				}
				else
				{	
					ContexMenuStrings[5] = "13more";
					gPath.AddArc(-1,-1,26,26,-90F,-180F);
					gPath.AddArc(190,-1,27,26,90F,-180F);
				}
				// libgdiplus leaves an open figure out of the region, and nothing would be painted
				gPath.CloseFigure();
				Region = new System.Drawing.Region(gPath);
			}
			catch
			{
				// Betriebssystem kann(will?) nicht
			}
		}

		private void FormMain_DoubleClick(object sender, System.EventArgs e)
		{
			bMore=!bMore;
			drawReg(bMore);
		}

		/// <summary>
		/// Refuses to open after the trial has expired. The form starts fully transparent when
		/// shown.
		/// </summary>
		public void showOptions()
		{
            if ((this.expired == false) && (opt != null))
            {
                opt.Opacity = 0;
                opt.o = 1;
                opt.Show();
            }
		}

		public void showStatistic()
		{
            if ((this.expired == false) && (this.stat != null))
            {
                this.stat.Opacity = 0;
                this.stat.o = 1;
                this.stat.Show();
            }
		}

		private void pbStat_Click(object sender, System.EventArgs e)
		{
			showStatistic();
		}

		private void pbOptions_Click(object sender, System.EventArgs e)
		{
			showOptions();
		}

		private void miOptions_Click(object sender, System.EventArgs e)
		{
			showOptions();
		}

		private void miStatistic_Click(object sender, System.EventArgs e)
		{
			showStatistic();
		}

		/// <summary>
		/// Dispatches on the text of the clicked AdvMenu entry. Paired labels such as more and
		/// less, or minimize and maximize, reach the same toggle handler. Any text not listed is
		/// ignored.
		/// </summary>
		public void advMenuClick(object obj, EventArgs e)
		{
			Utility.AdvMenu.AdvMenu ts = (Utility.AdvMenu.AdvMenu)obj;
			Console.WriteLine(ts.Text);
			switch(ts.Text)
			{
				case "close":
					pbClose_Click(obj, e);
					break;
				case "options":
					pbOptions_Click(obj, e);
					break;
				case "statistic":
					miStatistic_Click(obj, e);
					break;
				case "less":
					menuItem3_Click(obj, e);
					break;
				case "more":
					menuItem3_Click(obj, e);
					break;
				case "minimize":
					menuItem2_Click(obj, e);
					break;
				case "maximize":
					menuItem2_Click(obj, e);
					break;
				case "buy":
					miBuy_Click(obj, e);
					break;
				case "enter serial":
					miAuth_Click(obj, e);
					break;
				case "area":
					miTitleArea_Click(obj, e);
					break;
				case "bars":
					miTitleBars_Click(obj, e);
					break;
				case "website":
					// UseShellExecute hands the address to the system's default handler, normally
					// the web browser.
					System.Diagnostics.Process prc = new System.Diagnostics.Process();
					prc.StartInfo.FileName = "http://www.welronex.example/index.php?link=nm05";
					prc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
					prc.StartInfo.UseShellExecute = true;
					prc.Start();
					break;
				case "forum (report bugs, post ideas, ...)":
					System.Diagnostics.Process prc2 = new System.Diagnostics.Process();
					prc2.StartInfo.FileName = "http://www.welronex.example/index.php?link=forum";
					prc2.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
					prc2.StartInfo.UseShellExecute = true;
					prc2.Start();
					break;
				default:
					break;
			}

		}

		private void FormMain_Click(object sender, System.EventArgs e)
		{
			// Logs the click position relative to the form's top-left corner.
			Point curPos = Control.MousePosition;
			int x = curPos.X-Location.X;
			curPos = Control.MousePosition;
			int y = curPos.Y-Location.Y;
			
			Console.WriteLine("x:" + x + "y:" + y);
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
		
		}

		private void miBuy_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process prc = new System.Diagnostics.Process();
			prc.StartInfo.FileName = "http://www.welvevex.example/store/";
			prc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
			prc.StartInfo.UseShellExecute = true;
			prc.Start();
		}

		private void miAuth_Click(object sender, System.EventArgs e)
		{
            seri.Show();
		}

		/// <summary>
		/// Switches the background between bars and area layouts and sets the Paint flag that moves
		/// the bars and graph. It also overwrites image slots 20 and 21 with copies of slots 6 and
		/// 5 or of 4 and 7. 20 and 21 are the prefixes in the miTitleBars and miTitleArea texts.
		/// </summary>
		public void chkTitleDsp(bool val)
		{
			if(val)
			{
				this.BackgroundImage = imgTitleBars;
				bTitleDspBars=true;
				imageListToolbar.Images[20] = (System.Drawing.Image)imageListToolbar.Images[6].Clone();
				imageListToolbar.Images[21] = (System.Drawing.Image)imageListToolbar.Images[5].Clone();
			}
			else
			{
				this.BackgroundImage = imgTitleArea;
				bTitleDspBars=false;
				imageListToolbar.Images[20] = (System.Drawing.Image)imageListToolbar.Images[4].Clone();
				imageListToolbar.Images[21] = (System.Drawing.Image)imageListToolbar.Images[7].Clone();
			}
		}

		private void miTitleArea_Click(object sender, System.EventArgs e)
		{
			chkTitleDsp(false);				
		}

		private void miTitleBars_Click(object sender, System.EventArgs e)
		{
			chkTitleDsp(true);
		}

		/// <summary>
		/// The next three handlers swap the options button between its normal, hover and pressed
		/// bitmaps. The stat and close buttons below do the same.
		/// </summary>
		private void pbOptions_MouseLeave(object sender, System.EventArgs e)
		{
			pbOptions.BackgroundImage = imgOptBut;
		}

		private void pbOptions_MouseEnter(object sender, System.EventArgs e)
		{
			pbOptions.BackgroundImage = imgOptBut_over;
		}

		private void pbOptions_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pbOptions.BackgroundImage = imgOptBut_down;
		}

		private void pbStat_MouseLeave(object sender, System.EventArgs e)
		{
			pbStat.BackgroundImage = imgOptStat;
		}

		private void pbStat_MouseEnter(object sender, System.EventArgs e)
		{
			pbStat.BackgroundImage = imgOptStat_over;
		}

		private void pbStat_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pbStat.BackgroundImage = imgOptStat_down;
		}

		private void pbClose_MouseEnter(object sender, System.EventArgs e)
		{
			pbClose.BackgroundImage = imgClose_over;
		}

		private void pbClose_MouseLeave(object sender, System.EventArgs e)
		{
			pbClose.BackgroundImage = imgClose;
		}

		private void pbClose_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pbClose.BackgroundImage = imgClose_down;
		}

		private void pbClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Same toggle as menuItem2_Click, reached by double-clicking the tray icon.
		/// </summary>
		private void notifyIcon1_DoubleClick(object sender, System.EventArgs e)
		{
			if(!expired)
			{
				bMinimize=!bMinimize;
				if(bMinimize)
				{
					ContexMenuStrings[6] = "10maximize";
					o=0;
				}
				else
				{
					ContexMenuStrings[6] = "11minimize";
					o=1;
				}
			}
		}

		private void notifyIcon1_Click(object sender, System.EventArgs e)
		{
			// Show takes coordinates relative to the form, so the cursor's screen position minus
			// the form's location is shifted 10 pixels left and 250 up. That opens the menu above
			// and left of the cursor.
			contextMenu1.Show
				(this, 
				new Point(
				Control.MousePosition.X-Location.X-10,
				Control.MousePosition.Y-Location.Y-250)
				);
		}

		/// <summary>
		/// Rebuilding on each popup applies any label changes made to ContexMenuStrings since the
		/// last time the menu opened.
		/// </summary>
		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			createMenu();
		}

		private void menuItem10_Click(object sender, System.EventArgs e)
		{
		}
	}
}
