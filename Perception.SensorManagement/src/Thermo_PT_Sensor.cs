using System;
using PerceptionCommon;
using System.Collections.Generic;
using System.Linq;
using Perception.ILO;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.Core.Conversion;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using System.Runtime.InteropServices;

namespace Perception.SensorManagement
{
    /// <summary>
    /// Class to abstract a thermo pt sensor
    /// </summary>
    /// <seealso cref="Perception.SensorManagement.Thermo_Sensor"/>
    [ComVisible(true)]
    public class Thermo_PT_Sensor : Thermo_Sensor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Thermo_PT_Sensor()
            :
            base(SensorType.SENTYPE_THERMO_PT, 
                new AmplifierType[] { 
                    AmplifierType.ATYPE_QB23
                })
        {

            //==> Standard sensor setting's
            SetStatus = SensorStatusMask.SENSORSTATUS_SENSOR_OK;

            //==> Channel Settings

            SetSetting(SensorSettingType.SENSORSETTING_FILTER_ANALOG_MODE, CtrlChannelSignalConditionerMode.CONTROLCHANNEL_SC_MODE_T);

            // Set Default Measuring Unit
            SetUnits("°C");

            // Get Default Min/Max Values
            double RangeMin, RangeMax;

            // Temperture Type / Default °C
            GetTemperatureRanges(CurrentTemperatureType, "°C", out RangeMin, out RangeMax);

            // The default range depends on the current PT type (PT10 when unset) and is -200 to
            // 850 °C for every PT type.
            SetSetting(SensorSettingType.SENSORSETTING_RANGE_MIN, RangeMin);
            SetSetting(SensorSettingType.SENSORSETTING_RANGE_MAX, RangeMax);

            //==>  Channel RMS (Auto) Range DISABLED by default
            RMSRange = false;

            // Default Sensor Setting "Ohm"
            SetSetting(SensorSettingType.SENSORSETTING_SENSITIVITY_UNITS, "Ohm");

            // Default Excitation Voltage (3V)
            SetSetting(SensorSettingType.SENSORSETTING_TC_EXCITATION_VOLTAGE, 3);

        }


