/*
 * Models a counter sensor on TC amplifiers whose settings come from a database row or from a TEDS
 * template. Both paths store a counting direction in FunctionMode and a reset mode in RefreshRate.
 * ToString later reads FunctionMode to pick an identifier, and CheckRequiredChannelCapabilities
 * turns RefreshRate changes into a channel requirement. InitSupportedSensorModes offers the three
 * counting directions, with unidirectional as the default.
 */
using System;
using PerceptionCommon;
using Engine = Perception.ILO.Engine;
using Perception.Win32;
using Perception.ILO;
using Perception.SensorManagement.Properties;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Perception.SensorManagement.DatabaseSupport.HBMDB;

namespace Perception.SensorManagement
{
    /// <summary>
    /// defines a Counter sensor
    /// </summary>
    [ComVisible(true)]
    public class CounterSensor : TCChannelSensorBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CounterSensor()
            : this(SensorType.CT)
        {
            // Runs after the chained constructor below has set the counter units, so the public
            // constructor adds only the read-only status.
            base.SetStatus = SensorStatusMask.Readonly;
        }

        /// <summary>
        /// Constructor setting defaults
        /// </summary>
        /// <param name="sensorType"></param>
        internal CounterSensor(SensorType sensorType)
            : base(sensorType, new AmplifierType[] { AmplifierType.TC })
        {
            base.SetSetting(SensorSettingType.Units, "IMP");
            base.SetSetting(SensorSettingType.GraphUnits, "Count");
         
        }

        /// <summary>
        /// Offers the three counting directions as FunctionMode choices and marks the first one,
        /// unidirectional, as the active supported mode.
        /// </summary>
        internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
        {
            lstSensorModes.Add(new SensorMode(this, SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_UnidirCounted, Resources.IDS_TIMERCOUNTER_TYPE_UNI));
            lstSensorModes.Add(new SensorMode(this, SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_BidirCounted, Resources.IDS_TIMERCOUNTER_TYPE_BI));
            lstSensorModes.Add(new SensorMode(this, SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_Quadrature, Resources.IDS_TIMERCOUNTER_TYPE_QUADRATURE));
            SetSupportedSensorMode(lstSensorModes[0]);
            strModesDescription = Resources.IDS_COUNTER_TYPE;
            strModesToolTipText = Resources.IDS_SENSORMODE_TTTEXT_COUNTER;
        }

     

        /// <summary>
        /// Gets the name prefix
        /// </summary>
        protected override string DefaultNamePrefix
        {
            get { return Resources.IDS_NAME_PREFIX_COUNTER; }
        }

        /// <summary>
        /// Applies the base settings first, then derives the counting direction and reset mode from
        /// the row.
        /// </summary>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            base.SetSensorSpecificSettings(dbRow);

            // Quadrature is checked before bidirectional, so a row matching both becomes
            // quadrature; a row matching neither becomes unidirectional.
            if (IsQuadratureMode(dbRow))
            {
                SetSetting(SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_Quadrature);
            }
            else if (IsBiDirectionalMode(dbRow))
            {
                SetSetting(SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_BidirCounted);
            }
            else
            {
                SetSetting(SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_UnidirCounted);
            }

