/*
 * Turns counts of analog and digital torque and speed channels into capability values.
 * ConfigSetupInfo reads these values to size its slots per channel type and to pick its combine
 * rule. One constructor takes pairs plus a digital flag and forwards to the one that takes
 * explicit counts.
 */
using System;
using System.Runtime.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// Requirements of a mechanical measurement method: the number of analog and digital torque
    /// and speed channels.
    /// </summary>
    [Serializable]
    internal class MechanicalConfigurationSetupRequirements : ConfigurationSetupRequirements
    {
        /// <summary>
        /// <paramref name="numberOfTuples"/> torque/speed pairs, digital or analog.
        /// </summary>
        public MechanicalConfigurationSetupRequirements(int numberOfTuples, bool allChannelsAreRelated, bool digital)
            : this(digital ? 0 : numberOfTuples, digital ? 0 : numberOfTuples, digital ? numberOfTuples : 0, digital ? numberOfTuples : 0, allChannelsAreRelated, digital)
        {
        }

        /// <summary>
        /// Example: the pair constructor with (2, true, true) arrives here as 0 analog torque, 0
        /// analog speed, 2 digital torque and 2 digital speed.
        /// </summary>
        public MechanicalConfigurationSetupRequirements(int analogTorqueChannels, int analogSpeedChannels, int digitalTorqueChannels, int digitalSpeedChannels,
                                                        bool allChannelsAreRelated, bool useDigitalSpeed)
        {
            Set(PWCapsInt.AnalogTorqueMaximumChannels, analogTorqueChannels);
            Set(PWCapsInt.AnalogSpeedMaximumChannels, analogSpeedChannels);
            Set(PWCapsInt.DigitalTorqueMaximumChannels, digitalTorqueChannels);
            Set(PWCapsInt.DigitalSpeedMaximumChannels, digitalSpeedChannels);
            // Totals sum both kinds, so 1 analog and 1 digital torque channel give 2.
            Set(PWCapsInt.TorqueReadoutTransducersCount, analogTorqueChannels + digitalTorqueChannels);
            Set(PWCapsInt.SpeedCapablility, analogSpeedChannels + digitalSpeedChannels);
            // Signal kinds the methods and their diagrams ask for: greater than 0 means digital
            // (pulse or frequency) torque or speed.
            Set(PWCapsInt.TorqueSignalType, digitalTorqueChannels > 0 ? 1 : 0);
            Set(PWCapsInt.SpeedSignalType, digitalSpeedChannels > 0 ? 1 : 0);
            // These flags only record whether any digital channel exists; 3 digital channels still
            // give 1.
            Set(PWCapsInt.SupportedChannelType_MA, digitalTorqueChannels > 0 ? 1 : 0);
            Set(PWCapsInt.SupportedChannelType_NA, digitalSpeedChannels > 0 ? 1 : 0);
            Set(PWCapsInt.FREQUENCY, digitalTorqueChannels > 0 ? 1 : 0);
            Set(PWCapsInt.FREQUENCY_DRIVE, digitalSpeedChannels > 0 ? 1 : 0);
            // When true, CanCombine requires a new channel to combine with all chosen channels,
            // not just one.
            Set(PWCapsBool.AllChannelsAreRelated, allChannelsAreRelated);
            Set(PWCapsBool.UseDigitalSpeedPosition, useDigitalSpeed);
        }

        /// <summary>
        /// No fields of its own; the base constructor restores the stored capabilities.
        /// </summary>
        protected MechanicalConfigurationSetupRequirements(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
