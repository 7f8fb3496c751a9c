namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Rubberband selection started event args.
    /// </summary>
    public class RubberbandSelectionStartedEventArgs : PixelClickEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RubberbandSelectionStartedEventArgs"/> class.
        /// </summary>
        /// <param name="pixelPoint">Pixel point.</param>
        /// <param name="pixelSize">Pixel size.</param>
        /// <param name="plotData">Data.</param>
        /// <param name="horizontalDataIndex">Horizontal data index.</param>
        /// <param name="verticalDataIndex">Vertical data index.</param>
        public RubberbandSelectionStartedEventArgs(
            PixelPoint pixelPoint,
            PixelSize pixelSize,
            IPlotData plotData,
            int horizontalDataIndex,
            int verticalDataIndex)
            : base(pixelPoint, pixelSize, plotData, horizontalDataIndex, verticalDataIndex)
        {
        }
    }
}
