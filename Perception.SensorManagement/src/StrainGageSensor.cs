using System;
using PerceptionCommon;
using System.Collections.Generic;
using System.Linq;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.ILO;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using System.Runtime.InteropServices;
using Perception.Core;
using Perception.Win32;

namespace Perception.SensorManagement
{
    /// <summary>
    /// Class to abstract a SELDAVIK strain gage sensor
    /// </summary>
    /// <seealso cref="Perception.SensorManagement.Sensor"/>
    [ComVisible(true)]
    public class StrainGageSensor : Sensor
    {
        /// <summary>
        /// Constructor for the strain gage sensor
        /// </summary>
        public StrainGageSensor()
            :
            base(SensorType.SENTYPE_STRAIN_GAGE,
                new AmplifierType[] { 
                                      AmplifierType.ATYPE_QB7507
            })
        {
            //
            //  Standard sensor setting's
            //
            SetStatus = SensorStatusMask.SENSORSTATUS_SENSOR_OK;

            //
            //  ===> Channel Settings
            //
            
            //
            //  The strain gage channel should not be filtered
            //
            SetSetting(SensorSettingType.SENSORSETTING_FILTER_ANALOG_MODE, CtrlChannelSignalConditionerMode.CONTROLCHANNEL_SC_MODE_AC_BR);

            //
            //  Limit calculation casted to SensorLinaerConversionType
            //
            m_linConType = SensorLinConversionType.SensorLinCon_Offset;

            //  Default Measuring Unit 
            SetSetting(SensorSettingType.SENSORSETTING_MEASUREMENT_UNITS, "µStrain");

            //  Default Range Min/Max 
            SetSetting(SensorSettingType.SENSORSETTING_RANGE_MIN, -4000);   // Perc 3133
            // Default range is symmetric, -4000 to 4000 µStrain.
            SetSetting(SensorSettingType.SENSORSETTING_RANGE_MAX, 4000);    // Perc 3133

            //  Default Sensitvity unit - Voltage per Measuring Unit (V/MU)
            SetSetting(SensorSettingType.SENSORSETTING_SENSITIVITY_UNITS, "mV/V");

            //  Excitation default value
            SetSetting(SensorSettingType.SENSORSETTING_EXCITATION_VOLTAGE, 5);

            //  Bridge Completion Default (Full) 
            SetSetting(SensorSettingType.SENSORSETTING_BRIDGECOMPLETION, CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_FULL);

            //  Bridge Factor 
            SetSetting(SensorSettingType.SENSORSETTING_BRIDGEFACTOR, 4);    // Perc-3133 Changed from 1 to 4

            //  Gage Factor 
            SetSetting(SensorSettingType.SENSORSETTING_GAGEFACTOR, 2);

            //  Used DAQ Mode (Slow , Fast)
            SetSetting(SensorSettingType.SENSORSETTING_DAQ_MODE, 0x00000000);

            //  Sampling Rate (Only in Fast Mode!)
            SetSetting(SensorSettingType.SENSORSETTING_DAQ_RATE, 212000);

            //  Range Coupling.
            SetSetting(SensorSettingType.SENSORSETTING_RANGE_COUPLING, 0);

            //  Transducer Type
            SetSetting(SensorSettingType.SENSORSETTING_TRANSDUCER_TYPE, BSTransducerType.BS_Transducer_StrainGageSmallSignal);

            //
            // ===>  Channel RMS (Auto) Range DISABLED by default
            //
            RMSRange = false;           // Disabled 
        }


