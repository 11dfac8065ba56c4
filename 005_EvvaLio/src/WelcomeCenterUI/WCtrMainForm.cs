/*
 * Builds the welcome centre's main window around a host pointer. Strings are loaded in the host's
 * language, designer template controls are swapped for the welcome centre's own quick-access
 * buttons and table panel, and each button and the check box forward to the host through
 * Module1.GetWCtrHost(mHost). The form outlives its shows: a user's close only hides it, and each
 * time it becomes visible the panes in the flow panel reload. The constructor's order matters:
 * mHost is set before any host call, and the strings are loaded before the buttons take their
 * text.
 */
using System;
using System.Windows.Forms;

namespace WelcomeCenterUI
{
    public partial class WCtrMainForm
    {
        private static string kStringResource = "WelcomeCenterUI.WCtrResources";

        /// <summary>
        /// The host pointer is only stored here, never freed by this form. The quick-access buttons
        /// replace their designer templates, and the table panel replaces its template with the
        /// panes' flow panel above the Feature Manager badge.
        /// </summary>
        public unsafe WCtrMainForm(WCtrCallback* host)
        {
            // Set first, since InitializeStrings already reaches the host through it to learn the
            // LCID.
            mHost = host;
            InitializeStrings();
            InitializeComponent();
            SetupBackgroundColours();

            // The templates exist only after InitializeComponent, and each button's text comes
            // from the strings loaded above.
            mBtnSupport = new EvvaLio.ButtonQuickAccess();
            SetupQuickAccessButton(btnSupportTmpl, mBtnSupport, "mBtnSupport", kBtnSupportText, new EventHandler(mBtnSupport_Click));
            mBtnMainHelp = new EvvaLio.ButtonQuickAccess();
            SetupQuickAccessButton(btnMainHelpTmpl, mBtnMainHelp, "mBtnMainHelp", kBtnMainHelpText, new EventHandler(mBtnMainHelp_Click));
            mBtnEventCenter = new EvvaLio.ButtonQuickAccess();
            SetupQuickAccessButton(btnEventCenterTmpl, mBtnEventCenter, "mBtnEventCenter", kBtnEventCenterText, new EventHandler(mBtnEventCenter_Click));
            mBtnForum = new EvvaLio.ButtonQuickAccess();
            SetupQuickAccessButton(btnForumTmpl, mBtnForum, "mBtnForum", kBtnForumText, new EventHandler(mBtnForum_Click));
            mBtnNewFeatures = new EvvaLio.ButtonQuickAccess();
            SetupQuickAccessButton(btnNewFeaturesTmpl, mBtnNewFeatures, "mBtnNewFeatures", kBtnNewFeaturesText, new EventHandler(mBtnNewFeatures_Click));
            mBtnFeatureMng = new EvvaLio.ButtonQuickAccess();
            SetupQuickAccessButton(btnFeatureMngTmpl, mBtnFeatureMng, "mBtnFeatureMng", kBtnFeatureMngText, new EventHandler(mBtnFeatureMng_Click));

            // Needs mHost too, because the Feature Manager badge is built with it.
            SetupTablePanel();
            // The check box starts at the value the host keeps, so the window shows the stored
            // choice.
            mChkAlwaysShow.Checked = Module1.GetWCtrHost(mHost).GetShowAtStartup();
        }

        private unsafe void InitializeStrings()
        {
            ManagedUtilities.ResourceStringLoader loader = new ManagedUtilities.ResourceStringLoader(Module1.GetWCtrHost(mHost).GetLCID(), kStringResource);
            kBtnSupportText = loader.LoadString("IDS_BtnSupportText");
            kBtnMainHelpText = loader.LoadString("IDS_BtnMainHelpText");
            kBtnFeatureMngText = loader.LoadString("IDS_BtnFeatureMngText");
            kBtnEventCenterText = loader.LoadString("IDS_BtnEventCenterText");
            kBtnForumText = loader.LoadString("IDS_BtnForumText");
            kBtnNewFeaturesText = loader.LoadString("IDS_BtnNewFeaturesText");
        }

        /// <summary>
        /// The new button takes the template's properties, then the template leaves mQALinksPanel
        /// and the button is appended to the panel's controls, so it comes last in the collection
        /// rather than at the template's index.
        /// </summary>
        private void SetupQuickAccessButton(Button template, EvvaLio.ButtonQuickAccess button, string name, string text, EventHandler click)
        {
            CopyButtonProperies(template, button);
            button.Name = name;
            button.Text = text;
            button.Click += click;
            mQALinksPanel.Controls.Remove(template);
            mQALinksPanel.Controls.Add(button);
        }

