namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Plot cursor visibility changed event arguments.
    /// </summary>
    public class PlotCursorIsVisibleChangedEventArgs : GraphCursorEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlotCursorIsVisibleChangedEventArgs"/> class.
        /// </summary>
        /// <param name="cursor">Cursor.</param>
        public PlotCursorIsVisibleChangedEventArgs(ICursor cursor)
            : base(cursor)
        {
        }
    }
}
