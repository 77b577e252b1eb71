/*
 * Tests that run FormMain in-process and check its behaviour through reflection. Main starts a
 * Python helper, reads its listening address from the first output line and routes WebRequest
 * through it as a proxy. It then runs every static non-public method whose name starts with test_,
 * in the order GetMethods returns them. After each test it stops timer2 and disposes every
 * FormMain recorded by start, together with its three child windows. The helpers read private
 * fields, call protected methods by name, pump the message loop and reset the registry key and
 * FormMain's static settings before each start. The exit code is 1 if any test failed.
 */
namespace networkMonitor.Tests
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Net;
	using System.Net.Sockets;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;
	using Microsoft.Win32;

	/// <summary>
	/// Runs each job through FormMain as Main starts it, on the UI thread, and prints
	/// "N passed, N failed".
	/// </summary>
	class Tests
	{
		/// <summary>
		/// Covers private, public, static and instance members, so get and call can reach protected
		/// handlers and private fields.
		/// </summary>
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		static StringWriter console;
		static Process server;
		static StringWriter serverLog = new StringWriter();
		/// <summary>
		/// Every FormMain created by start during the current test, so Main can dispose them before
		/// the next test runs.
		/// </summary>
		static System.Collections.Generic.List<FormMain> started = new System.Collections.Generic.List<FormMain>();

		[STAThread]
		static int Main()
		{
			// The script path is relative to the build output directory, four levels up.
			string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/startup_server.py");
			server = Process.Start(new ProcessStartInfo("python3", "-u \"" + script + "\" 1234 0") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			// The first line is read synchronously, before the reader thread starts, because its
			// last space-separated word is the proxy's host:port.
			string listening = server.StandardOutput.ReadLine();
			// Draining the rest of the output keeps the pipe from filling; serverLog is locked
			// because test_startup_report reads it from the UI thread.
			new Thread(() => { string line; while ((line = server.StandardOutput.ReadLine()) != null) lock (serverLog) serverLog.WriteLine(line); }) { IsBackground = true }.Start();
			WebRequest.DefaultWebProxy = new WebProxy("http://" + listening.Substring(listening.LastIndexOf(' ') + 1));

			int passed = 0, failed = 0;
			foreach (MethodInfo test in typeof(Tests).GetMethods(BindingFlags.NonPublic | BindingFlags.Static))
			{
				if (!test.Name.StartsWith("test_"))
					continue;
				try
				{
					// Invoke wraps a failure in TargetInvocationException, and its InnerException
					// carries the message from check.
					test.Invoke(null, null);
					Console.WriteLine("PASS " + test.Name);
					passed++;
				}
				catch (TargetInvocationException e)
				{
					Console.WriteLine("FAIL " + test.Name + ": " + e.InnerException);
					failed++;
				}
				foreach (FormMain f in started)
				{
					// timer2 is stopped before the form is disposed, so its elapsed events do not
					// reach a disposed form.
					stopTimer(f);
					f.opt.Dispose();
					f.stat.Dispose();
					f.seri.Dispose();
					f.Dispose();
				}
				started.Clear();
			}
			server.Kill();
			Console.WriteLine(passed + " passed, " + failed + " failed");
			return failed == 0 ? 0 : 1;
		}

		// ---- helpers ----

		static void check(bool ok, string what)
		{
			if (!ok)
				throw new Exception(what);
		}

		static object get(object o, string name)
		{
			// GetField uses the runtime type, so the private field must be declared on that exact
			// class.
			return o.GetType().GetField(name, all).GetValue(o);
		}

		static object call(object o, string name, params object[] args)
		{
			// The lookup is by name only, so a method with overloads would throw
			// AmbiguousMatchException.
			return o.GetType().GetMethod(name, all).Invoke(o, args);
		}

		static void pump(int ms)
		{
			Stopwatch w = Stopwatch.StartNew();
			while (w.ElapsedMilliseconds < ms)
			{
				// WinForms timers and painting run only while messages are processed on this STA
				// thread, so a plain Sleep would freeze FormMain.
				Application.DoEvents();
				Thread.Sleep(5);
			}
		}

		static RegistryKey key()
		{
			return Registry.CurrentUser.CreateSubKey("Software\\io\\nm05b");
		}

		/// <summary>
		/// Starts FormMain on a clean registry, or on one holding the given trial stamp, or on
		/// the registry as it is.
		/// </summary>
		static FormMain start(string stamp, bool fresh = true)
		{
			if (fresh)
				Registry.CurrentUser.DeleteSubKeyTree("Software\\io", false);
			if (stamp != null)
				key().SetValue("nm_ts_fs", stamp);
			FormMain.bClose = false;
			// FormMain keeps these settings in static fields, so without this reset values set by
			// one test would carry into the next.
			FormMain.valDnSum = FormMain.valUpSum = 0;
			FormMain.bAutoSpeed = true;
			FormMain.bReflections = false;
			FormMain.lineSpeed = 1000;
			FormMain.autoLineSpeed = 1;

			TextWriter stdout = Console.Out;
			// Output is captured only during construction and the first 300 ms; each start
			// replaces console, and the finally block restores stdout even if the constructor
			// throws.
			console = new StringWriter();
			Console.SetOut(console);
			FormMain f;
			try
			{
				f = new FormMain();
				started.Add(f);
				f.Show();
				pump(300);
			}
			finally
			{
				Console.SetOut(stdout);
			}
			return f;
		}

		static string stampDaysAgo(int days)
		{
			// Builds a stamp from the "1000:" prefix and the ticks of now minus the given days,
			// the same shape test_start reads back from the registry.
			return "1000:" + DateTime.Now.AddDays(-days).Ticks;
		}

		static void stopTimer(FormMain f)
		{
			((System.Timers.Timer)get(f, "timer2")).Stop();
		}

		static MenuItem item(FormMain f, string text)
		{
			ContextMenu menu = (ContextMenu)get(f, "contextMenu1");
			// Popup is raised first so any handler that relabels or rebuilds the items (such as
			// more and less) runs before the search.
			call(menu, "OnPopup", EventArgs.Empty);
			foreach (MenuItem i in menu.MenuItems)
			{
				// Matching skips the two-character image prefix; top-level items need more than
				// two characters, while submenu items are assumed to have a prefix.
				if (i.Text.Length > 2 && i.Text.Substring(2) == text)
					return i;
				foreach (MenuItem j in i.MenuItems)
					if (j.Text.Substring(2) == text)
						return j;
			}
			throw new Exception("no menu item " + text);
		}

		/// <summary>
		/// Sends data over loopback for the given time, so the "lo" adapter sees traffic.
		/// </summary>
		static Thread traffic(int ms)
		{
			// Port 0 lets the system pick a free port, read back from LocalEndpoint.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Thread t = new Thread(() =>
			{
				using (TcpClient client = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
				using (TcpClient peer = listener.AcceptTcpClient())
				{
					byte[] buf = new byte[100000];
					Stopwatch w = Stopwatch.StartNew();
					while (w.ElapsedMilliseconds < ms)
					{
						client.GetStream().Write(buf, 0, buf.Length);
						int read = 0;
						// Read can return fewer bytes than asked, so the loop continues until all
						// 100000 bytes have arrived.
						while (read < buf.Length)
							read += peer.GetStream().Read(buf, 0, buf.Length - read);
						Thread.Sleep(20);
					}
				}
				listener.Stop();
			});
			t.Start();
			return t;
		}

		static void chooseLoopback(FormMain f)
		{
			ListBox list = (ListBox)get(f.opt, "ListAdapters");
			// This relies on an adapter whose name is exactly "lo".
			list.SelectedIndex = list.Items.IndexOf("lo");
			check(FormMain.adapter.Name == "lo", "loopback adapter chosen");
		}

		// ---- jobs ----

		static void test_start_writes_trial_stamp_and_fades_in()
		{
			FormMain f = start(null);
			string stamp = key().GetValue("nm_ts_fs").ToString();
			check(stamp.StartsWith("1000:"), "stamp " + stamp);
			// The console must show the newly written stamp and day 0, and a fresh trial reports
			// 15 days left.
			check(console.ToString().Contains("write: " + stamp) && console.ToString().Contains("day: 0"), console.ToString());
			check(f.expires == "15 days remaining" && !f.expired, f.expires);
			check(f.ClientSize == new Size(220, 110), "size " + f.ClientSize);
			check(f.Opacity > 0.2, "fades in, opacity " + f.Opacity);

			// fresh = false keeps the registry, so the second start must reuse the stamp and write
			// nothing.
			start(null, false);
			check(key().GetValue("nm_ts_fs").ToString() == stamp && !console.ToString().Contains("write:"), "second start keeps the stamp");
		}

		static void test_trial_days_and_expiry()
		{
			FormMain f = start(stampDaysAgo(15));
			check(!f.expired && f.expires == "0 days remaining", "day 15 still valid: " + f.expires);

			// A stamp with a lower prefix must be rewritten even though its date is 30 days back.
			f = start("0999:" + DateTime.Now.AddDays(-30).Ticks);
			check(console.ToString().Contains("write: 1000:") && !f.expired, "a stamp below build 1000 restarts the trial");

			// Day 15 is still valid while day 16 has expired, which fixes the boundary.
			f = start(stampDaysAgo(16));
			check(f.expired && f.seri.Visible, "expired, serial window shown");
			pump(300);
			check(f.Opacity == 0, "fades out, opacity " + f.Opacity);
			// After expiry, the options and statistic icons and the minimize item must all do
			// nothing.
			call(get(f, "pbOptions"), "OnClick", EventArgs.Empty);
			call(get(f, "pbStat"), "OnClick", EventArgs.Empty);
			item(f, "minimize").PerformClick();
			check(!f.opt.Visible && !f.stat.Visible && !(bool)get(f, "bMinimize"), "options, statistic and minimize refuse");
		}

		static void test_serial_window()
		{
			FormMain f = start(stampDaysAgo(20));
			Button ok = (Button)get(f.seri, "butOk");
			Label info = (Label)get(f.seri, "labelInfo");
			ok.PerformClick();
			check(info.Text == "Please enter a serial.", info.Text);
			((TextBox)get(f.seri, "tbSerial")).Text = "ABCD-1234-EFGH";
			ok.PerformClick();
			check(info.Text == "This serial is not valid." && key().GetValue("sn").ToString() == "", info.Text);

			// timer2 is stopped first so that closing the serial window, not the timer, is what
			// disposes the form.
			stopTimer(f);
			f.seri.Close();
			pump(300);
			check(f.IsDisposed, "closing the serial window ends the program");
		}

		static void test_live_speeds_of_chosen_adapter()
		{
			FormMain f = start(null);
			chooseLoopback(f);
			traffic(2500);
			// The traffic runs longer than the pump, so data is still flowing at every speed
			// sample taken during the wait.
			pump(2200);
			check(FormMain.adapter.DownloadSpeedKbps > 100, "speed " + FormMain.adapter.DownloadSpeedKbps);
			check(f.valDn > 0 && f.sValDn.EndsWith(" Kb/s"), "bar " + f.valDn + " text " + f.sValDn);
			check(f.Text.StartsWith("d:") && f.Text.Contains(" | u:"), "title " + f.Text);
			NotifyIcon tray = (NotifyIcon)get(f, "notifyIcon1");
			check(tray.Text == f.Text, "tray tooltip " + tray.Text);
			Icon shown = tray.Icon;
			pump(400);
			// The throw inside try is not an ObjectDisposedException, so it escapes and fails the
			// test when the old icon is still usable.
			try { shown.ToBitmap(); throw new Exception("the replaced tray icon is released"); } catch (ObjectDisposedException) { }
		}

		static void test_totals_grow_with_traffic()
		{
			FormMain f = start(null);
			chooseLoopback(f);
			traffic(1500);
			pump(1800);
			check(FormMain.valDnSum > 50 && FormMain.valUpSum > 50, "totals " + FormMain.valDnSum + " " + FormMain.valUpSum);
		}

		static void test_history_graph_keeps_67_samples()
		{
			FormMain f = start(null);
			f.bMore = false;
			call(f, "OnDoubleClick", EventArgs.Empty);
			// 450 repaints are more than enough to fill the history, which must then stay capped
			// at 67 samples per direction.
			for (int i = 0; i < 450; i++)
				f.Refresh();
			check(((System.Collections.ArrayList)get(f, "samplesDn")).Count == 67, "download samples");
			check(((System.Collections.ArrayList)get(f, "samplesUp")).Count == 67, "upload samples");
			check(get(f, "img") != null, "graph drawn");
		}

		static void test_more_and_less()
		{
			FormMain f = start(null);
			Graphics g = f.CreateGraphics();
			// The collapsed region must be under 30 px high and the expanded one over 100 px.
			float less = f.Region.GetBounds(g).Height;
			call(f, "OnDoubleClick", EventArgs.Empty);
			check(f.bMore && f.Region.GetBounds(g).Height > 100 && less < 30, "region grows");
			check(item(f, "less") != null, "menu reads less");
			item(f, "less").PerformClick();
			check(!f.bMore && f.Region.GetBounds(g).Height == less && item(f, "more") != null, "region shrinks, menu reads more");
		}

		static void test_minimize_and_maximize()
		{
			FormMain f = start(null);
			// The first pump lets the fade-in finish before minimizing.
			pump(1000);
			item(f, "minimize").PerformClick();
			pump(1200);
			check(f.Opacity == 0 && item(f, "maximize") != null, "minimized, opacity " + f.Opacity);
			call(f, "notifyIcon1_DoubleClick", f, EventArgs.Empty);
			pump(1200);
			check(f.Opacity == 1 && item(f, "minimize") != null, "maximized from the tray, opacity " + f.Opacity);
		}

		static void test_title_display()
		{
			FormMain f = start(null);
			item(f, "area").PerformClick();
			check(f.BackgroundImage == get(f, "imgTitleArea") && !(bool)get(f, "bTitleDspBars"), "area");
			item(f, "bars").PerformClick();
			check(f.BackgroundImage == get(f, "imgTitleBars") && (bool)get(f, "bTitleDspBars"), "bars");
		}

		static void test_context_menu_is_drawn_and_acts_once()
		{
			FormMain f = start(null);
			ContextMenu menu = (ContextMenu)get(f, "contextMenu1");
			check(menu.MenuItems.Count == 12, "buy and enter serial removed");
			foreach (MenuItem i in menu.MenuItems)
				check(i.OwnerDraw && (i.MenuItems.Count == 0 || i.MenuItems[0].OwnerDraw), "owner drawn " + i.Text);

			using (Bitmap bmp = new Bitmap(200, 22))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				// Pixel (100, 1) must have the background color and pixel (12, 11), inside the
				// image bar, must differ from both colors named here.
				call(item(f, "options"), "OnDrawItem", new DrawItemEventArgs(g, f.Font, new Rectangle(0, 0, 200, 22), 2, DrawItemState.None));
				check(bmp.GetPixel(100, 1).ToArgb() == Color.FromArgb(81, 81, 99).ToArgb(), "background");
				int image = bmp.GetPixel(12, 11).ToArgb();
				check(image != Color.FromArgb(110, 110, 130).ToArgb() && image != Color.FromArgb(81, 81, 99).ToArgb(), "image drawn");
			}

			// Calling item twice raises Popup twice; a single toggle of bMore shows that repeated
			// UpdateMenu calls did not stack click handlers.
			item(f, "more");
			item(f, "more").PerformClick();
			check(f.bMore, "more toggled once after repeated popups");
			item(f, "options").PerformClick();
			check(f.opt.Visible && ((Utility.AdvMenu.AdvMenu)get(f, "advMenu")).Text == "options", "options opened from the menu");
		}

		static void test_options_window()
		{
			FormMain f = start(null);
			call(get(f, "pbOptions"), "OnClick", EventArgs.Empty);
			pump(1300);
			check(f.opt.Visible && f.opt.Opacity == 1, "opens and fades in");

			ListBox list = (ListBox)get(f.opt, "ListAdapters");
			list.SelectedIndex = list.Items.Count - 1;
			check(FormMain.adapter == FormMain.adapters[list.Items.Count - 1], "adapter chosen");

			((CheckBox)get(f.opt, "cbReflections")).Checked = true;
			((CheckBox)get(f.opt, "cbAutoSpeed")).Checked = false;
			TextBox speed = (TextBox)get(f.opt, "tbLineSpeed");
			speed.Text = "100";
			// The unparsable second entry must leave the 100 from the first.
			speed.Text = "fast";
			check(FormMain.bReflections && !FormMain.bAutoSpeed && FormMain.lineSpeed == 100, "reflections, auto speed, line speed");

			for (int i = 0; i < 200; i++)
			{
				// The speed is set before every tick because the adapter's own refresh can
				// overwrite it; after 200 ticks valDn must have settled at 75.
				FormMain.adapter.DownloadSpeedKbps = 50;
				call(f, "TimerCounter_Tick", f, EventArgs.Empty);
			}
			check(f.valDn == 75, "50 of 100 Kbps draws 75 px, got " + f.valDn);

			f.opt.Close();
			check(!f.opt.IsDisposed && !f.opt.Visible, "closing hides");
		}

		static void test_statistic_window()
		{
			FormMain f = start(null);
			// timer2 is stopped before the totals are set, and the window must then show exactly
			// these values.
			stopTimer(f);
			FormMain.valDnSum = 12345;
			FormMain.valUpSum = 678;
			call(get(f, "pbStat"), "OnClick", EventArgs.Empty);
			pump(1300);
			check(f.stat.Visible && f.stat.Opacity == 1, "opens and fades in");
			string down = ((Label)get(f.stat, "labelDownloaded")).Text;
			check(down == string.Format("downloaded: {0:n} Mb", 12.345), down);
			check(((Label)get(f.stat, "labelAdapter")).Text == "adapter: " + FormMain.adapter.Name, "adapter");
			f.stat.Close();
			check(!f.stat.IsDisposed && !f.stat.Visible, "closing hides");
		}

		static void test_close()
		{
			FormMain f = start(null);
			stopTimer(f);
			item(f, "close").PerformClick();
			check(f.IsDisposed, "closed");
		}

		static void test_drag_snaps_to_edges()
		{
			FormMain f = start(null);
			int height = Screen.PrimaryScreen.Bounds.Height;
			call(f, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
			Cursor.Position = new Point(300, 300);
			call(f, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10, 10, 0));
			// The form keeps the 10,10 grab offset: a cursor at (300, 300) puts it at (290, 290),
			// and a cursor at (15, 12) would give (5, 2), which snaps to (0, 0).
			check(f.Location == new Point(290, 290), "moved to " + f.Location);
			Cursor.Position = new Point(15, 12);
			call(f, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10, 10, 0));
			check(f.Location == new Point(0, 0), "snapped to the top left, " + f.Location);
			Cursor.Position = new Point(300, height - 20);
			call(f, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10, 10, 0));
			// Near the bottom the expected position is screen height minus 26 instead of the
			// unsnapped minus 30.
			check(f.Location == new Point(290, height - 26), "snapped to the bottom, " + f.Location);
		}

		static void test_startup_report()
		{
			start(null);
			// 1234 is the first argument given to the helper in Main, and the helper must have
			// logged build=1000.
			check(console.ToString().Contains("compare: 1234 1000"), console.ToString());
			lock (serverLog)
				check(serverLog.ToString().Contains("build=1000"), serverLog.ToString());
		}
	}
}
