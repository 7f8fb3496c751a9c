namespace PRIROLOR.Platform.Presentation.Contour
{    
    using System;
 

    /// <summary>
    /// Plot cursor position changed event arguments.
    /// </summary>
    public class PlotCursorPositionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Position.
        /// </summary>
        private readonly Int32Point position = Int32Point.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlotCursorPositionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="position">Position.</param>
        public PlotCursorPositionChangedEventArgs(Int32Point position)
        {
            // The position is taken as given with no clamping, so handlers must not assume it lies
            // inside the plot.
            this.position = position;
        }

        /// <summary>
        /// Gets position.
        /// </summary>
        public Int32Point Position
        {
            // The getter returns the stored value unchanged; the Empty initializer only survives
            // if construction stops assigning it.
            get { return this.position; }
        }
    }
}
