/*
 * Resolves the destination side of a sensor-type conversion pair. FillDestinationSensorTypes puts
 * a localized caption and a fixed string key into the dialog's combo box, and that key is what a
 * pair stores as its destination. GetSensorTypeSubTypeNameFromName turns such a key back into a
 * SensorTypeImporter value, an optional subtype boxed as object, and the caption.
 * GetSensorTypeAndSubType starts from an imported source name, finds its pair through the
 * inherited GetConversionPairFromSource, and then runs the same key lookup. Every lookup presets
 * Voltage with a null subtype, so a false result still leaves defined out values for the caller.
 */
using System;

namespace Perception.SensorImporter
{
    /// <summary>
    /// Maps a conversion pair's stored destination key onto a sensor type and an optional subtype.
    /// The keys written into the combo box must stay matchable by GetSensorTypeSubTypeNameFromName,
    /// or a saved pair can no longer be resolved.
    /// </summary>
    public class SensorTypeValueConvertor : ValueConvertor, ISensorTypeConvertor
    {
        /// <summary>
        /// Runs the base setup first and then writes Text and InfoLabel.Text, so these two values
        /// are the ones left on the dialog after this call.
        /// </summary>
        public override void SetTitleAndInfoText(AddSensorTypeConvertor Dialog, bool bAdding)
        {
            base.SetTitleAndInfoText(Dialog, bAdding);
            // bAdding true picks the add title and false the modify title; the info label text
            // below is the same in both cases.
            if (bAdding)
            {
                Dialog.Text = Properties.Resources.TITLE_AddNewSensorTypeConverionPair;
            }
            else
            {
                Dialog.Text = Properties.Resources.TITLE_ModifyConversionpair;
            }

            Dialog.InfoLabel.Text = Properties.Resources.TXT_MapSourceType_to_SensorType;
        }

        /// <summary>
        /// Fills the dialog's destination list from the shared static list, so the dialog and other
        /// callers offer the same sensor kinds.
        /// </summary>
        public override void FillDestinationComboBox(ExComboBox cmbDestinationComboBox)
        {
            // Forwards to the static method, so callers that have no convertor instance can fill a
            // box with exactly the same entries and keys.
            FillDestinationSensorTypes(cmbDestinationComboBox);
        }

