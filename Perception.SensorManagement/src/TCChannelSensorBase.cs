using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Win32;
using PerceptionCommon;
using Perception.ILO.Engine;
using ILOLib = Perception.ILO;
using Perception.Common;
using Perception.ILO;
using System.Runtime.InteropServices;

namespace Perception.SensorManagement
{
    /// <summary>
    /// The base class for thermocouple and rpm/speed (tc channel) sensors
    /// </summary>
    /// <seealso cref="Perception.SensorManagement.Sensor"/>
    [ComVisible(true)]
    public abstract class TCChannelSensorBase : Sensor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">the sensor type</param>
        /// <param name="supportedTypes">Amplifier types which supports the sensor</param>
        internal TCChannelSensorBase(SensorType type, AmplifierType[] supportedTypes)
            : base(type, supportedTypes)
        { }


        /// <summary>
        /// Overrides the virtual function. 
        /// checks the tc sensor capabilities
        /// </summary>
        /// <param name="SensorSettingType">The setting type</param>
        /// <param name="newVal">The new value</param>
        internal override void CheckRequiredChannelCapabilities(SensorSettingType SensorSettingType, object newVal)
        {
            //mode change has to be considered
            if (SensorSettingType == SensorSettingType.SENSORSETTING_TIMERCOUNTER_MODE)
            {
                // A mode change must be supported by the amplifier channel's timer/counter mode
                // capability.
                SetRequiredChannelCapabilities((int)CtrlChannelCapabilities.CONTROLCHANNEL_CAP_TIMERCOUNTER_MODE, newVal);
            }
            //frequency change has to be considered
            if (SensorSettingType == SensorSettingType.SENSORSETTING_TIMERCOUNTER_FREQUENCY)
            {
                // A frequency change likewise requires the channel's frequency capability.
                SetRequiredChannelCapabilities((int)CtrlChannelCapabilities.CONTROLCHANNEL_CAP_TIMERCOUNTER_FREQUENCY, newVal);
            }

        }



        /// <summary>
        /// Overrides the virtual function to return a ctrl-tc channel capabilities checker
        /// </summary>
        /// <param name="capabilities">the hit capabilities flags</param>
        /// <param name="lstNewValues">values that are satisfied</param>
        /// <returns>a ctrl-tc channel capabilities checker to query</returns>
        internal override ChannelCapabilitiesChecker GetChannelCapabilitiesChecker(int capabilities, List<double> lstNewValues)
        {
            // Channel capability flags are interpreted as TC capabilities here, so subclasses must
            // pass TC capability values.
            return new CtrlTCChannelCapabilitiesChecker((CtrlTCCapabilities)capabilities, lstNewValues);
        }

        /// <summary>
        /// Overrides the virtual function for special required capabilities checks
        /// </summary>
        /// <param name="capabilities">the required capabilities</param>
        /// <param name="lstNewValues">values to check</param>
        /// <returns>modified list of values</returns>
        internal override List<double> CheckSpecialRequiredChannelCapabilities(int capabilities, List<double> lstNewValues)
        {
            // Only frequency and timeout are treated specially; other capabilities return the list
            // unchanged.
            CtrlTCCapabilities Capabilities = (CtrlTCCapabilities)capabilities;
            if ((Capabilities == CtrlTCCapabilities.CONTROLTC_CAP_TIMERCOUNTER_FREQUENCY || capabilities == (int)CtrlChannelCapabilities.CONTROLCHANNEL_CAP_TIMERCOUNTER_FREQUENCY) && (lstNewValues != null))
            {
                // A value of 0 or -1 in the list clears it to null, so those values impose no
                // value constraint on the channel.
                if (lstNewValues.Contains(0) || lstNewValues.Contains(-1))
                {
                    lstNewValues = null;
                }
            }

            if ((Capabilities == CtrlTCCapabilities.CONTROLTC_CAP_TIMERCOUNTER_TIMEOUT) && (lstNewValues != null))
            {
                if (lstNewValues.Contains(0) || lstNewValues.Contains(-1))
                {
                    lstNewValues = null;
                }
            }
            // May return null; a null input is returned as null without checks.
            return lstNewValues;
        }



        /// <summary>
        /// Check, if the current sensor mode is the ctrlchannel-tc quadrutre mode
        /// </summary>
        /// <param name="dbRow">the seldavik sensor</param>
        /// <returns></returns>
        internal bool IsQuadratureMode(DatabaseSupport.HBMDB.SenPara dbRow)
        {
            // A null row counts as not quadrature, so callers fall back to another mode.
            if (dbRow == null)
            {
                return false;
            }
            // Two database sensor types map to quadrature.
            if (dbRow.SensorType.Equals((long)SELDAVIKSensorType.PMX_TC_QUADRATURE) ||
                 dbRow.SensorType.Equals((long)SELDAVIKSensorType.GSV_TC_QUADRATURE))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Check, if the current sensor mode is the ctrlchannel-tc bi-directional mode
        /// </summary>
        /// <param name="dbRow">the seldavik sensor</param>
        /// <returns></returns>
        internal bool IsBiDirectionalMode(DatabaseSupport.HBMDB.SenPara dbRow)
        {
            // A null row counts as not bidirectional.
            if (dbRow == null)
            {
                return false;
            }
            // Only this one database type maps to bidirectional.
            if (dbRow.SensorType.Equals((long)SELDAVIKSensorType.PMX_TC_BI_DIRECTIONAL))
            {
                return true;
            }
            return false;
        }
    }
}
