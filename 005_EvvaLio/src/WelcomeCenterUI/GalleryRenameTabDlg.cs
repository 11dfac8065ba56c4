/*
 * Rename dialog for a gallery tab: the caller sets PassedValue, shows the form and reads the
 * edited name back after OK. Localized title and error text are loaded by locale ID during
 * construction, and the title is applied on load. Typing clears the error and restarts a 500 ms
 * timer whose tick validates. OK validates, sets a flag and closes, and OnFormClosing cancels the
 * close if that flagged validation fails. The only name rejected is a single ".".
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelcomeCenterUI
{
	public class GalleryRenameTabDlg : Form
	{
		private Label lblName;

		private Button btnOK;

		private Button btnCancel;

		private TextBox edtName;

		private TextBox lblDetailsText;

		private ErrorProvider mErrProvTabName;

		private Timer tmrValidation;

		private int mLcid;

		private bool mOkClicked;

		/// <summary>
		/// These are static, so every instance shows the strings loaded by the most recently
		/// constructed dialog.
		/// </summary>
		private static string kDialogTitle;

		private static string kInvalidTabName;

		private static string kStringResource = "WelcomeCenterUI.GalleryResources";

		private System.ComponentModel.IContainer components;

		public string PassedValue
		{
			set
			{
				this.edtName.Text = value;
				this.edtName.SelectAll();
			}
			get
			{
				return this.edtName.Text;
			}
		}

		public GalleryRenameTabDlg(int lcid)
		{
			this.mLcid = lcid;
			this.mOkClicked = false;
			// If InitializeComponent or InitializeStrings throws, the finally disposes the partly
			// built form before the exception leaves.
			bool flag = false;
			try
			{
				this.InitializeComponent();
				this.InitializeStrings();
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		public void InitializeStrings()
		{
			ManagedUtilities.ResourceStringLoader resourceStringLoader = new ManagedUtilities.ResourceStringLoader(this.mLcid, GalleryRenameTabDlg.kStringResource);
			GalleryRenameTabDlg.kDialogTitle = resourceStringLoader.LoadString("IDS_RenameTabDlgTitle");
			GalleryRenameTabDlg.kInvalidTabName = resourceStringLoader.LoadString("IDS_GalleryTabInvalidName");
		}

		private void DisposeComponents()
		{
			System.ComponentModel.IContainer container = this.components;
			if (container != null)
			{
				container.Dispose();
			}
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GalleryRenameTabDlg));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.edtName = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.lblDetailsText = new System.Windows.Forms.TextBox();
			this.mErrProvTabName = new System.Windows.Forms.ErrorProvider(this.components);
			this.tmrValidation = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)this.mErrProvTabName).BeginInit();
			base.SuspendLayout();
			resources.ApplyResources(this.btnOK, "btnOK");
			// OK's click sets DialogResult itself, after the flag, since Mono starts the close from
			// the button's DialogResult before the click handler runs.
			this.btnOK.DialogResult = DialogResult.None;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.edtName, "edtName");
			this.edtName.Name = "edtName";
			this.edtName.TextChanged += new EventHandler(this.edtName_TextChanged);
			resources.ApplyResources(this.lblName, "lblName");
			this.lblName.Name = "lblName";
			resources.ApplyResources(this.lblDetailsText, "lblDetailsText");
			this.lblDetailsText.BackColor = SystemColors.Control;
			this.lblDetailsText.BorderStyle = BorderStyle.None;
			this.lblDetailsText.Name = "lblDetailsText";
			this.mErrProvTabName.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this.mErrProvTabName.ContainerControl = this;
			resources.ApplyResources(this.mErrProvTabName, "mErrProvTabName");
			this.tmrValidation.Interval = 500;
			this.tmrValidation.Tick += new EventHandler(this.tmrValidation_Tick);
			base.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			base.CancelButton = this.btnCancel;
			base.Controls.Add(this.lblDetailsText);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.edtName);
			base.Controls.Add(this.lblName);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "GalleryRenameTabDlg";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)this.mErrProvTabName).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		protected bool Validate()
		{
			string error = "";
			bool flag = this.edtName.Text != ".";
			if (!flag)
			{
				string text = this.edtName.Text;
				// The rejected text is passed as the format's first argument.
				error = string.Format(GalleryRenameTabDlg.kInvalidTabName, text);
			}
			this.mErrProvTabName.SetError(this.edtName, error);
			return flag;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (this.mOkClicked && !this.Validate())
			{
				e.Cancel = true;
			}
			// The flag is cleared on every close attempt, so a later close by Cancel after a
			// failed OK is not blocked.
			this.mOkClicked = false;
			base.OnFormClosing(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.FixupFontsForHighResScaling();
			base.Text = GalleryRenameTabDlg.kDialogTitle;
		}

		private void edtName_TextChanged(object sender, EventArgs e)
		{
			this.mErrProvTabName.SetError(this.edtName, "");
			// Stop then Start restarts the interval, so validation runs only once typing pauses
			// for 500 ms.
			this.tmrValidation.Stop();
			this.tmrValidation.Start();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.Validate();
			this.mOkClicked = true;
			base.DialogResult = DialogResult.OK;
		}

		private void tmrValidation_Tick(object sender, EventArgs e)
		{
			this.tmrValidation.Stop();
			this.Validate();
		}

		private void FixupFontsForHighResScaling()
		{
			Font defaultFont = Module1.GetDefaultFont();
			this.lblName.Font = defaultFont;
			this.btnOK.Font = defaultFont;
			this.btnCancel.Font = defaultFont;
		}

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
	}
}
