using System.Windows.Controls;

namespace WPFControls {
    /// <summary>
    /// The grid control; its view model holds the data, selections and scrolling.
    /// </summary>
    public class RALDARENGrid : Control {
        private IADIGridViewModel mVM;

        public IADIGridViewModel VM {
            get { return mVM; }
            set { mVM = value; }
        }
    }
}
