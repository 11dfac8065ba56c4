/*
 * Converts between pixel offsets along one axis and cell indices; IADIGrid exposes two instances,
 * RowPixMap and ColPixMap.
 */
namespace WPFControls
{
public interface IADIGridDataPixMap
{
    int PixToCell (double y);
    double CellTopLeftToPix (int i);
    double GetCellExtent (int i);
    double GetSizeOfFirstNCells (int n);
    bool SetCellExtent (int i, double size);
}
}
