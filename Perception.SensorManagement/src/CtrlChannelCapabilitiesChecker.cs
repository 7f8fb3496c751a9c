/*
 * Checks required control-channel capability values against the values a channel supports, with
 * dedicated rules for five capabilities. The constructor stores the code through the Capabilities
 * setter and the base keeps the required Values. RequiresSpecialValueMatching switches on that
 * code, returns whether a rule applied, and reports the outcome in two out flags.
 */
using Perception.ILO.Engine;
using System.Collections.Generic;

namespace Perception.SensorManagement
{
    class CtrlChannelCapabilitiesChecker : ChannelCapabilitiesChecker
    {
        /// <summary>
        /// Typed copy of the capability code; the int Capabilities property casts to and from it.
        /// </summary>
        private CtrlChannelCapabilities m_Capabilities;

        public CtrlChannelCapabilitiesChecker(CtrlChannelCapabilities ctrlCaps, List<double> lstItems) : base(lstItems)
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
                m_Capabilities = (CtrlChannelCapabilities)value;
            }
        }

        internal override bool RequiresSpecialValueMatching(List<double> supportedCapabilityValuesList, out bool requiredValueOK, out bool requiredValueClipped)
        {
            // Stays false for capabilities without a rule, and then both flags also stay false.
            bool bApplied = false;
            requiredValueOK= false;
            requiredValueClipped = false;
            switch (this.m_Capabilities)
            {
                case CtrlChannelCapabilities.CtrlChannelCapabilityWHBridgeExciteVoltage_V:
                    bApplied = true;
                    // Needs exactly one required value and at least two supported ones, and
                    // compares against the first and last entries. Example: supported [2.5, 5, 10]
                    // with required 10 gives OK and clipped both true; required 1 gives both
                    // false.
                    if (Values.Count == 1 && supportedCapabilityValuesList.Count > 1)
                    {
                        requiredValueClipped = Values[0] >= supportedCapabilityValuesList[supportedCapabilityValuesList.Count - 1];
                        requiredValueOK = Values[0] >= supportedCapabilityValuesList[0];
                    }
                    break;
                case CtrlChannelCapabilities.CtrlChannelCapabilityInputResistance_Ohms:
                    bApplied = true;
                    // OK only for a two-entry supported list whose second entry is at least the
                    // required value, e.g. [0, 1000] with 800.
                    if (Values.Count == 1 && supportedCapabilityValuesList.Count == 2 && supportedCapabilityValuesList[1] >= Values[0])
                    {
                        requiredValueOK = true;
                    }
                    break;
                case CtrlChannelCapabilities.CtrlChannelCapabilityMaxInputCurrent_uA:
                    bApplied = true;
                    // Mirror of the previous rule: OK when the first of the two entries is at most
                    // the required value.
                    if (Values.Count == 1 && supportedCapabilityValuesList.Count == 2 && supportedCapabilityValuesList[0] <= Values[0])
                    {
                        requiredValueOK = true;
                    }
                    break;
                case CtrlChannelCapabilities.CtrlChannelCapabilitySignalCoupling:
                    // Unlike the cases above, bApplied is set only when there are several required
                    // values, so a single value leaves the capability unhandled. OK once any
                    // required value is found in the supported list by exact double equality.
                    if (Values.Count > 1 && supportedCapabilityValuesList.Count > 0)
                    {
                        bApplied = true;
                        foreach (var item in Values)
                        {
                            if (supportedCapabilityValuesList.Contains(item))
                            {
                                requiredValueOK = true;
                                break;
                            }
                        }
                    }
                    break;
                case CtrlChannelCapabilities.CtrlChannelCapabilitySignalInput:
                    if (Values.Count > 1 && supportedCapabilityValuesList.Count > 0)
                    {
                        bApplied = true;
                        foreach (var item in Values)
                        {
                            if (supportedCapabilityValuesList.Contains(item))
                            {
                                requiredValueOK = true;
                                break;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            return bApplied;
        }
    }
}
