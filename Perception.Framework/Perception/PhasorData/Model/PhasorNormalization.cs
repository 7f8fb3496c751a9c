namespace Perception.PhasorData.Model
{
    /// <summary>What a phasor group's lengths are scaled against: its largest phasor, or a value the user gives.</summary>
    public enum PhasorNormalization
    {
        Auto = 0,
        Custom = 1,
    }
}
