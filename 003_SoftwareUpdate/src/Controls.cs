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
		// the DPI of the window's screen over the design DPI of 96, from the welcome centre's DPI helper
		public static double GetDpiFactor(int hwnd)
		{
			int dpiX = 0, dpiY = 0;
			Module1.GetScreenDpi(Screen.FromHandle(new IntPtr(hwnd)), DpiType.Effective, ref dpiX, ref dpiY);
			return dpiX / 96.0;
		}
	}
}
