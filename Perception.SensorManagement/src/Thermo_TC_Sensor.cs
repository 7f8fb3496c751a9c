/*
 * Models a thermocouple sensor whose thermocouple type, stored in the ThermoCouple_Type setting,
 * drives its measuring range. The type can be set three ways: from a database row, from a TEDS
 * template, or from the list of supported sensor modes. After setting the type, the database and
 * TEDS paths recompute ModeRangeMin and ModeRangeMax. They do this through GetTemperatureRanges,
 * which looks up a fixed Celsius range for the type and converts it into the user unit. SetUnits
 * keeps the UserUnit string and the ThermoCouple_Scale enum in step. A change of type also adds a
 * required channel capability.
 */
using Engine = Perception.ILO.Engine;
using Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using Perception.SensorManagement.Properties;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Conversion = Perception.Core.Conversion;

namespace Perception.SensorManagement
{
    [ComVisible(true)]
    public class Thermo_TC_Sensor : Thermo_Sensor
    {
        /// <summary>
        /// Capability code that is passed to SetRequiredChannelCapabilities, together with the new
        /// value, whenever ThermoCouple_Type changes.
        /// </summary>
        private const int ThermoCoupleChannelCapability = 2001;

        /// <summary>
        /// Builds the sensor as calibrated with carrier conditioning, Celsius units and an mV
        /// electrical unit. It then seeds the range for whatever type is current.
        /// </summary>
        public Thermo_TC_Sensor()
            : base(PerceptionCommon.SensorType.ThermoCoupleSensor, new PerceptionCommon.AmplifierType[] { PerceptionCommon.AmplifierType.ThermoCouple })
        {
            SetStatus = PerceptionCommon.SensorStatusMask.Calibrated;
            SetSetting(PerceptionCommon.SensorSettingType.InputSignalConditioner, CtrlChannelSignalConditionerMode.Carrier);
            // Called before the range lookup so that both UserUnit and ThermoCouple_Scale already
            // hold Celsius.
            SetUnits("°C");
            double dRangeMin, dRangeMax;
            // If no thermocouple type is stored yet, CurrentTemperatureType falls back to B, so
            // the range becomes 0 to 1820 in Celsius.
            GetTemperatureRanges(CurrentTemperatureType, "°C", out dRangeMin, out dRangeMax);
            SetSetting(PerceptionCommon.SensorSettingType.ModeRangeMin, dRangeMin);
            SetSetting(PerceptionCommon.SensorSettingType.ModeRangeMax, dRangeMax);
            RMSRange = false;
            SetSetting(PerceptionCommon.SensorSettingType.ElectricalUnit, "mV");
        }

