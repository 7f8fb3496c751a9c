using Perception.HarmonicAnalysis.Data.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Model
{
    /// <summary>A trace of a harmonic-analysis display: the pool entry it shows.</summary>
    public class HATrace : IHATrace
    {
        public HATrace(string sourceName)
        {
            SourceName = sourceName ?? string.Empty;
        }

        public string SourceName { get; private set; }
    }
}