        /// <summary>
        /// Sets the temperature sensor mode settings (pt)
        /// </summary>
        /// <param name="lstSensorModes"></param>
        /// <param name="strModesDescription"></param>
        /// <param name="strModesToolTipText"></param>
        internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
        {
            // Index 0 (PT10) becomes the default, matching the PT10 fallback in
            // CurrentTemperatureType and ToString.
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE,
                                                CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT10,
                                                Properties.Resources.IDS_PT_10));
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE,
                                                CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT100,
                                                Properties.Resources.IDS_PT_100));
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE,
                                                CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT500,
                                                Properties.Resources.IDS_PT_500));
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE,
                                                CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT1000,
                                                Properties.Resources.IDS_PT_1000));
            lstSensorModes.Add(new SensorMode(
                                                this,
                                                SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE,
                                                CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT2000,
                                                Properties.Resources.IDS_PT_2000));
            
            // Selects the first added entry (PT10); an empty list would throw.
            this.SetSupportedSensorMode(lstSensorModes[0]);
            strModesDescription = Properties.Resources.IDS_PT_TYPE;
            strModesToolTipText = Properties.Resources.IDS_SENSORMODE_TTTEXT_PT;
        }



        /// <summary>
        /// Overrides the sensor specific settings. 
        /// Sets the temperature sensor mode settings, sets the measurement unit and temperature ranges
        /// </summary>
        /// <param name="dbRow">The seldavik sensor from the database</param>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            // Base settings come first so the PT type, unit and range below override them.
            base.SetSensorSpecificSettings(dbRow);
            // Unknown is treated as PT10; any type not listed leaves the previous PT type
            // unchanged.
            TemperatureType tempType = dbRow.GetTemperatureType(dbRow.SensorType);
            switch (tempType)
            {
                case TemperatureType.Unknown:
                case TemperatureType.PT10:
                    SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT10);
                    break;
                case TemperatureType.PT100:
                    SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT100);
                    break;
                case TemperatureType.PT500:
                    SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT500);
                    break;
                case TemperatureType.PT1000:
                    SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT1000);
                    break;
                case TemperatureType.PT2000:
                    SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT2000);
                    break;
            }

            // Default Measurement Unit / Temperature Type / Range MIN/MAX
            object objUnit = null;
            // Falls back to °C when no measurement unit is set yet.
            string strUnit = "°C";
            GetSetting(SensorSettingType.SENSORSETTING_MEASUREMENT_UNITS, out objUnit);
            if (objUnit != null)
            {
                strUnit = objUnit.ToString();
            }
            // Re-applying the unit keeps the scale setting in step with the unit string.
            SetUnits(strUnit);
            double RangeMin, RangeMax;
            // The range is recomputed for the new PT type in the current unit, e.g. -200 to 850 °C
            // becomes 73.15 to 1123.15 K.
            GetTemperatureRanges(CurrentTemperatureType, strUnit, out RangeMin, out RangeMax);
            SetSetting(SensorSettingType.SENSORSETTING_RANGE_MIN, RangeMin);
            SetSetting(SensorSettingType.SENSORSETTING_RANGE_MAX, RangeMax);
            RMSRange = false; // no RMS Range for termoelement
        }


        /// <summary>
        /// Sets the temperature sensor mode settings based on the tedds senso
        /// </summary>
        /// <param name="tedsSensor"></param>
        internal override void SetSensorSpecificSettings(ITedsSensor tedsSensor)
        {
            // Without a TEDS sensor or template nothing is changed, not even the base settings.
            if (tedsSensor == null)
            {
                return;
            }
            ITedsTemplate template;
            template = m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (template == null)
            {
                return;
            }
            //  read Sensor specific TEDS settings here
            base.SetSensorSpecificSettings(tedsSensor);

            // ===> Temperature Type
            ITedsProperty Property;
            Dictionary<Teds_PropertyType, ITedsProperty> dicProp = CTedsSupport.GetVTedsProperties(template.Properties);       // get TEDS properities of this template as variant dictionary
            // This lookup uses the properties indexer rather than the dictionary; its behaviour
            // for a missing key is decided outside this class.
            Property = ((ITedsProperties)template.Properties)[(object)(int)Teds_PropertyType.TEDS_RTD_Type];

            if (!IsNull(Property))
            {
                int iRTDType = Convert.ToInt32(Property.Value);
                switch (iRTDType)
                {
                    // Each mapped RTD type returns at once, so the nominal resistance check below
                    // is skipped.
                    case (int)Teds_RTD_PropertyType.RTD_PT1000:
                        SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT1000);
                        return;
                    case (int)Teds_RTD_PropertyType.RTD_PT2000:
                        // PT2000 maps to PT2000; YSI 400 is mapped to PT100.
                        SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT2000);
                        return;
                    case (int)Teds_RTD_PropertyType.RTD_YSI_400:
                        SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT100);
                        return;
                    case (int)Teds_RTD_PropertyType.RTD_RdF_Minco120:
                    // Unmapped types, including Minco 120, fall through to the resistance-based
                    // choice.
                    default:
                        break;
                }

                // RdF_Minco120 and other types have no equivallent -> use nominal resistance to decide for the right temperature type
                dicProp.TryGetValue(Teds_PropertyType.TEDS_RTD_Nominal_Resistance, out Property);

                if (!IsNull(Property))
                {
                    double dTestRead = Convert.ToDouble(Property.Value);

                    // Thresholds pick the nearest PT type by nominal ohms, e.g. 100 gives PT100,
                    // 1000 gives PT1000 and 1500 or more gives PT2000.
                    if (dTestRead < 55)
                    {
                        SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT10);
                    }
                    else if (dTestRead < 300)
                    {
                        SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT100);
                    }
                    else if (dTestRead < 750)
                    {
                        SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT500);
                    }
                    else if (dTestRead < 1500)
                    {
                        SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT1000);
                    }
                    else
                    {
                        SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT2000);
                    }
                }
            }
        }

        /// <summary>
        /// Returns if the sensor specific linearization data is needed for this kind of sensor.
        /// For thermocouple sensors, there is not need to read linearization data
        /// </summary>
        /// <returns></returns>
        internal override bool LinearizationDataNeeded
        {
            get
            {
                return false;
            }
        }



        /// <summary>
        /// Checks the required ctrlchannel-tc capabilities for the settings that will be set
        /// </summary>
        /// <param name="SensorSettingType">The setting type</param>
        /// <param name="newVal">The new value</param>
        internal override void CheckRequiredChannelCapabilities(SensorSettingType SensorSettingType, object newVal)
        {
            // Base TC checks (mode, frequency) run first, then the PT-specific excitation and type
            // requirements are added.
            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);

            if (SensorSettingType == SensorSettingType.SENSORSETTING_TC_EXCITATION_VOLTAGE)
            {
                SetRequiredChannelCapabilities((int)CtrlTCCapabilities.CONTROLTC_CAP_EXCITATION_VOLTAGE, newVal);
            }
            if (SensorSettingType == SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE)
            {
                SetRequiredChannelCapabilities((int)CtrlTCCapabilities.CONTROLTC_CAP_THERMO_TYPE, newVal);
            }
        }



        /// <summary>
        /// Returns the current temperature type (pt type)
        /// </summary>
        private CtrlThermoCoupleType CurrentTemperatureType
        {
            get
            {
                object objSensorMode = null;
                GetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_TYPE, out objSensorMode);
                // An unset type defaults to PT10, the first mode offered.
                if (objSensorMode == null)
                {
                    return CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT10;
                }
                // A stored value of another type makes this unboxing throw, since it is not
                // guarded here.
                return (CtrlThermoCoupleType)objSensorMode;
            }
        }



        /// <summary>
        /// The default name, if it's a new sensor
        /// </summary>
        protected override string DefaultNamePrefix
        {
            get
            {
                return Properties.Resources.IDS_NAME_PREFIX_PT;
            }
        }



        /// <summary>
        /// Fill in correct Temperature Ranges by ThermoCoupleType from ILo
        /// </summary>
        /// <param name="eThermoCoupleType"></param>
        /// <param name="dRangeMin"></param>
        /// <param name="dRangeMax"></param>
        private void GetTemperatureRanges(CtrlThermoCoupleType eThermoCoupleType, out double dRangeMin, out double dRangeMax)
        {
            // Ranges for °C
            dRangeMin = Double.NaN;
            // Ranges stay NaN for any type outside the PT list.
            dRangeMax = Double.NaN;

            switch (eThermoCoupleType)
            {
                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT10:
                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT100:
                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT500:
                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT1000:
                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT2000:
                    // All PT types share the same Celsius range.
                    dRangeMin = -200;
                    dRangeMax = 850;
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Overrides the virtual function
        /// </summary>
        /// <param name="sensormode">The selected sensor mode</param>
        /// <param name="strUnits">The sensor measurement unit</param>
        /// <param name="dRangeMin">out: sensor range min</param>
        /// <param name="dRangeMax">out: sensor range max</param>
        public override void GetTemperatureRanges(SensorMode sensormode, string strUnits, out double dRangeMin, out double dRangeMax)
        {
            dRangeMin = Double.NaN;
            dRangeMax = Double.NaN;

            // Without a mode both outputs stay NaN.
            if (sensormode == null)
            {
                return;
            }

            // Assumes the mode carries a thermocouple type value; another type makes this cast
            // throw.
            CtrlThermoCoupleType eThermoCoupleType = (CtrlThermoCoupleType)sensormode.SettingValue;

            GetTemperatureRanges(eThermoCoupleType, strUnits, out dRangeMin, out dRangeMax);
        }


        /// <summary>
        /// Fill in correct Temperature Ranges by ThermoCoupleType from ILo, depending on °C, °F and K
        /// </summary>
        /// <param name="eThermoCoupleType"></param>
        /// <param name="strUnits"></param>
        /// <param name="dRangeMin"></param>
        /// <param name="dRangeMax"></param>
        private void GetTemperatureRanges(CtrlThermoCoupleType eThermoCoupleType, string strUnits, out double dRangeMin, out double dRangeMax)
        {
            dRangeMin = Double.NaN;
            dRangeMax = Double.NaN;

            // Ranges are always computed in °C first and only then converted.
            GetTemperatureRanges(eThermoCoupleType, out dRangeMin, out dRangeMax);

            CtrlThermoCoupleScale eUnit = ConvertUnits(strUnits);
            // Kelvin and Fahrenheit convert both limits; NaN limits stay NaN.
            if (eUnit == CtrlThermoCoupleScale.CONTROLTHERMOCOUPLE_SCALE_K)
            {
                dRangeMin = Temperature.ConvertCelsiusToKelvin(dRangeMin);
                dRangeMax = Temperature.ConvertCelsiusToKelvin(dRangeMax);
                return;
            }

            if (eUnit == CtrlThermoCoupleScale.CONTROLTHERMOCOUPLE_SCALE_F)
            {
                dRangeMin = Temperature.ConvertCelsiusToFahrenheit(dRangeMin);
                dRangeMax = Temperature.ConvertCelsiusToFahrenheit(dRangeMax);
                return;
            }

            // everything else is °C, do not convert
        }


        /// <summary>
        /// Sets the temperature scale settings
        /// </summary>
        /// <param name="strUnits">The scale in string representation (°C, °F, K)</param>
        public void SetUnits(string strUnits)
        {
            // The unit string and scale enum are always set together so they cannot disagree.
            SetSetting(SensorSettingType.SENSORSETTING_MEASUREMENT_UNITS, strUnits);
            SetSetting(SensorSettingType.SENSORSETTING_THERMOCOUPLE_SCALE, ConvertUnits(strUnits));
        }



        /// <summary>
        /// Helper function to convert between the string and the temperature scale enum type representation
        /// </summary>
        /// <param name="strUnits"></param>
        private CtrlThermoCoupleScale ConvertUnits(string strUnits)
        {
            CtrlThermoCoupleScale eUnit = CtrlThermoCoupleScale.CONTROLTHERMOCOUPLE_SCALE_C;

            // Comparison is exact and case-sensitive; anything but "K" or "°F", including null or
            // "k", maps to Celsius.
            if (String.Compare(strUnits, "K") == 0)
            {
                eUnit = CtrlThermoCoupleScale.CONTROLTHERMOCOUPLE_SCALE_K;
            }
            else if (String.Compare(strUnits, "°F") == 0)
            {
                eUnit = CtrlThermoCoupleScale.CONTROLTHERMOCOUPLE_SCALE_F;
            }

            return eUnit;
        }



        /// <summary>
        /// Overrides the standard toString function and returns sensor specific identifiers
        /// Depending on the sensor mode, the corresponding strings are returned
        /// </summary>
        /// <returns>returns a string</returns>
        public override string ToString()
        {
            // Types other than the four listed, including PT10, report as PT10.
            switch (CurrentTemperatureType)
            {
                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT100:
                    return SensorID.RTD_PT100;

                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT500:
                    return SensorID.RTD_PT500;

                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT1000:
                    return SensorID.RTD_PT1000;

                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT2000:
                    return SensorID.RTD_PT2000;

                case CtrlThermoCoupleType.CONTROLTHERMOCOUPLE_TYPE_PT10:
                default:
                    return SensorID.RTD_PT10;
            }

        }

    }
}
