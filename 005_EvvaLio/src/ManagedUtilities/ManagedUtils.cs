/*
 * Switches the current thread's culture and UI culture to a locale ID for the lifetime of a
 * CultureSetter, and restores the saved originals on Dispose, so it fits a using block.
 * ResourceStringLoader looks up named strings under a resource base name in this assembly. It asks
 * ResourceManager for the culture built by CultureSetter.GetCultureInfo and leaves the thread
 * culture unchanged.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Threading;

namespace ManagedUtilities
{
	public class CultureSetter : IDisposable
	{
		protected CultureInfo mCulture;

		protected CultureInfo mOrigCulture;

		protected CultureInfo mOrigUICulture;

		public CultureSetter(int lcid)
		{
			this.mCulture = new CultureInfo(lcid);
			// The originals are read before the switch so RestoreCulture can put them back;
			// RestoreCulture writes to whichever thread calls Dispose.
			this.mOrigCulture = Thread.CurrentThread.CurrentCulture;
			this.mOrigUICulture = Thread.CurrentThread.CurrentUICulture;
			Thread.CurrentThread.CurrentCulture = this.mCulture;
			Thread.CurrentThread.CurrentUICulture = this.mCulture;
		}

		private void RestoreCulture()
		{
			Thread.CurrentThread.CurrentCulture = this.mOrigCulture;
			Thread.CurrentThread.CurrentUICulture = this.mOrigUICulture;
		}

		public static CultureInfo GetCultureInfo(int lcid)
		{
			return new CultureInfo(lcid);
		}

		protected virtual void Dispose(bool disposing)
		{
			// A call with false restores nothing.
			if (disposing)
			{
				this.RestoreCulture();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}

	public class ResourceStringLoader
	{
		protected int mLCID;

		protected string mResFile;

		public ResourceStringLoader(int lcid, string resFile)
		{
			this.mLCID = lcid;
			this.mResFile = resFile;
		}

		public string LoadString(string resId)
		{
			// A new ResourceManager is built on every call, and the base name is resolved against
			// the assembly holding this code, not the caller's.
			ResourceManager resourceManager = new ResourceManager(this.mResFile, Assembly.GetExecutingAssembly());
			int lCID = this.mLCID;
			CultureInfo cultureInfo = CultureSetter.GetCultureInfo(lCID);
			return resourceManager.GetString(resId, cultureInfo);
		}

		public static string LoadString(int lcid, string resFile, string resId)
		{
			ResourceManager resourceManager = new ResourceManager(resFile, Assembly.GetExecutingAssembly());
			return resourceManager.GetString(resId, CultureSetter.GetCultureInfo(lcid));
		}
	}
}
