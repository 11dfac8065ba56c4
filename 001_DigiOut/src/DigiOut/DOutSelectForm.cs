using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DigiOut
{
	public partial class DOutSelectForm : Form
	{
		/// <summary>
		/// Container that holds the configuration rows shown in this tool window.
		/// </summary>
		private Panel mConfigList;
		protected int mGetContextMsg;
		protected int mContext;

		unsafe private ConfigurationCallback *mHost;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Minimum window sizes, with one pair used when the Vista look applies and the other when
		/// it does not.
		/// </summary>
		private static Size kVistaMinSize = new Size(94, 60);
		private static Size kNonVistaMinSize = new Size(84, 52);

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DOutSelectForm));
            this.mConfigList = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mConfigList
            // 
            resources.ApplyResources(this.mConfigList, "mConfigList");
            this.mConfigList.Name = "mConfigList";
            // 
            // DOutSelectForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CausesValidation = false;
            this.Controls.Add(this.mConfigList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DOutSelectForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.Move += new System.EventHandler(this.OnMoved);
            this.ResizeEnd += new System.EventHandler(this.OnSized);
            this.ResumeLayout(false);
		}

		/// <summary>
		/// Closes the tool window from any event source.
		/// </summary>
		void OnClose(object sender, EventArgs e)
		{
			Close();
		}


		#region Dispose

        /// <summary>
        /// Components are freed only on explicit disposal, and the base Dispose runs even if
        /// freeing them fails.
        /// </summary>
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
	}
}
