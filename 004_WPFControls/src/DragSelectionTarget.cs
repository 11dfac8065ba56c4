/*
 * Cell, row-header, column-header and fixed-row drag targets that turn mouse positions into
 * changes to the grid's active selection. Each target maps a pixel point to a cell through
 * RowPixMap/ColPixMap.PixToCell and then GetAbsoluteRow/GetAbsoluteColumn, and edits
 * VM.ActiveSelection. A drag starts with OnBeginDragSelect or OnBeginRangeDragSelect, which set
 * SelDragging, and OnDragSelect does nothing unless SelDragging or VM.CornerDragging is set.
 * OnEndDragSelect clears SelDragging and calls the view's FinishedDragSelection. ScrollAreaRect
 * has zero width for the row-header target and zero height for the column-header target.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFControls {
    /// <summary>
    /// Shared base that holds the grid view model and passes the scroll offsets straight through to
    /// it, so setting an offset here scrolls the grid's view model.
    /// </summary>
    class DragSelectionTargetBase {
        private IADIGridViewModel mVM;
        protected DragSelectionTargetBase( IADIGridViewModel vm ) {
            mVM = vm;
        }
        protected IADIGridViewModel VM {
            get { return mVM; }
            set { mVM = value; }
        }
        public double ScrollHorizontalOffset {
            get { return VM.ScrollHorizontalOffset; }
            set { VM.ScrollHorizontalOffset = value; }
        }
        public double ScrollVerticalOffset {
            get { return VM.ScrollVerticalOffset; }
            set { VM.ScrollVerticalOffset = value; }
        }
    }

    /// <summary>
    /// Drag target for the main cell area, where both rows and columns follow the mouse.
    /// </summary>
    class CellsPanelDragSelectionTarget : DragSelectionTargetBase, IDragSelectionTarget {
        public CellsPanelDragSelectionTarget( IADIGridViewModel vm ) : base( vm ) {
        }

        /// <summary>
        /// A press on a scroll bar does not start a selection.
        /// </summary>
        public bool CanBeginDragSelect( object originalSource ) {
            return !VMUtil.IsOverAScrollBar( originalSource );
        }

        /// <summary>
        /// SelectRows and SelectColumns also set the drag anchor that later DragRowSelectionTo and
        /// DragColumnSelectionTo span from. In RowSelect mode the column end is stored as -1, which
        /// the selection's EndColumn getter reads as the last column.
        /// </summary>
        public void OnBeginDragSelect( Point pos ) {
            VM.ActiveSelection.SelDragging = true;
            int r = VM.GetAbsoluteRow( VM.RowPixMap.PixToCell( pos.Y ) );
            int c = VM.GetAbsoluteColumn( VM.ColPixMap.PixToCell( pos.X ) );
            VM.CellSelected( r, c );
            VM.ActiveSelection.SelectRows( r, r );
            if( VM.RowSelect )
                VM.ActiveSelection.SelectColumns( 0, -1 );
            else
                VM.ActiveSelection.SelectColumns( c, c );
        }

        /// <summary>
        /// Extends the existing selection from its stored anchor to the clicked cell without moving
        /// the anchor. In RowSelect mode the columns always reach the last column.
        /// </summary>
        public void OnBeginRangeDragSelect( Point pos ) {
            VM.ActiveSelection.SelDragging = true;
            int r = VM.GetAbsoluteRow( VM.RowPixMap.PixToCell( pos.Y ) );
            int c = VM.GetAbsoluteColumn( VM.ColPixMap.PixToCell( pos.X ) );
            VM.ActiveSelection.DragColumnSelectionTo( ( VM.RowSelect ) ? ( VM.NumberOfColumns-1 ) : c );
            VM.ActiveSelection.DragRowSelectionTo( r );
        }

        public void OnEndDragSelect() {
            VM.ActiveSelection.SelDragging = false;
            VM.View.FinishedDragSelection();
        }

        /// <summary>
        /// The selection's EndColumn and EndRow setters clamp to the current column and row counts.
        /// For that reason AddColumnsUpTo and AddRowsUpTo are called before the selection is moved.
        /// In RowSelect mode AddColumnsUpTo is skipped and the columns stay pinned to the last
        /// column.
        /// </summary>
        public void OnDragSelect( Point pos, Point dragOrigin ) // position of mouse is relative, expected to need this for autoscroll
        {
            if( !VM.ActiveSelection.SelDragging && !VM.CornerDragging )
                return;
            int c = VM.GetAbsoluteColumn( VM.ColPixMap.PixToCell( pos.X ) );
            if ( !VM.RowSelect )
                VM.AddColumnsUpTo( c );
            VM.ActiveSelection.DragColumnSelectionTo( ( VM.RowSelect ) ? ( VM.NumberOfColumns - 1 ) : c );
            int r = VM.GetAbsoluteRow( VM.RowPixMap.PixToCell( pos.Y ) );
            VM.AddRowsUpTo( r );
            VM.ActiveSelection.DragRowSelectionTo( r );
        }

        public FrameworkElement GetMouseCaptureElem() {
            return VM.View.GetDragSelectMouseCaptureElem();
        }

        /// <summary>
        /// The visible pane at the current scroll position, in pixels: the origin is the scroll
        /// offsets and the size is the effective pane size.
        /// </summary>
        public Rect ScrollAreaRect {
            get {
                return new Rect(
                    ScrollHorizontalOffset,
                    ScrollVerticalOffset,
                    VM.EffectivePaneWidth,
                    VM.EffectivePaneHeight );
            }
        }
    }

    /// <summary>
    /// Drag target for the row headers, where only whole rows are selected.
    /// </summary>
    class RowHeadersDragSelectionTarget : DragSelectionTargetBase, IDragSelectionTarget {
        public RowHeadersDragSelectionTarget( IADIGridViewModel vm ) : base( vm ) {
        }

        public bool CanBeginDragSelect( object originalSource ) {
            return true;
        }

        /// <summary>
        /// The mouse action is marked as a row-selection drag. SelectWholeRows then resets the
        /// columns to 0 through -1 (the whole width) and moves the focus to the top-left cell of
        /// the selection.
        /// </summary>
        public void OnBeginDragSelect( Point pos ) {
            int r = VM.GetAbsoluteRow( VM.RowPixMap.PixToCell( pos.Y ) );
            int c = VM.GetAbsoluteColumn( VM.ColPixMap.PixToCell( pos.X ) );
            VM.CellSelected( r, c );
            VM.ActiveSelection.SelDragging = true;
            VM.CurrentMouseAction = MouseActionType.kMouseActionDragRowSel;
            VM.ActiveSelection.SelectWholeRows( r, r );
        }
        /// <summary>
        /// Only the row end follows the click. The columns keep whatever range the selection
        /// already has.
        /// </summary>
        public void OnBeginRangeDragSelect( Point pos ) {
            VM.ActiveSelection.SelDragging = true;
            VM.CurrentMouseAction = MouseActionType.kMouseActionNone;
            int r = VM.GetAbsoluteRow( VM.RowPixMap.PixToCell( pos.Y ) );
            VM.ActiveSelection.DragRowSelectionTo( r );
        }
        public void OnEndDragSelect() {
            VM.ActiveSelection.SelDragging = false;
            VM.CurrentMouseAction = MouseActionType.kMouseActionNone;
            VM.View.FinishedDragSelection();
        }

        /// <summary>
        /// Only the Y coordinate is used. The columns set when the drag began are left alone.
        /// </summary>
        public void OnDragSelect( Point pos, Point posRelDragStart ) // position of mouse is relative, expected to need this for autoscroll
        {
            if( !VM.ActiveSelection.SelDragging && !VM.CornerDragging )
                return;
            int r = VM.GetAbsoluteRow( VM.RowPixMap.PixToCell( pos.Y ) );
            VM.AddRowsUpTo( r );
            VM.ActiveSelection.DragRowSelectionTo( r );
        }

        public FrameworkElement GetMouseCaptureElem() {
            return VM.View.GetDragSelectMouseCaptureElem();
        }

        /// <summary>
        /// X and width are zero, so this rectangle only describes the vertical extent.
        /// </summary>
        public Rect ScrollAreaRect {
            get {
                return new Rect(
                    0,
                    ScrollVerticalOffset,
                    0,
                    VM.EffectivePaneHeight );
            }
        }
    }

    /// <summary>
    /// Drag target for the column headers, where whole columns are selected. mOrigRow starts at -1,
    /// meaning no origin row, and only FixedRowDragSelectionTarget assigns it.
    /// </summary>
    class ColumnHeadersDragSelectionTarget : DragSelectionTargetBase, IDragSelectionTarget {
        protected int mOrigRow = -1;
        public ColumnHeadersDragSelectionTarget( IADIGridViewModel vm ) : base( vm ) {
        }

        /// <summary>
        /// A drag starts only off the scroll bars and only when the column headers allow selection.
        /// </summary>
        public virtual bool CanBeginDragSelect( object originalSource ) {
            return !VMUtil.IsOverAScrollBar( originalSource ) && VM.ColumnHeaders.CanSelect;
        }

        /// <summary>
        /// Editing is switched off unless a formula range is being chosen. SelDragging is set after
        /// SelectWholeColumns, and that order is kept.
        /// </summary>
        public virtual void OnBeginDragSelect( Point pos ) {
            if( !VM.ChoosingFormulaRange )
                VM.Editing = false;
            int c = VM.GetAbsoluteColumn( VM.ColPixMap.PixToCell( pos.X ) );

            // without SelDragging set, the drag can't continue across the cells
            VM.ActiveSelection.SelectWholeColumns( c, c );
            VM.ActiveSelection.SelDragging = true;
        }
        public virtual void OnBeginRangeDragSelect( Point pos ) {
            if( !VM.ChoosingFormulaRange )
                VM.Editing = false;
            VM.ActiveSelection.SelDragging = true;
            int c = VM.GetAbsoluteColumn( VM.ColPixMap.PixToCell( pos.X ) );
            VM.ActiveSelection.DragColumnSelectionTo( c );
        }
        public virtual void OnEndDragSelect() {
            VM.ActiveSelection.SelDragging = false;
            VM.View.FinishedDragSelection();
        }

        /// <summary>
        /// Only the X coordinate is used. The rows stay at the whole-column range set when the drag
        /// began.
        /// </summary>
        public virtual void OnDragSelect( Point pos, Point posRelDragStart ) // position of mouse is relative, expected to need this for autoscroll
        {
            if( !VM.ActiveSelection.SelDragging && !VM.CornerDragging )
                return;
            int c = VM.GetAbsoluteColumn( VM.ColPixMap.PixToCell( pos.X ) );
            VM.AddColumnsUpTo( c );
            VM.ActiveSelection.DragColumnSelectionTo( c );
        }

        public FrameworkElement GetMouseCaptureElem() {
            return VM.View.GetDragSelectMouseCaptureElem();
        }

        /// <summary>
        /// Y and height are zero, so this rectangle only describes the horizontal extent.
        /// </summary>
        public Rect ScrollAreaRect {
            get {
                return new Rect(
                    ScrollHorizontalOffset,
                    0,
                    VM.EffectivePaneWidth,
                    0 );
            }
        }
    }

    /// <summary>
    /// Target for fixed rows. It reuses the column-header behaviour unless CanWholeColumnSelect
    /// holds, in which case rows and columns are selected from the press point.
    /// </summary>
    class FixedRowDragSelectionTarget : ColumnHeadersDragSelectionTarget {
        public FixedRowDragSelectionTarget( IADIGridViewModel vm ) : base( vm ) {
        }
        public override bool CanBeginDragSelect( object originalSource ) {
            return true;
        }

        /// <summary>
        /// True when columns are not being picked for a plot, and the grid is either choosing a
        /// formula range or in cell mode.
        /// </summary>
        protected bool CanWholeColumnSelect {
            get {
                return !VM.Parent.SelectingColumnsForPlot && ( VM.ChoosingFormulaRange || VM.Parent.CellMode );
            }
        }

        /// <summary>
        /// For example, in cell mode a press on row 3, column 5 stores mOrigRow = 3 and selects row
        /// 0, column 5. The focus moves to (0, 5) unless a formula range is being chosen. When
        /// CanWholeColumnSelect is false, the base whole-column selection is used.
        /// </summary>
        public override void OnBeginDragSelect( Point pos ) {
            int r = VM.GetAbsoluteRow( VM.RowPixMap.PixToCell( pos.Y ) );
            int c = VM.GetAbsoluteColumn( VM.ColPixMap.PixToCell( pos.X ) );
            if( CanWholeColumnSelect ) {
                if( VM.Parent.CellMode ) {
                    mOrigRow = r; // mOrigRow is the row the user dragged along the column in
                    r = 0;
                }
                if( !VM.ChoosingFormulaRange )
                    VM.SetFocusCell_DontScroll( r, c );
                VM.ActiveSelection.SelectRows( r, r );
                VM.ActiveSelection.SelectColumns( c, c );
                VM.ActiveSelection.SelDragging = true;
            }
            else
                base.OnBeginDragSelect( pos );
        }
        /// <summary>
        /// Unlike the base version, this leaves Editing untouched.
        /// </summary>
        public override void OnBeginRangeDragSelect( Point pos ) {
            VM.ActiveSelection.SelDragging = true;
            int c = VM.GetAbsoluteColumn( VM.ColPixMap.PixToCell( pos.X ) );
            VM.ActiveSelection.DragColumnSelectionTo( c );
        }
        public override void OnEndDragSelect() {
            VM.ActiveSelection.SelDragging = false;
            VM.View.FinishedDragSelection();
        }
        /// <summary>
        /// The base call extends the columns first, and the rows are extended only in whole-column
        /// mode. While the mouse is on the row the press began in, the row target becomes 0. For
        /// example, with mOrigRow 3, moving back onto row 3 drags to row 0 rather than row 3.
        /// </summary>
        public override void OnDragSelect( Point pos, Point posRelDragStart ) // position of mouse is relative, expected to need this for autoscroll
        {
            if( !VM.ActiveSelection.SelDragging && !VM.CornerDragging )
                return;
            base.OnDragSelect( pos, posRelDragStart );
            if( CanWholeColumnSelect ) {
                int r = VM.GetAbsoluteRow( VM.RowPixMap.PixToCell( pos.Y ) );
                if( mOrigRow >= 0 && mOrigRow == r )
                    r = 0;
                VM.AddRowsUpTo( r );
                VM.ActiveSelection.DragRowSelectionTo( r );
            }
        }
    }
}
