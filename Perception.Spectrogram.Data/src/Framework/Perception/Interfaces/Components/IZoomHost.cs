/*
 * Declares a host for a normal and an alternate zoom, each with a line plot view model, a last
 * rectangle, an active flag and flags for whether unzoom and zoom-back are possible, plus a
 * RevertZoom string.
 */
using Perception.Components;

namespace Perception.Interfaces.Components
{
    public interface IZoomHost
    {
        ILinePlotViewModel AltZoomViewModel { get; }
        ILinePlotViewModel ZoomViewModel { get; }
        ZoomRectangle LastAltZoomValue { get; }
        ZoomRectangle LastZoomValue { get; }
        bool AltZoomActive { get; set; }
        bool CanAltUnZoom { get; }
        bool CanAltZoomBack { get; }
        bool CanUnZoom { get; }
        bool CanZoomBack { get; }
        bool ZoomActive { get; set; }
        string RevertZoom { get; set; }
    }
}
