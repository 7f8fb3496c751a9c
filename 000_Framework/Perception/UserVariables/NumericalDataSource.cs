using System.Collections.Generic;

namespace Perception.UserVariables
{
    /// <summary>A numeric user variable: its value, units, number format and other display properties by name.</summary>
    public class NumericalDataSource
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public NumericalDataSource(string name, string displayName, bool visible)
        {
            Name = name;
            DisplayName = displayName;
            Visible = visible;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool Visible { get; set; }
        public double Value { get; set; } = double.NaN;
        public string Units { get; set; }

        /// <summary>The format the value is shown with (e.g. "0.000").</summary>
        public string NumberFormatting { get; private set; }

        public void SetNumberFormatting(string numberFormatting)
        {
            NumberFormatting = numberFormatting;
        }

        public void SetProperty(string name, object value)
        {
            _properties[name] = value;
        }
    }
}
