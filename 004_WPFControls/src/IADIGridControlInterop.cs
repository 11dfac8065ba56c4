namespace WPFControls {
    /// <summary>
    /// The grid's interop with the control that hosts it (IADIGrid.Interop).
    /// </summary>
    public interface IADIGridControlInterop {
    }
}
