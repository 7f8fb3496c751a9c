/*
 * Checker for thermocouple channel capabilities, holding the code as a CtrlTCCapabilities value
 * behind the int Capabilities property.
 */
using Perception.ILO.Engine;
using System.Collections.Generic;

namespace Perception.SensorManagement
{
    class CtrlTCChannelCapabilitiesChecker : ChannelCapabilitiesChecker
    {
        private CtrlTCCapabilities m_Capabilities;

        public CtrlTCChannelCapabilitiesChecker(CtrlTCCapabilities ctrlCaps, List<double> lstItems) : base(lstItems)
        {
            Capabilities = (int)ctrlCaps;
        }

        internal override int Capabilities
        {
            get
            {
                return (int)m_Capabilities;
            }

            set
            {
                m_Capabilities = (CtrlTCCapabilities)value;
            }
        }

        /// <summary>
        /// No thermocouple capability has a special rule: the result is always false and both out
        /// flags are always false, whatever the inputs.
        /// </summary>
        internal override bool RequiresSpecialValueMatching(List<double> supportedCapabilityValuesList, out bool requiredValueOK, out bool requiredValueClipped)
        {
            bool bApplied = false;
            requiredValueOK = false;
            requiredValueClipped = false;
            return bApplied;
        }
    }
}
