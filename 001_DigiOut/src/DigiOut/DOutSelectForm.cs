/*
 * Shows a tool window with one button row per host configuration, stacked in mConfigList, and
 * keeps their check marks in step with the device's outputs. A row that applies its configuration
 * calls RefreshOutputState back through its parent chain. Each move and finished resize sends the
 * window rectangle to the host, and closing tells the host. All host calls go through
 * DOutHost.GetHost with the stored callback pointer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DigiOut
{
	public partial class DOutSelectForm : Form
	{
		private Panel mConfigList;
		protected int mGetContextMsg;
		protected int mContext;

		unsafe private ConfigurationCallback *mHost;
		private System.ComponentModel.Container components;

		private static Size kVistaMinSize = new Size(94, 60);
		private static Size kNonVistaMinSize = new Size(84, 52);

		/// <summary>
		/// Builds the tool window in the host's language with a row per host configuration.
		/// </summary>
		unsafe public DOutSelectForm(ConfigurationCallback *host, int lcid)
		{
			IDOutHost dHost;
			DOutSelectRow row;
			int cou, count, bits;
			String name;
			bool onToolbar;

			using (ManagedUtilities.CultureSetter setter = new ManagedUtilities.CultureSetter(lcid))
			{
				InitializeComponent();
			}
			mHost = host;

			dHost = DOutHost.GetHost(mHost);
			count = dHost.GetConfigurationCount();
			for (cou = 0; cou < count; cou++)
			{
				dHost.GetConfiguration(cou, out name, out bits, out onToolbar);
				row = new DOutSelectRow(host, name, bits);
				// Rows stack at cou times the row height, so with 24-pixel rows the third row (cou
				// 2) sits at y 48; the full client width plus the left and right anchors make each
				// row stretch with the panel.
				row.SetBounds(0, cou * row.Height, mConfigList.ClientSize.Width, row.Height);
				row.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				row.TabIndex = cou;
				mConfigList.Controls.Add(row);
			}
			RefreshOutputState();
		}

		/// <summary>
		/// Moves the check mark to the rows whose configuration matches the device's outputs.
		/// </summary>
		unsafe internal void RefreshOutputState()
		{
			int outputs = DOutHost.GetHost(mHost).GetOutputs();

			// The constructor puts only DOutSelectRow controls into mConfigList, so this cast
			// holds for every child.
			foreach (DOutSelectRow row in mConfigList.Controls)
				row.ShowState(outputs);
		}

		/// <summary>
		/// Hands the window rectangle (left, top, right, bottom) to the host.
		/// </summary>
		unsafe private void ReportRect()
		{
			PosRect rect = new PosRect();
			// PosRect is 16 bytes, so four 4-byte ints fill it exactly; a window at Left 100, Top
			// 50 sized 94 by 60 reports 100, 50, 194, 110.
			int *side = (int *)&rect;

			side[0] = Left;
			side[1] = Top;
			side[2] = Right;
			side[3] = Bottom;
			DOutHost.GetHost(mHost).SetToolWindowRect(&rect);
		}

		void OnMoved(object sender, EventArgs e)
		{
			ReportRect();
		}

		/// <summary>
		/// A resize ends at no less than the minimum size, then the rectangle goes to the host.
		/// </summary>
		void OnSized(object sender, EventArgs e)
		{
			// This handler runs on ResizeEnd, so the floor applies when a drag finishes. With
			// visual styles on an OS of major version 6 or later the floor is 94 by 60, so a drag
			// to 70 by 80 ends at 94 by 80.
			Size minSize = (Application.RenderWithVisualStyles && Environment.OSVersion.Version.Major >= 6) ? kVistaMinSize : kNonVistaMinSize;

			if (Width < minSize.Width || Height < minSize.Height)
				Size = new Size(Math.Max(Width, minSize.Width), Math.Max(Height, minSize.Height));
			ReportRect();
		}

		unsafe void OnFormClosed(object sender, FormClosedEventArgs e)
		{
			DOutHost.GetHost(mHost).ToolWindowClosed();
		}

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

		void OnClose(object sender, EventArgs e)
		{
			Close();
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
	}
}
