// Stands in for the native host's gallery (it is not the real host): it answers the welcome
// centre's gallery pane from a real folder tree. Each subfolder of GALLERY_DIR is a system tab;
// custom tabs are folders the user adds, kept here with the names the user gives them. The folder
// XML is made from the directory tree and handed back through the pane's folder tree. What the
// pane asks it to do (open, clone, playback, copy URL, show folder, manage, add, remove, rename)
// is carried out on these lists and printed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using Gallery;
using WelcomeCenterUI;

namespace Host
{
    partial class WelcomeHost : IGalleryHost
    {
        private string mGalleryDir;
        private unsafe GalleryPaneHolder* mGalleryHolder;
        private string mGallerySignature;

        // The custom folders, in the order they were added, and the names the user gave tabs.
        internal readonly List<string> CustomFolders = new List<string>();
        internal readonly Dictionary<string, string> TabNames = new Dictionary<string, string>();
        // What the pane asked for, as printed.
        internal readonly List<string> GalleryLog = new List<string>();

        /// <summary>
        /// Creates the gallery pane through Module1.CreateGalleryPane with the window's host slots
        /// and a gallery slot, adds it to the main window and loads its tabs and tree.
        /// </summary>
        internal unsafe GalleryPane AddGallery(WCtrMainForm form, string galleryDir)
        {
            mGalleryDir = Path.GetFullPath(galleryDir).TrimEnd(Path.DirectorySeparatorChar);
            WelcomeCenter.IADIWCtrFolderTree* folderTree;
            mGalleryHolder = Module1.CreateGalleryPane(this.PaneSlot, (IGalleryCallbacks*)Program.NewSlot(this), this.WCtrSlot, &folderTree);
            GalleryPane pane = Module1.GetGalleryPane((NativePointerC*)&mGalleryHolder->mPane);
            form.AddGalleryPane(pane);
            mGallerySignature = GallerySignature();
            pane.RefreshAll();
            // The pane places its item list by what is visible, so it is loaded again once the
            // window shows.
            form.Shown += delegate { pane.RefreshAll(); };
            return pane;
        }

        private void GalleryPrint(string format, params object[] args)
        {
            string line = string.Format(format, args);
            GalleryLog.Add(line);
            Console.WriteLine("gallery: " + line);
        }

        // The tabs' folders: GALLERY_DIR's visible subfolders by name, then the custom folders.
        private List<string> TabFolders()
        {
            List<string> folders = new List<string>();
            if (Directory.Exists(mGalleryDir))
            {
                folders.AddRange(Directory.GetDirectories(mGalleryDir).Where(d => !Path.GetFileName(d).StartsWith(".")).OrderBy(d => d, StringComparer.OrdinalIgnoreCase));
            }
            folders.AddRange(CustomFolders);
            return folders;
        }

        public int GetTabCount()
        {
            return TabFolders().Count;
        }

        public string GetTabName(int tabId)
        {
            string folder = TabFolders()[tabId];
            string name;
            return TabNames.TryGetValue(folder, out name) ? name : Path.GetFileName(folder);
        }

        public TabType GetTabType(int tabId)
        {
            return CustomFolders.Contains(TabFolders()[tabId]) ? TabType.TabCustomGallery : TabType.TabSystem;
        }

        public string GetTabFolder(int tabId)
        {
            return TabFolders()[tabId];
        }

        public string GetTabRootFolder(int tabId)
        {
            return (GetTabType(tabId) == TabType.TabSystem) ? mGalleryDir : Path.GetDirectoryName(TabFolders()[tabId]);
        }

        /// <summary>
        /// Builds the tab's folder XML from the directory tree: the tab's folder is the shown,
        /// selected and expanded root, each subfolder an element with its name and fullPath, bold
        /// where it holds files. An unknown tab gets an empty answer.
        /// </summary>
        public unsafe void RequestFolderXml(int tabId)
        {
            List<string> folders = TabFolders();
            string xml = string.Empty;
            if (tabId >= 0 && tabId < folders.Count)
            {
                XmlDocument document = new XmlDocument();
                XmlElement root = FolderElement(document, folders[tabId]);
                root.SetAttribute("showRoot", "yes");
                root.SetAttribute("selected", "yes");
                root.SetAttribute("showExpanded", "yes");
                document.AppendChild(root);
                xml = document.OuterXml;
            }
            fixed (char* where = string.Empty, folderXml = xml)
            {
                Module1.GetFolderTree(&mGalleryHolder->mFolderTree).FolderXmlArrived(tabId, where, folderXml);
            }
        }

