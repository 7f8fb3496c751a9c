namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Shows a <see cref="HorizontalGraph"/> to screen readers.
    /// </summary>
    public class HorizontalGraphAutomationPeer : ContourAutomationPeer
    {
        public HorizontalGraphAutomationPeer(HorizontalGraph owner)
            : base(owner, "HorizontalGraph")
        {
        }
    }
}
