using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.HarmonicAnalysis.Data.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Model.Data
{
    /// <summary>
    /// Provides the harmonics traces' entries from the program's data pool.
    /// </summary>
    class PoolEntryProvider : IPoolEntryProvider
    {
        public IPoolEntryEx GetPoolEntry(string name)
        {
            return PoolEntryEx.GetPoolEntry(name);
        }
    }
}