        private static XmlElement FolderElement(XmlDocument document, string dir)
        {
            XmlElement element = document.CreateElement("folder");
            element.SetAttribute("name", Path.GetFileName(dir));
            element.SetAttribute("fullPath", dir);
            if (VisibleFiles(dir).Length > 0)
            {
                element.SetAttribute("bold", "yes");
            }
            foreach (string sub in Directory.GetDirectories(dir).Where(d => !Path.GetFileName(d).StartsWith(".")).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
            {
                element.AppendChild(FolderElement(document, sub));
            }
            return element;
        }

        private static string[] VisibleFiles(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return new string[0];
            }
            return Directory.GetFiles(dir).Where(f => !Path.GetFileName(f).StartsWith(".")).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        // A folder id is a folder's fullPath, or a node's path in the tree: the tab's folder, then
        // its subfolders, joined by the tree's "\".
        private string ResolveFolder(int tabId, string folderId)
        {
            if (Path.IsPathRooted(folderId))
            {
                return folderId;
            }
            string dir = TabFolders()[tabId];
            string[] parts = folderId.Split('\\');
            for (int i = 1; i < parts.Length; i++)
            {
                dir = Path.Combine(dir, parts[i]);
            }
            return dir;
        }

        public string GetFolderDescription(int tabId, string folderId)
        {
            string dir = ResolveFolder(tabId, folderId);
            return string.Format("{0} items in {1}", VisibleFiles(dir).Length, dir);
        }

        public string[] GetFolderItems(int tabId, string folderId)
        {
            return VisibleFiles(ResolveFolder(tabId, folderId));
        }

        public string GetItemDescription(string itemPath)
        {
            FileInfo info = new FileInfo(itemPath);
            return string.Format("{0} KB, modified {1:yyyy-MM-dd HH:mm}", (info.Length + 1023) / 1024, info.LastWriteTime);
        }

        public Icon GetItemIcon(string itemPath)
        {
            return Icon.ExtractAssociatedIcon(itemPath);
        }

        public void OpenItem(string itemPath, bool clone)
        {
            GalleryPrint("{0} {1}", clone ? "clone" : "open", itemPath);
        }

        public void OpenPlaybackSource(string itemPath)
        {
            GalleryPrint("playback source {0}", itemPath);
        }

        public string GetItemUrl(string itemPath)
        {
            string url = new Uri(itemPath).AbsoluteUri;
            GalleryPrint("copy URL {0}", url);
            return url;
        }

        public void ShowFolder(string folderPath)
        {
            GalleryPrint("show folder {0}", folderPath);
        }

        /// <summary>
        /// Adds a custom folder as a tab after the checks each kAddFolder_* message names; the
        /// folder must be readable, since changes are found by reading it.
        /// </summary>
        public AddFolderResult AddCustomFolder(string folderPath, string tabName)
        {
            string full = Path.GetFullPath(folderPath);
            if (full.Length > 1)
            {
                full = full.TrimEnd(Path.DirectorySeparatorChar);
            }
            AddFolderResult result = CheckCustomFolder(full);
            if (result == AddFolderResult.Added)
            {
                CustomFolders.Add(full);
                TabNames[full] = tabName;
                mGallerySignature = GallerySignature();
            }
            GalleryPrint("add folder {0} as \"{1}\": {2}", full, tabName, result);
            return result;
        }

        private AddFolderResult CheckCustomFolder(string full)
        {
            if (!Directory.Exists(full))
            {
                return AddFolderResult.DoesNotExist;
            }
            if (Path.GetPathRoot(full) == full)
            {
                return AddFolderResult.IsDriveRoot;
            }
            FileAttributes attributes = File.GetAttributes(full);
            if ((attributes & FileAttributes.Hidden) != 0)
            {
                return AddFolderResult.HiddenFolder;
            }
            if ((attributes & FileAttributes.System) != 0)
            {
                return AddFolderResult.SystemFolder;
            }
            if (full == Environment.GetFolderPath(Environment.SpecialFolder.UserProfile))
            {
                return AddFolderResult.UserProfileFolder;
            }
            if (full == Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory))
            {
                return AddFolderResult.DesktopFolder;
            }
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.CDRom && IsInside(full, drive.RootDirectory.FullName))
                {
                    return AddFolderResult.IsOnCDROM;
                }
            }
            foreach (string tab in TabFolders())
            {
                if (tab == full)
                {
                    return AddFolderResult.FolderIsATab;
                }
                if (IsInside(full, tab))
                {
                    return AddFolderResult.IsASubfolder;
                }
                if (IsInside(tab, full))
                {
                    return AddFolderResult.IsAParentfolder;
                }
            }
            try
            {
                Directory.GetFileSystemEntries(full);
            }
            catch (UnauthorizedAccessException)
            {
                return AddFolderResult.CantAddWatcher;
            }
            return AddFolderResult.Added;
        }

        private static bool IsInside(string path, string folder)
        {
            string prefix = folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
            return path.StartsWith(prefix);
        }

        public bool RemoveCustomFolder(int tabId)
        {
            string folder = TabFolders()[tabId];
            if (!CustomFolders.Remove(folder))
            {
                return false;
            }
            TabNames.Remove(folder);
            mGallerySignature = GallerySignature();
            GalleryPrint("remove folder {0}", folder);
            return true;
        }

        public bool RenameTab(int tabId, string name)
        {
            string folder = TabFolders()[tabId];
            TabNames[folder] = name;
            GalleryPrint("rename tab {0} to \"{1}\"", folder, name);
            return true;
        }

        public void Manage()
        {
            GalleryPrint("manage gallery");
        }

        // Every folder and file under the tabs' folders; a change in it is a change in the gallery.
        private string GallerySignature()
        {
            List<string> entries = new List<string>();
            foreach (string folder in new[] { mGalleryDir }.Concat(CustomFolders))
            {
                if (Directory.Exists(folder))
                {
                    entries.AddRange(Directory.GetFileSystemEntries(folder, "*", SearchOption.AllDirectories));
                }
            }
            entries.Sort(StringComparer.Ordinal);
            return string.Join("\n", entries);
        }

        public bool HasChanged()
        {
            string signature = GallerySignature();
            if (signature == mGallerySignature)
            {
                return false;
            }
            mGallerySignature = signature;
            GalleryPrint("gallery changed on disk");
            return true;
        }
    }
}
