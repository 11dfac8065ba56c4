/*
 * Declares the contracts linking the grid view, its view model, the hosting view model, the data
 * source and optional providers for coloured columns and special regions. IADIGridViewModel merges
 * IADIGrid, IADIModifyGrid and IADIGridEditing and adds growth, selection, header and
 * input-binding members. Through View and Parent it references its IADIGridView and
 * IADIGridHostViewModel. The data source reaches back only through IRefreshable. Selections and
 * column headers point back to their owner through their own Parent properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using WPFControlInterop;
using System.Globalization;


namespace WPFControls
{
/// <summary>
/// Each named value is a single bit, so values combine. kSRDefault is 0x20 | 0x10 | 0x40 = 0x70,
/// which leaves kSRSolidShaded (0x80) unset.
/// </summary>
[Flags]
public enum SpecialRegionFlags
{
    kSRSolidShaded = 0x80,
    kSRBorder = 0x40,
    kSRCanResize = 0x20,
    kSRCanMove = 0x10,
    kSRDefault = kSRCanResize | kSRCanMove | kSRBorder
}


public enum GridCursorType
{
    kCursorHeaderDefault,
    kCursorHeaderRightArrow,
    kCursorHeaderDownArrow,
    kCursorHeaderCross,
    kCursorHeaderHand
}


public interface IADISpecialRegionsProviderInterop
{
    int NumberOfRegions {get;}
    /// <summary>
    /// Results come back through the ref parameters as well as the string return. C# requires every
    /// ref argument to be definitely assigned before the call, so callers must initialise all
    /// seven.
    /// </summary>
    string GetRegionInfo (int regionIndex, ref int sheet, ref int colStart, ref int colEnd, ref int rowStart, ref int rowEnd, ref Color col, ref SpecialRegionFlags flagsOut);
    void OnRegionMoved (int regionIndex, int deltaCol, int deltaRow);
    void OnRegionResized (int regionIndex, int newStartRow, int newEndRow);
}


/// <summary>
/// Every per-column query also takes the selection's left column, so the answer can vary with where
/// the selection starts, not just with the column.
/// </summary>
public interface IADIColumnColoursProviderInterop
{
    int NumberOfUniqueColumnColours {get;}
    Color GetColumnColour (int relativeColumnIndex, int selectionLeftCol);
    /// <summary>
    /// The bool answers whether to colour the column, and the row range arrives through the two ref
    /// parameters, which the caller must initialise first.
    /// </summary>
    bool ShouldColumnBeColoured (int columnIndex, int selectionLeftCol, ref int rowStart, ref int rowEnd);
    string GetColumnText (int columnIndex, int selectionLeftCol);
    bool ColoursModeAnywhere {get;}
    bool ColoursModeInSelectionOnly {get;}
}


public interface IADIGridHostView
{
    object InsertFunctionString (object param);
}


public interface IADIGridHostViewModel
{
    /// <summary>
    /// Only this collection has a setter; the row-header and fixed-cells menus are read-only here.
    /// </summary>
    ObservableCollection<IADIMenuItemViewModel> ColumnHeaderContextMenuItems {get;set;}
    ObservableCollection<IADIMenuItemViewModel> RowHeaderContextMenuItems { get; }
    ObservableCollection<IADIMenuItemViewModel> FixedCellsPanelContextMenuItems { get; }

    int NumberOfRows { get; }
    int NumberOfColumns { get; }
    string GetCellValue (int r, int c, bool formatted);
    void SetCellValue (int r, int c, string val);
    string GetCellFormula (int r, int c);

    int FixedRowCount { get; }
    int FixedColumnCount { get; }
    double ColumnHeaderHeight { get; }
    bool RowSelect {get;}

    IADIGridViewModel CurrentGrid { get; }
    string GetColumnHeaderText (int colIdx, string smallerThan);
    void RefreshSheets ();

    bool FinishedCreating {get;}
    int WorkSheet { get; }

    string GetStringFromResource (string resId);

    /// <summary>
    /// Receives the selection bounds from before the resize; IADIGridViewModel declares the same
    /// four-int signature.
    /// </summary>
    void OnEndResizeSelection (int oldStartRow, int oldEndRow, int oldStartColumn, int oldEndColumn);
    void OnDelete ();
    void OnDeleteOrClear ();
    void OnSelectionChanged ();

    /// <summary>
    /// The flag lets one call either stay silent or also warn when editing cannot begin.
    /// </summary>
    bool CanBeginCellEdit (bool warnIfCannot);
    bool IsCellEditable (int r, int c);
    bool CellMode { get; }
    void OnEditChanged ();
    CultureInfo DefaultCulture { get; }
    /// <summary>
    /// Two separate cultures are exposed; IADIGridViewModel re-exposes only DefaultCulture.
    /// </summary>
    CultureInfo UserCulture { get; }

    bool ShowFormulae { get; set; }

    bool ColouredColumnsMode { get; }
    bool SpecialRegionsMode { get; }
    /// <summary>
    /// Both providers are settable, so they can be attached or replaced after the host exists; the
    /// two mode flags above are read-only.
    /// </summary>
    IADISpecialRegionsProviderInterop SpecialRegionsProvider { set; get; }
    IADIColumnColoursProviderInterop ColumnColoursProvider { set; get; }

    bool SelectingColumnsForPlot { get; }

    void SpecialRegionMoved (int regionIndex, int deltaCol, int deltaRow);
    void SpecialRegionResized (int regionIndex, int deltaCol, int deltaRow);
    int MinSelectionRow { get; }

}


/// <summary>
/// Every cell getter here takes an explicit sheet index, unlike the IADIGrid getters, which take
/// only row and column.
/// </summary>
public interface IADIGridDataSource
{
    int GetNumberOfColumns (int sheet);
    int GetNumberOfUsedColumns (int sheet);
    int GetNumberOfRows (int sheet);
    string GetCellValue (int sheet, int row, int column, bool formatted);
    string GetCellFormula (int sheet, int row, int column);
    // Next 4 because those go beyond the table (number of rows & columns arbitrary?)
    void AddRowPastEnd ();
    void AddRowsUpTo (int row);
    void AddColumnPastEnd ();
    void AddColumnsUpTo (int col);

    /// <summary>
    /// The removal calls return a bool, while the growth calls above return nothing.
    /// </summary>
    bool RemoveUnusedRowsPast (int row);
    bool RemoveUnusedColsPast (int col);

    bool IsValidFormula (int sheet, string text);
    void OnViewClose ();
    /// <summary>
    /// The back-reference is typed only as IRefreshable, so through it the data source can reach
    /// nothing of the grid but Refresh.
    /// </summary>
    IRefreshable Grid { get; set; }
}


public interface IRefreshable
{
    void Refresh (bool refreshAdorners);
}


public interface IADIGridColumnHeaderViewModel
{
    /// <summary>
    /// Parent is typed as the concrete RALDARENGridColumnHeadersViewModel class rather than
    /// IADIGridColumnHeadersViewModel.
    /// </summary>
    RALDARENGridColumnHeadersViewModel Parent { get; set; }
    int ColumnIndex { get; }
    /// <summary>
    /// ColumnIndex is read-only, while VisibleIndex is settable, so a header can be repositioned
    /// without changing the column it represents.
    /// </summary>
    int VisibleIndex { get; set; }
    double WidthForLastTextUpdate { get; set; }

    void RefreshText ();
    void RefreshPosition ();
    void RefreshWidth ();
    void RefreshIsSelected ();
}


public interface IADIGridColumnHeadersViewModel
{
    double ColumnHeaderHeight { get; }
    void RefreshText ();
    void RefreshPositions ();
    void OnDataScrolled ();
    bool CanSelect { get; set; }
}


public interface IADIGridColumnHeadersView
{
    void VirtualizeExtraButtonsIfNeeded ();
}


public enum ScrolledEventType
{
    ScrolledPastLastRow,
    ScrolledPastLastColumn
}


/// <summary>
/// IADIGridViewModel stores the current value in its settable MouseOverElem property.
/// </summary>
public enum MouseOverElemType
{
    kMouseOverCells,
    kMouseOverSelectionAdorner,
    kMouseOverResizeColouredColumn,
    kMouseOverMoveColouredColumn
}


/// <summary>
/// IADIGridViewModel stores the current value in its settable CurrentMouseAction property.
/// </summary>
public enum MouseActionType
{
    kMouseActionNone,
    kMouseActionDragRowSel,
    kMouseActionDragResizeSel
}


public interface IADIGridEditing
{
    void BeginEditing ();
    /// <summary>
    /// Takes a point relative to the edit area together with the typeface and font size, the inputs
    /// needed to turn a click position into a caret position.
    /// </summary>
    void BeginEditing_CaretAtPos (Point posRelEdit, Typeface typeface, double fontSize);
    void CommitEdit ();
    void CommitEditAndMoveToNextCell ();
    void AbortEdit ();
    bool Editing { get; set; }
    /// <summary>
    /// The out parameter must be assigned by every implementation before returning, whatever the
    /// bool result.
    /// </summary>
    bool IsEditingFocusCell (int r, int c, out string text);
    bool IsEditCell (int r, int c);
    bool CornerDragging { get; set; }
    bool ColumnDragging { get; set; }
}


/// <summary>
/// The three base interfaces make one object serve as the grid, the focus mutator and the editor.
/// IADIGridViewModel then adds the links to view, host, headers and drag targets.
/// </summary>
public interface IADIGridViewModel : IADIGrid, IADIModifyGrid, IADIGridEditing
{
    IADIGridColumnHeaderViewModel CreateColumnHeaderViewModel ();
    void NotifyOverlayPropertiesChanged ();
    void OnSelChanged ();
    void RefreshSelection ();
    void EnsureSelectionVisible ();
    void IndicateSetupColumn (int colIdx);
    void OnColumnResized (int colIdx);

    IRefreshable Refreshable { get; set; }

    void AddRowPastEnd ();
    void AddRowsUpTo (int idx);
    /// <summary>
    /// Here RemoveUnusedRowsPast and RemoveUnusedColumnsPast return void, while the data source
    /// counterparts return bool.
    /// </summary>
    void RemoveUnusedRowsPast (int idx);
    void AddColumnPastEnd ();
    void AddColumnsUpTo (int idx);
    void RemoveUnusedColumnsPast (int idx);
    bool FinishedCreating { get; }
    IADIGridView View { get; set; }
    double GetColumnHeaderWidth (int colIdx);
    void ColumnHeaderTextChanged ();
    IADIGridHostViewModel Parent { get; set; }

    int GetAbsoluteColumn (int c);
    int GetAbsoluteRow (int r);

    IDragSelectionTarget ColumnHeadersDragSelectTarget { get; }

    CultureInfo DefaultCulture { get; }

    bool ChoosingFormulaRange { get; }
    bool IsActiveGrid { get; }
    bool CaretOverRangeParam { get; }

    void CommitSelection ();

    /// <summary>
    /// Typed like CellSelection and FormulaSelection, so callers can act on whichever is active
    /// without branching.
    /// </summary>
    IADIGridSelectionViewModel ActiveSelection { get; }
    IDragSelectionTarget CellsPanelDragSelectTarget { get; }

    MouseOverElemType MouseOverElem { get; set; }

    MouseActionType CurrentMouseAction { get; set; }

    IADIGridColumnHeadersViewModel ColumnHeaders { get; set; }

    bool IsEditTextValid { get; }

    void OnEndResizeSelection (int oldStartRow, int oldEndRow, int oldStartColumn, int oldEndColumn);

    void CreateInputBindings ();
    ObservableCollection<IADIMenuItemViewModel> CellsPanelContextMenuItems { get; }
    void SelectAllCells ();
}


public interface IADIMenuItemViewModel
{
    string Header { get; set; }
    /// <summary>
    /// Header can be reassigned, but Command is read-only.
    /// </summary>
    ICommand Command { get;  }
}


public interface IADIGridSelectionViewModel
{
    IADIGridViewModel Parent { get; set; }

    bool IsActive { get; }
    int StartColumn { get; set; }
    int EndColumn { get; set; }
    int StartRow { get; set; }
    int EndRow { get; set; }
    /// <summary>
    /// The two _Raw values are read-only, beside the settable EndColumn and EndRow.
    /// </summary>
    int EndColumn_Raw { get; }
    int EndRow_Raw { get; }
    int Width { get; }
    int Height { get; }
    int FocusRow { get; set; }
    int FocusCol { get; set; }
    double LeftPixel { get; }
    double TopPixel { get; }
    double TopPixelRelGridRow { get; }
    double FocusLeft { get; }
    double FocusTop { get; }
    bool SelDragging { get; set;}

    void Reset ();

    /// <summary>
    /// Both setters share one four-int signature and differ only by name.
    /// </summary>
    void SetSilent (int l, int t, int w, int h);
    void SetNotify (int l, int t, int w, int h);

    void SelectRows (int s, int e);
    /// <summary>
    /// Each range selector takes a start and an end index; the Whole variants sit beside
    /// IsWholeColumn and IsWholeRow below.
    /// </summary>
    void SelectWholeRows (int s, int e);
    void SelectColumns (int s, int e);
    void SelectWholeColumns (int s, int e);
    void DragColumnSelectionTo (int targetCol);
    void DragRowSelectionTo (int targetRow);
    void SetEnd (int r, int c);
    bool IsWithin (int r, int c);

    void SelectAll ();

    void SetDragBeginCell (int r, int c);

    int Sheet { get; set; }
    bool IsWholeColumn { get; }
    bool IsWholeRow { get; }
}


public interface IADIGridView
{
    void FocusGrid ();
    void FocusEdit (int caretIdx, int selectedLength);
    FrameworkElement GetDragSelectMouseCaptureElem ();

    void FinishedDragSelection ();

    void SetColumnHeaderCursor (GridCursorType type);
    void OnColumnHeaderClicked (int colIdx);
    void OnColumnHeaderDragOffStarted (int colIdx, int x, int y);
    void OnColumnHeaderDragOffDragging (int colIdx, int x, int y);
    void OnColumnHeaderDragOffEnded (int colIdx, int x, int y);
    void OnColumnResize (int colIdx, double horizontalChange);
    void OnFinishedColumnResize (int colIdx);
    void OnColumnHeaderRightMouseButtonUp (int colIdx);

    void OnDataScrolled ();
    void UpdateCellsPanels ();

    /// <summary>
    /// Bindings pair a WPF ICommand with an InputGesture; IADIGridViewModel declares
    /// CreateInputBindings alongside these.
    /// </summary>
    void AddInputBinding (ICommand command, InputGesture gest);
    void RemoveInputBindings ();
    void RegenerateInputBindings ();
}

} // namespace
