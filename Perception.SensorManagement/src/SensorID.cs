/*
 * Defines the string identifiers for sensor kinds as public static fields, each built from a
 * SensorType name joined by a dot to a mode name. Most mode names come from Enum.ToString() on
 * bridge completion, thermocouple, timer-counter or signal-coupling enum values. Voltage probe
 * variants and the current probe use literal suffixes, and a few kinds use the SensorType name
 * alone. The class has no instance members, so it only holds these values.
 */
using Perception.ILO.Engine;
using PerceptionCommon;
using System.Xml.Serialization;

namespace Perception.SensorManagement
{
    /// <summary>
    /// XmlSerializer writes only public instance members, so a serialized SensorID is an empty
    /// SensorID element; the static identifiers never appear in the XML.
    /// </summary>
    [XmlRoot(ElementName = "SensorID")]

    public sealed class SensorID
    {
        /// <summary>
        /// Public parameterless constructor, which XmlSerializer needs to create instances.
        /// </summary>
        public SensorID()
        {

        }

        /// <summary>
        /// Enum.ToString() on a named member yields the member name, so BRIDGE_FULL becomes
        /// "Bridge.CtrlChannelFullBridge", and renaming an enum member changes the identifier text.
        /// The fields are not readonly, so an assignment anywhere changes the value for every user.
        /// </summary>
        public static string BRIDGE_FULL = SensorType.Bridge.ToString() + "." + CtrlChannelBridgeCompletionType.CtrlChannelFullBridge.ToString();
        public static string BRIDGE_HALF = SensorType.Bridge.ToString() + "." + CtrlChannelBridgeCompletionType.CtrlChannelHalfBridge.ToString();
        public static string BRIDGE_QUARTER = SensorType.Bridge.ToString() + "." + CtrlChannelBridgeCompletionType.CtrlChannelQuarterBridge.ToString();

        /// <summary>
        /// Same completion suffixes as the bridge group, under the InductiveBridge type name.
        /// </summary>
        public static string INDUCTIVE_BRIDGE_FULL = SensorType.InductiveBridge.ToString() + "." + CtrlChannelBridgeCompletionType.CtrlChannelFullBridge.ToString();
        public static string INDUCTIVE_BRIDGE_HALF = SensorType.InductiveBridge.ToString() + "." + CtrlChannelBridgeCompletionType.CtrlChannelHalfBridge.ToString();
        public static string INDUCTIVE_BRIDGE_QUARTER = SensorType.InductiveBridge.ToString() + "." + CtrlChannelBridgeCompletionType.CtrlChannelQuarterBridge.ToString();

        /// <summary>
        /// Each letter type pairs ThermoCouple with its CtrlThermoCoupleType member, e.g.
        /// "ThermoCouple.CtrlChannelThermoCoupleTypeK" for THERMOCOUPLE_K.
        /// </summary>
        public static string THERMOCOUPLE_B = SensorType.ThermoCouple.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypeB.ToString();
        public static string THERMOCOUPLE_C = SensorType.ThermoCouple.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypeC.ToString();
        public static string THERMOCOUPLE_E = SensorType.ThermoCouple.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypeE.ToString();
        public static string THERMOCOUPLE_J = SensorType.ThermoCouple.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypeJ.ToString();
        public static string THERMOCOUPLE_K = SensorType.ThermoCouple.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypeK.ToString();
        public static string THERMOCOUPLE_N = SensorType.ThermoCouple.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypeN.ToString();
        public static string THERMOCOUPLE_R = SensorType.ThermoCouple.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypeR.ToString();
        public static string THERMOCOUPLE_S = SensorType.ThermoCouple.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypeS.ToString();
        public static string THERMOCOUPLE_T = SensorType.ThermoCouple.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypeT.ToString();

        /// <summary>
        /// RTD identifiers also take their suffix from CtrlThermoCoupleType (the PT members), but
        /// under the RTD type name, so they never equal a ThermoCouple identifier.
        /// </summary>
        public static string RTD_PT10 = SensorType.RTD.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypePT10.ToString();
        public static string RTD_PT100 = SensorType.RTD.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypePT100.ToString();
        public static string RTD_PT500 = SensorType.RTD.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypePT500.ToString();
        public static string RTD_PT1000 = SensorType.RTD.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypePT1000.ToString();
        public static string RTD_PT2000 = SensorType.RTD.ToString() + "." + CtrlThermoCoupleType.CtrlChannelThermoCoupleTypePT2000.ToString();

        /// <summary>
        /// Counter modes use the CtrlTimerCounterMode counter members; COUNTER_BI maps to the
        /// directed counter mode.
        /// </summary>
        public static string COUNTER_UNI = SensorType.Counter.ToString() + "." + CtrlTimerCounterMode.CtrlChannelUniCounter.ToString();
        public static string COUNTER_BI = SensorType.Counter.ToString() + "." + CtrlTimerCounterMode.CtrlChannelDirectedCounter.ToString();
        public static string COUNTER_QUAD = SensorType.Counter.ToString() + "." + CtrlTimerCounterMode.CtrlChannelQuadCounter.ToString();
        /// <summary>
        /// No dot or suffix: the identifier is the InductiveCounter type name alone.
        /// </summary>
        public static string INDUCTIVE_COUNTER = SensorType.InductiveCounter.ToString();

