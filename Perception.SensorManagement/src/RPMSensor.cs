using System;
using PerceptionCommon;
using System.Collections.Generic;
using System.Linq;
using Perception.ILO;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using System.Runtime.InteropServices;
using Perception.Core;
using Perception.Win32;

namespace Perception.SensorManagement
{
    /// <summary>
    /// Class to abstract an rpm/speed sensor, used to know the rpm
    /// </summary>
    /// <seealso cref="Perception.SensorManagement.Sensor"/>
    [ComVisible(true)]
    public class RPMSensor : TCChannelSensorBase
    {
        /// <summary>
        /// Constructor, to abstract an RPM sensor
        /// </summary>
        public RPMSensor() :
            base(SensorType.SENTYPE_RPM, 
                new AmplifierType[] { AmplifierType.ATYPE_QBD401 })
        {
            // New RPM sensors start with status OK, units of RPM and 180 pulses per revolution
            // until a database row or the user overrides them.
            SetStatus = SensorStatusMask.SENSORSTATUS_SENSOR_OK;

            // defaults for RPM
            SetSetting(SensorSettingType.SENSORSETTING_MEASUREMENT_UNITS, "RPM");
            SetSetting(SensorSettingType.SENSORSETTING_SENSITIVITY_UNITS, "RPM");
            // A database row later replaces this default with its PulsesPerRound value in
            // SetSensorSpecificSettings.
            SetSetting(SensorSettingType.SENSORSETTING_RPM_PULSES, 180);
        }


        /// <summary>
        /// The default name, if it's a new sensor
        /// </summary>
        protected override string DefaultNamePrefix
        {
            get
            {
                return Properties.Resources.IDS_NAME_PREFIX_RPM;
            }
        }


        /// <summary>
        /// Overwrites the virtual function. 
        /// Setting the capabilities settings and the mode descriptions
        /// </summary>
        /// <param name="lstSensorModes">out paramter, to return the supported sensor modes</param>
        /// <param name="strModesDescription">out paramter, to return the sensor mode description</param>
        /// <param name="strModesToolTipText">out paramter, to return the sensor mode tooltip text</param>
        internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
        {
            // The list order matters: index 0 becomes the supported mode, so unidirectional must
            // stay first to match the fallback in ToString and SetSensorSpecificSettings.
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_TIMERCOUNTER_MODE,
                                                CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_UNIDIRECTIONAL,
                                                Properties.Resources.IDS_TIMERCOUNTER_TYPE_UNI));
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_TIMERCOUNTER_MODE,
                                                CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_BIDIRECTIONAL,
                                                Properties.Resources.IDS_TIMERCOUNTER_TYPE_BI));
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_TIMERCOUNTER_MODE,
                                                CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_QUADRATURE,
                                                Properties.Resources.IDS_TIMERCOUNTER_TYPE_QUADRATURE));

            // Picks the first added entry (unidirectional) as the current mode; this index would
            // throw if the list were empty.
            this.SetSupportedSensorMode(lstSensorModes[0]);
            strModesDescription = Properties.Resources.IDS_RPM_TYPE;
            strModesToolTipText = Properties.Resources.IDS_SENSORMODE_TTTEXT_RPM;
        }



        /// <summary>
        /// Overrides the virtual function to set the rpm specific settings
        /// </summary>
        /// <param name="dbRow">The seldavik sensor from the database</param>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            // Base settings are applied first so the mode and pulse count below override anything
            // the base sets for the same settings.
            base.SetSensorSpecificSettings(dbRow);

            //set timercounter mode
            if (this.IsQuadratureMode(dbRow))
            {
                // Quadrature is tested before bidirectional, so a row matching both checks gets
                // quadrature.
                SetSetting(SensorSettingType.SENSORSETTING_TIMERCOUNTER_MODE, CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_QUADRATURE);
            }
            else if (this.IsBiDirectionalMode(dbRow))
            {
                SetSetting(SensorSettingType.SENSORSETTING_TIMERCOUNTER_MODE, CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_BIDIRECTIONAL);
            }
            else
            {
                // Any sensor type not recognised as quadrature or bidirectional falls back to
                // unidirectional.
                SetSetting(SensorSettingType.SENSORSETTING_TIMERCOUNTER_MODE, CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_UNIDIRECTIONAL);
            }

            //set pulses per round
            SetSetting(SensorSettingType.SENSORSETTING_RPM_PULSES, dbRow.PulsesPerRound);
        }



        /// <summary>
        /// Overrides the standard toString function and returns sensor specific identifiers
        /// Depending on the sensor mode, the corresponding strings are returned
        /// </summary>
        /// <returns>returns a string</returns>
        public override string ToString()
        {
            object objMode = null;
            // The mode may be unset or of another type; the cast below is guarded so ToString
            // never throws.
            GetSetting(SensorSettingType.SENSORSETTING_TIMERCOUNTER_MODE, out objMode);
            CtrlTimerCounterMode enuMode = CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_UNIDIRECTIONAL;
            try
            {
                // Unboxing fails if the stored object is null or not exactly this enum type;
                // enuMode then keeps the unidirectional default.
                enuMode = (CtrlTimerCounterMode)objMode;

            }
            catch (Exception ex)
            {
                // Only reports the failure; execution continues with the unidirectional
                // identifier.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            // Unknown or invalid mode values fall through to the unidirectional identifier,
            // matching the default above.
            switch (enuMode)
            {
                case CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_BIDIRECTIONAL:
                    return SensorID.RPM_BI;

                case CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_QUADRATURE:
                    return SensorID.RPM_QUAD;

                case CtrlTimerCounterMode.CONTROLTIMERCOUNTER_MODE_UNIDIRECTIONAL:
                default:
                    return SensorID.RPM_UNI;
            }
        }



        /// <summary>
        /// Overrides the virtual function.
        /// Check the required channel capabilities for the setings that will be set
        /// </summary>
        /// <param name="SensorSettingType">The setting type</param>
        /// <param name="newVal">The new value</param>
        internal override void CheckRequiredChannelCapabilities(SensorSettingType SensorSettingType, object newVal)
        {
            // The base registers mode and frequency capabilities; this override only adds the
            // pulse count requirement.
            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);

            if (SensorSettingType == SensorSettingType.SENSORSETTING_RPM_PULSES)
            {
                // A pulse count change must be matched by the amplifier channel's pulse
                // capability.
                SetRequiredChannelCapabilities((int)CtrlChannelCapabilities.CONTROLCHANNEL_CAP_RPM_PULSES, newVal);
            }
        }
    }
}
