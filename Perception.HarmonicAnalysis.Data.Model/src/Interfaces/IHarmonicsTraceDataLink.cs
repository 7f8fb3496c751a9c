using System;

namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    /// <summary>
    /// Link of a harmonics trace to its data.
    /// </summary>
    public interface IHarmonicsTraceDataLink : IDisposable
    {
        /// <summary>
        /// The trace this link links.
        /// </summary>
        IHATrace Trace { get; }

        /// <summary>
        /// Raised when the linked data source changes.
        /// </summary>
        event EventHandler DataChanged;
    }
}
