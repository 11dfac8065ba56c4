namespace WelcomeCenterUI
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.CompilerServices;

    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;

    public unsafe partial class MRUPane : System.Windows.Forms.UserControl, WelcomeCenter.IADIWCtrManagedPanelBase
    {
        protected static System.String kFileNotExistsMsg;
		protected static System.String kRemoveRefMsg;
		protected static System.String kFolderNotExistMsg;
		protected static System.String kRecentFilesTabTitle;
		protected static System.String kBtnNewText;
		protected static System.String kBtnCloneText;
		protected static System.String kBtnOpenText;
		protected static System.String kRemoveAllLinksMsg;
		protected static System.String kRemoveBrokenLinksMsg;
		protected static System.String kClearUnavailableMenuText;
		protected static System.String kClearUnavailableAppendText;
		protected static System.String kRemoveAllItemsMenuText;

        private String[] mFileExtensionList;

        private IWCtrPaneCallbackBase* mBaseCallback;
        private MostRecentlyUsed.IMRUCallbacks* mMRUCallback;
        private WCtrCallback* mWCtrCallbacks;

        private EvvaLio.WCtrTabControl mTabControl;
        private EvvaLio.WCtrTabControl mTabAddFolderControl;

        private TabControl mMRUTabTemplate;
        private EvvaLio.ButtonCloneOpenNew mBtnOpen;
        private Button mBtnOpenTmpl;
        private ListView mMRUList;

        private IContainer components;
        private ImageList mBtnImageList;
        private EvvaLio.ButtonCloneOpenNew mBtnNew;
        private Button mBtnNewTmpl;

        private ColumnHeader mColHdrFile;
        private Panel mBorderPanel;
        private Panel mLayoutPnl;
        private TabPage mTabPageMRU;
        private ImageList mFileImageList;
        private ContextMenuStrip mItemCtxtMenu;
        private ToolStripMenuItem mCloneToolStripMenuItem;
        private ToolStripMenuItem mOpenToolStripMenuItem;
        private ToolStripMenuItem mOpenAsPlaybackFileSourceToolStripMenuItem;

        private EvvaLio.ButtonCloneOpenNew mBtnClone;
        private Button mBtnCloneTmpl;

        private WCtrDotNetControls.NoParentToolTip mBtnToolTips;

        private Timer mCloneEnablerTimer;
        private ToolStripMenuItem mRemoveItemToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mOpenFolderToolStripMenuItem;

        private ContextMenuStrip mMRUCtxtMenu;
        private ToolStripMenuItem mCleanupToolStripMenuItem;
        private ToolStripMenuItem mClearAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem mRemoveBrokenToolStripMenuItem;
        private ToolStripMenuItem mRemoveAllToolStripMenuItem;
        private TextBox mEdtSearch;
        private Label mLblSearch;

        private bool IsFilterFound(String itemName, String filter)
        {
            bool bFoundMatch;

            if (!String.IsNullOrEmpty(filter) &&
                (itemName.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0))
            {
                bFoundMatch = false;
            }
            else
            {
                bFoundMatch = true;
            }
            return bFoundMatch;
        }

        public virtual void RefreshAll()
        {
            String kFilter = "";

            TextBox txtSearch = mEdtSearch;
            if (txtSearch != null)
            {
                kFilter = txtSearch.Text;
            }
            this.FilterList(kFilter);
        }

        private void FixupFontsForHighResScaling()
        {
            Font kDefFont;
            int index;

            kDefFont = Module1.GetDefaultFont();
            mLblSearch.Font = kDefFont;

            for (index = 0; index < mMRUCtxtMenu.Items.Count; index++)
            {
                mMRUCtxtMenu.Items[index].Font = kDefFont;
            }

            for (index = 0; index < mItemCtxtMenu.Items.Count; index++)
            {
                mItemCtxtMenu.Items[index].Font = kDefFont;
            }
            mMRUList.Font = Module1.GetDefaultFont();
        }

        private void CopyButtonProperies(Button fromButton, EvvaLio.ButtonCloneOpenNew toButton)
        {
            String txtToolTip;

            toButton.ImageList = mBtnImageList;
            toButton.Image = fromButton.Image;
            toButton.Font = Module1.GetDefaultFont();
            toButton.Enabled = fromButton.Enabled;
            toButton.TabIndex = fromButton.TabIndex;
            toButton.TabStop = fromButton.TabStop;
            toButton.Anchor = fromButton.Anchor;

            toButton.Location = fromButton.Location;
            toButton.Margin = fromButton.Margin;
            toButton.Size = fromButton.Size;
            toButton.UseVisualStyleBackColor = fromButton.UseVisualStyleBackColor;

            // Now handle tooltip
            txtToolTip = mBtnToolTips.GetToolTip(fromButton);
            mBtnToolTips.SetToolTip(toButton, txtToolTip);
        }

        private void mBtnClone_Click(object sender, EventArgs e)
        {
            int index;

            //Removing the focus from the Listview control on the button click
            mLayoutPnl.Focus();

            if ((mMRUList.SelectedItems.Count > 0) && (mMRUList.SelectedItems[0] != null))
            {
                index = int.Parse(mMRUList.SelectedItems[0].Tag.ToString());
                this.OpenFile(index, true);
                mMRUList.SelectedItems.Clear();

            }
        }

        private void mCloneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;

            if (item != null)
            {
                int index = int.Parse(item.Tag.ToString());

                if (index >= 0)
                {
                    this.OpenFile(index, true);
                }
            }
        }

        private void mOpenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;

            if (item != null)
            {
                int index = int.Parse(item.Tag.ToString());

                if (index >= 0)
                {
                    this.OpenFile(index, false);
                }
            }
        }

        private void mOpenAsPlaybackFileSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;

            if (item != null)
            {
                int index = int.Parse(item.Tag.ToString());

                if (index >= 0)
                {
                    this.OpenPlaybackFile(index);
                }
            }

        }

        
        private void mMRUList_Leave(object sender, EventArgs e)
        {
            mMRUList.Invalidate();
        }

        private void mMRUList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ListViewItem item = mMRUList.GetItemAt(e.X, e.Y);

                if (item != null)
                {
                    int index = int.Parse(item.Tag.ToString());

                    if (index >= 0)
                    {
                        mMRUList.SelectedItems.Clear();
                        this.OpenFile(index, false);
                    }
                }
            }
        }

        private void MRUPane_Leave(object sender, EventArgs e)
        {
            mMRUList.SelectedItems.Clear();
        }

        private void MRUPane_Load(object sender, EventArgs e)
        {
            mCloneEnablerTimer.Enabled = true;
            mEdtSearch.Focus();
        }

        private void mEdtSearch_TextChanged(object sender, EventArgs e)
        {
            String kFilter = mEdtSearch.Text;
            this.FilterList(kFilter);
        }

		private void ReleaseResources()
		{
			this.mCloneEnablerTimer.Enabled = false;
			var container = this.components;
			if (container != null)
			{
				container.Dispose();
			}
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseResources();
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MRUPane));
            this.mMRUTabTemplate = new System.Windows.Forms.TabControl();
            this.mMRUCtxtMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mCleanupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mClearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mTabPageMRU = new System.Windows.Forms.TabPage();
            this.mBtnNewTmpl = new System.Windows.Forms.Button();
            this.mBtnImageList = new System.Windows.Forms.ImageList(this.components);
            this.mBtnOpenTmpl = new System.Windows.Forms.Button();
            this.mMRUList = new System.Windows.Forms.ListView();
            this.mColHdrFile = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.mFileImageList = new System.Windows.Forms.ImageList(this.components);
            this.mBorderPanel = new System.Windows.Forms.Panel();
            this.mLayoutPnl = new System.Windows.Forms.Panel();
            this.mEdtSearch = new System.Windows.Forms.TextBox();
            this.mLblSearch = new System.Windows.Forms.Label();
            this.mBtnCloneTmpl = new System.Windows.Forms.Button();
            this.mItemCtxtMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mOpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mOpenAsPlaybackFileSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mCloneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRemoveItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mOpenFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mRemoveBrokenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRemoveAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mCloneEnablerTimer = new System.Windows.Forms.Timer(this.components);
            this.mBtnToolTips = new WCtrDotNetControls.NoParentToolTip(this.components);
            this.mMRUTabTemplate.SuspendLayout();
            this.mMRUCtxtMenu.SuspendLayout();
            this.mBorderPanel.SuspendLayout();
            this.mLayoutPnl.SuspendLayout();
            this.mItemCtxtMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // mMRUTabTemplate
            // 
            this.mMRUTabTemplate.ContextMenuStrip = this.mMRUCtxtMenu;
            this.mMRUTabTemplate.Controls.Add(this.mTabPageMRU);
            resources.ApplyResources(this.mMRUTabTemplate, "mMRUTabTemplate");
            this.mMRUTabTemplate.Name = "mMRUTabTemplate";
            this.mMRUTabTemplate.SelectedIndex = 0;
            this.mMRUTabTemplate.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.mMRUTabTemplate.TabStop = false;
            // 
            // mMRUCtxtMenu
            // 
            this.mMRUCtxtMenu.BackColor = System.Drawing.Color.White;
            this.mMRUCtxtMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mMRUCtxtMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mCleanupToolStripMenuItem,
            this.mClearAllToolStripMenuItem});
            this.mMRUCtxtMenu.Name = "mCtxtMenuStrip";
            this.mMRUCtxtMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mMRUCtxtMenu.ShowImageMargin = false;
            resources.ApplyResources(this.mMRUCtxtMenu, "mMRUCtxtMenu");
            // 
            // mCleanupToolStripMenuItem
            // 
            this.mCleanupToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.mCleanupToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mCleanupToolStripMenuItem.Name = "mCleanupToolStripMenuItem";
            resources.ApplyResources(this.mCleanupToolStripMenuItem, "mCleanupToolStripMenuItem");
            this.mCleanupToolStripMenuItem.Tag = "-1";
            this.mCleanupToolStripMenuItem.Click += new System.EventHandler(this.mCleanupListToolStripMenuItem_Click);
            // 
            // mClearAllToolStripMenuItem
            // 
            this.mClearAllToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.mClearAllToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mClearAllToolStripMenuItem.Name = "mClearAllToolStripMenuItem";
            resources.ApplyResources(this.mClearAllToolStripMenuItem, "mClearAllToolStripMenuItem");
            this.mClearAllToolStripMenuItem.Tag = "-1";
            this.mClearAllToolStripMenuItem.Click += new System.EventHandler(this.mClearAllListToolStripMenuItem_Click);
            // 
            // mTabPageMRU
            // 
            this.mTabPageMRU.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.mTabPageMRU, "mTabPageMRU");
            this.mTabPageMRU.Name = "mTabPageMRU";
            this.mTabPageMRU.UseVisualStyleBackColor = true;
            // 
            // mBtnNewTmpl
            // 
            resources.ApplyResources(this.mBtnNewTmpl, "mBtnNewTmpl");
            this.mBtnNewTmpl.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.mBtnNewTmpl.FlatAppearance.BorderSize = 0;
            this.mBtnNewTmpl.ImageList = this.mBtnImageList;
            this.mBtnNewTmpl.Name = "mBtnNewTmpl";
            this.mBtnToolTips.SetToolTip(this.mBtnNewTmpl, resources.GetString("mBtnNewTmpl.ToolTip"));
            this.mBtnNewTmpl.UseVisualStyleBackColor = true;
            // 
            // mBtnImageList
            // 
            this.mBtnImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mBtnImageList.ImageStream")));
            this.mBtnImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mBtnImageList.Images.SetKeyName(0, "BtnImg_New.png");
            this.mBtnImageList.Images.SetKeyName(1, "BtnImg_Clone.png");
            this.mBtnImageList.Images.SetKeyName(2, "BtnImg_Open.png");
            // 
            // mBtnOpenTmpl
            // 
            resources.ApplyResources(this.mBtnOpenTmpl, "mBtnOpenTmpl");
            this.mBtnOpenTmpl.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.mBtnOpenTmpl.FlatAppearance.BorderSize = 0;
            this.mBtnOpenTmpl.ImageList = this.mBtnImageList;
            this.mBtnOpenTmpl.Name = "mBtnOpenTmpl";
            this.mBtnToolTips.SetToolTip(this.mBtnOpenTmpl, resources.GetString("mBtnOpenTmpl.ToolTip"));
            this.mBtnOpenTmpl.UseVisualStyleBackColor = true;
            this.mBtnOpenTmpl.Click += new System.EventHandler(this.mBtnOpenTmpl_Click);
            // 
            // mMRUList
            // 
            resources.ApplyResources(this.mMRUList, "mMRUList");
            this.mMRUList.BackColor = System.Drawing.SystemColors.Window;
            this.mMRUList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mColHdrFile});
            this.mMRUList.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mMRUList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.mMRUList.HideSelection = false;
            this.mMRUList.LargeImageList = this.mFileImageList;
            this.mMRUList.MultiSelect = false;
            this.mMRUList.Name = "mMRUList";
            this.mMRUList.ShowItemToolTips = true;
            this.mMRUList.SmallImageList = this.mFileImageList;
            this.mMRUList.UseCompatibleStateImageBehavior = false;
            this.mMRUList.View = System.Windows.Forms.View.Details;
            this.mMRUList.Leave += new System.EventHandler(this.mMRUList_Leave);
            this.mMRUList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.mMRUList_MouseDoubleClick);
            this.mMRUList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mMRUList_MouseDown);
            this.mMRUList.MouseEnter += new System.EventHandler(this.mMRUList_MouseEnter);
            // 
            // mColHdrFile
            // 
            resources.ApplyResources(this.mColHdrFile, "mColHdrFile");
            // 
            // mFileImageList
            // 
            this.mFileImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mFileImageList.ImageStream")));
            this.mFileImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mFileImageList.Images.SetKeyName(0, "BtnImg_adicht.png");
            // 
            // mBorderPanel
            // 
            resources.ApplyResources(this.mBorderPanel, "mBorderPanel");
            this.mBorderPanel.BackColor = System.Drawing.Color.SteelBlue;
            this.mBorderPanel.Controls.Add(this.mLayoutPnl);
            this.mBorderPanel.Name = "mBorderPanel";
            this.mBorderPanel.TabStop = true;
            // 
            // mLayoutPnl
            // 
            resources.ApplyResources(this.mLayoutPnl, "mLayoutPnl");
            this.mLayoutPnl.BackColor = System.Drawing.SystemColors.Window;
            this.mLayoutPnl.Controls.Add(this.mEdtSearch);
            this.mLayoutPnl.Controls.Add(this.mLblSearch);
            this.mLayoutPnl.Controls.Add(this.mBtnCloneTmpl);
            this.mLayoutPnl.Controls.Add(this.mBtnNewTmpl);
            this.mLayoutPnl.Controls.Add(this.mMRUList);
            this.mLayoutPnl.Controls.Add(this.mBtnOpenTmpl);
            this.mLayoutPnl.Name = "mLayoutPnl";
            this.mLayoutPnl.TabStop = true;
            // 
            // mEdtSearch
            // 
            resources.ApplyResources(this.mEdtSearch, "mEdtSearch");
            this.mEdtSearch.Name = "mEdtSearch";
            this.mEdtSearch.TextChanged += new System.EventHandler(this.mEdtSearch_TextChanged);
            // 
            // mLblSearch
            // 
            resources.ApplyResources(this.mLblSearch, "mLblSearch");
            this.mLblSearch.Name = "mLblSearch";
            // 
            // mBtnCloneTmpl
            // 
            resources.ApplyResources(this.mBtnCloneTmpl, "mBtnCloneTmpl");
            this.mBtnCloneTmpl.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.mBtnCloneTmpl.FlatAppearance.BorderSize = 0;
            this.mBtnCloneTmpl.ImageList = this.mBtnImageList;
            this.mBtnCloneTmpl.Name = "mBtnCloneTmpl";
            this.mBtnToolTips.SetToolTip(this.mBtnCloneTmpl, resources.GetString("mBtnCloneTmpl.ToolTip"));
            this.mBtnCloneTmpl.UseVisualStyleBackColor = true;
            // 
            // mItemCtxtMenu
            // 
            this.mItemCtxtMenu.BackColor = System.Drawing.Color.White;
            this.mItemCtxtMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mItemCtxtMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mOpenToolStripMenuItem,
            this.mOpenAsPlaybackFileSourceToolStripMenuItem,
            this.mCloneToolStripMenuItem,
            this.mRemoveItemToolStripMenuItem,
            this.toolStripSeparator1,
            this.mOpenFolderToolStripMenuItem,
            this.toolStripSeparator2,
            this.mRemoveBrokenToolStripMenuItem,
            this.mRemoveAllToolStripMenuItem});
            this.mItemCtxtMenu.Name = "mCtxtMenuStrip";
            this.mItemCtxtMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mItemCtxtMenu.ShowImageMargin = false;
            resources.ApplyResources(this.mItemCtxtMenu, "mItemCtxtMenu");
            // 
            // mOpenToolStripMenuItem
            // 
            this.mOpenToolStripMenuItem.Name = "mOpenToolStripMenuItem";
            resources.ApplyResources(this.mOpenToolStripMenuItem, "mOpenToolStripMenuItem");
            this.mOpenToolStripMenuItem.Tag = "-1";
            this.mOpenToolStripMenuItem.Click += new System.EventHandler(this.mOpenToolStripMenuItem_Click);
            // 
            // mOpenAsPlaybackFileSourceToolStripMenuItem
            // 
            this.mOpenAsPlaybackFileSourceToolStripMenuItem.Name = "mOpenAsPlaybackFileSourceToolStripMenuItem";
            resources.ApplyResources(this.mOpenAsPlaybackFileSourceToolStripMenuItem, "mOpenAsPlaybackFileSourceToolStripMenuItem");
            this.mOpenAsPlaybackFileSourceToolStripMenuItem.Tag = "-1";
            this.mOpenAsPlaybackFileSourceToolStripMenuItem.Click += new System.EventHandler(this.mOpenAsPlaybackFileSourceToolStripMenuItem_Click);
            // 
            // mCloneToolStripMenuItem
            // 
            this.mCloneToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.mCloneToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mCloneToolStripMenuItem.Name = "mCloneToolStripMenuItem";
            resources.ApplyResources(this.mCloneToolStripMenuItem, "mCloneToolStripMenuItem");
            this.mCloneToolStripMenuItem.Tag = "-1";
            this.mCloneToolStripMenuItem.Click += new System.EventHandler(this.mCloneToolStripMenuItem_Click);
            // 
            // mRemoveItemToolStripMenuItem
            // 
            this.mRemoveItemToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mRemoveItemToolStripMenuItem.Name = "mRemoveItemToolStripMenuItem";
            resources.ApplyResources(this.mRemoveItemToolStripMenuItem, "mRemoveItemToolStripMenuItem");
            this.mRemoveItemToolStripMenuItem.Tag = "-1";
            this.mRemoveItemToolStripMenuItem.Click += new System.EventHandler(this.mRemoveItemToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // mOpenFolderToolStripMenuItem
            // 
            this.mOpenFolderToolStripMenuItem.Name = "mOpenFolderToolStripMenuItem";
            resources.ApplyResources(this.mOpenFolderToolStripMenuItem, "mOpenFolderToolStripMenuItem");
            this.mOpenFolderToolStripMenuItem.Tag = "-1";
            this.mOpenFolderToolStripMenuItem.Click += new System.EventHandler(this.mOpenFolderToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // mRemoveBrokenToolStripMenuItem
            // 
            this.mRemoveBrokenToolStripMenuItem.Name = "mRemoveBrokenToolStripMenuItem";
            resources.ApplyResources(this.mRemoveBrokenToolStripMenuItem, "mRemoveBrokenToolStripMenuItem");
            this.mRemoveBrokenToolStripMenuItem.Tag = "-1";
            this.mRemoveBrokenToolStripMenuItem.Click += new System.EventHandler(this.mCleanupListToolStripMenuItem_Click);
            // 
            // mRemoveAllToolStripMenuItem
            // 
            this.mRemoveAllToolStripMenuItem.Name = "mRemoveAllToolStripMenuItem";
            resources.ApplyResources(this.mRemoveAllToolStripMenuItem, "mRemoveAllToolStripMenuItem");
            this.mRemoveAllToolStripMenuItem.Tag = "-1";
            this.mRemoveAllToolStripMenuItem.Click += new System.EventHandler(this.mClearAllListToolStripMenuItem_Click);
            // 
            // mCloneEnablerTimer
            // 
            this.mCloneEnablerTimer.Tick += new System.EventHandler(this.mCloneEnablerTimer_Tick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mMRUTabTemplate);
            this.Controls.Add(this.mBorderPanel);
            this.DoubleBuffered = true;
            this.Name = "MRUPane";
            this.Load += new System.EventHandler(this.MRUPane_Load);
            this.Leave += new System.EventHandler(this.MRUPane_Leave);
            this.mMRUTabTemplate.ResumeLayout(false);
            this.mMRUCtxtMenu.ResumeLayout(false);
            this.mBorderPanel.ResumeLayout(false);
            this.mLayoutPnl.ResumeLayout(false);
            this.mLayoutPnl.PerformLayout();
            this.mItemCtxtMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private void mBtnOpenTmpl_Click(object sender, EventArgs e)
        {
        }


        static MRUPane()
        {
        }
    }
}