            // Only the exact value 1 enables index reset; 0 or any other value, such as 2, selects
            // reset on press.
            bool bIndexEnabled = (dbRow.CounterIndexEnabled == 1);
            if (bIndexEnabled)
            {
                this.SetSetting(SensorSettingType.RefreshRate, Engine.CtrlResetMode.eDevMode_Reset_Index);
            }
            else
            {
                this.SetSetting(SensorSettingType.RefreshRate, Engine.CtrlResetMode.eDevMode_Reset_Pressed);
            }
        }

        /// <summary>
        /// (Re)sets multiple sensor settings to the value given in the TEDS
        /// </summary>
        /// <param name="tedsSensor"></param>
        internal override void SetSensorSpecificSettings(Engine.ITedsSensor tedsSensor)
        {
            // A null sensor or a missing transducer template returns before the base call, so no
            // setting changes at all, base settings included.
            if (tedsSensor == null) return;
            Engine.ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (tedsTemplate == null) return;

            base.SetSensorSpecificSettings(tedsSensor);

            // Only a template with ID 10 from manufacturer 31 gets counter-specific values; any
            // other template keeps whatever the base call set.
            if (tedsTemplate.TemplateID == 10
                && tedsTemplate.ManufacturerID == 31)
            {
                Engine.ITedsProperty prop;
                Dictionary<Engine.Teds_PropertyType, Engine.ITedsProperty> VTedsTypes = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

                // Defaults are written first, so a missing CounterMode property or an unlisted
                // value leaves unidirectional counting with reset on press.
                SetSetting(SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_UnidirCounted);
                SetSetting(SensorSettingType.RefreshRate, Engine.CtrlResetMode.eDevMode_Reset_Pressed);

                VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_CounterMode, out prop);
                if (prop != null)
                {
                    // Each value sets direction and reset together: 0 keeps the defaults, 1 is
                    // bidirectional, 2 is bidirectional with index reset, 3 is unidirectional with
                    // index reset, 4 is quadrature, and 5 is quadrature with index reset.
                    switch (Convert.ToInt32(prop.Value))
                    {
                        case 0: { break; }
                        case 1: { SetSetting(SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_BidirCounted); break; }
                        case 2:
                            {
                                SetSetting(SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_BidirCounted);
                                SetSetting(SensorSettingType.RefreshRate, Engine.CtrlResetMode.eDevMode_Reset_Index); break;
                            }
                        case 3: { SetSetting(SensorSettingType.RefreshRate, Engine.CtrlResetMode.eDevMode_Reset_Index); break; }
                        case 4: { SetSetting(SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_Quadrature); break; }
                        case 5: { SetSetting(SensorSettingType.FunctionMode, Engine.CtrlTimerCounterMode.eDevMode_Counter_Quadrature);
                                SetSetting(SensorSettingType.RefreshRate, Engine.CtrlResetMode.eDevMode_Reset_Index); 
                                break; 
                        }
                        default: { break; }
                    }
                }

                VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_NomSensitivity, out prop);
                if (!IsNull(prop))
                {
                    // The nominal sensitivity value from the template is stored as the Offset
                    // setting.
                    SetSetting(SensorSettingType.Offset, prop.Value);
                }
            }
        }

        /// <summary>
        /// Sensor.ToString() override
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            object val = null;
            GetSetting(SensorSettingType.FunctionMode, out val);

            Engine.CtrlTimerCounterMode mode = Engine.CtrlTimerCounterMode.eDevMode_Counter_UnidirCounted;
            try
            {
                // If the stored value cannot be cast to a counting mode, the failure is reported
                // and the unidirectional default is used instead.
                mode = (Engine.CtrlTimerCounterMode)val;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            // Any mode outside the three counting directions also reports the unidirectional
            // identifier.
            switch (mode)
            {
                case Engine.CtrlTimerCounterMode.eDevMode_Counter_UnidirCounted: return SensorID.COUNTER_UNI;
                case Engine.CtrlTimerCounterMode.eDevMode_Counter_BidirCounted: return SensorID.COUNTER_BI;
                case Engine.CtrlTimerCounterMode.eDevMode_Counter_Quadrature: return SensorID.COUNTER_QUAD;
                default: { return SensorID.COUNTER_UNI; }
            }
        }

        /// <summary>
        /// Checks mapping between sensor mode and channel capabilities
        /// </summary>
        /// <param name="SensorSettingType">Type of sensor setting</param>
        /// <param name="newVal">Sensor mode to be activated</param>
        internal override void CheckRequiredChannelCapabilities(SensorSettingType SensorSettingType, Object newVal)
        {
            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);

            if (SensorSettingType == PerceptionCommon.SensorSettingType.RefreshRate)
            {
                // A change to RefreshRate passes its new reset mode as the required value of the
                // channel's index-for-counting capability.
                SetRequiredChannelCapabilities((int)Engine.ChanEngineeringMode.eDevEngineeringMode_Counter_IndexForCounting, newVal);
            }
        }

    }
}
