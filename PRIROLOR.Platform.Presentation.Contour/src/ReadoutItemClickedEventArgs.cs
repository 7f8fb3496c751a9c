namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Readout item clicked event arguments.
    /// </summary>
    public class ReadoutItemClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Readout item clicked.
        /// </summary>
        private readonly IReadoutGroupItem item;

        /// <summary>
        /// Toggle selection.
        /// </summary>
        private readonly bool toggleSelection;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadoutItemClickedEventArgs"/> class.
        /// </summary>
        /// <param name="item">Readout item.</param>
        /// <param name="toggleSelection">Toggle selection.</param>
        public ReadoutItemClickedEventArgs(IReadoutGroupItem item, bool toggleSelection)
        {
            // The item is kept as given, so a null item reaches handlers unchanged.
            this.item = item;
            this.toggleSelection = toggleSelection;
        }

        /// <summary>
        /// Gets readout item clicked.
        /// </summary>
        public IReadoutGroupItem Item
        {
            get { return this.item; }
        }

        /// <summary>
        /// Gets value indicating whether toggle selection was indicated.
        /// </summary>
        public bool ToggleSelection
        {
            // Handlers decide from this flag whether to flip the item's selection state or to
            // select it outright.
            get { return this.toggleSelection; }
        }
    }
}
