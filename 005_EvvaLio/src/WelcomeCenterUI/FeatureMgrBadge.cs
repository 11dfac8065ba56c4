/*
 * A bordered badge with a plug-in icon, a caption and a link that opens the feature manager
 * through a host callback pointer. The designer code creates the children hidden, and the
 * constructor hides the badge. When the badge's visibility changes, the children are shown. Each
 * paint draws a steel-blue frame.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace WelcomeCenterUI
{
    public partial class FeatureMgrBadge : UserControl
    {
        private System.Windows.Forms.Label mLblFeatureMgrText;
        private System.Windows.Forms.LinkLabel mLnkFeatureMgrLink;
        private System.Windows.Forms.PictureBox mPlugInIcon;
        /// <summary>
        /// The pointer is stored unchanged and dereferenced through Module1.GetWCtrHost on every
        /// link click, so the callback must outlive the badge.
        /// </summary>
        private unsafe WCtrCallback* mHost;
        private System.ComponentModel.Container components;

        #region Constructor
        unsafe public FeatureMgrBadge(WCtrCallback* host)
        {
            mHost = host;

            try
            {
                // For the PlugIn that this control hosts, set the initial state.
                InitializeComponent();

                this.BorderStyle = BorderStyle.None;

                // Starting hidden means the first show raises VisibleChanged, which reveals the
                // children.
                Visible = false;

                Module1.ScaleControlToDpi(mLnkFeatureMgrLink);
                Module1.ScaleControlToDpi(mLblFeatureMgrText);
            }
            catch (Exception)
            {
                this.Dispose();
                throw;
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FeatureMgrBadge));
            this.mLblFeatureMgrText = new System.Windows.Forms.Label();
            this.mLnkFeatureMgrLink = new System.Windows.Forms.LinkLabel();
            this.mPlugInIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.mPlugInIcon)).BeginInit();
            this.SuspendLayout();
            //
            // mLblFeatureMgrText
            //
            this.mLblFeatureMgrText.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.mLblFeatureMgrText.AutoEllipsis = true;
            this.mLblFeatureMgrText.BackColor = System.Drawing.Color.Transparent;
            this.mLblFeatureMgrText.ForeColor = System.Drawing.Color.Black;
            this.mLblFeatureMgrText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.mLblFeatureMgrText.Location = new System.Drawing.Point(56, 9);
            this.mLblFeatureMgrText.Name = "mLblFeatureMgrText";
            this.mLblFeatureMgrText.Size = new System.Drawing.Size(249, 31);
            this.mLblFeatureMgrText.TabIndex = 9;
            this.mLblFeatureMgrText.Text = "Extend LabChart by turning on Extensions and Modules using";
            this.mLblFeatureMgrText.Visible = false;
            //
            // mLnkFeatureMgrLink
            //
            this.mLnkFeatureMgrLink.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(86)))), ((int)(((byte)(119)))));
            this.mLnkFeatureMgrLink.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.mLnkFeatureMgrLink.AutoSize = true;
            this.mLnkFeatureMgrLink.BackColor = System.Drawing.Color.Transparent;
            this.mLnkFeatureMgrLink.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.mLnkFeatureMgrLink.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.mLnkFeatureMgrLink.LinkColor = System.Drawing.Color.SteelBlue;
            this.mLnkFeatureMgrLink.Location = new System.Drawing.Point(132, 22);
            this.mLnkFeatureMgrLink.Name = "mLnkFeatureMgrLink";
            this.mLnkFeatureMgrLink.Size = new System.Drawing.Size(97, 13);
            this.mLnkFeatureMgrLink.TabIndex = 10;
            this.mLnkFeatureMgrLink.TabStop = true;
            this.mLnkFeatureMgrLink.Text = "Feature Manager...";
            this.mLnkFeatureMgrLink.Visible = false;
            this.mLnkFeatureMgrLink.Click += new System.EventHandler(this.FeatureMgrLinkLabel_Click);
            //
            // mPlugInIcon
            //
            this.mPlugInIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.mPlugInIcon.Image = ((System.Drawing.Image)(resources.GetObject("mPlugInIcon.Image")));
            this.mPlugInIcon.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.mPlugInIcon.Location = new System.Drawing.Point(5, 5);
            this.mPlugInIcon.Name = "mPlugInIcon";
            this.mPlugInIcon.Size = new System.Drawing.Size(32, 32);
            this.mPlugInIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPlugInIcon.TabIndex = 11;
            this.mPlugInIcon.TabStop = false;
            this.mPlugInIcon.Visible = false;
            //
            // FeatureMgrBadge
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.Controls.Add(this.mPlugInIcon);
            this.Controls.Add(this.mLnkFeatureMgrLink);
            this.Controls.Add(this.mLblFeatureMgrText);
            this.DoubleBuffered = true;
            this.Name = "FeatureMgrBadge";
            this.Size = new System.Drawing.Size(305, 47);
            this.VisibleChanged += new System.EventHandler(this.FeatureMgrBadge_VisibleChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FeatureMgrBadge_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.mPlugInIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void FeatureMgrBadge_VisibleChanged(Object sender, EventArgs e)
        {
            Cursor = Cursors.Default;

            // The children keep Visible set to true even when the badge hides, so they reappear
            // with it.
            foreach (Control child in Controls)
                child.Visible = true;
        }
        #endregion

        unsafe private void FeatureMgrLinkLabel_Click(object sender, EventArgs e)
        {
            // The host is resolved from the pointer on each click rather than cached.
            Module1.GetWCtrHost(mHost).ShowFeatureManager();
        }

        // Everybody needs border
        private void FeatureMgrBadge_Paint(object sender, PaintEventArgs e)
        {
            Rectangle borderBounds = ClientRectangle;
            // This draws 2-pixel solid lines inside the client rectangle, and the icon at (5, 5)
            // sits clear of them.
            ControlPaint.DrawBorder(e.Graphics, borderBounds, Color.SteelBlue, 2, ButtonBorderStyle.Solid, // left
                                                Color.SteelBlue, 2, ButtonBorderStyle.Solid, // top
                                                Color.SteelBlue, 2, ButtonBorderStyle.Solid, // right
                                                Color.SteelBlue, 2, ButtonBorderStyle.Solid);// bottom
        }
    }
}
