using System.Windows;
using System.Windows.Controls;

namespace WPFControls {
    /// <summary>
    /// The grid control; its view model holds the data, selections and scrolling.
    /// </summary>
    public class RALDARENGrid : Control {
        private IADIGridViewModel mVM;

        static RALDARENGrid() {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( RALDARENGrid ), new FrameworkPropertyMetadata( typeof( RALDARENGrid ) ) );
        }

        public IADIGridViewModel VM {
            get { return mVM; }
            set { mVM = value; }
        }
    }
}
