/*
 * Base adorner for grid special regions. It keeps mouse-drag state and the grid's view model, maps
 * points to rows and columns through the view model's pixel maps, gives row and column pixel
 * offsets relative to cell 0, and builds a typeface from the grid's font on first use.
 */
using System.Windows.Media;
using System.Windows;

namespace WPFControls {
    public class SpecialRegionsAdornerBase : AdornerBase {
        // Defs for drag code
        protected bool mDragging;
        protected Point mDragStart;
        protected int mDraggedRegion;
        protected Vector mMouseDragDelta;
        protected IADIGridViewModel VM;

        // What state is the mouse in?
        protected bool mMouseOverGrid;
        protected DragOperation mDragOp;

        protected const double kHitDist = 9.0;

        public SpecialRegionsAdornerBase( RALDARENGrid grid, UIElement adornedElement )
        : base( grid, adornedElement ) {
            mGrid = grid;
            VM = mGrid.VM;

            mDraggedRegion = -1;
            mMouseOverGrid = false;
            IsClipEnabled = true;
        }

        protected void PointToRowCol( Point pos, out int row, out int col ) {
            row = VM.RowPixMap.PixToCell( pos.Y );
            col = VM.ColPixMap.PixToCell( pos.X );
        }

        /// <summary>
        /// Pixel offset of a column's left edge from column 0's left edge. RowToPixel does the same
        /// for rows.
        /// </summary>
        protected double ColumnToPixel( int col ) {
            return VM.ColPixMap.CellTopLeftToPix( col ) - VM.ColPixMap.CellTopLeftToPix( 0 );
        }

        protected double RowToPixel( int row ) {
            return VM.RowPixMap.CellTopLeftToPix( row ) - VM.RowPixMap.CellTopLeftToPix( 0 );
        }


        private Typeface mTypeface;
        /// <summary>
        /// Built once from the grid's font settings on first read and cached after that.
        /// </summary>
        protected Typeface Typeface {
            get {
                if( mTypeface == null )
                    mTypeface = new Typeface( mGrid.FontFamily, mGrid.FontStyle, mGrid.FontWeight, mGrid.FontStretch );
                return mTypeface;
            }
        }
    }
}
