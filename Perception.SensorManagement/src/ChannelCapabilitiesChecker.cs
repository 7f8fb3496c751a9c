/*
 * Base for per-capability channel checkers: each subclass keeps one capability code as an int plus
 * the required Values, and decides whether that capability needs special matching.
 */
using System;
using System.Collections.Generic;
using Perception.ILO.Engine;

namespace Perception.SensorManagement
{
    abstract class ChannelCapabilitiesChecker : IEquatable<ChannelCapabilitiesChecker>
    {
        public ChannelCapabilitiesChecker(List<double> lstItems)
        {
            Values = lstItems;
        }

        public bool Equals(ChannelCapabilitiesChecker other)
        {
            // Equality compares only the capability codes; Values are ignored.
            return this.Capabilities == other.Capabilities;
        }

        abstract internal int Capabilities { get; set; }

        abstract internal bool RequiresSpecialValueMatching(List<double> supportedCapabilityValuesList, out bool requiredValueOK, out bool requiredValueClipped);

        internal List<double> Values { get; set; }

    }
}
