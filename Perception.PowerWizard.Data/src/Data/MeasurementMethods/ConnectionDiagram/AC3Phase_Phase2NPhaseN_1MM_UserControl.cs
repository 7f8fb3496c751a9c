using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// Connection diagram of n phases with n-1 wattmeters (Aron): two currents and the two voltages to the third phase.
    /// </summary>
    internal class AC3Phase_Phase2NPhaseN_1MM_UserControl : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        public AC3Phase_Phase2NPhaseN_1MM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            AddSlot(Resources.IDS_CURRENT + " 1", PWChannelType.Current, 1);
            AddSlot(Resources.IDS_VOLTAGE + " 13", PWChannelType.Voltage, 1);
            AddSlot(Resources.IDS_CURRENT + " 2", PWChannelType.Current, 2);
            AddSlot(Resources.IDS_VOLTAGE + " 23", PWChannelType.Voltage, 2);
            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);
            PositionLabels();
        }
    }
}
