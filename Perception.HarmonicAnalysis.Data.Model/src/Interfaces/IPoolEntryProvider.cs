using Perception.DataSrc.Core.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    /// <summary>
    /// Provides the data pool entries for the harmonics traces.
    /// </summary>
    public interface IPoolEntryProvider
    {
        /// <summary>
        /// The pool entry of that name, or null.
        /// </summary>
        IPoolEntryEx GetPoolEntry(string name);
    }
}
