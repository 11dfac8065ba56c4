using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelcomeCenterUI
{
    public partial class WCtrMainForm : Form
    {
        #region Constants

        // Strings for quick-access buttons
        protected static string kBtnSupportText;
        protected static string kBtnLrngCtrText;
        protected static string kBtnMainHelpText;
        protected static string kBtnFeatureMngText;
        protected static string kBtnEventCenterText;
        protected static string kBtnForumText;
        protected static string kBtnNewFeaturesText;

        #endregion

        #region Fields

        private EvvaLio.DBFlowPanel mPaneFlowPanel;
        private EvvaLio.DBTablePanel mTblPanel;
        private FeatureMgrBadge mFtrMgrBadge;

        private CheckBox mChkAlwaysShow;
        private Panel mStatusPanel;
        private TableLayoutPanel mTblPanelTemplate;
        private unsafe WCtrCallback* mHost;
        protected int mGetContextMsg;
        protected int mContext;

        protected int mSnapZoneSize;
        protected bool mInSnapMode;
        protected Point mSnapCursorPos;

        // Designer fields        
        private Timer mPaintDelayTimer;
        private Button btnHelp;
        private ImageList mImageList;
        private LinkLabel mFtrMngrLink;
        private Panel mQALinksPanel;
        private EvvaLio.ButtonQuickAccess mBtnSupport;
        private Button btnSupportTmpl;
        private EvvaLio.ButtonQuickAccess mBtnMainHelp;
        private Button btnMainHelpTmpl;
        private EvvaLio.ButtonQuickAccess mBtnFeatureMng;
        private Button btnFeatureMngTmpl;
        private EvvaLio.ButtonQuickAccess mBtnEventCenter;
        private Button btnEventCenterTmpl;
        private EvvaLio.ButtonQuickAccess mBtnForum;
        private Button btnForumTmpl;
        private EvvaLio.ButtonQuickAccess mBtnNewFeatures;
        private Button btnNewFeaturesTmpl;
        private WCtrDotNetControls.NoParentToolTip mBtnToolTips;
        private ImageList mBtnImageList;
        private Label mLblVersion;
        private PictureBox buttonsSeparator;
        private Label mTitleLabel;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Construction

        private void DisposeComponents()
        {
            System.ComponentModel.IContainer container = components;
            if (container != null)
                container.Dispose();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = cp.Style | -2134376448;
                cp.ExStyle = cp.ExStyle | 1;
                return cp;
            }
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager gp_resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomeCenterUI.WCtrMainForm));
            this.mChkAlwaysShow = new System.Windows.Forms.CheckBox();
            this.mStatusPanel = new System.Windows.Forms.Panel();
            this.mLblVersion = new System.Windows.Forms.Label();
            this.mFtrMngrLink = new System.Windows.Forms.LinkLabel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.mImageList = new System.Windows.Forms.ImageList(this.components);
            this.mTblPanelTemplate = new System.Windows.Forms.TableLayoutPanel();
            this.mPaintDelayTimer = new System.Windows.Forms.Timer(this.components);
            this.btnSupportTmpl = new System.Windows.Forms.Button();
            this.mQALinksPanel = new System.Windows.Forms.Panel();
            this.buttonsSeparator = new System.Windows.Forms.PictureBox();
            this.btnFeatureMngTmpl = new System.Windows.Forms.Button();
            this.btnEventCenterTmpl = new System.Windows.Forms.Button();
            this.btnNewFeaturesTmpl = new System.Windows.Forms.Button();
            this.btnMainHelpTmpl = new System.Windows.Forms.Button();
            this.btnForumTmpl = new System.Windows.Forms.Button();
            this.mBtnImageList = new System.Windows.Forms.ImageList(this.components);
            this.mTitleLabel = new System.Windows.Forms.Label();
            this.mBtnToolTips = new WCtrDotNetControls.NoParentToolTip(this.components);
            this.mStatusPanel.SuspendLayout();
            this.mQALinksPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonsSeparator)).BeginInit();
            this.SuspendLayout();
            // 
            // mChkAlwaysShow
            // 
            gp_resources.ApplyResources(this.mChkAlwaysShow, "mChkAlwaysShow");
            this.mChkAlwaysShow.BackColor = System.Drawing.Color.Transparent;
            this.mChkAlwaysShow.Checked = true;
            this.mChkAlwaysShow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mChkAlwaysShow.ForeColor = System.Drawing.Color.Black;
            this.mChkAlwaysShow.Name = "mChkAlwaysShow";
            this.mChkAlwaysShow.UseVisualStyleBackColor = false;
            this.mChkAlwaysShow.CheckedChanged += new System.EventHandler(this.mChkAlwaysShow_CheckedChanged);
            // 
            // mStatusPanel
            // 
            this.mStatusPanel.BackColor = System.Drawing.Color.Transparent;
            this.mStatusPanel.Controls.Add(this.mLblVersion);
            this.mStatusPanel.Controls.Add(this.mFtrMngrLink);
            this.mStatusPanel.Controls.Add(this.btnHelp);
            this.mStatusPanel.Controls.Add(this.mChkAlwaysShow);
            gp_resources.ApplyResources(this.mStatusPanel, "mStatusPanel");
            this.mStatusPanel.Name = "mStatusPanel";
            // 
            // mLblVersion
            // 
            gp_resources.ApplyResources(this.mLblVersion, "mLblVersion");
            this.mLblVersion.Name = "mLblVersion";
            // 
            // mFtrMngrLink
            // 
            this.mFtrMngrLink.ActiveLinkColor = System.Drawing.Color.FromArgb(46, 86, 119);
            gp_resources.ApplyResources(this.mFtrMngrLink, "mFtrMngrLink");
            this.mFtrMngrLink.BackColor = System.Drawing.Color.Transparent;
            this.mFtrMngrLink.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.mFtrMngrLink.LinkColor = System.Drawing.Color.SteelBlue;
            this.mFtrMngrLink.Name = "mFtrMngrLink";
            this.mFtrMngrLink.TabStop = true;
            this.mFtrMngrLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mFtrMngrLink_LinkClicked);
            // 
            // btnHelp
            // 
            gp_resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.ImageList = this.mImageList;
            this.btnHelp.Name = "btnHelp";
            this.mBtnToolTips.SetToolTip(this.btnHelp, gp_resources.GetString("btnHelp.ToolTip"));
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // mImageList
            // 
            this.mImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(gp_resources.GetObject("mImageList.ImageStream")));
            this.mImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mImageList.Images.SetKeyName(0, "Icon_Help.png");
            // 
            // mTblPanelTemplate
            // 
            gp_resources.ApplyResources(this.mTblPanelTemplate, "mTblPanelTemplate");
            this.mTblPanelTemplate.BackColor = System.Drawing.Color.Transparent;
            this.mTblPanelTemplate.Name = "mTblPanelTemplate";
            this.mTblPanelTemplate.TabStop = true;
            // 
            // mPaintDelayTimer
            // 
            this.mPaintDelayTimer.Tick += new System.EventHandler(this.mPaintDelayTimer_Tick);
            // 
            // btnSupportTmpl
            // 
            gp_resources.ApplyResources(this.btnSupportTmpl, "btnSupportTmpl");
            this.btnSupportTmpl.Name = "btnSupportTmpl";
            this.mBtnToolTips.SetToolTip(this.btnSupportTmpl, gp_resources.GetString("btnSupportTmpl.ToolTip"));
            this.btnSupportTmpl.UseVisualStyleBackColor = true;
            // 
            // mQALinksPanel
            // 
            this.mQALinksPanel.BackColor = System.Drawing.Color.Transparent;
            this.mQALinksPanel.Controls.Add(this.buttonsSeparator);
            this.mQALinksPanel.Controls.Add(this.btnFeatureMngTmpl);
            this.mQALinksPanel.Controls.Add(this.btnEventCenterTmpl);
            this.mQALinksPanel.Controls.Add(this.btnNewFeaturesTmpl);
            this.mQALinksPanel.Controls.Add(this.btnMainHelpTmpl);
            this.mQALinksPanel.Controls.Add(this.btnSupportTmpl);
            gp_resources.ApplyResources(this.mQALinksPanel, "mQALinksPanel");
            this.mQALinksPanel.Name = "mQALinksPanel";
            // 
            // buttonsSeparator
            // 
            this.buttonsSeparator.BackColor = System.Drawing.Color.Transparent;
            gp_resources.ApplyResources(this.buttonsSeparator, "buttonsSeparator");
            this.buttonsSeparator.Name = "buttonsSeparator";
            this.buttonsSeparator.TabStop = false;
            // 
            // btnFeatureMngTmpl
            // 
            gp_resources.ApplyResources(this.btnFeatureMngTmpl, "btnFeatureMngTmpl");
            this.btnFeatureMngTmpl.Name = "btnFeatureMngTmpl";
            this.mBtnToolTips.SetToolTip(this.btnFeatureMngTmpl, gp_resources.GetString("btnFeatureMngTmpl.ToolTip"));
            this.btnFeatureMngTmpl.UseVisualStyleBackColor = true;
            // 
            // btnEventCenterTmpl
            // 
            gp_resources.ApplyResources(this.btnEventCenterTmpl, "btnEventCenterTmpl");
            this.btnEventCenterTmpl.Name = "btnEventCenterTmpl";
            this.mBtnToolTips.SetToolTip(this.btnEventCenterTmpl, gp_resources.GetString("btnEventCenterTmpl.ToolTip"));
            this.btnEventCenterTmpl.UseVisualStyleBackColor = true;
            // 
            // btnNewFeaturesTmpl
            // 
            gp_resources.ApplyResources(this.btnNewFeaturesTmpl, "btnNewFeaturesTmpl");
            this.btnNewFeaturesTmpl.Name = "btnNewFeaturesTmpl";
            this.mBtnToolTips.SetToolTip(this.btnNewFeaturesTmpl, gp_resources.GetString("btnNewFeaturesTmpl.ToolTip"));
            this.btnNewFeaturesTmpl.UseVisualStyleBackColor = true;
            // 
            // btnMainHelpTmpl
            // 
            gp_resources.ApplyResources(this.btnMainHelpTmpl, "btnMainHelpTmpl");
            this.btnMainHelpTmpl.Name = "btnMainHelpTmpl";
            this.mBtnToolTips.SetToolTip(this.btnMainHelpTmpl, gp_resources.GetString("btnMainHelpTmpl.ToolTip"));
            this.btnMainHelpTmpl.UseVisualStyleBackColor = true;
            // 
            // btnForumTmpl
            // 
            gp_resources.ApplyResources(this.btnForumTmpl, "btnForumTmpl");
            this.btnForumTmpl.Name = "btnForumTmpl";
            // 
            // mBtnImageList
            // 
            this.mBtnImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            gp_resources.ApplyResources(this.mBtnImageList, "mBtnImageList");
            this.mBtnImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // mTitleLabel
            // 
            gp_resources.ApplyResources(this.mTitleLabel, "mTitleLabel");
            this.mTitleLabel.Name = "mTitleLabel";
            // 
            // mBtnToolTips
            // 
            this.mBtnToolTips.AutoPopDelay = 10000;
            this.mBtnToolTips.InitialDelay = 500;
            this.mBtnToolTips.ReshowDelay = 100;
            // 
            // WCtrMainForm
            // 
            gp_resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.mTitleLabel);
            this.Controls.Add(this.mQALinksPanel);
            this.Controls.Add(this.mStatusPanel);
            this.Controls.Add(this.mTblPanelTemplate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WCtrMainForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.Load += new System.EventHandler(this.Form_Load);
            this.ResizeBegin += new System.EventHandler(this.Form_ResizeBegin);
            this.ResizeEnd += new System.EventHandler(this.Form_ResizeEnd);
            this.VisibleChanged += new System.EventHandler(this.Form_VisibleChanged);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form_KeyUp);
            this.mStatusPanel.ResumeLayout(false);
            this.mStatusPanel.PerformLayout();
            this.mQALinksPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.buttonsSeparator)).EndInit();
            this.ResumeLayout(false);

        }

        void Form_KeyUp(object sender, KeyEventArgs e)
        {
            // if hit escape key - close form
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }
        #endregion

        #region Event Handlers
       

        private void Form_ResizeBegin(object sender, EventArgs e)
        {
        }

        private void Form_ResizeEnd(object sender, EventArgs e)
        {
        }

        private void mPaintDelayTimer_Tick(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            foreach (Control child in this.Controls)
            {
                child.Visible = true;
            }
            mPaintDelayTimer.Enabled = false;
        }

        private void mFtrMngrLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowFeatureManager();
        }

        private void mBtnFeatureMng_Click(object sender, EventArgs e)
        {
            mQALinksPanel.Focus();
            ShowFeatureManager();
        }


        #endregion

        #region Methods

        public void SetInSnapMode(int zoneSize)
        {
            mSnapZoneSize = zoneSize;
            mInSnapMode = true;
            Point cursorPos = System.Windows.Forms.Cursor.Position;
            mSnapCursorPos = cursorPos;
        }

        public void AddMRUPane(MRUPane pane)
        {
            mPaneFlowPanel.SuspendLayout();
            mPaneFlowPanel.Controls.Add(pane);
            mPaneFlowPanel.PerformLayout();
            mPaneFlowPanel.ResumeLayout(true);
        }

        public void AddGalleryPane(GalleryPane pane)
        {
            pane.CreateControl();
            mPaneFlowPanel.SuspendLayout();
            mPaneFlowPanel.Controls.Add(pane);
            mPaneFlowPanel.PerformLayout();
            mPaneFlowPanel.ResumeLayout(true);
        }

        private void SetupBackgroundColours()
        {
            Color backColour = Color.FromArgb(0xF0, 0xF0, 0xF0);
            this.BackColor = backColour;
        }
        

        private void CopyButtonProperies(Button fromButton, 
            EvvaLio.ButtonQuickAccess toButton)
        {
            toButton.ImageList = mBtnImageList;
            toButton.Image = fromButton.Image;
            toButton.Font = Module1.GetDefaultFont();
            toButton.Enabled = fromButton.Enabled;
            toButton.TabIndex = fromButton.TabIndex;
            toButton.TabStop = fromButton.TabStop;

            toButton.Anchor = fromButton.Anchor;
            toButton.Location = fromButton.Location;
            toButton.Margin = fromButton.Margin;
            toButton.Padding = fromButton.Padding;
            toButton.Size = fromButton.Size;
            toButton.UseVisualStyleBackColor = fromButton.UseVisualStyleBackColor;
            
            String btn1Tip = mBtnToolTips.GetToolTip(fromButton);
            mBtnToolTips.SetToolTip(toButton, btn1Tip);
        }
        #endregion

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                try
                {
                    DisposeComponents();
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            else
                base.Dispose(false);
        }
    }
}
