/*
 * Each test gets its own folder with two real files and a recent list of three names, the third of
 * which never exists on disk. The host opens that list and the window is shown before any test
 * runs. Tests reach private controls and handlers through Get and Raise, call Module1 with the
 * host's slots, and check the list, host.Asked and host.RecentFiles. Dispose releases the host
 * before removing the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Host;
using WelcomeCenterUI;
using Xunit;

// The welcome centre's main window and recent-files pane (jobs W1-W5 and Module1's entry points
// for them), created by the stand-in host as the program creates them.
[Collection("WinForms")]
public unsafe class WelcomeMainTests : IDisposable
{
    /// <summary>
    /// A fresh GUID in "N" form gives each test instance its own folder, so tests never see each
    /// other's files.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "welcome-" + Guid.NewGuid().ToString("N"));
    private readonly WelcomeHost host = new WelcomeHost();
    /// <summary>
    /// gone is only ever used as a path; no file is created there.
    /// </summary>
    private readonly string first, second, gone;

    public WelcomeMainTests()
    {
        Directory.CreateDirectory(dir);
        first = Path.Combine(dir, "Baseline.exp");
        second = Path.Combine(dir, "Exercise.exp");
        gone = Path.Combine(dir, "Moved away.exp");
        File.WriteAllText(first, "");
        File.WriteAllText(second, "");
        // The list holds bare names, but host.RecentFiles later holds full paths under dir, as W5
        // checks.
        File.WriteAllLines(Path.Combine(dir, "recent.txt"), new[] { "Baseline.exp", "Exercise.exp", "Moved away.exp" });
        host.Open(Path.Combine(dir, "recent.txt"));
        host.Form.Show();
        // Pumping messages lets the window and pane finish showing before item bounds are read.
        Application.DoEvents();
    }

    public void Dispose()
    {
        // The host goes first so its windows close before the folder holding their files is
        // deleted.
        host.Dispose();
        Directory.Delete(dir, true);
    }

    private static T Get<T>(object o, string field)
    {
        // Reads a private instance field; a misspelt name fails on the null FieldInfo.
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    private static void Raise(object o, string handler, params object[] args)
    {
        // The args become the handler's parameters; anything the handler throws comes back wrapped
        // in TargetInvocationException, which W5 relies on.
        o.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
    }

    private ListView List { get { return Get<ListView>(host.Pane, "mMRUList"); } }

    private string[] Shown { get { return List.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); } }

    // Right-clicks the item shown at row, as the user opens its menu.
    private void RightClick(int row)
    {
        // Two pixels inside the item's top-left corner, so the hit test lands on that item.
        System.Drawing.Rectangle b = List.Items[row].Bounds;
        Raise(host.Pane, "mMRUList_MouseDown", List, new MouseEventArgs(MouseButtons.Right, 1, b.X + 2, b.Y + 2, 0));
    }

    [Fact]
    public void W1_MainWindowOpensWithQuickAccessButtonsAndEscHidesIt_IsMainFormVisible()
    {
        Control links = Get<Control>(host.Form, "mQALinksPanel");
        string[] texts = links.Controls.OfType<EvvaLio.ButtonQuickAccess>().Select(b => b.Text).ToArray();
        Assert.Equal(new[] { "Support", "Help", "Event Center", "Forum", "What's New", "Feature Manager" }, texts);
        // Every button in the panel must be a quick-access button; no plain Button may sit among
        // them.
        Assert.DoesNotContain(links.Controls.Cast<Control>(), c => c is Button && !(c is EvvaLio.ButtonQuickAccess));
        Assert.True(Get<Button>(host.Form, "btnHelp").Visible);
        Assert.True(Get<CheckBox>(host.Form, "mChkAlwaysShow").Checked);
        Assert.True(Get<FeatureMgrBadge>(host.Form, "mFtrMgrBadge").Visible);
        Assert.True(Module1.IsMainFormVisible(host.FormSlot));

        // Escape only hides the window: it stays undisposed and the slot reports it as not
        // visible.
        Raise(host.Form, "Form_KeyUp", host.Form, new KeyEventArgs(Keys.Escape));
        Assert.False(Module1.IsMainFormVisible(host.FormSlot));
        Assert.False(host.Form.IsDisposed);
    }

    [Fact]
    public void W2_ButtonsLinksBadgeAndCheckBoxAskTheHost()
    {
        // The click order matters because host.Asked is compared in order; btnHelp is logged as
        // the welcome centre help.
        foreach (string name in new[] { "mBtnSupport", "mBtnMainHelp", "mBtnEventCenter", "mBtnForum", "mBtnNewFeatures", "mBtnFeatureMng", "btnHelp" })
            Get<Button>(host.Form, name).PerformClick();
        Raise(host.Form, "mFtrMngrLink_LinkClicked", null, null);
        FeatureMgrBadge badge = Get<FeatureMgrBadge>(host.Form, "mFtrMgrBadge");
        Raise(badge, "FeatureMgrLinkLabel_Click", Get<LinkLabel>(badge, "mLnkFeatureMgrLink"), EventArgs.Empty);
        // Unchecking is reported to the host and also sets its ShowAtStartup.
        Get<CheckBox>(host.Form, "mChkAlwaysShow").Checked = false;

        Assert.Equal(new[] { "support page", "main help", "event center", "forum", "new features", "feature manager",
            "welcome centre help", "feature manager", "feature manager", "show at startup: False" }, host.Asked);
        Assert.False(host.ShowAtStartup);
    }

    [Fact]
    public void W3_LoadMRUPaneListsTheRecentFilesAndTheSearchBoxFilters()
    {
        Assert.Contains(host.Pane, Get<Control>(host.Form, "mPaneFlowPanel").Controls.Cast<Control>());
        Assert.Equal(new[] { "Baseline.exp", "Exercise.exp", "Moved away.exp" }, Shown);
        // The file that is not on disk keeps its full path as a tooltip and is drawn in GrayText.
        Assert.Equal(gone, List.Items[2].ToolTipText);
        Assert.Equal(0, List.Items[0].ImageIndex);
        Assert.Equal(System.Drawing.SystemColors.GrayText, List.Items[2].ForeColor);

        // The pane's own tab strip in place of the designer's template, painted as a system tab.
        EvvaLio.WCtrTabControl tabs = Get<EvvaLio.WCtrTabControl>(host.Pane, "mTabControl");
        Assert.Same(host.Pane, tabs.Parent);
        // The template is left without a parent once the pane's own tab control takes its place.
        Assert.Null(Get<Control>(host.Pane, "mMRUTabTemplate").Parent);
        Assert.Equal(new[] { "Recent Files" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
        Assert.Same(Get<ContextMenuStrip>(host.Pane, "mMRUCtxtMenu"), tabs.ContextMenuStrip);
        using (System.Drawing.Bitmap strip = new System.Drawing.Bitmap(tabs.Width, tabs.Height))
            tabs.DrawToBitmap(strip, tabs.ClientRectangle);

        // "EXER" matches "Exercise.exp", so the filter ignores case.
        Get<TextBox>(host.Pane, "mEdtSearch").Text = "EXER";
        Assert.Equal(new[] { "Exercise.exp" }, Shown);
        // The Tag keeps the item's position in the full list, 1 here, not its position among the
        // shown items.
        Assert.Equal("1", List.Items[0].Tag.ToString());
    }

    [Fact]
    public void FilterThatMatchesNothingShowsNoFiles()
    {
        Get<TextBox>(host.Pane, "mEdtSearch").Text = "no such file";
        Assert.Empty(Shown);
        // Clearing the search restores all three files.
        Get<TextBox>(host.Pane, "mEdtSearch").Text = "";
        Assert.Equal(3, Shown.Length);
    }

    [Fact]
    public void W4_OpenClonesAndPlaysBackRecentFiles()
    {
        System.Drawing.Rectangle b = List.Items[1].Bounds;
        Raise(host.Pane, "mMRUList_MouseDoubleClick", List, new MouseEventArgs(MouseButtons.Left, 2, b.X + 2, b.Y + 2, 0));
        Assert.Equal("open: " + second, host.Asked.Last());
        // Opening a file moves it to the top, so Baseline.exp is now at row 1.
        Assert.Equal(new[] { "Exercise.exp", "Baseline.exp", "Moved away.exp" }, Shown);

        Button clone = Get<Button>(host.Pane, "mBtnClone");
        // The clone button's state is only refreshed on the timer tick: it is disabled with no
        // selection and enabled once row 1 is selected.
        Raise(host.Pane, "mCloneEnablerTimer_Tick", null, EventArgs.Empty);
        Assert.False(clone.Enabled);
        List.Items[1].Selected = true;
        Raise(host.Pane, "mCloneEnablerTimer_Tick", null, EventArgs.Empty);
        Assert.True(clone.Enabled);
        clone.PerformClick();
        // Row 1 now holds Baseline.exp after the reorder, so the clone acts on first.
        Assert.Equal("clone: " + first, host.Asked.Last());

        RightClick(0);
        // Right-clicking an item swaps the list's menu to the item menu, which then acts on the
        // right-clicked row, Exercise.exp.
        Assert.Same(Get<ContextMenuStrip>(host.Pane, "mItemCtxtMenu"), List.ContextMenuStrip);
        Get<ToolStripMenuItem>(host.Pane, "mOpenAsPlaybackFileSourceToolStripMenuItem").PerformClick();
        Assert.Equal("playback source: " + second, host.Asked.Last());
    }

    [Fact]
    public void W5_RemoveAnItemOpenItsFolderAndClearAll_ClearAllRecentFiles_GetNumberOfRecentFiles()
    {
        RightClick(1);
        Get<ToolStripMenuItem>(host.Pane, "mRemoveItemToolStripMenuItem").PerformClick();
        // Row 1 is Exercise.exp here because nothing was reordered, so second is the file removed.
        Assert.Equal(new[] { first, gone }, host.RecentFiles);
        Assert.Equal(new[] { "Baseline.exp", "Moved away.exp" }, Shown);
        Assert.Equal(2, Module1.GetNumberOfRecentFiles(host.MRUPaneSlot));

        // Open its folder: there is no file browser here, so starting explorer fails.
        RightClick(0);
        // Starting explorer fails here with a Win32Exception, which reaches the test wrapped by
        // the reflection call.
        Exception e = Assert.Throws<TargetInvocationException>(() => Raise(host.Pane, "mOpenFolderToolStripMenuItem_Click",
            Get<ToolStripMenuItem>(host.Pane, "mOpenFolderToolStripMenuItem"), EventArgs.Empty));
        Assert.IsType<System.ComponentModel.Win32Exception>(e.InnerException);

        // Returns true when files were cleared and false when the list was already empty.
        Assert.True(Module1.ClearAllRecentFiles(host.MRUPaneSlot));
        Assert.Empty(host.RecentFiles);
        Assert.Empty(Shown);
        Assert.Equal(0, Module1.GetNumberOfRecentFiles(host.MRUPaneSlot));
        Assert.False(Module1.ClearAllRecentFiles(host.MRUPaneSlot));
    }

    [Fact]
    public void RightClickOffTheItemsGivesTheListMenu()
    {
        RightClick(0);
        // A right-click near the bottom of the list, away from the items, restores the list menu
        // and resets the remove item's Tag to "-1".
        Raise(host.Pane, "mMRUList_MouseDown", List, new MouseEventArgs(MouseButtons.Right, 1, 5, List.Height - 3, 0));
        Assert.Same(Get<ContextMenuStrip>(host.Pane, "mMRUCtxtMenu"), List.ContextMenuStrip);
        Assert.Equal("-1", Get<ToolStripMenuItem>(host.Pane, "mRemoveItemToolStripMenuItem").Tag);
    }

    [Fact]
    public void RemoveBrokenLinksDropsFilesNoLongerOnDisk_ClearAllUnavailableRecentFiles()
    {
        File.Delete(first);
        // Both first, just deleted, and gone, which never existed, are dropped; a second call
        // finds nothing left to drop and returns false.
        Assert.True(Module1.ClearAllUnavailableRecentFiles(host.MRUPaneSlot));
        Assert.Equal(new[] { second }, host.RecentFiles);
        Assert.Equal(new[] { "Exercise.exp" }, Shown);
        Assert.False(Module1.ClearAllUnavailableRecentFiles(host.MRUPaneSlot));
    }

    [Fact]
    public void RefreshRecentFilesPaneShowsTheHostsChangedList()
    {
        host.RecentFiles.Insert(0, Path.Combine(dir, "recent.txt"));
        // Changing the host's list does not update the pane until RefreshRecentFilesPane runs.
        Assert.Equal(3, Shown.Length);
        Module1.RefreshRecentFilesPane(host.MRUPaneSlot);
        Assert.Equal(new[] { "recent.txt", "Baseline.exp", "Exercise.exp", "Moved away.exp" }, Shown);
    }

    [Fact]
    public void GetFormHwndGivesTheMainWindowsHandle()
    {
        // GetFormHwnd returns the handle as a number, so it is wrapped in an IntPtr for the
        // comparison.
        Assert.Equal(host.Form.Handle, new IntPtr(Module1.GetFormHwnd(host.FormSlot)));
    }
}
