/*
 * Grid selection view model. It stores a rectangle as start and end rows and columns, a focus cell
 * and a drag anchor. An end value of -1 means "through the last row or column", and the EndRow and
 * EndColumn getters resolve it. The property setters call Parent.OnSelChanged when the value
 * changes, clamp through EnsureValid, and then call CommitSelection. Bulk methods such as
 * SelectRows write the fields directly and commit once. Pixel properties go through the parent's
 * RowPixMap and ColPixMap, and subtract the scroll offset only for cells past the fixed rows or
 * columns. The derived class adds outline sizes, brushes and Grid placement, and Parent must be
 * set before most members are read.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows;

namespace WPFControls {
    public class RALDARENGridSelection : Control {
        static RALDARENGridSelection() {
            // Points the default style key at this type, so WPF looks for a theme style keyed to
            // it.
            DefaultStyleKeyProperty.OverrideMetadata( typeof( RALDARENGridSelection ), new FrameworkPropertyMetadata( typeof( RALDARENGridSelection ) ) );
        }
    }

    public class RALDARENGridSelectionViewModelBase : RALDARENViewModelBase, IADIGridSelectionViewModel {
        private int mSheet;
        protected const double kBorderPadding = 1;

        protected int mSelStartCol = 0;
        /// <summary>
        /// With start 0 and end -1, a new selection covers every column and every row from
        /// MinSelectionRow down.
        /// </summary>
        protected int mSelEndCol = -1;
        protected int mSelStartRow = 0;
        protected int mSelEndRow = -1;

        protected int mFocusCol;
        protected int mFocusRow;

        /// <summary>
        /// Drag anchor. Set by SelectRows, SelectColumns, SelectWholeRows, SelectWholeColumns,
        /// SelectAll and SetDragBeginCell, and read by DragRowSelectionTo and DragColumnSelectionTo
        /// as the fixed corner.
        /// </summary>
        protected int mBeginDragRow;
        protected int mBeginDragCol;

        private bool mSelDragging;

        private IADIGridViewModel mParentVM;
        public int Sheet {
            get { return mSheet; }
            set { mSheet = value; }
        }

        public virtual IADIGridViewModel Parent {
            get { return mParentVM; }
            // ListenTo receives both the old and the new parent before the field is replaced.
            set { ListenTo( mParentVM, value ); mParentVM = value; }
        }

        public virtual bool IsActive {
            get { return true; }
        }

        /// <summary>
        /// Sets the rectangle from left, top, width and height with no notification. For example, l
        /// = 2 and w = 3 give end column 4. A width of -1 stores the whole-extent marker, and a
        /// width of 0 gives an end one less than the start, which is an empty selection.
        /// </summary>
        public void SetSilent( int l, int t, int w, int h ) {
            mSelStartCol = l;
            mSelStartRow = t;
            if( w == -1 )
                mSelEndCol = -1;
            else
                mSelEndCol = l + w - 1;
            if( h == -1 )
                mSelEndRow = -1;
            else
                mSelEndRow = t + h - 1;
        }

        // do UI stuff after setting new selection
        public void SetNotify( int l, int t, int w, int h ) {
            mSelStartCol = l;
            mSelStartRow = t;
            if( w == -1 )
                mSelEndCol = -1;
            else
                mSelEndCol = l + w - 1;
            if( h == -1 )
                mSelEndRow = -1;
            else
                mSelEndRow = t + h - 1;
            // The fields are written directly, so no setter clamping runs here, and the parent is
            // notified once after all four values change.
            Parent.OnSelChanged();
            Parent.CommitSelection();
        }

        /// <summary>
        /// The selection always spans between the anchor and the target. For example, with anchor
        /// 5, target 2 gives columns 2..5 and target 8 gives 5..8. A negative target becomes 0, and
        /// each setter runs only when its value would change.
        /// </summary>
        public void DragColumnSelectionTo( int targetCol ) {
            if( targetCol < 0 )
                targetCol = 0;
            int t = Math.Min( mBeginDragCol, targetCol );
            if( t != StartColumn )
                StartColumn = t;
            t = Math.Max( mBeginDragCol, targetCol );
            if( t != EndColumn )
                EndColumn = t;
        }

        public void DragRowSelectionTo( int targetRow ) {
            if( targetRow < 0 )
                targetRow = 0;

            // stop users selecting fixed rows by going through unfixed ones
            if( StartRow >= Parent.FixedRowCount )
                targetRow = Math.Max( Parent.FixedRowCount, targetRow );

            // For example, with FixedRowCount 2 and a selection starting at row 4, dragging up to
            // row 0 gives target 2, so rows 2..4 are selected.
            int t = Math.Min( mBeginDragRow, targetRow );
            if( t != StartRow )
                StartRow = t;
            t = Math.Max( mBeginDragRow, targetRow );
            if( t != EndRow )
                EndRow = t;
        }

        /// <summary>
        /// Anchor, start and focus go to the first unfixed cell, and both ends become -1, so the
        /// selection runs through the last row and column.
        /// </summary>
        public void SelectAll() {
            mBeginDragRow = mSelStartRow = mFocusRow = Parent.FixedRowCount;
            mBeginDragCol = mSelStartCol = mFocusCol = Parent.FixedColumnCount;

            mSelEndRow = mSelEndCol = -1;
            Parent.OnSelChanged();
            Parent.CommitSelection();
        }

        public void SetFocusToSelectionTopLeft() {
            mFocusRow = mSelStartRow;
            mFocusCol = mSelStartCol;
            OnPropertyChanged( "FocusMargin" );
        }

        /// <summary>
        /// Each setter below re-enters EnsureValid. EnsureValid can assign setters again, and this
        /// stops once every bound is inside the grid.
        /// </summary>
        public int StartColumn {
            get { return mSelStartCol; }
            set {
                if( value != mSelStartCol )
                    Parent.OnSelChanged();
                mSelStartCol = value;
                EnsureValid( Parent );
                Parent.CommitSelection();
            }
        }

        public int EndColumn {
            // -1 resolves to the last column. The setter clamps to NumberOfColumns - 1, so
            // assigning -1 keeps the whole-extent marker.
            get { return ( mSelEndCol == -1 ) ? ( Parent.NumberOfColumns - 1 ) : mSelEndCol; }
            set {
                if( value != mSelEndCol )
                    Parent.OnSelChanged();
                mSelEndCol = Math.Min( value, Parent.NumberOfColumns - 1 );
                EnsureValid( Parent );
                Parent.CommitSelection();
            }
        }

        public int StartRow {
            // Reading never returns a row above MinSelectionRow, even if the field holds a smaller
            // value.
            get { return Math.Max( Parent.Parent.MinSelectionRow, mSelStartRow ); }
            set {
                if( value != mSelStartRow )
                    Parent.OnSelChanged();
                mSelStartRow = Math.Max( Parent.Parent.MinSelectionRow, value );
                EnsureValid( Parent );
                Parent.CommitSelection();
            }
        }

        public int EndRow {
            get { return ( mSelEndRow == -1 ) ? ( Parent.NumberOfRows - 1 ) : mSelEndRow; }
            set {
                if( value != mSelEndRow )
                    Parent.OnSelChanged();
                // The setter clamps to NumberOfRows, and EnsureValid then pulls the value down.
                // For example, with 10 rows, assigning 15 stores 10 and EnsureValid then sets 9.
                mSelEndRow = Math.Min( value, Parent.NumberOfRows );
                EnsureValid( Parent );
                Parent.CommitSelection();
            }
        }

        /// <summary>
        /// Unresolved ends, which keep -1 where the selection runs to the last column or row.
        /// </summary>
        public int EndColumn_Raw {
            get { return mSelEndCol; }
        }

        public int EndRow_Raw {
            get { return mSelEndRow; }
        }

        public bool IsWholeRow {
            get {
                // For example, with 8 columns, a selection from column 0 to a resolved end of 7
                // gives 7 - 0 == 7, so the whole row is selected.
                return EndColumn - mSelStartCol == (Parent.NumberOfColumns-1) && mSelStartCol==0;
            }
        }
        public bool IsWholeColumn {
            get {
                return EndRow == Parent.NumberOfRows-1 && mSelStartRow==Parent.Parent.MinSelectionRow;
            }
        }

        /// <summary>
        /// Clamps each bound by assigning through its setter, so clamping one bound can trigger
        /// another round of validation.
        /// </summary>
        private void EnsureValid( IADIGridViewModel vm ) {
            int mini = vm.Parent.MinSelectionRow; // don't allow selection into the column header region (MinSelectionRow is first of last group of readonly fixed rows)
            if( StartRow < mini )
                StartRow = mini;
            if( EndRow >= vm.NumberOfRows )
                EndRow = vm.NumberOfRows - 1;
            if( StartColumn < 0 )
                StartColumn = 0;
            if( EndColumn >= vm.NumberOfColumns )
                EndColumn = vm.NumberOfColumns - 1;
        }

        public int Width {
            // Uses the resolved ends, so a -1 marker counts as the full extent. An empty selection
            // gives 0 or less.
            get { return EndColumn - StartColumn + 1; }
        }

        public int Height {
            get { return EndRow - StartRow + 1; }
        }

        /// <summary>
        /// Left edge of the outline in pane pixels: the left of the lower column, moved out by the
        /// border padding but not below 0. The horizontal scroll is subtracted only when the
        /// selection starts in the scrolling columns.
        /// </summary>
        public double LeftPixel {
            get {
                int c = Math.Min( StartColumn, EndColumn );
                double a = Parent.ColPixMap.CellTopLeftToPix( c );
                a = Math.Max( 0, a - kBorderPadding );

                if( StartColumn >= Parent.FixedColumnCount ) {
                    a -= Parent.ScrollHorizontalOffset;
                }
                return a;
            }
        }

        public double TopPixelRelGridRow { // does not include offset for column headers
            get {
                int r = Math.Min( StartRow, EndRow );
                double a = Parent.RowPixMap.CellTopLeftToPix( r );
                if( StartRow >= Parent.FixedRowCount )  // if fixed rows, don't offset the unfixed ones
                    a -= Parent.ScrollVerticalOffset;
                return a;
            }
        }

        /// <summary>
        /// TopPixelRelGridRow with the heights of all fixed rows removed when the selection starts
        /// below them. For example, with two 20-pixel fixed rows, row 5 at 150 and a scroll of 30
        /// give 150 - 30 - 40 = 80.
        /// </summary>
        public virtual double TopPixel { // overridden for filter sel cells
            get {
                double a = TopPixelRelGridRow;
                if( StartRow >= Parent.FixedRowCount ) {  // subtract the height of all fixed rows
                    for( int i = 0; i < Parent.FixedRowCount; i++ )
                        a -= Parent.RowPixMap.GetCellExtent( i );
                }

                return a;
            }
        }

        // just returns the raw position of the left pixel of the highlighted cells
        public double SelectionLeft_Abs {
            get {
                int c = Math.Min( StartColumn, EndColumn );
                double a = Parent.ColPixMap.CellTopLeftToPix( c );
                return a;
            }
        }

        // just returns the raw position of the top pixel of the highlighted cells
        public double SelectionTop_Abs {
            get {
                int r = Math.Min( StartRow, EndRow );
                double a = Parent.RowPixMap.CellTopLeftToPix( r );
                return a;
            }
        }

        /// <summary>
        /// When dragging ends, the field is cleared before CommitSelection, so the commit sees that
        /// the drag is over. Setting true only stores the flag.
        /// </summary>
        public bool SelDragging {
            get { return mSelDragging; }
            set {
                if( value!=mSelDragging && !value )
                    {
                    mSelDragging = value;
                    Parent.CommitSelection( );
                    }
                mSelDragging = value;
            }
        }


        public virtual int FocusRow {
            get { return mFocusRow; }
            set {
                if( mFocusRow != value )
                    Parent.OnSelChanged();
                mFocusRow = value;
            }
        }

        /// <summary>
        /// Unlike FocusRow, a change here also raises FocusWidthInPixels.
        /// </summary>
        public virtual int FocusCol {
            get { return mFocusCol; }
            set {
                if( mFocusCol != value )
                    Parent.OnSelChanged();
                mFocusCol = value;
                OnPropertyChanged( "FocusWidthInPixels" );
            }
        }

        /// <summary>
        /// Focus cell position, with scroll removed only for columns past the fixed ones. FocusTop
        /// below does the same for rows.
        /// </summary>
        public virtual double FocusLeft {
            get {
                double a = Parent.ColPixMap.CellTopLeftToPix( FocusCol );
                if( FocusCol >= Parent.FixedColumnCount )
                    a -= Parent.ScrollHorizontalOffset;
                return a;
            }
        }

        public virtual double FocusTop {
            get {
                double a = Parent.RowPixMap.CellTopLeftToPix( FocusRow );
                if( FocusRow >= Parent.FixedRowCount )
                    a -= Parent.ScrollVerticalOffset;
                return a;
            }
        }

        /// <summary>
        /// Collapses the selection to the focus cell. In RowSelect mode it collapses to the focus
        /// row across every column.
        /// </summary>
        public void Reset() {
            SelectRows( FocusRow, FocusRow );
            if( Parent.RowSelect )
                SelectColumns( 0, Parent.NumberOfColumns - 1 );
            else
                SelectColumns( FocusCol, FocusCol );
        }

        public void SetEnd( int r, int c ) {
            EndRow = r;
            if( !Parent.RowSelect ) // doing full rows anyway
                EndColumn = c;
        }

        /// <summary>
        /// Sets the anchor and range directly with no clamping, so e may be -1 to mean through the
        /// last row.
        /// </summary>
        public void SelectRows( int s, int e ) {
            mSelStartRow = mBeginDragRow = s;
            mSelEndRow = e;
            Parent.CommitSelection();
        }

        // usually executed to remove the fixed row region. Use the other (SelectRows) version for stuff like onclick
        public void SelectWholeRows( int s, int e ) {
            // The column end -1 means through the last column. SetFocusToSelectionTopLeft also
            // raises FocusMargin before the commit.
            mBeginDragCol = mSelStartCol = 0;
            mSelEndCol = -1;

            mBeginDragRow = mSelStartRow = s;
            mSelEndRow = e;
            SetFocusToSelectionTopLeft();
            Parent.CommitSelection();
        }

        public void SelectColumns( int s, int e ) {
            mSelStartCol = mBeginDragCol = s;
            mSelEndCol = e;
            Parent.CommitSelection();
        }

        /// <summary>
        /// Rows run from MinSelectionRow to the last row (-1), and the columns run from s to e.
        /// </summary>
        public void SelectWholeColumns( int s, int e ) {
            mBeginDragRow = mSelStartRow = Parent.Parent.MinSelectionRow;
            mSelEndRow = -1;
            mBeginDragCol = mSelStartCol = s;
            mSelEndCol = e;
            SetFocusToSelectionTopLeft();
            Parent.CommitSelection();
        }

        public void SetDragBeginCell( int r, int c ) {
            mBeginDragRow = r;
            mBeginDragCol = c;
        }

        /// <summary>
        /// Uses the resolved bounds, so -1 ends include the last row or column.
        /// </summary>
        public bool IsWithin( int r, int c ) {
            return
                r >= StartRow && r <= EndRow &&
                c >= StartColumn && c <= EndColumn;
        }
    }

    /// <summary>
    /// Adds outline size, colours and Grid placement for the selection control.
    /// </summary>
    public class RALDARENGridSelectionViewModel : RALDARENGridSelectionViewModelBase {
        private System.Windows.Media.Brush mBlueBrush;
        private System.Windows.Media.Brush mBlueBorderBrush;
        private System.Windows.Media.Brush mBlackBorderBrush;

        public RALDARENGridSelectionViewModel() {
        }

        /// <summary>
        /// Pixel span from the left of the lower column to the left of the column after the higher
        /// one, plus padding on both sides. For example, columns 2..4 with lefts 100 and 250 give
        /// 150 + 2 = 152.
        /// </summary>
        public double WidthInPixels {
            get {
                if( Parent == null )
                    return 0;
                int min = Math.Min( StartColumn, EndColumn );
                int max = Math.Max( StartColumn, EndColumn );
                double w = Parent.ColPixMap.CellTopLeftToPix( max + 1 ) - Parent.ColPixMap.CellTopLeftToPix( min );
                return w + 2 * kBorderPadding;
            }
        }

        /// <summary>
        /// When the selection reaches into the fixed rows, the vertical scroll is subtracted but
        /// the height never drops below the fixed rows' height. Whole-column selections (raw end
        /// -1) gain 10 pixels.
        /// </summary>
        public double HeightInPixels {
            get {
                if( Parent == null )
                    return 0;
                int min = Math.Min( StartRow, EndRow );
                int max = Math.Max( StartRow, EndRow );
                double h = 0;
                double t = Parent.RowPixMap.CellTopLeftToPix( min );
                double b = Parent.RowPixMap.CellTopLeftToPix( max + 1 );
                if( min < Parent.FixedRowCount ) {
                    // Selection crosses our row boundary. Adjust for scrolling offset
                    double mn = Parent.HeightOfFixedRows;
                    h = Math.Max( mn, ( b - t - Parent.ScrollVerticalOffset ) );
                }
                else
                    h = b - t;
                if( mSelEndRow == -1 )
                    // heighten the selection when we're doing whole column selections
                    h += 10;
                return h + 2 * kBorderPadding;
            }
        }

        public double FocusWidthInPixels {
            get {
                if( Parent == null )
                    return 0;
                double w = Parent.ColPixMap.GetCellExtent( FocusCol );
                return w;
            }
        }
        public double FocusHeightInPixels {
            get {
                if( Parent == null )
                    return 0;
                double h = Parent.RowPixMap.GetCellExtent( FocusRow );
                return h;
            }
        }

        /// <summary>
        /// Each brush is built on first read and reused afterwards.
        /// </summary>
        public System.Windows.Media.Brush SelectionColour {
            get {
                if( mBlueBrush == null )
                    mBlueBrush = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Color.FromRgb( 224, 232, 255 ) );
                return mBlueBrush;
            }
        }
        public System.Windows.Media.Brush SelectionBorderBrush {
            get {
                if( mBlueBorderBrush == null )
                    mBlueBorderBrush = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Color.FromRgb( 48, 56, 159 ) );
                if( mBlackBorderBrush == null )
                    mBlackBorderBrush = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Color.FromRgb( 0, 0, 0 ) );
                // The border is blue while columns are being picked for a plot, and black
                // otherwise.
                return ( Parent.Parent.SelectingColumnsForPlot ) ? mBlueBorderBrush : mBlackBorderBrush;
            }
        }

        public bool HasSelection {
            get {
                return EndColumn >= StartColumn && EndRow >= StartRow;
            }
        }

        public System.Windows.Thickness FocusMargin { // offset of the focus cell outline from the top left of the selection outline
            get {
                if( Parent == null ) {
                    return new System.Windows.Thickness();
                }
                // FocusTop and TopPixelRelGridRow both use row pixels minus the scroll, with no
                // fixed-row height removed, so their difference is the focus offset inside the
                // outline.
                return new System.Windows.Thickness(
                    FocusLeft - LeftPixel + kBorderPadding,
                    FocusTop - TopPixelRelGridRow + kBorderPadding,
                    0, 0 );
            }
        }

        public bool HasFocus {
            get {
                return !Parent.IsReadOnly;
            }
        }

        public override bool IsActive {
            get {
                return !Parent.Editing && !Parent.ChoosingFormulaRange && Parent.IsActiveGrid // don't show selection outlines if we're being edited or choosing a formula range
                    && EndRow >= StartRow && EndColumn >= StartColumn; // don't show outlines if nothing's selected
            }
        }

        public int GridRow {
            get {
                // Grid row 1 holds selections starting in the fixed rows, and row 2 holds
                // selections starting in the scrolling rows. GridColumn follows the same rule for
                // columns.
                int r = ( StartRow >= Parent.FixedRowCount ) ? 2 : 1;
                return r;
            }
        }

        public int GridColumn {
            get {
                return ( StartColumn >= Parent.FixedColumnCount ) ? 2 : 1;
            }
        }

        private bool FixedRowSelected {
            get {
                return StartRow < Parent.FixedRowCount;
            }
        }
        /// <summary>
        /// For a selection starting in the fixed rows, checks whether its pixel height is still
        /// greater than the vertical scroll. For example, rows spanning 60 pixels with a scroll of
        /// 80 give -20, so the outline does not reach into the scrolling rows.
        /// </summary>
        private bool UnfixedSelectionVisible {
            get {
                if( FixedRowSelected ) {
                    double t = Parent.RowPixMap.CellTopLeftToPix( StartRow );
                    double b = Parent.RowPixMap.CellTopLeftToPix( EndRow + 1 );
                    return b - t - Parent.ScrollVerticalOffset > 0;
                }
                return true;
            }
        }

        public int GridRowSpan {
            get {
                return ( FixedRowSelected && UnfixedSelectionVisible ) ? 2 : 1;
            }
        }

        public int GridColumnSpan {
            get {
                return 1;
            }
        }

        /// <summary>
        /// Raises IsActive when a watched view model reports a change to Editing, because IsActive
        /// depends on Editing.
        /// </summary>
        protected override void OnOtherViewModelPropertyChanged( object sender, PropertyChangedEventArgs e ) {
            base.OnOtherViewModelPropertyChanged( sender, e );
            if( e.PropertyName == "Editing" ) // a subclass might need to redefine this condition
                OnPropertyChanged( "IsActive" );
        }
    }
}
