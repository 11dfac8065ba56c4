namespace WPFControls {
    /// <summary>
    /// The column headers' view model, the Parent of each IADIGridColumnHeaderViewModel.
    /// </summary>
    public class RALDARENGridColumnHeadersViewModel {
    }
}
