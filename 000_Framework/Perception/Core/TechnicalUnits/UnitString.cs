namespace Perception.Core.TechnicalUnits
{
    /// <summary>A technical unit and whether it may be shown in engineering format (k, M, m, ...).</summary>
    public class UnitString
    {
        public UnitString(string units, bool engineeringAllowed)
        {
            Units = units;
            EngineeringAllowedFlag = engineeringAllowed ? 1 : 0;
        }

        public string Units { get; private set; }
        public int EngineeringAllowedFlag { get; private set; }
    }
}
