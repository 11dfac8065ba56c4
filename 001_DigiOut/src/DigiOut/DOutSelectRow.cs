/*
 * Builds one row of the selection window: a button showing a configuration's name and a label
 * whose image is a blank or a check mark. Clicking the button sends the row's packed bits to the
 * host as two bytes, then asks the owning window to refresh every row's mark.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace DigiOut
{
	public partial class DOutSelectRow : UserControl
	{
		private Button mConfiguration;
		private Label mState;

		unsafe private ConfigurationCallback *mHost;
		private System.Windows.Forms.ImageList mCheckImages;

		private System.Windows.Forms.ToolTip mTooltip;
		private System.ComponentModel.IContainer components;
		private int mBits;

		unsafe public DOutSelectRow(ConfigurationCallback *host, String configName, int bits)
		{
			InitializeComponent();
			mHost = host;
			mBits = bits;
			SetName(configName);
		}

		/// <summary>
		/// Shows the check when this configuration matches the device's outputs.
		/// </summary>
		internal void ShowState(int outputs)
		{
			ShowCheck(DOutHost.Matches(mBits, outputs));
		}

		/// <summary>
		/// Sets the device's outputs from this configuration; the window then moves the check mark.
		/// </summary>
		unsafe private void ApplyConfiguration(object sender, EventArgs e)
		{
			// The second and first bytes of mBits become the two arguments, so 0x0305 sends 0x03
			// and 0x05. Parent.Parent is the DOutSelectForm, because the form adds rows to its
			// mConfigList panel.
			DOutHost.GetHost(mHost).SetOutputs((mBits >> 8) & 0xFF, mBits & 0xFF);
			((DOutSelectForm)Parent.Parent).RefreshOutputState();
		}

		/// <summary>
		/// Show the state of a configuration.
		/// </summary>
		/// <param name="checked"></param>
		public void ShowCheck(bool @checked)
		{
			// Index 0 is Blank.png and index 1 is the green check mark in mCheckImages.
			mState.ImageIndex = (@checked ? 1 : 0);
		}
		/// <summary>
		/// Set the configuration name shown on the button.
		/// </summary>
		/// <param name="configName"></param>
		public void SetName(String configName)
		{
			mConfiguration.Text = configName;
		}


		#region Dispose

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose( bool disposing )
		{
			if( disposing ) try
			{
				if(components != null)
				{
					components.Dispose();
				}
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

		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DOutSelectRow));
            this.mConfiguration = new System.Windows.Forms.Button();
            this.mState = new System.Windows.Forms.Label();
            this.mCheckImages = new System.Windows.Forms.ImageList(this.components);
            this.mTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // mConfiguration
            // 
            resources.ApplyResources(this.mConfiguration, "mConfiguration");
            this.mConfiguration.AutoEllipsis = true;
            this.mConfiguration.Name = "mConfiguration";
            this.mConfiguration.UseCompatibleTextRendering = true;
            this.mConfiguration.UseVisualStyleBackColor = true;
            this.mConfiguration.Click += new System.EventHandler(this.ApplyConfiguration);
            // 
            // mState
            // 
            resources.ApplyResources(this.mState, "mState");
            this.mState.ImageList = this.mCheckImages;
            this.mState.Name = "mState";
            // 
            // mCheckImages
            // 
            this.mCheckImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mCheckImages.ImageStream")));
            this.mCheckImages.TransparentColor = System.Drawing.Color.Transparent;
            this.mCheckImages.Images.SetKeyName(0, "Blank.png");
            this.mCheckImages.Images.SetKeyName(1, "Green Checkmark 16 n p.png");
            // 
            // DOutSelectRow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mState);
            this.Controls.Add(this.mConfiguration);
            this.Name = "DOutSelectRow";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
