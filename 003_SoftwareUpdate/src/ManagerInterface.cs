using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// The update service's eight-byte slot, passed to the form by pointer. Its first eight bytes
/// hold a GCHandle stored as a long; the object behind it answers the form's calls.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct ManagerInterface
{
	private long mNative;

	internal static unsafe SoftwareUpdate.IManagerHost Get(ManagerInterface* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (SoftwareUpdate.IManagerHost)handle.Target;
	}
}

namespace SoftwareUpdate
{
	/// <summary>
	/// The calls the manager form makes on the update service.
	/// </summary>
	public interface IManagerHost
	{
		IList<string> GetCategories(bool custom);

		IList<ProductInfo> GetProducts();

		string GetProductPage(Guid id);

		void EnableProduct(Guid id, bool enable);

		void DownloadProduct(Guid id);

		void ShowScheduleSettings();

		int CheckForUpdates();

		void ShowHelp();
	}
}
