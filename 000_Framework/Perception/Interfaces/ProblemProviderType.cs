namespace Perception.Interfaces
{
    /// <summary>The kind of object that reports problems.</summary>
    public enum ProblemProviderType
    {
        Unknown = 0,
        RealTimeFormula,
        MeasurementUncertainty,
    }
}
