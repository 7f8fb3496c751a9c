namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Data value changed event arguments.
    /// </summary>
    public class PlotDataChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Old data.
        /// </summary>
        private readonly IPlotData oldData;

        /// <summary>
        /// New data.
        /// </summary>
        private readonly IPlotData newData;

        /// <summary>
        /// True if name changed.
        /// </summary>
        private readonly bool nameChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlotDataChangedEventArgs"/> class.
        /// </summary>
        /// <param name="oldData">Old data.</param>
        /// <param name="newData">New data.</param>
        /// <param name="nameChanged">True if name changed.</param>
        public PlotDataChangedEventArgs(IPlotData oldData, IPlotData newData, bool nameChanged)
        {
            // Old and new data are both stored without comparison, so the event can carry the same
            // instance twice or a null on either side.
            this.oldData = oldData;
            this.newData = newData;
            // NameChanged is supplied by the raiser rather than derived by comparing the two data
            // objects here.
            this.nameChanged = nameChanged;
        }

        /// <summary>
        /// Gets old data.
        /// </summary>
        public IPlotData OldData
        {
            get { return this.oldData; }
        }

        /// <summary>
        /// Gets new data.
        /// </summary>
        public IPlotData NewData
        {
            get { return this.newData; }
        }

        /// <summary>
        /// Gets a value indicating whether name changed.
        /// </summary>
        public bool NameChanged
        {
            // Handlers use this flag instead of comparing names themselves, so it is only as
            // accurate as the caller that set it.
            get { return this.nameChanged; }
        }
    }
}
