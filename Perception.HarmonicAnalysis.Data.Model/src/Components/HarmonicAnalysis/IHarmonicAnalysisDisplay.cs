using Perception.HarmonicAnalysis.Data.Model;

namespace Perception.Components.HarmonicAnalysis
{
    /// <summary>A sheet component showing the harmonics of pool entries over the time of its linked display.</summary>
    public interface IHarmonicAnalysisDisplay
    {
        HADisplayModel DisplayModel { get; }

        /// <summary>The user name of the linked display, empty for none.</summary>
        string LinkedDisplayName { get; set; }
    }
}
