/*
 * Builds the two slots of a shaft, torque and speed. For each one it picks the digital or the
 * analog channel type from the requirements' capabilities, then binds the method, fills both
 * combos from its setup and positions the rows.
 */
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// Connection diagram of a shaft: one torque and one speed channel, analog or digital as the measurement method requires.
    /// </summary>
    internal class MechanicalMM_UserControl : CustomChannelSelection<MechanicalConfigurationSetupRequirements>
    {
        public MechanicalMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            IPWConfigurationSetupRequirements requirements = measurementMethod?.Requirements;
            // A null requirements object makes the lifted comparison false, as does a maximum of
            // 0, so in both cases the slot falls back to the analog type.
            bool digitalTorque = requirements?.GetCapability(PWCapsInt.DigitalTorqueMaximumChannels) > 0;
            bool digitalSpeed = requirements?.GetCapability(PWCapsInt.DigitalSpeedMaximumChannels) > 0;
            AddSlot(Resources.IDS_TORQUE, digitalTorque ? PWChannelType.DigitalTorque : PWChannelType.AnalogTorque, 1);
            AddSlot(Resources.IDS_SPEED, digitalSpeed ? PWChannelType.DigitalSpeed : PWChannelType.AnalogSpeed, 1);
            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);
            PositionLabels();
        }
    }
}
