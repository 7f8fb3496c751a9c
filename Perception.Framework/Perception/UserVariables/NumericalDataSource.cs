using System.Collections.Generic;
using Perception.Common;

namespace Perception.UserVariables
{
    /// <summary>
    /// A numeric user variable: its value and units are published in the data pool under its path (its name), where
    /// meters and displays read them; its number format and other display properties are kept by name.
    /// </summary>
    public class NumericalDataSource
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        private double _value = double.NaN;
        private string _units;

        public NumericalDataSource(string name, string displayName, bool visible)
        {
            Name = name;
            DisplayName = displayName;
            Visible = visible;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool Visible { get; set; }

        /// <summary>The pool entry the variable is published under.</summary>
        public string Path
        {
            get { return Name; }
        }

        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (!string.IsNullOrEmpty(Path))
                    DataManagerWrapper.DataManager.PoolEntries[Path].Value = value;
            }
        }

        public string Units
        {
            get { return _units; }
            set
            {
                _units = value;
                if (!string.IsNullOrEmpty(Path))
                    DataManagerWrapper.DataManager.PoolEntries[Path].Unit = value;
            }
        }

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
