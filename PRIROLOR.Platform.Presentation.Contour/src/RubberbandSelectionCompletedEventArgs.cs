namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Windows;


    /// <summary>
    /// Rubberband selection completed event arguments.
    /// </summary>
    public class RubberbandSelectionCompletedEventArgs : PixelEventArgs
    {
        /// <summary>
        /// Horizontal data index 1.
        /// </summary>
        private readonly int horizontalDataIndex1 = -1;

        /// <summary>
        /// Vertical data index 1.
        /// </summary>
        private readonly int verticalDataIndex1 = -1;

        /// <summary>
        /// Horizontal data index 2.
        /// </summary>
        private readonly int horizontalDataIndex2 = -1;

        /// <summary>
        /// Vertical data index 2.
        /// </summary>
        private readonly int verticalDataIndex2 = -1;

        /// <summary>
        /// Rectangle normalized.
        /// </summary>
        private readonly Rect rectNormalized = Rect.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="RubberbandSelectionCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="pixelPoint">Pixel point.</param>
        /// <param name="pixelSize">Pixel size.</param>
        /// <param name="plotData">Data.</param>
        /// <param name="horizontalDataIndex1">Horizontal data index1.</param>
        /// <param name="verticalDataIndex1">Vertical data index1.</param>
        /// <param name="horizontalDataIndex2">Horizontal data index2.</param>
        /// <param name="verticalDataIndex2">Vertical data index2.</param>
        /// <param name="rectNormalized">Normalized rectangle (may differ from coordinates in this object due to clamping).</param>
        public RubberbandSelectionCompletedEventArgs(
                                                        PixelPoint pixelPoint,
                                                        PixelSize pixelSize,
                                                        IPlotData plotData,
                                                        int horizontalDataIndex1,
                                                        int verticalDataIndex1,
                                                        int horizontalDataIndex2,
                                                        int verticalDataIndex2,
                                                        Rect rectNormalized)
                                                             : base(pixelPoint, pixelSize, plotData)
        {
            // Corners are stored in the order given; the Start and Stop getters order them, so
            // either drag direction gives the same range. Without this assignment each index stays
            // at -1.
            this.horizontalDataIndex1 = horizontalDataIndex1;
            this.verticalDataIndex1 = verticalDataIndex1;
            this.horizontalDataIndex2 = horizontalDataIndex2;
            this.verticalDataIndex2 = verticalDataIndex2;
            // The normalized rect is taken separately from the indices and may differ from them
            // because of clamping, so the two should not be assumed to agree.
            this.rectNormalized = rectNormalized;
        }

        /// <summary>
        /// Gets nearest horizontal data index start.
        /// </summary>
        public int NearestHorizontalDataIndexStart
        {
            // Example: corners at horizontal indices 7 and 3 give a start of 3 and a stop of 7.
            get { return Math.Min(this.horizontalDataIndex1, this.horizontalDataIndex2); }
        }

        /// <summary>
        /// Gets nearest vertical data index start.
        /// </summary>
        public int NearestVerticalDataIndexStart
        {
            get { return Math.Min(this.verticalDataIndex1, this.verticalDataIndex2); }
        }

        /// <summary>
        /// Gets nearest horizontal data index stop.
        /// </summary>
        public int NearestHorizontalDataIndexStop
        {
            // Stop is inclusive of the larger corner index, so the covered count is one more than
            // DataWidth.
            get { return Math.Max(this.horizontalDataIndex1, this.horizontalDataIndex2); }
        }

        /// <summary>
        /// Gets nearest vertical data index stop.
        /// </summary>
        public int NearestVerticalDataIndexStop
        {
            get { return Math.Max(this.verticalDataIndex1, this.verticalDataIndex2); }
        }

        /// <summary>
        /// Gets data width.
        /// </summary>
        public int DataWidth
        {
            get
            {
                // Example: indices 3 and 7 give 4, not 5; the width is the difference, not the
                // count of indices covered, and equal corners give 0.
                return Math.Abs(this.horizontalDataIndex2 - this.horizontalDataIndex1);
            }
        }

        /// <summary>
        /// Gets data height.
        /// </summary>
        public int DataHeight
        {
            get
            {
                // The same rule applies vertically: indices 2 and 2 give 0. If either index is
                // left at -1, the result includes that -1.
                return Math.Abs(this.verticalDataIndex2 - this.verticalDataIndex1);
            }
        }

        /// <summary>
        /// Gets normalized rect.
        /// </summary>
        public Rect NormalizedRect
        {
            get { return this.rectNormalized; }
        }
    }
}
