using System.Collections.Generic;

namespace Perception.Core.TechnicalUnits
{
    /// <summary>
    /// The units the program has met, by their written form.
    /// </summary>
    public class UnitStrings
    {
        private static readonly UnitStrings s_instance = new UnitStrings();
        private readonly Dictionary<string, UnitString> _units = new Dictionary<string, UnitString>();

        public static UnitStrings Instance
        {
            get { return s_instance; }
        }

        public UnitString this[string unit]
        {
            get
            {
                if (unit == null)
                    return null;
                lock (_units)
                {
                    UnitString unitString;
                    if (!_units.TryGetValue(unit, out unitString))
                    {
                        unitString = new UnitString(unit);
                        _units.Add(unit, unitString);
                    }
                    return unitString;
                }
            }
        }
    }
}
