namespace WPFControls {
    /// <summary>
    /// Describes what CellsGrid is doing with regards to selection.
    /// </summary>
    public enum CellSelectionMode {
        /// <summary>
        /// Start of a new selection
        /// </summary>
        Begin,
        /// <summary>
        /// the mousebutton is currently down and the selection is being dragged 
        /// </summary>
        Dragging,
        /// <summary>
        /// The selection is complete
        /// </summary>
        Finished
    }
}