        /// <summary>
        /// Frequency modes use the frequency members of the same timer-counter enum, in the same
        /// uni, directed and quad pattern as the counter group.
        /// </summary>
        public static string FREQUENCY_UNI = SensorType.Frequency.ToString() + "." + CtrlTimerCounterMode.CtrlChannelUniFrequency.ToString();
        public static string FREQUENCY_BI = SensorType.Frequency.ToString() + "." + CtrlTimerCounterMode.CtrlChannelDirectedFrequency.ToString();
        public static string FREQUENCY_QUAD = SensorType.Frequency.ToString() + "." + CtrlTimerCounterMode.CtrlChannelQuadFrequency.ToString();
        /// <summary>
        /// Like INDUCTIVE_COUNTER, only the type name.
        /// </summary>
        public static string INDUCTIVE_FREQUENCY = SensorType.InductiveFrequency.ToString();

        /// <summary>
        /// RPM modes repeat the uni, directed and quad pattern with the RPM members.
        /// </summary>
        public static string RPM_UNI = SensorType.RPM.ToString() + "." + CtrlTimerCounterMode.CtrlChannelUniRPM.ToString();
        public static string RPM_BI = SensorType.RPM.ToString() + "." + CtrlTimerCounterMode.CtrlChannelDirectedRPM.ToString();
        public static string RPM_QUAD = SensorType.RPM.ToString() + "." + CtrlTimerCounterMode.CtrlChannelQuadRPM.ToString();

        /// <summary>
        /// Voltage and current DC/AC identifiers share the CtrlChannelSignalCoupling suffixes, so
        /// they differ only in the type name part.
        /// </summary>
        public static string VOLTAGE_DC = SensorType.Voltage.ToString() + "." + CtrlChannelSignalCoupling.CtrlChannelSignalDC.ToString();
        public static string VOLTAGE_AC = SensorType.Voltage.ToString() + "." + CtrlChannelSignalCoupling.CtrlChannelSignalAC.ToString();
        /// <summary>
        /// Probe and transformer variants use fixed literal suffixes instead of enum names; any
        /// comparison sees these string values, not the field names.
        /// </summary>
        public static string VOLTAGE_PROBE_PAS_SE = SensorType.Voltage.ToString() + ".Probe_PASS_SE";
        public static string VOLTAGE_PROBE_PAS_SE_ISO = SensorType.Voltage.ToString() + ".Probe_PASS_SE_ISO";
        public static string VOLTAGE_PROBE_PAS_SE_ISO_XT = SensorType.Voltage.ToString() + ".Probe_PASS_SE_XT";
        public static string VOLTAGE_PROBE_PAS_DIFF = SensorType.Voltage.ToString() + ".Probe_PASS_DIFF";
        public static string VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED = SensorType.Voltage.ToString() + ".Probe_PASS_DIFF_SAFETY_EARTHED";
        public static string VOLTAGE_PROBE_PAS_FLOATING_DIFF = SensorType.Voltage.ToString() + ".Probe_PAS_FLOATING_DIFF";
        public static string VOLTAGE_PROBE_ACT_DIFF = SensorType.Voltage.ToString() + ".Probe_ACT_DIFF";
        public static string VOLTAGE_PROBE_CURRENT = SensorType.Voltage.ToString() + ".Current";
        public static string VOLTAGE_TRANSFORMER = SensorType.Voltage.ToString() + ".Transformer";

        public static string CURRENT_DC = SensorType.Current.ToString() + "." + CtrlChannelSignalCoupling.CtrlChannelSignalDC.ToString();
        public static string CURRENT_AC = SensorType.Current.ToString() + "." + CtrlChannelSignalCoupling.CtrlChannelSignalAC.ToString();
        /// <summary>
        /// The current probe uses a literal suffix, like the voltage probes.
        /// </summary>
        public static string CURRENT_PROBE = SensorType.Current.ToString() + ".Probe";

        /// <summary>
        /// Strain gauge identifiers reuse the bridge completion suffixes under the StrainGauge type
        /// name.
        /// </summary>
        public static string STRAINGAGE_FULL = SensorType.StrainGauge.ToString() + "." + CtrlChannelBridgeCompletionType.CtrlChannelFullBridge.ToString();
        public static string STRAINGAGE_HALF = SensorType.StrainGauge.ToString() + "." + CtrlChannelBridgeCompletionType.CtrlChannelHalfBridge.ToString();
        public static string STRAINGAGE_QUARTER = SensorType.StrainGauge.ToString() + "." + CtrlChannelBridgeCompletionType.CtrlChannelQuarterBridge.ToString();

        /// <summary>
        /// The remaining kinds are identified by their SensorType name only; PIEZO_CHARGE uses
        /// SensorType.Charge.
        /// </summary>
        public static string PIEZO_IEPE = SensorType.Piezo.ToString();
        public static string PIEZO_CHARGE = SensorType.Charge.ToString();
        public static string LVDT = SensorType.LVDT.ToString();
        public static string CURRENT_LOOP = SensorType.CurrentLoop.ToString();
    }
}
