/*
 * Runs a product manager dialog on top of a native host interface. The constructor loads localised
 * captions, fills the category list, and builds a product cache keyed by id from the host, then
 * builds the product rows from that cache. Choosing a category or typing in the search box
 * rebuilds the rows through UpdateProducts. A shared suppress flag stops one change from
 * triggering the other. The product list is owner-drawn: mouse down records the row and button
 * pressed, mouse move tracks the hot button, and mouse up toggles an enable or download choice
 * only when the release lands on the pressed button. OK sends the enable choices, then the
 * download requests, to the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace SoftwareUpdate
{
	public partial class ManagerForm : Form
	{
		/// <summary>
		/// Size-label format strings, chosen by download count and given the count, a size and a
		/// unit as arguments 0, 1 and 2.
		/// </summary>
		static string kDownloadPluralText;
		static string kDownloadSingleText;
		/// <summary>
		/// Format for the update label, given the result of the host's update check as argument 0.
		/// </summary>
		static string kUpdateText;

		/// <summary>
		/// Group headings: general and custom for the category list, application and extension for
		/// the product list.
		/// </summary>
		static string kAppGroup;
		static string kExtGroup;
		static string kGeneralGroup;
		static string kCustomGroup;
		static string kEnable;
		static string kDisable;
		/// <summary>
		/// Captions for the download column button: install or update when unmarked, queued when
		/// marked.
		/// </summary>
		static string kInstallDownload;
		static string kUpdateDownload;
		static string kCancelDownload;
		static string kQueuedDownload;
		static string kReaderDownload;

		/// <summary>
		/// Names given to each row's subitems; the mouse handlers compare a hit subitem's Name with
		/// these to tell which column was clicked.
		/// </summary>
		static string kEnableColumn;
		static string kProductColumn;
		static string kDownloadColumn;

		/// <summary>
		/// Base name of the string resources passed to the resource loader.
		/// </summary>
		static string kStringResource = "SoftwareUpdate.Strings";

		/// <summary>
		/// Native host pointer kept for the form's lifetime; each call to the host goes through
		/// ManagerInterface.Get on it.
		/// </summary>
		unsafe ManagerInterface* mHost;

		/// <summary>
		/// Count and byte total of products marked for download; only a click on a download button
		/// changes them, and UpdateDownloadText shows them.
		/// </summary>
		int mNumDownloads;
		int mDownloadSize;

		/// <summary>
		/// True until the browser's first about:blank navigation has been cancelled.
		/// </summary>
		bool mFirstBlankNav;
		/// <summary>
		/// Enables the schedule button and gates its click handler.
		/// </summary>
		bool mAllowSettings;
		/// <summary>
		/// Current sort direction; flips when the same header is clicked again.
		/// </summary>
		bool mSortAscend;
		/// <summary>
		/// Set while a selection, search or category handler runs, so that events raised by its own
		/// changes (clearing the search text or the category selection) return at once instead of
		/// rebuilding again.
		/// </summary>
		bool mSuppressSearchCategoryInteraction;

		/// <summary>
		/// Product list column positions; a valid column lies strictly between kInvalidColumnIdx
		/// and kEndColumnIdx, which is one past the last.
		/// </summary>
		public enum ColumnIndex
		{
			kInvalidColumnIdx = -1,
			kEnableColumnIdx = 0,
			kProductColumnIdx = 1,
			kDownloadColumnIdx = 2,
			kEndColumnIdx = kDownloadColumnIdx + 1
		};
		/// <summary>
		/// Column sorted last; invalid until the first header click, so that click always sorts
		/// ascending.
		/// </summary>
		ColumnIndex mCurrentColumn;

		/// <summary>
		/// Row and button under the pointer, kept so that only buttons whose hot look changes are
		/// repainted.
		/// </summary>
		ProductState mMouseHover;
		/// <summary>
		/// Row and button under the last left press, held until release so a toggle happens only
		/// when release ends on the same button.
		/// </summary>
		ProductState mMouseCapture;

		/// <summary>
		/// All host products keyed by id; each row's Tag holds the same object, so edits made
		/// through a row are what OK later walks.
		/// </summary>
		Dictionary<Guid, ProductInfo> mInfoCache;

		Button mOK;
		Button mCancel;
		Button mSchedule;
		Button mUpdate;
		ListView mProductList;
		ColumnHeader mEnableHdr;
		ColumnHeader mProductHdr;
		ColumnHeader mDownloadHdr;
		ListViewGroup mAppGroup;
		ListViewGroup mExtGroup;
		ListView mCategoryList;
		ColumnHeader mCategoryHdr;
		ListViewGroup mGeneralGroup;
		ListViewGroup mCustomGroup;
		TextBox mSearch;
		Label mSizeLabel;
		WebBrowser mProductInfo;
		ImageList mImageList;
		ImageList mHeaderImageList;
		Panel mInfoBorder;
		Label mUpdateLabel;
		Button mHelp;
		ImageList mWideImageList;
		IContainer components;

		public unsafe ManagerForm(ManagerInterface* host, int lcid, [MarshalAs(UnmanagedType.U1)] bool allowSettings)
		{
			// The captions are static, so each new form reloads them for its lcid and they apply
			// to every instance.
			ManagedUtilities.ResourceStringLoader strings = new ManagedUtilities.ResourceStringLoader(lcid, kStringResource);
			kDownloadPluralText = strings.LoadString("kDownloadPluralText");
			kDownloadSingleText = strings.LoadString("kDownloadSingleText");
			kUpdateText = strings.LoadString("kUpdateText");
			kAppGroup = strings.LoadString("kAppGroup");
			kExtGroup = strings.LoadString("kExtGroup");
			kGeneralGroup = strings.LoadString("kGeneralGroup");
			kCustomGroup = strings.LoadString("kCustomGroup");
			kEnable = strings.LoadString("kEnable");
			kDisable = strings.LoadString("kDisable");
			kInstallDownload = strings.LoadString("kInstallDownload");
			kUpdateDownload = strings.LoadString("kUpdateDownload");
			kCancelDownload = strings.LoadString("kCancelDownload");
			kQueuedDownload = strings.LoadString("kQueuedDownload");
			kReaderDownload = strings.LoadString("kReaderDownload");
			kEnableColumn = strings.LoadString("kEnableColumn");
			kProductColumn = strings.LoadString("kProductColumn");
			kDownloadColumn = strings.LoadString("kDownloadColumn");

			mHost = host;
			mAllowSettings = allowSettings;
			// Starts true so the browser's initial about:blank navigation is cancelled once.
			mFirstBlankNav = true;
			mSortAscend = true;
			mCurrentColumn = ColumnIndex.kInvalidColumnIdx;
			// An index of -1 means no row is hovered or captured.
			mMouseHover.mIndex = -1;
			mMouseCapture.mIndex = -1;
			mInfoCache = new Dictionary<Guid, ProductInfo>();

			// Must run before any control field is touched below.
			InitializeComponent();

			// Without settings rights, the schedule button is greyed out.
			mSchedule.Enabled = mAllowSettings;

			IManagerHost manager = ManagerInterface.Get(mHost);

			mGeneralGroup = new ListViewGroup(kGeneralGroup);
			mCustomGroup = new ListViewGroup(kCustomGroup);
			mCategoryList.Groups.Add(mGeneralGroup);
			mCategoryList.Groups.Add(mCustomGroup);
			// Non-custom categories go into the general group, custom ones into the custom group.
			foreach (string category in manager.GetCategories(false))
			{
				mCategoryList.Items.Add(new ListViewItem(category, mGeneralGroup));
			}
			foreach (string category in manager.GetCategories(true))
			{
				mCategoryList.Items.Add(new ListViewItem(category, mCustomGroup));
			}

			mAppGroup = new ListViewGroup(kAppGroup);
			mExtGroup = new ListViewGroup(kExtGroup);
			mProductList.Groups.Add(mAppGroup);
			mProductList.Groups.Add(mExtGroup);
			foreach (ProductInfo product in manager.GetProducts())
			{
				// The indexer assigns, so a duplicate id keeps the last product the host returned.
				mInfoCache[product.mId] = product;
			}

			// With no category selected and empty search text, every cached product passes the
			// filter and is shown.
			UpdateProducts(true);
		}

		#region Testing interface

		/// <summary>
		/// Counts only rows passing the current category and search filter.
		/// </summary>
		public int Testing_GetNumberDisplayedProducts()
		{
			return mProductList.Items.Count;
		}

		// returns the row index of the item containing the searchName (good for exact match)
		public int Testing_GetRowIndex(string searchName)
		{
			// Matches names that start with searchName (case-sensitive), comparing against subitem
			// 1, the product name.
			foreach (ListViewItem item in mProductList.Items)
			{
				string itemName = item.SubItems[1].Text;
				if (itemName.IndexOf(searchName) == 0)
				{
					return item.Index;
				}
			}
			return -1;
		}

		// returns product name for the specified row index
		public string Testing_GetProductName(int row)
		{
			// A row past the end gives an empty string.
			if (row < mProductList.Items.Count)
			{
				return mProductList.Items[row].SubItems[1].Text;
			}
			return "";
		}

		// returns true if the specified row index has an enable checkbox
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Testing_HasEnableCheckBox(int row)
		{
			// Like each Testing_ accessor below, an out-of-range row or a row without a product
			// tag gives false.
			if (row < 0 || row >= mProductList.Items.Count)
			{
				return false; // invalid index
			}

			// check the subitems
			ListViewItem item = mProductList.Items[row];
			ProductInfo product = (ProductInfo)item.Tag;
			if (product == null)
			{
				return false; // not checkable
			}

			return product.mHasEnable;
		}

		// Get the enable state of the specified row index
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Testing_GetEnableState(int row)
		{
			if (row < 0 || row >= mProductList.Items.Count)
			{
				return false; // invalid index
			}

			ListViewItem item = mProductList.Items[row];
			ProductInfo product = (ProductInfo)item.Tag;
			if (product == null)
			{
				return false; // not checkable
			}

			return product.mCheckEnable;
		}

		// Set the enable state of the specified row index
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Testing_SetEnableState(int row, [MarshalAs(UnmanagedType.U1)] bool enable)
		{
			if (row < 0 || row >= mProductList.Items.Count)
			{
				return false; // invalid index
			}

			ListViewItem item = mProductList.Items[row];
			ProductInfo product = (ProductInfo)item.Tag;
			// Only products that offer the checkbox can be changed; the row is invalidated so the
			// new glyph is painted.
			if (product != null && product.mHasEnable)
			{
				product.mCheckEnable = enable;

				Rectangle r = item.Bounds;
				mProductList.Invalidate(r);
				return true;
			}

			return false;
		}

		// returns true if the specified row index has a download button
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Testing_HasDownloadButton(int row)
		{
			if (row < 0 || row >= mProductList.Items.Count)
			{
				return false; // invalid index
			}

			// check the subitems
			ListViewItem item = mProductList.Items[row];
			ProductInfo product = (ProductInfo)item.Tag;
			if (product == null)
			{
				return false; // not checkable
			}

			return product.mHasDownload;
		}

		// get the download state of the specified row index
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Testing_GetDownloadState(int row)
		{
			if (row < 0 || row >= mProductList.Items.Count)
			{
				return false; // invalid index
			}

			ListViewItem item = mProductList.Items[row];
			ProductInfo product = (ProductInfo)item.Tag;
			if (product == null)
			{
				return false; // not checkable
			}

			return product.mCheckDownload;
		}

		// set the download state of the specified row index
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Testing_SetDownloadState(int row, [MarshalAs(UnmanagedType.U1)] bool download)
		{
			if (row < 0 || row >= mProductList.Items.Count)
			{
				return false; // invalid index
			}

			ListViewItem item = mProductList.Items[row];
			ProductInfo product = (ProductInfo)item.Tag;
			if (product != null && product.mHasDownload)
			{
				// Unlike a click, this leaves mNumDownloads and mDownloadSize unchanged, so the
				// size label keeps its text.
				product.mCheckDownload = download;

				Rectangle r = item.Bounds;
				mProductList.Invalidate(r);
				return true;
			}

			return false;
		}

		#endregion // Testing interface

		protected void UpdateDownloadText()
		{
			string downloadText = "";

			// Bytes to KB, then MB: 3,145,728 bytes gives 3072 KB and 3 MB, shown as 3 MB; 524,288
			// bytes gives 0.5 MB, shown as 512 KB; exactly 1 MB is not above 1.0 and shows as 1024
			// KB.
			double size = mDownloadSize / 1024.0;
			double size2 = size / 1024;     // size in MB

			double displaySize;
			string displayUnits;

			if (size2 > 1.0f)   // if 1MB or smaller, just display KB
			{
				displaySize = size2;    // display as MB
				displayUnits = "MB";
			}
			else
			{
				displaySize = size;     // display as KB
				displayUnits = "KB";
			}

			// With no downloads marked, the label is set to an empty string.
			if (mNumDownloads > 1)
			{
				downloadText = String.Format(kDownloadPluralText, mNumDownloads, displaySize, displayUnits);
			}
			else if (mNumDownloads == 1)
			{
				downloadText = String.Format(kDownloadSingleText, mNumDownloads, displaySize, displayUnits);
			}

			mSizeLabel.Text = downloadText;
		}

		// return the ID of the first selected product; Guid.Empty if no selection
		protected Guid GetSelectedProduct()
		{
			ProductInfo product = null;
			if (mProductList.SelectedItems.Count > 0)
			{
				// MultiSelect is off, so index 0 is the only selection; a row without a tag also
				// yields Guid.Empty.
				product = (ProductInfo)(mProductList.SelectedItems[0].Tag);
				if (product != null)
				{
					return product.mId;
				}
			}

			return Guid.Empty;
		}

		// Refills the product list from the cache: by the selected category, clearing the search
		// text, or by the search text over all categories, clearing the category selection.
		protected void UpdateProducts(bool byCategory)
		{
			string category = null;

			if (byCategory)
			{
				// Clearing the text raises TextChanged; when the suppress flag is already set,
				// that handler returns instead of filtering again.
				mSearch.Text = "";
				if (mCategoryList.SelectedItems.Count > 0)
				{
					category = mCategoryList.SelectedItems[0].Text;
				}
			}
			else
			{
				// Clearing the selection raises SelectedIndexChanged, which the suppress flag
				// turns away in the same way.
				mCategoryList.SelectedItems.Clear();
			}

			// BeginUpdate and EndUpdate batch the clear and refill into one repaint.
			mProductList.BeginUpdate();
			mProductList.Items.Clear();
			foreach (ProductInfo product in mInfoCache.Values)
			{
				// A product stays when it is in the chosen category (if any) and its name contains
				// the search text, ignoring case; "pdf" keeps "PDF Tools", and empty text keeps
				// every name.
				if ((category != null && product.mCategory != category) ||
					product.mName.IndexOf(mSearch.Text, StringComparison.CurrentCultureIgnoreCase) < 0)
				{
					continue;
				}

				// The group follows mHasEnable, but groups are not shown because ShowGroups is
				// off.
				ListViewItem item = new ListViewItem("", product.mHasEnable ? mExtGroup : mAppGroup);
				// Subitem names let the mouse handlers tell the enable, product and download cells
				// apart.
				item.SubItems[0].Name = kEnableColumn;
				item.SubItems.Add(product.mName).Name = kProductColumn;
				item.SubItems.Add("").Name = kDownloadColumn;
				// The Tag is the cache object itself, not a copy, so row edits reach mInfoCache.
				item.Tag = product;
				mProductList.Items.Add(item);
			}
			mProductList.EndUpdate();

			// Clearing the items dropped the selection, so this blanks the description pane.
			UpdateProductInfo();
		}

		// Shows the selected product's description page; the host is asked for it once and the
		// page is kept with the product in the cache.
		protected unsafe void UpdateProductInfo()
		{
			string page = "";
			Guid id = GetSelectedProduct();

			if (id != Guid.Empty)
			{
				// The id came from a row tag, which is a cache object, so the lookup finds it.
				ProductInfo product = mInfoCache[id];
				// A null page marks a product whose page has not been fetched yet.
				if (product.mPage == null)
				{
					product.mPage = ManagerInterface.Get(mHost).GetProductPage(id);
				}
				page = product.mPage;
			}

			// An empty string clears the pane when nothing is selected.
			mProductInfo.DocumentText = page;
		}

		protected unsafe void TransferEnableProducts()
		{
			IManagerHost manager = ManagerInterface.Get(mHost);
			// Sends the current enable state of every product that has a checkbox, changed or not,
			// including products the filter hides.
			foreach (ProductInfo product in mInfoCache.Values)
			{
				if (product.mHasEnable)
				{
					manager.EnableProduct(product.mId, product.mCheckEnable);
				}
			}
		}

		protected unsafe void TransferDownloadProducts()
		{
			IManagerHost manager = ManagerInterface.Get(mHost);
			foreach (ProductInfo product in mInfoCache.Values)
			{
				// Only products marked for download are requested, one host call each.
				if (product.mHasDownload && product.mCheckDownload)
				{
					manager.DownloadProduct(product.mId);
				}
			}
		}

		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}

		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The container holds the image lists; the finally makes sure the base form is
			// disposed even if that throws.
			if (disposing)
			{
				try
				{
					DisposeComponents();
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

		#region Form

		/// <summary>
		/// Creates and wires the controls. The search label is widened by the display scale and
		/// moved left by the added width so its right edge stays put: factor 1.5 and width 40 give
		/// width 60 moved left 20. The label reads Handle for the scale.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = null;
			System.Windows.Forms.Label SrchLabel = null;
this.components = new System.ComponentModel.Container();
resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagerForm));
this.mOK = new System.Windows.Forms.Button();
this.mCancel = new System.Windows.Forms.Button();
this.mSchedule = new System.Windows.Forms.Button();
this.mProductList = new BufferedListView();
this.mEnableHdr = new System.Windows.Forms.ColumnHeader();
this.mProductHdr = new System.Windows.Forms.ColumnHeader();
this.mDownloadHdr = new System.Windows.Forms.ColumnHeader();
this.mHeaderImageList = new System.Windows.Forms.ImageList(this.components);
this.mUpdate = new System.Windows.Forms.Button();
this.mSearch = new System.Windows.Forms.TextBox();
this.mSizeLabel = new System.Windows.Forms.Label();
this.mCategoryList = new BufferedListView();
this.mCategoryHdr = new System.Windows.Forms.ColumnHeader();
this.mProductInfo = new SUWebBrowser();
this.mImageList = new System.Windows.Forms.ImageList(this.components);
this.mInfoBorder = new System.Windows.Forms.Panel();
this.mUpdateLabel = new System.Windows.Forms.Label();
this.mHelp = new System.Windows.Forms.Button();
this.mWideImageList = new System.Windows.Forms.ImageList(this.components);
SrchLabel = new System.Windows.Forms.Label();
this.SuspendLayout();
			// 
			// SrchLabel
			// 
			resources.ApplyResources(SrchLabel, "SrchLabel");
			// Widen and shift left for the display scale
			double dpiFactor = NativeHelpers.GetDpiFactor(Handle.ToInt32());

            Int32 tempHeight = SrchLabel.Height;
            Int32 tempWidth = (Int32)Math.Ceiling(SrchLabel.Width * dpiFactor);
            Int32 tempTop = SrchLabel.Top;
            Int32 tempLeft = SrchLabel.Left - (Int32)Math.Ceiling((dpiFactor - 1) * SrchLabel.Width);
            SrchLabel.SetBounds(tempLeft, tempTop, tempWidth, tempHeight);

			SrchLabel.CausesValidation = false;
			SrchLabel.Name = "SrchLabel";
			// 
			// mOK
			// 
			this.mOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.mOK, "mOK");
			this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOK.Name = "mOK";
			this.mOK.UseVisualStyleBackColor = true;
			this.mOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// mCancel
			// 
			this.mCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.mCancel, "mCancel");
			this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancel.Name = "mCancel";
			this.mCancel.UseVisualStyleBackColor = true;
			// 
			// mSchedule
			// 
			this.mSchedule.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.mSchedule, "mSchedule");
			this.mSchedule.Name = "mSchedule";
			this.mSchedule.UseVisualStyleBackColor = true;
			this.mSchedule.Click += new System.EventHandler(this.Schedule_Click);
			// 
			// mProductList
			// 
			resources.ApplyResources(this.mProductList, "mProductList");
			this.mProductList.AutoArrange = false;
			this.mProductList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mEnableHdr,
            this.mProductHdr,
            this.mDownloadHdr});
			this.mProductList.FullRowSelect = true;
			this.mProductList.HideSelection = false;
			this.mProductList.MultiSelect = false;
			this.mProductList.Name = "mProductList";
			this.mProductList.OwnerDraw = true;
			this.mProductList.ShowGroups = false;
			this.mProductList.SmallImageList = this.mHeaderImageList;
			this.mProductList.UseCompatibleStateImageBehavior = false;
			this.mProductList.View = System.Windows.Forms.View.Details;
			this.mProductList.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.ProductList_DrawColumnHeader);
			this.mProductList.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.ProductList_DrawItem);
			this.mProductList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ProductList_MouseUp);
			this.mProductList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ProductList_ColumnClick);
			this.mProductList.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.ProductList_ColumnWidthChanging);
			this.mProductList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ProductList_MouseMove);
			this.mProductList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ProductList_MouseDown);
			this.mProductList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.ProductList_ItemSelectionChanged);
			this.mProductList.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.ProductList_DrawSubItem);
			this.mProductList.MouseEnter += new System.EventHandler(this.ProductList_MouseEnter);
			this.mProductList.MouseLeave += new System.EventHandler(this.ProductList_MouseLeave);
			// 
			// mEnableHdr
			// 
			resources.ApplyResources(this.mEnableHdr, "mEnableHdr");
			// 
			// mProductHdr
			// 
			resources.ApplyResources(this.mProductHdr, "mProductHdr");
			// 
			// mDownloadHdr
			// 
			resources.ApplyResources(this.mDownloadHdr, "mDownloadHdr");

            //DEV12 - code to stop a blank column header by resizing the enabled column
            mProductList.AutoResizeColumns(ColumnHeaderAutoResizeStyle.None);

			// 
			// mHeaderImageList
			// 
			this.mHeaderImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mHeaderImageList.ImageStream")));
			this.mHeaderImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.mHeaderImageList.Images.SetKeyName(0, "Ascend.png");
			this.mHeaderImageList.Images.SetKeyName(1, "Descend.png");
			// 
			// mUpdate
			// 
			this.mUpdate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.mUpdate, "mUpdate");
			this.mUpdate.Name = "mUpdate";
			this.mUpdate.UseVisualStyleBackColor = true;
			this.mUpdate.Click += new System.EventHandler(this.Update_Click);
			// 
			// mSearch
			// 
			resources.ApplyResources(this.mSearch, "mSearch");
			this.mSearch.Name = "mSearch";
			this.mSearch.TextChanged += new System.EventHandler(this.SearchEdit_TextChanged);
			this.mSearch.MouseEnter += new System.EventHandler(this.SearchEdit_MouseEnter);
			// 
			// mSizeLabel
			// 
			resources.ApplyResources(this.mSizeLabel, "mSizeLabel");
			this.mSizeLabel.Name = "mSizeLabel";
			// 
			// mCategoryList
			// 
			this.mCategoryList.AutoArrange = false;
			this.mCategoryList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mCategoryHdr});
			this.mCategoryList.FullRowSelect = true;
			this.mCategoryList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.mCategoryList.HideSelection = false;
			resources.ApplyResources(this.mCategoryList, "mCategoryList");
			this.mCategoryList.Name = "mCategoryList";
			this.mCategoryList.UseCompatibleStateImageBehavior = false;
			this.mCategoryList.View = System.Windows.Forms.View.Details;
			this.mCategoryList.SelectedIndexChanged += new System.EventHandler(this.CategoryList_SelectedIndexChanged);
			this.mCategoryList.MouseEnter += new System.EventHandler(this.CategoryList_MouseEnter);
			this.mCategoryList.MouseLeave += new System.EventHandler(this.CategoryList_MouseLeave);
			// 
			// mCategoryHdr
			// 
			resources.ApplyResources(this.mCategoryHdr, "mCategoryHdr");
			// 
			// mProductInfo
			// 
            this.mProductInfo.IsWebBrowserContextMenuEnabled = false;
            resources.ApplyResources(this.mProductInfo, "mProductInfo");
			this.mProductInfo.Name = "mProductInfo";
			this.mProductInfo.TabStop = false;
			this.mProductInfo.Url = new System.Uri("", System.UriKind.Relative);
			this.mProductInfo.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.ProductInfo_Navigating);
			// 
			// mImageList
			// 
			this.mImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mImageList.ImageStream")));
			this.mImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.mImageList.Images.SetKeyName(0, "arrow_down_green.png");
			this.mImageList.Images.SetKeyName(1, "close_16x16.png");
			// 
			// mInfoBorder
			// 
			this.mInfoBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.mInfoBorder, "mInfoBorder");
			this.mInfoBorder.Name = "mInfoBorder";
			// 
			// mUpdateLabel
			// 
			resources.ApplyResources(this.mUpdateLabel, "mUpdateLabel");
			this.mUpdateLabel.CausesValidation = false;
			this.mUpdateLabel.Name = "mUpdateLabel";
			// 
			// mHelp
			// 
			this.mHelp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.mHelp, "mHelp");
			this.mHelp.CausesValidation = false;
			this.mHelp.Name = "mHelp";
			this.mHelp.UseVisualStyleBackColor = true;
			this.mHelp.Click += new System.EventHandler(this.Help_Click);
			// 
			// mWideImageList
			// 
			this.mWideImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mWideImageList.ImageStream")));
			this.mWideImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.mWideImageList.Images.SetKeyName(0, "New-icon.png");
			// 
			// ManagerForm
			// 
			this.AcceptButton = this.mOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.mCancel;
			this.Controls.Add(this.mHelp);
			this.Controls.Add(this.mUpdateLabel);
			this.Controls.Add(this.mProductInfo);
			this.Controls.Add(this.mCategoryList);
			this.Controls.Add(this.mSizeLabel);
			this.Controls.Add(SrchLabel);
			this.Controls.Add(this.mSearch);
			this.Controls.Add(this.mUpdate);
			this.Controls.Add(this.mProductList);
			this.Controls.Add(this.mSchedule);
			this.Controls.Add(this.mCancel);
			this.Controls.Add(this.mOK);
			this.Controls.Add(this.mInfoBorder);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManagerForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ManagerForm_Layout);
			this.ResumeLayout(false);
			this.PerformLayout();

            this.MouseEnter += new System.EventHandler(ManagerForm_MouseEnter);
		}
		#endregion

		unsafe void ManagerForm_Layout(object sender, LayoutEventArgs e)
		{
            // Scale of the display relative to standard size; each margin and width below is
            // multiplied by it.
            double dpiFactor = NativeHelpers.GetDpiFactor(Handle.ToInt32());

            // note that these are "magic numbers" based on where the early UED wants the screen
            // elements to start or how wide they should be... NOT based on control sies
            int ARBrowserInterval = (Int32)(dpiFactor * 12);
            // Gap between neighbouring controls; the larger interval above is the outer window
            // margin.
            int ARControlSep = (Int32)(dpiFactor * 6);

            // Column widths scale with the display; at factor 1.5 they become 292, 67, 322 and
            // 120, the int casts dropping fractions.
            mCategoryHdr.Width = (Int32)(195 * dpiFactor);
            mEnableHdr.Width = (Int32)(45 * dpiFactor);
            mProductHdr.Width = (Int32)(215 * dpiFactor);
            mDownloadHdr.Width = (Int32)(80 * dpiFactor);

            // layout the top part of the window (category, product list, update button, etc.)
            // this has to happen first because the bottom part depends on this
            mCategoryList.Left = (Int32)(dpiFactor * 12);
            // The category list fills the top half below its top edge: a 600 px client with top 40
            // gives height 260.
            mCategoryList.Height = ClientSize.Height / 2 - mCategoryList.Top;
            mProductList.Left = mCategoryList.Right + ARControlSep;
            mProductList.Height = mCategoryList.Height;
            // The product list sits beside the category list and stretches to the right margin.
            mProductList.Width = ClientSize.Width - ARBrowserInterval - mProductList.Left;

            // layout the bottom part of the window (description, update text/button, etc.)
            mInfoBorder.Left = ARBrowserInterval;
            mInfoBorder.Top = mProductList.Bottom + ARControlSep;
            // The description border fills the rest, leaving room at the bottom for the update
            // button, its label and the margins.
            mInfoBorder.Height = ClientSize.Height -
                (mUpdate.Height + mUpdateLabel.Height + ARBrowserInterval + ARControlSep * 2) - mInfoBorder.Top;
            mInfoBorder.Width = ClientSize.Width - ARBrowserInterval * 2;

            // The browser sits 2 px inside the border on each side, so it loses 4 px in each
            // dimension.
            mProductInfo.Left = mInfoBorder.Left + (int)(2);
            mProductInfo.Top = mInfoBorder.Top + (int)(2);
            mProductInfo.Height = mInfoBorder.Height - (int)(2) * 2;
            mProductInfo.Width = mInfoBorder.Width - (int)(2) * 2;
		}

		/// <summary>
		/// Does nothing; ProductList_MouseLeave calls it after repainting.
		/// </summary>
		private void ManagerForm_MouseEnter(object sender, EventArgs e)
		{

		}

		// product list
		private void ProductList_DrawItem(object sender,
			DrawListViewItemEventArgs e)
		{
			// Paints only the row background; the cells are drawn in ProductList_DrawSubItem.
			SolidBrush backgroundColor = null;

			// Custom drawing
			if (e.Item.Selected)
			{
				// A selected row shows the highlight colour when the list has focus, and the
				// button face otherwise, so the selection stays visible unfocused.
				KnownColor colorKind = KnownColor.ButtonFace;
				if (mProductList.Focused)
				{
					colorKind = KnownColor.Highlight;
				}

				backgroundColor = new SolidBrush(Color.FromKnownColor(colorKind));
				e.Graphics.FillRectangle(backgroundColor, e.Bounds);
				if (backgroundColor != null) { backgroundColor.Dispose(); }
			}
			else
			{
				// Even rows get the window colour and odd rows the button face: rows 0 and 2 are
				// light, row 1 is shaded.
				bool zebraStriping = e.ItemIndex % 2 == 0 ? true : false;
				KnownColor colorKind = zebraStriping ? KnownColor.Window : KnownColor.ButtonFace;

				backgroundColor = new SolidBrush(Color.FromKnownColor(colorKind));
				e.Graphics.FillRectangle(backgroundColor, e.Bounds);
				if (backgroundColor != null) { backgroundColor.Dispose(); }
			}
		}

		// product list
		private void ProductList_DrawSubItem(object sender,
			DrawListViewSubItemEventArgs e)
		{
			ProductInfo product = (ProductInfo)(e.Item.Tag);

            int ARStringOffset = 10;
            int ARPositionOffset = 6;

			// The pointer is read at paint time, so the hot look follows the pointer even during
			// repaints not caused by mouse events.
			Point cursorPos = Cursor.Position;
			Point posInLv = mProductList.PointToClient(cursorPos);

			if (e.ColumnIndex == (int)ColumnIndex.kEnableColumnIdx)
			{
				if (product.mHasEnable)
				{
					CheckBoxState glyphState = CheckBoxState.UncheckedNormal;
					Point p = new Point();
					Size glyphSize = new Size();

					bool inButton = product.mEnableBtnRect.Contains(posInLv);
					// True when the current left press began on this row's checkbox.
					bool capturePressed = (mMouseCapture.mIndex == e.Item.Index && mMouseCapture.mEnable);
					// While pressed, the glyph looks pressed only while the pointer is still
					// inside; dragging off shows hot, matching MouseUp, which toggles only on
					// release inside.
					if (capturePressed)
					{
						if (product.mCheckEnable)
						{
							if (inButton)
							{
								glyphState = CheckBoxState.CheckedPressed;
							}
							else
							{
								glyphState = CheckBoxState.CheckedHot;
							}
						}
						else
						{
							if (inButton)
							{
								glyphState = CheckBoxState.UncheckedPressed;
							}
							else
							{
								glyphState = CheckBoxState.UncheckedHot;
							}
						}
					}
					else
					{
						if (product.mCheckEnable)
						{
							// Hover shows hot only when no press is under way, so another row's
							// press does not light this one.
							if ((inButton) && (!mMouseCapture.IsStateSet()))
							{
								glyphState = CheckBoxState.CheckedHot;
							}
							else
							{
								glyphState = CheckBoxState.CheckedNormal;
							}
						}
						else
						{
							if ((inButton) && (!mMouseCapture.IsStateSet()))
							{
								glyphState = CheckBoxState.UncheckedHot;
							}
							else
							{
								glyphState = CheckBoxState.UncheckedNormal;
							}
						}
					}

					glyphSize = System.Windows.Forms.CheckBoxRenderer.GetGlyphSize(e.Graphics, glyphState);
					// Centres the glyph vertically and uses the same gap as its left margin, e.g.
					// a 20 px row and 13 px glyph give Y = top + 3 and X = left + 3.
					p.Y = e.Bounds.Top + (e.Bounds.Height - glyphSize.Height) / 2;
					p.X = e.Bounds.Left + p.Y - e.Bounds.Top;

					System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(e.Graphics, p, glyphState);

					Rectangle rectButton = new Rectangle(p, glyphSize);
					// The painted rectangle is stored so mouse handlers hit-test against exactly
					// what was drawn.
					product.mEnableBtnRect = rectButton;
				}
			}
			else if (e.ColumnIndex == (int)ColumnIndex.kDownloadColumnIdx)
			{
				if (product.mHasDownload)
				{
					string downloadButtonString = null;
					PushButtonState downloadButtonState = PushButtonState.Normal;

					bool inButton = product.mDownloadBtnRect.Contains(posInLv);
					bool capturePressed = (mMouseCapture.mIndex == e.Item.Index && mMouseCapture.mDownload);
					int imageIndex = (int)0;

					// Any support flag other than kNoSupport disables the button, and the mouse
					// handlers ignore clicks on it.
					if (product.mSupportFlags != ProductInfo.SupportFlags.kNoSupport)
					{
						downloadButtonState = PushButtonState.Disabled;
					}
					else
					{
						if (capturePressed)
						{
							if (inButton)
							{
								downloadButtonState = PushButtonState.Pressed;
							}
							else
							{
								downloadButtonState = PushButtonState.Hot;
							}
						}
						else
						{
							if ((inButton) && (!mMouseCapture.IsStateSet()))
							{
								downloadButtonState = PushButtonState.Hot;
							}
							else
							{
								downloadButtonState = PushButtonState.Normal;
							}
						}
					}
					
					// A marked product shows the cancel icon (index 1) with the queued caption;
					// otherwise icon 0 with an update caption if installed, or an install caption
					// if not.
					if (product.mCheckDownload)
					{
						// This is a "cancel" icon
						imageIndex = (Int32)1;

						downloadButtonString = kQueuedDownload;
					}
					else
					{
						imageIndex = (Int32)0;

						if (product.mIsInstalled)
						{
							downloadButtonString = kUpdateDownload;
						}
						else
						{
							downloadButtonString = kInstallDownload;
						}
					}

					TextFormatFlags flags = TextFormatFlags.VerticalCenter;
					Point imagePosition = new Point();

					// reposition "update" icon to be a little closer to the label
					imagePosition.X = e.Bounds.Right - mImageList.ImageSize.Width - ARPositionOffset;
					// The icon is right-aligned in the cell with a 6 px gap and centred
					// vertically.
					imagePosition.Y = e.Bounds.Top + (e.Bounds.Height - mImageList.ImageSize.Height) / 2;

					ButtonRenderer.DrawButton(e.Graphics, e.Bounds, downloadButtonString, this.Font, flags, false, downloadButtonState);
					mImageList.Draw(e.Graphics, imagePosition.X, imagePosition.Y, imageIndex);

					// The whole cell is the download button's hit area.
					product.mDownloadBtnRect = e.Bounds;
				}
			}
			else if (e.ColumnIndex == (int)ColumnIndex.kProductColumnIdx)
			{
				KnownColor colorKind = KnownColor.WindowText;

				// Text turns to the highlight text colour only when the row is selected and the
				// list has focus, matching DrawItem's background.
				if (mProductList.Focused && e.Item.Selected)
				{
					colorKind = KnownColor.HighlightText;
				}

				StringFormat drawFormat = new StringFormat();
				SolidBrush textBrush = new SolidBrush(Color.FromKnownColor(colorKind));
				Rectangle r = new Rectangle(e.Bounds.Location, e.Bounds.Size);

				drawFormat.FormatFlags = StringFormatFlags.NoWrap;
				drawFormat.Alignment = System.Drawing.StringAlignment.Near;
				drawFormat.LineAlignment = StringAlignment.Center;
				drawFormat.Trimming = StringTrimming.EllipsisCharacter;

                // indent the string because it looks better
                r.X += ARStringOffset;

				RectangleF rf = r;

				e.Graphics.DrawString(e.SubItem.Text, this.Font, textBrush, rf, drawFormat);
				textBrush.Dispose();
				drawFormat.Dispose();

				// need to know width of drawn product string so that the "new" icon
				// can be appended to the right place
				SizeF stringSize = e.Graphics.MeasureString(e.SubItem.Text, this.Font);

				if (product.mIsNew)
				{
					Point p = new Point();
					// The new badge follows the text: left 0 and text width 100 put it at X = 0 +
					// 10 + 100 + 6 = 116.
					p.X = e.Bounds.Left + ARStringOffset + Convert.ToInt32(stringSize.Width) + ARPositionOffset;
					p.Y = e.Bounds.Top + (e.Bounds.Height - mWideImageList.ImageSize.Height) / 2;

					// The badge is skipped when it would run past the cell's right edge.
					if ((p.X + mWideImageList.ImageSize.Width) <= e.Bounds.Right)
					{
						mWideImageList.Draw(e.Graphics, (Int32)p.X, (Int32)p.Y, (Int32)0);
					}
				}
			}
		}

		// product list
		private void ProductList_DrawColumnHeader(object sender,
			DrawListViewColumnHeaderEventArgs e)
		{
			// Draws the header text at its measured width with the sort arrow just after it,
			// instead of the default layout.
			TextFormatFlags flags = TextFormatFlags.VerticalCenter;
			int imageIndex = e.Header.ImageIndex;

            Size maxStringBoundary = new Size(e.Bounds.Size.Width, e.Bounds.Size.Height);
            Size textSize = System.Windows.Forms.TextRenderer.MeasureText(e.Graphics, e.Header.Text, this.Font, maxStringBoundary, flags);
            Point localTopLeft = new Point();

			Rectangle textRect = e.Bounds;
			Rectangle imageRect = textRect;
			//DEV12 - make sure the field has room for its title and that it is not blank
			textRect.Width = (Int32)(textSize.Width+4);
			
            imageRect.Width = e.Header.ImageList.ImageSize.Width;
			imageRect.Height = e.Header.ImageList.ImageSize.Height;
			imageRect.X = textRect.Right + 1;
            // The arrow is centred within the header height.
            imageRect.Y = (textRect.Height - imageRect.Height) / 2;
            localTopLeft.X = textRect.Left;
			// The text is centred vertically using the font height.
			localTopLeft.Y = textRect.Top + (textRect.Height - this.Font.Height) / 2;

			e.DrawBackground();

			System.Drawing.Color ffc = System.Drawing.Color.FromKnownColor(KnownColor.ControlText);
			System.Drawing.Point loc = localTopLeft;

			TextRenderer.DrawText(e.Graphics, e.Header.Text, this.Font, 
                loc, ffc, flags);
			// ImageIndex is set only by ProductList_ColumnClick (0 ascending, 1 descending) and is
			// -1 on other columns, so only the sorted column gets an arrow.
			if (imageIndex >= 0)
			{
				e.Header.ImageList.Draw(e.Graphics, imageRect.X, imageRect.Y, imageIndex);
			}
		}

		// product list
		private void ProductList_MouseUp(object sender,
			MouseEventArgs e)
		{
			ListViewHitTestInfo info = null;
			ListViewItem item = null;
			ListViewItem.ListViewSubItem subItem = null;
			ProductInfo product = null;

			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			// Acts only after a left press was captured by ProductList_MouseDown.
			if (mMouseCapture.IsStateSet())
			{
				// Repaints the captured button so it drops its pressed look.
				if ((mMouseCapture.mIndex >= 0) && (mMouseCapture.mIndex < mProductList.Items.Count))
				{
					ProductInfo selectedProduct = (ProductInfo)(mProductList.Items[mMouseCapture.mIndex].Tag);
					if (selectedProduct != null)
					{
						if (mMouseCapture.mEnable)
							mProductList.Invalidate(selectedProduct.mEnableBtnRect);

						if (mMouseCapture.mDownload)
							mProductList.Invalidate(selectedProduct.mDownloadBtnRect);
					}
				}

				info = mProductList.HitTest(e.Location);
				if ((info != null) && (info.Item != null) && (info.SubItem != null))
				{
					item = info.Item;
					subItem = info.SubItem;
					product = (ProductInfo)(info.Item.Tag);
					if (product == null)
					{
						return;
					}

					// Toggles only when release lands on the same row's checkbox that the press
					// started on.
					if (subItem.Name == kEnableColumn && product.mHasEnable)
					{
						bool matchingEnable = (mMouseCapture.mIndex == item.Index && mMouseCapture.mEnable);
						bool inEnable = product.mEnableBtnRect.Contains(e.Location);
						if (matchingEnable && inEnable)
						{
							int val = product.mCheckEnable ? 0 : 1;
							product.mCheckEnable = val > 0 ? true : false;

							Rectangle r = subItem.Bounds;
							mProductList.Invalidate(r);
						}
					}
					// The download toggle also requires a supported product, as in MouseDown.
					if (subItem.Name == kDownloadColumn &&
						product.mHasDownload &&
						product.mSupportFlags == ProductInfo.SupportFlags.kNoSupport)
					{
						bool matchingDownload = (mMouseCapture.mIndex == item.Index && mMouseCapture.mDownload);
						bool inDownload = product.mDownloadBtnRect.Contains(e.Location);
						if (matchingDownload && inDownload)
						{
							int val = product.mCheckDownload ? 0 : 1;
							product.mCheckDownload = val > 0 ? true : false;

							Rectangle r = subItem.Bounds;
							mProductList.Invalidate(r);

							// Keeps the running totals in step: marking 2 MB and then 512 KB gives
							// two downloads of 2.5 MB; unmarking the first leaves one of 512 KB.
							if (product.mCheckDownload)
							{
								mNumDownloads++;
								mDownloadSize += product.mSize;
							}
							else
							{
								mNumDownloads--;
								mDownloadSize -= product.mSize;
							}
							UpdateDownloadText();
						}
					}
				}

				// Capture is cleared on every left release, wherever it lands.
				mMouseCapture.mIndex = -1;
				mMouseCapture.mEnable = false;
				mMouseCapture.mDownload = false;
			}
		}

		// product list
		private void ProductList_MouseDown(object sender,
			MouseEventArgs e)
		{
			ListViewHitTestInfo info = null;
			ListViewItem item = null;
			ListViewItem.ListViewSubItem subItem = null;
			ProductInfo product = null;

			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			info = mProductList.HitTest(e.Location);

			// Starts empty, so a press off any item clears the capture.
			ProductState newState = new ProductState();
			newState.mIndex = -1;
			newState.mEnable = false;
			newState.mDownload = false;

			if ((info != null) && (info.Item != null) && (info.SubItem != null))
			{
				item = info.Item;
				subItem = info.SubItem;
				product = (ProductInfo)(info.Item.Tag);
				if (product == null)
				{
					// A row without a product tag returns without updating mMouseCapture.
					return;
				}

				bool inEnable = false;
				bool inDownload = false;

				if (subItem.Name == kEnableColumn && product.mHasEnable)
				{
					inEnable = product.mEnableBtnRect.Contains(e.Location);
					if (inEnable)
					{
						mProductList.Invalidate(product.mEnableBtnRect);
					}
				}

				if (subItem.Name == kDownloadColumn &&
					product.mHasDownload && 
					product.mSupportFlags == ProductInfo.SupportFlags.kNoSupport) // not supported? can't mark for download
				{
					inDownload = product.mDownloadBtnRect.Contains(e.Location);
					if (inDownload)
					{
						mProductList.Invalidate(product.mDownloadBtnRect);
					}
				}

				// A press anywhere on a row records that row, but only a press inside a button
				// sets its flag, so MouseUp toggles only in that case.
				newState.mIndex = item.Index;
				newState.mEnable = inEnable;
				newState.mDownload = inDownload;
			}

			mMouseCapture = newState;
		}

		// product list
		private void ProductList_MouseMove(object sender,
			MouseEventArgs e)
		{
			ProductInfo product = null;

			ProductState newState = new ProductState();
			newState.mIndex = -1;
			newState.mEnable = false;
			newState.mDownload = false;

			ListViewHitTestInfo info = mProductList.HitTest(e.Location);
			if ((info != null) && (info.Item != null) && (info.SubItem != null) && (info.Item.Tag != null))
			{
				product = (ProductInfo)(info.Item.Tag);
				newState.mIndex = info.Item.Index;
				newState.mEnable = (info.SubItem.Name == kEnableColumn && product.mHasEnable &&
					product.mEnableBtnRect.Contains(e.Location));
				newState.mDownload = (info.SubItem.Name == kDownloadColumn && product.mHasDownload &&
					product.mDownloadBtnRect.Contains(e.Location));
			}

			// Unchanged hover means nothing to repaint.
			if ((newState.mIndex == mMouseHover.mIndex) && (newState.mEnable == mMouseHover.mEnable) &&
				(newState.mDownload == mMouseHover.mDownload))
			{
				return;
			}

			// repaint the button that was hot and the one that becomes hot
			if (mMouseHover.IsStateSet() && (mMouseHover.mIndex < mProductList.Items.Count))
			{
				ProductInfo oldProduct = (ProductInfo)(mProductList.Items[mMouseHover.mIndex].Tag);
				if (oldProduct != null)
				{
					if (mMouseHover.mEnable)
						mProductList.Invalidate(oldProduct.mEnableBtnRect);

					if (mMouseHover.mDownload)
						mProductList.Invalidate(oldProduct.mDownloadBtnRect);
				}
			}
			if (newState.mEnable)
				mProductList.Invalidate(product.mEnableBtnRect);

			if (newState.mDownload)
				mProductList.Invalidate(product.mDownloadBtnRect);

			// The new hover is saved for the next move and for MouseLeave.
			mMouseHover = newState;
		}

		// product list
		private void ProductList_MouseEnter(object sender, EventArgs e)
		{

		}

		// product list
		private void ProductList_MouseLeave(object sender, EventArgs e)
		{
			ProductInfo product = null;

			// Repaints the last hot button so it loses its hot look; mMouseHover itself is left as
			// it was.
			if (mMouseHover.IsStateSet() &&
				(mMouseHover.mIndex >= 0) &&
				(mMouseHover.mIndex < mProductList.Items.Count))
			{
				product = (ProductInfo)(mProductList.Items[mMouseHover.mIndex].Tag);
				if (product != null)
				{
					if (mMouseHover.mEnable)
						mProductList.Invalidate(product.mEnableBtnRect);

					if (mMouseHover.mDownload)
						mProductList.Invalidate(product.mDownloadBtnRect);
				}
			}

			ManagerForm_MouseEnter(sender, e);
		}

		// product list
		private void ProductList_ItemSelectionChanged(object sender,
			ListViewItemSelectionChangedEventArgs e)
		{
			// Returns while another handler is rebuilding or sorting the list.
			if (mSuppressSearchCategoryInteraction == true)
			{
				return;
			}

			mSuppressSearchCategoryInteraction = true;

			// Shows the newly selected product's page, or a blank page when the selection is
			// cleared.
			UpdateProductInfo();

			mSuppressSearchCategoryInteraction = false;
		}

		// product list
		private void ProductList_ColumnClick(object sender,
			ColumnClickEventArgs e)
		{
			// Any ItemSelectionChanged raised while re-sorting returns early.
			mSuppressSearchCategoryInteraction = true;

			ColumnIndex targetColumn = (ColumnIndex)(e.Column);

			int val = mSortAscend ? 1 : 0;
			int newImageIndex = -1;

			// Clicking the sorted column again flips the direction; a new column starts ascending,
			// so two clicks on Product give ascending, then descending.
			if (mCurrentColumn == targetColumn)
			{
				val = mSortAscend ? 0 : 1;
				mSortAscend = val > 0 ? true : false;
			}
			else
			{
				mSortAscend = true;
			}

			newImageIndex = mSortAscend ? 0 : 1;

			// Removes the arrow from the column sorted before.
			if ((mCurrentColumn > ColumnIndex.kInvalidColumnIdx) && (mCurrentColumn < ColumnIndex.kEndColumnIdx))
			{
				mProductList.Columns[(int)mCurrentColumn].ImageIndex = -1;
			}

			if ((targetColumn > ColumnIndex.kInvalidColumnIdx) && (targetColumn < ColumnIndex.kEndColumnIdx))
			{
				mProductList.Columns[e.Column].ImageIndex = newImageIndex;
			}

			mCurrentColumn = targetColumn;

			// Assigning a new comparer re-sorts the list by the clicked column and direction.
			mProductList.ListViewItemSorter = new ProductListComparer(e.Column, mSortAscend);

			mSuppressSearchCategoryInteraction = false;
		}

		// product list
		private void ProductList_ColumnWidthChanging(object sender,
			ColumnWidthChangingEventArgs e)
		{
			// The enable and download columns keep fixed widths and cannot be dragged; the product
			// column resizes freely.
			int column0Width = 45;
			int column2Width = 80;

			if (e.ColumnIndex == 0)
			{
				e.NewWidth = column0Width;
				e.Cancel = true;
			}
			else if (e.ColumnIndex == 2)
			{
				e.NewWidth = column2Width;
				e.Cancel = true;
			}
		}

		// category list
		private void CategoryList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (mSuppressSearchCategoryInteraction == true)
			{
				return;
			}

			mSuppressSearchCategoryInteraction = true;

			// Rebuilds by category and clears the search text; the flag stops the TextChanged from
			// filtering again.
			UpdateProducts(true);

			mSuppressSearchCategoryInteraction = false;
		}

		// category list
		private void CategoryList_MouseEnter(object sender, EventArgs e)
		{

		}

		// category list
		private void CategoryList_MouseLeave(object sender, EventArgs e)
		{

		}

		// search edit
		private void SearchEdit_TextChanged(object sender, EventArgs e)
		{
			if (mSuppressSearchCategoryInteraction == true)
			{
				return;
			}

			mSuppressSearchCategoryInteraction = true;

			// Filters by search text across all categories and clears the category selection; the
			// flag turns away the selection event that raises.
			UpdateProducts(false);

			mSuppressSearchCategoryInteraction = false;
		}

		// search edit
		private void SearchEdit_MouseEnter(object sender, EventArgs e)
		{

		}

		// schedule button
		private unsafe void Schedule_Click(object sender, EventArgs e)
		{
			// The button is already disabled without settings rights; this check covers any other
			// way the click could arrive.
			if (mAllowSettings)
			{
				ManagerInterface.Get(mHost).ShowScheduleSettings();
			}
		}

		// update button
		private unsafe void Update_Click(object sender, EventArgs e)
		{
			// Shows the host's update check result in the label through the format string.
			mUpdateLabel.Text = String.Format(kUpdateText, ManagerInterface.Get(mHost).CheckForUpdates());
		}

		// help button
		private unsafe void Help_Click(object sender, EventArgs e)
		{
			ManagerInterface.Get(mHost).ShowHelp();
		}

		// ok button
		private void OK_Click(object sender, EventArgs e)
		{
			// Sends enable states first, then download requests; the button's DialogResult closes
			// the form after this handler.
			TransferEnableProducts();
			TransferDownloadProducts();
		}

		// product info
		private void ProductInfo_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			string TARGET_STRING = null;

			// "about:blank" is what we need to listen for to find a link click (via mouse OR keyboard)
			TARGET_STRING = "about:blank";
			// Any navigation other than about:blank (a link click) is cancelled; http and https
			// links open with the system's default handler, and other schemes are dropped.
			if (e.Url.AbsoluteUri != TARGET_STRING)
			{
				e.Cancel = true;
				if (e.Url.IsAbsoluteUri &&
					(e.Url.Scheme == Uri.UriSchemeHttp || e.Url.Scheme == Uri.UriSchemeHttps))
				{
					System.Diagnostics.Process.Start(e.Url.AbsoluteUri);
				}
			}
			else if (mFirstBlankNav)
			{
				// WinForms 1.0 will navigate to "about:blank", and thusly prevent
				// html innerText from inserting a string. It is the initialization!
				mFirstBlankNav = false;
				// Cancelling only this first blank navigation lets the page text set through
				// DocumentText be shown.
				e.Cancel = true;
			}
		}
	}
}
