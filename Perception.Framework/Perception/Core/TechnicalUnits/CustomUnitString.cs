namespace Perception.Core.TechnicalUnits
{
    /// <summary>A unit the user typed in, with its factor and offset to its base unit.</summary>
    public class CustomUnitString : UnitString
    {
        public CustomUnitString(string baseUnits, AllowEngineeringUnits allowEngineeringUnits, double factor, double scale, double offset, string units, bool userDefined)
            : base(units, allowEngineeringUnits == AllowEngineeringUnits.Yes)
        {
            Offset = offset;
            UserDefined = userDefined;
        }

        public double Offset { get; private set; }

        public bool UserDefined { get; private set; }
    }
}
