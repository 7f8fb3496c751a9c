/*
 * Models a voltage input whose behaviour is chosen by a sub-type: generic AC/DC, several probe
 * kinds, a current probe or a transformer. Changing the sub-type through SetVoltageSensorSubType
 * derives the input coupling, the isolation and the input-range channel requirements. It also
 * swaps the unit between V and A and rebuilds the coupling modes when the sensor moves into or out
 * of the AC/DC group. The sub-type is filled in from a database row, after the probe capacitance
 * settings are parsed, or from TEDS data, which also supplies the unit and a two-point factory
 * linearization. CheckRequiredChannelCapabilities keeps the range requirements and the conditioner
 * input mode in step as individual settings change. Clones re-apply the sub-type so that their
 * derived settings match.
 */
namespace Perception.SensorManagement
{
    using Perception.ILO;
    using Perception.ILO.Engine;
    using Perception.SensorManagement.DatabaseSupport.HBMDB;
    using Perception.SensorManagement.Properties;
    using PerceptionCommon;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class VoltageSensor : Sensor
    {
        /// <summary>
        /// Starts as DC. The constructor does not run SetVoltageSensorSubType, so the derived
        /// capabilities are only set once the sub-type is assigned, loaded or re-applied.
        /// </summary>
        private VoltageSensorType m_VoltageSensorSubType = VoltageSensorType.DC;

        /// <summary>
        /// The sensor starts in auto-range with the conditioner in AC input mode and both units set
        /// to V.
        /// </summary>
        public VoltageSensor() : base(SensorType.Voltage, new AmplifierType[] { AmplifierType.Charge })
        {
            base.SetStatus = SensorStatusMask.AutoRange;
            base.SetSetting(SensorSettingType.InputMode, CtrlChannelSignalConditionerMode.AC);
            base.SetSetting(SensorSettingType.Unit, "V");
            base.SetSetting(SensorSettingType.OriginalUnitBeforeLinearization, "V");
        }

        /// <summary>
        /// The sensor offers coupling modes only in the AC and DC sub-types: DC coupling first,
        /// then AC, and the first entry is applied as the default. For every other sub-type the
        /// signal coupling is cleared, and the caller receives a new empty list and empty texts
        /// through the ref parameters. A null SignalCoupling is what
        /// CheckRequiredChannelCapabilities and SetSupportedSensorMode use to tell probe sensors
        /// apart.
        /// </summary>
        internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
        {
            switch (this.m_VoltageSensorSubType)
            {
                case VoltageSensorType.AC:
                case VoltageSensorType.DC:
                    {
                        lstSensorModes.Add(new SensorMode(this, SensorSettingType.SignalCoupling, CtrlChannelSignalCoupling.DC, Resources.IDS_SIGNAL_COUPLING_TYPE_DC));
                        lstSensorModes.Add(new SensorMode(this, SensorSettingType.SignalCoupling, CtrlChannelSignalCoupling.AC, Resources.IDS_SIGNAL_COUPLING_TYPE_AC));
                        this.SetSupportedSensorMode(lstSensorModes[0]);
                        strModesDescription = Resources.IDS_VOLTAGE_TYPE;
                        strModesToolTipText = Resources.IDS_SENSORMODE_TTTEXT_VOLTAGE;
                        break;
                    }
                case VoltageSensorType.Probe_PAS_SE:
                case VoltageSensorType.Probe_PAS_SE_ISO:
                case VoltageSensorType.Probe_PAS_SE_ISO_XT:
                case VoltageSensorType.Probe_PAS_DIFF:
                case VoltageSensorType.Probe_PAS_DIFF_SAFETY_EARTHED:
                case VoltageSensorType.Probe_PAS_FLOATING_DIFF:
                case VoltageSensorType.Probe_ACT_DIFF:
                case VoltageSensorType.Probe_Current:
                case VoltageSensorType.Transformer:
                default:
                    {
                        this.SetSetting(SensorSettingType.SignalCoupling, null);
                        lstSensorModes = new List<SensorMode>();
                        strModesDescription = string.Empty;
                        strModesToolTipText = string.Empty;
                        break;
                    }
            }
        }

        public VoltageSensorType VoltageSensorSubType
        {
            get
            {
                return this.m_VoltageSensorSubType;
            }
            set
            {
                this.SetVoltageSensorSubType(value, true);
            }
        }

        /// <summary>
        /// Stores the new sub-type, then reduces it to flags that drive the required channel
        /// capabilities. The old value is kept so that the unit and the mode list are only touched
        /// when the sub-type crosses a group boundary. bUpdateName is true only from the public
        /// setter; database loading and cloning pass false, which keeps the existing name.
        /// </summary>
        private void SetVoltageSensorSubType(VoltageSensorType value, bool bUpdateName)
        {
            VoltageSensorType oldValue = this.m_VoltageSensorSubType;

            this.m_VoltageSensorSubType = value;

            bool bProbe = false;
            bool bProbeIso = false;
            bool bSingleRange = false;
            bool valueRange = false;
            bool bPASdiffE = false;
            bool bPASfloatingDiff = false;
            bool bSingleRangeEx = false;

            // Values with no case here, 11 to 15 and their aliases, leave every flag false. They
            // therefore clear the input coupling, drop the coupling and range requirements, and
            // require the isolation to be eCapabilityNotSet.
            switch (this.m_VoltageSensorSubType)
            {
                case VoltageSensorType.DC:
                case VoltageSensorType.AC:
                    {
                        bSingleRange = true;
                        break;
                    }
                case VoltageSensorType.Probe_PAS_SE:
                    {
                        bProbe = true;
                        valueRange = true;
                        break;
                    }
                case VoltageSensorType.Probe_PAS_SE_ISO:
                    {
                        bProbe = true;
                        valueRange = true;
                        bProbeIso = true;
                        break;
                    }
                case VoltageSensorType.Probe_PAS_SE_ISO_XT:
                    {
                        bProbe = true;
                        bProbeIso = true;
                        bSingleRangeEx = true;
                        break;
                    }
                case VoltageSensorType.Probe_PAS_DIFF:
                    {
                        valueRange = true;
                        bPASdiffE = true;
                        bSingleRange = true;
                        break;
                    }
                case VoltageSensorType.Probe_PAS_DIFF_SAFETY_EARTHED:
                case VoltageSensorType.Probe_PAS_FLOATING_DIFF:
                    {
                        valueRange = true;
                        bPASfloatingDiff = true;
                        bSingleRange = true;
                        break;
                    }
                case VoltageSensorType.Probe_ACT_DIFF:
                    {
                        bSingleRange = true;
                        bProbe = true;
                        break;
                    }
                case VoltageSensorType.Probe_Current:
                    {
                        bSingleRange = true;
                        bProbe = true;
                        break;
                    }
                case VoltageSensorType.Transformer:
                    {
                        bSingleRange = true;
                        bProbe = true;
                        break;
                    }
            }

            // Probe sub-types are set to AC input coupling. The two passive differential kinds set
            // DC or DCIsolatedSignal instead and pass a one-value list to the coupling
            // requirement. For probes without a differential flag that list stays null.
            if (bProbe || bPASdiffE || bPASfloatingDiff)
            {
                List<double> lstVals = null;

                if (bProbe)
                {
                    //All probes switch to AC only via the app. Not true for all - but we haven't been asked for it)
                    this.SetSetting(SensorSettingType.InputCoupling, CtrlChannelInputCoupling.AC);
                }
                if (bPASdiffE)
                {
                    lstVals = new List<double>();
                    this.SetSetting(SensorSettingType.InputCoupling, CtrlChannelInputCoupling.DC);
                    lstVals.Add(2);
                }
                if (bPASfloatingDiff)
                {
                    lstVals = new List<double>();
                    this.SetSetting(SensorSettingType.InputCoupling, CtrlChannelInputCoupling.DCIsolatedSignal);
                    lstVals.Add(4);
                }
                this.SetRequiredChannelCapabilitiesList((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_COUPLING, lstVals);
            }
            else
            {
                this.SetSetting(SensorSettingType.InputCoupling, null);
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_COUPLING, null);
            }

            // The range requirement comes from the stored capacitances only for sub-types that set
            // valueRange, and only while ProbeUnitData is 0. For example, with ground and
            // across-diff values stored as 12e-12 and 40e-12 and a unit data of 0, MIN becomes
            // 12e-12 and MAX becomes 40e-12. A missing value or a non-zero unit data clears both.
            double minElec = Double.NaN, maxElec = Double.NaN;
            int more = 0;
            if (valueRange)
            {
                object setting = null;
                this.GetSetting(SensorSettingType.ProbeInputCapacitanceToGround, out setting);
                minElec = setting is double ? (double)setting : Double.NaN;
                this.GetSetting(SensorSettingType.ProbeInputCapacitanceAcrossDiff, out setting);
                maxElec = setting is double ? (double)setting : Double.NaN;
                this.GetSetting(SensorSettingType.ProbeUnitData, out setting);
                more = setting is int ? (int)setting : 0;
            }

            if (Double.IsNaN(minElec) || Double.IsNaN(maxElec) || more != 0)
            {
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MIN, null);
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MAX, null);
            }
            else
            {
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MIN, minElec);
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MAX, maxElec);
            }

            // Isolated single-ended probes require one of the listed isolation values. Sub-types
            // that set single range drop the requirement, and everything else, including PAS_SE,
            // explicitly requires no isolation setting.
            if (bProbeIso)
            {
                this.SetRequiredChannelCapabilitiesList((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_ISOLATION_VALUE, new List<double> { 2, 3 });
            }
            else if (bSingleRange)
            {
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_ISOLATION_VALUE, null);
            }
            else
            {
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_ISOLATION_VALUE, CtrlChannelIsolation.eCapabilityNotSet);
            }

            // Only the ISO_XT probe reaches this block. Because it does not set valueRange, the
            // range was cleared above and is replaced here with fixed bounds on the same farad
            // scale as the stored capacitances.
            if (bSingleRangeEx)
            {
                minElec = 54E-12;
                maxElec = 56E-12;

                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MIN, minElec);
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MAX, maxElec);
            }

            // The unit changes only when the sensor enters or leaves Probe_Current. DC to
            // Probe_Current sets A, Probe_Current to PAS_SE sets V, and PAS_SE to DC leaves the
            // unit alone.
            if (oldValue == VoltageSensorType.Probe_Current && this.m_VoltageSensorSubType != VoltageSensorType.Probe_Current || (oldValue != VoltageSensorType.Probe_Current && this.m_VoltageSensorSubType == VoltageSensorType.Probe_Current))
            {
                this.SetSetting(SensorSettingType.Unit, this.m_VoltageSensorSubType == VoltageSensorType.Probe_Current ? "A" : "V");
            }

            // The modes offered by InitSupportedSensorModes depend only on whether the sub-type is
            // AC/DC, so they are rebuilt only when that group membership changes, as from DC to a
            // probe.
            bool bTmpVal = oldValue == VoltageSensorType.AC || oldValue == VoltageSensorType.DC;
            bool bNewVal = this.m_VoltageSensorSubType == VoltageSensorType.AC || this.m_VoltageSensorSubType == VoltageSensorType.DC;

            if (bTmpVal != bNewVal)
            {
                this.SetSupportedSensorModes();
            }
            if (bUpdateName)
            {
                // The name is cleared when there is no database or when the database has no sensor
                // under this unique name, presumably so a default name can take over. A sensor
                // that is known to the database keeps its name.
                if (this.SensorDatabase == null || (this.SensorDatabase != null && this.SensorDatabase.GetSensorByUniqueName(this.UniqueName) == null))
                {
                    this.Name = string.Empty;
                }
            }
        }

        /// <summary>
        /// Runs the base load first, clears the probe keys left by a previous row, and sets the
        /// signal coupling from generic AC/DC rows. It then parses the probe settings and only
        /// after that sets the sub-type, because SetVoltageSensorSubType reads the freshly stored
        /// capacitances and unit data to build the range requirements.
        /// </summary>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            base.SetSensorSpecificSettings(dbRow);

            #region Clear any previous power settings - just the keys. If the values are invalid it will be initialized to 50 picofarads.

            this.SetSetting(SensorSettingType.ProbeInputCapacitanceToGround, null);
            this.SetSetting(SensorSettingType.ProbeInputCapacitanceAcrossDiff, null);
            this.SetSetting(SensorSettingType.ProbeUnitData, null);
            this.SetSetting(SensorSettingType.ProbeInputCapacitanceMoreSettings, null);

            #endregion Clear any previous power settings - just the keys. If the values are invalid it will be initialized to 50 picofarads.

            if (dbRow.SensorType == SELDAVIKSensorTypes.IDS_ACVo)
            {
                #region AC-Generic

                this.SetSetting(SensorSettingType.SignalCoupling, CtrlChannelSignalCoupling.AC);

                #endregion AC-Generic
            }
            else if (dbRow.SensorType == SELDAVIKSensorTypes.IDS_DCVo)
            {
                #region DC-Generic

                this.SetSetting(SensorSettingType.SignalCoupling, CtrlChannelSignalCoupling.DC);

                #endregion DC-Generic
            }
            else
            {
                #region Clear signal-coupling

                this.SetSetting(SensorSettingType.SignalCoupling, null);

                #endregion Clear signal-coupling

                if (dbRow.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE ||
                    dbRow.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE_ISO ||
                    dbRow.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_DIFF ||
                    dbRow.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_DIFF_SAFETY_EARTHED ||
                    dbRow.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_FLOATING_DIFF)
                {
                    if (!string.IsNullOrEmpty(dbRow.Probe_Setting))
                    {
                        // Probe_Setting is split on '~' into at most three parts: ground
                        // capacitance, across-pair capacitance and unit data, the first two in
                        // picofarads. For example, "12~40~3" stores 12e-12 F, 40e-12 F and 3. With
                        // "1~2~3~4" the third part is "3~4", which fails to parse and becomes 0.
                        string[] settings = dbRow.Probe_Setting.Split(new char[] { '~' }, 3);

                        #region Single-ended Capacitance

                        string strInGround = settings[0];
                        // An unparsable ground value falls back to 30 pF. TryParse overwrites the
                        // variable on failure, so the default is restored afterwards.
                        double inGround = 30.0;
                        if (!double.TryParse(strInGround, out inGround))
                        {
                            inGround = 30.0;
                        }

                        this.SetSetting(SensorSettingType.ProbeInputCapacitanceToGround, inGround / 1e12); //Values is in picofarads - but we need to store in Farad!

                        #endregion Single-ended Capacitance

                        #region Across-the-pair Capacitance (used with Diff-probes)

                        // The across-pair value defaults to 50 pF when it is missing or
                        // unparsable.
                        double acrossPair = 50.0;
                        if (settings.Length > 1)
                        {
                            string strAcrossPair = settings[1];

                            if (!double.TryParse(strAcrossPair, out acrossPair))
                            {
                                acrossPair = 50.0;
                            }
                        }
                        this.SetSetting(SensorSettingType.ProbeInputCapacitanceAcrossDiff, acrossPair / 1e12); //Values is in picofarads - but we need to store in Farad!

                        #endregion Across-the-pair Capacitance (used with Diff-probes)

                        #region Unit-data (if multiple variants of probe)

                        // The unit data defaults to 0, which lets the capacitances drive the range
                        // requirement in SetVoltageSensorSubType and
                        // CheckRequiredChannelCapabilities.
                        int unitData = 0;
                        if (settings.Length > 2)
                        {
                            string strUnitData = settings[2];

                            if (!int.TryParse(strUnitData, out unitData))
                            {
                                unitData = 0;
                            }
                        }
                        this.SetSetting(SensorSettingType.ProbeUnitData, unitData);

                        #endregion Unit-data (if multiple variants of probe)
                    }
                }

                // A current probe keeps its raw setting string unparsed under the extra-settings
                // key.
                if (dbRow.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_Current && !string.IsNullOrEmpty(dbRow.Probe_Setting))
                {
                    this.SetSetting(SensorSettingType.ProbeInputCapacitanceMoreSettings, dbRow.Probe_Setting);
                }
            }
            // Maps the database sensor type to a sub-type. Generic AC, any unlisted type and a
            // missing type all become AC.
            VoltageSensorType type;

            if (dbRow.SensorType != null)
            {
                switch (dbRow.SensorType.Value)
                {
                    case SELDAVIKSensorTypes.IDS_DCVo:
                        {
                            type = VoltageSensor.VoltageSensorType.DC;
                            break;
                        }
                    case SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE:
                        {
                            type = VoltageSensor.VoltageSensorType.Probe_PAS_SE;
                            break;
                        }
                    case SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE_ISO:
                        {
                            type = VoltageSensor.VoltageSensorType.Probe_PAS_SE_ISO;
                            break;
                        }
                    case SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE_ISO_XT:
                        {
                            type = VoltageSensor.VoltageSensorType.Probe_PAS_SE_ISO_XT;
                            break;
                        }
                    case SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_DIFF:
                        {
                            type = VoltageSensor.VoltageSensorType.Probe_PAS_DIFF;
                            break;
                        }
                    case SELDAVIKSensorTypes.IDS_VoltageProbe_ACT_DIFF:
                        {
                            type = VoltageSensor.VoltageSensorType.Probe_ACT_DIFF;
                            break;
                        }
                    case SELDAVIKSensorTypes.IDS_VoltageProbe_Current:
                        {
                            type = VoltageSensor.VoltageSensorType.Probe_Current;
                            break;
                        }
                    case SELDAVIKSensorTypes.IDS_Voltage_Transformer:
                        {
                            type = VoltageSensor.VoltageSensorType.Transformer;
                            break;
                        }
                    case SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_DIFF_SAFETY_EARTHED:
                        {
                            type = VoltageSensor.VoltageSensorType.Probe_PAS_DIFF_SAFETY_EARTHED;
                            break;
                        }
                    case SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_FLOATING_DIFF:
                        {
                            type = VoltageSensor.VoltageSensorType.Probe_PAS_FLOATING_DIFF;
                            break;
                        }
                    default:
                        {
                            type = VoltageSensor.VoltageSensorType.AC;
                            break;
                        }
                }
            }
            else
            {
                type = VoltageSensor.VoltageSensorType.AC;
            }

            this.SetVoltageSensorSubType(type, false);
        }

        /// <summary>
        /// Applies TEDS data after the base settings and does nothing further when no transducer
        /// template is found. An input-coupling value of 1 selects AC, and any other value selects
        /// DC. Assigning the sub-type goes through the public setter, so the name can be cleared as
        /// well. The unit is always read from the template's property at position 1.
        /// </summary>
        internal override void SetSensorSpecificSettings(Perception.ILO.Engine.ITedsSensor tedsSensor)
        {
            base.SetSensorSpecificSettings(tedsSensor);

            #region Tedsprotocol

            Perception.ILO.Engine.ITedsTemplate template = this.m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (template == null)
            {
                return;
            }

            Perception.ILO.Engine.ITedsProperty prop;
            Dictionary<Perception.ILO.Engine.Teds_PropertyType, Perception.ILO.Engine.ITedsProperty> dictProps = CTedsSupport.GetVTedsProperties(template.Properties);

            dictProps.TryGetValue(Perception.ILO.Engine.Teds_PropertyType.InputCoupling, out prop);
            if (!this.IsNull(prop))
            {
                switch (Convert.ToInt32(prop.Value))
                {
                    case 1: //AC
                        {
                            this.SetSetting(SensorSettingType.SignalCoupling, CtrlChannelSignalCoupling.AC);
                            this.VoltageSensorSubType = VoltageSensorType.AC;
                            break;
                        }
                    default:
                        {
                            this.SetSetting(SensorSettingType.SignalCoupling, CtrlChannelSignalCoupling.DC);
                            this.VoltageSensorSubType = VoltageSensorType.DC;
                            break;
                        }
                }
            }

            dictProps.TryGetValue(Perception.ILO.Engine.Teds_PropertyType.MinPhysicalValue, out prop);
            if (!this.IsNull(prop))
            {
                this.SetSetting(SensorSettingType.SensorMinValueElectrical, prop.Value);
            }

            this.SetSetting(SensorSettingType.Unit, this.GetPhysicalUnit((PhyscialUnits)Convert.ToInt32(((Perception.ILO.Engine.ITedsProperties)template.Properties)[1].Value)));

            #endregion Tedsprotocol
        }

        /// <summary>
        /// Builds a two-point factory linearization from the TEDS template. The electrical span
        /// follows from the template property at position 4: 0 gives 0 to 10 and 1 gives -10 to 10,
        /// while any other value leaves the linearization unchanged. The array is ordered as
        /// electrical minimum, physical value there, electrical maximum, physical value there. For
        /// example, single-ended with mapped values 0 and 500 gives {0, 0, 10, 500}. If either
        /// mapped value is absent, nothing is set.
        /// </summary>
        internal override void SetSensorSpecificLinearization(Perception.ILO.Engine.ITedsSensor tedsSensor)
        {
            base.SetSensorSpecificLinearization(tedsSensor);

            #region Tedsprotocol

            if (tedsSensor == null)
            {
                return;
            }

            Perception.ILO.Engine.ITedsTemplate template = this.m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (template == null)
            {
                return;
            }
            Perception.ILO.Engine.ITedsProperty prop;
            Dictionary<Perception.ILO.Engine.Teds_PropertyType, Perception.ILO.Engine.ITedsProperty> dictProps = CTedsSupport.GetVTedsProperties(template.Properties);

            bool bDontChange = false;
            double min = 0.0;
            double max = 0.0;

            double calMin = 0.0;
            double calMax = 0.0;

            if (Convert.ToInt32(((Perception.ILO.Engine.ITedsProperties)template.Properties)[4].Value).Equals(0)) //SE
            {
                min = 0;
                max = 10;
            }
            else if (Convert.ToInt32(((Perception.ILO.Engine.ITedsProperties)template.Properties)[4].Value).Equals(1)) //Differential
            {
                min = -10;
                max = 10;
            }
            else
            {
                return;
            }

            dictProps.TryGetValue(Perception.ILO.Engine.Teds_PropertyType.LinMapPhysicalAtElectricalMinimum, out prop);
            if (prop == null)
            {
                //Missing value
                bDontChange = true;
            }
            else
            {
                //Value received
                calMin = Convert.ToDouble(prop.Value);
            }

            dictProps.TryGetValue(Perception.ILO.Engine.Teds_PropertyType.LinMapPhysicalAtElectricalMaximum, out prop);
            if (prop == null)
            {
                //Missing value
                bDontChange = true;
            }
            else
            {
                //Value received
                calMax = Convert.ToDouble(prop.Value);
            }

            if (!bDontChange)
            {
                this.SetLinearizationSettings(SensorLinearizationType.FactoryCalibration, new double[] { min, calMin, max, calMax }.ToArray(), SensorLinConversionType.StandardTolerance);
            }

            #endregion Tedsprotocol
        }

        /// <summary>
        /// Uses the same position-4 rule as the linearization to report the electrical span. Both
        /// outputs stay 0 when there is no sensor or template, and unrecognised values defer to the
        /// base class.
        /// </summary>
        internal override void GetSpecificTEDSTemplateValues(Perception.ILO.Engine.ITedsSensor tedsSensor, out double dMinElectrical, out double dMaxElectrical)
        {
            dMinElectrical = 0.0;
            dMaxElectrical = 0.0;

            #region Tedsprotocol

            if (tedsSensor == null)
            {
                return;
            }

            Perception.ILO.Engine.ITedsTemplate template = this.m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (template == null)
            {
                return;
            }
            Dictionary<Perception.ILO.Engine.Teds_PropertyType, Perception.ILO.Engine.ITedsProperty> dictProps = CTedsSupport.GetVTedsProperties(template.Properties);

            if (Convert.ToInt32(((Perception.ILO.Engine.ITedsProperties)template.Properties)[4].Value).Equals(0))//SE
            {
                dMinElectrical = 0;
                dMaxElectrical = 10;
            }
            else if (Convert.ToInt32(((Perception.ILO.Engine.ITedsProperties)template.Properties)[4].Value).Equals(1))//Differential
            {
                dMinElectrical = -10;
                dMaxElectrical = 10;
            }
            else
            {
                base.GetSpecificTEDSTemplateValues(tedsSensor, out dMinElectrical, out dMaxElectrical);
            }

            #endregion Tedsprotocol
        }

        /// <summary>
        /// Passes false so that copying the sub-type onto the clone does not clear the clone's
        /// name.
        /// </summary>
        internal override void CloneSpecial(Sensor sNew)
        {
            base.CloneSpecial(sNew);

            if (sNew is VoltageSensor)
            {
                ((VoltageSensor)sNew).SetVoltageSensorSubType(this.VoltageSensorSubType, false);
            }
        }

        /// <summary>
        /// Re-applies the current sub-type so that couplings, isolation and range requirements are
        /// derived again from the settings now present.
        /// </summary>
        internal override void PostClone()
        {
            base.PostClone();

            this.SetVoltageSensorSubType(this.VoltageSensorSubType, false);
        }

        /// <summary>
        /// Returns the identifier constant for the sub-type, or an empty string for values 11 to
        /// 15.
        /// </summary>
        public override string ToString()
        {
            switch (this.VoltageSensorSubType)
            {
                case VoltageSensorType.AC:
                    {
                        return SensorID.VOLTAGE_AC;
                    }
                case VoltageSensorType.DC:
                    {
                        return SensorID.VOLTAGE_DC;
                    }
                case VoltageSensorType.Probe_PAS_SE:
                    {
                        return SensorID.VOLTAGE_PROBE_PAS_SE;
                    }
                case VoltageSensorType.Probe_PAS_SE_ISO:
                    {
                        return SensorID.VOLTAGE_PROBE_PAS_SE_ISO;
                    }
                case VoltageSensorType.Probe_PAS_SE_ISO_XT:
                    {
                        return SensorID.VOLTAGE_PROBE_PAS_SE_ISO_XT;
                    }
                case VoltageSensorType.Probe_PAS_DIFF:
                    {
                        return SensorID.VOLTAGE_PROBE_PAS_DIFF;
                    }
                case VoltageSensorType.Probe_ACT_DIFF:
                    {
                        return SensorID.VOLTAGE_PROBE_ACT_DIFF;
                    }
                case VoltageSensorType.Probe_Current:
                    {
                        return SensorID.VOLTAGE_PROBE_CURRENT;
                    }
                case VoltageSensorType.Transformer:
                    {
                        return SensorID.VOLTAGE_TRANSFORMER;
                    }
                case VoltageSensorType.Probe_PAS_DIFF_SAFETY_EARTHED:
                    {
                        return SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED;
                    }
                case VoltageSensorType.Probe_PAS_FLOATING_DIFF:
                    {
                        return SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF;
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }

        /// <summary>
        /// Generic and unlisted sub-types use the voltage prefix, passive and active probes use the
        /// probe prefix, and the current probe has its own prefix.
        /// </summary>
        protected override string DefaultNamePrefix
        {
            get
            {
                switch (this.VoltageSensorSubType)
                {
                    case VoltageSensorType.AC:
                    case VoltageSensorType.DC:
                    default:
                        {
                            return Resources.IDS_NAME_PREFIX_VOLTAGE;
                        }
                    case VoltageSensorType.Probe_PAS_SE:
                    case VoltageSensorType.Probe_PAS_SE_ISO:
                    case VoltageSensorType.Probe_PAS_SE_ISO_XT:
                    case VoltageSensorType.Probe_PAS_DIFF:
                    case VoltageSensorType.Probe_ACT_DIFF:
                    case VoltageSensorType.Probe_PAS_DIFF_SAFETY_EARTHED:
                    case VoltageSensorType.Probe_PAS_FLOATING_DIFF:
                        {
                            return Resources.IDS_NAME_PREFIX_VOLTAGE_PROBE;
                        }
                    case VoltageSensorType.Probe_Current:
                        {
                            return Resources.IDS_NAME_PREFIX_CURRENT_PROBE_VOUT;
                        }
                    case VoltageSensorType.Transformer:
                        {
                            return Resources.IDS_NAME_PREFIX_VOLTAGE_PROBE; //We can't get anything better from the TEDS-data
                        }
                }
            }
        }

        /// <summary>
        /// After a coupling mode is applied, a non-null signal coupling marks a generic AC/DC
        /// sensor, so the probe capacitance and unit-data keys are removed.
        /// </summary>
        public override void SetSupportedSensorMode(SensorMode sensormode)
        {
            base.SetSupportedSensorMode(sensormode);

            object signalCoupling = null;
            this.GetSetting(SensorSettingType.SignalCoupling, out signalCoupling);

            if (signalCoupling != null)
            {
                this.SetSetting(SensorSettingType.ProbeInputCapacitanceToGround, null);
                this.SetSetting(SensorSettingType.ProbeInputCapacitanceAcrossDiff, null);
                this.SetSetting(SensorSettingType.ProbeUnitData, null);
            }
        }

        /// <summary>
        /// While there is no signal coupling, which is the probe case, a new ground capacitance
        /// updates the MIN requirement and a new across-diff capacitance updates MAX, but only
        /// while the unit data is 0. A non-zero unit data clears both. When a coupling is set and
        /// the coupling itself changes, both are cleared.
        /// </summary>
        internal override void CheckRequiredChannelCapabilities(SensorSettingType SensorSettingType, object newVal)
        {
            #region Check parent first

            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);

            #endregion Check parent first

            #region Check specialties real quick

            object val = null;

            this.GetSetting(SensorSettingType.SignalCoupling, out val);
            if (val == null)
            {
                if (SensorSettingType == SensorSettingType.ProbeInputCapacitanceToGround || SensorSettingType == SensorSettingType.ProbeInputCapacitanceAcrossDiff)
                {
                    object unitData = null;
                    this.GetSetting(SensorSettingType.ProbeUnitData, out unitData);

                    int unit = unitData is int ? (int)unitData : 0;

                    if (unit == 0)
                    {
                        Perception.ILO.Engine.CtrlChannelCapabilities cap = Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MIN;

                        if (SensorSettingType == SensorSettingType.ProbeInputCapacitanceAcrossDiff)
                        {
                            cap = Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MAX;
                        }
                        this.SetRequiredChannelCapabilities((int)cap, newVal);
                    }
                }

                if (SensorSettingType == SensorSettingType.ProbeUnitData)
                {
                    int unit = newVal is int ? (int)newVal : 0;
                    if (unit != 0)
                    {
                        this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MIN, null);
                        this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MAX, null);
                    }
                }
            }
            else if (SensorSettingType == SensorSettingType.SignalCoupling)
            {
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MIN, null);
                this.SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CC_INPUT_RANGE_MAX, null);
            }

            // The conditioner mode is chosen from the electrical limits, taking the incoming value
            // for the setting that is changing and the stored value for the other one. If either
            // limit is above 0 the mode becomes Probe_DC; otherwise it stays AC. For example, -5
            // to 5 gives Probe_DC, while -10 to 0 gives AC.
            if (SensorSettingType == SensorSettingType.SensorMinValueElectrical || SensorSettingType == SensorSettingType.SensorMaxValueElectrical)
            {
                object low_val = newVal;
                bool bProbeDCconditioner = false;

                if (SensorSettingType != SensorSettingType.SensorMinValueElectrical)
                {
                    this.GetSetting(SensorSettingType.SensorMinValueElectrical, out low_val);
                }

                if (low_val is double)
                {
                    double lowElec = (double)low_val;

                    bProbeDCconditioner = bProbeDCconditioner || lowElec > 0;
                }

                object high_val = newVal;
                if (SensorSettingType != SensorSettingType.SensorMaxValueElectrical)
                {
                    this.GetSetting(SensorSettingType.SensorMaxValueElectrical, out high_val);
                }

                if (high_val is double)
                {
                    double highElec = (double)high_val;

                    bProbeDCconditioner = bProbeDCconditioner || highElec > 0;
                }

                if (bProbeDCconditioner)
                {
                    this.SetSetting(SensorSettingType.InputMode, CtrlChannelSignalConditionerMode.Probe_DC);
                }
                else
                {
                    this.SetSetting(SensorSettingType.InputMode, CtrlChannelSignalConditionerMode.AC);
                }
            }

            #endregion Check specialties real quick
        }

        /// <summary>
        /// The later names are aliases with the same numeric values as the primary members, so a
        /// value given under an alias, such as Typ_Current, is equal to Probe_Current and takes the
        /// same branch in every switch here.
        /// </summary>
        public enum VoltageSensorType
        {
            AC = 0,
            DC = 1,
            Probe_PAS_SE = 2,
            Probe_PAS_SE_ISO = 3,
            Probe_PAS_SE_ISO_XT = 4,
            Probe_PAS_DIFF = 5,
            Probe_ACT_DIFF = 6,
            Probe_Current = 7,
            Transformer = 8,
            Probe_PAS_DIFF_SAFETY_EARTHED = 9,
            Probe_PAS_FLOATING_DIFF = 10,
            VoltageGenerator = 11,
            Resistor = 12,
            Potentiometer = 13,
            Thermocouple = 14,
            ThermocoupleSimulator = 15,
            // The names the sensor sheet uses for the same kinds.
            PAS_SE = Probe_PAS_SE,
            PAS_SE_ISO = Probe_PAS_SE_ISO,
            PAS_SE_ISO_XT = Probe_PAS_SE_ISO_XT,
            PAS_DIFF = Probe_PAS_DIFF,
            PAS_DIFF_SAFETY_EARTHED = Probe_PAS_DIFF_SAFETY_EARTHED,
            PAS_FLOATING_DIFF = Probe_PAS_FLOATING_DIFF,
            ACT_DIFF = Probe_ACT_DIFF,
            VOLTAGE_DIVIDER = Transformer,
            Typ_Pas_SE = Probe_PAS_SE,
            Typ_Pas_SE_Iso = Probe_PAS_SE_ISO,
            Typ_Pas_Diff = Probe_PAS_DIFF,
            Typ_Pas_Diff_SAFETY_EARTHED = Probe_PAS_DIFF_SAFETY_EARTHED,
            Typ_Pas_Floating_Diff = Probe_PAS_FLOATING_DIFF,
            Typ_Act_Diff = Probe_ACT_DIFF,
            Typ_Current = Probe_Current,
            Typ_Passiv = Probe_PAS_SE,
            Probe10X = Probe_PAS_SE,
            Probe100MVA = Probe_Current,
            /// <summary>An active differential probe on a bridge input (strain gage ratio output).</summary>
            Typ_Act_Diff_Bridge = 11,
        }
    }
}
