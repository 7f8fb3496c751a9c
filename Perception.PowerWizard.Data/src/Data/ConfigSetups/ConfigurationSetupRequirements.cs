/*
 * Holds the channel counts and flags a measurement method needs, in three dictionaries keyed by
 * integer, double and boolean capability enums. Derived classes fill them through the protected
 * Set overloads in their constructors. Readers ask either for one value, with a default when the
 * key is absent, or for the list of capabilities that count as required. Serialization writes each
 * dictionary as an array of key-value pairs under a fixed name, and the deserialization
 * constructor reads the three arrays back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// The channels and capabilities a measurement method asks of the hardware: counts per
    /// channel type and the flags the hardware manager matches the channels with.
    /// </summary>
    [Serializable]
    internal abstract class ConfigurationSetupRequirements : IPWConfigurationSetupRequirements, ISerializable, IDisposable
    {
        /// <summary>
        /// GetObjectData and the deserialization constructor share these names, so renaming one
        /// makes stored data unreadable.
        /// </summary>
        const string serIntegers = "ConfigurationSetupRequirements.Integers";
        const string serDoubles = "ConfigurationSetupRequirements.Doubles";
        const string serBooleans = "ConfigurationSetupRequirements.Booleans";

        readonly Dictionary<PWCapsInt, int> _integers = new Dictionary<PWCapsInt, int>();
        readonly Dictionary<PWCapsDouble, double> _doubles = new Dictionary<PWCapsDouble, double>();
        readonly Dictionary<PWCapsBool, bool> _booleans = new Dictionary<PWCapsBool, bool>();

        protected ConfigurationSetupRequirements()
        {
        }

        protected ConfigurationSetupRequirements(SerializationInfo info, StreamingContext context)
        {
            // SerializationInfo.GetValue has no fallback, so data lacking any of the three arrays
            // cannot be read; a key repeated in an array keeps its last value.
            foreach (var item in (KeyValuePair<PWCapsInt, int>[])info.GetValue(serIntegers, typeof(KeyValuePair<PWCapsInt, int>[])))
                _integers[item.Key] = item.Value;
            foreach (var item in (KeyValuePair<PWCapsDouble, double>[])info.GetValue(serDoubles, typeof(KeyValuePair<PWCapsDouble, double>[])))
                _doubles[item.Key] = item.Value;
            foreach (var item in (KeyValuePair<PWCapsBool, bool>[])info.GetValue(serBooleans, typeof(KeyValuePair<PWCapsBool, bool>[])))
                _booleans[item.Key] = item.Value;
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Dictionary.ToArray yields KeyValuePair arrays, exactly the types the deserialization
            // constructor casts to.
            info.AddValue(serIntegers, _integers.ToArray());
            info.AddValue(serDoubles, _doubles.ToArray());
            info.AddValue(serBooleans, _booleans.ToArray());
        }

        /// <summary>
        /// Setting a capability again overwrites it; an integer set to 0 stays stored but drops out
        /// of the required list.
        /// </summary>
        protected void Set(PWCapsInt capability, int value) { _integers[capability] = value; }

        protected void Set(PWCapsDouble capability, double value) { _doubles[capability] = value; }

        protected void Set(PWCapsBool capability, bool value) { _booleans[capability] = value; }

        public int GetCapability(PWCapsInt requestedCapability)
        {
            return _integers.TryGetValue(requestedCapability, out int value) ? value : 0;
        }

        public IReadOnlyList<PWCapsInt> GetRequiredIntegerCapabilities()
        {
            // Zero means not needed: with NumberOfPhases 3 and CurrentMaximumChannels 0, only
            // NumberOfPhases is returned.
            return _integers.Where(c => c.Value != 0).Select(c => c.Key).ToList();
        }

        public double GetCapability(PWCapsDouble requestedCapability)
        {
            return _doubles.TryGetValue(requestedCapability, out double value) ? value : double.NaN;
        }

        public IReadOnlyList<PWCapsDouble> GetRequiredDoubleCapabilities()
        {
            // Unlike the integer and boolean lists, every stored double counts as required,
            // whatever its value.
            return _doubles.Keys.ToList();
        }

        public bool GetCapability(PWCapsBool requestedCapability)
        {
            // An absent flag reads as false, the same as a flag set to false.
            return _booleans.TryGetValue(requestedCapability, out bool value) && value;
        }

        public IReadOnlyList<PWCapsBool> GetRequiredBooleanCapabilities()
        {
            return _booleans.Where(c => c.Value).Select(c => c.Key).ToList();
        }

        public void Dispose()
        {
        }
    }
}
