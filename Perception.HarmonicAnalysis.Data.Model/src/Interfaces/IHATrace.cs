namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    /// <summary>
    /// A trace of the harmonic-analysis display.
    /// </summary>
    public interface IHATrace
    {
        /// <summary>
        /// Name of the data pool entry the trace shows.
        /// </summary>
        string SourceName { get; }
    }
}
