/*
 * Lists one current slot and one voltage slot, both of phase 1, then binds the measurement method,
 * fills both combo boxes from its setup and stacks the two rows.
 */
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// Connection diagram of a single phase: one current and one voltage channel.
    /// </summary>
    internal class OnePhaseMM_UserControl : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        public OnePhaseMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            AddSlot(Resources.IDS_CURRENT, PWChannelType.Current, 1);
            AddSlot(Resources.IDS_VOLTAGE, PWChannelType.Voltage, 1);
            // The slots are added first because SetConfigSetup only fills slots that already
            // exist.
            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);
            PositionLabels();
        }
    }
}
