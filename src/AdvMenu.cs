/*
 * Draws each menu item with an image bar in front of its caption and passes leaf-item clicks to
 * one callback. UpdateMenu walks the menu tree recursively, makes every item owner-drawn and hooks
 * measureItem, drawItem and, for items without children, itemClick. imageIndex and caption split
 * one item text into an image number and the shown caption, so measuring, drawing and clicking all
 * agree on it. The colors and MenuImages must be set before the menu first pops up, because both
 * drawing handlers read them.
 */
namespace Utility.AdvMenu
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public delegate void AdvMenuClickEvent(object sender, EventArgs e);

	/// <summary>
	/// Draws the items of a menu with an image bar and hands their clicks on. Every item text
	/// starts with a two-digit index into MenuImages, which is drawn instead of shown.
	/// </summary>
	public class AdvMenu
	{
		/// <summary>
		/// measureItem and drawItem read ImageSize from this without a null check, so it must be
		/// assigned before any item is measured.
		/// </summary>
		public ImageList MenuImages = null;
		public Color BarColor;
		public Color BackColor;
		public Color FrameColor;
		public Color SelectionColor;

		/// <summary>
		/// The text of the last clicked item, without its prefix.
		/// </summary>
		public string Text = "";

		/// <summary>
		/// One callback is shared by all items, and each UpdateMenu call replaces it.
		/// </summary>
		private AdvMenuClickEvent clickEvent = null;
		private Font font = SystemInformation.MenuFont;

		public void UpdateMenu(Menu menu, AdvMenuClickEvent clickEvent)
		{
			this.clickEvent = clickEvent;
			foreach(MenuItem item in menu.MenuItems)
			{
				item.OwnerDraw = true;
				// removing first keeps repeated updates from stacking handlers
				item.MeasureItem -= new MeasureItemEventHandler(measureItem);
				item.MeasureItem += new MeasureItemEventHandler(measureItem);
				item.DrawItem -= new DrawItemEventHandler(drawItem);
				item.DrawItem += new DrawItemEventHandler(drawItem);
				// The handler is removed from every item, including parents, but re-added only to
				// leaves, so an item that has gained children stops reporting clicks.
				item.Click -= new EventHandler(itemClick);
				if(item.MenuItems.Count == 0)
					item.Click += new EventHandler(itemClick);
				UpdateMenu(item, clickEvent);
			}
		}

		/// <summary>
		/// Length &gt; 2 requires at least one character after the prefix: "05Open" gives 5, while
		/// "05" or "5Open" give -1 and keep their full text.
		/// </summary>
		private static int imageIndex(string text)
		{
			if(text.Length > 2 && Char.IsDigit(text[0]) && Char.IsDigit(text[1]))
				return Convert.ToInt32(text.Substring(0, 2));
			return -1;
		}

		private static string caption(string text)
		{
			// Example: "12help" shows as "help", while "help" is returned unchanged.
			return imageIndex(text) < 0 ? text : text.Substring(2);
		}

		private void measureItem(object sender, MeasureItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			// Separators get a fixed 5 px and no width, so the widest caption sets the menu width.
			if(item.Text == "-")
			{
				e.ItemHeight = 5;
				return;
			}
			e.ItemHeight = MenuImages.ImageSize.Height + 2;
			// With 16x16 images and a caption measuring 40 px, the item is 18 px high and 16 + 16
			// + 40 = 72 px wide.
			e.ItemWidth = MenuImages.ImageSize.Width + 16 + (int)e.Graphics.MeasureString(caption(item.Text), font).Width;
		}

		private void drawItem(object sender, DrawItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			Rectangle r = e.Bounds;
			// With 16 px images the bar is 18 px, and the caption starts 24 px from the left.
			int bar = MenuImages.ImageSize.Width + 2;

			using(SolidBrush back = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(back, r);
			using(SolidBrush barBrush = new SolidBrush(BarColor))
				e.Graphics.FillRectangle(barBrush, r.X, r.Y, bar, r.Height);

			if(item.Text == "-")
			{
				using(Pen pen = new Pen(BarColor))
					e.Graphics.DrawLine(pen, r.X + bar + 2, r.Y + r.Height / 2, r.Right - 2, r.Y + r.Height / 2);
				return;
			}

			if((e.State & DrawItemState.Selected) != 0)
			{
				using(SolidBrush sel = new SolidBrush(SelectionColor))
					e.Graphics.FillRectangle(sel, r.X, r.Y, r.Width - 1, r.Height - 1);
				using(Pen frame = new Pen(FrameColor))
					e.Graphics.DrawRectangle(frame, r.X, r.Y, r.Width - 1, r.Height - 1);
			}

			int index = imageIndex(item.Text);
			// An index past the end of MenuImages draws no image, but the prefix is still stripped
			// from the caption.
			if(index >= 0 && index < MenuImages.Images.Count)
				MenuImages.Draw(e.Graphics, r.X + 1, r.Y + 1, index);

			using(SolidBrush text = new SolidBrush(FrameColor))
				e.Graphics.DrawString(caption(item.Text), font, text, r.X + bar + 6, r.Y + (r.Height - font.Height) / 2);
		}

		private void itemClick(object sender, EventArgs e)
		{
			// Text is set before the callback runs, so the callback can read which item was
			// clicked.
			Text = caption(((MenuItem)sender).Text);
			if(clickEvent != null)
				clickEvent(this, e);
		}
	}
}
