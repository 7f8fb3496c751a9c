namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Shows a <see cref="HorizontalAxis"/> to screen readers.
    /// </summary>
    public class HorizontalAxisAutomationPeer : ContourAutomationPeer
    {
        public HorizontalAxisAutomationPeer(HorizontalAxis owner)
            : base(owner, "HorizontalAxis")
        {
        }
    }
}
