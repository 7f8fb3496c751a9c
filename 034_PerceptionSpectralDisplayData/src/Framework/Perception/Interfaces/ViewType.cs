namespace Perception.Interfaces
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
