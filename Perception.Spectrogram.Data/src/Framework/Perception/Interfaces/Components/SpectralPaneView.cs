/*
 * Lists where the spectral pane is placed: hidden or on one of four sides.
 */
namespace Perception.Interfaces.Components
{
    public enum SpectralPaneView
    {
        Hidden,
        Top,
        Bottom,
        Left,
        Right
    }
}