        private unsafe void SetupTablePanel()
        {
            mPaneFlowPanel = new EvvaLio.DBFlowPanel();
            mPaneFlowPanel.Name = "mPaneFlowPanel";
            mPaneFlowPanel.Dock = DockStyle.Fill;
            // Without wrapping, the panes stay on one line instead of moving onto new rows when
            // they run out of width.
            mPaneFlowPanel.WrapContents = false;

            // Built here but only placed in the table in Form_Load.
            mFtrMgrBadge = new FeatureMgrBadge(mHost);
            mFtrMgrBadge.Name = "mFtrMgrBadge";
            mFtrMgrBadge.Anchor = AnchorStyles.Right;

            mTblPanel = new EvvaLio.DBTablePanel();
            mTblPanel.Name = "mTblPanel";
            // Location, size, anchor and tab index are copied so the replacement sits where the
            // designer put the template.
            mTblPanel.Location = mTblPanelTemplate.Location;
            mTblPanel.Size = mTblPanelTemplate.Size;
            mTblPanel.Anchor = mTblPanelTemplate.Anchor;
            mTblPanel.TabIndex = mTblPanelTemplate.TabIndex;
            mTblPanel.ColumnCount = 1;
            // One column over two rows: the first row takes all the height the second leaves, and
            // the second sizes to the badge. For example, a 500-pixel-high table with a 40-pixel
            // badge gives the panes 460.
            mTblPanel.RowCount = 2;
            mTblPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mTblPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            mTblPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            mTblPanel.Controls.Add(mPaneFlowPanel, 0, 0);

            this.Controls.Remove(mTblPanelTemplate);
            this.Controls.Add(mTblPanel);
        }

        private unsafe void mChkAlwaysShow_CheckedChanged(object sender, EventArgs e)
        {
            Module1.GetWCtrHost(mHost).SetShowAtStartup(mChkAlwaysShow.Checked);
        }

        private unsafe void btnHelp_Click(object sender, EventArgs e)
        {
            Module1.GetWCtrHost(mHost).ShowWelcomeCenterHelp();
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // The badge joins the loaded window below the panes. It starts hidden; its first show
            // makes its children visible.
            mTblPanel.Controls.Add(mFtrMgrBadge, 0, 1);
            // Setting Visible here is the badge's first show, which makes its children visible.
            mFtrMgrBadge.Visible = true;
        }

        /// <summary>
        /// The host keeps the form in its slot and asks IsMainFormVisible and GetFormHwnd, so a
        /// user's close (Esc, the close box) only hides it.
        /// </summary>
        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            // Only a user's close becomes a hide; closes for other reasons, such as
            // Application.Exit or Windows shutting down, go through.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        // Each time the window shows, the panes reload from the host.
        private void Form_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                foreach (Control pane in mPaneFlowPanel.Controls)
                {
                    // Controls in the flow panel that are not IADIWCtrManagedPanelBase panes are
                    // skipped.
                    WelcomeCenter.IADIWCtrManagedPanelBase panel = pane as WelcomeCenter.IADIWCtrManagedPanelBase;
                    if (panel != null)
                    {
                        panel.RefreshAll();
                    }
                }
            }
        }

        private unsafe void mBtnSupport_Click(object sender, EventArgs e)
        {
            // Focus moves from the clicked button to the links panel before the host is called;
            // the other quick-access handlers do the same.
            mQALinksPanel.Focus();
            Module1.GetWCtrHost(mHost).ShowSupport();
        }

        private unsafe void mBtnMainHelp_Click(object sender, EventArgs e)
        {
            mQALinksPanel.Focus();
            Module1.GetWCtrHost(mHost).ShowMainHelp();
        }

        private unsafe void mBtnEventCenter_Click(object sender, EventArgs e)
        {
            mQALinksPanel.Focus();
            Module1.GetWCtrHost(mHost).ShowEventCenter();
        }

        private unsafe void mBtnForum_Click(object sender, EventArgs e)
        {
            mQALinksPanel.Focus();
            Module1.GetWCtrHost(mHost).ShowForum();
        }

        private unsafe void mBtnNewFeatures_Click(object sender, EventArgs e)
        {
            mQALinksPanel.Focus();
            Module1.GetWCtrHost(mHost).ShowNewFeatures();
        }

        private unsafe void ShowFeatureManager()
        {
            Module1.GetWCtrHost(mHost).ShowFeatureManager();
        }
    }
}
