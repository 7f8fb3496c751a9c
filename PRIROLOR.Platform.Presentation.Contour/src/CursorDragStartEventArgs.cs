/*
 * Cursor drag-start event data; all three constructor arguments go unchanged to CursorEventArgs.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public class CursorDragStartEventArgs : CursorEventArgs
    {
        public CursorDragStartEventArgs(ICursor cursor, IPlotData plotData, PixelSize pixelSize) : base(cursor, plotData, pixelSize)
        {
        }
    }
}
