/*
 * Lays out six channel slots for a three-phase phase-to-phase connection, one current row and one
 * voltage row per phase. It then binds the measurement method, fills the combo boxes from its
 * setup and stacks the rows.
 */
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// Connection diagram of three phases measured phase to phase: the currents 1..3 and the voltages 12, 23, 31.
    /// </summary>
    internal class AC3Phase_Phase2PhaseMM_UserControl : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        public AC3Phase_Phase2PhaseMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            for (int phase = 1; phase <= 3; phase++)
            {
                AddSlot(Resources.IDS_CURRENT + " " + phase, PWChannelType.Current, phase);
                // phase % 3 + 1 is the next phase, wrapping 3 back to 1, so the voltage labels
                // read 12, 23 and 31.
                AddSlot(Resources.IDS_VOLTAGE + " " + phase + (phase % 3 + 1), PWChannelType.Voltage, phase);
            }
            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);
            PositionLabels();
        }
    }
}
