/*
 * Exercises EvvaLio's controls on real forms by painting them to bitmaps and sampling pixels, and
 * calls Module1's slot, null-holder and DPI helpers directly. Pixel positions are worked out from
 * the screen's vertical DPI, so the same assertions hold at 96 DPI and at scaled settings.
 * Protected members and the part's internal utility types are reached through reflection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using EvvaLio;
using WCtrDotNetControls;
using Xunit;

// 005_EvvaLio's controls (W13) and Module1's entry points that need no window or pane (W12).
[Collection("WinForms")]
public unsafe class EvvaLioControlsTests
{
	private static Bitmap Paint(Control control, Rectangle clip)
	{
		Bitmap bitmap = new Bitmap(control.Width, control.Height);
		control.DrawToBitmap(bitmap, clip);
		return bitmap;
	}

	private static Bitmap Paint(Control control)
	{
		return Paint(control, new Rectangle(0, 0, control.Width, control.Height));
	}

	private static Bitmap Solid(int size, Color color)
	{
		Bitmap bitmap = new Bitmap(size, size);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.Clear(color);
		}
		return bitmap;
	}

	private static void RaiseProtected(Control control, string name, EventArgs e)
	{
		// Invokes a protected On... method of Control by name, so the event runs as if the window
		// had received it.
		typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
	}

	private static int ScreenDpiY()
	{
		// A Graphics for the desktop window gives the screen DPI the controls scale by.
		using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
		{
			return (int)graphics.DpiY;
		}
	}

	[Fact]
	public void TabControl_AddsTypedTabs_PaintsFirstTab_FindsTabAtPoint()
	{
		using (Form form = new Form())
		{
			WCtrTabControl tabs = new WCtrTabControl();
			tabs.SetBounds(0, 0, 300, 100);
			form.Controls.Add(tabs);
			// One tab keyed by the number 0 and one by the string "custom"; GetTabType and
			// IsSystemTab look tabs up by these keys.
			tabs.AddTab(new TabSettings(0, "System", TabType.TabSystem, "tip"));
			tabs.AddTab(new TabSettings("custom", "Custom", TabType.TabCustomGallery, "tip"));
			tabs.SetSystemTabColors(Color.Red, Color.Blue);
			tabs.SelectedIndex = 0;
			form.Show();

			TabType type = TabType.TabSystem;
			Assert.True(tabs.GetTabType("custom", ref type));
			Assert.Equal(TabType.TabCustomGallery, type);
			Assert.True(tabs.IsSystemTab(0));
			Assert.False(tabs.IsSystemTab("custom"));
			Assert.False(tabs.GetTabType("none", ref type));
			Assert.Equal(Color.Blue, tabs.GetTabColor(WCtrTabControl.TabColorType.kSystemDark));
			// The tab font is Module1's default font one point larger up to 97 DPI and the same
			// size above.
			Assert.Equal((int)(Module1.GetDefaultFont().SizeInPoints + (ScreenDpiY() > 97 ? 0 : 1)), (int)tabs.Font.SizeInPoints);

			// A repaint of just the first tab fills it with the selected system colour.
			Rectangle first = tabs.GetTabRect(0);
			// Only the first tab's rectangle is drawn; while selected, its inside takes the dark
			// system colour, the Blue passed second to SetSystemTabColors.
			Bitmap bitmap = Paint(tabs, first);
			Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(first.Left + 3, first.Top + first.Height / 2).ToArgb());

			Rectangle second = tabs.GetTabRect(1);
			Assert.Equal(1, tabs.GetTabAtPoint(new Point(second.Left + 2, second.Top + 2)));
			// The far bottom-right corner lies past the tabs, so no tab is found there.
			Assert.Equal(-1, tabs.GetTabAtPoint(new Point(299, 99)));
		}
	}

	[Fact]
	public void ButtonCloneOpenNew_PaintsImageAndGreysItWhenDisabled()
	{
		using (Form form = new Form())
		{
			ButtonCloneOpenNew button = new ButtonCloneOpenNew();
			button.SetBounds(0, 0, 100, 60);
			button.Image = Solid(24, Color.Red);
			button.Text = "Open";
			form.Controls.Add(button);

			// The image is centred, 4 pixels from the top.
			Color enabled = Paint(button).GetPixel(50, 16);
			// The 24-pixel image spans x 38-61 and y 4-27 on the 100-wide button, so (50, 16) lies
			// inside it.
			Assert.Equal(Color.Red.ToArgb(), enabled.ToArgb());

			button.Enabled = false;
			Color disabled = Paint(button).GetPixel(50, 16);
			// Disabled, the image is drawn grey, with equal red and green.
			Assert.NotEqual(Color.Red.ToArgb(), disabled.ToArgb());
			Assert.Equal(disabled.R, disabled.G);
		}
	}

	[Fact]
	public void ButtonQuickAccess_PlacesImageBelowScaledTopPadding()
	{
		using (Form form = new Form())
		{
			ButtonQuickAccess button = new ButtonQuickAccess();
			button.SetBounds(0, 0, 100, 100);
			button.Padding = new Padding(0, 8, 0, 0);
			button.Image = Solid(20, Color.Red);
			button.Text = "Support";
			form.Controls.Add(button);

			// The top padding is scaled by DPI/96 and rounded: 8 at 96 DPI, 10 at 120, so the row
			// just below it is red and the one two above is not.
			int top = (int)Math.Round(8 * ScreenDpiY() / 96f);
			Bitmap bitmap = Paint(button);
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, top + 1).ToArgb());
			Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(50, top - 2).ToArgb());
		}
	}

	[Fact]
	public void ButtonAddTab_DrawsImageAtItsScaledSize()
	{
		using (Form form = new Form())
		{
			ButtonAddTab button = new ButtonAddTab();
			button.SetBounds(0, 0, 40, 40);
			button.Image = Solid(10, Color.Red);
			form.Controls.Add(button);

			// At 96 DPI the 10x10 image is centred less the 2-pixel padding: 13..23.
			float scale = ScreenDpiY() / 96f;
			// At 120 DPI: size 12, padding (int)2.5 = 2, indent 20 - 6 - 2 = 12.
			int size = (int)(10 * scale);
			int indent = (int)(20 - size / 2 - (int)(2 * scale));
			Bitmap bitmap = Paint(button);
			// The image's centre is red; a point three pixels past its lower-right corner is not.
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(indent + size / 2, indent + size / 2).ToArgb());
			Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(indent + size + 3, indent + size + 3).ToArgb());
		}
	}

	[Fact]
	public void ListBoxEx_RowsFollowItemLayout_HoverShowsItemToolTip()
	{
		using (Form form = new Form())
		using (Container container = new Container())
		{
			// The tool tip is made for the container and handed to the list, which sets its text
			// on hover.
			NoParentToolTip toolTip = new NoParentToolTip(container);
			ListBoxEx list = new ListBoxEx(toolTip);
			list.SetBounds(0, 0, 200, 300);
			form.Controls.Add(list);
			Assert.Equal(Module1.GetDefaultFont(), list.Font);
			for (int i = 0; i < 3; i++)
			{
				ListBoxItemEx item = new ListBoxItemEx(null, "Title " + i, "Description", null);
				item.ToolTipText = "tip " + i;
				list.AddItem(item);
			}
			Paint(list);

			// Rows share item 0's height, so item 1 starts at that height and y = rowHeight + 5
			// falls in it.
			int rowHeight = ((Size)list.GetItemAt(0).Bounds).Height;
			Assert.Equal(rowHeight, list.ItemHeight);
			Assert.Equal(rowHeight, list.GetItemRectangle(1).Top);
			Assert.Equal("Title 1", list.GetItemAt(new Point(5, rowHeight + 5)).Title);

			// A mouse move into the third row sets the list's tool tip to that item's text.
			RaiseProtected(list, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, 2 * rowHeight + 5, 0));
			Assert.Equal("tip 2", toolTip.GetToolTip(list));

			list.RemoveItem(0);
			Assert.Equal(2, list.GetNumberOfItems());
			Assert.Equal("Title 1", list.GetItemAt(0).Title);
			list.ClearAllItems();
			Assert.Empty(list.Items);
			// With no items, no point maps to an index.
			Assert.Equal(-1, list.GetItemIndexAt(new Point(5, 5)));

			// An item the list refuses (no title) leaves the list as it was before it, and not
			// suspended (Mono's ListBox keeps BeginUpdate in this field).
			list.AddRange(new System.Collections.ArrayList { new ListBoxItemEx(null, "Kept", "Description", null), new ListBoxItemEx(null, null, "Description", null) });
			Assert.Equal(1, list.GetNumberOfItems());
			Assert.False((bool)typeof(ListBox).GetField("suspend_layout", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list));
			// Painting after the refused item checks the list still draws.
			Paint(list);

			CreateParams createParams = (CreateParams)typeof(ToolTip).GetProperty("CreateParams", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(toolTip);
			// NoParentToolTip's window is created with no parent window.
			Assert.Equal(IntPtr.Zero, createParams.Parent);
		}
	}

	[Fact]
	public void Panels_AndSmoothLabel_PaintOverTheirParent()
	{
		using (Form form = new Form())
		{
			// A red form makes any pixel the panels leave to their parent show red.
			form.BackColor = Color.Red;
			DBFlowPanel flow = new DBFlowPanel();
			flow.SetBounds(0, 0, 200, 50);
			Button a = new Button();
			Button b = new Button();
			flow.Controls.Add(a);
			flow.Controls.Add(b);
			DBTablePanel table = new DBTablePanel();
			table.SetBounds(0, 60, 200, 50);
			table.ColumnCount = 2;
			Label c = new Label();
			Label d = new Label();
			table.Controls.Add(c, 0, 0);
			table.Controls.Add(d, 1, 0);
			SmoothLabel label = new SmoothLabel();
			label.SetBounds(0, 120, 100, 30);
			label.Text = "Welcome";
			form.Controls.AddRange(new Control[] { flow, table, label });

			// The flow panel places b after a, and the table puts d in column 1.
			Assert.True(b.Left >= a.Right);
			Assert.Equal(1, table.GetColumn(d));
			Assert.Equal(Color.Transparent, flow.BackColor);
			// The panels' far corners hold no child, so red there shows they paint their parent's
			// background.
			Assert.Equal(Color.Red.ToArgb(), Paint(flow).GetPixel(199, 49).ToArgb());
			Assert.Equal(Color.Red.ToArgb(), Paint(table).GetPixel(199, 49).ToArgb());

			Assert.Equal(System.Drawing.Text.TextRenderingHint.AntiAliasGridFit, label.TextRenderingHint);
			Bitmap text = Paint(label);
			bool drawn = false;
			// Looks for any dark pixel, proof that text was drawn, stopping at the first one.
			for (int x = 0; x < 100 && !drawn; x++)
			{
				for (int y = 0; y < 30 && !drawn; y++)
				{
					drawn = text.GetPixel(x, y).GetBrightness() < 0.3f;
				}
			}
			Assert.True(drawn);
		}
	}

	[Fact]
	public void CultureSetter_AndResourceStringLoader_UseThePartsOwnCopy()
	{
		// Reached through EvvaLio's own copy of the shared utilities, which reads EvvaLio's
		// resources.
		Type loaderType = typeof(Module1).Assembly.GetType("ManagedUtilities.ResourceStringLoader");
		// 1033 is US English; the instance LoadString and the static one must give the same text
		// from EvvaLio's resource set.
		object loader = Activator.CreateInstance(loaderType, 1033, "WelcomeCenterUI.WCtrResources");
		string text = (string)loaderType.GetMethod("LoadString", new Type[] { typeof(string) }).Invoke(loader, new object[] { "IDS_BtnSupportText" });
		Assert.False(string.IsNullOrEmpty(text));
		Assert.Equal(text, loaderType.GetMethod("LoadString", new Type[] { typeof(int), typeof(string), typeof(string) }).Invoke(null, new object[] { 1033, "WelcomeCenterUI.WCtrResources", "IDS_BtnSupportText" }));

		Type setterType = typeof(Module1).Assembly.GetType("ManagedUtilities.CultureSetter");
		CultureInfo before = Thread.CurrentThread.CurrentUICulture;
		// 1031 is German (Germany); both the thread's culture and UI culture switch for the scope,
		// and disposing restores the UI culture.
		using ((IDisposable)Activator.CreateInstance(setterType, 1031))
		{
			Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
			Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
		}
		Assert.Equal(before, Thread.CurrentThread.CurrentUICulture);
	}

	[Fact]
	public void Slots_StoreReadAndFreeTheirObject()
	{
		NativePointerB slot;
		// Module1 allocates a handle into the stack slot; storing and both readers go through it.
		Module1.AllocateNativeWindowHandle(&slot);
		NativeWindow window = new NativeWindow();
		Module1.StoreNativeWindow(&slot, window);
		Assert.Same(window, Module1.GetNativeWindow(&slot));
		Assert.Same(window, Module1.GetNativeWindowOwner(&slot));
		Module1.FreeNativeWindowHandle(&slot);
		// Freeing the handle leaves the slot zero.
		Assert.Equal(0L, *(long*)&slot);

		// An empty pane handle reads as the false marker; assigning null to it changes nothing.
		GCHandle empty = GCHandle.Alloc(null);
		// The null handle's value is written straight into the first eight bytes of each pane
		// holder.
		msclr.NativeHandleOne gallery;
		*(long*)&gallery = ((IntPtr)empty).ToInt64();
		msclr.NativeHandleTwo mru;
		*(long*)&mru = ((IntPtr)empty).ToInt64();
		Module1.AssignGalleryPane(&gallery, null);
		Module1.AssignMruPane(&mru, null);
		Assert.Same(msclr._detail_class._safe_false, Module1.GetGalleryPaneSafeBool(&gallery));
		Assert.Same(msclr._detail_class._safe_false, Module1.GetMruPaneSafeBool(&mru));
		// Freed by the test, which allocated it.
		empty.Free();
	}

	[Fact]
	public void NullHolderOrPane_AnswersWithoutAWindow()
	{
		// Each call takes a null holder and answers false or 0.
		Assert.False(Module1.IsMainFormVisible(null));
		Assert.False(Module1.ClearAllRecentFiles(null));
		Assert.False(Module1.ClearAllUnavailableRecentFiles(null));
		Assert.Equal(0, Module1.GetNumberOfRecentFiles(null));
	}

	[Fact]
	public void ScaleControlToDpi_ScalesBoundsByScreenDpi()
	{
		int dpiX = 0, dpiY = 0;
		Module1.GetScreenDpi(Screen.PrimaryScreen, DpiType.Effective, ref dpiX, ref dpiY);
		// Module1's effective DPI for the primary screen must agree with the desktop Graphics DPI.
		Assert.Equal(ScreenDpiY(), dpiY);

		using (Form form = new Form())
		{
			Label label = new Label();
			label.SetBounds(10, 20, 100, 50);
			form.Controls.Add(label);
			Module1.ScaleControlToDpi(label);
			// Each bound is scaled by DPI/96 with integer division: at 120 DPI, (10, 20, 100, 50)
			// becomes (12, 25, 125, 62).
			Assert.Equal(new Rectangle(10 * dpiX / 96, 20 * dpiY / 96, 100 * dpiX / 96, 50 * dpiY / 96), label.Bounds);
		}
	}
}
