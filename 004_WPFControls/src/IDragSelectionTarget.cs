/*
 * Describes one drag-select lifecycle: a CanBeginDragSelect check, a plain or range begin,
 * repeated OnDragSelect calls carrying absolute and start-relative points, then an end.
 * IADIGridViewModel exposes two of these targets, one for column headers and one for cells.
 */
using System.Windows;

namespace WPFControls
{
public interface IDragSelectionTarget
{
    bool CanBeginDragSelect (object originalSource);
    void OnBeginDragSelect (Point pos);
    void OnBeginRangeDragSelect (Point pos);
    void OnEndDragSelect ();
    void OnDragSelect (Point pos, Point posRelDragStart);
    FrameworkElement GetMouseCaptureElem ();
    Rect ScrollAreaRect { get; }
    double ScrollHorizontalOffset { get; set; }
    double ScrollVerticalOffset { get; set; }
}
}
