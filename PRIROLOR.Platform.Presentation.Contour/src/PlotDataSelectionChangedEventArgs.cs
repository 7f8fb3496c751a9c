namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Plot data selection changed event arguments.
    /// </summary>
    public class PlotDataSelectionChangedEventArgs : DataSelectionChangedEventArgs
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
        /// Initializes a new instance of the <see cref="PlotDataSelectionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="name">Name.</param>
        /// <param name="isSelected">True if selected.</param>
        /// <param name="isSynchronizing">True if other plotters should be selected with this selection.</param>
        /// <param name="pendingSelection">True if other plotters should have a pending cursor shown.</param>
        /// <param name="hostId">Host id.</param>
        public PlotDataSelectionChangedEventArgs(
                                                        IPlotData data,
                                                        string name,
                                                        bool isSelected,
                                                        bool isSynchronizing,
                                                        bool pendingSelection,
                                                        string hostId)
                                                         : base(isSelected, isSynchronizing, pendingSelection, hostId)
        {
            // Data may be null; GetId relies on that case and falls back to the name.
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
            // Returns the name exactly as given, which may be null.
            return this.name;
        }

        /// <summary>
        /// Gets IId of data selected.
        /// </summary>
        /// <returns>IId of data.</returns>
        protected override string GetId()
        {
            // See if we can use IId
            if (this.data == null)
            {
                // Without data there is no property map to read, so the name stands in as the id.
                return this.GetName();
            }

            string id = null;
            // The user id from the property map takes precedence; the name is used only when the
            // map has no such value.
            if (this.data.PropertyMap.GetValue(PropertyMap.UserId, out id))
            {
                return id;
            }
            else
            {
                // Falling back to the name means two selections with different data but the same
                // name and no user id produce the same id.
                return this.GetName();
            }
        }
    }
}
