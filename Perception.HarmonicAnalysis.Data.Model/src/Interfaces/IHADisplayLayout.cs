using System.Collections.Generic;

namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    /// <summary>
    /// Layout of a harmonic-analysis display.
    /// </summary>
    public interface IHADisplayLayout
    {
        /// <summary>
        /// The traces the display shows.
        /// </summary>
        IEnumerable<IHATrace> Traces { get; }
    }
}
