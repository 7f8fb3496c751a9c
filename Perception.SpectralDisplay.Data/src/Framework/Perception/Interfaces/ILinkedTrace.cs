namespace Perception.Interfaces
{
    /// <summary>
    /// A trace that follows a trace of a linked time display.
    /// </summary>
    public interface ILinkedTrace
    {
        TimeView.DTrace LinkedTrace { get; set; }
    }
}
