namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Plot data selection clicked event arguments.
    /// </summary>
    public class PlotDataSelectionClickedEventArgs : DataSelectionClickedEventArgs
    {
        /// <summary>
        /// Data.
        /// </summary>
        private readonly IPlotData data;

        /// <summary>
        /// Name.
        /// </summary>
        private readonly string name;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlotDataSelectionClickedEventArgs"/> class.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="name">Name.</param>
        public PlotDataSelectionClickedEventArgs(      
                                                            IPlotData data,
                                                            string name)
                                                             
        {
            // Unlike the selection-changed variant, this constructor passes nothing to the base
            // class, so only data and name describe the click.
            this.data = data;
            this.name = name;
        }

        /// <summary>
        /// Gets data.
        /// </summary>
        public IPlotData Data
        {
            get { return this.data; }
        }

        /// <summary>
        /// Gets name.
        /// </summary>
        /// <returns>Name.</returns>
        protected override string GetName()
        {
            // Returns the stored name unchanged; no id lookup is done here, unlike the
            // selection-changed variant.
            return this.name;
        }
    }
}
