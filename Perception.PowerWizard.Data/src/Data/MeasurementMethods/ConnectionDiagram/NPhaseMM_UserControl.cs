/*
 * Adds a current slot and a voltage slot for every phase up to the requirements' phase count. It
 * then binds the method, fills the combos from its current setup and stacks the rows.
 */
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// Connection diagram of n phases: a current and a voltage channel per phase.
    /// </summary>
    internal class NPhaseMM_UserControl : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        public NPhaseMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            // Without a method or requirements the count is 0, so the loop adds nothing and the
            // control shows no rows.
            int phases = measurementMethod?.Requirements?.GetCapability(PWCapsInt.NumberOfPhases) ?? 0;
            for (int phase = 1; phase <= phases; phase++)
            {
                AddSlot(Resources.IDS_CURRENT + " " + phase, PWChannelType.Current, phase);
                AddSlot(Resources.IDS_VOLTAGE + " " + phase, PWChannelType.Voltage, phase);
            }
            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);
            PositionLabels();
        }
    }
}
