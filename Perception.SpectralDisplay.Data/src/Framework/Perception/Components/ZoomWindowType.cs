/*
 * Selects one of two zoom windows: Zoom or AltZoom.
 */
namespace Perception.Components
{
    public enum ZoomWindowType
    {
        Zoom,
        AltZoom
    }
}
