/*
 * An owner-painted WinForms list box that keeps, beside its string Items, a parallel cache of
 * ListBoxItemEx objects at the same indexes and paints every row itself by handing each cached
 * object to its own DrawItem. Items enter through AddItem or AddRange and leave through RemoveItem
 * or ClearAllItems, which change the cache and Items together so index i means the same row in
 * both. Mouse lookups turn a client point into a row index from ItemHeight and TopIndex. Mouse
 * moves drive the shared ToolTip, and wheel messages are replaced by a message sent to the
 * control's own handle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Collections;
using System.Drawing.Drawing2D;

namespace WCtrDotNetControls
{
	internal class ListBoxEx : System.Windows.Forms.ListBox
	{
		#region "Delegates"

		public delegate	void ListItemClickEventHandler(object sender,ListBoxItemEventArgs e);		
		
		private			ListItemClickEventHandler	mListItemClick;
		#endregion
		
		#region "Variable Declarations"
		
		
		/// <summary>
		/// Stamped onto each item at the moment AddItem runs; changing it later does not touch
		/// items already added.
		/// </summary>
		private			tagItemTypes	mItemType;
		/// <summary>
		/// Receives the old mCurrentIndex on each selection change; -1 means none.
		/// </summary>
		private			int				mPreviousIndex			= -1;
		/// <summary>
		/// Mirrors SelectedIndex after each selection change and is reset to -1 by every removal
		/// and by ClearAllItems; RemoveItem() removes the row it names.
		/// </summary>
		private			int				mCurrentIndex			= -1;

		/// <summary>
		/// Row the tooltip was last set up for, or -1 when the pointer is off the rows; lets
		/// OnMouseMove touch the tooltip only when the row changes.
		/// </summary>
		private			int				mCurrentHoverItem		= -1;

		/// <summary>
		/// Holds ListBoxItemEx objects whose Titles sit in Items at the same index; lookups and
		/// painting read from here rather than from Items.
		/// </summary>
		private			ArrayList		mItemCache				= new ArrayList();
		/// <summary>
		/// Supplied by the creator and only shown, set or hidden here; this class does not dispose
		/// it.
		/// </summary>
		private			ToolTip			mToolTip;
		#endregion
				
		#region "Constructors & Destructors"

		public ListBoxEx(ToolTip tooltip)
		{
			mToolTip = tooltip;

			// If setup throws, the control is disposed before the exception propagates, so the
			// half-built control is released.
			try
			{
				InitializeComponent();
				Font = Module1.GetDefaultFont();
			}
			catch(Exception)
			{
				base.Dispose(true);
				throw;
			}			
		}

		#endregion
		
		#region "Destructors"

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// With A_0 true, DisposeManaged runs first and the finally makes base.Dispose(true)
			// run even if it throws; otherwise only the base runs, with false.
			if (A_0)
			{
				try
				{
					DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else base.Dispose(false);
		}

		void DisposeManaged()
		{
		}
		#endregion

		#region "Component Designer generated code"
		/// <summary>
		/// UserPaint sends all painting through OnPaint, which draws every row; DoubleBuffered
		/// keeps that full repaint from flickering.
		/// </summary>
		public void InitializeComponent()
		{
			SuspendLayout();
			DrawMode = DrawMode.OwnerDrawVariable;
			BorderStyle = BorderStyle.None;
			ItemType = tagItemTypes.None;
			BackColor	= System.Drawing.SystemColors.Window;
			DoubleBuffered = true;
			SetStyle(ControlStyles.UserPaint, true);
			ResumeLayout(false);
		}

		#endregion

		#region "Control Procedures"

		#region Create Item
		
		public void AddItem(ListBoxItemEx lbi)
		{
			lbi.TextFont = Font;
			lbi.ItemType = ItemType;
			// Rows are as tall as the item lays itself out (its Bounds height).
			ItemHeight = ((Size)lbi.Bounds).Height;

			BeginUpdate();
			// The cache is filled before Items.Add, so any draw triggered by the add already finds
			// the object at its index. An item that Items refuses leaves the cache again.
			try
			{
				mItemCache.Add(lbi);
				Items.Add(lbi.Title);
			}
			catch (Exception)
			{
				mItemCache.RemoveAt(mItemCache.Count - 1);
				throw;
			}
			finally
			{
				EndUpdate();
			}
		}

		#endregion
		#region Create Item Range
		
		public void AddRange(ArrayList lbItems)
		{
			try
			{
				BeginUpdate();
				// Null entries and objects that are not ListBoxItemEx are skipped. Any exception
				// ends the loop silently; EndUpdate still runs.
				for (int i = 0; i < lbItems.Count; i++)
				{
					if (lbItems[i] != null)
					{
						ListBoxItemEx item = lbItems[i] as ListBoxItemEx;
						if (item != null)
						{
							AddItem(item);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				EndUpdate();
			}
		}
		#endregion
		#region Remove at index 
		public void RemoveItem(int index)
		{
			// Out-of-range indexes are ignored; both lists drop the same index, so later rows
			// shift down together.
			if (index >= 0 && index < mItemCache.Count)
			{
				BeginUpdate();
				mItemCache.RemoveAt(index);
				Items.RemoveAt(index);
				EndUpdate();
				mCurrentIndex = -1;				
			}
		}				
		#endregion
		#region Remove Selected Item 
		public void RemoveItem()
		{
			// Removes the row recorded by the last selection change; afterwards mCurrentIndex is
			// -1, so a second call does nothing until the selection changes again.
			if (mCurrentIndex >= 0 && mCurrentIndex < mItemCache.Count)
			{
				BeginUpdate();
				mItemCache.RemoveAt(mCurrentIndex);
				Items.RemoveAt(mCurrentIndex);
				EndUpdate();
				mCurrentIndex = -1;
			}
		}	
		#endregion
		#region Clear All Items
		public void ClearAllItems()
		{
			BeginUpdate();
			mItemCache.Clear();
			Items.Clear();
			EndUpdate();
			mCurrentIndex = -1;
		}
		#endregion
		#region Invalidate Item
		public void InvalidateItem(int index)
		{
			if (index >= 0 && index < mItemCache.Count)
			{
				Rectangle displayRectangle = GetItemRectangle(index);
				// Grows the row rectangle by one pixel on every side, e.g. (0,20,100,20) becomes
				// (-1,19,102,22), so edge pixels are repainted too.
				displayRectangle.Inflate(1, 1);
				Invalidate(displayRectangle);
			}
		}				
		
		#endregion
		#region Get ListBoxItemEx at pt
		public ListBoxItemEx GetItemAt(Point pt)
		{
			try
			{
				if (ClientRectangle.Contains(pt))
				{
					
						// Rows are taken to be ItemHeight tall: with ItemHeight 20, Y 45 and
						// TopIndex 3 the row is 45/20 + 3 = 5. A zero ItemHeight throws and the
						// catch returns null.
						int index = pt.Y / ItemHeight;
						index += TopIndex;
						if (index >= 0 && index < mItemCache.Count)
						{
							return mItemCache[index] as ListBoxItemEx;
						}
						else
						{
							return null;
						}
					
				}
				else
				{
					return null;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}		
		#endregion
		#region Get ListBoxItemEx at index
		public ListBoxItemEx GetItemAt(int id)
		{
			try
			{
				if (id >= 0 && id < mItemCache.Count)
				{
					return mItemCache[id] as ListBoxItemEx;
				}
				else
				{
					return null;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}		
		#endregion
		#region Get Item index at point
		public int GetItemIndexAt(Point pt)
		{
			try
			{
				if (ClientRectangle.Contains(pt))
				{
					// Same arithmetic as GetItemAt(Point); -1 stands both for points past the last
					// row and for points outside the client area.
					int index = pt.Y / ItemHeight;
					index += TopIndex;
					if (index >= 0 && index < mItemCache.Count)
					{
						return index;
					}
					else
					{
						return -1;
					}
				}
				else
				{
					return -1;
				}
			}
			catch (Exception)
			{
				return -1;
			}
		}	

		#endregion
		#region Get Number of Items
		public int GetNumberOfItems()
		{
			return mItemCache.Count;
		}
		#endregion
		#endregion

		#region "Control Events"

		#region ListItemClick
		public event ListItemClickEventHandler ListItemClick
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				// Synchronized locks on this instance, so concurrent subscribers cannot lose each
				// other's handlers.
				mListItemClick =
				(ListItemClickEventHandler)System.Delegate.Combine(mListItemClick, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				mListItemClick =
				(ListItemClickEventHandler)System.Delegate.Remove(mListItemClick, value);
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_ListItemClick(System.Object value0, ListBoxItemEventArgs value1)
		{
			// The field is read once into a local, so the null test and the call use the same
			// handler list even if a handler is removed meanwhile.
			ListItemClickEventHandler temp;
			temp =
				mListItemClick;

			if (temp != null)
			{
				temp(value0, value1);
			}
		}
		#endregion
		#region OnPaint
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The clip area is cleared to BackColor, then every cached row is drawn over it,
			// including rows outside the clip; each item's Selected and Focussed flags are
			// refreshed from SelectedIndex and Focused before its DrawItem runs.
			SolidBrush backgroundBrush = new SolidBrush(BackColor);
			Rectangle r = e.ClipRectangle;
			e.Graphics.FillRectangle(backgroundBrush, r);

			for (int indexer = 0; indexer < GetNumberOfItems(); indexer++)
			{
				ListBoxItemEx imgListBoxItem = mItemCache[indexer] as ListBoxItemEx;

				if (imgListBoxItem != null) 
				{
					Rectangle displayRectangle = GetItemRectangle(indexer);
					// State is always Default here; selection reaches the item only through its
					// Selected flag.
					DrawItemEventArgs e1 = new DrawItemEventArgs(e.Graphics, Font, displayRectangle, indexer, DrawItemState.Default);
					if (SelectedIndex == indexer)
						imgListBoxItem.Selected = true;
					else
						imgListBoxItem.Selected = false;
					if (this.Focused)
						imgListBoxItem.Focussed = true;
					else
						imgListBoxItem.Focussed = false;

					e1.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					imgListBoxItem.DrawItem(e1);
				}
			}
		}
		#endregion

		#region OnDrawItem
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			try
			{
				// Only refreshes the item's Selected and Focussed flags from the draw state; the
				// pixels themselves come from OnPaint.
				if (e.Index >= 0 && e.Index < mItemCache.Count)
				{
					ListBoxItemEx lbItem = mItemCache[e.Index] as ListBoxItemEx;
					if (lbItem != null)
					{
						
						if ((e.State & DrawItemState.Selected) != 0)
						{
							lbItem.Selected = true;
						}
						else
						{
							lbItem.Selected = false;
						}
						
						if (this.Focused)
						{
							lbItem.Focussed = true;
						}
						else
						{
							lbItem.Focussed = false;
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region OnSelectedIndexChanged
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// mPreviousIndex is taken before mCurrentIndex is overwritten with the new
			// SelectedIndex; the hover tooltip is hidden on every selection change.
			mPreviousIndex = mCurrentIndex;
			base.OnSelectedIndexChanged(e);
			mCurrentIndex = SelectedIndex;
			this.mToolTip.Hide(this);
		}
		#endregion

		#region OnResize
		
		protected override void OnResize(EventArgs e)
		{
			SuspendLayout();
			base.OnResize(e);
			for (int i = 0; i < mItemCache.Count; i++)
			{
				InvalidateItem(i);
			}
			ResumeLayout();
		}
		#endregion

		#region OnMouseMove
		protected override void	OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
			try
			{
				ListBoxItemEx lbItem = GetItemAt(new Point(e.X, e.Y));
				int index = GetItemIndexAt(new Point(e.X, e.Y));

				// The tooltip is reset only when the pointer enters a different row; an empty
				// ToolTipText skips SetToolTip after the hide.
				if (lbItem != null && index !=-1)
				{
					if (index != this.mCurrentHoverItem)
					{
						this.mToolTip.Hide(this);
						if (lbItem.ToolTipText != string.Empty)
						{
							this.mToolTip.SetToolTip(this, lbItem.ToolTipText);
						}

						mCurrentHoverItem = index;
					}
				}
				else
				{
					// Off the rows the tooltip is hidden and the hover row forgotten, so
					// re-entering any row sets the tooltip up again.
					this.mToolTip.Hide(this);
					this.mCurrentHoverItem = -1;
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
		
		#region OnMouseDown
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// A right click focuses the list and selects the row under the pointer; a point below
			// the last row gives -1 and clears the selection. Any button then repaints the whole
			// control and hides the tooltip.
			if (e.Button == MouseButtons.Right)
			{
				if (!this.Focused)
				{
					this.Focus();
				}
				SelectedIndex = GetItemIndexAt(new Point(e.X, e.Y));
			}	
			this.Invalidate();
			this.mToolTip.Hide(this);
		}
		#endregion

		#region WndProc
		[SecurityPermission(SecurityAction.Demand,Flags =SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref Message message)
		{
			// Wheel messages never reach the base handler; instead message 0x0115 is sent to this
			// handle with wParam 0 when the wheel delta is positive and 1 otherwise.
			const int WM_MOUSEWHEEL = 0x020A;
			IntPtr x = new IntPtr(0);
			IntPtr up = new IntPtr(x.ToInt64() +1);
			switch (message.Msg)
			{
				case WM_MOUSEWHEEL:
					IntPtr pp = message.WParam;
					int iY;
					int iX;
					GetXYFromMessage(pp,out iX, out iY);
					Module1.SendMessage(this.Handle, 0x0115, iY > 0 ? x : up, IntPtr.Zero);
					break;
				default:
					base.WndProc(ref message);
					break;
			}
		}
		#endregion
		/// <summary>
		/// Splits Param into its low and high 16-bit words as signed values (bytes 0-1 and 2-3 on a
		/// little-endian machine). A wheel WParam of 0x00780000 gives X 0 and Y 120; 0xFF880000
		/// gives Y -120, so Y carries the wheel delta.
		/// </summary>
		private void GetXYFromMessage(System.IntPtr Param, out int X, out int Y)
		{
			byte[] Bytes = BitConverter.GetBytes(Param.ToInt64());
			X = BitConverter.ToInt16(Bytes, 0);
			Y = BitConverter.ToInt16(Bytes, 2);
		}
		#endregion	
		#region "Control Properties"

		public tagItemTypes ItemType
		{
			set
			{
				mItemType = value;
			}
			
			get
			{
				return mItemType;
			}
		}

		#endregion
	}
	
}
