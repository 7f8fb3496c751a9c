namespace Perception.HarmonicAnalysis.Data.Model
{
    /// <summary>What a harmonic-analysis display shows (its layout) and how (its setup).</summary>
    public class HADisplayModel
    {
        public HADisplayLayout DisplayLayout { get; } = new HADisplayLayout();

        public HADisplaySetup DisplaySetup { get; } = new HADisplaySetup();
    }
}
