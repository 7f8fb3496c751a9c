/*
 * Declares a settable pane placement: hidden, or top, bottom, left or right.
 */
namespace Perception.Interfaces.Components
{
    public interface ILayoutBehavior
    {
        SpectralPaneView SpectralPaneView { get; set; }
    }
}
