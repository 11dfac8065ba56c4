/*
 * Declares the grid contract shared by the view-model layer: data access, sizing, selection,
 * scrolling and focus movement. IADIGrid is read-mostly, while IADIModifyGrid holds the focus-cell
 * mutators. MoveDir and MoveExtent exist to parameterise MoveFocusCell. Row and column geometry is
 * delegated to two IADIGridDataPixMap instances, one per axis. IADIGridViewModel in the same
 * namespace inherits both interfaces, so one object serves both.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using WPFControlInterop;



namespace WPFControls
{

public interface IADIModifyGrid
{
    // Focus cell modification
    void SetFocusCell (int r, int c);
    void SetFocusCell_DontScroll (int r, int c);
    /// <summary>
    /// Direction and distance are separate arguments, so a move such as (Down, Page) or (Left,
    /// Full) is one call with two enum values rather than a dedicated method.
    /// </summary>
    void MoveFocusCell (MoveDir dir, MoveExtent extent);
}


public enum MoveDir
{
    Left,
    Right,
    Up,
    Down
}


public enum MoveExtent
{
    Single,
    Page,
    Full
}


public interface IADIGrid
{
    // Debugging use only (at the moment)
    IADIGridDataSource DataSource { get; }
    IADIGridControlInterop Interop { get; }
    /// <summary>
    /// Both axes share the IADIGridDataPixMap type, so pixel-to-index conversion is written once
    /// and queried through whichever of these two maps matches the axis.
    /// </summary>
    IADIGridDataPixMap RowPixMap { get; }
    IADIGridDataPixMap ColPixMap { get; }

    // Data-related
    int NumberOfRows { get; } // This gets the number of 'actual' rows, i.e., doesn't subtract any fixed rows
    int NumberOfColumns { get; } // This gets the number of actual columns, i.e., doesn't subtract any fixed columns
    int FirstUnfixedRow { get; }
    int FirstUnfixedColumn { get; }
    string GetCellValue (int r, int c, bool formatted);
    string GetCellFormula (int r, int c);

    // Sizing
    double DataHeightInPixels { get; }
    double DataWidthInPixels { get; }
    int FixedRowCount { get; }
    int FixedColumnCount { get; }
    double HeightOfFixedRows { get; }

    bool IsReadOnly { get; }

    // Column headers
    string GetColumnHeaderText (int colIdx, string smallerThan); // Generates stretched values
    double ColumnHeaderHeight { get; }

    // Selection & cell editing
    IADIGridSelectionViewModel CellSelection { get; }
    /// <summary>
    /// Cell and formula selections are the same interface type, so selection code can work on
    /// either without knowing which one it holds.
    /// </summary>
    IADIGridSelectionViewModel FormulaSelection { get; }
    void CellSelected (int r, int c);
    int CellSelectionVisibleX { get; }
    int CellSelectionVisibleY { get; }
    int FocusCellVisibleX { get; }
    int FocusCellVisibleY { get; }
    bool RowSelect { get; }

    // Scrolling
    double ScrollVerticalOffset { get; set; }
    double ScrollHorizontalOffset { get; set; }
    /// <summary>
    /// These four are writable as well as readable, whereas the two effective pane sizes below are
    /// read-only.
    /// </summary>
    double ScrollerActualWidth { get; set; }
    double ScrollerActualHeight { get; set; }
    double EffectivePaneWidth { get; }
    double EffectivePaneHeight { get; }

    int FirstVisibleRow { get; }
    int LastVisibleRow { get; }
    int FirstVisibleColumn { get; }
    int LastVisibleColumn { get; }

    void DeltaScrollX (double delta);
    void DeltaScrollY (double delta);
    void ScrollUpIfPosOutsideScrollbar (Point clientPos);
    void ScrollDownIfPosOutsideScrollbar (Point clientPos);

    void EnsureCellVisible (int r, int c);
    void EnsureRowVisible (int r);

    ObservableCollection<IADIMenuItemViewModel> ColumnHeaderContextMenuItems { get; }
    bool CanHighlightSelectedColumns { get; }
    int SetupColumn { get; }
}
}
