/*
 * Shows a host's gallery as a tab strip of system and custom folder tabs, a folder tree for the
 * selected tab, a banner that names and describes the current folder, and a list of that folder's
 * items. All data comes from the host reached through Module1.GetGalleryHost: LoadTabs reads the
 * tabs, PopulateTree asks for a tab's folder XML, FolderXmlArrived builds the tree from the
 * answer, and selecting a node runs DisplayFolder, which fills the banner and the list. The tree's
 * Tag holds the tab whose tree is shown, and mCurrentFolderIds remembers each tab's current folder
 * by tab index across reloads. mSuppressSelectTab keeps tab changes from loading trees while the
 * tabs are rebuilt, and a timer started on Load reloads everything whenever the host reports a
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using WelcomeCenter;
using System.Reflection;
using System.Resources;
using EvvaLio;
using WCtrDotNetControls;
using System.Xml;

namespace WelcomeCenterUI
{
    public partial class GalleryPane : UserControl, IADIWCtrManagedPanelBase, IADIWCtrManagedFolderTree
    {
        /// <summary>
        /// Keeps the host's three callback pointers, loads the string table in the host's
        /// language and builds the live controls in place of the designer's templates. The tabs
        /// and the tree are loaded by RefreshAll.
        /// </summary>
        public unsafe GalleryPane(IWCtrPaneCallbackBase* baseCallbacks, Gallery.IGalleryCallbacks* galleryCallbacks, WCtrCallback* wCtrCallbacks)
        {
            // The three pointers are kept for the pane's lifetime; every later call to the host
            // goes through them via the Module1 helpers.
            this.mBaseCallback = baseCallbacks;
            this.mGalleryCallback = galleryCallbacks;
            this.mWCtrCallbacks = wCtrCallbacks;
            // Starts empty and is grown to the tab count by LoadTabs, so it must not be indexed by
            // tab before the first RefreshAll.
            this.mCurrentFolderIds = new string[0];
            this.mSuppressSelectTab = false;
            // The strings are loaded first because the setup steps below read them, for example
            // kAddTabBtn_Tooltip for the add button and the "+" tab.
            InitializeStrings(Module1.GetWCtrHost(wCtrCallbacks).GetLCID());
            // Creates the designer controls, including the template tab control, list and picture
            // that the Setup methods copy their placement from.
            this.InitializeComponent();
            // Must run before the "+" tab is built below, which copies mTabControl's ItemSize,
            // Padding, Right and Height.
            this.SetupTabControl();
            this.SetupItemListControl();
            this.SetupTabAddFolderControl();
            // The "+" tab sits at the right end of the tab strip; a click or a key on it adds a
            // folder tab.
            this.mTabAddFolderControl = new WCtrTabControl();
            // A second tab control with a single tab, so the "+" looks like one more tab at the
            // end of the strip.
            this.mTabAddFolderControl.Name = "mTabAddFolderControl";
            this.mTabAddFolderControl.ItemSize = this.mTabControl.ItemSize;
            this.mTabAddFolderControl.Padding = this.mTabControl.Padding;
            // Starts where the tab strip ends and takes the rest of the pane's width; anchored
            // top-right so it stays at the right edge on resize.
            this.mTabAddFolderControl.Location = new Point(this.mTabControl.Right, this.mTabControl.Top);
            this.mTabAddFolderControl.Size = new Size(this.Width - this.mTabControl.Right, this.mTabControl.Height);
            this.mTabAddFolderControl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.mTabAddFolderControl.ShowToolTips = true;
            this.mTabAddFolderControl.TabStop = false;
            this.mTabAddFolderControl.Cursor = Cursors.Hand;
            // Uses tab id 0 and the TabCustomGallery type only for drawing; this tab is never part
            // of mTabControl's tab list, so IsFolderNameUnique and the tab indexes ignore it.
            this.mTabAddFolderControl.AddTab(new TabSettings(0, kAddFolderTabTitle, TabType.TabCustomGallery, kAddTabBtn_Tooltip));
            this.mTabAddFolderControl.MouseDown += new MouseEventHandler(this.mTabAddFolderControl_MouseDown);
            this.mTabAddFolderControl.KeyUp += new KeyEventHandler(this.mTabAddFolderControl_KeyUp);
            this.Controls.Add(this.mTabAddFolderControl);
            // Runs after InitializeComponent so that every menu item already exists when its font
            // is replaced.
            this.FixupFontsForHighResScaling();
            // Saves the banner's designer image before SetNodeBannerBackground replaces it, so
            // HideFolderTree(false) can restore it.
            this.SetupBackgroundImages();
            this.SetupKnownFileIconOverrides();
            this.SetupUACShieldControl();
            // The closed and open folder images are added in that order, which SetFolderNodeIcon
            // relies on when it falls back to an image index.
            this.PopulateFolderImageList();
        }

        /// <summary>
        /// Loads each text by a resource key equal to the field's name, in the language of the
        /// given LCID. The fields are static, so every new pane reloads them and all panes show the
        /// language of the last one built.
        /// </summary>
        private static void InitializeStrings(int lcid)
        {
            ManagedUtilities.ResourceStringLoader loader = new ManagedUtilities.ResourceStringLoader(lcid, kStringResource);
            kMnuShowInExplorer = loader.LoadString("kMnuShowInExplorer");
            kMnuShowUserGalleryInExplorer = loader.LoadString("kMnuShowUserGalleryInExplorer");
            kMnuShowSysGalleryInExplorer = loader.LoadString("kMnuShowSysGalleryInExplorer");
            kMnuShowContainingFolderInExplorer = loader.LoadString("kMnuShowContainingFolderInExplorer");
            kMnuShowFolderInExplorer = loader.LoadString("kMnuShowFolderInExplorer");
            kMnuOpenFile = loader.LoadString("kMnuOpenFile");
            kMnuOpenFolder = loader.LoadString("kMnuOpenFolder");
            kMnuCopyUrl = loader.LoadString("kMnuCopyUrl");
            kMnuAddFolder = loader.LoadString("kMnuAddFolder");
            kMnuRemoveFolder = loader.LoadString("kMnuRemoveFolder");
            kMnuRenameTab = loader.LoadString("kMnuRenameTab");
            kConfirmRemoveFolderMsg = loader.LoadString("kConfirmRemoveFolderMsg");
            kBrowseForFolderDlgTitle = loader.LoadString("kBrowseForFolderDlgTitle");
            kBrowseForFolderDlgDescription = loader.LoadString("kBrowseForFolderDlgDescription");
            kAddFolder_CantAddWatcher = loader.LoadString("kAddFolder_CantAddWatcher");
            kAddFolder_IsASubfolder = loader.LoadString("kAddFolder_IsASubfolder");
            kAddFolder_IsAParentfolder = loader.LoadString("kAddFolder_IsAParentfolder");
            kAddFolder_FolderIsATab = loader.LoadString("kAddFolder_FolderIsATab");
            kAddFolder_DoesNotExist = loader.LoadString("kAddFolder_DoesNotExist");
            kAddFolder_SystemFolder = loader.LoadString("kAddFolder_SystemFolder");
            kAddFolder_HiddenFolder = loader.LoadString("kAddFolder_HiddenFolder");
            kAddFolder_IsDriveRoot = loader.LoadString("kAddFolder_IsDriveRoot");
            kAddFolder_IsOnCDROM = loader.LoadString("kAddFolder_IsOnCDROM");
            kAddFolder_UserProfileFolder = loader.LoadString("kAddFolder_UserProfileFolder");
            kAddFolder_DesktopFolder = loader.LoadString("kAddFolder_DesktopFolder");
            kAddTabBtn_Tooltip = loader.LoadString("kAddTabBtn_Tooltip");
            kLCExpFileExtension = loader.LoadString("kLCExpFileExtension");
        }

        /// <summary>
        /// The tab reload comes first so the selected index is valid when the tree for it is
        /// requested; the banner is emptied until the new tree selects a folder.
        /// </summary>
        public unsafe virtual void RefreshAll()
        {
            this.LoadTabs();
            this.LayoutNodeBanner();
            this.mFolderTree.Nodes.Clear();
            // AddCustomFolder sets the flag so the tabs are rebuilt without loading a tree; it
            // then selects the new tab itself.
            if (!this.mSuppressSelectTab)
            {
                int index = this.mTabControl.SelectedIndex;
                // With no selection the index is -1, and tab 0 is used instead.
                int tabId = (index < 0) ? 0 : index;
                this.LoadFolderTree(tabId);
            }
        }

        /// <summary>
        /// Called with the XML asked for by PopulateTree: "where" is empty or a path in the current
        /// tree, and folderXml lists the folders below it.
        /// </summary>
        public virtual unsafe void FolderXmlArrived(int tabId, char* where, char* folderXml)
        {
            // An answer for a tab that is no longer shown is dropped; only the wait cursor set by
            // PopulateTree is cleared.
            if (Convert.ToInt32(this.mFolderTree.Tag) != tabId)
            {
                this.Cursor = Cursors.Default;
                return;
            }
            string str = new string(folderXml);
            // An empty answer leaves the tree as it is.
            if (str == string.Empty)
            {
                this.Cursor = Cursors.Default;
                return;
            }
            XmlDocument document = new XmlDocument();
            try
            {
                // XML that does not parse is dropped and the tree is left unchanged.
                document.LoadXml(str);
            }
            catch (XmlException)
            {
                return;
            }
            this.mFolderTree.BeginUpdate();
            // A tree that already has nodes means this answer is for a subtree: the node at
            // "where" gets its children replaced, provided the node is found and the answer has
            // any.
            if (this.mFolderTree.Nodes.Count != 0)
            {
                TreeNode node = this.TreeNodeFromPath(new string(where));
                if ((node != null) && document.DocumentElement.HasChildNodes)
                {
                    node.Nodes.Clear();
                    this.SetupFolderTreeNodes(document, tabId, node);
                }
            }
            else if (document.DocumentElement.HasChildNodes)
            {
                this.SetupFolderTreeNodes(document, tabId, null);
                this.HideFolderTree(false);
            }
            else
            {
                // A first answer with no child folders hides the tree; the root's fullPath becomes
                // the tab's current folder unless one is already remembered, so
                // SetCurrentFolderItem can show it without a node.
                XmlAttribute attribute = document.DocumentElement.Attributes["fullPath"];
                if ((attribute != null) && (this.mCurrentFolderIds[tabId] == null))
                {
                    string str2 = attribute.Value;
                    this.mCurrentFolderIds[tabId] = str2;
                }
                this.HideFolderTree(true);
            }
            this.Cursor = Cursors.Default;
            this.mFolderTree.EndUpdate();
            // Selects or shows the remembered folder now that the tree is complete.
            this.SetCurrentFolderItem(tabId);
        }

        /// <summary>
        /// Replaces the designer's ListView template with a ListBoxEx that shares the pane's
        /// tooltip and takes over the template's place, font, anchor and tab order.
        /// </summary>
        private void SetupItemListControl()
        {
            this.mItemList = new WCtrDotNetControls.ListBoxEx(this.mToolTip);
            if (this.mItemList != null)
            {
                this.SuspendLayout();
                this.mItemList.SuspendLayout();
                this.mItemList.Location = this.mItemListTemplate.Location;
                this.mItemList.Size = this.mItemListTemplate.Size;
                this.mItemList.Font = this.mItemListTemplate.Font;
                this.mItemList.Anchor = this.mItemListTemplate.Anchor;
                this.mItemList.FormattingEnabled = true;
                this.mItemList.Name = "mItemList";
                this.mItemList.TabIndex = this.mItemListTemplate.TabIndex;
                // The item menu opens on this list; mItemList_MouseDown fits its entries to the
                // item under the pointer first.
                this.mItemList.ContextMenuStrip = this.mItemsCtxtMenu;
                this.mItemList.MouseDoubleClick += new MouseEventHandler(this.mItemList_MouseDoubleClick);
                this.mItemList.KeyUp += new KeyEventHandler(this.mItemList_KeyUp);
                this.mItemList.MouseDown += new MouseEventHandler(this.mItemList_MouseDown);
                // The template is taken out of the layout panel, so only the live list is shown in
                // its place.
                if (this.mLayoutPnl.Controls.Contains(this.mItemListTemplate))
                {
                    this.mLayoutPnl.Controls.Remove(this.mItemListTemplate);
                }
                this.mLayoutPnl.Controls.Add(this.mItemList);
                this.mItemList.ResumeLayout(false);
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Builds the live tab strip from the designer's template and scales its tab height and
        /// padding by the screen's effective DPI against 96.
        /// </summary>
        private void SetupTabControl()
        {
            this.mTabControl = new WCtrTabControl();
            this.mTabControl.SuspendLayout();
            this.SuspendLayout();
            int dpiX = 0;
            int unusedDpiY = 0;
            // The effective DPI of the screen the pane is on; scaleX is 1.5 at 144 DPI.
            Module1.GetScreenDpi(Screen.FromControl(this), DpiType.Effective, ref dpiX, ref unusedDpiY);
            float scaleX = ((float)dpiX) / 96f;
            int f = 0;
            int num2 = 0;
            // The DPI is read a second time for the vertical scale num3.
            Module1.GetScreenDpi(Screen.FromControl(this), DpiType.Effective, ref f, ref num2);
            float num3 = ((float)num2) / 96f;
            // Extra vertical space of four pixels per unit of scale: 1.5 gives 6.
            int num4 = (int)((num3 * 2.0) * 2.0);
            this.mTabControl.Location = this.mGallTabTemplate.Location;
            this.mTabControl.Size = this.mGallTabTemplate.Size;
            // A width of 0 leaves tab widths to the control; the height is the template's scaled
            // plus the extra space, so a 20-pixel template at 1.5 gives 30 + 6 = 36.
            this.mTabControl.ItemSize = new Size(0, (int)(((double)this.mGallTabTemplate.ItemSize.Height * num3) + num4));
            // Horizontal padding is 22 pixels scaled, 33 at 1.5; vertical padding is the extra
            // space from above.
            this.mTabControl.Padding = new Point((int)((scaleX * 2.0) * 11.0), num4);
            this.mTabControl.TabIndex = 0;
            this.mTabControl.Name = "mTabControl";
            this.mTabControl.Anchor = this.mGallTabTemplate.Anchor;
            this.mTabControl.ShowToolTips = this.mGallTabTemplate.ShowToolTips;
            this.mTabControl.HotTrack = this.mGallTabTemplate.HotTrack;
            // The tab menu opens on this strip; mTabControl_MouseDown fits its entries and their
            // Tags to the tab under the pointer first.
            this.mTabControl.ContextMenuStrip = this.mCtxtMenuStrip;
            this.mTabControl.SelectedIndexChanged += new EventHandler(this.mTabControl_SelectedIndexChanged);
            this.mTabControl.MouseDown += new MouseEventHandler(this.mTabControl_MouseDown);
            this.mTabControl.KeyUp += new KeyEventHandler(this.mTabControl_KeyUp);
            this.mTabControl.Cursor = Cursors.Hand;
            // The template is taken out of the pane so only the live strip is shown.
            if (this.Controls.Contains(this.mGallTabTemplate))
            {
                this.Controls.Remove(this.mGallTabTemplate);
            }
            this.Controls.Add(this.mTabControl);
            this.mTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Puts an add-tab button at the place and size of the designer's picture template, with
        /// the button image list and the localized tooltip; a click asks for a folder to add.
        /// </summary>
        private void SetupTabAddFolderControl()
        {
            this.SuspendLayout();
            this.mBtnAddTab = new EvvaLio.ButtonAddTab();
            this.mBtnAddTab.Name = "mBtnAddTab";
            this.mBtnAddTab.Size = this.mAddTabTmpl.Size;
            this.mBtnAddTab.Location = this.mAddTabTmpl.Location;
            this.mBtnAddTab.Text = "";
            this.mToolTip.SetToolTip(this.mBtnAddTab, kAddTabBtn_Tooltip);
            this.mBtnAddTab.Visible = true;
            this.mBtnAddTab.ImageList = this.mBtnImageList;
            this.mBtnAddTab.ImageIndex = 0;
            this.mBtnAddTab.Image = this.mAddTabTmpl.Image;
            this.mBtnAddTab.Click += new EventHandler(this.mBtnAddTab_Click);
            this.Controls.Add(this.mBtnAddTab);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Gives each item of both menus, the banner text and the tree the font from
        /// Module1.GetDefaultFont instead of the designer's fonts.
        /// </summary>
        private void FixupFontsForHighResScaling()
        {
            Font defaultFont = Module1.GetDefaultFont();
            for (int i = 0; i < this.mCtxtMenuStrip.Items.Count; i++)
            {
                this.mCtxtMenuStrip.Items[i].Font = defaultFont;
            }
            for (int j = 0; j < this.mItemsCtxtMenu.Items.Count; j++)
            {
                this.mItemsCtxtMenu.Items[j].Font = defaultFont;
            }
            this.mFolderMetaDataText.Font = defaultFont;
            this.mFolderTree.Font = Module1.GetDefaultFont();
        }

        /// <summary>
        /// Loading a tab's tree always means a new request to the host; the tree is filled later by
        /// FolderXmlArrived.
        /// </summary>
        private void LoadFolderTree(int tabId)
        {
            this.PopulateTree(tabId);
        }

        /// <summary>
        /// Walks the XML depth first: each child element becomes a node with the element's name as
        /// text, is set up from its attributes, added under the given node and then walked in turn.
        /// </summary>
        private void AddNode(XmlNode inXmlNode, TreeNode inTreeNode, ArrayList expandNodes)
        {
            // The tab comes from the tree's Tag, which FolderXmlArrived has already matched
            // against the answer's tab.
            int tag = Convert.ToInt32(this.mFolderTree.Tag);
            if (inXmlNode.HasChildNodes)
            {
                XmlNodeList childNodes = inXmlNode.ChildNodes;
                int count = childNodes.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode xmlNode = inXmlNode.ChildNodes[i];
                    TreeNode node = new TreeNode(xmlNode.Name);
                    this.ConfigureTreeNode(xmlNode, node, tag, expandNodes);
                    inTreeNode.Nodes.Add(node);
                    // The node just added, since every node reached here starts with no children
                    // and gets one per pass.
                    TreeNode nextTreeNode = inTreeNode.Nodes[i];
                    this.AddNode(xmlNode, nextTreeNode, expandNodes);
                }
            }
            else
            {
                // An element without children sets up the node that was built for it again;
                // reapplying is harmless, and the queue check in ConfigureTreeNode prevents a
                // second expand entry.
                this.ConfigureTreeNode(inXmlNode, inTreeNode, tag, expandNodes);
            }
        }

        /// <summary>
        /// Copies the five attributes the tree uses into data; an absent attribute leaves the
        /// default. The flags hold only when the value is "yes" in any case: bold="YES" sets
        /// mShowBold, bold="true" does not.
        /// </summary>
        private void GetNodeAttributeData(XmlNodeAttributeData data, XmlNode xNode)
        {
            XmlAttribute attribute4;
            string str = "name";
            XmlAttribute attribute = xNode.Attributes[str];
            if (attribute != null)
            {
                // Names and paths are trimmed, so " Samples " shows as "Samples".
                data.mName = attribute.Value.Trim();
            }
            str = "bold";
            XmlAttribute attribute2 = xNode.Attributes[str];
            if (attribute2 != null)
            {
                string strA = attribute2.Value;
                data.mShowBold = (string.Compare("yes", strA, true) != 0) ? false : true;
            }
            str = "selected";
            XmlAttribute attribute3 = xNode.Attributes[str];
            if (attribute3 != null)
            {
                string str3 = attribute3.Value;
                data.mShowInitially = (string.Compare("yes", str3, true) != 0) ? false : true;
            }
            str = "showExpanded";
            attribute4 = xNode.Attributes[str];
            if (attribute4 != null)
            {
                string str4 = attribute4.Value;
                data.mShowExpanded = (string.Compare("yes", str4, true) != 0) ? false : true;
            }
            str = "fullPath";
            XmlAttribute attribute5 = xNode.Attributes[str];
            if (attribute5 != null)
            {
                data.mFullPath = attribute5.Value.Trim();
            }
        }

        /// <summary>
        /// Rebuilds the generic folder images from the host: the closed icon first, then the open
        /// one, each added only when Module1.eg returns one.
        /// </summary>
        private unsafe void PopulateFolderImageList()
        {
            this.mFolderImageList.Images.Clear();
            Icon c = Module1.eg(this.mWCtrCallbacks, WCtrFolderIconType.Closed, WCtrIconSize.WCTR_ICON_SIZE_DEFAULT);
            if (c != null)
            {
                this.mFolderImageList.Images.Add(c);
            }
            Icon icon2 = Module1.eg(this.mWCtrCallbacks, WCtrFolderIconType.Open, WCtrIconSize.WCTR_ICON_SIZE_DEFAULT);
            if (icon2 != null)
            {
                this.mFolderImageList.Images.Add(icon2);
            }
            int num = 0;
            int num2 = 0;
            // The images are 16 pixels scaled by the horizontal DPI against 96: at 120 DPI the
            // scale is 1.25 and the images are 20 by 20.
            Module1.GetScreenDpi(Screen.FromControl(this), DpiType.Effective, ref num, ref num2);
            float num3 = ((float)num) / 96f;
            this.mFolderImageList.ImageSize = new Size((int)(num3 * 16.0), (int)(num3 * 16.0));
        }

        /// <summary>
        /// Lays out the panel for one of two cases: with hide set the item list takes the whole
        /// width and the banner spans the panel, and otherwise the tree and the vertical divider
        /// are shown and the list and banner start to their right.
        /// </summary>
        private void HideFolderTree(bool hide)
        {
            if (hide)
            {
                this.mItemList.BeginUpdate();
                // Full width minus one pixel on each side, with the list starting at x = 1.
                this.mItemList.Width = this.mLayoutPnl.Width - 2;
                Point point = this.mFolderTree.Location;
                point.X = 1;
                if (this.mFolderMetaPnl.Visible)
                {
                    // With the banner shown, the list goes one pixel below the horizontal divider.
                    point.Y = this.mHorizDividerPnl.Location.Y + this.mHorizDividerPnl.Size.Height + 1;
                }
                this.mItemList.Location = point;
                // The horizontal divider sits at y = 66 below the banner, which starts at the top.
                this.mHorizDividerPnl.Location = new Point(0, 0x42);
                this.mHorizDividerPnl.Width = this.mLayoutPnl.Width;
                this.mFolderMetaPnl.Location = new Point(0, 0);
                this.mFolderMetaPnl.Width = this.mLayoutPnl.Width;
                this.mFolderTree.Visible = false;
                this.mVertDividerPnl.Visible = false;
                this.mItemList.EndUpdate();
            }
            else
            {
                this.mItemList.BeginUpdate();
                // Restores the banner image saved at construction, stretched to fit.
                Image mFolderMetaBkgndNarrow = this.mFolderMetaBkgndNarrow;
                if (mFolderMetaBkgndNarrow != null)
                {
                    this.mFolderMetaPnl.BackgroundImage = mFolderMetaBkgndNarrow;
                    this.mFolderMetaPnl.BackgroundImageLayout = ImageLayout.Stretch;
                }
                Point location = this.mVertDividerPnl.Location;
                // The list starts one pixel right of the vertical divider: a divider at x = 180
                // with width 1 puts it at x = 182.
                location.X = (this.mVertDividerPnl.Width + location.X) + 1;
                if (this.mFolderMetaPnl.Visible)
                {
                    // One pixel below a divider at y = 66, the same place as in the hide case.
                    location.Y = this.mHorizDividerPnl.Height + 0x43;
                }
                this.mItemList.Location = location;
                Point point3 = this.mItemList.Location;
                // The rest of the width minus one pixel: in a 600-pixel panel with the list at 182
                // that is 417.
                this.mItemList.Width = (this.mLayoutPnl.Width - point3.X) - 1;
                this.mHorizDividerPnl.Location = new Point(this.mVertDividerPnl.Location.X, 0x42);
                // Banner and divider start at the vertical divider's x and run to the panel's
                // right edge.
                this.mHorizDividerPnl.Width = this.mLayoutPnl.Width - this.mVertDividerPnl.Location.X;
                int x = this.mVertDividerPnl.Width + this.mVertDividerPnl.Location.X;
                this.mFolderMetaPnl.Location = new Point(x, 0);
                this.mFolderMetaPnl.Width = this.mLayoutPnl.Width - this.mFolderMetaPnl.Location.X;
                this.mFolderTree.Visible = true;
                this.mVertDividerPnl.Visible = true;
                this.mItemList.EndUpdate();
            }
        }

        /// <summary>
        /// Hides or shows the banner and horizontal divider and moves the item list to match; each
        /// case only acts when the banner's visibility actually changes.
        /// </summary>
        private void HideMetaViewer(bool hide)
        {
            if (hide)
            {
                if (this.mFolderMetaPnl.Visible)
                {
                    this.mItemList.BeginUpdate();
                    // Without the banner the list starts one pixel below the top and keeps one
                    // pixel free at the bottom.
                    this.mItemList.Location = new Point(this.mItemList.Location.X, 1);
                    this.mItemList.Size = new Size(this.mItemList.Width, this.mLayoutPnl.Height - 2);
                    this.mFolderMetaPnl.Visible = false;
                    this.mHorizDividerPnl.Visible = false;
                    this.mItemList.EndUpdate();
                }
            }
            else if (!this.mFolderMetaPnl.Visible)
            {
                this.mItemList.BeginUpdate();
                this.mFolderMetaPnl.Visible = true;
                this.mHorizDividerPnl.Visible = true;
                WCtrDotNetControls.ListBoxEx ex = this.mItemList;
                Point location = this.mItemList.Location;
                // With the banner the list starts one pixel below divider plus banner height: a
                // divider of 2 and a banner of 64 put it at y = 67.
                int y = this.mHorizDividerPnl.Height + this.mFolderMetaPnl.Height + 1;
                int x = location.X;
                Point point = new Point(x, y);
                ex.Location = point;
                WCtrDotNetControls.ListBoxEx ex2 = this.mItemList;
                Point point3 = this.mItemList.Location;
                // The list's height runs to one pixel above the panel's bottom.
                int height = this.mLayoutPnl.Height - point3.Y;
                height--;
                Size size = new Size(this.mItemList.Width, height);
                ex2.Size = size;
                this.mItemList.EndUpdate();
            }
        }

        /// <summary>
        /// Builds nodes from an answer's XML. Any "showRoot" attribute on the document element,
        /// whatever its value, makes that element one root node with its folders below; otherwise
        /// each child element becomes a top-level node, or a child of from when a subtree is
        /// refreshed.
        /// </summary>
        private void SetupFolderTreeNodes(XmlDocument xmlDoc, int tabId, TreeNode from)
        {
            ArrayList expandNodes = new ArrayList();
            XmlAttributeCollection attributes = xmlDoc.DocumentElement.Attributes;
            string str = "showRoot";
            if (attributes[str] != null)
            {
                TreeNode node = new TreeNode(xmlDoc.DocumentElement.Name);
                node.Tag = new object();
                XmlNode xNode = xmlDoc.DocumentElement;
                this.ConfigureTreeNode(xNode, node, tabId, expandNodes);
                this.mFolderTree.Nodes.Add(node);
                // The root just added, as the tree is empty when FolderXmlArrived builds a new
                // tree.
                TreeNode next = this.mFolderTree.Nodes[0];
                this.AddNode(xNode, next, expandNodes);
            }
            else
            {
                XmlNodeList list2 = xmlDoc.DocumentElement.ChildNodes;
                int count = list2.Count;
                for (int i = 0; i < count; i++)
                {
                    XmlNode inXmlNode = list2[i];
                    if (inXmlNode != null)
                    {
                        TreeNode inTreeNode = new TreeNode(inXmlNode.Name);
                        inTreeNode.Tag = new object();
                        this.ConfigureTreeNode(inXmlNode, inTreeNode, tabId, expandNodes);
                        if (from != null)
                        {
                            from.Nodes.Add(inTreeNode);
                        }
                        else
                        {
                            this.mFolderTree.Nodes.Add(inTreeNode);
                        }
                        this.AddNode(inXmlNode, inTreeNode, expandNodes);
                    }
                }
            }
            // Queued nodes are expanded only after all nodes exist, so each one expands with its
            // children in place; expanding also fires AfterExpand, which sets the open icon.
            for (int j = 0; j < expandNodes.Count; j++)
            {
                TreeNode node4 = (TreeNode)expandNodes[j];
                if (node4 != null)
                {
                    node4.Tag = new object();
                    node4.Expand();
                }
            }
        }

        /// <summary>
        /// The designer's banner image, kept as the image for the layout with the tree shown.
        /// </summary>
        private void SetupBackgroundImages()
        {
            this.mFolderMetaBkgndNarrow = this.mFolderMetaPnl.BackgroundImage;
        }

        /// <summary>
        /// Fills the table of images that replace the host's icon for known file kinds, keyed by
        /// lower-case extension and size, such as ".chm-large"; calling it again clears the table
        /// first.
        /// </summary>
        private void SetupKnownFileIconOverrides()
        {
            if (this.mFileIconOverrides == null)
            {
                this.mFileIconOverrides = new Hashtable();
            }
            else
            {
                this.mFileIconOverrides.Clear();
            }
            ResourceManager manager = new ResourceManager("WelcomeCenterUI.GalleryResources", Assembly.GetExecutingAssembly());
            // A copy of the resource image, so the table owns its own bitmap.
            Bitmap bitmap = new Bitmap((Bitmap)manager.GetObject("IMG_GallItemIcon-Help-Lrg"));
            if (!this.mFileIconOverrides.ContainsKey(".chm-large"))
            {
                this.mFileIconOverrides.Add(".chm-large", bitmap);
            }
            Bitmap bitmap2 = new Bitmap((Bitmap)manager.GetObject("IMG_GallItemIcon-Help-Sm"));
            if (!this.mFileIconOverrides.ContainsKey(".chm-small"))
            {
                this.mFileIconOverrides.Add(".chm-small", bitmap2);
            }
        }

        private void InvalidateSelectedTreeNodeIcon()
        {
            TreeNode node = this.mFolderTree.SelectedNode;
            if (node != null)
            {
                // The icon is drawn left of the label's bounds, so the row up to the label is
                // repainted.
                this.mFolderTree.Invalidate(new Rectangle(0, node.Bounds.Top, node.Bounds.Left, node.Bounds.Height));
            }
        }

        /// <summary>
        /// Reads the banner image from the gallery resources on each call; null when the resource
        /// has no such image.
        /// </summary>
        private Image GetDefaultNodeBannerBkgnd()
        {
            ResourceManager manager = new ResourceManager("WelcomeCenterUI.GalleryResources", Assembly.GetExecutingAssembly());
            return (Image)manager.GetObject("IMG_NodeBannerBackground");
        }

        private void SetupUACShieldControl()
        {
            // Places the shield one pixel left of and one pixel above the manage link: a link at
            // (300, 10) and a 16-pixel shield give (283, 9).
            this.mUACShield.Location = new Point(this.mManageLink.Location.X + (-1 - this.mUACShield.Width), this.mManageLink.Location.Y - 1);
            Icon uACShieldIcon = this.GetUACShieldIcon();
            if (uACShieldIcon != null)
            {
                // The icon is drawn as the picture box's background image.
                this.mUACShield.BackgroundImage = uACShieldIcon.ToBitmap();
            }
            this.mManageLink.Font = Module1.GetDefaultFont();
        }

        /// <summary>
        /// Returns the host's own icon for a folder and sets iconPathKey to "path_index_size" built
        /// from the host's IconPath, such as "shell32.dll_4_16". Icons are cached by that key, so
        /// folders that share an icon load it once; with no IconPath from the host, null is
        /// returned and the key is left as passed in.
        /// </summary>
        private unsafe Icon GetSpecificFolderIcon(string fullFolderPath, WCtrFolderIconType icnType, WCtrIconSize icnSize, ref string iconPathKey)
        {
            Icon icon = null;
            if (this.mLoadedIcons == null)
            {
                this.mLoadedIcons = new Dictionary<string, Icon>();
            }
            IconPath path = Module1.ee(this.mWCtrCallbacks, fullFolderPath, icnType, icnSize);
            if (path == null)
            {
                return icon;
            }
            icon = null;
            iconPathKey = path.mPath;
            // The key joins the icon file, its index and its size with underscores.
            iconPathKey = iconPathKey + "_";
            string path3 = iconPathKey + Convert.ToInt32(path.mIdx);
            iconPathKey = path3;
            iconPathKey = path3 + "_";
            string key = iconPathKey + Convert.ToInt32(path.mSize);
            iconPathKey = key;
            // A cached key returns the cached icon without another call to the host.
            if (this.mLoadedIcons.TryGetValue(key, out icon))
            {
                return icon;
            }
            icon = Module1.ef(this.mWCtrCallbacks, fullFolderPath, icnType, icnSize);
            // The icon from Module1.ef is stored under the key as returned, so later calls for the
            // same key get that same result.
            this.mLoadedIcons.Add(iconPathKey, icon);
            return icon;
        }

        /// <summary>
        /// True when no tab in the strip has exactly this text; the compare is case-sensitive, and
        /// the separate "+" tab is not looked at.
        /// </summary>
        private bool IsFolderNameUnique(string name)
        {
            foreach (TabPage page in this.mTabControl.TabPages)
            {
                if (page.Text == name)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Finds a node by walking the tree one path segment at a time, using the tree's path
        /// separator and ignoring case. An empty path gives the first root node, or null
        /// when the tree is empty. When a segment does not match, the deepest node matched so far
        /// is returned, which is null if the first segment fails.
        /// </summary>
        private TreeNode TreeNodeFromPath(string path)
        {
            if (path.Length == 0)
            {
                return ((this.mFolderTree.Nodes.Count > 0) ? this.mFolderTree.Nodes[0] : null);
            }
            // Empty segments are kept, so with separator "\" the path "Docs\Samples" gives "Docs"
            // then "Samples".
            string[] strArray = path.Split(new string[] { this.mFolderTree.PathSeparator }, StringSplitOptions.None);
            TreeNode node = null;
            TreeNodeCollection nodes = this.mFolderTree.Nodes;
            foreach (string str in strArray)
            {
                bool flag = false;
                foreach (TreeNode node2 in nodes)
                {
                    // Both sides are lower-cased, so "samples" matches a node shown as "Samples".
                    string strA = node2.Text.ToLower();
                    string strB = str.ToLower();
                    if (strA.CompareTo(strB) == 0)
                    {
                        flag = true;
                        node = node2;
                        nodes = node2.Nodes;
                        break;
                    }
                }
                if (!flag)
                {
                    break;
                }
            }
            return node;
        }

        /// <summary>
        /// Shows a folder from its path: the banner title is the matching node's text or, with no
        /// match, the tab's name; then the banner text, the item list and the banner image are
        /// filled, and the wait cursor is cleared.
        /// </summary>
        private void DisplayFolder(string path)
        {
            string nodeBannerStr = null;
            TreeNode node = this.TreeNodeFromPath(path);
            if (node != null)
            {
                nodeBannerStr = node.Text;
            }
            this.ShowNodeMetaDataString(path, nodeBannerStr);
            this.SetupItemsList(path);
            this.SetNodeBannerBackground(path);
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Shows a wait cursor while the folder loads; DisplayFolder sets it back.
        /// </summary>
        private void mFolderTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            string fullPath = e.Node.FullPath;
            // The node's path of texts becomes the tab's current folder, so a reload selects the
            // same node again.
            this.mCurrentFolderIds[Convert.ToInt32(this.mFolderTree.Tag)] = fullPath;
            this.DisplayFolder(fullPath);
        }

        /// <summary>
        /// Once the pane is loaded, the tree takes focus and the timer starts polling the host for
        /// changes.
        /// </summary>
        private void GalleryPane_Load(object sender, EventArgs e)
        {
            this.mFolderTree.Focus();
            this.mRefreshTimer.Enabled = true;
        }

        private void mItemList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a left double-click opens the item.
            if (e.Button == MouseButtons.Left)
            {
                this.OpenCurrentlySelectedListItem(false);
            }
        }

        private void mTabAddFolderControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.AddCustomFolder();
            }
        }

        /// <summary>
        /// Opens the selected item with clone set; the menu entry is enabled only for the program's
        /// own document files.
        /// </summary>
        private void mCloneDocumentSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OpenCurrentlySelectedListItem(true);
        }

        private void mExploreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.HandleManageTabCommand(sender, false);
        }

        private void mOpenFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OpenCurrentlySelectedListItem(false);
        }

        private void mCopyUrlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CopyUrlForSelectedListItem();
        }

        private void mUseAsSourceForPlaybackFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OpenPlaybackFileListItem();
        }

        private void mExploreRootFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.HandleManageTabCommand(sender, true);
        }

        private void mAddFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.AddCustomFolder();
        }

        /// <summary>
        /// The Tag holds the tab index set by mTabControl_MouseDown when the menu opened; -1 means
        /// the menu opened off the tabs, and nothing is removed.
        /// </summary>
        private void mRemoveFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int num = 0;
            if (sender is ToolStripMenuItem)
            {
                num = int.Parse(((ToolStripMenuItem)sender).Tag.ToString());
            }
            if (num >= 0)
            {
                this.RemoveCustomFolder(num);
            }
        }

        /// <summary>
        /// Tab moves focus from the tree to the item list, selecting the first item if none is;
        /// Shift+Tab also passes the first check, so it moves to the list first and then on to the
        /// tab strip.
        /// </summary>
        private void mFolderTree_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
                if ((this.mItemList.Items.Count > 0) && (this.mItemList.SelectedIndex < 0))
                {
                    this.mItemList.SelectedIndex = 0;
                }
                this.mItemList.Focus();
            }
            if ((e.KeyCode == Keys.Tab) && (e.Modifiers == Keys.Shift))
            {
                e.Handled = true;
                this.mTabControl.Focus();
            }
        }

        /// <summary>
        /// Tab moves to the tab strip, Shift+Tab back to the tree (after passing the first check
        /// too), and Enter opens the selected item.
        /// </summary>
        private void mItemList_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
                this.mTabControl.Focus();
            }
            if ((e.KeyCode == Keys.Tab) && (e.Modifiers == Keys.Shift))
            {
                e.Handled = true;
                this.mFolderTree.Focus();
            }
            if (e.KeyCode == Keys.Return)
            {
                this.OpenCurrentlySelectedListItem(false);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Tab moves from the tab strip to the tree, Shift+Tab back to the item list, closing the
        /// cycle of tab strip, tree and list.
        /// </summary>
        private void mTabControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
                this.mFolderTree.Focus();
            }
            if ((e.KeyCode == Keys.Tab) && (e.Modifiers == Keys.Shift))
            {
                e.Handled = true;
                this.mItemList.Focus();
            }
        }

        /// <summary>
        /// Any key released while the "+" tab has focus asks for a folder to add.
        /// </summary>
        private void mTabAddFolderControl_KeyUp(object sender, KeyEventArgs e)
        {
            this.AddCustomFolder();
        }

        /// <summary>
        /// Selecting the node under the pointer on any button makes a right-click also change the
        /// current folder through AfterSelect.
        /// </summary>
        private void mFolderTree_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode nodeAt = this.mFolderTree.GetNodeAt(e.Location);
            if (nodeAt != null)
            {
                this.mFolderTree.SelectedNode = nodeAt;
            }
        }

        /// <summary>
        /// Focus leaving or entering the tree repaints the selected node's icon area.
        /// </summary>
        private void mFolderTree_Leave(object sender, EventArgs e)
        {
            this.InvalidateSelectedTreeNodeIcon();
        }

        private void mFolderTree_Enter(object sender, EventArgs e)
        {
            this.InvalidateSelectedTreeNodeIcon();
        }

        private void mBtnAddTab_Click(object sender, EventArgs e)
        {
            this.AddCustomFolder();
        }

        /// <summary>
        /// Reloads the tabs from the host: system tabs first, then the custom folders, each keyed
        /// by its index. The selection stays on its index where that still exists, and the tab
        /// change this causes loads no tree.
        /// </summary>
        private unsafe void LoadTabs()
        {
            Gallery.IGalleryHost host = Module1.GetGalleryHost(this.mGalleryCallback);
            int selected = this.mTabControl.SelectedIndex;
            // The caller's flag is restored at the end, so AddCustomFolder's setting survives this
            // nested use.
            bool suppress = this.mSuppressSelectTab;
            this.mSuppressSelectTab = true;
            // Clearing and refilling the pages changes the selection; with the flag set, those
            // changes load no tree.
            this.mTabControl.TabPages.Clear();
            int count = host.GetTabCount();
            for (int i = 0; i < count; i++)
            {
                this.mTabControl.AddTab(new TabSettings(i, host.GetTabName(i), host.GetTabType(i), host.GetTabFolder(i)));
            }
            // The array grows to the tab count and never shrinks, so remembered folders stay with
            // their tab index.
            if (this.mCurrentFolderIds.Length < count)
            {
                Array.Resize(ref this.mCurrentFolderIds, count);
            }
            // When tabs were removed, a selection past the end moves to the last tab: tab 2 of 3
            // becomes tab 1 when 2 remain.
            if (selected >= count)
            {
                selected = count - 1;
            }
            if (selected >= 0)
            {
                this.mTabControl.SelectedIndex = selected;
            }
            this.mSuppressSelectTab = suppress;
        }

        /// <summary>
        /// Fits the banner's title and description to the banner's width and empties them until a
        /// folder is shown.
        /// </summary>
        private void LayoutNodeBanner()
        {
            // Title and description get the banner's width minus the title's left margin on both
            // sides: a 400-pixel banner with a margin of 8 gives 384.
            int width = this.mFolderMetaPnl.Width - (2 * this.mFolderMetaDataTitle.Left);
            this.mFolderMetaDataTitle.Width = width;
            this.mFolderMetaDataText.Width = width;
            this.mFolderMetaDataTitle.Text = string.Empty;
            this.mFolderMetaDataText.Text = string.Empty;
        }

        /// <summary>
        /// Empties the tree and asks the host for the tab's folder XML, which comes back through
        /// FolderXmlArrived. The tree's Tag records the tab, so only that tab's answer is taken.
        /// </summary>
        private unsafe void PopulateTree(int tabId)
        {
            this.mFolderTree.Nodes.Clear();
            // The Tag is set before the request, so an answer arriving during the call already
            // matches.
            this.mFolderTree.Tag = tabId;
            // The old items are removed at once rather than left from the previous tab.
            this.mItemList.ClearAllItems();
            this.Cursor = Cursors.WaitCursor;
            Module1.GetGalleryHost(this.mGalleryCallback).RequestFolderXml(tabId);
        }

        /// <summary>
        /// Shows the tab's current folder: its node is selected (found by its fullPath key or its
        /// path in the tree, else the first node), and a tab without a tree shows the folder
        /// directly.
        /// </summary>
        private void SetCurrentFolderItem(int tabId)
        {
            string folderId = this.mCurrentFolderIds[tabId];
            if (this.mFolderTree.Nodes.Count == 0)
            {
                // A tab without a tree shows its remembered folder, which FolderXmlArrived takes
                // from the root's fullPath; with none, nothing is shown.
                if (folderId != null)
                {
                    this.DisplayFolder(folderId);
                }
                return;
            }
            TreeNode node = null;
            if (folderId != null)
            {
                // A remembered folder is either a fullPath value, which is the node's key and is
                // searched at every level, or a path of node texts stored by AfterSelect, which
                // TreeNodeFromPath follows.
                TreeNode[] found = this.mFolderTree.Nodes.Find(folderId, true);
                node = (found.Length > 0) ? found[0] : this.TreeNodeFromPath(folderId);
            }
            if (node == null)
            {
                // With nothing remembered or found, the first root node is taken.
                node = this.mFolderTree.Nodes[0];
            }
            if (this.mFolderTree.SelectedNode == node)
            {
                // Selecting the node already selected raises no AfterSelect.
                this.mCurrentFolderIds[tabId] = node.FullPath;
                this.DisplayFolder(node.FullPath);
            }
            else
            {
                // Selecting a different node raises AfterSelect, which stores the node's path and
                // shows the folder.
                this.mFolderTree.SelectedNode = node;
            }
        }

        /// <summary>
        /// Applies a folder element's attributes to its node: the name as its text, the fullPath
        /// as its key, bold text and the host's closed-folder icon. "selected" makes the folder
        /// the tab's current one unless the user chose another, and "showExpanded" queues the node
        /// for expanding once the tree is built.
        /// </summary>
        private void ConfigureTreeNode(XmlNode xNode, TreeNode node, int tabId, ArrayList expandNodes)
        {
            XmlNodeAttributeData data = new XmlNodeAttributeData();
            this.GetNodeAttributeData(data, xNode);
            if (data.mName != null)
            {
                node.Text = data.mName;
            }
            if (data.mFullPath != null)
            {
                node.Name = data.mFullPath;
            }
            if (data.mShowBold)
            {
                // Bold nodes get their own bold copy of the tree's font.
                node.NodeFont = new Font(this.mFolderTree.Font, FontStyle.Bold);
            }
            this.SetFolderNodeIcon(node, WCtrFolderIconType.Closed);
            // The first element marked selected in the XML's order wins, since later ones find an
            // id already stored.
            if (data.mShowInitially && (data.mFullPath != null) && (this.mCurrentFolderIds[tabId] == null))
            {
                this.mCurrentFolderIds[tabId] = data.mFullPath;
            }
            // The expand queue holds each node once.
            if (data.mShowExpanded && !expandNodes.Contains(node))
            {
                expandNodes.Add(node);
            }
        }

        /// <summary>
        /// Gives a node the host's own icon for its folder, kept in the image list under its
        /// IconPath key, or else the generic closed (0) or open (1) folder image.
        /// </summary>
        private void SetFolderNodeIcon(TreeNode node, WCtrFolderIconType icnType)
        {
            string key = null;
            Icon icon = null;
            // A node without a fullPath key gets no lookup at the host and falls back to the
            // generic image.
            if (node.Name.Length > 0)
            {
                icon = this.GetSpecificFolderIcon(node.Name, icnType, WCtrIconSize.WCTR_ICON_SIZE_DEFAULT, ref key);
            }
            if ((icon != null) && (key != null))
            {
                // Nodes whose folders share an icon share one image list entry under the same key.
                if (!this.mFolderImageList.Images.ContainsKey(key))
                {
                    this.mFolderImageList.Images.Add(key, icon);
                }
                node.ImageKey = key;
                node.SelectedImageKey = key;
            }
            else
            {
                node.ImageIndex = (int)icnType;
                node.SelectedImageIndex = (int)icnType;
            }
        }

        private Icon GetUACShieldIcon()
        {
            // The system's shield at the small-icon size.
            return new Icon(SystemIcons.Shield, SystemInformation.SmallIconSize);
        }

        /// <summary>
        /// Shows the folder's name (the node's text, or the tab's name where no node matches) and
        /// the host's description of the folder in the banner.
        /// </summary>
        private unsafe void ShowNodeMetaDataString(string path, string nodeBannerStr)
        {
            int tabId = Convert.ToInt32(this.mFolderTree.Tag);
            // Where no node matched, the tab's own name is the title, provided the tab index is
            // still valid.
            if ((nodeBannerStr == null) && (tabId < this.mTabControl.TabCount))
            {
                nodeBannerStr = this.mTabControl.TabPages[tabId].Text;
            }
            string text = Module1.GetGalleryHost(this.mGalleryCallback).GetFolderDescription(tabId, path);
            this.mFolderMetaDataTitle.Text = nodeBannerStr;
            this.mFolderMetaDataText.Text = text;
            // The description label cuts long text with an ellipsis, so its tooltip shows the
            // whole description.
            this.mToolTip.SetToolTip(this.mFolderMetaDataText, text);
        }

        /// <summary>
        /// Lists the folder's items, sorted by title: the host's icon, or the known file icon
        /// for the extension, the title without extension and the host's description. Each item's
        /// ListBoxItemInfo keeps its file.
        /// </summary>
        private unsafe void SetupItemsList(string path)
        {
            Gallery.IGalleryHost host = Module1.GetGalleryHost(this.mGalleryCallback);
            string[] files = host.GetFolderItems(Convert.ToInt32(this.mFolderTree.Tag), path);
            ArrayList items = new ArrayList();
            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];
                // A known extension uses the override image: "Intro.CHM" looks up ".chm-large";
                // any other file, including one without an extension, gets the host's icon for it.
                Image glyph = (Image)this.mFileIconOverrides[Path.GetExtension(file).ToLower() + "-large"];
                if (glyph == null)
                {
                    Icon icon = host.GetItemIcon(file);
                    glyph = (icon != null) ? icon.ToBitmap() : null;
                }
                // The index stored in ListBoxItemInfo is the file's position in the host's list
                // before sorting.
                ListBoxItemEx item = new ListBoxItemEx(glyph, Path.GetFileNameWithoutExtension(file), host.GetItemDescription(file), new ListBoxItemInfo(i, file, false, false, false));
                item.ToolTipText = file;
                items.Add(item);
            }
            // Items are ordered by title ignoring case before the list is filled in one update.
            items.Sort(new ListBoxItemTitleComparer());
            this.mItemList.BeginUpdate();
            this.mItemList.ClearAllItems();
            this.mItemList.AddRange(items);
            this.mItemList.EndUpdate();
        }

        /// <summary>
        /// Every folder gets the default banner image from the resources, stretched, in place of
        /// the narrow one.
        /// </summary>
        private void SetNodeBannerBackground(string path)
        {
            Image image = this.GetDefaultNodeBannerBkgnd();
            if (image != null)
            {
                this.mFolderMetaPnl.BackgroundImage = image;
                this.mFolderMetaPnl.BackgroundImageLayout = ImageLayout.Stretch;
            }
        }

        // The file of the selected item, or null when none is selected.
        private string GetSelectedListItemPath()
        {
            ListBoxItemEx item = this.mItemList.GetItemAt(this.mItemList.SelectedIndex);
            ListBoxItemInfo info = (item != null) ? (item.Tag as ListBoxItemInfo) : null;
            return (info != null) ? info.mRelPath : null;
        }

        /// <summary>
        /// clone is passed to the host with the file; only the clone menu entry sets it.
        /// </summary>
        private unsafe void OpenCurrentlySelectedListItem(bool clone)
        {
            string file = this.GetSelectedListItemPath();
            if (file != null)
            {
                Module1.GetGalleryHost(this.mGalleryCallback).OpenItem(file, clone);
            }
        }

        private unsafe void OpenPlaybackFileListItem()
        {
            string file = this.GetSelectedListItemPath();
            if (file != null)
            {
                Module1.GetGalleryHost(this.mGalleryCallback).OpenPlaybackSource(file);
            }
        }

        private unsafe void CopyUrlForSelectedListItem()
        {
            string file = this.GetSelectedListItemPath();
            if (file != null)
            {
                string url = Module1.GetGalleryHost(this.mGalleryCallback).GetItemUrl(file);
                // A null or empty URL leaves the clipboard as it was.
                if (!string.IsNullOrEmpty(url))
                {
                    Clipboard.SetText(url);
                }
            }
        }

        private unsafe void mShowContainingFolderInExplorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string file = this.GetSelectedListItemPath();
            if (file != null)
            {
                // The host shows the folder that holds the selected item's file.
                Module1.GetGalleryHost(this.mGalleryCallback).ShowFolder(Path.GetDirectoryName(file));
            }
        }

        /// <summary>
        /// Fits the item menu to the item under the pointer before it opens: nothing is enabled
        /// off the items, and clone and playback only for the program's own documents.
        /// </summary>
        private void mItemList_MouseDown(object sender, MouseEventArgs e)
        {
            ListBoxItemEx item = this.mItemList.GetItemAt(e.Location);
            ListBoxItemInfo info = (item != null) ? (item.Tag as ListBoxItemInfo) : null;
            bool isItem = info != null;
            // A document is an item whose extension equals kLCExpFileExtension, ignoring case.
            bool isDocument = isItem && (string.Compare(Path.GetExtension(info.mRelPath), kLCExpFileExtension, true) == 0);
            // The open entry reads as "open folder" for folder items and as "open file" otherwise,
            // including off the items.
            this.mOpenFileToolStripMenuItem.Text = (isItem && info.mIsFolder) ? kMnuOpenFolder : kMnuOpenFile;
            this.mCopyUrlToolStripMenuItem.Text = kMnuCopyUrl;
            this.mShowContainingFolderInExplorerToolStripMenuItem.Text = kMnuShowContainingFolderInExplorer;
            this.mOpenFileToolStripMenuItem.Enabled = isItem;
            this.mCopyUrlToolStripMenuItem.Enabled = isItem;
            this.mShowContainingFolderInExplorerToolStripMenuItem.Enabled = isItem;
            this.mCloneDocumentSettingsToolStripMenuItem.Enabled = isDocument;
            this.mUseAsSourceForPlaybackFileToolStripMenuItem.Enabled = isDocument;
        }

        private void mTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab changes load the new tab's tree unless the tabs are being rebuilt, or no tab is
            // selected.
            if (!this.mSuppressSelectTab && (this.mTabControl.SelectedIndex >= 0))
            {
                this.LoadFolderTree(this.mTabControl.SelectedIndex);
            }
        }

        /// <summary>
        /// Points the tab menu at the tab under the mouse: each item's Tag takes that tab's index
        /// (-1 off the tabs), which the menu handlers parse. Only a custom tab can be removed.
        /// </summary>
        private void mTabControl_MouseDown(object sender, MouseEventArgs e)
        {
            // GetTabAtPoint gives -1 off the tabs; the index is stored as text because the
            // handlers parse it back.
            int index = this.mTabControl.GetTabAtPoint(e.Location);
            string tag = Convert.ToString(index);
            this.mExploreToolStripMenuItem.Tag = tag;
            this.mRemoveFolderToolStripMenuItem.Tag = tag;
            this.mRenameFolderToolStripMenuItem.Tag = tag;
            this.mExploreRootFolderToolStripMenuItem.Tag = tag;
            TabType tabType = TabType.TabSystem;
            // A tab is custom only when the strip reports its type and that type is
            // TabCustomGallery.
            bool isCustom = (index >= 0) && this.mTabControl.GetTabType(index, ref tabType) && (tabType == TabType.TabCustomGallery);
            this.mExploreToolStripMenuItem.Text = kMnuShowFolderInExplorer;
            this.mRemoveFolderToolStripMenuItem.Text = kMnuRemoveFolder;
            this.mRenameFolderToolStripMenuItem.Text = kMnuRenameTab;
            this.mAddFolderToolStripMenuItem.Text = kMnuAddFolder;
            this.mExploreRootFolderToolStripMenuItem.Text = isCustom ? kMnuShowUserGalleryInExplorer : kMnuShowSysGalleryInExplorer;
            this.mExploreToolStripMenuItem.Enabled = index >= 0;
            this.mRenameFolderToolStripMenuItem.Enabled = index >= 0;
            this.mExploreRootFolderToolStripMenuItem.Enabled = index >= 0;
            this.mRemoveFolderToolStripMenuItem.Enabled = isCustom;
        }

        /// <summary>
        /// Expanding shows the folder's open icon and collapsing its closed one, from the host
        /// where it has one.
        /// </summary>
        private void mFolderTree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            this.SetFolderNodeIcon(e.Node, WCtrFolderIconType.Open);
        }

        private void mFolderTree_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            this.SetFolderNodeIcon(e.Node, WCtrFolderIconType.Closed);
        }

        /// <summary>
        /// Shows the folder of the tab the menu was opened on (the selected tab for a Tag of -1),
        /// or with root the folder that holds that tab's gallery.
        /// </summary>
        private unsafe void HandleManageTabCommand(object sender, bool root)
        {
            int index = -1;
            if (sender is ToolStripMenuItem)
            {
                // A null Tag converts to 0 here, and the designer gives the explore entry a Tag of
                // "-1".
                index = Convert.ToInt32(((ToolStripMenuItem)sender).Tag);
            }
            if (index < 0)
            {
                index = this.mTabControl.SelectedIndex;
            }
            if (index >= 0)
            {
                Gallery.IGalleryHost host = Module1.GetGalleryHost(this.mGalleryCallback);
                host.ShowFolder(root ? host.GetTabRootFolder(index) : host.GetTabFolder(index));
            }
        }

        /// <summary>
        /// Renames the tab the menu was opened on (its Tag, as for remove) through
        /// GalleryRenameTabDlg; the host keeps the new name.
        /// </summary>
        private unsafe void mRenameFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int index = this.mTabControl.SelectedIndex;
            if (sender is ToolStripMenuItem)
            {
                index = int.Parse(((ToolStripMenuItem)sender).Tag.ToString());
            }
            // An index off the tabs, from a menu opened off the tabs, renames nothing.
            if ((index < 0) || (index >= this.mTabControl.TabCount))
            {
                return;
            }
            TabPage page = this.mTabControl.TabPages[index];
            using (GalleryRenameTabDlg dlg = new GalleryRenameTabDlg(Module1.GetWCtrHost(this.mWCtrCallbacks).GetLCID()))
            {
                dlg.PassedValue = page.Text;
                // A cancelled dialog or an unchanged name makes no call to the host.
                if ((dlg.ShowDialog(this) == DialogResult.OK) && (dlg.PassedValue != page.Text))
                {
                    // The tab's text changes only when the host accepts the new name.
                    if (Module1.GetGalleryHost(this.mGalleryCallback).RenameTab(index, dlg.PassedValue))
                    {
                        page.Text = dlg.PassedValue;
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a folder and hands it to the host as a custom tab named after the folder; a
        /// name already on a tab gets a number, as in "Samples (2)". A folder the host refuses is
        /// reported with the matching kAddFolder_* message; an added one becomes the selected tab.
        /// </summary>
        private unsafe void AddCustomFolder()
        {
            string path;
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = kBrowseForFolderDlgDescription;
                dlg.ShowNewFolderButton = false;
                // The dialog opens at the last folder chosen, which is shared by all panes and
                // starts at C:\.
                dlg.SelectedPath = mCachedAddFolderPath;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                path = dlg.SelectedPath;
            }
            mCachedAddFolderPath = path;
            // Trailing separators are removed before taking the last part, so "D:\Media\" gives
            // "Media"; a drive root leaves no name part, and the whole path is used instead.
            string name = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            if (name.Length == 0)
            {
                name = path;
            }
            string tabName = name;
            // A taken name gets numbers from 2 up until one is free: "Samples", then "Samples
            // (2)", then "Samples (3)".
            for (int n = 2; !this.IsFolderNameUnique(tabName); n++)
            {
                tabName = string.Format("{0} ({1})", name, n);
            }
            Gallery.AddFolderResult result = Module1.GetGalleryHost(this.mGalleryCallback).AddCustomFolder(path, tabName);
            if (result != Gallery.AddFolderResult.Added)
            {
                // The host's result, as a number, picks the message, and the chosen path is put
                // into the message's placeholder.
                string[] messages = new string[] { null, kAddFolder_CantAddWatcher, kAddFolder_IsASubfolder, kAddFolder_IsAParentfolder, kAddFolder_FolderIsATab, kAddFolder_DoesNotExist, kAddFolder_SystemFolder, kAddFolder_HiddenFolder, kAddFolder_IsDriveRoot, kAddFolder_IsOnCDROM, kAddFolder_UserProfileFolder, kAddFolder_DesktopFolder };
                MessageBox.Show(this, string.Format(messages[(int)result], path), kBrowseForFolderDlgTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The tabs are reloaded without a tree; selecting the new last tab loads its tree.
            this.mSuppressSelectTab = true;
            this.RefreshAll();
            this.mSuppressSelectTab = false;
            this.mTabControl.SelectedIndex = this.mTabControl.TabCount - 1;
        }

        /// <summary>
        /// Removes a custom tab once the user confirms; the folder itself stays on disk. The
        /// later tabs move down one place, and their current folders with them.
        /// </summary>
        private unsafe void RemoveCustomFolder(int index)
        {
            // Out-of-range indexes and system tabs are ignored; negative indexes are already
            // stopped by the menu handler.
            TabType tabType = TabType.TabSystem;
            if ((index >= this.mTabControl.TabCount) || !this.mTabControl.GetTabType(index, ref tabType) || (tabType != TabType.TabCustomGallery))
            {
                return;
            }
            string name = this.mTabControl.TabPages[index].Text;
            if (MessageBox.Show(this, string.Format(kConfirmRemoveFolderMsg, name), name, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            if (Module1.GetGalleryHost(this.mGalleryCallback).RemoveCustomFolder(index))
            {
                // The remembered folders move down with their tabs: [a, b, c, d] with tab 1
                // removed becomes [a, c, d, null].
                for (int i = index; i < this.mCurrentFolderIds.Length - 1; i++)
                {
                    this.mCurrentFolderIds[i] = this.mCurrentFolderIds[i + 1];
                }
                this.mCurrentFolderIds[this.mCurrentFolderIds.Length - 1] = null;
                // Reloads the tabs and the selected tab's tree from the host.
                this.RefreshAll();
            }
        }

        /// <summary>
        /// Runs every second once the pane has loaded and rebuilds tabs and tree only when the host
        /// reports a change.
        /// </summary>
        private unsafe void OnRefreshTimer_Tick(object sender, EventArgs e)
        {
            if (Module1.GetGalleryHost(this.mGalleryCallback).HasChanged())
            {
                this.RefreshAll();
            }
        }

        /// <summary>
        /// The manage link hands the gallery's management to the host.
        /// </summary>
        private unsafe void mManageLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Module1.GetGalleryHost(this.mGalleryCallback).Manage();
        }

        /// <summary>
        /// Disposing the container also disposes the image lists, menus, timer and tooltip created
        /// with it, which stops the refresh timer.
        /// </summary>
        private void DisposeComponents()
        {
            System.ComponentModel.IContainer components = this.components;
            if (components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// Builds the designer layout: a border panel holding the white layout panel, which holds
        /// the banner, the two divider panels, the tree and the list template, with sizes, places
        /// and texts applied from the pane's resources. The template tab control, list and picture
        /// are replaced by live controls in the Setup methods.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GalleryPane));
            this.mBorderPanel = new System.Windows.Forms.Panel();
            this.mLayoutPnl = new System.Windows.Forms.Panel();
            this.mFolderMetaPnl = new System.Windows.Forms.Panel();
            this.mFolderMetaDataTitle = new System.Windows.Forms.Label();
            this.mFolderMetaDataText = new System.Windows.Forms.Label();
            this.mVertDividerPnl = new System.Windows.Forms.Panel();
            this.mFolderTree = new System.Windows.Forms.TreeView();
            this.mFolderImageList = new System.Windows.Forms.ImageList(this.components);
            this.mHorizDividerPnl = new System.Windows.Forms.Panel();
            this.mItemListTemplate = new System.Windows.Forms.ListView();
            this.mItemColumn = new System.Windows.Forms.ColumnHeader();
            this.mGallTabTemplate = new System.Windows.Forms.TabControl();
            this.mGallTabPage1 = new System.Windows.Forms.TabPage();
            this.mCtxtMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mExploreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRemoveFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRenameFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mExploreRootFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mAddFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRefreshTimer = new System.Windows.Forms.Timer(this.components);
            this.mManageLink = new System.Windows.Forms.LinkLabel();
            this.mUACShield = new System.Windows.Forms.PictureBox();
            this.mItemsCtxtMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mOpenFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mCopyUrlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mUseAsSourceForPlaybackFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mCloneDocumentSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mShowContainingFolderInExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mBtnImageList = new System.Windows.Forms.ImageList(this.components);
            this.mAddTabTmpl = new System.Windows.Forms.PictureBox();
            this.mToolTip = new WCtrDotNetControls.NoParentToolTip(this.components);
            this.mBorderPanel.SuspendLayout();
            this.mLayoutPnl.SuspendLayout();
            this.mFolderMetaPnl.SuspendLayout();
            this.mGallTabTemplate.SuspendLayout();
            this.mCtxtMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mUACShield)).BeginInit();
            this.mItemsCtxtMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mAddTabTmpl)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.mBorderPanel, "mBorderPanel");
            this.mBorderPanel.BackColor = System.Drawing.Color.SteelBlue;
            this.mBorderPanel.Controls.Add(this.mLayoutPnl);
            this.mBorderPanel.Name = "mBorderPanel";

            resources.ApplyResources(this.mLayoutPnl, "mLayoutPnl");
            this.mLayoutPnl.BackColor = System.Drawing.Color.White;
            this.mLayoutPnl.Controls.Add(this.mFolderMetaPnl);
            this.mLayoutPnl.Controls.Add(this.mVertDividerPnl);
            this.mLayoutPnl.Controls.Add(this.mFolderTree);
            this.mLayoutPnl.Controls.Add(this.mHorizDividerPnl);
            this.mLayoutPnl.Controls.Add(this.mItemListTemplate);
            this.mLayoutPnl.Name = "mLayoutPnl";
            resources.ApplyResources(this.mFolderMetaPnl, "mFolderMetaPnl");
            this.mFolderMetaPnl.BackColor = System.Drawing.Color.Transparent;
            this.mFolderMetaPnl.Controls.Add(this.mFolderMetaDataTitle);
            this.mFolderMetaPnl.Controls.Add(this.mFolderMetaDataText);
            this.mFolderMetaPnl.Name = "mFolderMetaPnl";


            this.mFolderMetaDataTitle.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mFolderMetaDataTitle, "mFolderMetaDataTitle");
            this.mFolderMetaDataTitle.ForeColor = System.Drawing.Color.White;
            this.mFolderMetaDataTitle.Name = "mFolderMetaDataTitle";

            this.mFolderMetaDataText.AutoEllipsis = true;
            this.mFolderMetaDataText.BackColor = System.Drawing.Color.Transparent;
            this.mFolderMetaDataText.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.mFolderMetaDataText, "mFolderMetaDataText");
            this.mFolderMetaDataText.Name = "mFolderMetaDataText";

            resources.ApplyResources(this.mVertDividerPnl, "mVertDividerPnl");
            this.mVertDividerPnl.BackColor = System.Drawing.Color.SteelBlue;
            this.mVertDividerPnl.Cursor = System.Windows.Forms.Cursors.Default;
            this.mVertDividerPnl.Name = "mVertDividerPnl";

            resources.ApplyResources(this.mFolderTree, "mFolderTree");
            this.mFolderTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mFolderTree.FullRowSelect = true;
            this.mFolderTree.HideSelection = false;
            this.mFolderTree.ImageList = this.mFolderImageList;
            this.mFolderTree.Name = "mFolderTree";
            this.mFolderTree.ShowLines = false;
            this.mFolderTree.AfterCollapse += new TreeViewEventHandler(this.mFolderTree_AfterCollapse);
            this.mFolderTree.AfterExpand += new TreeViewEventHandler(this.mFolderTree_AfterExpand);
            this.mFolderTree.AfterSelect += new TreeViewEventHandler(this.mFolderTree_AfterSelect);
            this.mFolderTree.Enter += new EventHandler(this.mFolderTree_Enter);
            this.mFolderTree.KeyUp += new KeyEventHandler(this.mFolderTree_KeyUp);
            this.mFolderTree.Leave += new EventHandler(this.mFolderTree_Leave);
            this.mFolderTree.MouseDown += new MouseEventHandler(this.mFolderTree_MouseDown);

            this.mFolderImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.mFolderImageList, "mFolderImageList");
            this.mFolderImageList.TransparentColor = System.Drawing.Color.Transparent;

            resources.ApplyResources(this.mHorizDividerPnl, "mHorizDividerPnl");
            this.mHorizDividerPnl.BackColor = System.Drawing.Color.SteelBlue;
            this.mHorizDividerPnl.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.mHorizDividerPnl.Name = "mHorizDividerPnl";

            resources.ApplyResources(this.mItemListTemplate, "mItemListTemplate");
            this.mItemListTemplate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mItemListTemplate.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mItemColumn});
            this.mItemListTemplate.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.mItemListTemplate.HideSelection = false;
            this.mItemListTemplate.MultiSelect = false;
            this.mItemListTemplate.Name = "mItemListTemplate";
            this.mItemListTemplate.ShowGroups = false;
            this.mItemListTemplate.ShowItemToolTips = true;
            this.mItemListTemplate.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.mItemListTemplate.UseCompatibleStateImageBehavior = false;
            this.mItemListTemplate.View = System.Windows.Forms.View.SmallIcon;
            this.mItemListTemplate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mItemList_KeyUp);
            this.mItemListTemplate.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.mItemList_MouseDoubleClick);

            resources.ApplyResources(this.mItemColumn, "mItemColumn");

            this.mGallTabTemplate.Controls.Add(this.mGallTabPage1);
            this.mGallTabTemplate.HotTrack = true;
            resources.ApplyResources(this.mGallTabTemplate, "mGallTabTemplate");
            this.mGallTabTemplate.Name = "mGallTabTemplate";
            this.mGallTabTemplate.SelectedIndex = 0;

            this.mGallTabPage1.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.mGallTabPage1, "mGallTabPage1");
            this.mGallTabPage1.Name = "mGallTabPage1";
            this.mGallTabPage1.UseVisualStyleBackColor = true;

            this.mCtxtMenuStrip.BackColor = System.Drawing.Color.White;
            this.mCtxtMenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mCtxtMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mExploreToolStripMenuItem,
            this.mRemoveFolderToolStripMenuItem,
            this.mRenameFolderToolStripMenuItem,
            this.mExploreRootFolderToolStripMenuItem,
            this.toolStripSeparator2,
            this.mAddFolderToolStripMenuItem});
            this.mCtxtMenuStrip.Name = "mCtxtMenuStrip";
            this.mCtxtMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mCtxtMenuStrip.ShowImageMargin = false;
            resources.ApplyResources(this.mCtxtMenuStrip, "mCtxtMenuStrip");

            resources.ApplyResources(this.mExploreToolStripMenuItem, "mExploreToolStripMenuItem");
            this.mExploreToolStripMenuItem.Name = "mExploreToolStripMenuItem";
            this.mExploreToolStripMenuItem.Tag = "-1";
            this.mExploreToolStripMenuItem.Click += new System.EventHandler(this.mExploreToolStripMenuItem_Click);

            this.mRemoveFolderToolStripMenuItem.Name = "mRemoveFolderToolStripMenuItem";
            resources.ApplyResources(this.mRemoveFolderToolStripMenuItem, "mRemoveFolderToolStripMenuItem");
            this.mRemoveFolderToolStripMenuItem.Click += new System.EventHandler(this.mRemoveFolderToolStripMenuItem_Click);

            this.mRenameFolderToolStripMenuItem.Name = "mRenameFolderToolStripMenuItem";
            resources.ApplyResources(this.mRenameFolderToolStripMenuItem, "mRenameFolderToolStripMenuItem");
            this.mRenameFolderToolStripMenuItem.Click += new System.EventHandler(this.mRenameFolderToolStripMenuItem_Click);

            this.mExploreRootFolderToolStripMenuItem.Name = "mExploreRootFolderToolStripMenuItem";
            resources.ApplyResources(this.mExploreRootFolderToolStripMenuItem, "mExploreRootFolderToolStripMenuItem");
            this.mExploreRootFolderToolStripMenuItem.Click += new System.EventHandler(this.mExploreRootFolderToolStripMenuItem_Click);

            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");

            this.mAddFolderToolStripMenuItem.Name = "mAddFolderToolStripMenuItem";
            resources.ApplyResources(this.mAddFolderToolStripMenuItem, "mAddFolderToolStripMenuItem");
            this.mAddFolderToolStripMenuItem.Click += new System.EventHandler(this.mAddFolderToolStripMenuItem_Click);

            this.mRefreshTimer.Interval = 1000;
            this.mRefreshTimer.Tick += new System.EventHandler(this.OnRefreshTimer_Tick);
            this.mManageLink.ActiveLinkColor = System.Drawing.Color.FromArgb(46, 86, 119);
            resources.ApplyResources(this.mManageLink, "mManageLink");
            this.mManageLink.BackColor = System.Drawing.Color.Transparent;
            this.mManageLink.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.mManageLink.LinkColor = System.Drawing.Color.SteelBlue;
            this.mManageLink.Name = "mManageLink";
            this.mManageLink.TabStop = true;
            this.mManageLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mManageLink_LinkClicked);

            resources.ApplyResources(this.mUACShield, "mUACShield");
            this.mUACShield.Name = "mUACShield";
            this.mUACShield.TabStop = false;

            this.mItemsCtxtMenu.BackColor = System.Drawing.Color.White;
            this.mItemsCtxtMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mItemsCtxtMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mOpenFileToolStripMenuItem,
            this.mCopyUrlToolStripMenuItem,
            this.mUseAsSourceForPlaybackFileToolStripMenuItem,
            this.mCloneDocumentSettingsToolStripMenuItem,
            this.toolStripSeparator1,
            this.mShowContainingFolderInExplorerToolStripMenuItem});
            this.mItemsCtxtMenu.Name = "mItemsCtxtMenu";
            this.mItemsCtxtMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mItemsCtxtMenu.ShowImageMargin = false;
            resources.ApplyResources(this.mItemsCtxtMenu, "mItemsCtxtMenu");

            this.mOpenFileToolStripMenuItem.Name = "mOpenFileToolStripMenuItem";
            resources.ApplyResources(this.mOpenFileToolStripMenuItem, "mOpenFileToolStripMenuItem");
            this.mOpenFileToolStripMenuItem.Click += new System.EventHandler(this.mOpenFileToolStripMenuItem_Click);

            this.mCopyUrlToolStripMenuItem.Name = "mCopyUrlToolStripMenuItem";
            resources.ApplyResources(this.mCopyUrlToolStripMenuItem, "mCopyUrlToolStripMenuItem");
            this.mCopyUrlToolStripMenuItem.Click += new System.EventHandler(this.mCopyUrlToolStripMenuItem_Click);

            this.mUseAsSourceForPlaybackFileToolStripMenuItem.Name = "mUseAsSourceForPlaybackFileToolStripMenuItem";
            resources.ApplyResources(this.mUseAsSourceForPlaybackFileToolStripMenuItem, "mUseAsSourceForPlaybackFileToolStripMenuItem");
            this.mUseAsSourceForPlaybackFileToolStripMenuItem.Click += new System.EventHandler(this.mUseAsSourceForPlaybackFileToolStripMenuItem_Click);

            this.mCloneDocumentSettingsToolStripMenuItem.Name = "mCloneDocumentSettingsToolStripMenuItem";
            resources.ApplyResources(this.mCloneDocumentSettingsToolStripMenuItem, "mCloneDocumentSettingsToolStripMenuItem");
            this.mCloneDocumentSettingsToolStripMenuItem.Click += new System.EventHandler(this.mCloneDocumentSettingsToolStripMenuItem_Click);

            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");

            this.mShowContainingFolderInExplorerToolStripMenuItem.Name = "mShowContainingFolderInExplorerToolStripMenuItem";
            resources.ApplyResources(this.mShowContainingFolderInExplorerToolStripMenuItem, "mShowContainingFolderInExplorerToolStripMenuItem");
            this.mShowContainingFolderInExplorerToolStripMenuItem.Click += new System.EventHandler(this.mShowContainingFolderInExplorerToolStripMenuItem_Click);

            this.mBtnImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mBtnImageList.ImageStream")));
            this.mBtnImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mBtnImageList.Images.SetKeyName(0, "BtnImg_AddTab.png");

            resources.ApplyResources(this.mAddTabTmpl, "mAddTabTmpl");
            this.mAddTabTmpl.Name = "mAddTabTmpl";
            this.mAddTabTmpl.TabStop = false;
            this.mAddTabTmpl.Click += new System.EventHandler(this.mAddTabTmpl_Click);

            this.mToolTip.AutomaticDelay = 1000;
            this.mToolTip.AutoPopDelay = 5000;
            this.mToolTip.InitialDelay = 1000;
            this.mToolTip.ReshowDelay = 500;

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mAddTabTmpl);
            this.Controls.Add(this.mUACShield);
            this.Controls.Add(this.mManageLink);
            this.Controls.Add(this.mBorderPanel);
            this.Controls.Add(this.mGallTabTemplate);
            this.Name = "GalleryPane";
            this.Load += new EventHandler(this.GalleryPane_Load);
            this.mBorderPanel.ResumeLayout(false);
            this.mLayoutPnl.ResumeLayout(false);
            this.mFolderMetaPnl.ResumeLayout(false);
            this.mGallTabTemplate.ResumeLayout(false);
            this.mCtxtMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mUACShield)).EndInit();
            this.mItemsCtxtMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mAddTabTmpl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Clicks on the template picture do nothing; adding a folder goes through mBtnAddTab and
        /// the "+" tab.
        /// </summary>
        private void mAddTabTmpl_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The finally block makes sure the base control is disposed even when disposing the
        /// container throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// The banner image for the layout with the tree shown, saved from the designer.
        /// </summary>
        private Image mFolderMetaBkgndNarrow;
        /// <summary>
        /// Images that replace the host's item icon, keyed by lower-case extension plus "-large" or
        /// "-small".
        /// </summary>
        private Hashtable mFileIconOverrides;
        private ButtonAddTab mBtnAddTab;
        /// <summary>
        /// While set, tab changes and RefreshAll load no folder tree.
        /// </summary>
        private bool mSuppressSelectTab;
        /// <summary>
        /// Folder icons from the host, keyed by "path_index_size" from GetSpecificFolderIcon;
        /// created on first use.
        /// </summary>
        private Dictionary<string, Icon> mLoadedIcons;

        #region FIELDS
        /// <summary>
        /// Each tab's current folder by tab index: a fullPath value from the XML or a path of node
        /// texts from a selection, and null when none is known yet.
        /// </summary>
        private string[] mCurrentFolderIds;
        private unsafe IWCtrPaneCallbackBase* mBaseCallback;
        /// <summary>
        /// Passed to Module1.GetGalleryHost for each call to the gallery host.
        /// </summary>
        private unsafe Gallery.IGalleryCallbacks* mGalleryCallback;
        /// <summary>
        /// Used to reach the host for its LCID and for the folder icons.
        /// </summary>
        private unsafe WCtrCallback* mWCtrCallbacks;

        /// <summary>
        /// The base name of the resource file the strings come from.
        /// </summary>
        private static string kStringResource = "WelcomeCenterUI.GalleryResources";
        private static string kMnuShowInExplorer;
        private static string kMnuShowUserGalleryInExplorer;
        private static string kMnuShowSysGalleryInExplorer;
        private static string kMnuShowContainingFolderInExplorer;
        private static string kMnuShowFolderInExplorer;
        private static string kMnuOpenFile;
        private static string kMnuOpenFolder;
        private static string kMnuCopyUrl;
        private static string kMnuAddFolder;
        private static string kMnuRemoveFolder;
        private static string kMnuRenameTab;
        private static string kConfirmRemoveFolderMsg;
        private static string kBrowseForFolderDlgTitle;
        private static string kBrowseForFolderDlgDescription;
        private static string kAddFolder_CantAddWatcher;
        private static string kAddFolder_IsASubfolder;
        private static string kAddFolder_IsAParentfolder;
        private static string kAddFolder_FolderIsATab;
        private static string kAddFolder_DoesNotExist;
        private static string kAddFolder_SystemFolder;
        private static string kAddFolder_HiddenFolder;
        private static string kAddFolder_IsDriveRoot;
        private static string kAddFolder_IsOnCDROM;
        private static string kAddFolder_UserProfileFolder;
        private static string kAddFolder_DesktopFolder;
        private static string kAddTabBtn_Tooltip;
        private static string kLCExpFileExtension;
        /// <summary>
        /// The text of the single tab on the add-folder tab control.
        /// </summary>
        private static string kAddFolderTabTitle = "+";

        private static string mCachedImagePath = "-";
        /// <summary>
        /// Static, so the last folder chosen in any pane is where the next folder dialog opens.
        /// </summary>
        private static string mCachedAddFolderPath = @"C:\";

        /// <summary>
        /// The tree attributes of one folder element; null and false stand for an attribute that is
        /// absent.
        /// </summary>
        private class XmlNodeAttributeData
        {
            public XmlNodeAttributeData()
            {
                this.mName = null;
                this.mFullPath = null;
                this.mShowInitially = false;
                this.mShowBold = false;
                this.mShowExpanded = false;
            }
            #region FIELDS
            public string mName;
            public string mFullPath;
            public bool mShowInitially;
            public bool mShowBold;
            public bool mShowExpanded;
            #endregion
        }

        /// <summary>
        /// Sorts list items by title ignoring case, using the current culture; any pair that is not
        /// two ListBoxItemEx compares equal.
        /// </summary>
        private class ListBoxItemTitleComparer : IComparer
        {
            public ListBoxItemTitleComparer()
            {
            }

            public virtual int Compare(object x, object y)
            {
                ListBoxItemEx ex2;
                ListBoxItemEx ex = x as ListBoxItemEx;
                ex2 = y as ListBoxItemEx;
                if ((ex != null) && (ex2 != null))
                {
                    CaseInsensitiveComparer comparer2 = new CaseInsensitiveComparer();
                    string str;
                    string title = ex2.Title;
                    str = ex.Title;
                    return comparer2.Compare(str, title);
                }
                return 0;
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Replaces mItemListTemplate in the layout panel and shows the current folder's items.
        /// </summary>
        private WCtrDotNetControls.ListBoxEx mItemList;
        /// <summary>
        /// Replaces mGallTabTemplate and holds one tab per host tab, indexed as the host numbers
        /// them.
        /// </summary>
        private EvvaLio.WCtrTabControl mTabControl;
        /// <summary>
        /// The "+" tab to the right of the tab strip.
        /// </summary>
        private EvvaLio.WCtrTabControl mTabAddFolderControl;
        private System.Windows.Forms.Panel mBorderPanel;
        private System.Windows.Forms.TabControl mGallTabTemplate;
        private System.Windows.Forms.TabPage mGallTabPage1;
        private System.Windows.Forms.TreeView mFolderTree;
        private System.Windows.Forms.Panel mHorizDividerPnl;
        private System.Windows.Forms.ListView mItemListTemplate;
        private System.Windows.Forms.Panel mLayoutPnl;
        private System.Windows.Forms.Panel mVertDividerPnl;
        private System.Windows.Forms.ImageList mFolderImageList;
        private System.Windows.Forms.ContextMenuStrip mCtxtMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem mExploreToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader mItemColumn;
        private System.Windows.Forms.Timer mRefreshTimer;
        private System.Windows.Forms.LinkLabel mManageLink;
        private WCtrDotNetControls.NoParentToolTip mToolTip;
        private System.Windows.Forms.Panel mFolderMetaPnl;
        private System.Windows.Forms.Label mFolderMetaDataTitle;
        private System.Windows.Forms.Label mFolderMetaDataText;
        private System.Windows.Forms.PictureBox mUACShield;
        private System.Windows.Forms.ToolStripMenuItem mExploreRootFolderToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip mItemsCtxtMenu;
        private System.Windows.Forms.ToolStripMenuItem mOpenFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mCopyUrlToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mCloneDocumentSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mShowContainingFolderInExplorerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mUseAsSourceForPlaybackFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mAddFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mRemoveFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mRenameFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ImageList mBtnImageList;
        private System.Windows.Forms.PictureBox mAddTabTmpl;
        private System.ComponentModel.IContainer components;
        #endregion
    }


}
