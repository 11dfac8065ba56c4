using System;
using System.Drawing;
using System.Windows.Forms;

namespace SoftwareUpdate
{
	/// <summary>
	/// A ListView painted through a back buffer, so owner-drawn rows do not flicker.
	/// </summary>
	public class BufferedListView : ListView
	{
		public BufferedListView()
		{
			DoubleBuffered = true;
		}
	}

	/// <summary>
	/// The browser that shows a product's description page.
	/// </summary>
	public class SUWebBrowser : WebBrowser
	{
	}

	public static class NativeHelpers
	{
		// the screen's DPI over the design DPI of 96
		public static double GetDpiFactor(int hwnd)
		{
			using (Graphics g = Graphics.FromHwnd(new IntPtr(hwnd)))
			{
				return g.DpiX / 96.0;
			}
		}
	}
}
