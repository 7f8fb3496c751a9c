namespace Perception.Core.TechnicalUnits
{
    /// <summary>Which engineering prefixes a unit may take: the base unit, milli, and the exponents (k, M, ...).</summary>
    [System.Flags]
    public enum AllowEngineeringUnits
    {
        No = 0,
        None = No,
        Base = 1,
        Milli = 2,
        Exponent = 4,
        Yes = Base | Milli | Exponent,
    }
}
