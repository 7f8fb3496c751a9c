using Perception.HarmonicAnalysis.Data.Model;

namespace Perception.Components.HarmonicAnalysis
{
    /// <summary>The harmonic-analysis display component: its layout of traces and its setup.</summary>
    public class HarmonicAnalysisDisplay : LinkedSheetComponent, IHarmonicAnalysisDisplay
    {
        public HarmonicAnalysisDisplay()
        {
        }

        public HarmonicAnalysisDisplay(string userName)
        {
            UserName = userName;
        }

        public HADisplayModel DisplayModel { get; } = new HADisplayModel();
    }
}
