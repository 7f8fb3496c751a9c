using Perception.Components.HarmonicAnalysis;

namespace Perception.HarmonicAnalysis.Data.Model
{
    /// <summary>The settings of a harmonic-analysis display.</summary>
    public class HADisplaySetup
    {
        public HAControlAreaStyle ControlAreaStyle { get; set; }
    }
}
