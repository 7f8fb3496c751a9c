namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Pixel size changed event arguments.
    /// </summary>
    public class PixelSizeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Pixel size.
        /// </summary>
        private PixelSize size = PixelSize.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PixelSizeChangedEventArgs"/> class.
        /// </summary>
        /// <param name="size">Pixel size.</param>
        public PixelSizeChangedEventArgs(PixelSize size)
        {
            // The size is kept as given, so an empty or zero size passes through to handlers
            // unchanged.
            this.size = size;
        }

        /// <summary>
        /// Gets pixel size.
        /// </summary>
        public PixelSize Size
        {
            // This field is not readonly, but no member here writes it after construction, so the
            // value stays the one passed in.
            get { return this.size; }
        }
    }
}
