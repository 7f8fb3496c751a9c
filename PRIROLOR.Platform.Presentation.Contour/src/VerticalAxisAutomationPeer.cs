namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Shows a <see cref="VerticalAxis"/> to screen readers.
    /// </summary>
    public class VerticalAxisAutomationPeer : ContourAutomationPeer
    {
        public VerticalAxisAutomationPeer(VerticalAxis owner)
            : base(owner, "VerticalAxis")
        {
        }
    }
}
