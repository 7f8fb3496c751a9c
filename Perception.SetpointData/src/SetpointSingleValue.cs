/*
 * Holds one named measurement of a setpoint: a value with its unit, fixed at construction and
 * exposed only through the explicit ISetpointSingleValue properties.
 */
using System;

namespace Perception.SetpointData
{
    using System;
    using Perception.Core.Property;
    using Perception.SetpointData.Interfaces;

    internal class SetpointSingleValue : PropertyChanged, ISetpointSingleValue
    {
        private readonly string _name = String.Empty;
        /// <summary>
        /// The NaN default is always overwritten by the constructor; the CSV reader itself passes
        /// NaN for cells it cannot parse.
        /// </summary>
        private readonly double _value = double.NaN;
        private readonly string _unit = String.Empty;

        public SetpointSingleValue(string name, double value, string unit)
        {
            _name = name;
            _value = value;
            _unit = unit;
        }

        string ISetpointSingleValue.Name { get { return _name; } }

        double ISetpointSingleValue.Value { get { return _value; } }

        string ISetpointSingleValue.Unit { get { return _unit; } }

    }
}
