using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Host;
using WCtrDotNetControls;
using WelcomeCenterUI;
using Xunit;

// 005_EvvaLio's gallery pane (W6-W11), made by the stand-in host through Module1.CreateGalleryPane
// on a folder tree made here.
[Collection("WinForms")]
public unsafe class GalleryTests : IDisposable
{
    /// <summary>
    /// A new GUID-named folder under the temp path for each test.
    /// </summary>
    private readonly string mDir = Path.Combine(Path.GetTempPath(), "gallery-" + Guid.NewGuid().ToString("N"));
    private readonly WelcomeHost mHost;
    private readonly WCtrMainForm mForm;
    private readonly GalleryPane mPane;

    // GALLERY/Samples (a.txt, b.exp, help.chm; Sub with c.exp; Sub/Deep empty), GALLERY/Tutorials
    // (t1.exp, no subfolders), and OTHER/Samples and OTHER/Extra to add as custom folders.
    public GalleryTests()
    {
        foreach (string file in new[] { "GALLERY/Samples/a.txt", "GALLERY/Samples/b.exp", "GALLERY/Samples/help.chm", "GALLERY/Samples/Sub/c.exp", "GALLERY/Tutorials/t1.exp", "OTHER/Samples/o.exp", "OTHER/Extra/e.exp" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(mDir, file)));
            File.WriteAllText(Path.Combine(mDir, file), "x");
        }
        Directory.CreateDirectory(Path.Combine(mDir, "GALLERY/Samples/Sub/Deep"));
        // The recent list is empty, so these tests start with no recent files.
        File.WriteAllText(Path.Combine(mDir, "recent.txt"), "");
        mHost = new WelcomeHost();
        mHost.Open(Path.Combine(mDir, "recent.txt"));
        mForm = mHost.Form;
        // AddGallery creates the pane through Module1 and adds it to the main window; its tabs
        // come from GALLERY's subfolders.
        mPane = mHost.AddGallery(mForm, Path.Combine(mDir, "GALLERY"));
    }

    public void Dispose()
    {
        // The host and its windows go first, then the whole tree.
        mHost.Dispose();
        Directory.Delete(mDir, true);
    }

    private T Get<T>(string field)
    {
        // Reads a private instance field of the pane by name; a wrong name gives a null field and
        // throws.
        return (T)typeof(GalleryPane).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mPane);
    }

    private void Call(string method, params object[] args)
    {
        typeof(GalleryPane).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mPane, args);
    }

    private TabControl Tabs { get { return Get<TabControl>("mTabControl"); } }
    private TreeView Tree { get { return Get<TreeView>("mFolderTree"); } }
    private ListBoxEx Items { get { return Get<ListBoxEx>("mItemList"); } }

    private string[] Titles()
    {
        return Enumerable.Range(0, Items.GetNumberOfItems()).Select(i => Items.GetItemAt(i).Title).ToArray();
    }

    private string Path2(string relative)
    {
        return Path.Combine(mDir, relative);
    }

    /// <summary>
    /// Static, so a dialog already answered, in this or an earlier test, is not picked again while
    /// it stays open.
    /// </summary>
    private static readonly List<Form> sHandled = new List<Form>();

    // Acts on the next modal dialog (folder browser, message box, rename dialog) once it is up.
    private static void WhenModal(Action<Form> act)
    {
        Timer timer = new Timer();
        timer.Interval = 100;
        timer.Tick += delegate
        {
            // The first open modal form not yet handled; ticks before it appears do nothing.
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !sHandled.Contains(f));
            if (dialog != null)
            {
                // Stopping before act keeps a modal loop started by act from re-entering this
                // tick.
                timer.Stop();
                sHandled.Add(dialog);
                act(dialog);
            }
        };
        timer.Start();
    }

    private static void Accept(Form dialog)
    {
        ((Button)dialog.AcceptButton).PerformClick();
    }

    // Right-clicks tab index on the tab strip, as the tab menu's handlers expect.
    private void RightClickTab(int index)
    {
        System.Drawing.Rectangle rect = Tabs.GetTabRect(index);
        // The handler takes the tab under the click point, here 2 pixels inside the tab's corner.
        Call("mTabControl_MouseDown", Tabs, new MouseEventArgs(MouseButtons.Right, 1, rect.X + 2, rect.Y + 2, 0));
    }

    private void AddFolder(string folder)
    {
        // Puts the folder into the pane's static cached path, then accepts the folder dialog the
        // add-folder handler opens, so the tab is added for that folder.
        typeof(GalleryPane).GetField("mCachedAddFolderPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, folder);
        WhenModal(Accept);
        Call("mTabAddFolderControl_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
    }

    [Fact]
    public void W6_PaneInMainWindow_HostTabs_TabSwitchLoadsItsTree()
    {
        Assert.Same(mForm, mPane.FindForm());
        Assert.Equal(new[] { "Samples", "Tutorials" }, Tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
        Assert.Equal("Samples", Tree.Nodes[0].Text);
        Tabs.SelectedIndex = 1;
        // The tree's Tag holds the index of the tab whose tree it shows.
        Assert.Equal(1, Convert.ToInt32(Tree.Tag));
        // Tutorials has no subfolders: no tree, its root's items beside it.
        Assert.Empty(Tree.Nodes.Cast<TreeNode>());
        Assert.Equal(new[] { "t1" }, Titles());
    }

    [Fact]
    public void W7_FolderXml_BuildsBoldSelectedExpandedNodes_IconFollowsExpand_NestedRefresh_BadXmlIgnored()
    {
        TreeNode root = Tree.Nodes[0];
        TreeNode sub = root.Nodes[0];
        // The first root starts expanded and selected.
        Assert.True(root.IsExpanded);
        Assert.Same(root, Tree.SelectedNode);
        // Sub, which holds c.exp, is bold; its empty child Deep is not.
        Assert.True(sub.NodeFont.Bold);
        Assert.False(sub.Nodes[0].NodeFont.Bold);
        // A node's Name holds its folder's full path.
        Assert.Equal(Path2("GALLERY/Samples/Sub"), sub.Name);
        // The generic open image (1) while expanded, the closed one (0) when collapsed.
        Assert.Equal(1, root.ImageIndex);
        root.Collapse();
        Assert.Equal(0, root.ImageIndex);

        // An answer for a node deep in the tree replaces that node's children.
        fixed (char* where = "Samples\\Sub", xml = "<folder><folder name=\"New\" fullPath=\"/x/New\"/></folder>")
        {
            // The fixed block pins both strings while the pane reads them through char pointers.
            mPane.FolderXmlArrived(0, where, xml);
        }
        Assert.Equal(new[] { "New" }, sub.Nodes.Cast<TreeNode>().Select(n => n.Text));
        fixed (char* where = "", xml = "<folder><folder name=\"Bad\"")
        {
            mPane.FolderXmlArrived(0, where, xml);
        }
        // The malformed answer for the root is dropped: the tree still has one root with Sub under
        // it.
        Assert.Single(Tree.Nodes.Cast<TreeNode>());
        Assert.Equal("Sub", root.Nodes[0].Text);
    }

    [Fact]
    public void W8_SelectedFolder_ShowsBannerMetadataAndSortedItems()
    {
        Assert.Equal("Samples", Get<Label>("mFolderMetaDataTitle").Text);
        // Titles drop the extension and come sorted.
        Assert.Equal(new[] { "a", "b", "help" }, Titles());
        // The help file carries the known-file icon (32 pixels) and its item its file.
        Assert.Equal(32, Items.GetItemAt(2).Glyph.Width);
        // mRelPath holds the full path of the item's file.
        Assert.Equal(Path2("GALLERY/Samples/b.exp"), ((ListBoxItemInfo)Items.GetItemAt(1).Tag).mRelPath);

        Tree.SelectedNode = Tree.Nodes[0].Nodes[0];
        Assert.Equal("Sub", Get<Label>("mFolderMetaDataTitle").Text);
        // The banner text counts the folder's items and gives its full path.
        Assert.Equal("1 items in " + Path2("GALLERY/Samples/Sub"), Get<Label>("mFolderMetaDataText").Text);
        Assert.Equal(new[] { "c" }, Titles());
    }

    [Fact]
    public void W9_ItemActions_Open_Clone_Playback_CopyUrl_ShowFolder()
    {
        string b = Path2("GALLERY/Samples/b.exp");
        Items.SelectedIndex = 1;
        // Double-click and Enter both open the selected item, giving the two open entries.
        Call("mItemList_MouseDoubleClick", Items, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
        Call("mItemList_KeyUp", Items, new KeyEventArgs(Keys.Return));
        Get<ToolStripMenuItem>("mCloneDocumentSettingsToolStripMenuItem").PerformClick();
        Get<ToolStripMenuItem>("mUseAsSourceForPlaybackFileToolStripMenuItem").PerformClick();
        Get<ToolStripMenuItem>("mCopyUrlToolStripMenuItem").PerformClick();
        Get<ToolStripMenuItem>("mShowContainingFolderInExplorerToolStripMenuItem").PerformClick();
        // Copy URL gives the file's URI; show folder gives the item's folder.
        Assert.Equal(new[] { "open " + b, "open " + b, "clone " + b, "playback source " + b, "copy URL " + new Uri(b).AbsoluteUri, "show folder " + Path2("GALLERY/Samples") }, mHost.GalleryLog);

        // The item menu offers clone and playback only for the program's documents.
        System.Drawing.Rectangle a = Items.GetItemRectangle(0);
        Call("mItemList_MouseDown", Items, new MouseEventArgs(MouseButtons.Right, 1, a.X + 5, a.Y + 5, 0));
        Assert.True(Get<ToolStripMenuItem>("mOpenFileToolStripMenuItem").Enabled);
        Assert.False(Get<ToolStripMenuItem>("mCloneDocumentSettingsToolStripMenuItem").Enabled);
    }

    [Fact]
    public void W10_AddCustomTab_UniqueName_Rename_Explore_Remove()
    {
        // A folder named like a tab gets a numbered name.
        AddFolder(Path2("OTHER/Samples"));
        // Samples is taken by a system tab, so the new tab becomes Samples (2), selected and
        // loaded.
        Assert.Equal("Samples (2)", Tabs.TabPages[2].Text);
        Assert.Equal(2, Tabs.SelectedIndex);
        Assert.Equal(new[] { "o" }, Titles());

        RightClickTab(2);
        // A custom tab can be removed.
        Assert.True(Get<ToolStripMenuItem>("mRemoveFolderToolStripMenuItem").Enabled);
        WhenModal(dialog =>
        {
            ((GalleryRenameTabDlg)dialog).PassedValue = "Mine";
            Accept(dialog);
        });
        // The rename dialog, answered above, stores the new name with the host under the folder's
        // path.
        Get<ToolStripMenuItem>("mRenameFolderToolStripMenuItem").PerformClick();
        Assert.Equal("Mine", Tabs.TabPages[2].Text);
        Assert.Equal("Mine", mHost.TabNames[Path2("OTHER/Samples")]);

        Get<ToolStripMenuItem>("mExploreToolStripMenuItem").PerformClick();
        Get<ToolStripMenuItem>("mExploreRootFolderToolStripMenuItem").PerformClick();
        // Past the two earlier entries, Explore shows the tab's folder and Explore Root its
        // parent.
        Assert.Equal(new[] { "show folder " + Path2("OTHER/Samples"), "show folder " + Path2("OTHER") }, mHost.GalleryLog.Skip(2));

        // Accepts the dialog the removal opens.
        WhenModal(Accept);
        Get<ToolStripMenuItem>("mRemoveFolderToolStripMenuItem").PerformClick();
        Assert.Equal(2, Tabs.TabCount);
        Assert.Empty(mHost.CustomFolders);

        // A system tab cannot be removed.
        RightClickTab(0);
        Assert.False(Get<ToolStripMenuItem>("mRemoveFolderToolStripMenuItem").Enabled);
    }

    [Fact]
    public void W10_FolderAlreadyATab_IsRefused()
    {
        // Two Accept handlers wait: one takes the folder dialog, the other the message refusing a
        // folder that lies under an existing tab's.
        WhenModal(Accept);
        AddFolder(Path2("GALLERY/Samples/Sub"));
        Assert.Equal(2, Tabs.TabCount);
        Assert.EndsWith("IsASubfolder", mHost.GalleryLog.Last());
    }

    [Fact]
    public void W10_RenameToDot_IsRefusedWithItsMessage()
    {
        RightClickTab(1);
        string error = null;
        bool open = false;
        WhenModal(dialog =>
        {
            ((GalleryRenameTabDlg)dialog).PassedValue = ".";
            Accept(dialog);
            // Looked at once the press has been handled, as the user sees it.
            Timer later = new Timer();
            // Runs after OK has been handled: the dialog must still be open and its error provider
            // must hold the message.
            later.Tick += delegate
            {
                later.Stop();
                open = dialog.Visible;
                ErrorProvider provider = (ErrorProvider)typeof(GalleryRenameTabDlg).GetField("mErrProvTabName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                error = provider.GetError(dialog.Controls["edtName"]);
                ((Button)dialog.CancelButton).PerformClick();
            };
            later.Start();
        });
        Get<ToolStripMenuItem>("mRenameFolderToolStripMenuItem").PerformClick();
        Assert.True(open);
        Assert.Equal("\".\" is not a valid tab name.", error);
        // Cancelling leaves the tab's name as it was.
        Assert.Equal("Tutorials", Tabs.TabPages[1].Text);
    }

    [Fact]
    public void W7_TreeFocusRepaintsTheSelectedNodesIcon()
    {
        // Shown and pumped once so the tree has a handle and its nodes have bounds.
        mForm.Show();
        Application.DoEvents();
        List<System.Drawing.Rectangle> repainted = new List<System.Drawing.Rectangle>();
        Tree.Invalidated += (sender, e) => repainted.Add(e.InvalidRect);
        Call("mFolderTree_Enter", Tree, EventArgs.Empty);
        System.Drawing.Rectangle label = Tree.SelectedNode.Bounds;
        int size = Tree.ImageList.ImageSize.Width;
        // Entering invalidates a rectangle covering the icon, which sits its width plus 3 pixels
        // left of the label.
        Assert.Contains(repainted, r => r.Contains(new System.Drawing.Rectangle(label.Left - size - 3, label.Top, size, label.Height)));

        Tree.SelectedNode = null;
        repainted.Clear();
        Call("mFolderTree_Leave", Tree, EventArgs.Empty);
        // With nothing selected, leaving repaints nothing.
        Assert.Empty(repainted);
    }

    [Fact]
    public void W11_ManageLinkAsksHost_RefreshTimerPicksUpChanges()
    {
        // The shield image is set once the pane is made.
        Assert.NotNull(Get<PictureBox>("mUACShield").BackgroundImage);
        Call("mManageLink_LinkClicked", null, null);
        Assert.Equal(new[] { "manage gallery" }, mHost.GalleryLog);

        // A tick with nothing changed leaves the tree as it was.
        Call("OnRefreshTimer_Tick", null, EventArgs.Empty);
        Assert.Single(Tree.Nodes[0].Nodes.Cast<TreeNode>());
        Directory.CreateDirectory(Path2("GALLERY/Samples/Fresh"));
        Directory.CreateDirectory(Path2("GALLERY/Videos"));
        // The next tick picks up the new subfolder, sorted among the others, and the new top-level
        // folder as a third tab.
        Call("OnRefreshTimer_Tick", null, EventArgs.Empty);
        Assert.Equal(new[] { "Fresh", "Sub" }, Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.Equal(3, Tabs.TabCount);
    }
}
