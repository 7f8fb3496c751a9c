/*
 * Fills the base requirements for an electrical method from its phase count and one flag.
 */
using System;
using System.Runtime.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// Requirements of an electrical measurement method: one voltage and one current channel per phase.
    /// </summary>
    [Serializable]
    internal class ElectricalConfigurationSetupRequirements : ConfigurationSetupRequirements
    {
        public ElectricalConfigurationSetupRequirements(int numberOfPhases, bool allChannelsAreRelated)
        {
            Set(PWCapsInt.NumberOfPhases, numberOfPhases);
            // Voltage and current channel counts both equal the phase count: 3 phases ask for 3 of
            // each, and 0 drops all three integers from the required list.
            Set(PWCapsInt.VoltageMaximumChannels, numberOfPhases);
            Set(PWCapsInt.CurrentMaximumChannels, numberOfPhases);
            Set(PWCapsBool.AllChannelsAreRelated, allChannelsAreRelated);
        }

        protected ElectricalConfigurationSetupRequirements(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
