namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Tells which vertical range of plot data changed, and whether a scroll changed it.
    /// </summary>
    public class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(int horizontalIndex, bool scrollOperation)
        {
            this.HorizontalIndex = horizontalIndex;
            this.ScrollOperation = scrollOperation;
        }

        public int HorizontalIndex { get; private set; }

        public bool ScrollOperation { get; private set; }
    }
}
