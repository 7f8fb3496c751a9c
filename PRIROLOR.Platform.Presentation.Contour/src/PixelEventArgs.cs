namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;


    /// <summary>
    /// Pixel event arguments.
    /// </summary>
    public abstract class PixelEventArgs : EventArgs
    {
        /// <summary>
        /// Data.
        /// </summary>
        private readonly IPlotData plotData;

        /// <summary>
        /// Pixel point.
        /// </summary>
        private readonly PixelPoint pixelPoint = PixelPoint.Empty;

        /// <summary>
        /// Pixel size.
        /// </summary>
        private readonly PixelSize pixelSize = PixelSize.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PixelEventArgs"/> class.
        /// </summary>
        /// <param name="pixelPoint">Pixel point.</param>
        /// <param name="pixelSize">Pixel size.</param>
        /// <param name="plotData">Data.</param>
        public PixelEventArgs(PixelPoint pixelPoint, PixelSize pixelSize, IPlotData plotData)
        {
            // Values are stored as passed, with no null or range check, so a derived class sees
            // exactly what the raiser supplied. The field initializers to Empty are overwritten
            // here and only matter if this assignment is removed.
            this.pixelPoint = pixelPoint;
            this.pixelSize = pixelSize;
            // Data may be null; nothing here rejects it, so handlers reading Data must allow for
            // that.
            this.plotData = plotData;
        }

        /// <summary>
        /// Gets pixel size.
        /// </summary>
        public PixelSize Size
        {
            get { return this.pixelSize; }
        }

        /// <summary>
        /// Gets pixel point.
        /// </summary>
        public PixelPoint Point
        {
            get { return this.pixelPoint; }
        }

        /// <summary>
        /// Gets data.
        /// </summary>
        public IPlotData Data
        {
            get { return this.plotData; }
        }
    }
}
