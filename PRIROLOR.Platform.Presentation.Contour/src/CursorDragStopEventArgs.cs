/*
 * Cursor drag-stop event data; adds no members beyond what CursorEventArgs already holds.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public class CursorDragStopEventArgs : CursorEventArgs
    {
        public CursorDragStopEventArgs(ICursor cursor, IPlotData plotData, PixelSize pixelSize) : base(cursor, plotData, pixelSize)
        {
        }
    }
}