        /// <summary>
        /// Overrides the virtual function. 
        /// Setting the capabilities settings and the mode descriptions
        /// for the strain gage sensors
        /// </summary>
        /// <param name="lstSensorModes">out paramter, to return the supported sensor modes</param>
        /// <param name="strModesDescription">out paramter, to return the sensor mode description</param>
        /// <param name="strModesToolTipText">out paramter, to return the sensor mode tooltip text</param>
        internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
        {
            // Index 0 (full bridge) becomes the default mode and must agree with the full-bridge
            // default set in the constructor.
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_BRIDGECOMPLETION,
                                                CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_FULL,
                                                Properties.Resources.IDS_BRIDGE_COMPLETION_TYPE_FULL));
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_BRIDGECOMPLETION,
                                                CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_HALF,
                                                Properties.Resources.IDS_BRIDGE_COMPLETION_TYPE_HALF));

            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_BRIDGECOMPLETION,
                                                CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_QUARTER,
                                                Properties.Resources.IDS_BRIDGE_COMPLETION_TYPE_QUARTER));

            // Uses the first entry (full bridge) as the selected mode; an empty list would throw
            // here.
            this.SetSupportedSensorMode(lstSensorModes[0]);
            strModesDescription = Properties.Resources.IDS_BRIDGE_COMPLETION_TYPE_DESCR;
            strModesToolTipText = Properties.Resources.IDS_SENSORMODE_TTTEXT_BRIDGE;
        }



        /// <summary>
        /// Overrides the virtual function.
        /// Check the required channel capabilities for the setings that will be set
        /// </summary>
        /// <param name="SensorSettingType">The setting type</param>
        /// <param name="newVal">The new value</param>
        internal override void CheckRequiredChannelCapabilities(SensorSettingType SensorSettingType, object newVal)
        {
            // Excitation changed
            if (SensorSettingType == SensorSettingType.SENSORSETTING_EXCITATION_VOLTAGE)
            {
                // An excitation voltage change requires the matching bridge excitation capability
                // on the channel, registered before the base checks run.
                SetRequiredChannelCapabilities((int)CtrlChannelCapabilities.CONTROLCHANNEL_CAP_BRIDGE_EXCITATION, newVal);
            }

            // Unlike the RPM and PT sensors, the base check runs after this class's own
            // requirement.
            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);
        }


        /// <summary>
        /// Overrides the function for the strain gage sensor mode settings
        /// </summary>
        /// <param name="dbRow">The selected strain gage seldavik sensor from the database</param>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            // Base settings are applied first so the bridge, factor and resistance values below
            // take precedence.
            base.SetSensorSpecificSettings(dbRow);

            //set bridge type from database
            switch (dbRow.GetBridgeType(dbRow.SensorType))
            {
                // Only quarter and half are mapped explicitly; Unknown and any other value become
                // a full bridge.
                case BridgeType.Quarter:
                    SetSetting(SensorSettingType.SENSORSETTING_BRIDGECOMPLETION, CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_QUARTER);
                    break;
                case BridgeType.Half:
                    SetSetting(SensorSettingType.SENSORSETTING_BRIDGECOMPLETION, CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_HALF);
                    break;
                case BridgeType.Unknown:
                case BridgeType.Full:
                default:
                    SetSetting(SensorSettingType.SENSORSETTING_BRIDGECOMPLETION, CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_FULL);
                    break;
            }

            //set bridge factor
            SetSetting(SensorSettingType.SENSORSETTING_BRIDGEFACTOR, dbRow.BridgeFactor);

            //set gage factor
            SetSetting(SensorSettingType.SENSORSETTING_GAGEFACTOR, dbRow.GageFactor);

            // Calculate the biggest value of abs( Range ) and abs( RangeMin )
            double dMaxSens = 0;

            // Max sensitivity is the larger magnitude of Range and RangeMin, e.g. Range 2 and
            // RangeMin -3 give 3; if Range is null it stays 0 even when RangeMin is set.
            if (dbRow.Range != null)
            {
                dMaxSens = Math.Abs((double)dbRow.Range);

                if (dbRow.RangeMin != null)
                {
                    dMaxSens = Math.Max(dMaxSens, Math.Abs((double)dbRow.RangeMin));
                }
            }

            //  ===> Set bridge resistance
            double dValueResistance = GetStrainGageResistance((short)dbRow.SensorType.Value);

            // NaN means the sensor type is not in the table, so the database resistance is used
            // only if it is positive.
            if (double.IsNaN(dValueResistance))
            {
                // no default for the chosen strain gage
                // -> try to read from database 
                if (dbRow.Resistance != null)
                {
                    if ((double)dbRow.Resistance > 0)
                    {
                        dValueResistance = (double)dbRow.Resistance;
                    }
                }
            }

            // With no table entry and no positive database value the previous nominal resistance
            // is kept.
            if (!double.IsNaN(dValueResistance))
            {
                // if there is a value we set it, otherweise we keep the old value
                SetSetting(SensorSettingType.SENSORSETTING_RESISTANCE_NOMINAL, dValueResistance);
            }

            // Always written, so a row without Range resets the maximum sensitivity to 0.
            SetSetting(SensorSettingType.SENSORSETTING_SENSOR_MAX_SENS, dMaxSens);
        }


        /// <summary>
        /// Returns if the sensor specific linearization data is needed for this kind of sensor.
        /// For strain gage sensors, there is not need to read linearization data
        /// </summary>
        internal override bool LinearizationDataNeeded
        {
            get
            {
                // Strain gages never request linearization data, so SetSensorSpecificLinearization
                // is left empty as well.
                return false;
            }
        }


        /// <summary>
        /// Strain Gage resistance depending on Sensor Type
        /// Because the amplifier is in the meantime withoug TEDS this table 
        /// will be used until the amp is set in the HBMdb.
        /// </summary>
        /// <param name="SensorType">SensorType Tag from HBMdb Table SenPara</param>
        /// <returns>Resistance</returns>
        private double GetStrainGageResistance(int SensorType)
        {
            // Maps database sensor type ids to a fixed nominal resistance in ohms; ids outside
            // this table return NaN so the caller can fall back to the database value.
            switch (SensorType)
            {
                // Several ids share a resistance; only the id, not the part name, decides the
                // result.
                case SELDAVIKSensorTypes.IDS_4L_VIERTEL_1000: // ID of SELDAVIK 1-LY32-1000/350
                    return 1000d;

                case SELDAVIKSensorTypes.IDS_3L_VIERTEL_1000: // ID of SELDAVIK 1-LY31-1000/350
                    return 1000d;    

                case SELDAVIKSensorTypes.IDS_3L_VIERTEL_700: // ID of SELDAVIK 1-LY32-700/350 (-700/+350)
                    return 700d;

                case SELDAVIKSensorTypes.IDS_3L_VIERTEL_350: // ID of SELDAVIK 1-LY32-350
                    return 350d;

                case SELDAVIKSensorTypes.IDS_3L_VIERTEL_120: // ID of SELDAVIK 1-LY43-120
                    return 120d;

                case SELDAVIKSensorTypes.IDS_4L_VIERTEL_700: // ID of SELDAVIK 1-LY32-700/350
                    return 700d;

                case SELDAVIKSensorTypes.IDS_4L_VIERTEL_350: // ID of SELDAVIK 1-LY32-350/350
                    return 350d;

                case SELDAVIKSensorTypes.IDS_4L_VIERTEL_120: // ID of SELDAVIK 1-LY32-120/120
                    return 120d;

                case SELDAVIKSensorTypes.IDS_DMS_HALB_700: // ID of SELDAVIK 1-LY30-700/350
                    return 700d;

                case SELDAVIKSensorTypes.IDS_DMS_HALB_350: // ID of SELDAVIK 1-LY30-350/350
                    return 350d;

                case SELDAVIKSensorTypes.IDS_DMS_HALB_120: // ID of SELDAVIK 1-LY30-120/120
                    return 120d;

                case SELDAVIKSensorTypes.IDS_DMS_VOLL_700: // ID of SELDAVIK 1-LY20-700/350
                    return 700d;

                case SELDAVIKSensorTypes.IDS_DMS_VOLL_350: // ID of SELDAVIK 1-LY20-350/350
                    return 350d;

                case SELDAVIKSensorTypes.IDS_DMS_VOLL_120: // ID of SELDAVIK 1-LY20-120/120
                    return 120d;

                // NaN is the "no entry" marker tested by the caller with double.IsNaN.
                default: // Invalid one 
                    return double.NaN;
            }
        }


        /// <summary>
        /// Overrides the virtual function.
        /// Sets the strain gage sensor mode settings depending on the tedds sensor
        /// </summary>
        /// <param name="tedsSensor">The TEDS sensor, delivered by the connected amplifier</param>
        internal override void SetSensorSpecificSettings(ITedsSensor tedsSensor)
        {
            // Without a TEDS sensor or transducer template nothing is changed, not even the base
            // settings.
            if (tedsSensor == null)
            {
                return;
            }
            ITedsTemplate template;
            // The template check comes before the base call so a missing template leaves all
            // settings untouched.
            template = m_TedsSupport.GetTransducerTemplate(tedsSensor);

            if (template == null)
            {
                return;
            }
            //  read Sensor specific TEDS settings here
            base.SetSensorSpecificSettings(tedsSensor);

            //  ===> Excitation Voltage
            ITedsProperty Property;
            // get TEDS properities of this template as variant dictionary
            Dictionary<Teds_PropertyType, ITedsProperty> dicProp = CTedsSupport.GetVTedsProperties(template.Properties);
            // TryGetValue leaves Property null when the key is missing, which IsNull then skips;
            // each property below is optional.
            dicProp.TryGetValue(Teds_PropertyType.TEDS_ExcitationV, out Property);

            if (!IsNull(Property))
            {
                SetSetting(SensorSettingType.SENSORSETTING_EXCITATION_VOLTAGE, Property.Value);
            }

            //  ===> BridgeCompletion
            dicProp.TryGetValue(Teds_PropertyType.TEDS_BridgeCompletionType, out Property);


            if (!IsNull(Property))
            {
                // TEDS bridge codes are their own enum; unknown codes fall back to a full bridge.
                BridgeTypeTeds bridge = (BridgeTypeTeds)Convert.ToInt16(Property.Value);

                switch (bridge)
                {
                    case BridgeTypeTeds.Quarter:
                        SetSetting(SensorSettingType.SENSORSETTING_BRIDGECOMPLETION, CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_QUARTER);
                        break;

                    case BridgeTypeTeds.Half:
                        SetSetting(SensorSettingType.SENSORSETTING_BRIDGECOMPLETION, CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_HALF);
                        break;

                    case BridgeTypeTeds.Full:
                    default:
                        SetSetting(SensorSettingType.SENSORSETTING_BRIDGECOMPLETION, CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_FULL);
                        break;
                }
            }


            //  ===> GageFactor
            dicProp.TryGetValue(Teds_PropertyType.TEDS_GageFactor, out Property);
            if (!IsNull(Property))
            {
                SetSetting(SensorSettingType.SENSORSETTING_GAGEFACTOR, Property.Value);
            }

            //  ===> Sampling Rate
            dicProp.TryGetValue(Teds_PropertyType.TEDS_SampleRate, out Property);
            if (!IsNull(Property))
            {
                SetSetting(SensorSettingType.SENSORSETTING_DAQ_RATE, Property.Value);
            }

            //
            //  ===>  Measuremnt Range and analog Range
            //
            ITedsProperty MaxRangeBelow, MaxRangeAbove;
            dicProp.TryGetValue(Teds_PropertyType.TEDS_MaxMeas_RangeBelow, out MaxRangeBelow);
            dicProp.TryGetValue(Teds_PropertyType.TEDS_MaxMeas_RangeAbove, out MaxRangeAbove);

            // The range is written only when both limits exist; TEDS values are multiplied by 10,
            // e.g. 2 and -2 become 20 and -20.
            if (!IsNull(MaxRangeAbove) && !IsNull(MaxRangeBelow))
            {
                // TEDS are in kN exchange to N
                SetSetting(SensorSettingType.SENSORSETTING_RANGE_MAX, Convert.ToDouble(MaxRangeAbove.Value) * 10);
                // TEDS are in kN exchange to N
                SetSetting(SensorSettingType.SENSORSETTING_RANGE_MIN, Convert.ToDouble(MaxRangeBelow.Value) * 10);

                // Explicit TEDS limits turn off the automatic RMS range.
                RMSRange = false; // no RMS auto Range

            }

            // Stays NaN when either limit is missing, and is then written as NaN to the max
            // sensitivity at the end.
            double dRange = Double.NaN;

            if (!IsNull(MaxRangeBelow) && !IsNull(MaxRangeAbove))
            {
                // Largest magnitude of both limits times 10, e.g. below -3 and above 2 give 30.
                dRange = Math.Max(Math.Abs(Convert.ToDouble(MaxRangeBelow.Value)), Math.Abs(Convert.ToDouble(MaxRangeAbove.Value))) * 10;
            }



            double dSensitivity = Double.NaN;

            ITedsProperty FSOutputAbove, FSOutputBelow;
            dicProp.TryGetValue(Teds_PropertyType.TEDS_FullScaleOutputAbove, out FSOutputAbove);
            dicProp.TryGetValue(Teds_PropertyType.TEDS_FullScaleOutputBelow, out FSOutputBelow);

            // Sensitivity needs both range limits and both full-scale outputs; otherwise it stays
            // NaN and no sensitivity is written.
            if (!IsNull(MaxRangeBelow) && !IsNull(MaxRangeAbove) && !IsNull(FSOutputAbove) && !IsNull(FSOutputBelow))
            {
                double dMaxVal = Convert.ToDouble(MaxRangeAbove.Value);

                // Output span in mV, e.g. 0.002 V above and -0.002 V below give 4 mV.
                double dDiff = (Convert.ToDouble(FSOutputAbove.Value) - Convert.ToDouble(FSOutputBelow.Value)) * 1000; // *1000 to get from V to mV

                // A zero span would divide by zero, so the sensitivity is left NaN instead.
                if (dDiff != 0)
                {
                    // Uses the unscaled upper limit, e.g. 2 / 4 mV = 0.5 units per mV.
                    dSensitivity = dMaxVal / dDiff;
                }
            }

            double dRangeInMilliVolt = Double.NaN;
            double dSensitivityInVoltPerMU = Double.NaN;

            if (!double.IsNaN(dSensitivity))
            {
                // dRange carries the factor 10, e.g. 30 / 0.5 = 60 mV, then 0.06 V stored as
                // sensitivity.
                dRangeInMilliVolt = dRange / dSensitivity;
                dSensitivityInVoltPerMU = dRangeInMilliVolt / 1000;

                SetSetting(SensorSettingType.SENSORSETTING_SENSITIVITY, dSensitivityInVoltPerMU);
            }

            //  ===> Resistance
            ITedsProperty Resistance;
            dicProp.TryGetValue(Teds_PropertyType.TEDS_Nominal_Resistance, out Resistance);

            if (!IsNull(Resistance))
            {
                double dTestRead = Convert.ToDouble(Resistance.Value);

                if (!double.IsNaN(dTestRead))
                {
                    // The raw property value is stored, not the converted double.
                    SetSetting(SensorSettingType.SENSORSETTING_RESISTANCE_NOMINAL, Resistance.Value);
                }
            }


            //  ===> Range
            SetSetting(SensorSettingType.SENSORSETTING_SENSOR_MAX_SENS, dRange);
        }


        /// <summary>
        /// Overrides the virtual function.
        /// Strain gage sensors take no linearization from the TEDS sensor
        /// </summary>
        /// <param name="tedsSensor">The TEDS sensor, delivered by the connected amplifier</param>
        internal override void SetSensorSpecificLinearization(ITedsSensor tedsSensor)
        {
        }


        /// <summary>
        /// Overrides the standard toString function and returns sensor specific identifiers
        /// Depending on the sensor mode, the corresponding strings are returned
        /// </summary>
        /// <returns>returns a string</returns>
        public override string ToString()
        {
            object objMode = null; 
            // The bridge setting may be unset or of another type; the guarded cast keeps ToString
            // from throwing.
            GetSetting(SensorSettingType.SENSORSETTING_BRIDGECOMPLETION, out objMode);
            CtrlChannelBridgeCompletionType enuMode = CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_FULL;
            try
            {
                // A failed unbox leaves the full-bridge default in place.
                enuMode = (CtrlChannelBridgeCompletionType)objMode;

            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            switch (enuMode)
            {
                case CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_QUARTER:
                // HALF1 is reported with the quarter identifier, not the half one.
                case CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_HALF1:
                    return SensorID.STRAINGAGE_QUARTER;

                case CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_HALF:
                    return SensorID.STRAINGAGE_HALF;

                case CtrlChannelBridgeCompletionType.CONTROLCHANNEL_BR_COMPLETION_FULL:
                // Unknown values report as full bridge, matching the constructor default.
                default:
                    return SensorID.STRAINGAGE_FULL;
            }
        }

        #region Properties

        /// <summary>
        /// The default name, if it's a new sensor
        /// </summary>
        protected override string DefaultNamePrefix
        {
            get
            {
                return Properties.Resources.IDS_NAME_PREFIX_STRAINGAGE;
            }
        }
        #endregion 
    }
}
