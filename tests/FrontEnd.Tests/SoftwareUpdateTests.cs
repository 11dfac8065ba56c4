/*
 * Tests the software update manager window that UpdateHost builds from a catalog XML, which the
 * constructor writes to a temp file. Each test calls Open first, because Find, Row and Raise all
 * read mForm. The tests then drive the window in three ways: through controls found by name,
 * through the form's Testing_ members, or by invoking its private event handlers through
 * reflection. Results are checked in the product list, the labels and the host's Log, which
 * records each request the form makes of the host.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Host;
using SoftwareUpdate;
using Xunit;

namespace FrontEnd.Tests
{
    [Collection("WinForms")]
    public class SoftwareUpdateTests : IDisposable
    {
        /// <summary>
        /// Two plain categories and one custom one, plus four products whose sizes are in bytes.
        /// For example, 3145728 bytes is 3.0 MB and 524288 bytes is 512 KB, which the download test
        /// relies on.
        /// </summary>
        const string Catalog = @"<catalog>
  <category name='Acquisition' />
  <category name='Analysis' />
  <category name='My tools' custom='true' />
  <product id='11111111-0000-0000-0000-000000000001' name='Data Recorder' category='Acquisition' size='3145728' installed='true' download='true' enable='on'>recorder page</product>
  <product id='11111111-0000-0000-0000-000000000002' name='Spectrum Analyzer' category='Analysis' size='524288' new='true' download='true' enable='off'>spectrum page</product>
  <product id='11111111-0000-0000-0000-000000000003' name='Legacy Exporter' category='Analysis' size='1048576' download='true' support='kNotSupported'>legacy page</product>
  <product id='11111111-0000-0000-0000-000000000004' name='Macro Toolkit' category='My tools' size='2097152' installed='true' enable='on'>macro page</product>
</catalog>";

        /// <summary>
        /// GetTempFileName creates an empty file, and the constructor overwrites it with the
        /// catalog; Dispose deletes it.
        /// </summary>
        readonly string mFile = Path.GetTempFileName();
        readonly UpdateHost mHost;
        /// <summary>
        /// Stays null until Open runs, which is why Dispose uses ?. on it.
        /// </summary>
        ManagerForm mForm;

        public SoftwareUpdateTests()
        {
            File.WriteAllText(mFile, Catalog);
            // The file must outlive this call: the update test rewrites it after opening the form
            // and expects the host's answer to change.
            mHost = new UpdateHost(mFile);
        }

        public void Dispose()
        {
            mForm?.Dispose();
            File.Delete(mFile);
        }

        /// <summary>
        /// Showing the form and pumping messages lets it lay out and paint; the button rectangles
        /// that Row exposes are only set once the rows have been painted.
        /// </summary>
        ManagerForm Open(bool allowSettings = true)
        {
            mForm = mHost.CreateForm(allowSettings);
            mForm.Show();
            Application.DoEvents();
            return mForm;
        }

        /// <summary>
        /// Searches every descendant control and takes the first match, so a misspelt name fails
        /// with an index error rather than returning null.
        /// </summary>
        T Find<T>(string name) where T : Control => (T)mForm.Controls.Find(name, true)[0];

        ListView Products => Find<ListView>("mProductList");

        /// <summary>
        /// Maps a product name to its current row through the form, then reads the row's Tag. An
        /// unknown name gives index -1, and the Items indexer throws on it.
        /// </summary>
        ProductInfo Row(string name) => (ProductInfo)Products.Items[mForm.Testing_GetRowIndex(name)].Tag;

        /// <summary>
        /// Calls a private instance handler with the form as sender. An unknown handler name fails
        /// on the null MethodInfo, and any exception thrown by the handler arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        void Raise(string handler, EventArgs e) =>
            typeof(ManagerForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mForm, new object[] { mForm, e });

        // a left click (press and release) in the middle of a row's button, as painted
        void Click(Rectangle button)
        {
            // An empty rectangle means the button was never painted; clicking it would land at the
            // top-left corner instead.
            Assert.False(button.IsEmpty);
            var e = new MouseEventArgs(MouseButtons.Left, 1, button.X + button.Width / 2, button.Y + button.Height / 2, 0);
            // Down and up use the same point, so both events hit the same button.
            Raise("ProductList_MouseDown", e);
            Raise("ProductList_MouseUp", e);
        }

        /// <summary>
        /// Product names are read from the second column (SubItems[1]), not from the item's own
        /// text.
        /// </summary>
        string[] Names() => Products.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();

        /// <summary>
        /// Keeps only the entries that OK hands to the host, dropping page, help and schedule
        /// requests.
        /// </summary>
        string[] Handed() => mHost.Log.Where(l => l.StartsWith("enable") || l.StartsWith("download")).ToArray();

        [Fact]
        public void OpensWithTheHostsCategoriesAndProducts()
        {
            Open();
            var categories = Find<ListView>("mCategoryList");
            // Group 0 holds the plain categories and group 1 holds the one marked custom='true'.
            Assert.Equal(new[] { "Acquisition", "Analysis" }, categories.Groups[0].Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal(new[] { "My tools" }, categories.Groups[1].Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal(new[] { "Data Recorder", "Spectrum Analyzer", "Legacy Exporter", "Macro Toolkit" }, Names());
            Assert.True(Row("Spectrum Analyzer").mIsNew);
            // the check boxes and download buttons were painted where the rows have them
            Assert.False(Row("Data Recorder").mEnableBtnRect.IsEmpty);
            Assert.False(Row("Data Recorder").mDownloadBtnRect.IsEmpty);
            // Macro Toolkit has no download attribute, so no download button was painted for it.
            Assert.True(Row("Macro Toolkit").mDownloadBtnRect.IsEmpty);
        }

        [Fact]
        public void CategorySelectionFiltersTheProducts()
        {
            Open();
            Find<TextBox>("mSearch").Text = "Data";
            // Selecting category 1 (Analysis) shows only that category's products and clears the
            // search text.
            Find<ListView>("mCategoryList").Items[1].Selected = true;
            Assert.Equal(new[] { "Spectrum Analyzer", "Legacy Exporter" }, Names());
            Assert.Equal("", Find<TextBox>("mSearch").Text);
        }

        [Fact]
        public void SearchFiltersByNameAsTypedAndMayMatchNothing()
        {
            Open();
            Find<ListView>("mCategoryList").Items[2].Selected = true;
            // "an" matches only "Spectrum Analyzer", through its "An", so the match ignores case;
            // typing also clears the category selection, even though My tools was selected.
            Find<TextBox>("mSearch").Text = "an";
            Assert.Equal(new[] { "Spectrum Analyzer" }, Names());
            Assert.Empty(Find<ListView>("mCategoryList").SelectedItems);
            // The whole text is matched as one piece, so "analyzer x" finds nothing.
            Find<TextBox>("mSearch").Text = "analyzer x";
            Assert.Equal(0, mForm.Testing_GetNumberDisplayedProducts());
        }

        [Fact]
        public void HeaderClickSortsThenReversesAndMovesTheArrow()
        {
            Open();
            Raise("ProductList_ColumnClick", new ColumnClickEventArgs(1));
            Assert.Equal(new[] { "Data Recorder", "Legacy Exporter", "Macro Toolkit", "Spectrum Analyzer" }, Names());
            // ImageIndex 0 is the ascending arrow and 1 the descending arrow.
            Assert.Equal(0, Products.Columns[1].ImageIndex);
            Raise("ProductList_ColumnClick", new ColumnClickEventArgs(1));
            Assert.Equal(new[] { "Spectrum Analyzer", "Macro Toolkit", "Legacy Exporter", "Data Recorder" }, Names());
            Assert.Equal(1, Products.Columns[1].ImageIndex);
            Raise("ProductList_ColumnClick", new ColumnClickEventArgs(0));
            // Sorting by another column clears the old column's arrow to -1.
            Assert.Equal(-1, Products.Columns[1].ImageIndex);
            Assert.Equal(0, Products.Columns[0].ImageIndex);
            Assert.Equal(new[] { "Legacy Exporter", "Spectrum Analyzer", "Data Recorder", "Macro Toolkit" }, Names());
        }

        [Fact]
        public void EnableCheckBoxToggles()
        {
            Open();
            // Spectrum Analyzer starts with enable='off', so the first click turns it on and the
            // second turns it off again.
            Click(Row("Spectrum Analyzer").mEnableBtnRect);
            Assert.True(mForm.Testing_GetEnableState(mForm.Testing_GetRowIndex("Spectrum Analyzer")));
            Click(Row("Spectrum Analyzer").mEnableBtnRect);
            Assert.False(mForm.Testing_GetEnableState(mForm.Testing_GetRowIndex("Spectrum Analyzer")));
        }

        [Fact]
        public void DownloadButtonQueuesAndUnqueuesWithCountAndSize()
        {
            Open();
            var label = Find<Label>("mSizeLabel");
            Click(Row("Data Recorder").mDownloadBtnRect);
            Assert.True(Row("Data Recorder").mCheckDownload);
            Assert.Equal("1 product queued for download (3.0 MB)", label.Text);
            Click(Row("Spectrum Analyzer").mDownloadBtnRect);
            // 3145728 + 524288 = 3670016 bytes, shown as 3.5 MB.
            Assert.Equal("2 products queued for download (3.5 MB)", label.Text);
            Click(Row("Data Recorder").mDownloadBtnRect);
            Assert.False(Row("Data Recorder").mCheckDownload);
            // With only 524288 bytes left queued, the size switches to KB units: 512.0 KB.
            Assert.Equal("1 product queued for download (512.0 KB)", label.Text);
        }

        [Fact]
        public void UnsupportedProductCannotBeQueued()
        {
            Open();
            // Legacy Exporter has a download button but is marked kNotSupported, so clicking it
            // queues nothing and the label stays empty.
            Click(Row("Legacy Exporter").mDownloadBtnRect);
            Assert.False(Row("Legacy Exporter").mCheckDownload);
            Assert.Equal("", Find<Label>("mSizeLabel").Text);
        }

        [Fact]
        public void SelectingAProductAsksTheHostForItsPageOnce()
        {
            Open();
            Products.Items[1].Selected = true;
            Products.Items[0].Selected = true;
            Products.Items[1].Selected = true;
            // Going back to Spectrum Analyzer does not ask again, so only two page requests are
            // logged for three selections.
            Assert.Equal(new[] { "page: Spectrum Analyzer", "page: Data Recorder" }, mHost.Log);
        }

        [Fact]
        public void OkHandsEnableStatesThenDownloadsAndCancelHandsNothing()
        {
            Open();
            Click(Row("Spectrum Analyzer").mEnableBtnRect);
            Click(Row("Data Recorder").mDownloadBtnRect);
            // Cancel hands nothing over, even though an enable state and a download were both
            // changed.
            Find<Button>("mCancel").PerformClick();
            Assert.Empty(Handed());
            Find<Button>("mOK").PerformClick();
            // Only products with an enable attribute report a state, and all enable states come
            // before the downloads; Spectrum Analyzer is on because of the earlier click.
            Assert.Equal(new[] {
                "enable: Data Recorder = on", "enable: Spectrum Analyzer = on", "enable: Macro Toolkit = on",
                "download: Data Recorder (3145728 bytes)" }, Handed());
        }

        [Fact]
        public void ScheduleOpensTheHostsSettingsOnlyWhereAllowed()
        {
            Open(false);
            Find<Button>("mSchedule").PerformClick();
            // Calling the handler directly still does nothing when settings are not allowed, so
            // the button being disabled is not the only guard.
            Raise("Schedule_Click", EventArgs.Empty);
            Assert.Empty(mHost.Log);
            // Open replaces mForm, so the first form is disposed here or it would leak.
            mForm.Dispose();
            Open(true);
            Find<Button>("mSchedule").PerformClick();
            Assert.Equal(new[] { "schedule settings" }, mHost.Log);
        }

        [Fact]
        public void UpdateAsksTheHostToCheckNowAndShowsTheAnswer()
        {
            Open();
            // Rewrites the catalog on disk after the form opened; the label must reflect the
            // host's fresh check of the new file.
            File.WriteAllText(mFile, Catalog.Replace("new='true'", "installed='true'"));
            Find<Button>("mUpdate").PerformClick();
            Assert.Equal("Update check done: 2 update(s) available.", Find<Label>("mUpdateLabel").Text);
        }

        [Fact]
        public void HelpAsksTheHost()
        {
            Open();
            Find<Button>("mHelp").PerformClick();
            Assert.Equal(new[] { "help: update manager" }, mHost.Log);
        }

        [Fact]
        public void TestingInterfaceReadsAndSetsRows()
        {
            Open();
            Assert.Equal(4, mForm.Testing_GetNumberDisplayedProducts());
            // "Legacy" finds "Legacy Exporter", so a partial name is enough; a name that matches
            // nothing gives -1.
            int legacy = mForm.Testing_GetRowIndex("Legacy");
            Assert.Equal("Legacy Exporter", mForm.Testing_GetProductName(legacy));
            Assert.False(mForm.Testing_HasEnableCheckBox(legacy));
            // Legacy Exporter has no enable attribute, so it has no check box and setting its
            // enable state returns false.
            Assert.False(mForm.Testing_SetEnableState(legacy, true));
            Assert.True(mForm.Testing_HasDownloadButton(legacy));
            // Unlike a click, the testing setter does queue the unsupported product.
            Assert.True(mForm.Testing_SetDownloadState(legacy, true));
            Assert.True(mForm.Testing_GetDownloadState(legacy));
            Assert.True(mForm.Testing_SetEnableState(1, true));
            Assert.True(mForm.Testing_GetEnableState(1));
            Assert.Equal(-1, mForm.Testing_GetRowIndex("Nothing"));
        }

        [Fact]
        public void LayoutFollowsTheDpiFactor()
        {
            Open();
            double factor;
            using (Graphics g = Graphics.FromHwnd(mForm.Handle))
            {
                // The factor is relative to 96 DPI; at 144 DPI it is 1.5, so the 195-pixel column
                // is expected to be (int)292.5 = 292 pixels wide.
                factor = g.DpiX / 96.0;
            }
            var categories = Find<ListView>("mCategoryList");
            Assert.Equal((int)(195 * factor), categories.Columns[0].Width);
            Assert.Equal((int)(215 * factor), Products.Columns[1].Width);
            Assert.Equal((int)(12 * factor), categories.Left);
            // The two lists are 6 scaled pixels apart, with a 12-pixel margin on the outer edges.
            Assert.Equal(categories.Right + (int)(6 * factor), Products.Left);
            Assert.Equal(mForm.ClientSize.Width - (int)(12 * factor), Products.Right);
        }
    }
}
