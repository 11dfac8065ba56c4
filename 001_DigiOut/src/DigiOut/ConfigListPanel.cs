using System;
using System.Drawing;
using System.Windows.Forms;

namespace DigiOut
{
	/// <summary>
	/// Holds only DOutConfigRow rows, stacked top to bottom as wide as the panel, and scrolls
	/// when they overflow.
	/// </summary>
	public class ConfigListPanel : Panel
	{
		public ConfigListPanel()
		{
			this.AutoScroll = true;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			int top = this.AutoScrollPosition.Y;

			foreach (Control row in this.Controls)
			{
				row.SetBounds(0, top, this.ClientSize.Width, row.Height);
				top += row.Height;
			}
			base.OnLayout(levent);
		}
	}
}
