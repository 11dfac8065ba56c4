/*
 * Declares an opaque eight-byte interop struct and two internal interfaces, one taking folder XML
 * through raw character pointers, one refreshing all content.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct WCtrCallback
{
    private long reserved;
}

namespace WelcomeCenter
{
    internal interface IADIWCtrManagedFolderTree
    {
        unsafe void FolderXmlArrived(int tabId, char* @where, char* folderXml);
    }

    internal interface IADIWCtrManagedPanelBase
    {
        void RefreshAll();
    }
}