        /// <summary>
        /// Appends nine modes to the caller's list, one per thermocouple type, in the order B, C,
        /// E, J, K, N, R, S, T. It then selects the first one (B) as the default and fills in the
        /// description and tooltip texts.
        /// </summary>
        internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription,
            ref string strModesToolTipText)
        {
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.B, Resources.IDS_TC_TYPE_B));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.C, Resources.IDS_TC_TYPE_C));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.E, Resources.IDS_TC_TYPE_E));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.J, Resources.IDS_TC_TYPE_J));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.K, Resources.IDS_TC_TYPE_K));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.N, Resources.IDS_TC_TYPE_N));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.R, Resources.IDS_TC_TYPE_R));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.S, Resources.IDS_TC_TYPE_S));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.T, Resources.IDS_TC_TYPE_T));

            // set to default
            SetSupportedSensorMode(lstSensorModes[0]);

            // These two out texts label the mode choice for the temperature sensor.
            strModesDescription = Resources.IDS_THERMOCOUPLE_TYPE;

            strModesToolTipText = Resources.IDS_SENSORMODE_TTTEXT_TEMPERATURE;
        }

        /// <summary>
        /// Applies the base database settings first, then maps the row's temperature type onto the
        /// control type. It then refreshes the units and recomputes the range for that type.
        /// </summary>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            base.SetSensorSpecificSettings(dbRow);

            // The row's temperature type is read using the row's own SensorType.
            TemperatureType TemperatureType = dbRow.GetTemperatureType(dbRow.SensorType);
            switch (TemperatureType)
            {
                case TemperatureType.B:
                // Any temperature type not listed below also ends up as B, so the database path
                // always stores some type.
                default:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.B);
                    break;
                case TemperatureType.C:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.C);
                    break;
                case TemperatureType.E:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.E);
                    break;
                case TemperatureType.J:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.J);
                    break;
                case TemperatureType.K:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.K);
                    break;
                case TemperatureType.N:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.N);
                    break;
                case TemperatureType.R:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.R);
                    break;
                case TemperatureType.S:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.S);
                    break;
                case TemperatureType.T:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.T);
                    break;
            }

            // Uses the stored user unit when one exists, and otherwise falls back to Celsius.
            object objUnit = null;
            string strUnit = "°C";
            GetSetting(PerceptionCommon.SensorSettingType.UserUnit, out objUnit);
            if (objUnit != null) strUnit = objUnit.ToString();

            // Re-storing the unit keeps ThermoCouple_Scale consistent with UserUnit before the
            // range is derived.
            SetUnits(strUnit);

            double dRangeMin, dRangeMax;
            // The range is taken for the type that the switch just stored. For example, type K
            // with °F gives -270 to 1372 °C, passed through the Celsius-to-Fahrenheit conversion.
            GetTemperatureRanges(CurrentTemperatureType, strUnit, out dRangeMin, out dRangeMax);
            SetSetting(PerceptionCommon.SensorSettingType.ModeRangeMin, dRangeMin);
            SetSetting(PerceptionCommon.SensorSettingType.ModeRangeMax, dRangeMax);
            RMSRange = false;
        }

        /// <summary>
        /// Reads the thermocouple type from a TEDS template and then recomputes the range.
        /// </summary>
        internal override void SetSensorSpecificSettings(ITedsSensor tedsSensor)
        {
            // A null sensor or a missing template returns before the base settings are applied, so
            // in either case nothing on this sensor changes.
            if (tedsSensor == null) return;

            ITedsTemplate _TedsTemplate = null;
            _TedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);

            if (_TedsTemplate == null) return;

            base.SetSensorSpecificSettings(tedsSensor);

            // Collects the template's properties by property type, so the thermocouple type can be
            // looked up directly.
            Dictionary<Teds_PropertyType, ITedsProperty> VTedsPropertiesDict = CTedsSupport.GetVTedsProperties(_TedsTemplate.Properties);

            ITedsProperty Property = null;
            VTedsPropertiesDict.TryGetValue(Teds_PropertyType.ThermocoupleType, out Property);
            // Without a thermocouple property, only the base TEDS settings are applied. The type
            // and range keep their previous values.
            if (IsNull(Property)) return;

            // Unlike the database path, a value outside the listed types has no default case and
            // leaves the current type unchanged. As there, the range is then recomputed for the
            // type in the current user unit.
            ThermoCoupleTypeTeds ThermoCoupleType = (ThermoCoupleTypeTeds)Convert.ToInt32(Property.Value);
            switch (ThermoCoupleType)
            {
                case ThermoCoupleTypeTeds.B:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.B);
                    break;
                case ThermoCoupleTypeTeds.C:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.C);
                    break;
                case ThermoCoupleTypeTeds.E:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.E);
                    break;
                case ThermoCoupleTypeTeds.J:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.J);
                    break;
                case ThermoCoupleTypeTeds.K:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.K);
                    break;
                case ThermoCoupleTypeTeds.N:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.N);
                    break;
                case ThermoCoupleTypeTeds.R:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.R);
                    break;
                case ThermoCoupleTypeTeds.S:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.S);
                    break;
                case ThermoCoupleTypeTeds.T:
                    SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, CtrlThermoCoupleType.T);
                    break;
            }

            // Here the user unit is only read for the range conversion. It is not re-stored with
            // SetUnits as it is in the database path.
            object objUnit = null;
            string strUnit = "°C";
            GetSetting(PerceptionCommon.SensorSettingType.UserUnit, out objUnit);
            if (objUnit != null) strUnit = objUnit.ToString();

            double dRangeMin, dRangeMax;
            GetTemperatureRanges(CurrentTemperatureType, strUnit, out dRangeMin, out dRangeMax);
            SetSetting(PerceptionCommon.SensorSettingType.ModeRangeMin, dRangeMin);
            SetSetting(PerceptionCommon.SensorSettingType.ModeRangeMax, dRangeMax);
        }

        /// <summary>
        /// This sensor does not ask for linearization data.
        /// </summary>
        internal override Boolean LinearizationDataNeeded
        {
            get { return false; }
        }

        /// <summary>
        /// Runs the base capability checks first. A thermocouple-type change then also records the
        /// extra capability, with the new value attached.
        /// </summary>
        internal override void CheckRequiredChannelCapabilities(PerceptionCommon.SensorSettingType SensorSettingType, object newVal)
        {
            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);

            if (SensorSettingType == PerceptionCommon.SensorSettingType.ThermoCouple_Type)
            {
                SetRequiredChannelCapabilities(ThermoCoupleChannelCapability, newVal);
            }
        }

        /// <summary>
        /// Reads the stored thermocouple type, returning B when none is stored. Range lookup,
        /// ToString and both settings paths rely on this.
        /// </summary>
        private CtrlThermoCoupleType CurrentTemperatureType
        {
            get
            {
                Object objMode = null;
                GetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Type, out objMode);
                if (objMode == null) return CtrlThermoCoupleType.B;
                else return (CtrlThermoCoupleType)objMode;
            }
        }

        protected override string DefaultNamePrefix
        {
            get { return Resources.IDS_NAME_PREFIX_TEMPERATURE; }
        }

        /// <summary>
        /// Returns the fixed Celsius range for each type, for example J is -210 to 1200 and T is
        /// -270 to 400. For a type outside the switch, both values stay NaN.
        /// </summary>
        private static void GetTemperatureRanges(CtrlThermoCoupleType eThermoCoupleType, out double dRangeMin, out double dRangeMax)
        {
            dRangeMin = Double.NaN; dRangeMax = Double.NaN;

            switch (eThermoCoupleType)
            {
                case CtrlThermoCoupleType.B:
                    dRangeMin = 0;
                    dRangeMax = 1820;
                    break;
                case CtrlThermoCoupleType.C:
                    dRangeMin = 0;
                    dRangeMax = 2320;
                    break;
                case CtrlThermoCoupleType.E:
                    dRangeMin = -270;
                    dRangeMax = 1000;
                    break;
                case CtrlThermoCoupleType.J:
                    dRangeMin = -210;
                    dRangeMax = 1200;
                    break;
                case CtrlThermoCoupleType.K:
                    dRangeMin = -270;
                    dRangeMax = 1372;
                    break;
                case CtrlThermoCoupleType.N:
                    dRangeMin = -270;
                    dRangeMax = 1300;
                    break;
                case CtrlThermoCoupleType.R:
                    dRangeMin = -50;
                    dRangeMax = 1768;
                    break;
                case CtrlThermoCoupleType.S:
                    dRangeMin = -50;
                    dRangeMax = 1768;
                    break;
                case CtrlThermoCoupleType.T:
                    dRangeMin = -270;
                    dRangeMax = 400;
                    break;
            }
        }

        /// <summary>
        /// Takes the thermocouple type from the mode's SettingValue. For a null mode, both outputs
        /// stay NaN.
        /// </summary>
        public override void GetTemperatureRanges(SensorMode sensormode, string strUnits, out double dRangeMin, out double dRangeMax)
        {
            dRangeMin = Double.NaN; dRangeMax = Double.NaN;
            if (sensormode == null) return;

            CtrlThermoCoupleType eThermoCoupleType = (CtrlThermoCoupleType)sensormode.SettingValue;
            GetTemperatureRanges(eThermoCoupleType, strUnits, out dRangeMin, out dRangeMax);
        }

        /// <summary>
        /// Looks up the Celsius range and converts both ends into the requested unit. For example,
        /// type T with "K" turns -270 and 400 °C into Kelvin. Celsius, or any unit ConvertUnits
        /// does not recognise, leaves the Celsius values unchanged, and a NaN range stays NaN.
        /// </summary>
        public static void GetTemperatureRanges(CtrlThermoCoupleType eThermoCoupleType, string strUnits, out double dRangeMin, out double dRangeMax)
        {
            dRangeMin = Double.NaN; dRangeMax = Double.NaN;

            GetTemperatureRanges(eThermoCoupleType, out dRangeMin, out dRangeMax);

            CtrlThermoCoupleScale eUnits = ConvertUnits(strUnits);
            switch (eUnits)
            {
                case CtrlThermoCoupleScale.Kelvin:
                    dRangeMin = Conversion.Temperature.ConvertCelsiusToKelvin(dRangeMin);
                    dRangeMax = Conversion.Temperature.ConvertCelsiusToKelvin(dRangeMax);
                    break;
                case CtrlThermoCoupleScale.Fahrenheit:
                    dRangeMin = Conversion.Temperature.ConvertCelsiusToFahrenheit(dRangeMin);
                    dRangeMax = Conversion.Temperature.ConvertCelsiusToFahrenheit(dRangeMax);
                    break;
            }
        }

        /// <summary>
        /// Writes the unit text and its matching scale enum together, so the two settings never
        /// disagree after this call.
        /// </summary>
        public void SetUnits(string strUnits)
        {
            SetSetting(PerceptionCommon.SensorSettingType.UserUnit, strUnits);
            SetSetting(PerceptionCommon.SensorSettingType.ThermoCouple_Scale, ConvertUnits(strUnits));
        }

        /// <summary>
        /// Only the exact strings "K" and "°F" select Kelvin or Fahrenheit, since String.Compare is
        /// case-sensitive. Anything else, such as "k", "F", "°C" or null, maps to Celsius.
        /// </summary>
        private static CtrlThermoCoupleScale ConvertUnits(string strUnits)
        {
            CtrlThermoCoupleScale eUnits = CtrlThermoCoupleScale.Celsius;
            if (String.Compare(strUnits, "K") == 0) eUnits = CtrlThermoCoupleScale.Kelvin;
            else if (String.Compare(strUnits, "°F") == 0) eUnits = CtrlThermoCoupleScale.Fahrenheit;
            return eUnits;
        }

        /// <summary>
        /// Maps the current type to its SensorID text. B, and any type not listed, falls through to
        /// THERMOCOUPLE_B.
        /// </summary>
        public override string ToString()
        {
            Perception.ILO.Engine.CtrlThermoCoupleType tc = CurrentTemperatureType;
            switch (tc)
            {
                case Perception.ILO.Engine.CtrlThermoCoupleType.J:
                    return SensorID.THERMOCOUPLE_J;
                case Perception.ILO.Engine.CtrlThermoCoupleType.K:
                    return SensorID.THERMOCOUPLE_K;
                case Perception.ILO.Engine.CtrlThermoCoupleType.N:
                    return SensorID.THERMOCOUPLE_N;
                case Perception.ILO.Engine.CtrlThermoCoupleType.R:
                    return SensorID.THERMOCOUPLE_R;
                case Perception.ILO.Engine.CtrlThermoCoupleType.S:
                    return SensorID.THERMOCOUPLE_S;
                case Perception.ILO.Engine.CtrlThermoCoupleType.T:
                    return SensorID.THERMOCOUPLE_T;
                case Perception.ILO.Engine.CtrlThermoCoupleType.E:
                    return SensorID.THERMOCOUPLE_E;
                case Perception.ILO.Engine.CtrlThermoCoupleType.C:
                    return SensorID.THERMOCOUPLE_C;
            }
            return SensorID.THERMOCOUPLE_B;
        }
    }
}
