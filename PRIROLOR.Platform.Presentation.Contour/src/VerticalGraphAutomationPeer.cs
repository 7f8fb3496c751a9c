namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Shows a <see cref="VerticalGraph"/> to screen readers.
    /// </summary>
    public class VerticalGraphAutomationPeer : ContourAutomationPeer
    {
        public VerticalGraphAutomationPeer(VerticalGraph owner)
            : base(owner, "VerticalGraph")
        {
        }
    }
}
