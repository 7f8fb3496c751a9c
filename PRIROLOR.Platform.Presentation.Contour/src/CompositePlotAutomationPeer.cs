namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Shows a <see cref="CompositePlot"/> to screen readers.
    /// </summary>
    public class CompositePlotAutomationPeer : ContourAutomationPeer
    {
        public CompositePlotAutomationPeer(CompositePlot owner)
            : base(owner, "CompositePlot")
        {
        }
    }
}
