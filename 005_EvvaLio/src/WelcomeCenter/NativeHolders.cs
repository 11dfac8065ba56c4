using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Eight-byte slots whose first eight bytes hold a GCHandle stored as a long (see Module1's
// Allocate, Store, Get and Free helpers).

/// <summary>Slot for a NativeWindow.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct NativePointerB
{
    private long handle;
}

/// <summary>Slot for a GalleryPane.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct NativePointerC
{
    private long handle;
}

/// <summary>Slot for an MRUPane.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct NativePointerD
{
    private long handle;
}

/// <summary>Slot for a WCtrMainForm.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct NativePointerE
{
    private long handle;
}

/// <summary>The recent-files pane as the host holds it; read as a NativePointerD.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct MRUPaneHolder
{
    private long handle;
}

/// <summary>The main window as the host holds it; read as a NativePointerE.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct MainFormHolder
{
    private long handle;
}

/// <summary>
/// The gallery pane as the host holds it: sixteen bytes, as CreateGalleryPane allocates. The
/// folder-tree slot comes first, so the holder's address is also its IADIWCtrFolderTree*.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct GalleryPaneHolder
{
    public WelcomeCenter.IADIWCtrFolderTree mFolderTree;
    public msclr.NativeHandleOne mPane;
}

namespace WelcomeCenter
{
    /// <summary>
    /// The folder tree the host hands folder XML to; its slot holds a GCHandle to the pane's
    /// IADIWCtrManagedFolderTree (Module1.GetFolderTree).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct IADIWCtrFolderTree
    {
        private long handle;
    }
}

namespace msclr
{
    /// <summary>Handle to the gallery pane; read as a NativePointerC.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct NativeHandleOne
    {
        private long handle;
    }

    /// <summary>Handle to the recent-files pane; read as a NativePointerD.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct NativeHandleTwo
    {
        private long handle;
    }
}
