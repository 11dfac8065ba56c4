/*
 * Bridges native callers to the managed Windows Forms objects of a welcome-center UI. Native
 * structures keep GCHandle values as 64-bit integers in their slots: Get helpers turn a slot back
 * into a handle and cast its Target, Store helpers swap the target, Allocate helpers create a
 * handle with a null target, and Free helpers release it and zero the slot. Gallery panes live in
 * malloc'd 16-byte holders whose two slots get separate handles, and the Assign helpers dispose
 * the previous pane before storing a new one. Thin wrappers forward main-form, MRU and host icon
 * calls to the managed objects, and the DPI helpers query the monitor through P/Invoke, falling
 * back to Graphics.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

internal partial class Module1
{
	[DllImport("User32.dll", EntryPoint = "MonitorFromPoint")]
	public static extern IntPtr MonitorFromPoint([In] Point pt, [In] uint dwFlags);

	[DllImport("Shcore.dll", EntryPoint = "GetDpiForMonitor")]
	public static unsafe extern IntPtr GetDpiForMonitor([In] IntPtr hmonitor, [In] DpiType dpiType, [Out] int* dpiX, [Out] int* dpiY);

	[DllImport("User32.dll", EntryPoint = "DestroyIcon")]
	public static extern int DestroyIcon(IntPtr hIcon);

	[DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", CharSet = CharSet.Unicode)]
	public static unsafe extern int SetWindowTheme(IntPtr hWnd, char* appName, char* partList);

	[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	public static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

	[DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0, ulong p1);

	[DllImport("msvcrt.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(ulong p0);

	// scales a control's position and size based on the DPI of the monitor it is on
	internal static void ScaleControlToDpi(Control control)
	{
		Screen screen = Screen.FromControl(control);
		// Each GetScreenDpi call fills both axes, so every call passes one throwaway ref and X and
		// Y come from two separate queries.
		int dpiX = 0, dpiY = 0, unusedX = 0, unusedY = 0;
		GetScreenDpi(screen, DpiType.Effective, ref dpiX, ref unusedY);
		// At 144 DPI the factor is 1.5, so Left 100 and Width 200 become 150 and 300; at 120 DPI
		// Left 101 gives 126.25, truncated to 126; at 96 DPI nothing changes.
		float scaleX = dpiX / 96f;
		GetScreenDpi(screen, DpiType.Effective, ref unusedX, ref dpiY);
		float scaleY = dpiY / 96f;
		control.Left = (int)((double)control.Left * scaleX);
		control.Top = (int)((double)control.Top * scaleY);
		control.Width = (int)((double)control.Width * scaleX);
		control.Height = (int)((double)control.Height * scaleY);
	}

	internal static unsafe GalleryPaneHolder* CreateGalleryPane(IWCtrPaneCallbackBase* baseCallbacks, Gallery.IGalleryCallbacks* GalleryCallbacks, WCtrCallback* wCtrCallbacks, WelcomeCenter.IADIWCtrFolderTree** folderTreeRefOut)
	{
		GalleryPaneHolder* Pane_Out;
		// Sixteen bytes hold the two 64-bit handle values that ConstructGalleryPaneHolder writes.
		GalleryPaneHolder* memory = (GalleryPaneHolder*)@new(16ul);
		bool constructed = false;
		try
		{
			if (memory != null)
			{
				Pane_Out = ConstructGalleryPaneHolder(memory, new WelcomeCenterUI.GalleryPane(baseCallbacks, GalleryCallbacks, wCtrCallbacks));
			}
			else
			{
				Pane_Out = null;
			}
			// This flag is also set when malloc returned null, so the finally block frees the
			// memory only when building the pane or the holder threw; the exception still
			// propagates afterwards.
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)memory, 16ul);
			}
		}

		// The caller receives the holder address cast to the folder-tree pointer type, so
		// GetFolderTree on it reads the holder's first eight bytes as a handle.
		if (folderTreeRefOut != null)
		{
			*folderTreeRefOut = (WelcomeCenter.IADIWCtrFolderTree*)Pane_Out;
		}
		return Pane_Out;
	}

	internal static unsafe void AssignGalleryPane(msclr.NativeHandleOne* e, WelcomeCenterUI.GalleryPane _new_ptr)
	{
		// This is a reference comparison: assigning the pane already stored does nothing, so a
		// pane still in use is never disposed by re-assignment.
		if ((object)GetGalleryPane((NativePointerC*)e) != (object)_new_ptr)
		{
			if (GetGalleryPane((NativePointerC*)e) != null)
			{
				IDisposable dispose = GetGalleryPane((NativePointerC*)e);
				if (dispose != null)
				{
					dispose.Dispose();
				}
			}
			// Passing null empties the slot after disposing the old pane, but the handle itself
			// stays allocated.
			StoreGalleryPane((NativePointerC*)e, _new_ptr);
		}
	}

	internal static unsafe string GetGalleryPaneSafeBool(msclr.NativeHandleOne* e)
	{
		if (GetGalleryPane((NativePointerC*)e) != null)
		{
			// Answers with one of two marker strings from msclr._detail_class rather than a bool,
			// chosen by whether the slot holds a pane.
			return msclr._detail_class._safe_true;
		}
		return msclr._detail_class._safe_false;
	}

	[SecuritySafeCritical]
	internal static unsafe WelcomeCenterUI.GalleryPane GetGalleryPane(NativePointerC* e)
	{
		// The slot holds the handle as a 64-bit integer; converting a zeroed slot throws, so this
		// must not run after FreeGalleryPaneHandle.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (WelcomeCenterUI.GalleryPane)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe NativePointerC* StoreGalleryPane(NativePointerC* e, WelcomeCenterUI.GalleryPane t)
	{
		// Replaces only the target, keeping the same handle value in the slot.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		handle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeGalleryPaneHandle(NativePointerC* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		// Zeroing after Free keeps the slot from holding the value of a released handle.
		handle.Free();
		*(long*)e = 0L;
	}

	internal static unsafe void AssignMruPane(msclr.NativeHandleTwo* e, WelcomeCenterUI.MRUPane _new_ptr)
	{
		// Follows the same dispose-then-store rule as AssignGalleryPane, applied to the MRU slot.
		if ((object)GetMruPane((NativePointerD*)e) != (object)_new_ptr)
		{
			if (GetMruPane((NativePointerD*)e) != null)
			{
				IDisposable dispose = GetMruPane((NativePointerD*)e);
				if (dispose != null)
				{
					dispose.Dispose();
				}
			}
			StoreMruPane((NativePointerD*)e, _new_ptr);
		}
	}

	internal static unsafe string GetMruPaneSafeBool(msclr.NativeHandleTwo* e)
	{
		if (GetMruPane((NativePointerD*)e) != null)
		{
			return msclr._detail_class._safe_true;
		}
		return msclr._detail_class._safe_false;
	}

	[SecuritySafeCritical]
	internal static unsafe WelcomeCenterUI.MRUPane GetMruPane(NativePointerD* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (WelcomeCenterUI.MRUPane)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe NativePointerD* StoreMruPane(NativePointerD* e, WelcomeCenterUI.MRUPane t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		handle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeMruPaneHandle(NativePointerD* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		handle.Free();
		*(long*)e = 0L;
	}

	internal static unsafe void* GetFormHwnd(MainFormHolder* WCtrDlgH)
	{
		// Reading Handle creates the form's window if it does not exist yet, so this returns a
		// real HWND.
		IntPtr handle = GetMainForm((NativePointerE*)WCtrDlgH).Handle;
		return handle.ToPointer();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsMainFormVisible(MainFormHolder* WCtrDlgH)
	{
		// A null holder counts as hidden rather than being dereferenced.
		if (WCtrDlgH == null)
		{
			return false;
		}
		return GetMainFormInstance((NativePointerE*)WCtrDlgH).Visible;
	}

	internal static unsafe void LoadMRUPane(MainFormHolder* WCtrDlgH, MRUPaneHolder* pane)
	{
		GetMainFormInstance((NativePointerE*)WCtrDlgH).AddMRUPane(GetMruPane((NativePointerD*)pane));
	}

	internal static unsafe void RefreshRecentFilesPane(MRUPaneHolder* pane)
	{
		GetMruPane((NativePointerD*)pane).RefreshAll();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ClearAllRecentFiles(MRUPaneHolder* pane)
	{
		// With a null pane this reports false without calling into the MRU pane.
		if (pane != null)
		{
			return GetMruPane((NativePointerD*)pane).ClearAllRecentFiles();
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ClearAllUnavailableRecentFiles(MRUPaneHolder* pane)
	{
		if (pane != null)
		{
			return GetMruPane((NativePointerD*)pane).ClearAllUnavailableRecentFiles();
		}
		return false;
	}

	internal static unsafe int GetNumberOfRecentFiles(MRUPaneHolder* pane)
	{
		if (pane != null)
		{
			return GetMruPane((NativePointerD*)pane).GetNumberOfRecentFiles();
		}
		// A null pane reports zero, the same answer as an empty list.
		return 0;
	}

	[SecuritySafeCritical]
	internal static unsafe NativeWindow GetNativeWindow(NativePointerB* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (NativeWindow)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe NativeWindow GetNativeWindowOwner(NativePointerB* e)
	{
		// Reads the slot exactly like GetNativeWindow; both return its current target.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (NativeWindow)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe NativePointerB* StoreNativeWindow(NativePointerB* e, NativeWindow t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		handle.Target = t;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeNativeWindowHandle(NativePointerB* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		handle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe NativePointerB* AllocateNativeWindowHandle(NativePointerB* e)
	{
		// The handle starts with a null target; StoreNativeWindow fills it later and
		// FreeNativeWindowHandle releases it, so these calls go in that order.
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = handle.ToInt64();
		return e;
	}

	[SecuritySafeCritical]
	internal static unsafe WelcomeCenterUI.WCtrMainForm GetMainForm(NativePointerE* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (WelcomeCenterUI.WCtrMainForm)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe WelcomeCenterUI.WCtrMainForm GetMainFormInstance(NativePointerE* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (WelcomeCenterUI.WCtrMainForm)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe NativePointerE* StoreMainForm(NativePointerE* e, WelcomeCenterUI.WCtrMainForm t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		handle.Target = t;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeMainFormHandle(NativePointerE* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		handle.Free();
		*(long*)e = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe NativePointerE* AllocateMainFormHandle(NativePointerE* e)
	{
		// Main-form slots follow the same order: allocate here, StoreMainForm, then
		// FreeMainFormHandle.
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(long*)e = handle.ToInt64();
		return e;
	}

	internal static Font GetDefaultFont()
	{
		// IconTitleFont follows the user's system icon-title setting.
		return SystemFonts.IconTitleFont;
	}

	/// <summary>
	/// The DPI of the monitor the screen is on. Where MonitorFromPoint or GetDpiForMonitor is
	/// missing, the answer comes from the screen's Graphics DPI.
	/// </summary>
	internal static unsafe void GetScreenDpi(Screen screen, DpiType dpiType, ref int dpiX, ref int dpiY)
	{
		int x = 0, y = 0;
		try
		{
			// 2 is MONITOR_DEFAULTTONEAREST.
			IntPtr monitor = MonitorFromPoint(new Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1), 2u);
			// The point one pixel inside the screen's top-left corner lies on that screen, so the
			// nearest monitor is the screen's own. Only missing-DLL or missing-entry-point
			// exceptions are caught.
			GetDpiForMonitor(monitor, dpiType, &x, &y);
		}
		catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
		{
			// The fallback reads the desktop device context, which gives one DPI for every monitor
			// and ignores dpiType.
			using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				x = (int)graphics.DpiX;
				y = (int)graphics.DpiY;
			}
		}
		// The ref outputs are written only here, once both values are known from either path.
		dpiX = x;
		dpiY = y;
	}

	// The host's generic folder icon.
	internal static unsafe Icon eg(WCtrCallback* host, WCtrFolderIconType type, WCtrIconSize size)
	{
		return GetWCtrHost(host).GetFolderIcon(type, size);
	}

	// Where the host takes a folder's own icon from, or null.
	internal static unsafe IconPath ee(WCtrCallback* host, string fullFolderPath, WCtrFolderIconType type, WCtrIconSize size)
	{
		return GetWCtrHost(host).GetFolderIconPath(fullFolderPath, type, size);
	}

	// The host's icon for a folder.
	internal static unsafe Icon ef(WCtrCallback* host, string fullFolderPath, WCtrFolderIconType type, WCtrIconSize size)
	{
		return GetWCtrHost(host).GetSpecificFolderIcon(fullFolderPath, type, size);
	}

	/// <summary>
	/// Fills a holder made by CreateGalleryPane: the folder-tree slot and the pane slot each get
	/// their own handle to the pane.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe GalleryPaneHolder* ConstructGalleryPaneHolder(GalleryPaneHolder* holder, WelcomeCenterUI.GalleryPane pane)
	{
		*(long*)&holder->mFolderTree = ((IntPtr)GCHandle.Alloc(pane)).ToInt64();
		*(long*)&holder->mPane = ((IntPtr)GCHandle.Alloc(null)).ToInt64();
		// The pane slot starts with a null target, so AssignGalleryPane disposes nothing and just
		// stores the pane; because each slot has its own handle, freeing one leaves the other's
		// target reachable.
		AssignGalleryPane(&holder->mPane, pane);
		return holder;
	}

	[SecuritySafeCritical]
	internal static unsafe WelcomeCenter.IADIWCtrManagedFolderTree GetFolderTree(WelcomeCenter.IADIWCtrFolderTree* e)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (WelcomeCenter.IADIWCtrManagedFolderTree)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe IWCtrHost GetWCtrHost(WCtrCallback* e)
	{
		// eg, ee and ef reach the host through this lookup; the callback structure's first eight
		// bytes must hold a live handle to an IWCtrHost.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (IWCtrHost)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe Gallery.IGalleryHost GetGalleryHost(Gallery.IGalleryCallbacks* e)
	{
		// The gallery callbacks keep their host handle in the first eight bytes, in the same way
		// as the other callback structures.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (Gallery.IGalleryHost)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe MostRecentlyUsed.IMRUHost GetMRUHost(MostRecentlyUsed.IMRUCallbacks* e)
	{
		// The cast throws if the handle's target is not an IMRUHost.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
		return (MostRecentlyUsed.IMRUHost)handle.Target;
	}
}
