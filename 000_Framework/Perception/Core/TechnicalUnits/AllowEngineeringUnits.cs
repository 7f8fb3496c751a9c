namespace Perception.Core.TechnicalUnits
{
    /// <summary>Whether a unit may take engineering prefixes (m, k, ...).</summary>
    public enum AllowEngineeringUnits
    {
        No,
        Yes,
    }
}
