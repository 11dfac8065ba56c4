namespace WPFControls {
    /// <summary>
    /// Describes what this CellsGrid is doing with regards to a drag.
    /// </summary>
    public enum DragOperation {
        /// <summary>
        ///  Not currently doing anything
        /// </summary>
        None,
        /// <summary>
        ///  Its the top frozen header that we are moving
        /// </summary>
        Move,
        /// <summary>
        ///  Its the top frozen header that we are resizing
        /// </summary>
        ResizeTop,
        /// <summary>
        ///  Its the bottom frozen header that we are resizing
        /// </summary>
        ResizeBottom,
    }
}
