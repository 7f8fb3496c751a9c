namespace Perception.Components.HarmonicAnalysis
{
    /// <summary>What the control area of a harmonic-analysis display shows.</summary>
    public enum HAControlAreaStyle
    {
        Hidden = 0,
        ShowExpression = 1,
    }
}
