using System.Collections.Generic;

namespace Perception.Core.TechnicalUnits
{
    /// <summary>
    /// A unit as written (e.g. "mV"): its base unit ("V") and the factor of its decimal prefix.
    /// </summary>
    public class UnitString
    {
        private static readonly Dictionary<string, double> s_prefixes = new Dictionary<string, double>
        {
            { "p", 1e-12 }, { "n", 1e-9 }, { "µ", 1e-6 }, { "u", 1e-6 }, { "m", 1e-3 }, { "c", 1e-2 },
            { "k", 1e3 }, { "M", 1e6 }, { "G", 1e9 },
        };

        private static readonly HashSet<string> s_baseUnits = new HashSet<string>
        {
            "V", "A", "Hz", "s", "N", "Nm", "W", "VA", "var", "Pa", "bar", "Ohm", "Ω", "C", "m", "g", "F", "J", "S", "K",
        };

        public UnitString(string unit)
        {
            Unit = unit ?? string.Empty;
            BaseUnits = Unit;
            Factor = 1.0;
            if (Unit.Length > 1 && !s_baseUnits.Contains(Unit))
            {
                double factor;
                string prefix = Unit.Substring(0, 1);
                string rest = Unit.Substring(1);
                if (s_prefixes.TryGetValue(prefix, out factor) && s_baseUnits.Contains(rest))
                {
                    BaseUnits = rest;
                    Factor = factor;
                }
            }
        }

        /// <summary>The unit as written.</summary>
        public string Unit { get; }

        /// <summary>The unit without its prefix.</summary>
        public string BaseUnits { get; }

        /// <summary>How many base units one of this unit is.</summary>
        public double Factor { get; }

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
            return Unit;
        }
    }
}
