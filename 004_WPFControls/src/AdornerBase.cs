using System.Windows;
using System.Windows.Documents;

namespace WPFControls {
    /// <summary>
    /// Base of the grid's adorners: an adorner over one element that keeps the grid it draws for.
    /// </summary>
    public class AdornerBase : Adorner {
        protected RALDARENGrid mGrid;

        public AdornerBase( RALDARENGrid grid, UIElement adornedElement )
        : base( adornedElement ) {
            mGrid = grid;
        }
    }
}
