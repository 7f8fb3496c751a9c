// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the kinds of problem providers.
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
