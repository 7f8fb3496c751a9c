/*
 * Lists view kinds; LiveView and ReviewView equal Live and Review.
 */
namespace Perception.Components
{
    public enum ViewType
    {
        Live,
        LiveView = Live,
        Review,
        ReviewView = Review,
        Zoom,
        AltZoom
    }
}
