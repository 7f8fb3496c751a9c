/*
 * A cursor positioned at a single pixel or cell point, which can be read and set.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public interface IPointCursor
    {
        PixelPoint Point { get; }

        bool SetPoint(PixelPoint point, ICursorContainer owner, bool notifyChange);
    }
}
