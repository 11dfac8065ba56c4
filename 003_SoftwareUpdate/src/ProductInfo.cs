using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SoftwareUpdate
{
	/// <summary>
	/// One product of the update service, held in a product row's Tag.
	/// </summary>
	public class ProductInfo
	{
		[Flags]
		public enum SupportFlags
		{
			kNoSupport = 0,
			kNotSupported = 1
		};

		public Guid mId;
		public string mName;
		public string mCategory;
		// the description page, asked of the host the first time the product is selected
		public string mPage;
		public bool mHasEnable;
		public bool mCheckEnable;
		public bool mHasDownload;
		public bool mCheckDownload;
		public bool mIsInstalled;
		public bool mIsNew;
		public int mSize;
		public SupportFlags mSupportFlags;
		public Rectangle mEnableBtnRect;
		public Rectangle mDownloadBtnRect;
	}

	/// <summary>
	/// A row index and which of its two buttons is pressed or hovered.
	/// </summary>
	public struct ProductState
	{
		public int mIndex;
		public bool mEnable;
		public bool mDownload;

		public bool IsStateSet()
		{
			return mIndex >= 0;
		}
	}

	/// <summary>
	/// Sorts product rows by one column: enable state, name, or download state.
	/// </summary>
	public class ProductListComparer : IComparer
	{
		int mColumn;
		bool mAscending;

		public ProductListComparer(int column, bool ascending)
		{
			mColumn = column;
			mAscending = ascending;
		}

		static int Rank(bool has, bool check)
		{
			return has ? (check ? 2 : 1) : 0;
		}

		public int Compare(object x, object y)
		{
			ProductInfo a = (ProductInfo)((ListViewItem)x).Tag;
			ProductInfo b = (ProductInfo)((ListViewItem)y).Tag;
			int result = 0;

			if (mColumn == (int)ManagerForm.ColumnIndex.kEnableColumnIdx)
			{
				result = Rank(a.mHasEnable, a.mCheckEnable).CompareTo(Rank(b.mHasEnable, b.mCheckEnable));
			}
			else if (mColumn == (int)ManagerForm.ColumnIndex.kDownloadColumnIdx)
			{
				result = Rank(a.mHasDownload, a.mCheckDownload).CompareTo(Rank(b.mHasDownload, b.mCheckDownload));
			}
			if (result == 0)
			{
				result = String.Compare(a.mName, b.mName, StringComparison.CurrentCultureIgnoreCase);
			}
			return mAscending ? result : -result;
		}
	}
}
