using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The host's pane callbacks. Eight bytes like WCtrCallback; the panes only keep the pointer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct IWCtrPaneCallbackBase
{
    private long reserved;
}

/// <summary>
/// The calls the welcome centre's code makes on its host window (behind WCtrCallback*).
/// </summary>
internal interface IWCtrHost
{
    // Module1.eg: the generic folder icon, closed or open.
    Icon GetFolderIcon(WCtrFolderIconType type, WCtrIconSize size);

    // Module1.ee: where a folder's own icon comes from (file, index, size), or null when it has none.
    IconPath GetFolderIconPath(string fullFolderPath, WCtrFolderIconType type, WCtrIconSize size);

    // Module1.ef: a folder's own icon.
    Icon GetSpecificFolderIcon(string fullFolderPath, WCtrFolderIconType type, WCtrIconSize size);

    // The language the welcome centre's strings are loaded in.
    int GetLCID();

    // The "always show" check box of the main window.
    bool GetShowAtStartup();
    void SetShowAtStartup(bool show);

    // The quick-access buttons, the Help button and the Feature Manager link and badge.
    void ShowSupport();
    void ShowMainHelp();
    void ShowEventCenter();
    void ShowForum();
    void ShowNewFeatures();
    void ShowFeatureManager();
    void ShowWelcomeCenterHelp();
}

namespace Gallery
{
    /// <summary>
    /// The host's gallery callbacks; the first eight bytes hold a GCHandle to the IGalleryHost
    /// behind it (Module1.GetGalleryHost).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct IGalleryCallbacks
    {
        private long reserved;
    }

    /// <summary>
    /// The calls the gallery pane makes on its host (behind IGalleryCallbacks*).
    /// </summary>
    internal interface IGalleryHost
    {
        // GalleryPane.LoadTabs: system tabs first, then the custom folders; a tab's id is its index.
        int GetTabCount();
        string GetTabName(int tabId);
        TabType GetTabType(int tabId);
        // The tab's folder (its tool tip, "Show folder"), and the folder its gallery sits in ("Show root").
        string GetTabFolder(int tabId);
        string GetTabRootFolder(int tabId);
        // PopulateTree: the host answers through the folder tree's FolderXmlArrived.
        void RequestFolderXml(int tabId);
        // folderId: a node's path in the tree, or a folder's fullPath from the folder XML.
        string GetFolderDescription(int tabId, string folderId);
        string[] GetFolderItems(int tabId, string folderId);
        string GetItemDescription(string itemPath);
        Icon GetItemIcon(string itemPath);
        void OpenItem(string itemPath, bool clone);
        void OpenPlaybackSource(string itemPath);
        string GetItemUrl(string itemPath);
        void ShowFolder(string folderPath);
        AddFolderResult AddCustomFolder(string folderPath, string tabName);
        bool RemoveCustomFolder(int tabId);
        bool RenameTab(int tabId, string name);
        // The Manage link.
        void Manage();
        // The refresh timer: true once after the gallery changed.
        bool HasChanged();
    }

    /// <summary>
    /// The host's answer to AddCustomFolder; each failure has its kAddFolder_* message.
    /// </summary>
    internal enum AddFolderResult
    {
        Added,
        CantAddWatcher,
        IsASubfolder,
        IsAParentfolder,
        FolderIsATab,
        DoesNotExist,
        SystemFolder,
        HiddenFolder,
        IsDriveRoot,
        IsOnCDROM,
        UserProfileFolder,
        DesktopFolder
    }
}

namespace MostRecentlyUsed
{
    /// <summary>
    /// The host's recent-files callbacks; the first eight bytes hold a GCHandle to the IMRUHost
    /// behind it (Module1.GetMRUHost).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct IMRUCallbacks
    {
        private long reserved;
    }

    /// <summary>
    /// The calls the recent-files pane makes on its host (behind IMRUCallbacks*).
    /// </summary>
    internal interface IMRUHost
    {
        // The host's recent files, most recent first; an index is a position in this list.
        int GetRecentFileCount();
        string GetRecentFilePath(int index);
        // False when the file is no longer on disk.
        bool IsRecentFileAvailable(int index);

        void OpenRecentFile(int index, bool clone);
        void OpenPlaybackFile(int index);
        void RemoveRecentFile(int index);
        void ClearRecentFiles();

        // The pane's New and Open... buttons.
        void NewDocument();
        void OpenDocument();
    }
}
