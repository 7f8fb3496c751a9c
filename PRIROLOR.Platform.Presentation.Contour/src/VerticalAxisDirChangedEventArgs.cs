namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Vertical axis dir changed event args.
    /// </summary>
    public class VerticalAxisDirChangedEventArgs : EventArgs
    {
        /// <summary>
        /// New dir.
        /// </summary>
        private VerticalAxisDir newDir;

        /// <summary>
        /// Initializes a new instance of the <see cref="VerticalAxisDirChangedEventArgs"/> class.
        /// </summary>
        /// <param name="newDir">New axis dir.</param>
        public VerticalAxisDirChangedEventArgs(VerticalAxisDir newDir)
        {
            // This field is not readonly, but it is only written here, so NewDir always returns
            // the value passed in.
            this.newDir = newDir;
        }

        /// <summary>
        /// Gets new dir.
        /// </summary>
        public VerticalAxisDir NewDir
        {
            get { return this.newDir; }
        }
    }
}
