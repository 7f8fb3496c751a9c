/*
 * Describes an inductive counter that reuses the counter base with its own sensor type. It
 * activates itself, forces the inductive timer-counter mode and reports a fixed sensor ID.
 */
using System.Runtime.InteropServices;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.Win32;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using PerceptionCommon;

namespace Perception.SensorManagement
{
    [ComVisible(true)]
    public class InductiveCounterSensor : CounterSensor
    {
        public InductiveCounterSensor()
            : base(PerceptionCommon.SensorType.INDUCTIVE_COUNTER)
        {
            SetStatus = PerceptionCommon.SensorStatusMask.ACTIVATED;
            SetSetting(PerceptionCommon.SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.INDUCTIVE);
        }

        protected override string DefaultNamePrefix 
        { 
            get{ return Properties.Resources.IDS_NAME_PREFIX_IND_COUNTER; } 
        }

        public override string ToString()
        {
            return SensorID.INDUCTIVE_COUNTER;
        }

        /// <summary>
        /// This is left empty, so no selectable modes are added and none is marked supported. The
        /// inductive mode set in the constructor stays fixed.
        /// </summary>
        internal override void InitSupportedSensorModes(ref System.Collections.Generic.List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
        {
        }
    }
}