        /// <summary>
        /// The second argument of each AddItem is the key stored as the pair's destination. It is
        /// matched case-insensitively in GetSensorTypeSubTypeNameFromName, so renaming a key here
        /// breaks every stored mapping that uses the old one.
        /// </summary>
        public static void FillDestinationSensorTypes(ExComboBox cbxSensorType)
        {
            // Clearing first lets the same box be filled again without keeping entries from an
            // earlier fill.
            cbxSensorType.ClearItems();
            
            // The order of these calls sets the item indexes; Voltage must stay first because the
            // SelectedIndex of 0 at the end relies on it.
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_Voltage, "SENTYPE_Voltage");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_Current, "SENTYPE_Current");
            // From here to the Voltage_Transformer entry, every key resolves to STI_Voltage and
            // differs only in the VoltageSensorType subtype.
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_VoltageProbe_SingleEnded, "SENTYPE_VoltageProbe_SingleEnded");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_VoltageProbe_SingleEnded_Isolated, "SENTYPE_VoltageProbe_SingleEnded_Isolated");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_VoltageProbe_SingleEnded_IsolatedGHS_XT, "SENTYPE_VoltageProbe_SingleEnded_IsolatedGHS_XT");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_VoltageProbe_Passive_Differential, "SENTYPE_VoltageProbe_Passive_Differential");
            // This entry shows the SafetyEarthed caption but stores the NoSignalGND key. The name
            // lookup accepts both keys and maps both to the same subtype.
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_VoltageProbe_Passive_Differential_SafetyEarthed, "SENTYPE_VoltageProbe_Passive_Differential_NoSignalGND");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_VoltageProbe_Passive_Floating_Differential, "SENTYPE_VoltageProbe_Passive_Floating_Differential");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_VoltageProbe_Active_Differential, "SENTYPE_VoltageProbe_Active_Differential");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_Voltage_Transformer, "SENTYPE_Voltage_Transformer");
            // CurrentProbe and CurrentProbeA resolve to different sensor types (Voltage with
            // Probe_Current versus Current with Probe), even though they sit next to each other
            // here.
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_CurrentProbe, "SENTYPE_CurrentProbe");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_CurrentProbeA, "SENTYPE_CurrentProbeA");
            // Bridge and strain gage keys resolve to their own sensor types with a null subtype.
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_FullBridge, "SENTYPE_FullBridge");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_HalfBridge, "SENTYPE_HalfBridge");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_QuarterBridge, "SENTYPE_QuarterBridge");

            cbxSensorType.AddItem(Properties.Resources.SENTYPE_StrainGageFullBridge, "SENTYPE_StrainGageFullBridge");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_StrainGageHalfBridge, "SENTYPE_StrainGageHalfBridge");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_StrainGageQuarterBridge, "SENTYPE_StrainGageQuarterBridge");

            // Temperature has a single entry here; its key resolves to STI_Temp_TC.
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_Temperature, "SENTYPE_Temperature");

            // Frequency, counter, piezo and RPM keys each resolve to a distinct sensor type with a
            // null subtype.
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_FrequencyUniDirectional, "SENTYPE_FrequencyUniDirectional");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_FrequencyBiDirectional, "SENTYPE_FrequencyBiDirectional");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_FrequencyQuadrature, "SENTYPE_FrequencyQuadrature");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_InductiveFrequency, "SENTYPE_InductiveFrequency");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_CounterUniDirectional, "SENTYPE_CounterUniDirectional");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_CounterBiDirectional, "SENTYPE_CounterBiDirectional");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_CounterQuadrature, "SENTYPE_CounterQuadrature");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_InductiveCounter, "SENTYPE_InductiveCounter");

            cbxSensorType.AddItem(Properties.Resources.SENTYPE_PiezoCharge, "SENTYPE_PiezoCharge");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_PiezoIEPE, "SENTYPE_PiezoIEPE");

            cbxSensorType.AddItem(Properties.Resources.SENTYPE_RPMUniDirectional, "SENTYPE_RPMUniDirectional");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_RPMBiDirectional, "SENTYPE_RPMBiDirectional");
            cbxSensorType.AddItem(Properties.Resources.SENTYPE_RPMQuadrature, "SENTYPE_RPMQuadrature");

            // Preselects the first entry, Voltage, so the dialog never starts with no destination
            // chosen.
            cbxSensorType.SelectedIndex = 0;
        }

        /// <summary>
        /// Looks up the pair whose source matches the imported name, then resolves its destination
        /// key. Returns false when no pair exists, leaving Voltage with a null subtype in the out
        /// values.
        /// </summary>
        public bool GetSensorTypeAndSubType(string cOrgSensorTypeName, out SensorTypeImporter sensorType, out object objSubType)
        {
            // Default value
            // -------------
            sensorType = SensorTypeImporter.STI_Voltage;
            // A null subtype means the sensor type has no variant; callers must expect null on
            // success as well as on failure.
            objSubType = null;

            // Get the conversion pair
            // -----------------------
            ConversionPair pair = GetConversionPairFromSource(cOrgSensorTypeName);
            // A null pair means no stored source matched the imported name, so the defaults set
            // above are what the caller receives.
            if (pair == null)
            {
                // No we had no success!
                // ---------------------
                return false;
            }
            
            // The result can still be false if the stored destination key is not one the name
            // lookup knows.
            return GetSensorTypeAndSubTypeFromName(pair.Destination, out sensorType, out objSubType);
        }


        /// <summary>
        /// Same lookup as GetSensorTypeSubTypeNameFromName, for callers that do not need the
        /// display name.
        /// </summary>
        public static bool GetSensorTypeAndSubTypeFromName(string cSensorTypeName, out SensorTypeImporter sensorType, out object objSubType)
        {
            // The display name is received into this local and then dropped, since this overload
            // only exposes the type and subtype.
            string cName = "";
            return GetSensorTypeSubTypeNameFromName(cSensorTypeName, out sensorType, out objSubType, out cName);
        }


        /// <summary>
        /// Turns a stored key into a sensor type, an optional subtype and the localized display
        /// name. Matching ignores case and culture. An unknown key returns false with Voltage, a
        /// null subtype and an empty name. A null key throws, because Equals is called on it.
        /// </summary>
        public static bool GetSensorTypeSubTypeNameFromName(string cSensorTypeName, out SensorTypeImporter sensorType, out object objSubType, out string cName)
        {
            // All three out values are set before any comparison, so the false return at the end
            // reports Voltage, a null subtype and an empty name.
            cName = "";
            // Default value
            // -------------
            sensorType = SensorTypeImporter.STI_Voltage;
            objSubType = null;

            // And go creating our basic sensor type
            // -------------------------------------
            if (cSensorTypeName.Equals("SENTYPE_Voltage", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_Voltage;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_Voltage;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_Current", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_Current;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_Current;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_VoltageProbe_SingleEnded", StringComparison.InvariantCultureIgnoreCase))
            {
                // Voltage probe variants all share the Voltage sensor type and differ only in the
                // VoltageSensorType subtype.
                sensorType = SensorTypeImporter.STI_Voltage;
                // The subtype is boxed into objSubType, so a caller has to unbox it as
                // VoltageSensorType here, and as CurrentSensorType in the CurrentProbeA branch.
                objSubType = SensorManagement.VoltageSensor.VoltageSensorType.Probe_PAS_SE;
                cName = Properties.Resources.SENTYPE_VoltageProbe_SingleEnded;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_VoltageProbe_SingleEnded_Isolated", StringComparison.InvariantCultureIgnoreCase))
            {

                sensorType = SensorTypeImporter.STI_Voltage;
                objSubType = SensorManagement.VoltageSensor.VoltageSensorType.Probe_PAS_SE_ISO;
                cName = Properties.Resources.SENTYPE_VoltageProbe_SingleEnded_Isolated;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_VoltageProbe_SingleEnded_IsolatedGHS_XT", StringComparison.InvariantCultureIgnoreCase))
            {

                sensorType = SensorTypeImporter.STI_Voltage;
                objSubType = SensorManagement.VoltageSensor.VoltageSensorType.Probe_PAS_SE_ISO_XT;
                cName = Properties.Resources.SENTYPE_VoltageProbe_SingleEnded_IsolatedGHS_XT;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_VoltageProbe_Passive_Differential", StringComparison.InvariantCultureIgnoreCase))
            {

                sensorType = SensorTypeImporter.STI_Voltage;
                objSubType = SensorManagement.VoltageSensor.VoltageSensorType.Probe_PAS_DIFF;
                cName = Properties.Resources.SENTYPE_VoltageProbe_Passive_Differential;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_VoltageProbe_Passive_Differential_SafetyEarthed", StringComparison.InvariantCultureIgnoreCase)
                || cSensorTypeName.Equals("SENTYPE_VoltageProbe_Passive_Differential_NoSignalGND", StringComparison.InvariantCultureIgnoreCase))
            {

                sensorType = SensorTypeImporter.STI_Voltage;
                objSubType = SensorManagement.VoltageSensor.VoltageSensorType.Probe_PAS_DIFF_SAFETY_EARTHED;
                cName = Properties.Resources.SENTYPE_VoltageProbe_Passive_Differential_SafetyEarthed;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_VoltageProbe_Passive_Floating_Differential", StringComparison.InvariantCultureIgnoreCase))
            {

                sensorType = SensorTypeImporter.STI_Voltage;
                objSubType = SensorManagement.VoltageSensor.VoltageSensorType.Probe_PAS_FLOATING_DIFF;
                cName = Properties.Resources.SENTYPE_VoltageProbe_Passive_Floating_Differential;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_VoltageProbe_Active_Differential", StringComparison.InvariantCultureIgnoreCase))
            {

                sensorType = SensorTypeImporter.STI_Voltage;
                objSubType = SensorManagement.VoltageSensor.VoltageSensorType.Probe_ACT_DIFF;
                cName = Properties.Resources.SENTYPE_VoltageProbe_Active_Differential;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_Voltage_Transformer", StringComparison.InvariantCultureIgnoreCase))
            {

                sensorType = SensorTypeImporter.STI_Voltage;
                objSubType = SensorManagement.VoltageSensor.VoltageSensorType.Transformer;
                cName = Properties.Resources.SENTYPE_Voltage_Transformer;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_CurrentProbe", StringComparison.InvariantCultureIgnoreCase))
            {

                // This key keeps the Voltage sensor type with a voltage subtype. It differs from
                // CurrentProbeA, which resolves to the Current type.
                sensorType = SensorTypeImporter.STI_Voltage;
                // Probe_Current is a VoltageSensorType value, so this key keeps the voltage path
                // and does not reach CurrentSensorType.
                objSubType = SensorManagement.VoltageSensor.VoltageSensorType.Probe_Current;
                cName = Properties.Resources.SENTYPE_CurrentProbe;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_CurrentProbeA", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_Current;
                // Here objSubType holds a CurrentSensorType, so the type of the subtype depends on
                // sensorType; callers should check sensorType before casting.
                objSubType = SensorManagement.CurrentSensor.CurrentSensorType.Probe;
                cName = Properties.Resources.SENTYPE_CurrentProbeA;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_FullBridge", StringComparison.InvariantCultureIgnoreCase))
            {
                // Full, half and quarter bridge keys carry no subtype; the bridge kind is fully
                // given by the sensor type.
                sensorType = SensorTypeImporter.STI_FullBridge;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_FullBridge;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_HalfBridge", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_HalfBridge;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_HalfBridge;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_QuarterBridge", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_QuarterBridge;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_QuarterBridge;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_StrainGageFullBridge", StringComparison.InvariantCultureIgnoreCase))
            {
                // Strain gage bridges map to sensor types separate from the plain bridge types
                // above, each with a null subtype.
                sensorType = SensorTypeImporter.STI_StrainGageFullBridge;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_StrainGageFullBridge;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_StrainGageHalfBridge", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_StrainGageHalfBridge;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_StrainGageHalfBridge;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_StrainGageQuarterBridge", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_StrainGageQuarterBridge;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_StrainGageQuarterBridge;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_Temperature", StringComparison.InvariantCultureIgnoreCase))
            {
                // The generic temperature entry always resolves to the thermocouple type. The
                // thermocouple kind itself is mapped separately by ThermoCoupleConvertor.
                sensorType = SensorTypeImporter.STI_Temp_TC;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_Temperature;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_FrequencyUniDirectional", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_FrequencyUniDirectional;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_FrequencyUniDirectional;
                return true;
            }
            // These are plain ifs rather than else-ifs. Behaviour is the same, because every
            // matching branch returns.
            if (cSensorTypeName.Equals("SENTYPE_FrequencyBiDirectional", StringComparison.InvariantCultureIgnoreCase))
            {
                // Bidirectional frequency has its own sensor type, like the uni-directional and
                // quadrature variants around it.
                sensorType = SensorTypeImporter.STI_FrequencyBiDirectional;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_FrequencyBiDirectional;
                return true;
            }
            if (cSensorTypeName.Equals("SENTYPE_FrequencyQuadrature", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_FrequencyQuadrature;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_FrequencyQuadrature;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_InductiveFrequency", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_InductiveFrequency;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_InductiveFrequency;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_CounterUniDirectional", StringComparison.InvariantCultureIgnoreCase))
            {
                // Counter keys mirror the frequency keys: uni-directional, bidirectional,
                // quadrature and inductive each map to their own sensor type.
                sensorType = SensorTypeImporter.STI_CounterUniDirectional;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_CounterUniDirectional;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_CounterBiDirectional", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_CounterBiDirectional;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_CounterBiDirectional;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_CounterQuadrature", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_CounterQuadrature;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_CounterQuadrature;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_InductiveCounter", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_InductiveCounter;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_InductiveCounter;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_PiezoCharge", StringComparison.InvariantCultureIgnoreCase))
            {
                // The two piezo keys, charge and IEPE, map to separate sensor types with no
                // subtype.
                sensorType = SensorTypeImporter.STI_Piezo_Charge;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_PiezoCharge;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_PiezoIEPE", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_Piezo_IEPE;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_PiezoIEPE;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_RPMUniDirectional", StringComparison.InvariantCultureIgnoreCase))
            {
                // RPM keys follow the same three-way split as frequency and counter.
                sensorType = SensorTypeImporter.STI_RPMUniDirectional;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_RPMUniDirectional;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_RPMBiDirectional", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_RPMBiDirectional;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_RPMBiDirectional;
                return true;
            }
            else if (cSensorTypeName.Equals("SENTYPE_RPMQuadrature", StringComparison.InvariantCultureIgnoreCase))
            {
                sensorType = SensorTypeImporter.STI_RPMQuadrature;
                objSubType = null;
                cName = Properties.Resources.SENTYPE_RPMQuadrature;
                return true;
            }
            // Reached by any key that matches no branch, including an empty string; the out values
            // keep the defaults set at the top.
            return false;
        }
    }
}
