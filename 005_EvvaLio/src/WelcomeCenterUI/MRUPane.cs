using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WelcomeCenterUI
{
    public unsafe partial class MRUPane
    {
        private static string kStringResource = "WelcomeCenterUI.WCtrResources";

        /// <summary>
        /// The three host pointers are only stored here, never freed by this pane. The New, Open
        /// and Clone buttons replace their designer templates; the list is filled from the host.
        /// </summary>
        public MRUPane(IWCtrPaneCallbackBase* baseCallback, MostRecentlyUsed.IMRUCallbacks* mruCallback, WCtrCallback* wctrCallbacks)
        {
            mBaseCallback = baseCallback;
            mMRUCallback = mruCallback;
            mWCtrCallbacks = wctrCallbacks;
            InitializeStrings();
            InitializeComponent();

            // The welcome centre's own tab strip takes the template's place and its Recent Files
            // page, tagged as a system tab as WCtrTabControl.AddTab tags its pages.
            mTabControl = new EvvaLio.WCtrTabControl();
            mTabControl.Name = "mTabControl";
            mTabControl.Location = mMRUTabTemplate.Location;
            mTabControl.Size = mMRUTabTemplate.Size;
            mTabControl.Anchor = mMRUTabTemplate.Anchor;
            mTabControl.ItemSize = mMRUTabTemplate.ItemSize;
            mTabControl.ShowToolTips = mMRUTabTemplate.ShowToolTips;
            mTabControl.HotTrack = mMRUTabTemplate.HotTrack;
            mTabControl.TabStop = false;
            mTabControl.ContextMenuStrip = mMRUCtxtMenu;
            mTabPageMRU.Tag = (uint)TabType.TabSystem;
            mTabControl.TabPages.Add(mTabPageMRU);
            Controls.Remove(mMRUTabTemplate);
            Controls.Add(mTabControl);

            mBtnNew = new EvvaLio.ButtonCloneOpenNew();
            SetupButton(mBtnNewTmpl, mBtnNew, "mBtnNew", kBtnNewText, new EventHandler(mBtnNew_Click));
            mBtnOpen = new EvvaLio.ButtonCloneOpenNew();
            SetupButton(mBtnOpenTmpl, mBtnOpen, "mBtnOpen", kBtnOpenText, new EventHandler(mBtnOpen_Click));
            mBtnClone = new EvvaLio.ButtonCloneOpenNew();
            SetupButton(mBtnCloneTmpl, mBtnClone, "mBtnClone", kBtnCloneText, new EventHandler(mBtnClone_Click));

            FixupFontsForHighResScaling();
            mTabPageMRU.Text = kRecentFilesTabTitle;
            mClearAllToolStripMenuItem.Text = kRemoveAllItemsMenuText;
            mRemoveAllToolStripMenuItem.Text = kRemoveAllItemsMenuText;
            RefreshAll();
        }

        private void InitializeStrings()
        {
            ManagedUtilities.ResourceStringLoader loader = new ManagedUtilities.ResourceStringLoader(Module1.GetWCtrHost(mWCtrCallbacks).GetLCID(), kStringResource);
            kFileNotExistsMsg = loader.LoadString("IDS_FileNotExistsMsg");
            kRemoveRefMsg = loader.LoadString("IDS_RemoveRefMsg");
            kFolderNotExistMsg = loader.LoadString("IDS_FolderNotExistMsg");
            kRecentFilesTabTitle = loader.LoadString("IDS_RecentFilesTabTitle");
            kBtnNewText = loader.LoadString("IDS_BtnNewText");
            kBtnCloneText = loader.LoadString("IDS_BtnCloneText");
            kBtnOpenText = loader.LoadString("IDS_BtnOpenText");
            kRemoveAllLinksMsg = loader.LoadString("IDS_RemoveAllLinksMsg");
            kRemoveBrokenLinksMsg = loader.LoadString("IDS_RemoveBrokenLinksMsg");
            kClearUnavailableMenuText = loader.LoadString("IDS_ClearUnavailableMenuText");
            kClearUnavailableAppendText = loader.LoadString("IDS_ClearUnavailableAppendText");
            kRemoveAllItemsMenuText = loader.LoadString("IDS_RemoveAllItemsMenuText");
        }

        private void SetupButton(Button template, EvvaLio.ButtonCloneOpenNew button, string name, string text, EventHandler click)
        {
            CopyButtonProperies(template, button);
            button.Name = name;
            button.Text = text;
            button.Click += click;
            mLayoutPnl.Controls.Remove(template);
            mLayoutPnl.Controls.Add(button);
        }

        private MostRecentlyUsed.IMRUHost Host
        {
            get { return Module1.GetMRUHost(mMRUCallback); }
        }

        /// <summary>
        /// Lists the host's recent files whose name holds the filter: icon, name, and the full path
        /// as the tool tip. An item's Tag is its index in the host's list; files no longer on disk
        /// are greyed and counted in the menus' clean-up text.
        /// </summary>
        private void FilterList(string filter)
        {
            MostRecentlyUsed.IMRUHost host = Host;
            int count = host.GetRecentFileCount();
            int unavailable = 0;

            mMRUList.BeginUpdate();
            mMRUList.Items.Clear();
            for (int index = 0; index < count; index++)
            {
                string path = host.GetRecentFilePath(index);
                bool available = host.IsRecentFileAvailable(index);
                if (!available)
                {
                    unavailable++;
                }
                string name = Path.GetFileName(path);
                if (IsFilterFound(name, filter))
                {
                    ListViewItem item = new ListViewItem(name, 0);
                    item.Tag = index;
                    item.ToolTipText = path;
                    if (!available)
                    {
                        item.ForeColor = SystemColors.GrayText;
                    }
                    mMRUList.Items.Add(item);
                }
            }
            mMRUList.EndUpdate();

            string cleanupText = kClearUnavailableMenuText + String.Format(kClearUnavailableAppendText, unavailable);
            mCleanupToolStripMenuItem.Text = cleanupText;
            mRemoveBrokenToolStripMenuItem.Text = cleanupText;
        }

        private void OpenFile(int index, bool clone)
        {
            if (CheckFileAvailable(index))
            {
                Host.OpenRecentFile(index, clone);
            }
        }

        private void OpenPlaybackFile(int index)
        {
            if (CheckFileAvailable(index))
            {
                Host.OpenPlaybackFile(index);
            }
        }

        // A file gone from disk is not opened; the user may remove it from the list instead.
        private bool CheckFileAvailable(int index)
        {
            MostRecentlyUsed.IMRUHost host = Host;
            if (host.IsRecentFileAvailable(index))
            {
                return true;
            }
            string msg = String.Format(kFileNotExistsMsg, host.GetRecentFilePath(index)) + Environment.NewLine + kRemoveRefMsg;
            if (MessageBox.Show(msg, kRecentFilesTabTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                host.RemoveRecentFile(index);
                RefreshAll();
            }
            return false;
        }

        /// <summary>
        /// Empties the host's list. Returns true when there was something to remove.
        /// </summary>
        public bool ClearAllRecentFiles()
        {
            MostRecentlyUsed.IMRUHost host = Host;
            bool hadFiles = host.GetRecentFileCount() > 0;
            host.ClearRecentFiles();
            RefreshAll();
            return hadFiles;
        }

        /// <summary>
        /// Removes the files no longer on disk from the host's list, last first so the indexes of
        /// the ones still to check stay valid. Returns true when any was removed.
        /// </summary>
        public bool ClearAllUnavailableRecentFiles()
        {
            MostRecentlyUsed.IMRUHost host = Host;
            bool removed = false;
            for (int index = host.GetRecentFileCount() - 1; index >= 0; index--)
            {
                if (!host.IsRecentFileAvailable(index))
                {
                    host.RemoveRecentFile(index);
                    removed = true;
                }
            }
            RefreshAll();
            return removed;
        }

        public int GetNumberOfRecentFiles()
        {
            return Host.GetRecentFileCount();
        }

        private void mBtnNew_Click(object sender, EventArgs e)
        {
            mLayoutPnl.Focus();
            Host.NewDocument();
        }

        private void mBtnOpen_Click(object sender, EventArgs e)
        {
            mLayoutPnl.Focus();
            Host.OpenDocument();
        }

        private void mCleanupListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(kRemoveBrokenLinksMsg, kRecentFilesTabTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ClearAllUnavailableRecentFiles();
            }
        }

        private void mClearAllListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(kRemoveAllLinksMsg, kRecentFilesTabTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ClearAllRecentFiles();
            }
        }

        /// <summary>
        /// Picks the menu for the coming right-click: the item menu, tagged with the index of the
        /// item under the mouse, or the list menu where there is no item.
        /// </summary>
        private void mMRUList_MouseDown(object sender, MouseEventArgs e)
        {
            ListViewItem item = mMRUList.GetItemAt(e.X, e.Y);
            string tag = (item != null) ? item.Tag.ToString() : "-1";

            mOpenToolStripMenuItem.Tag = tag;
            mOpenAsPlaybackFileSourceToolStripMenuItem.Tag = tag;
            mCloneToolStripMenuItem.Tag = tag;
            mRemoveItemToolStripMenuItem.Tag = tag;
            mOpenFolderToolStripMenuItem.Tag = tag;
            mMRUList.ContextMenuStrip = (item != null) ? mItemCtxtMenu : mMRUCtxtMenu;
        }

        // The list takes the focus under the mouse, so the wheel scrolls it.
        private void mMRUList_MouseEnter(object sender, EventArgs e)
        {
            mMRUList.Focus();
        }

        private void mRemoveItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;

            if (item != null)
            {
                int index = int.Parse(item.Tag.ToString());

                if (index >= 0)
                {
                    Host.RemoveRecentFile(index);
                    RefreshAll();
                }
            }
        }

        private void mOpenFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;

            if (item != null)
            {
                int index = int.Parse(item.Tag.ToString());

                if (index >= 0)
                {
                    string path = Host.GetRecentFilePath(index);
                    string folder = Path.GetDirectoryName(path);
                    if (Directory.Exists(folder))
                    {
                        Process.Start("explorer.exe", "/select,\"" + path + "\"");
                    }
                    else
                    {
                        MessageBox.Show(String.Format(kFolderNotExistMsg, folder), kRecentFilesTabTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        // Clone acts on the selected file, so it is enabled only while one is selected.
        private void mCloneEnablerTimer_Tick(object sender, EventArgs e)
        {
            mBtnClone.Enabled = (mMRUList.SelectedItems.Count > 0);
        }
    }
}
