/*
 * Specializes FrequencySensor for an inductive sensor type. The base's internal constructor sets
 * kHz units, and this constructor activates the sensor and fixes unidirectional mode. The empty
 * mode initializer replaces the base's three-mode list, so no modes are offered.
 */
using System.Runtime.InteropServices;
using Perception.Win32;
using Perception.Common;
using Perception.ILO.Engine;
using PerceptionCommon;

namespace Perception.SensorManagement
{
    [ComVisible(true)]
    public class InductiveFrequencySensor : FrequencySensor
    {
        public InductiveFrequencySensor()
            : base(PerceptionCommon.SensorType.INDUCTIVE_FREQUENCY)
        {
            SetStatus = PerceptionCommon.SensorStatusMask.ACTIVATED;
            SetSetting(PerceptionCommon.SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.IMP_UNIDIRECTIONAL);
        }

        protected override string DefaultNamePrefix 
        { 
            get{return Properties.Resources.IDS_NAME_PREFIX_IND_FREQUENCY;} 
        }

        public override string ToString()
        {
            return SensorID.INDUCTIVE_FREQUENCY;
        }

        internal override void InitSupportedSensorModes(ref System.Collections.Generic.List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
        {
        }
    }
}
