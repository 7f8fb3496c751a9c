/*
 * Models an AC, DC or probe current sensor. Its sub-type decides which signal-coupling modes are
 * offered, which identifier and name prefix it reports, and whether a conversion-format
 * requirement is set on the channel. The sub-type comes from a database row, is forced to DC by
 * TEDS, is copied by CloneSpecial, or is set through the public property. Only a change between
 * the AC/DC group and Probe rebuilds the mode list. TEDS data also supplies the offset, units and
 * a four-factor linear scaling that starts either from a fixed 4 to 20 range or from the factors
 * already stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine = Perception.ILO.Engine;

using Perception.Win32;
using Perception.ILO;
using Perception.SensorManagement.DatabaseSupport;

using PerceptionCommon;
using Perception.SensorManagement.Properties;

using System.Runtime.InteropServices;
using Perception.SensorManagement.DatabaseSupport.HBMDB;

namespace Perception.SensorManagement
{
    /// <summary>
    /// defines a DC/AC current sensor
    /// </summary>
    [ComVisible(true)]
    public class CurrentSensor : Sensor
    {
        /// <summary>
        /// subtype enumeration
        /// </summary>
        public enum CurrentSensorType : int
        {
            /// <summary>
            /// AC is 0, DC is 1 and Probe is 2.
            /// </summary>
            AC,
            DC,
            Probe,
            // The names the sensor sheet uses for the probe with current output.
            Probe100MV = Probe,
            /// <summary>
            /// These aliases share Probe's value, so every switch in this class treats them exactly
            /// like Probe.
            /// </summary>
            Aout_ChannelBox = Probe,
            RatioNoTrigger = Probe,
        }

        /// <summary>
        /// Starts as DC, so a newly built sensor offers the DC and AC coupling modes until its
        /// sub-type changes.
        /// </summary>
        private CurrentSensorType m_CurrentSensorSubType = CurrentSensorType.DC;

        /// <summary>
		/// Constructor
		/// </summary>
        public CurrentSensor()
            : base(SensorType.CS,
                new AmplifierType[] { AmplifierType.FieldCurrent, AmplifierType.CLS })
		{
            base.SetStatus = SensorStatusMask.Readonly;

            //add the default settings
            SetSetting(SensorSettingType.NominalChargeSensitivity, 0);
            SetSetting(SensorSettingType.Units, "mA");
            SetSetting(SensorSettingType.GraphUnits, "mA");
            SetSetting(SensorSettingType.Offset, null);
		}

        /// <summary>
        /// InitSupportedSensorModes
        /// </summary>
        /// <param name="lstSensorModes"></param>
        /// <param name="strModesDescription"></param>
        /// <param name="strModesToolTipText"></param>
        internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
        {
            // AC and DC both offer the same two coupling choices, with DC first and therefore
            // active, so either sub-type can switch coupling freely.
            switch (this.m_CurrentSensorSubType)
            {
                case CurrentSensorType.DC:
                case CurrentSensorType.AC:
                    lstSensorModes.Add(new SensorMode(this, SensorSettingType.SignalCoupling, Engine.CtrlChannelSignalCoupling.eDevSignalCoupling_DC, Resources.IDS_SIGNAL_COUPLING_TYPE_DC));
                    lstSensorModes.Add(new SensorMode(this, SensorSettingType.SignalCoupling, Engine.CtrlChannelSignalCoupling.eDevSignalCoupling_AC, Resources.IDS_SIGNAL_COUPLING_TYPE_AC));
                    SetSupportedSensorMode(lstSensorModes[0]);
                    strModesDescription = Resources.IDS_CURRENT_TYPE;
                    strModesToolTipText = Resources.IDS_SENSORMODE_TTTEXT_CURRENT;
                    break;
                case CurrentSensorType.Probe:
                default:
                    SetSetting(SensorSettingType.SignalCoupling, null);
                    // The caller's list is replaced through the ref parameter rather than cleared,
                    // so a probe ends up with no selectable modes and empty description texts.
                    lstSensorModes = new List<SensorMode>();
                    strModesDescription = string.Empty;
                    strModesToolTipText = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// specifies the current sensor's sub type
        /// </summary>
        public CurrentSensorType CurrentSensorSubType
        {
            get { return m_CurrentSensorSubType; }
            // The public setter passes true, so an assignment may also clear the name; internal
            // callers pass false to keep it.
            set { SetCurrentSensorSubType(value, true); }
        }

        private void SetCurrentSensorSubType(CurrentSensorType value, bool bUpdateName)
        {
            CurrentSensorType oldValue = this.m_CurrentSensorSubType;
            this.m_CurrentSensorSubType = value;

            bool bWasDC = ((oldValue == CurrentSensorType.AC) || (oldValue == CurrentSensorType.DC));
            bool bIsDC = ((m_CurrentSensorSubType == CurrentSensorType.AC) || (m_CurrentSensorSubType == CurrentSensorType.DC));

            // Modes are rebuilt only when the sub-type crosses between the AC/DC group and Probe.
            // For example, AC to DC keeps the list, while DC to Probe rebuilds it empty.
            if (bWasDC != bIsDC)
            {
                this.SetSupportedSensorModes();
            }

            if (bUpdateName)
            {
                // The name is cleared only when there is no database or the sensor's unique name
                // is not stored there, so a saved sensor keeps its name.
                if ((SensorDatabase == null) || (SensorDatabase.GetSensorByUniqueName(this.UniqueName) == null))
                {
                    Name = string.Empty;
                }
            }
        }

        /// <summary>
        ///  Sets multiple sensor settings belonging to the given DSPara
        /// </summary>
        /// <param name="dbRow"></param>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            base.SetSensorSpecificSettings(dbRow);

            // MinValue is cleared for every current sensor loaded from the database.
            this.SetSetting(SensorSettingType.MinValue, null);

            // Row types other than these three leave the signal coupling as it was.
            if (dbRow.SensorType == SELDAVIKSensorTypes.IDS_ACAm)
            {
                this.SetSetting(SensorSettingType.SignalCoupling, Engine.CtrlChannelSignalCoupling.eDevSignalCoupling_AC);
            }
            else if (dbRow.SensorType == SELDAVIKSensorTypes.IDS_DCAm)
            {
                this.SetSetting(SensorSettingType.SignalCoupling, Engine.CtrlChannelSignalCoupling.eDevSignalCoupling_DC);
            }
            else if (dbRow.SensorType == SELDAVIKSensorTypes.IDS_CurrentProbe) // Current_Probe
            {
                // only one mode is supported -> no signal coupling to be set
                this.SetSetting(SensorSettingType.SignalCoupling, null);
            }

            // AC is the fallback sub-type when the row has no sensor type or an unlisted one, even
            // though the coupling is then left unchanged.
            CurrentSensorType newType = CurrentSensorType.AC;

            if (dbRow.SensorType.HasValue)
            {
                switch (dbRow.SensorType.Value)
                {
                    case SELDAVIKSensorTypes.IDS_DCAm: { newType = CurrentSensorType.DC; break; }
                    case SELDAVIKSensorTypes.IDS_CurrentProbe: { newType = CurrentSensorType.Probe; break; }
                    case SELDAVIKSensorTypes.IDS_ACAm: { newType = CurrentSensorType.AC; break; }
                    default: { break; }
                }
            }

            SetCurrentSensorSubType(newType, false);
        }

        /// <summary>
        /// (Re)sets multiple sensor settings to the value given in the TEDS
        /// </summary>
        /// <param name="tedsSensor"></param>
        internal override void SetSensorSpecificSettings(Engine.ITedsSensor tedsSensor)
        {
            base.SetSensorSpecificSettings(tedsSensor);

            //get transducer information
            Engine.ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (tedsTemplate == null) return;

            // The coupling is set before the sub-type, because the sub-type change may rebuild the
            // mode list.
            this.SetSetting(SensorSettingType.SignalCoupling, Engine.CtrlChannelSignalCoupling.eDevSignalCoupling_DC); //current sensors always use DC coupling
            // This goes through the public property, so loading TEDS can clear the name of a
            // sensor that is not stored in the database.
            CurrentSensorSubType = CurrentSensorType.DC;

            Engine.ITedsProperty prop;
            Dictionary<Engine.Teds_PropertyType, Engine.ITedsProperty> VTedsTypes = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

            // determine current type
            int iNomSensitivityIndex = -1;
            // Property 4 selects which scale property to read: 0 means full-scale current, 1 means
            // scale factor, and any other value skips the offset entirely.
            if (Convert.ToInt32(tedsTemplate.Properties[4].Value).Equals(0) == true)
            {
                iNomSensitivityIndex = (int)Engine.Teds_PropertyType.VT_Scale_CurrentFS;
            }
            else if (Convert.ToInt32(tedsTemplate.Properties[4].Value).Equals(1) == true)
            {
                iNomSensitivityIndex = (int)Engine.Teds_PropertyType.VT_Scale_CurrentScaleFactor;
            }
            if (iNomSensitivityIndex != -1)
            {
                Engine.ITedsProperty pPropNomSensitivity = tedsTemplate.Properties[iNomSensitivityIndex];
                // The selected scale property's value picks the offset source: 0 averages the
                // lower and upper current limits, and 1 takes the nominal sensitivity.
                switch (Convert.ToInt32(pPropNomSensitivity.Value))
                {
                    case 0:
                        {
                            VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_CurrentLL, out prop);
                            Engine.ITedsProperty prop2;
                            VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_CurrentUL, out prop2);

                            if (!IsNull(prop) && !IsNull(prop2))
                            {
                                // Both limits are converted to integers before averaging; for
                                // example, limits of 0 and 20 give an offset of 10.0.
                                double currentRange = (double)((Convert.ToInt32(prop.Value) + Convert.ToInt32(prop2.Value)) / 2.0);
                                SetSetting(SensorSettingType.Offset, currentRange);
                            }
                            break;
                        }
                    case 1:
                        {
                            VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_NomSensitivity, out prop);
                            if (!IsNull(prop))
                            {
                                SetSetting(SensorSettingType.Offset, prop.Value);
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            // Units are always replaced with the physical unit named in the template, even when
            // the offset was skipped.
            SetSetting(SensorSettingType.Units, GetPhysicalUnit((PhyscialUnits)Convert.ToInt32(tedsTemplate.Properties[(int)Engine.Teds_PropertyType.VT_PhysicalUnits].Value)));
        }

        /// <summary>
        /// sets sensor specific linearizations according to the TEDS
        /// </summary>
        /// <param name="tedsSensor"></param>
        internal override void SetSensorSpecificLinearization(Engine.ITedsSensor tedsSensor)
        {
            // The base linearization runs first, and this method may then overwrite it with a
            // linear four-factor scaling.
            base.SetSensorSpecificLinearization(tedsSensor);

            // return without modification if null
            if (tedsSensor == null) return;

            // try to retrieve TEDS template and retrieve its properties
            Engine.ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (tedsTemplate == null) return;

            Engine.ITedsProperty prop;
            Dictionary<Engine.Teds_PropertyType, Engine.ITedsProperty> VTedsTypes = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

            bool bIncomplete = false;
            double dOUnderrange = 0, dOOverrange = 0, dOSlope = 0, dOOffset = 0;

            // determine logical output value of the device, based on TEDS property 4: Logic
            if (Convert.ToInt32(tedsTemplate.Properties[(int)Engine.Teds_PropertyType.VT_Logic].Value).Equals(0))
            {
                // Logic 0 fixes the electrical range at 4 to 20 mA.
                dOUnderrange = 4.0;
                dOOverrange = 20.0;
            }
            else
            {
                PerceptionCommon.SensorLinearizationType e1 = PerceptionCommon.SensorLinearizationType.Linear;
                PerceptionCommon.SensorLinConversionType e2 = PerceptionCommon.SensorLinConversionType.UseFactory;
                System.Array o = null;

                GetLinearizationSettings(out e1, out o, out e2);
                // For any other logic, the range is kept only from an existing linear UseFactory
                // set of exactly four factors, at positions 0 and 2; any other stored form returns
                // without change.
                if ((e1 == PerceptionCommon.SensorLinearizationType.Linear) && (e2 == PerceptionCommon.SensorLinConversionType.UseFactory) && (o != null) && (o.Length == 4))
                {
                    // The factors are already in mA, as this class writes them; for example 4.0
                    // stays 4.0.
                    dOUnderrange = (double)o.GetValue(0);
                    dOOverrange = (double)o.GetValue(2);
                }
                else
                {
                    return; // don't need to do anything, this data would be right already.
                }
            }

            // Both TEDS values must be present; if either is missing, nothing is written.
            VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_VOutLL, out prop);
            if (prop == null) bIncomplete = true; else dOSlope = Convert.ToDouble(prop.Value);

            VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_VSatPoint2, out prop);
            if (prop == null) bIncomplete = true; else dOOffset = Convert.ToDouble(prop.Value);

            // sensor specific items are described in TEDS terms.  Convert to the way THIS Linearization is described, continue with the sanity check
            if (!bIncomplete)
            {
                // Factor order is underrange, slope, overrange, offset. For example, logic 0 with
                // VOutLL 0 and VSatPoint2 10 gives {4, 0, 20, 10}.
                double[] factors = { dOUnderrange, dOSlope, dOOverrange, dOOffset };
                this.SetLinearizationSettings(SensorLinearizationType.Linear, factors.ToArray(), SensorLinConversionType.UseFactory);
            }
        }
        /// <summary>
        /// Returns the sensor's min and max readings allowed in mA
        /// </summary>
        /// <param name="tedsSensor"></param>
        /// <param name="dMinElectrical"></param>
        /// <param name="dMaxElectrical"></param>
        internal override void GetSpecificTEDSTemplateValues(Engine.ITedsSensor tedsSensor, out double dMinElectrical, out double dMaxElectrical)
        {
            // Both outputs start at zero, so a null sensor or missing template reports a 0 to 0
            // range.
            dMinElectrical = 0.0;
            dMaxElectrical = 0.0;

            if (tedsSensor == null) return;

            //get transducer information
            Engine.ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (tedsTemplate == null) return;

            Dictionary<Engine.Teds_PropertyType, Engine.ITedsProperty> VTedsTypes = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

            // determine logical output value of the device, based on TEDS property 4: Logic
            if (Convert.ToInt32(tedsTemplate.Properties[(int)Engine.Teds_PropertyType.VT_Logic].Value).Equals(0))
            {
                dMinElectrical = 4.0;
                dMaxElectrical = 20.0;
            }
            else
            {
                // For any logic other than 0, the range comes from the base class.
                base.GetSpecificTEDSTemplateValues(tedsSensor, out dMinElectrical, out dMaxElectrical);
            }
        }

        /// <summary>
        ///  clone sensor special parameters and variables
        /// </summary>
        /// <param name="sNew"></param>
        internal override void CloneSpecial(Sensor sNew)
        {
            // The sub-type is copied without touching the clone's name, which may rebuild the
            // clone's mode list before the base copy runs.
            if (sNew is CurrentSensor)
            {
                ((CurrentSensor)sNew).SetCurrentSensorSubType(CurrentSensorSubType, false);
            }
            base.CloneSpecial(sNew);
        }

        /// <summary>
        /// ensures physical compliance for the AO pin, replaces the setting contained in the TEDS, if necessary
        /// </summary>
        /// <param name="sensormode"></param>
        public override void SetSupportedSensorMode(SensorMode sensormode)
        {
            // After the base applies the mode, a sensor that has a coupling value gets MinValue
            // cleared and the conversion-format capability required with a null value.
            base.SetSupportedSensorMode(sensormode);

            object value = null;
            GetSetting(SensorSettingType.SignalCoupling, out value);
            if (value != null)
            {
                //the default value that might be included in TEDS is useless for this kind of sensor
                SetSetting(SensorSettingType.MinValue, null);
                SetRequiredChannelCapabilities((int)Engine.AmpReadOutConversionFormat.eDevConversionFormat_Freuqency, null);
            }
        }

        /// <summary>
        /// clears the required channel capabilities if no signal coupling is set
        /// </summary>
        /// <param name="SensorSettingType"></param>
        /// <param name="newVal"></param>
        internal override void CheckRequiredChannelCapabilities(SensorSettingType SensorSettingType, object newVal)
        {
            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);

            object value = null;
            GetSetting(SensorSettingType.SignalCoupling, out value);
            if (value == null)
            {
                // Without a coupling, as for a probe, the conversion-format capability is given an
                // empty list after the base check runs.
                SetRequiredChannelCapabilitiesList((int)Engine.AmpReadOutConversionFormat.eDevConversionFormat_Freuqency, new List<double>());
            }
        }

        /// <summary>
        /// Sensor.ToString() override
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Probe aliases map to the probe identifier, and an undefined value returns an empty
            // string.
            switch (CurrentSensorSubType)
            {
                case CurrentSensorType.AC: { return SensorID.CURRENT_AC; }
                case CurrentSensorType.DC: { return SensorID.CURRENT_DC; }
                case CurrentSensorType.Probe: { return SensorID.CURRENT_PROBE; }
                default: { return string.Empty; }
            }
        }

        /// <summary>
        /// Gets the name prefix
        /// </summary>
        protected override string DefaultNamePrefix
        {
            get
            {
                switch (this.CurrentSensorSubType)
                {
                    // Undefined values share the AC branch, so AC and DC both use the plain
                    // current prefix and only a probe gets its own prefix.
                    default:
                    case CurrentSensorType.AC: return Resources.IDS_NAME_PREFIX_CURRENT;
                    case CurrentSensorType.DC: return Resources.IDS_NAME_PREFIX_CURRENT;
                    case CurrentSensorType.Probe: return Resources.IDS_NAME_PREFIX_CURRENT_PROBE_AOUT;
                }
            }
        }
    }
}
