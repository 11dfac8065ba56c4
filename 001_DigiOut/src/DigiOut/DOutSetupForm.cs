/*
 * Edits named output configurations in a dialog: a header of eight output-line labels over a panel
 * of DOutConfigRow rows, one per host configuration plus a last unnamed add row. The constructor
 * swaps designer place holders for the real header bar and list panel, then fills the rows. Load
 * refreshes output state, Shown and Resize fix the heading width, and Paint outlines header and
 * list together. On OK, every row is checked and, only if none has an error, the named rows go to
 * the host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using ManagedUtilities;

namespace DigiOut {
	public partial class DOutSetupForm : Form {
		private System.Windows.Forms.ImageList mBitLblImages;
		private System.Windows.Forms.Panel mHeaderPH;
		private System.Windows.Forms.Panel mHeadingCtrls;
		private System.Windows.Forms.Label mBitsLabel1;
		private System.Windows.Forms.Label mBitsLabel2;
		private System.Windows.Forms.Label mBitsLabel3;
		private System.Windows.Forms.Label mBitsLabel4;
		private System.Windows.Forms.Label mBitsLabel5;
		private System.Windows.Forms.Label mBitsLabel6;
		private System.Windows.Forms.Label mBitsLabel7;
		private System.Windows.Forms.Label mBitsLabel8;
		private System.Windows.Forms.Panel mListPH;
		private ConfigListHeader mHeaderBar;
		private ConfigListPanel mCfgList;
		private System.Windows.Forms.ToolTip mToolTip;
		public System.Windows.Forms.ErrorProvider mErrorProvider;
		unsafe private ConfigurationCallback *mHost;
		private System.Windows.Forms.Button Help;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// FormPaint uses this colour; SetPanelBorderColor sets it in the constructor, before the
		/// first paint.
		/// </summary>
		private Color mPanelBorderCol;

		/// <summary>
		/// Builds the dialog in the host's language, puts the header bar and the list panel in
		/// their place holders' places, and adds a row per host configuration plus the add row.
		/// </summary>
		unsafe public DOutSetupForm(ConfigurationCallback *host, int lcid)
		{
			IDOutHost dHost;
			int cou, count, bits;
			String name;
			bool onToolbar;

			using (CultureSetter setter = new CultureSetter(lcid))
			{
				InitializeComponent();
			}
			mHost = host;

			mHeaderBar = new ConfigListHeader(lcid);
			// The header bar takes the place holder's bounds, anchor and colour, and Controls.Add
			// moves mHeadingCtrls, with its eight bit labels and caption, out of mHeaderPH into
			// it.
			mHeaderBar.Bounds = mHeaderPH.Bounds;
			mHeaderBar.Anchor = mHeaderPH.Anchor;
			mHeaderBar.BackColor = mHeaderPH.BackColor;
			mHeaderBar.Controls.Add(mHeadingCtrls);
			mCfgList = new ConfigListPanel();
			mCfgList.Bounds = mListPH.Bounds;
			mCfgList.Anchor = mListPH.Anchor;
			mCfgList.TabIndex = mListPH.TabIndex;
			// The place holders leave the form only after their bounds are copied. SetTransparency
			// runs after the swap, so the new header bar and list panel are among the controls it
			// makes transparent.
			Controls.Remove(mHeaderPH);
			Controls.Remove(mListPH);
			Controls.Add(mHeaderBar);
			Controls.Add(mCfgList);
			SetTransparency();
			SetPanelBorderColor();

			dHost = DOutHost.GetHost(mHost);
			count = dHost.GetConfigurationCount();
			for (cou = 0; cou < count; cou++)
			{
				dHost.GetConfiguration(cou, out name, out bits, out onToolbar);
				AddRow(cou, name, bits, onToolbar);
			}
			// The add row is the row without a name.
			AddRow(count, "", 0, false);
			CheckNameConflicts();
		}

		public void AddRow(int index, String configName, int bits, bool onToolbar)
		{
			DOutConfigRow cfrow = null;

			unsafe
			{
				// Each row gets its index and the panel's current width. For the add row the index
				// is the configuration count, one past the last real row.
				cfrow = new DOutConfigRow(mHost, index, mCfgList.Width, configName, bits, onToolbar);
				this.mCfgList.Controls.Add(cfrow);
			}

			// The add row, the only row built here with an empty name, skips SetNameFocus.
			if (configName.Length > 0)
				cfrow.SetNameFocus();
		}

		/// <summary>
		/// Revalidates every name through the last row, the add row, whose check mark stays blank.
		/// </summary>
		unsafe public void CheckNameConflicts()
		{
			if (mCfgList.Controls.Count > 0)
				((DOutConfigRow)mCfgList.Controls[mCfgList.Controls.Count - 1]).CheckNames();
		}

		/// <summary>
		/// Shows each output line grey (off) or green (on) in the header, and the check mark on
		/// the rows whose bits match the outputs.
		/// </summary>
		unsafe public void RefreshOutputState()
		{
			int cou, outputs;

			outputs = DOutHost.GetHost(mHost).GetOutputs();
			// Label cou shows image cou when output bit cou is off and image cou + 8 when it is
			// on. For outputs 5 (binary 101) the first three labels get indices 8, 1 and 10:
			// green, grey, green. Controls 0 to 7 of mHeadingCtrls are the bit labels, in the
			// order the designer added them.
			for (cou = 0; cou < 8; cou++)
				((Label)mHeadingCtrls.Controls[cou]).ImageIndex = cou + (((outputs >> cou) & 1) != 0 ? 8 : 0);

			foreach (DOutConfigRow row in mCfgList.Controls)
				row.ShowCheck(DOutHost.Matches(row.ConfigBits(), outputs));
		}

		unsafe private void ShowHelp(object sender, System.EventArgs e)
		{
			DOutHost.GetHost(mHost).ShowHelp();
		}

		/// <summary>
		/// OK closes only when no row has an error, and then hands the named configurations to the
		/// host (the add row is the one left without a name). Any other close hands nothing.
		/// </summary>
		unsafe private void OnClosing(object sender, FormClosingEventArgs e)
		{
			System.Collections.Generic.List<String> names = new System.Collections.Generic.List<String>();
			System.Collections.Generic.List<int> bits = new System.Collections.Generic.List<int>();
			System.Collections.Generic.List<bool> onToolbar = new System.Collections.Generic.List<bool>();

			if (DialogResult != DialogResult.OK)
				return;

			// The three lists stay parallel: index i of names, bits and toolbar flags all come
			// from the same row, and the unnamed add row adds to none of them.
			foreach (DOutConfigRow row in mCfgList.Controls)
			{
				if (row.HasError())
				{
					e.Cancel = true;
					MessageBox.Show(this, row.GetError(), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					row.SetNameFocus();
					return;
				}
				if (row.ConfigName().Length > 0)
				{
					names.Add(row.ConfigName());
					bits.Add(row.ConfigBits());
					onToolbar.Add(row.OnToolbar());
				}
			}
			DOutHost.GetHost(mHost).SaveConfigurations(names.ToArray(), bits.ToArray(), onToolbar.ToArray());
		}

		private void DisposeComponents()
		{
			if (components != null)
				components.Dispose();
		}

		/// <summary>
		/// This procedure will adjust the width of the heading controls so they fit
		/// within both the header bar and the list panel, minus a fixed margin.
		/// </summary>
		protected void DoFixHeaderSize()
		{
			// Just to be safe, we could be called while not setup fully.
			if (mHeadingCtrls == null || mCfgList == null || mHeaderBar == null)
				return;

			// The heading width is the narrower of the list panel's and header bar's client
			// widths, less 78. With 400 and 420 it becomes 322.
			int listPanelClientWidth = mCfgList.ClientSize.Width;

			int headerBarWidth = mHeaderBar.ClientSize.Width;

			int headingCtrlsClientWidth = mHeadingCtrls.ClientSize.Width;

			if (listPanelClientWidth < headerBarWidth)
				headerBarWidth = listPanelClientWidth;

			int totalWidthUsed = 78;

			mHeadingCtrls.Width = headerBarWidth - totalWidthUsed;
			
		}

		/// <summary>
		/// This procedure will set the transparency of the input controls.
		/// </summary>
		protected void SetTransparency()
		{
			int cou;
			Control ctrl;
			Label lbl;

			ctrl = null;
			lbl = null;

			if (HasChildren)
			{
				// make all controls transparent.
				foreach (Control directCtl in this.Controls)
				{
					if (directCtl != null)
						directCtl.BackColor = Color.Transparent;
				}

				// The first eight children of mHeadingCtrls are the bit labels; this loop removes
				// the single borders the designer gave them.
				for (cou = 0; cou < 8; cou++)
				{
					lbl = (Label)mHeadingCtrls.Controls[cou];
					if (lbl != null)
						lbl.BorderStyle = BorderStyle.None;
				}

			}
		}

		/// <summary>
		/// Our border color for the panels is the text box border color of the current
		/// visual style, or gray when visual styles are not in use.
		/// </summary>
		protected void SetPanelBorderColor()
		{
			System.Windows.Forms.VisualStyles.VisualStyleRenderer bod = null;
			Color gotCol;

			// The colour comes from the border of the text box edit element, so the outline
			// matches text boxes in the active style.
			if (Application.RenderWithVisualStyles)
			{
				bod = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.TextBox.TextEdit.Normal);
				gotCol = bod.GetColor(System.Windows.Forms.VisualStyles.ColorProperty.BorderColor);
                mPanelBorderCol = gotCol;
			}
			else
			{
				Color col = Color.FromKnownColor(KnownColor.Gray);
				mPanelBorderCol = col;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		public void InitializeComponent()
		{
			// Document Vars
            System.ComponentModel.ComponentResourceManager resources = null;
            System.Windows.Forms.Label mConfigLabel = null;
            System.Windows.Forms.Button OK = null;
            System.Windows.Forms.Button Cancel = null;
			// end gen vars

			this.components = new System.ComponentModel.Container();
            OK = new System.Windows.Forms.Button();
            
            resources = new System.ComponentModel.ComponentResourceManager(typeof(DOutSetupForm));
            Cancel = new System.Windows.Forms.Button();
            mConfigLabel = new System.Windows.Forms.Label();
            this.Help = new System.Windows.Forms.Button();
            this.mBitLblImages = new System.Windows.Forms.ImageList(this.components);
            this.mErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mHeaderPH = new System.Windows.Forms.Panel();
            this.mHeadingCtrls = new System.Windows.Forms.Panel();
            this.mBitsLabel1 = new System.Windows.Forms.Label();
            this.mBitsLabel2 = new System.Windows.Forms.Label();
            this.mBitsLabel3 = new System.Windows.Forms.Label();
            this.mBitsLabel4 = new System.Windows.Forms.Label();
            this.mBitsLabel5 = new System.Windows.Forms.Label();
            this.mBitsLabel6 = new System.Windows.Forms.Label();
            this.mBitsLabel7 = new System.Windows.Forms.Label();
            this.mBitsLabel8 = new System.Windows.Forms.Label();
            this.mListPH = new System.Windows.Forms.Panel();
            this.mToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).BeginInit();
            this.mHeaderPH.SuspendLayout();
            this.mHeadingCtrls.SuspendLayout();
            this.SuspendLayout();
            // 
            // OK
            // 
            OK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(OK, "OK");
            OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            OK.Name = "OK";
            OK.UseVisualStyleBackColor = true;
            // 
            // Cancel
            // 
            Cancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(Cancel, "Cancel");
            Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel.Name = "Cancel";
            Cancel.UseVisualStyleBackColor = true;
            // 
            // mConfigLabel
            // 
            resources.ApplyResources(mConfigLabel, "mConfigLabel");
            mConfigLabel.BackColor = System.Drawing.Color.Transparent;
            mConfigLabel.Name = "mConfigLabel";
            // 
            // Help
            // 
            this.Help.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.Help, "Help");
            this.Help.CausesValidation = false;
            this.Help.Name = "Help";
            this.mToolTip.SetToolTip(this.Help, resources.GetString("Help.ToolTip"));
            this.Help.UseVisualStyleBackColor = true;
            this.Help.Click += new System.EventHandler(this.ShowHelp);
            // 
            // mBitLblImages
            // 
            this.mBitLblImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mBitLblImages.ImageStream")));
            this.mBitLblImages.TransparentColor = System.Drawing.Color.Transparent;
            this.mBitLblImages.Images.SetKeyName(0, "bullet_greyR1.png");
            this.mBitLblImages.Images.SetKeyName(1, "bullet_greyR2.png");
            this.mBitLblImages.Images.SetKeyName(2, "bullet_greyR3.png");
            this.mBitLblImages.Images.SetKeyName(3, "bullet_greyR4.png");
            this.mBitLblImages.Images.SetKeyName(4, "bullet_greyR5.png");
            this.mBitLblImages.Images.SetKeyName(5, "bullet_greyR6.png");
            this.mBitLblImages.Images.SetKeyName(6, "bullet_greyR7.png");
            this.mBitLblImages.Images.SetKeyName(7, "bullet_greyR8.png");
            this.mBitLblImages.Images.SetKeyName(8, "bullet_greenR1.png");
            this.mBitLblImages.Images.SetKeyName(9, "bullet_greenR2.png");
            this.mBitLblImages.Images.SetKeyName(10, "bullet_greenR3.png");
            this.mBitLblImages.Images.SetKeyName(11, "bullet_greenR4.png");
            this.mBitLblImages.Images.SetKeyName(12, "bullet_greenR5.png");
            this.mBitLblImages.Images.SetKeyName(13, "bullet_greenR6.png");
            this.mBitLblImages.Images.SetKeyName(14, "bullet_greenR7.png");
            this.mBitLblImages.Images.SetKeyName(15, "bullet_greenR8.png");
            this.mBitLblImages.Images.SetKeyName(16, "bullet_greyR.png");
            this.mBitLblImages.Images.SetKeyName(17, "bullet_greenR.png");
            // 
            // mErrorProvider
            // 
            this.mErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.mErrorProvider.ContainerControl = this;
            resources.ApplyResources(this.mErrorProvider, "mErrorProvider");
            // 
            // mHeaderPH
            // 
            resources.ApplyResources(this.mHeaderPH, "mHeaderPH");
            this.mHeaderPH.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.mHeaderPH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mHeaderPH.Controls.Add(this.mHeadingCtrls);
            this.mHeaderPH.Name = "mHeaderPH";
            // 
            // mHeadingCtrls
            // 
            this.mHeadingCtrls.BackColor = System.Drawing.Color.Transparent;
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel1);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel2);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel3);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel4);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel5);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel6);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel7);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel8);
            this.mHeadingCtrls.Controls.Add(mConfigLabel);
            resources.ApplyResources(this.mHeadingCtrls, "mHeadingCtrls");
            this.mHeadingCtrls.Name = "mHeadingCtrls";
            // 
            // mBitsLabel1
            // 
            resources.ApplyResources(this.mBitsLabel1, "mBitsLabel1");
            this.mBitsLabel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel1.ImageList = this.mBitLblImages;
            this.mBitsLabel1.Name = "mBitsLabel1";
            // 
            // mBitsLabel2
            // 
            resources.ApplyResources(this.mBitsLabel2, "mBitsLabel2");
            this.mBitsLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel2.ImageList = this.mBitLblImages;
            this.mBitsLabel2.Name = "mBitsLabel2";
            // 
            // mBitsLabel3
            // 
            resources.ApplyResources(this.mBitsLabel3, "mBitsLabel3");
            this.mBitsLabel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel3.ImageList = this.mBitLblImages;
            this.mBitsLabel3.Name = "mBitsLabel3";
            // 
            // mBitsLabel4
            // 
            resources.ApplyResources(this.mBitsLabel4, "mBitsLabel4");
            this.mBitsLabel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel4.ImageList = this.mBitLblImages;
            this.mBitsLabel4.Name = "mBitsLabel4";
            // 
            // mBitsLabel5
            // 
            resources.ApplyResources(this.mBitsLabel5, "mBitsLabel5");
            this.mBitsLabel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel5.ImageList = this.mBitLblImages;
            this.mBitsLabel5.Name = "mBitsLabel5";
            // 
            // mBitsLabel6
            // 
            resources.ApplyResources(this.mBitsLabel6, "mBitsLabel6");
            this.mBitsLabel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel6.ImageList = this.mBitLblImages;
            this.mBitsLabel6.Name = "mBitsLabel6";
            // 
            // mBitsLabel7
            // 
            resources.ApplyResources(this.mBitsLabel7, "mBitsLabel7");
            this.mBitsLabel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel7.ImageList = this.mBitLblImages;
            this.mBitsLabel7.Name = "mBitsLabel7";
            // 
            // mBitsLabel8
            // 
            resources.ApplyResources(this.mBitsLabel8, "mBitsLabel8");
            this.mBitsLabel8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel8.ImageList = this.mBitLblImages;
            this.mBitsLabel8.Name = "mBitsLabel8";
            // 
            // mListPH
            // 
            resources.ApplyResources(this.mListPH, "mListPH");
            this.mListPH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mListPH.Name = "mListPH";
            this.mListPH.TabStop = true;
            // 
            // DOutSetupForm
            // 
            this.AcceptButton = OK;
            resources.ApplyResources(this, "$this");
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CancelButton = Cancel;
            this.CausesValidation = false;
            this.Controls.Add(this.mHeaderPH);
            this.Controls.Add(this.mListPH);
            this.Controls.Add(this.Help);
            this.Controls.Add(OK);
            this.Controls.Add(Cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DOutSetupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormPaint);
            this.Shown += new System.EventHandler(this.DoShown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.Resize += new System.EventHandler(this.FixHeaderSize);
            this.Load += new System.EventHandler(this.FormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).EndInit();
            this.mHeaderPH.ResumeLayout(false);
            this.mHeadingCtrls.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		private void FixHeaderSize(object sender, System.EventArgs e)
		{
			DoFixHeaderSize();
		}

		/// <summary>
		/// Fixes the heading width once when the form first appears, in addition to each Resize.
		/// </summary>
		private void DoShown(object sender, System.EventArgs e)
		{
			DoFixHeaderSize();
		}

		private void FormPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Pen outlinePen = null;
			Graphics grp = null;
			Rectangle useRect, addRect;
			int recHeight, recWidth, recTop, recLeft;
			Rectangle listBounds, headBounds;

			listBounds = mCfgList.Bounds;
			headBounds = mHeaderBar.Bounds;

			// The rectangle starts one pixel above and left of the header bar and spans the header
			// and list heights together. A 300 by 24 header at (10, 20) over a 200-high list gives
			// (9, 19, 301, 224). DrawRectangle's inclusive right edge then reaches x 310, one past
			// the header's last column.
			recHeight = headBounds.Height + listBounds.Height;
			recWidth = headBounds.Width + 1;
			recTop = headBounds.Top - 1;
			recLeft = headBounds.Left - 1;

			addRect = new Rectangle(recLeft, recTop, recWidth, recHeight);
			useRect = addRect;

			outlinePen = new Pen(mPanelBorderCol);
			outlinePen.Width = 1;

			// The graphics object and pen are created for each paint, so both are disposed right
			// after drawing.
			grp = this.CreateGraphics();

			// draw border around the header bar and the list panel.
			grp.DrawRectangle(outlinePen, useRect);
			grp.Dispose();
			outlinePen.Dispose();
		}

		/// <summary>
		/// This procedure will update the list and group controls with the current input
		/// and output state of the device.
		/// </summary>
		private void FormLoad(object sender, System.EventArgs e)
		{
			RefreshOutputState();
		}

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose( bool disposing )
		{
			// base.Dispose runs on both branches, and the finally keeps it running even if
			// disposing the components throws.
			if( disposing ) try
			{
				DisposeComponents();
			}
			finally
			{
				base.Dispose( disposing );
			}
			else
			{
				base.Dispose( disposing );
			}
		}
	}
}
