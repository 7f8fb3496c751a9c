using System.Collections.Generic;

namespace Perception.Core.TechnicalUnits
{
    /// <summary>
    /// A technical unit and whether it may be shown in engineering format (k, M, m, ...); a unit with a decimal
    /// prefix (e.g. "mV") also knows its base unit ("V") and the prefix's factor.
    /// </summary>
    public class UnitString
    {
        private static readonly Dictionary<string, double> s_prefixes = new Dictionary<string, double>
        {
            { "p", 1e-12 }, { "n", 1e-9 }, { "\u00b5", 1e-6 }, { "u", 1e-6 }, { "m", 1e-3 }, { "c", 1e-2 },
            { "k", 1e3 }, { "M", 1e6 }, { "G", 1e9 },
        };

        private static readonly HashSet<string> s_baseUnits = new HashSet<string>
        {
            "V", "A", "Hz", "s", "N", "Nm", "W", "VA", "var", "Pa", "bar", "Ohm", "\u03a9", "C", "m", "g", "F", "J", "S", "K",
        };

        public UnitString(string units, bool engineeringAllowed)
            : this(units)
        {
            EngineeringAllowedFlag = engineeringAllowed ? AllowEngineeringUnits.Yes : AllowEngineeringUnits.No;
        }

        public UnitString(string units)
        {
            Units = units ?? string.Empty;
            BaseUnits = Units;
            Factor = 1.0;
            if (Units.Length > 1 && !s_baseUnits.Contains(Units))
            {
                double factor;
                string rest = Units.Substring(1);
                if (s_prefixes.TryGetValue(Units.Substring(0, 1), out factor) && s_baseUnits.Contains(rest))
                {
                    BaseUnits = rest;
                    Factor = factor;
                }
            }
        }

        public string Units { get; private set; }
        public AllowEngineeringUnits EngineeringAllowedFlag { get; private set; }

        /// <summary>The unit without its prefix.</summary>
        public string BaseUnits { get; private set; }

        /// <summary>How many base units one of this unit is.</summary>
        public double Factor { get; private set; }

        /// <summary>The factor of the unit's prefix (as Factor).</summary>
        public double Multiplier { get { return Factor; } }

        public double DerivedToBase(double value)
        {
            return value * Factor;
        }

        public double BaseToDerived(double value)
        {
            return value / Factor;
        }

        public override string ToString()
        {
            return Units;
        }
    }
}
