// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the capabilities of the
// stand-in's setup, by setting name. A setting has a capability only once one is set (by a start
// setting or a test); a setting without one is not restricted.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class EngineCapabilities : ICapabilitiesCollection
    {
        private readonly Dictionary<string, ICapability> _capabilities = new Dictionary<string, ICapability>();

        public event PropertyChangedEventHandler PropertyChanged;

        public ICapability this[string name]
        {
            get
            {
                ICapability capability;
                _capabilities.TryGetValue(name, out capability);
                return capability;
            }
        }

        /// <summary>Sets what the engine allows for a setting and tells of the change under its name.</summary>
        public void Set(string name, bool isEnabled, object maximumValue, IEnumerable values)
        {
            _capabilities[name] = new Capability { IsEnabled = isEnabled, MaximumValue = maximumValue, Values = values };
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private class Capability : ICapability
        {
            public bool IsEnabled { get; set; }
            public object MaximumValue { get; set; }
            public IEnumerable Values { get; set; }
        }
    }
}
