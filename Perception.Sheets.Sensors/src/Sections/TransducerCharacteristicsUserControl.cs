/*
 * A WinForms panel that edits one sensor's transducer characteristics: its sensor mode, its units,
 * a nominal range with an optional RMS view, one linearization editor chosen by conversion type,
 * and a row of settings sub-controls. SetCurrentSensor loads everything from the sensor, pushes
 * units and range into the cached linearization controls, and selects a conversion type.
 * cmbLinearization_SelectedIndexChanged then picks or lazily creates the matching variant and
 * shows it as the only child of pnlLinearization. Apply writes every value back between
 * SetBeginSettingsOnTargets and SetEndSettingsOnTargets, then calls SetCurrentSensor(sensor, true)
 * to reload. The per-family caches, their "used" pointers, the range overrides and the restriction
 * level are shared by these paths, and edits are reported through SensorInformationChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.Controls;
using Perception.ILO.Engine;
using Perception.Sheets.Sensors.Sections.Linearization;
using Perception.Sheets.Sensors.Sections.Transducersettings;
using Perception.Sheets.Sensors.SideBarControls;
using Perception.SensorManagement;
using Perception.Core.TechnicalUnits;
using Perception.Sheets.Sensors.Properties;
using Perception.Core.Conversion;
using System.ComponentModel;
using PerceptionCommon;
using Perception.Core;
namespace Perception.Sheets.Sensors.Sections
{
    internal partial class TransducerCharacteristicsUserControl : UserControl, IRestrictions
    {
        #region Instance Variables

        /// <summary>
        /// Set only through SetMeasurementChannelSource. SetCurrentSensor assigns its Enabled flag
        /// and the MeasurementChannel property reads it, so it must be set before either of them
        /// runs.
        /// </summary>
        private MeasurementChannel m_MeasurementChannel = null;
        /// <summary>
        /// The sensor now being edited, or null when nothing is shown. SetCurrentSensor compares a
        /// new sensor against this reference to decide whether the cached linearization controls
        /// can be kept, and Apply returns false at once while it is null.
        /// </summary>
        private Sensor m_objSensor = null;
        /// <summary>
        /// Written by cmbUnits_TextUpdate with the temperature range a thermocouple or RTD sensor
        /// reports for the chosen mode and unit. It is reset to NaN whenever SetCurrentSensor
        /// rebuilds and whenever no sensor is loaded.
        /// </summary>
        private double m_dRangeFromOverride = double.NaN;
        private double m_dRangeToOverride = double.NaN;
        /// <summary>
        /// Aliases whichever zero/span variant cmbLinearization_SelectedIndexChanged chose last. It
        /// is never a separate instance, so it is only disposed through the variant field it
        /// shares. Its type is the common base because the zero/span variants are unrelated classes
        /// such as VoltageProbeLinearization.
        /// </summary>
        private LinearizationBase m_ucZeroSpanUsedLinearization = null;
        /// <summary>
        /// Aliases the tabular variant chosen last. Apply calls Apply on it when Tabular is
        /// selected, and a reload keeps it while dropping its siblings.
        /// </summary>
        private TabularLinearization m_ucTabularUsedLinearization = null;
        /// <summary>
        /// Aliases the polynomial variant chosen last, handled the same way as the tabular and
        /// zero/span pointers.
        /// </summary>
        private PolynomialLinearization m_ucPolynomialUsedLinearization = null;
        /// <summary>
        /// Aliases the two-point variant chosen last. This is the family Apply and
        /// cmbLinearization_SelectedIndexChanged fall back to when cmbLinearization has no
        /// selection.
        /// </summary>
        private TwoPointLinearization m_ucTwoPointUsedLinearization = null;
        /// <summary>
        /// The only strain gauge control. There is no separate "used" pointer, so this field is
        /// both the cache and the control Apply uses when StrainGage is selected.
        /// </summary>
        private StrainGageLinearization m_ucStrainGageLinearization = null;
        /// <summary>
        /// Zero/span variants, one per input kind. Each is created on first use in
        /// cmbLinearization_SelectedIndexChanged and kept until a sensor change, a reload that does
        /// not use it, or Dispose.
        /// </summary>
        private ZeroSpanBridgeLinearization m_ucZeroSpanBridgeLinearization = null;
        private ZeroSpan1to1Linearization m_ucZeroSpan1to1Linearization = null;
        private ZeroSpanLinearization m_ucZeroSpanLinearization = null;
        private VoltageProbeLinearization m_ucZeroSpanVoltageProbeLinearization = null;
        private CurrentProbeVoutLinearization m_ucZeroSpanCurrentProbeVoutLinearization = null;
        private CurrentProbeAoutLinearization m_ucZeroSpanCurrentProbeAoutLinearization = null;
        /// <summary>
        /// Two-point variants, cached and replaced on the same rules as the zero/span ones.
        /// </summary>
        private TwoPointBridgeLinearization m_ucTwoPointBridgeLinearization = null;
        private TwoPoint1to1Linearization m_ucTwoPoint1to1Linearization = null;
        private TwoPointVoltageProbeLinearization m_ucTwoPointVoltageProbeLinearization = null;
        private TwoPointCurrentProbeVoutLinearization m_ucTwoPointCurrentProbeVoutLinearization = null;
        private TwoPointCurrentProbeAoutLinearization m_ucTwoPointCurrentProbeAoutLinearization = null;
        private TwoPointLinearization m_ucTwoPointLinearization = null;
        /// <summary>
        /// Tabular variants. The voltage probe, Vout and Aout ones are cached like the others and
        /// receive ranges in SetTechnicalRanges.
        /// </summary>
        private TabularVoltageProbeLinearization m_ucTabularVoltageProbeLinearization = null;
        private TabularCurrentProbeVoutLinearization m_ucTabularCurrentProbeVoutLinearization = null;
        private TabularCurrentProbeAoutLinearization m_ucTabularCurrentProbeAoutLinearization = null;
        private Tabular1to1Linearization m_ucTabular1to1Linearization = null;
        private TabularLinearization m_ucTabularLinearization = null;
        /// <summary>
        /// Polynomial variants, following the same create-on-first-use pattern.
        /// </summary>
        private PolynomialCurrentProbeAoutLinearization m_ucPolynomialCurrentProbeAoutLinearization = null;
        private PolynomialCurrentProbeVoutLinearization m_ucPolynomialCurrentProbeVoutLinearization = null;
        private PolynomialVoltageProbeLinearization m_ucPolynomialVoltageProbeLinearization = null;
        private Polynomial1to1Linearization m_ucPolynomial1to1Linearization = null;
        private PolynomialLinearization m_ucPolynomialLinearization = null;

        /// <summary>
        /// Built once in the constructor as an enum formatter for CtrlChannelSignalCoupling, backed
        /// by the engine's string resources.
        /// </summary>
        private Perception.Common.Formatters.IEditFormatter m_csFormatter = null;

        /// <summary>
        /// Starts at the enum default. IsReadWrite treats every value except ReadOnly as editable.
        /// </summary>
        private RestrictionsType m_Restrictions = default(RestrictionsType);

        #endregion Instance Variables

        #region Public Events and Delegates

        /// <summary>
        /// Parameterless, so listeners learn only that something changed and must read the sensor
        /// or the panel themselves.
        /// </summary>
        public delegate void SensorInformationChangedDelegate();

        /// <summary>
        /// Raised through TriggerInformationChangedEvent after selections, text edits and check box
        /// changes.
        /// </summary>
        public event SensorInformationChangedDelegate SensorInformationChanged;

        /// <summary>
        /// Re-raises the validity reported by the linearization control now in the panel, through
        /// UcLinearizationControl_SensorLinearizationValidtyChanged.
        /// </summary>
        internal event Graph.BoolEventHandler SensorLinearizationValidtyChanged;

        #endregion Public Events and Delegates

        #region Construction and Destruction

        /// <summary>
        /// Prepares an empty panel. Nothing is loaded until SetCurrentSensor is called.
        /// </summary>
        public TransducerCharacteristicsUserControl()
        {
            // Creates the designer controls, which the lines below need to exist.
            InitializeComponent();
            this.m_csFormatter = new Perception.Common.Formatters.EnumFormatter<CtrlChannelSignalCoupling>(Perception.EngineCommon.Settings.Strings.ResourceManager);
            // Both combo boxes are emptied so they hold only items this class adds.
            // AddRemoveConversion enumerates cmbLinearization items as
            // SensorLinConversionTypeWrapper, so any other item type there would make that cast
            // throw.
            this.cmbUnits.Items.Clear();
            this.cmbLinearization.Items.Clear();

            // Each settings sub-control gets this panel as its owner before any SetSettings call
            // hands it a sensor.
            this.ctrlCounter_settings.SetOwner(this); 
            this.ctrlCurrentProbeVout_settings.SetOwner(this);
            this.ctrlCurrentProbeAout_settings.SetOwner(this);
            this.excitation_frequency_settings.SetOwner(this);
            this.excitation_settings.SetOwner(this);
            this.resfront_settings.SetOwner(this);
            this.wiring_settings.SetOwner(this);
            this.ctrlRPM_settings.SetOwner(this);
            this.ctrlVoltageProbe_settings.SetOwner(this);

            //CAN       
            this.CAN_settings.SetOwner(this);
            // The CAN linearization control is owned like the others and replaces the conversion
            // combo box for float switches.
            this.CAN_Linearization.SetOwner(this);
        }
        #endregion Construction and Destruction

        #region Public Methods

        /// <summary>
        /// Loads objSensor into every part of the panel, or clears the panel when it is null. Apply
        /// passes bReload true with the same sensor, so the controls in use keep their instances
        /// and only re-read the sensor. Any other call with a new sensor discards all cached
        /// linearization controls. The order is: reset caches, read modes and settings, fill units
        /// and range, push units and ranges to cached controls, rebuild the conversion list, select
        /// and show a linearization, and finally set the enabled state.
        /// </summary>
        internal void SetCurrentSensor(Sensor objSensor, bool bReload)
        {
            // Layout stays suspended for the whole reload, so the many visibility and content
            // changes below cause one layout pass at the end instead of one per change.
            this.SuspendLayout();
            // Controls are rebuilt only when the sensor changes or a reload is asked for. The
            // overrides are cleared in both cases, because they belong to the previous unit or
            // sensor state.
            if (bReload || this.m_objSensor != objSensor)
            {
                // A NaN override means no temperature-derived range is pending.
                // cmbUnits_TextUpdate sets the overrides again when a thermocouple or RTD unit is
                // chosen.
                this.m_dRangeFromOverride = double.NaN;
                this.m_dRangeToOverride = double.NaN;

                // A different sensor gets fresh linearization controls, since cached ones hold
                // that sensor's settings. A reload of the same sensor keeps the control in use and
                // only refreshes it.
                if (!bReload)
                {
                    // This also nulls the "used" pointers. cmbLinearization_SelectedIndexChanged,
                    // called near the end of this method, then creates fresh controls for the new
                    // sensor.
                    DisposeLinearizationControls();
                }
                else
                {
                    // On reload, the control in use per conversion family re-reads the sensor and
                    // stays alive. Every other cached variant of that family is disposed and
                    // nulled, so it is rebuilt against current settings the next time it is
                    // chosen.
                    if (this.m_ucZeroSpanUsedLinearization != null)
                    {
                        // The kept control re-reads the sensor before its siblings are checked.
                        // The sibling tests compare references, so the aliased field that equals
                        // the used pointer is skipped and stays alive.
                        this.m_ucZeroSpanUsedLinearization.ReloadSensorSettings();
                        if (this.m_ucZeroSpanBridgeLinearization != null && this.m_ucZeroSpanBridgeLinearization != this.m_ucZeroSpanUsedLinearization)
                        {
                            this.m_ucZeroSpanBridgeLinearization.Dispose();
                            this.m_ucZeroSpanBridgeLinearization = null;
                        }
                        if (this.m_ucZeroSpan1to1Linearization != null && this.m_ucZeroSpan1to1Linearization != this.m_ucZeroSpanUsedLinearization)
                        {
                            this.m_ucZeroSpan1to1Linearization.Dispose();
                            this.m_ucZeroSpan1to1Linearization = null;
                        }
                        if (this.m_ucZeroSpanLinearization != null && this.m_ucZeroSpanLinearization != this.m_ucZeroSpanUsedLinearization)
                        {
                            this.m_ucZeroSpanLinearization.Dispose();
                            this.m_ucZeroSpanLinearization = null;
                        }
                        if (this.m_ucZeroSpanVoltageProbeLinearization != null && this.m_ucZeroSpanVoltageProbeLinearization != this.m_ucZeroSpanUsedLinearization)
                        {
                            this.m_ucZeroSpanVoltageProbeLinearization.Dispose();
                            this.m_ucZeroSpanVoltageProbeLinearization = null;
                        }
                        if (this.m_ucZeroSpanCurrentProbeVoutLinearization != null && this.m_ucZeroSpanCurrentProbeVoutLinearization != this.m_ucZeroSpanUsedLinearization)
                        {
                            this.m_ucZeroSpanCurrentProbeVoutLinearization.Dispose();
                            this.m_ucZeroSpanCurrentProbeVoutLinearization = null;
                        }
                        if (this.m_ucZeroSpanCurrentProbeAoutLinearization != null && this.m_ucZeroSpanCurrentProbeAoutLinearization != this.m_ucZeroSpanUsedLinearization)
                        {
                            this.m_ucZeroSpanCurrentProbeAoutLinearization.Dispose();
                            this.m_ucZeroSpanCurrentProbeAoutLinearization = null;
                        }
                    }
                    // Same treatment for the two-point family. A generic and a bridge two-point
                    // control can both exist, and only the one aliased by the used pointer
                    // survives.
                    if (this.m_ucTwoPointUsedLinearization != null)
                    {
                        this.m_ucTwoPointUsedLinearization.ReloadSensorSettings();
                        if (this.m_ucTwoPointBridgeLinearization != null && this.m_ucTwoPointBridgeLinearization != this.m_ucTwoPointUsedLinearization)
                        {
                            this.m_ucTwoPointBridgeLinearization.Dispose();
                            this.m_ucTwoPointBridgeLinearization = null;
                        }
                        if (this.m_ucTwoPoint1to1Linearization != null && this.m_ucTwoPoint1to1Linearization != this.m_ucTwoPointUsedLinearization)
                        {
                            this.m_ucTwoPoint1to1Linearization.Dispose();
                            this.m_ucTwoPoint1to1Linearization = null;
                        }
                        if (this.m_ucTwoPointVoltageProbeLinearization != null && this.m_ucTwoPointVoltageProbeLinearization != this.m_ucTwoPointUsedLinearization)
                        {
                            this.m_ucTwoPointVoltageProbeLinearization.Dispose();
                            this.m_ucTwoPointVoltageProbeLinearization = null;
                        }
                        if (this.m_ucTwoPointCurrentProbeVoutLinearization != null && this.m_ucTwoPointCurrentProbeVoutLinearization != this.m_ucTwoPointUsedLinearization)
                        {
                            this.m_ucTwoPointCurrentProbeVoutLinearization.Dispose();
                            this.m_ucTwoPointCurrentProbeVoutLinearization = null;
                        }
                        if (this.m_ucTwoPointCurrentProbeAoutLinearization != null && this.m_ucTwoPointCurrentProbeAoutLinearization != this.m_ucTwoPointUsedLinearization)
                        {
                            this.m_ucTwoPointCurrentProbeAoutLinearization.Dispose();
                            this.m_ucTwoPointCurrentProbeAoutLinearization = null;
                        }
                        if (this.m_ucTwoPointLinearization != null && this.m_ucTwoPointLinearization != this.m_ucTwoPointUsedLinearization)
                        {
                            this.m_ucTwoPointLinearization.Dispose();
                            this.m_ucTwoPointLinearization = null;
                        }
                    }
                    // The tabular family disposes only its 1:1 and generic siblings here.
                    if (this.m_ucTabularUsedLinearization != null)
                    {
                        this.m_ucTabularUsedLinearization.ReloadSensorSettings();
                        if (this.m_ucTabular1to1Linearization != null && this.m_ucTabular1to1Linearization != this.m_ucTabularUsedLinearization)
                        {
                            this.m_ucTabular1to1Linearization.Dispose();
                            this.m_ucTabular1to1Linearization = null;
                        }
                        if (this.m_ucTabularLinearization != null && this.m_ucTabularLinearization != this.m_ucTabularUsedLinearization)
                        {
                            this.m_ucTabularLinearization.Dispose();
                            this.m_ucTabularLinearization = null;
                        }
                    }
                    // The polynomial family disposes only its 1:1 and generic siblings here.
                    if (this.m_ucPolynomialUsedLinearization != null)
                    {
                        this.m_ucPolynomialUsedLinearization.ReloadSensorSettings();
                        if (this.m_ucPolynomial1to1Linearization != null && this.m_ucPolynomial1to1Linearization != this.m_ucPolynomialUsedLinearization)
                        {
                            this.m_ucPolynomial1to1Linearization.Dispose();
                            this.m_ucPolynomial1to1Linearization = null;
                        }
                        if (this.m_ucPolynomialLinearization != null && this.m_ucPolynomialLinearization != this.m_ucPolynomialUsedLinearization)
                        {
                            this.m_ucPolynomialLinearization.Dispose();
                            this.m_ucPolynomialLinearization = null;
                        }
                    }
                    // The strain gauge control has a single variant, so it only needs refreshing
                    // and there are no siblings to dispose.
                    if (this.m_ucStrainGageLinearization != null)
                    {
                        this.m_ucStrainGageLinearization.ReloadSensorSettings();
                    }
                }
            }

            // Stored even when it is the same sensor, so every later step reads the current
            // reference.
            this.m_objSensor = objSensor;
            // Stays empty for a null sensor or a non-string unit setting. SetUnits then clears the
            // unit labels and hides RMS.
            string strSensorUnits = string.Empty;
            // These defaults serve the null-sensor case. Null data fails validation in
            // SetSensorLinearizationType, and TwoPoint is selected only if that item is offered.
            SensorLinearizationType enuLinearizationType = SensorLinearizationType.LinType_None;
            Array arrayLinearization = null;
            SensorLinConversionType enuConversionType = SensorLinConversionType.TwoPoint;

            //Get Settings from Sensor
            bool bTemperatureMode = false;
            bool bVoltageProbeInputMode = false;
            bool bCheckVoutStrainGageRatio = false;
            bool IsStrainGage = false;
            bool IsFloatSwitch = false;

            // The TextUpdate handler is detached while the unit list and text are refilled.
            // Otherwise setting cmbUnits.Text would recompute thermocouple ranges and rebuild the
            // linearization control halfway through loading. It is reattached after both branches.
            cmbUnits.TextUpdate -= this.cmbUnits_TextUpdate;

            if (this.m_objSensor != null)
            {
                // Filled by GetSupportedSensorModes together with a group name and description,
                // which label and explain the mode selector.
                List<SensorMode> listSensorModes = new List<SensorMode>();
                string strName = string.Empty;
                string strDescription = string.Empty;

                // The returned list decides which of the three mode widgets below are visible.
                m_objSensor.GetSupportedSensorModes(out listSensorModes, out strName, out strDescription);

                // For example, a group name "Mode" is shown as "Mode:".
                this.lblSensorModesDescription.Text = strName + ":";

                this.cmbSensorModes.Items.Clear();
                // Two or more modes show a selectable combo box, exactly one shows a fixed label,
                // and none hides the description as well.
                this.cmbSensorModes.Visible = listSensorModes.Count > 1;
                this.lblSensorMode.Visible = listSensorModes.Count == 1;
                this.lblSensorModesDescription.Visible = listSensorModes.Count > 0;
                if (listSensorModes.Count > 1)
                {
                    // The sensor's description becomes the hover text, but only when the combo box
                    // is shown.
                    toolTip1.SetToolTip(cmbSensorModes, strDescription);
                    foreach (SensorMode crSensorMode in listSensorModes)
                    {
                        // Items are SensorMode objects, so Apply can read
                        // cmbSensorModes.SelectedItem back as a SensorMode.
                        this.cmbSensorModes.Items.Add(crSensorMode);
                        if (crSensorMode.Selected)
                        {
                            // Assigning SelectedItem fires cmbSensorModes_SelectedIndexChanged
                            // during loading. If several modes report Selected, the last one wins.
                            this.cmbSensorModes.SelectedItem = crSensorMode;
                        }
                    }
                    // If no mode reports Selected, the first one is chosen so the combo box never
                    // stays empty.
                    if (this.cmbSensorModes.SelectedItem == null)
                    {
                        this.cmbSensorModes.SelectedIndex = 0;
                    }
                }
                else if (listSensorModes.Count == 1)
                {
                    // A single mode is only displayed. Because the combo box stays empty, Apply
                    // then finds no SelectedItem and leaves the mode alone.
                    this.lblSensorMode.Text = listSensorModes[0].ToString();
                }

                // Each settings control reads its own values from the sensor. The order among
                // these calls is not used by this class.
                this.resfront_settings.SetSettings(this.m_objSensor);
                this.excitation_settings.SetSettings(m_objSensor);
                this.excitation_frequency_settings.SetSettings(m_objSensor);
                this.ctrlCurrentProbeVout_settings.SetSettings(m_objSensor);
                this.ctrlCurrentProbeAout_settings.SetSettings(m_objSensor);
                this.ctrlVoltageProbe_settings.SetSettings(this.m_objSensor);

                this.ctrlCounter_settings.SetSettings(this.m_objSensor);
                this.ctrlRPM_settings.SetSettings(this.m_objSensor);

                // Wiring settings are loaded here and written back near the end of Apply, after
                // the range.
                this.wiring_settings.SetSettings(m_objSensor);
                //CAN
                this.CAN_settings.SetSettings(this.m_objSensor);
                // Loaded for every sensor, even though the control is only shown for float
                // switches.
                this.CAN_Linearization.SetSettings(this.m_objSensor);

                // Only thermocouple and RTD sensors count as temperature mode. That mode locks the
                // units to °C, °F and K and disables the nominal range panel.
                bTemperatureMode = this.m_objSensor.SensorType == SensorType.Thermo_TC || this.m_objSensor.SensorType == SensorType.Thermo_RTD;
                // Probe kinds are recognised by comparing the sensor's ToString() with SensorID
                // constants. A sensor whose ToString() changes would drop out of these groups.
                bVoltageProbeInputMode = string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_CURRENT) == 0;
                bCheckVoutStrainGageRatio = string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_ACT_DIFF) == 0 ||
                                            string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF) == 0 ||
                                            string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED) == 0 ||
                                            string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF) == 0 ||
                                            string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE) == 0 ||
                                            string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO) == 0 ||
                                            string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO_XT) == 0 ||
                                            string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_TRANSFORMER) == 0; 
                // Strain gauge sensors offer only the StrainGage conversion.
                IsStrainGage = this.m_objSensor.SensorType == SensorType.StrainGage;
                // Float switches keep the linearization box but replace the conversion combo box
                // with CAN_Linearization.
                IsFloatSwitch = this.m_objSensor.SensorType == SensorType.FloatSwitch;

                // Refilled on every load because temperature and other sensors offer different
                // unit lists.
                this.cmbUnits.Items.Clear();
                if (bTemperatureMode)
                {
                    // DropDownList limits the user to the three temperature units. Other sensors
                    // use DropDown, so a free-text custom unit can be typed.
                    cmbUnits.DropDownStyle = ComboBoxStyle.DropDownList;
                    // The three temperature units are fixed. Any stored unit outside these three
                    // is still written to cmbUnits.Text below.
                    cmbUnits.Items.Add("°C");
                    cmbUnits.Items.Add("°F");
                    cmbUnits.Items.Add("K");
                }
                else
                {
                    cmbUnits.DropDownStyle = ComboBoxStyle.DropDown;
                    // The shared unit collection is copied before it is enumerated, so a change
                    // made elsewhere during the loop cannot throw "Collection was modified".
                    List<UnitString> unitsList = new List<UnitString>(UnitStrings.Instance.ClonedCollection); //clone list, due to "Collection was modified" exception
                    foreach (UnitString szUnit in unitsList)
                    {
                        // Only the unit text is added, so the combo box holds strings and Apply
                        // looks the text up again in UnitStrings.Instance.
                        this.cmbUnits.Items.Add(szUnit.Units);
                    }
                }
                // Float switches keep units and ranges under their own setting keys. All other
                // sensors use the GenericTransducer keys, and Apply writes back to the same split.
                if (this.m_objSensor?.SensorType == SensorType.FloatSwitch)
                {
                    // The out value is an object and is checked by type, so a setting of another
                    // type is treated as absent.
                    m_objSensor.GetSetting(SensorSettingType.FloatSwitchTransducer_UnitsString, out object oValue);
                    if (oValue is string)
                    {
                        // The stored unit is also passed to SetUnits and used to format the range
                        // values below.
                        strSensorUnits = oValue as string;
                        cmbUnits.Text = strSensorUnits;
                    }
                    else
                    {
                        // With no stored unit the unit box is blank, and SetUnits later hides RMS
                        // because an empty unit never allows it.
                        cmbUnits.Text = string.Empty;
                    }

                    // Starts as NaN, so a missing setting ends up in the blank-box branch below.
                    double dRangeFrom = double.NaN;

                    m_objSensor.GetSetting(SensorSettingType.FloatSwitchTransducer_RangeFrom, out oValue);
                    // A setting that is missing or not a double leaves the bound as NaN. Either
                    // bound being NaN blanks both text boxes.
                    if (oValue is double)
                        dRangeFrom = (double)oValue;

                    double dRangeTo = double.NaN;

                    m_objSensor.GetSetting(SensorSettingType.FloatSwitchTransducer_RangeTo, out oValue);
                    if (oValue is double)
                        dRangeTo = (double)oValue;

                    // Read before the range is formatted because it decides whether the √2
                    // division applies.
                    chkRMS.Checked = this.m_objSensor.RMSRange;

                    if (double.IsNaN(dRangeFrom) || double.IsNaN(dRangeTo))
                    {
                        // Blank boxes are later read as 0 and 10 by GetTechnicalRanges.
                        this.tbMin.Text = string.Empty;
                        this.tbMax.Text = string.Empty;
                    }
                    else
                    {
                        // The sensor stores peak values. When RMS is on, they are shown as RMS by
                        // dividing by √2, for example a stored 14.142 becomes 10. Apply multiplies
                        // by √2 again.
                        if (chkRMS.Checked)
                        {
                            double dSQRT2 = Math.Sqrt(2);
                            dRangeFrom /= dSQRT2;
                            dRangeTo /= dSQRT2;
                        }

                        // Values are formatted to 7 significant digits for the current unit and
                        // then trimmed.
                        this.tbMin.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dRangeFrom, 7, strSensorUnits).Trim();
                        this.tbMax.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dRangeTo, 7, strSensorUnits).Trim();
                    }

                }
                else
                {
                    // The generic path uses the GenericTransducer keys and otherwise mirrors the
                    // float switch branch step for step.
                    m_objSensor.GetSetting(SensorSettingType.GenericTransducer_UnitsString, out object oValue);
                    if (oValue is string)
                    {
                        strSensorUnits = oValue as string;
                        cmbUnits.Text = strSensorUnits;
                    }
                    else
                    {
                        cmbUnits.Text = string.Empty;
                    }

                    double dRangeFrom = double.NaN;

                    // A missing or non-double value leaves NaN, which blanks both boxes as in the
                    // float switch branch.
                    m_objSensor.GetSetting(SensorSettingType.GenericTransducer_RangeFrom, out oValue);
                    if (oValue is double)
                        dRangeFrom = (double)oValue;

                    double dRangeTo = double.NaN;

                    m_objSensor.GetSetting(SensorSettingType.GenericTransducer_RangeTo, out oValue);
                    if (oValue is double)
                        dRangeTo = (double)oValue;

                    // The check box is set from the sensor even if the unit later hides it.
                    // GetTechnicalRanges ignores a hidden box.
                    chkRMS.Checked = this.m_objSensor.RMSRange;

                    if (double.IsNaN(dRangeFrom) || double.IsNaN(dRangeTo))
                    {
                        this.tbMin.Text = string.Empty;
                        this.tbMax.Text = string.Empty;
                    }
                    else
                    {
                        // The same peak-to-RMS division as the float switch branch, which Apply
                        // undoes.
                        if (chkRMS.Checked)
                        {
                            double dSQRT2 = Math.Sqrt(2);
                            dRangeFrom /= dSQRT2;
                            dRangeTo /= dSQRT2;
                        }

                        // Both values are formatted with the stored unit string, matching how
                        // SetUnits later reformats tbMax.
                        this.tbMin.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dRangeFrom, 7, strSensorUnits).Trim();
                        this.tbMax.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dRangeTo, 7, strSensorUnits).Trim();
                    }
                }

                // The linearization type, data and conversion type are read last.
                // SetSensorLinearizationType uses them after the combo box has been filled below.
                this.m_objSensor.GetLinearizationSettings(out enuLinearizationType, out arrayLinearization, out enuConversionType);
            }
            else
            {
                // No sensor: all mode widgets are emptied and hidden, the sub-controls receive the
                // null sensor, and the unit and range boxes are cleared.
                this.lblSensorModesDescription.Text = string.Empty;

                this.cmbSensorModes.Items.Clear();
                this.cmbSensorModes.Visible = false;
                this.lblSensorMode.Visible = false;
                this.lblSensorModesDescription.Visible = false;

                // Every settings control is still called, with the null sensor, so none of them
                // keeps values from a previous sensor.
                this.resfront_settings.SetSettings(this.m_objSensor);
                this.excitation_settings.SetSettings(this.m_objSensor);
                this.excitation_frequency_settings.SetSettings(this.m_objSensor);
                this.ctrlCurrentProbeVout_settings.SetSettings(this.m_objSensor);
                this.ctrlCurrentProbeAout_settings.SetSettings(this.m_objSensor);
                this.ctrlVoltageProbe_settings.SetSettings(this.m_objSensor);

                this.ctrlCounter_settings.SetSettings(this.m_objSensor);
                this.ctrlRPM_settings.SetSettings(this.m_objSensor);

                this.wiring_settings.SetSettings(this.m_objSensor);

                //CAN
                this.CAN_settings.SetSettings(this.m_objSensor);
                this.CAN_Linearization.SetSettings(this.m_objSensor);

                // Cleared while TextUpdate is detached, so no thermocouple lookup runs.
                this.cmbUnits.Text = string.Empty;
                this.tbMin.Text = string.Empty;
                this.tbMax.Text = string.Empty;
                // These repeat the reset done above on a rebuild, and they also apply when the
                // same null sensor is loaded again without a reload.
                this.m_dRangeFromOverride = double.NaN;
                this.m_dRangeToOverride = double.NaN;
                // Unchecked so a later sensor starts without RMS until its own RMSRange is read.
                this.chkRMS.Checked = false;
            }
            // Reattached so user edits of the unit text recompute ranges and rebuild the
            // linearization control.
            cmbUnits.TextUpdate += this.cmbUnits_TextUpdate;

            // Temperature sensors take their range from the sensor mode and unit, so the nominal
            // range cannot be edited.
            this.pnlNominalValue.Enabled = !bTemperatureMode;

            // Units must be set before the ranges, because SetUnits reformats tbMax, which
            // SetTechnicalRanges then reads.
            SetUnits(strSensorUnits);
            // After a sensor change the caches are empty, so this has no effect. After a reload it
            // updates the surviving used controls with the range just loaded.
            SetTechnicalRanges();

            // Strain gauge sensors offer only the StrainGage conversion. Every other sensor offers
            // two-point, zero/span, tabular and polynomial. StrainGage is also withheld from
            // probe-type sensors.
            AddRemoveConversion(!IsStrainGage, SensorLinConversionType.TwoPoint, Perception.Sheets.Sensors.Properties.Resources.IDS_CONVERSION_TYPE_TWOPOINT);
            AddRemoveConversion(!IsStrainGage, SensorLinConversionType.ZeroSpan, Perception.Sheets.Sensors.Properties.Resources.IDS_CONVERSION_TYPE_ZEROSPAN);
            // Example: a strain gauge sensor ends up with only StrainGage, so cmbLinearization is
            // disabled. A load cell removes StrainGage and adds the other four. A strain gauge
            // sensor whose ToString matches a probe ID gets no entry at all.
            AddRemoveConversion(IsStrainGage && !bVoltageProbeInputMode && !bCheckVoutStrainGageRatio, SensorLinConversionType.StrainGage, Perception.Sheets.Sensors.Properties.Resources.IDS_CONVERSION_TYPE_STRAINGAGE);
            AddRemoveConversion(!IsStrainGage, SensorLinConversionType.Tabular, Perception.Sheets.Sensors.Properties.Resources.IDS_CONVERSION_TYPE_TABULAR);
            AddRemoveConversion(!IsStrainGage, SensorLinConversionType.Polynomial, Perception.Sheets.Sensors.Properties.Resources.IDS_CONVERSION_TYPE_POLYNOMIAL);            

            // Temperature sensors hide the whole linearization box. Float switches keep the box
            // but swap the conversion combo box and panel for CAN_Linearization.
            bool bShowLinBox = !bTemperatureMode;
            // For example, an RTD sensor hides everything, a float switch shows the box with
            // CAN_Linearization, and a voltage sensor shows the combo box and pnlLinearization.
            bool bShowLinCombobox = !bTemperatureMode && !IsFloatSwitch;

            // hgbLin contains the linearization widgets, so hiding it hides them too.
            hgbLin.Visible = bShowLinBox;
            // Both the label and the combo box follow the same flag.
            lblLinearization.Visible = cmbLinearization.Visible = bShowLinCombobox;

            // CAN_Linearization and pnlLinearization are never shown together.
            this.CAN_Linearization.Visible = IsFloatSwitch;
            this.pnlLinearization.Visible = !IsFloatSwitch;

            // The selection is made first and the handler is then called directly.
            // SelectedIndexChanged does not fire when the same item stays selected, and the
            // matching control must still be created for the new sensor.
            SetSensorLinearizationType(enuLinearizationType, arrayLinearization, enuConversionType);
            cmbLinearization_SelectedIndexChanged(cmbLinearization, EventArgs.Empty);

            // The handler above may have added a control, so it is removed again when the box is
            // hidden.
            if (!bShowLinBox)
                RemoveLinearizationControl();

            // The panel and the measurement channel are editable only when a sensor exists, is
            // Present, is not Failed, and the restrictions are not ReadOnly.
            this.m_MeasurementChannel.Enabled = this.Enabled = this.m_objSensor != null && (this.m_objSensor.Status & SensorStatus.Present) == SensorStatus.Present && (this.m_objSensor.Status & SensorStatus.Failed) != SensorStatus.Failed && this.IsReadWrite();
            // Resumes the layout suspended at the start and performs it once.
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Disposes every cached linearization control and nulls all the fields, including the
        /// "used" pointers, so no field refers to a disposed control.
        /// </summary>
        private void DisposeLinearizationControls()
        {
            // The strain gauge control has no sibling or used alias, so it is disposed on its own.
            m_ucStrainGageLinearization?.Dispose();

            // Null-conditional calls skip variants that were never created.
            m_ucZeroSpanBridgeLinearization?.Dispose();
            m_ucZeroSpan1to1Linearization?.Dispose();
            m_ucZeroSpanLinearization?.Dispose();
            m_ucZeroSpanVoltageProbeLinearization?.Dispose();
            m_ucZeroSpanCurrentProbeVoutLinearization?.Dispose();
            m_ucZeroSpanCurrentProbeAoutLinearization?.Dispose();

            m_ucTwoPointBridgeLinearization?.Dispose();
            m_ucTwoPoint1to1Linearization?.Dispose();
            m_ucTwoPointVoltageProbeLinearization?.Dispose();
            m_ucTwoPointCurrentProbeVoutLinearization?.Dispose();
            m_ucTwoPointCurrentProbeAoutLinearization?.Dispose();
            m_ucTwoPointLinearization?.Dispose();

            m_ucTabularVoltageProbeLinearization?.Dispose();
            m_ucTabularCurrentProbeVoutLinearization?.Dispose();
            m_ucTabularCurrentProbeAoutLinearization?.Dispose();
            m_ucTabular1to1Linearization?.Dispose();
            m_ucTabularLinearization?.Dispose();

            m_ucPolynomialCurrentProbeAoutLinearization?.Dispose();
            m_ucPolynomialCurrentProbeVoutLinearization?.Dispose();
            m_ucPolynomialVoltageProbeLinearization?.Dispose();
            m_ucPolynomial1to1Linearization?.Dispose();
            m_ucPolynomialLinearization?.Dispose();

            // The used pointers only alias fields disposed above, so they are nulled without a
            // second Dispose.
            this.m_ucZeroSpanUsedLinearization = null;
            this.m_ucTabularUsedLinearization = null;
            this.m_ucPolynomialUsedLinearization = null;
            this.m_ucTwoPointUsedLinearization = null;
            this.m_ucStrainGageLinearization = null;

            this.m_ucZeroSpanBridgeLinearization = null;
            this.m_ucZeroSpan1to1Linearization = null;
            this.m_ucZeroSpanLinearization = null;
            this.m_ucZeroSpanVoltageProbeLinearization = null;
            this.m_ucZeroSpanCurrentProbeVoutLinearization = null;
            this.m_ucZeroSpanCurrentProbeAoutLinearization = null;

            this.m_ucTwoPointBridgeLinearization = null;
            this.m_ucTwoPoint1to1Linearization = null;
            this.m_ucTwoPointVoltageProbeLinearization = null;
            this.m_ucTwoPointCurrentProbeVoutLinearization = null;
            this.m_ucTwoPointCurrentProbeAoutLinearization = null;
            this.m_ucTwoPointLinearization = null;

            this.m_ucTabularVoltageProbeLinearization = null;
            this.m_ucTabularCurrentProbeVoutLinearization = null;
            this.m_ucTabularCurrentProbeAoutLinearization = null;
            this.m_ucTabular1to1Linearization = null;
            this.m_ucTabularLinearization = null;

            this.m_ucPolynomialCurrentProbeAoutLinearization = null;
            this.m_ucPolynomialCurrentProbeVoutLinearization = null;
            this.m_ucPolynomialVoltageProbeLinearization = null;
            this.m_ucPolynomial1to1Linearization = null;
            this.m_ucPolynomialLinearization = null;
        }

        /// <summary>
        /// Raised on almost every edit so the owner can refresh its state. With no subscribers it
        /// does nothing.
        /// </summary>
        internal void TriggerInformationChangedEvent()
        {
            if (this.SensorInformationChanged != null)
            {
                // Subscribers run synchronously, before the calling event handler returns.
                this.SensorInformationChanged();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds or removes one conversion type so that it appears at most once in cmbLinearization.
        /// The combo box is enabled only when there is more than one choice.
        /// </summary>
        private void AddRemoveConversion(bool bAddConverion, SensorLinConversionType linConType, string strConversionText)
        {
            // Holds the existing item of this type, or null. A matching item always leaves the
            // loop, so at most one item is found.
            object oItem = null;
            foreach (SensorLinConversionTypeWrapper crItem in this.cmbLinearization.Items)
            {
                if (crItem.Type == linConType)
                {
                    oItem = crItem;
                    break;
                }
            }

            // New items go to the end. Order follows the call order in SetCurrentSensor on the
            // first load, and later loads only append what is missing. For example, a strain gauge
            // sensor followed by a load cell gives TwoPoint, ZeroSpan, Tabular, Polynomial.
            if (oItem == null && bAddConverion)
            {
                this.cmbLinearization.Items.Add(new SensorLinConversionTypeWrapper(linConType, strConversionText));
            }
            else if (oItem != null && !bAddConverion)
            {
                // Removes the existing entry when the type is no longer offered. An entry that is
                // already absent, or already present and still wanted, is left as it is.
                this.cmbLinearization.Items.Remove(oItem);
            }

            // Evaluated after every call, so the final call in SetCurrentSensor decides the state.
            // For example, one item disables the box and four enable it.
            this.cmbLinearization.Enabled = this.cmbLinearization.Items.Count > 1;
        }

        /// <summary>
        /// Sensor types not listed in the switch get an empty list.
        /// </summary>
        private List<CtrlChannelSignalCoupling> GetAllowedSignalCoupling(SensorType sensorType)
        {
            // A new list on every call, so callers may change it freely.
            List<CtrlChannelSignalCoupling> couplings = new List<CtrlChannelSignalCoupling>();

            // Example: VOLTAGE_SENSOR yields AC and DC, CURRENT_SENSOR yields only UNIVERSAL, and
            // Unspecified yields all three.
            switch (sensorType)
            {
                case SensorType.Unspecified:
                    couplings.Add(CtrlChannelSignalCoupling.AC);
                    couplings.Add(CtrlChannelSignalCoupling.DC);
                    couplings.Add(CtrlChannelSignalCoupling.UNIVERSAL);

                    break;
                case SensorType.VOLTAGE_SENSOR:
                    couplings.Add(CtrlChannelSignalCoupling.AC);
                    couplings.Add(CtrlChannelSignalCoupling.DC);
                    break;
                case SensorType.CURRENT_SENSOR:
                    couplings.Add(CtrlChannelSignalCoupling.UNIVERSAL);
                    break;
            }
            return couplings;
        }
        /// <summary>
        /// Selects the stored conversion type in cmbLinearization and reports whether the stored
        /// data has a valid shape for it. Null data is always invalid.
        /// </summary>
        private bool SetSensorLinearizationType(SensorLinearizationType linearizationType, Array linearizationData, SensorLinConversionType linConversionType)
        {
            // Stays false for null data and for any conversion type not listed in the switch, such
            // as StrainGage.
            bool bIsDataValid = false;
            if (linearizationData != null)
            {
                switch (linConversionType)
                {
                    case SensorLinConversionType.Tabular:
                        // Tabular data is a flat list of x/y pairs and needs at least two points.
                        // For example, 4 values give 2 points, while 5 values fail because the
                        // count is odd.
                        if (linearizationData.Length >= 4 && (linearizationData.Length % 2) == 0)
                        {
                            bIsDataValid = true;
                        }
                        break;

                    case SensorLinConversionType.Polynomial:
                        // Two polynomial coefficients with no linearization type describe a
                        // straight line, so they are shown as zero/span. The recursive call
                        // selects the ZeroSpan item instead.
                        if (linearizationData.Length == 2 &&
                            linearizationType == SensorLinearizationType.LinType_None &&
                            linConversionType == SensorLinConversionType.Polynomial)
                        {
                            // Example: data {a, b}, LinType_None and Polynomial. The recursive
                            // call runs with ZeroSpan, where two values are valid, so it returns
                            // true and selects ZeroSpan. In the recursive call the Polynomial
                            // fallback condition no longer holds.
                            return SetSensorLinearizationType(linearizationType, linearizationData, SensorLinConversionType.ZeroSpan);
                        }
                        else if (linearizationData.Length >= 2)
                        {
                            bIsDataValid = true;
                        }
                        break;

                    case SensorLinConversionType.ZeroSpan:
                        // Zero/span data must be exactly two values. A three-value array fails.
                        if (linearizationData.Length == 2)
                        {
                            bIsDataValid = true;
                        }
                        break;
                    case SensorLinConversionType.TwoPoint:
                        // Two-point data is 4 values: two input/output pairs.
                        if (linearizationData.Length == 4)
                        {
                            bIsDataValid = true;
                        }
                        break;
                }
            }

            // twoPointMatch receives the item whose type equals linConversionType, whichever type
            // that is.
            object twoPointMatch = null;
            object zeroSpanMatch = null;
            // The wrapper matching the conversion type wins. For the polynomial-as-zero/span case,
            // a ZeroSpan item is remembered as the fallback in case Polynomial is not offered.
            foreach (SensorLinConversionTypeWrapper crItem in this.cmbLinearization.Items)
            {
                if (crItem.Type == linConversionType)
                {
                    // The loop stops at the first exact match, so a ZeroSpan item seen earlier is
                    // only kept as the fallback.
                    twoPointMatch = crItem;
                    break;
                }
                else if (linearizationType == SensorLinearizationType.LinType_None && linConversionType == SensorLinConversionType.Polynomial)
                {
                    // Only set under the LinType_None plus Polynomial condition. Otherwise it
                    // stays null.
                    if (crItem.Type == SensorLinConversionType.ZeroSpan)
                        zeroSpanMatch = crItem;
                }

            }
            // When neither item exists, the combo box keeps its current selection, which may be a
            // type left from an earlier sensor.
            if (twoPointMatch != null)
            {
                // If this changes the index, SelectedIndexChanged fires here. SetCurrentSensor
                // still calls the handler itself afterwards.
                this.cmbLinearization.SelectedItem = twoPointMatch;
            }
            else if (zeroSpanMatch != null)
            {
                this.cmbLinearization.SelectedItem = zeroSpanMatch;
            }

            // Invalid or missing data leaves no control in the panel. The caller then rebuilds one
            // through cmbLinearization_SelectedIndexChanged.
            if (!bIsDataValid)
            {
                // Only the panel is emptied. The cached controls stay in their fields.
                RemoveLinearizationControl();
            }

            return bIsDataValid;
        }

        /// <summary>
        /// The panel holds at most one linearization control. It is given the sensor, units and
        /// range before being shown so its first display is consistent.
        /// </summary>
        private void AddLinearizationControl(LinearizationBase ucLinearizationControl)
        {
            // Also detaches the validity handler from the outgoing control before the new one is
            // shown.
            RemoveLinearizationControl();

            // A null argument leaves the panel empty, and no validity event is raised.
            if (ucLinearizationControl == null)
            {
                return;
            }

            // The sensor is set first, then units, then range, so the control can interpret the
            // values in terms of the sensor.
            ucLinearizationControl.SetCurrentSensor(this.m_objSensor);
            // Units come from the combo box text, so a unit typed by the user reaches the control
            // even before Apply.
            ucLinearizationControl.SetTechnicalUnits(this.cmbUnits.Text);
            double dRangeFrom = double.NaN;
            double dRangeTo = double.NaN;
            // The two-argument overload drops the RMS flag, and the control is given only the two
            // bounds here. SetTechnicalRanges later passes RMS as well.
            GetTechnicalRanges(out dRangeFrom, out dRangeTo);
            ucLinearizationControl.SetTechnicalRanges(dRangeFrom, dRangeTo);

            // Fills pnlLinearization, so the panel's size sets the control's size.
            ucLinearizationControl.Dock = DockStyle.Fill;
            this.pnlLinearization.Controls.Add(ucLinearizationControl);

            // The graph reads the excitation from the shared excitation settings control.
            ucLinearizationControl.pnlGraph.ExcitationSetting = excitation_settings;

            // Subscribed on every add. Because RemoveLinearizationControl unsubscribes on every
            // removal, a control shown several times holds only one subscription.
            ucLinearizationControl.SensorLinearizationValidtyChanged += UcLinearizationControl_SensorLinearizationValidtyChanged;
            // Raised once right away, so listeners learn the validity of the newly shown control
            // without waiting for its first change.
            UcLinearizationControl_SensorLinearizationValidtyChanged(ucLinearizationControl.SensorLinearizationValid);
        }

        /// <summary>
        /// Handlers are detached before Clear. Removed controls stay cached in fields and would
        /// otherwise keep raising validity events while hidden. Clear does not dispose them.
        /// </summary>
        private void RemoveLinearizationControl()
        {
            // Only LinearizationBase children are unhooked. Other children are still cleared from
            // the panel.
            foreach (Control ctrl in this.pnlLinearization.Controls)
            {
                if (ctrl is LinearizationBase)
                {
                    ((LinearizationBase)ctrl).SensorLinearizationValidtyChanged -= UcLinearizationControl_SensorLinearizationValidtyChanged;
                }
            }
            this.pnlLinearization.Controls.Clear();
        }
        /// <summary>
        /// Applies a unit to the RMS check box, to tbMax's text, to both unit labels, and to every
        /// cached linearization control.
        /// </summary>
        private void SetUnits(string strUnit)
        {
            // A null unit is treated as empty, which also hides the RMS check box.
            if (strUnit == null)
            {
                strUnit = string.Empty;
            }

            // Decided from the unit and the sensor type through CheckRMSAllowed, so switching from
            // "V" to "Pa" hides RMS and GetTechnicalRanges then ignores the check box.
            this.chkRMS.Visible = CheckRMSAllowed(strUnit);
            // Only tbMax is reformatted to the new unit.
            this.tbMax.Text = ConvertValueToNewUnits(this.tbMax.Text, strUnit);

            // The labels use the parameter after the null-to-empty replacement.
            this.lblUnitsMin.Text = strUnit;
            this.lblUnitsMax.Text = strUnit;

            // Every cached control is updated, not only the one shown, so switching conversion
            // type later shows the current units.
            if (this.m_ucZeroSpanBridgeLinearization != null)
            {
                // The controls receive cmbUnits.Text rather than the parameter. Callers pass
                // either that text or the value just written into it.
                this.m_ucZeroSpanBridgeLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucZeroSpan1to1Linearization != null)
            {
                this.m_ucZeroSpan1to1Linearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucZeroSpanLinearization != null)
            {
                this.m_ucZeroSpanLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucZeroSpanVoltageProbeLinearization != null)
            {
                this.m_ucZeroSpanVoltageProbeLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucZeroSpanCurrentProbeVoutLinearization != null)
            {
                this.m_ucZeroSpanCurrentProbeVoutLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucZeroSpanCurrentProbeAoutLinearization != null)
            {
                this.m_ucZeroSpanCurrentProbeAoutLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }

            if (this.m_ucTwoPointBridgeLinearization != null)
            {
                this.m_ucTwoPointBridgeLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucTwoPoint1to1Linearization != null)
            {
                this.m_ucTwoPoint1to1Linearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucTwoPointVoltageProbeLinearization != null)
            {
                this.m_ucTwoPointVoltageProbeLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucTwoPointCurrentProbeVoutLinearization != null)
            {
                this.m_ucTwoPointCurrentProbeVoutLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucTwoPointCurrentProbeAoutLinearization != null)
            {
                this.m_ucTwoPointCurrentProbeAoutLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucTwoPointLinearization != null)
            {
                this.m_ucTwoPointLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }

            if (this.m_ucTabular1to1Linearization != null)
            {
                this.m_ucTabular1to1Linearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucTabularLinearization != null)
            {
                this.m_ucTabularLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }

            if (this.m_ucPolynomial1to1Linearization != null)
            {
                this.m_ucPolynomial1to1Linearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
            if (this.m_ucPolynomialLinearization != null)
            {
                this.m_ucPolynomialLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }

            if (this.m_ucStrainGageLinearization != null)
            {
                this.m_ucStrainGageLinearization.SetTechnicalUnits(this.cmbUnits.Text);
            }
        }

        /// <summary>
        /// Empty or unparseable text is returned unchanged. Otherwise the value is reformatted for
        /// the unit with 7 significant digits.
        /// </summary>
        internal static string ConvertValueToNewUnits(string strValue, string strNewUnit)
        {
            // Null or empty input comes back as it is, so a blank range box stays blank.
            if (string.IsNullOrEmpty(strValue))
            {
                return strValue;
            }

            // Text that does not parse, such as "abc", returns NaN and is handed back unchanged.
            double dValue = FloatingPoint.ConvertStringToDouble(strValue);
            if (double.IsNaN(dValue))
            {
                return strValue;
            }

            // The unit is passed to the formatter, so the same number can read differently under
            // different units.
            return FloatingPoint.ConvertDoubleToStringTrimmed(dValue, 7, strNewUnit).Trim();
        }

        /// <summary>
        /// Convenience overload for callers that do not need the RMS flag, such as
        /// AddLinearizationControl.
        /// </summary>
        private void GetTechnicalRanges(out double dRangeFrom, out double dRangeTo)
        {
            bool bRMSRange = false;
            GetTechnicalRanges(out dRangeFrom, out dRangeTo, out bRMSRange);
        }

        /// <summary>
        /// Returns bounds parsed from the text boxes and the effective RMS flag. Apply,
        /// AddLinearizationControl and SetTechnicalRanges all read the range through here.
        /// </summary>
        private void GetTechnicalRanges(out double dRangeFrom, out double dRangeTo, out bool bRMSRange)
        {
            dRangeFrom = this.m_dRangeFromOverride;
            dRangeTo = this.m_dRangeToOverride;
            bRMSRange = false;

            // Empty or unparseable text falls back to 0 for the lower bound and 10 for the upper
            // bound.
            double dMin = FloatingPoint.ConvertStringToDouble(tbMin.Text);
            double dMax = FloatingPoint.ConvertStringToDouble(tbMax.Text);

            // Example: tbMin "" and tbMax "5" give 0 and 5. Both boxes blank give 0 and 10.
            if (double.IsNaN(dMin))
            {
                dMin = 0;
            }
            if (double.IsNaN(dMax))
            {
                dMax = 10;
            }

            // Bounds are returned in the order typed, even if From is greater than To. Apply sorts
            // them with Math.Min and Math.Max when storing.
            dRangeFrom = dMin;
            dRangeTo = dMax;
            // RMS counts only when the check box is visible, so a hidden but checked box has no
            // effect.
            bRMSRange = this.chkRMS.Visible && this.chkRMS.Checked;
        }

        /// <summary>
        /// Pushes the current range to every cached linearization control, shown or not.
        /// </summary>
        private void SetTechnicalRanges()
        {
            // Called after load, after any range box is validated and when a polarity radio button
            // changes. Typing alone does not push values.
            double dRangeFrom = double.NaN;
            double dRangeTo = double.NaN;
            bool bRMSRange = false;

            // One read serves all controls, so every cached variant receives the same bounds and
            // flag.
            GetTechnicalRanges(out dRangeFrom, out dRangeTo, out bRMSRange);

            // Zero/span variants get the range even while hidden, so switching to one shows
            // current values.
            if (this.m_ucZeroSpanBridgeLinearization != null)
            {
                this.m_ucZeroSpanBridgeLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucZeroSpan1to1Linearization != null)
            {
                this.m_ucZeroSpan1to1Linearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucZeroSpanLinearization != null)
            {
                this.m_ucZeroSpanLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucZeroSpanVoltageProbeLinearization != null)
            {
                this.m_ucZeroSpanVoltageProbeLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucZeroSpanCurrentProbeVoutLinearization != null)
            {
                this.m_ucZeroSpanCurrentProbeVoutLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucZeroSpanCurrentProbeAoutLinearization != null)
            {
                this.m_ucZeroSpanCurrentProbeAoutLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }

            // Two-point variants follow the same rule.
            if (this.m_ucTwoPointBridgeLinearization != null)
            {
                this.m_ucTwoPointBridgeLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucTwoPoint1to1Linearization != null)
            {
                this.m_ucTwoPoint1to1Linearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucTwoPointVoltageProbeLinearization != null)
            {
                this.m_ucTwoPointVoltageProbeLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucTwoPointCurrentProbeVoutLinearization != null)
            {
                this.m_ucTwoPointCurrentProbeVoutLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucTwoPointCurrentProbeAoutLinearization != null)
            {
                this.m_ucTwoPointCurrentProbeAoutLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucTwoPointLinearization != null)
            {
                this.m_ucTwoPointLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }

            // All five tabular variants are updated here.
            if (this.m_ucTabular1to1Linearization != null)
            {
                this.m_ucTabular1to1Linearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucTabularLinearization != null)
            {
                this.m_ucTabularLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucTabularVoltageProbeLinearization != null)
            {
                this.m_ucTabularVoltageProbeLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucTabularCurrentProbeVoutLinearization != null)
            {
                this.m_ucTabularCurrentProbeVoutLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucTabularCurrentProbeAoutLinearization != null)
            {
                this.m_ucTabularCurrentProbeAoutLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }

            // All five polynomial variants are updated here.
            if (this.m_ucPolynomial1to1Linearization != null)
            {
                this.m_ucPolynomial1to1Linearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucPolynomialLinearization != null)
            {
                this.m_ucPolynomialLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucPolynomialVoltageProbeLinearization != null)
            {
                this.m_ucPolynomialVoltageProbeLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucPolynomialCurrentProbeVoutLinearization != null)
            {
                this.m_ucPolynomialCurrentProbeVoutLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
            if (this.m_ucPolynomialCurrentProbeAoutLinearization != null)
            {
                this.m_ucPolynomialCurrentProbeAoutLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }

            // The strain gauge control gets the same bounds and RMS flag.
            if (this.m_ucStrainGageLinearization != null)
            {
                this.m_ucStrainGageLinearization.SetTechnicalRanges(dRangeFrom, dRangeTo, bRMSRange);
            }
        }

        /// <summary>
        /// Forwards the child control's validity to this control's own subscribers.
        /// </summary>
        private void UcLinearizationControl_SensorLinearizationValidtyChanged(bool BoolValue)
        {
            // Checked each time because the owner may not have subscribed.
            if (this.SensorLinearizationValidtyChanged != null)
            {
                this.SensorLinearizationValidtyChanged(BoolValue);
            }
        }

        #endregion

        #region Private Event handler

        /// <summary>
        /// Also wired to SelectedIndexChanged. For thermocouple and RTD sensors the range follows
        /// from the mode and unit, is kept as override values and is written into the boxes. The
        /// linearization control is then rebuilt for the new unit.
        /// </summary>
        private void cmbUnits_TextUpdate(object sender, EventArgs e)
        {
            // These stay 0 for non-temperature sensors but are then not used, because the
            // assignment below is guarded by the same cast.
            double dRangeFrom = 0.0;
            double dRangeTo = 0.0;

            // The cast gives null both for a null sensor and for a non-temperature sensor, and
            // both cases skip the range lookup.
            Thermo_Sensor thermo = m_objSensor as Thermo_Sensor;
            if (thermo != null)
            {
                // cmbSensorModes is only filled when a sensor has two or more modes. With zero or
                // one mode, SelectedItem is null, and that null is what gets passed.
                thermo.GetTemperatureRanges(cmbSensorModes.SelectedItem as SensorMode, cmbUnits.Text, out dRangeFrom, out dRangeTo);
            }

            if (thermo != null)
            {
                // Kept so the temperature-derived range is also recorded outside the text boxes.
                m_dRangeFromOverride = dRangeFrom;
                m_dRangeToOverride = dRangeTo;

                // Writing the boxes raises their TextChanged handlers and so
                // SensorInformationChanged, but not Validating.
                tbMin.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dRangeFrom, 7, cmbUnits.Text).Trim();
                tbMax.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dRangeTo, 7, cmbUnits.Text).Trim();
            }

            // Reformats tbMax with the new unit and updates the labels and every cached control.
            SetUnits(cmbUnits.Text);

            // Shows the control for the current conversion type again. AddLinearizationControl
            // then pushes the new unit and range into it.
            cmbLinearization_SelectedIndexChanged(cmbLinearization, EventArgs.Empty);
        }

        /// <summary>
        /// On leaving tbMax, unparseable input becomes 10 and the value is reformatted before the
        /// ranges are pushed to the controls.
        /// </summary>
        private void tbNominalRange_Validating(object sender, CancelEventArgs e)
        {
            // Disabled boxes are skipped. In temperature mode pnlNominalValue is disabled, so its
            // boxes report Enabled false.
            TextBox tb = sender as TextBox;
            if (tb == null || !tb.Enabled)
            {
                return;
            }

            // Parsing uses the same helper as GetTechnicalRanges. For example, "abc" becomes 10
            // and is shown formatted with the max unit label.
            double dValue = FloatingPoint.ConvertStringToDouble(tb.Text);
            if (double.IsNaN(dValue))
            {
                dValue = 10;
            }
            // Rewriting the box shows the normalized number the controls will receive.
            tb.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dValue, 7, this.lblUnitsMax.Text).Trim();
            // Pushes the new bound to every cached control, not only the one shown.
            SetTechnicalRanges();
        }

        /// <summary>
        /// Same handling for tbMin, formatted with the min unit label.
        /// </summary>
        private void tbMin_Validating(object sender, CancelEventArgs e)
        {
            // Same guard as tbNominalRange_Validating. Disabled or non-text-box senders return at
            // once.
            TextBox tb = sender as TextBox;
            if (tb == null || !tb.Enabled) return;

            double value = FloatingPoint.ConvertStringToDouble(tb.Text);
            if (double.IsNaN(value))
            {
                value = 10;
            }

            // Formatted with lblUnitsMin, which SetUnits keeps equal to lblUnitsMax.
            tb.Text = FloatingPoint.ConvertDoubleToStringTrimmed(value, 7, lblUnitsMin.Text).Trim();
            SetTechnicalRanges();
        }

        /// <summary>
        /// A polarity change re-pushes the ranges and notifies listeners, with no change to the
        /// range text.
        /// </summary>
        private void radPolar_CheckedChanged(object sender, System.EventArgs e)
        {
            SetTechnicalRanges();
            TriggerInformationChangedEvent();
        }

        private void cmbLinearization_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Layout is suspended while the old control is removed and the new one is added, so
            // the panel lays out once.
            pnlLinearization.SuspendLayout();
            SensorLinConversionType enuLinConvType = SensorLinConversionType.TwoPoint;
            // With nothing selected, two-point is assumed, matching the default in Apply.
            if (this.cmbLinearization.SelectedItem is SensorLinConversionTypeWrapper)
            {
                // Any item that is not a wrapper, or no selection at all, keeps the TwoPoint
                // default.
                enuLinConvType = ((SensorLinConversionTypeWrapper)this.cmbLinearization.SelectedItem).Type;
            }

            // Bridge variants take priority over every probe variant in the zero/span and
            // two-point branches. Tabular and polynomial have no bridge variant.
            bool bStrainGageMode = false;
            if (m_objSensor != null)
            {
                // Load cells, pressure transducers and strain gauges use the bridge variants for
                // zero/span and two-point.
                bStrainGageMode = m_objSensor.SensorType == SensorType.LoadCell || m_objSensor.SensorType == SensorType.PressureTransducer || m_objSensor.SensorType == SensorType.StrainGage;
            }

            bool bVoltageProbeInputMode = false;
            bool bCheckVoutStrainGageRatio = false;

            // The sub-type comes from VoltageSensor. SetCurrentSensor instead compares ToString
            // with SensorID constants, and only to decide whether StrainGage is offered.
            if (m_objSensor is VoltageSensor)
            {
                VoltageSensor.VoltageSensorType subType = ((VoltageSensor)m_objSensor).VoltageSensorSubType;
                bVoltageProbeInputMode = (subType == VoltageSensor.VoltageSensorType.Typ_Current) ||
                    (subType == VoltageSensor.VoltageSensorType.Typ_Act_Diff) ||
                    (subType == VoltageSensor.VoltageSensorType.Typ_Pas_Diff) ||
                    (subType == VoltageSensor.VoltageSensorType.Typ_Pas_Floating_Diff) ||
                    (subType == VoltageSensor.VoltageSensorType.Typ_Pas_SE) ||
                    (subType == VoltageSensor.VoltageSensorType.Typ_Pas_SE_Iso) ||
                    (subType == VoltageSensor.VoltageSensorType.Typ_Passiv) ||
                    (subType == VoltageSensor.VoltageSensorType.Typ_Pas_Diff_SAFETY_EARTHED);

                // A single sub-type selects the Vout variants.
                bCheckVoutStrainGageRatio = (subType == VoltageSensor.VoltageSensorType.Typ_Act_Diff_Bridge);
            }

            bool bIsAoutMode = false;
            if (m_objSensor is CurrentSensor)
            {
                CurrentSensor.CurrentSensorType subType = ((CurrentSensor)m_objSensor).CurrentSensorSubType;
                // Only the Aout_ChannelBox sub-type selects the Aout variants.
                bIsAoutMode = (subType == CurrentSensor.CurrentSensorType.Aout_ChannelBox);
            }

            object oProbeType = null;
            if (m_objSensor != null)
            {
                // Read for every sensor type. For a non-probe sensor the value is not a string, so
                // strProbeType becomes empty.
                m_objSensor.GetSetting(SensorSettingType.VoltageProbe_ProbeType, out oProbeType);
            }

            string strProbeType = oProbeType is string ? oProbeType as string : string.Empty;
            bool bIsProbe1to1 = string.Compare(this.cmbUnits.Text, strProbeType) == 0;

            bIsProbe1to1 = false;

            // In every family the variant is created on first use and cached. It becomes the
            // "used" control that Apply and the reload path refer to. The branch order sets
            // priority: bridge, then 1:1, voltage probe, Vout, Aout, then generic.
            switch (enuLinConvType)
            {
                // Zero/span: a variant is chosen by priority, created if its field is null, and
                // then stored as the used pointer.
                case SensorLinConversionType.ZeroSpan:
                    if (bStrainGageMode)
                    {
                        if (this.m_ucZeroSpanBridgeLinearization == null)
                        {
                            this.m_ucZeroSpanBridgeLinearization = new ZeroSpanBridgeLinearization(this);
                        }
                        // Rechoosing the same variant reuses the cached instance and its edits.
                        this.m_ucZeroSpanUsedLinearization = this.m_ucZeroSpanBridgeLinearization;
                    }
                    else if (bIsProbe1to1)
                    {
                        if (this.m_ucZeroSpan1to1Linearization == null)
                        {
                            this.m_ucZeroSpan1to1Linearization = new ZeroSpan1to1Linearization(this);
                        }
                        this.m_ucZeroSpanUsedLinearization = this.m_ucZeroSpan1to1Linearization;
                    }
                    else if (bVoltageProbeInputMode)
                    {
                        if (this.m_ucZeroSpanVoltageProbeLinearization == null)
                        {
                            this.m_ucZeroSpanVoltageProbeLinearization = new VoltageProbeLinearization(this);
                        }
                        this.m_ucZeroSpanUsedLinearization = this.m_ucZeroSpanVoltageProbeLinearization;
                    }
                    else if (bCheckVoutStrainGageRatio)
                    {
                        if (this.m_ucZeroSpanCurrentProbeVoutLinearization == null)
                        {
                            this.m_ucZeroSpanCurrentProbeVoutLinearization = new CurrentProbeVoutLinearization(this);
                        }
                        this.m_ucZeroSpanUsedLinearization = this.m_ucZeroSpanCurrentProbeVoutLinearization;
                    }
                    else if (bIsAoutMode)
                    {
                        if (this.m_ucZeroSpanCurrentProbeAoutLinearization == null)
                        {
                            this.m_ucZeroSpanCurrentProbeAoutLinearization = new CurrentProbeAoutLinearization(this);
                        }
                        this.m_ucZeroSpanUsedLinearization = this.m_ucZeroSpanCurrentProbeAoutLinearization;
                    }
                    else
                    {
                        if (this.m_ucZeroSpanLinearization == null)
                        {
                            this.m_ucZeroSpanLinearization = new ZeroSpanLinearization(this);
                        }
                        this.m_ucZeroSpanUsedLinearization = this.m_ucZeroSpanLinearization;
                    }
                    // Even a cached control is given the sensor, units and range again here before
                    // it is shown.
                    this.AddLinearizationControl(this.m_ucZeroSpanUsedLinearization);
                    break;

                // Two-point follows the same priority and caching as zero/span.
                case SensorLinConversionType.TwoPoint:
                    if (bStrainGageMode)
                    {
                        if (this.m_ucTwoPointBridgeLinearization == null)
                        {
                            this.m_ucTwoPointBridgeLinearization = new TwoPointBridgeLinearization(this);
                        }
                        this.m_ucTwoPointUsedLinearization = this.m_ucTwoPointBridgeLinearization;
                    }
                    else if (bIsProbe1to1)
                    {
                        if (this.m_ucTwoPoint1to1Linearization == null)
                        {
                            this.m_ucTwoPoint1to1Linearization = new TwoPoint1to1Linearization(this);
                        }
                        this.m_ucTwoPointUsedLinearization = this.m_ucTwoPoint1to1Linearization;
                    }
                    else if (bVoltageProbeInputMode)
                    {
                        if (this.m_ucTwoPointVoltageProbeLinearization == null)
                        {
                            this.m_ucTwoPointVoltageProbeLinearization = new TwoPointVoltageProbeLinearization(this);
                        }
                        this.m_ucTwoPointUsedLinearization = this.m_ucTwoPointVoltageProbeLinearization;
                    }
                    else if (bCheckVoutStrainGageRatio)
                    {
                        if (this.m_ucTwoPointCurrentProbeVoutLinearization == null)
                        {
                            this.m_ucTwoPointCurrentProbeVoutLinearization = new TwoPointCurrentProbeVoutLinearization(this);
                        }
                        this.m_ucTwoPointUsedLinearization = this.m_ucTwoPointCurrentProbeVoutLinearization;
                    }
                    else if (bIsAoutMode)
                    {
                        if (this.m_ucTwoPointCurrentProbeAoutLinearization == null)
                        {
                            this.m_ucTwoPointCurrentProbeAoutLinearization = new TwoPointCurrentProbeAoutLinearization(this);
                        }
                        this.m_ucTwoPointUsedLinearization = this.m_ucTwoPointCurrentProbeAoutLinearization;
                    }
                    else
                    {
                        if (this.m_ucTwoPointLinearization == null)
                        {
                            this.m_ucTwoPointLinearization = new TwoPointLinearization(this);
                        }
                        this.m_ucTwoPointUsedLinearization = this.m_ucTwoPointLinearization;
                    }
                    // Replaces whatever control the panel held, including one from another family.
                    this.AddLinearizationControl(this.m_ucTwoPointUsedLinearization);
                    break;

                // Tabular has no bridge branch, so load cells and pressure transducers fall
                // through to the probe tests and then to the generic tabular control.
                case SensorLinConversionType.Tabular:
                    if (bIsProbe1to1)
                    {
                        if (this.m_ucTabular1to1Linearization == null)
                        {
                            this.m_ucTabular1to1Linearization = new Tabular1to1Linearization(this);
                        }
                        this.m_ucTabularUsedLinearization = this.m_ucTabular1to1Linearization; ;
                    }
                    else if (bVoltageProbeInputMode)
                    {
                        if (this.m_ucTabularVoltageProbeLinearization == null)
                        {
                            this.m_ucTabularVoltageProbeLinearization = new TabularVoltageProbeLinearization(this);
                        }
                        this.m_ucTabularUsedLinearization = this.m_ucTabularVoltageProbeLinearization;
                    }
                    else if (bCheckVoutStrainGageRatio)
                    {
                        if (this.m_ucTabularCurrentProbeVoutLinearization == null)
                        {
                            this.m_ucTabularCurrentProbeVoutLinearization = new TabularCurrentProbeVoutLinearization(this);
                        }
                        this.m_ucTabularUsedLinearization = this.m_ucTabularCurrentProbeVoutLinearization;
                    }
                    else if (bIsAoutMode)
                    {
                        if (this.m_ucTabularCurrentProbeAoutLinearization == null)
                        {
                            this.m_ucTabularCurrentProbeAoutLinearization = new TabularCurrentProbeAoutLinearization(this);
                        }
                        this.m_ucTabularUsedLinearization = this.m_ucTabularCurrentProbeAoutLinearization;
                    }
                    else
                    {
                        if (this.m_ucTabularLinearization == null)
                        {
                            this.m_ucTabularLinearization = new TabularLinearization(this);
                        }
                        this.m_ucTabularUsedLinearization = this.m_ucTabularLinearization;
                    }
                    // Shows the chosen tabular variant, which Apply later calls through
                    // m_ucTabularUsedLinearization.
                    this.AddLinearizationControl(this.m_ucTabularUsedLinearization);
                    break;

                // Polynomial uses the same order as tabular.
                case SensorLinConversionType.Polynomial:
                    if (bIsProbe1to1)
                    {
                        if (this.m_ucPolynomial1to1Linearization == null)
                        {
                            this.m_ucPolynomial1to1Linearization = new Polynomial1to1Linearization(this);
                        }
                        this.m_ucPolynomialUsedLinearization = this.m_ucPolynomial1to1Linearization;
                    }
                    else if (bVoltageProbeInputMode)
                    {
                        if (this.m_ucPolynomialVoltageProbeLinearization == null)
                        {
                            this.m_ucPolynomialVoltageProbeLinearization = new PolynomialVoltageProbeLinearization(this);
                        }
                        this.m_ucPolynomialUsedLinearization = this.m_ucPolynomialVoltageProbeLinearization;
                    }
                    else if (bCheckVoutStrainGageRatio)
                    {
                        if (this.m_ucPolynomialCurrentProbeVoutLinearization == null)
                        {
                            this.m_ucPolynomialCurrentProbeVoutLinearization = new PolynomialCurrentProbeVoutLinearization(this);
                        }
                        this.m_ucPolynomialUsedLinearization = this.m_ucPolynomialCurrentProbeVoutLinearization;
                    }
                    else if (bIsAoutMode)
                    {
                        if (this.m_ucPolynomialCurrentProbeAoutLinearization == null)
                        {
                            this.m_ucPolynomialCurrentProbeAoutLinearization = new PolynomialCurrentProbeAoutLinearization(this);
                        }
                        this.m_ucPolynomialUsedLinearization = this.m_ucPolynomialCurrentProbeAoutLinearization;
                    }
                    else
                    {
                        if (this.m_ucPolynomialLinearization == null)
                        {
                            this.m_ucPolynomialLinearization = new PolynomialLinearization(this);
                        }
                        this.m_ucPolynomialUsedLinearization = this.m_ucPolynomialLinearization;
                    }
                    this.AddLinearizationControl(this.m_ucPolynomialUsedLinearization);
                    break;

                // Strain gauge has one control and no used pointer.
                // cmbSensorModes_SelectedIndexChanged sets its gauge maximum when the mode
                // changes.
                case SensorLinConversionType.StrainGage:
                    if (this.m_ucStrainGageLinearization == null)
                    {
                        this.m_ucStrainGageLinearization = new StrainGageLinearization(this);
                    }
                    this.AddLinearizationControl(this.m_ucStrainGageLinearization);
                    break;
            }

            // Performs the layout suspended at the top.
            pnlLinearization.ResumeLayout(true);

            // Fires on every run, including the direct calls from SetCurrentSensor and
            // cmbUnits_TextUpdate, so loading a sensor also notifies listeners.
            this.TriggerInformationChangedEvent();
        }

        /// <summary>
        /// Reports the validity of the control now in the panel, or false when the panel holds no
        /// linearization control.
        /// </summary>
        internal bool SensorLinearizationValid
        {
            get
            {
                // The panel holds at most one linearization control, so the first one found is the
                // shown one.
                foreach (Control crControl in this.pnlLinearization.Controls)
                {
                    if (crControl is LinearizationBase)
                    {
                        return ((LinearizationBase)crControl).SensorLinearizationValid;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True for any unit string, including an empty one, that differs from the current-unit
        /// resource.
        /// </summary>
        internal bool MeasureExcitationInVolts
        {
            get
            {
                // Excitation counts as volts unless its unit string equals the current-unit
                // resource.
                return string.Compare(this.excitation_settings.ExcitationUnits, Perception.Sheets.Sensors.Properties.Resources.EXCITATION_CURRENT_UNIT) != 0;
            }
        }

        /// <summary>
        /// Writes everything to the sensor between begin and end markers. Returns the linearization
        /// result, which is forced to false when a range bound is NaN.
        /// </summary>
        internal bool Apply()
        {
            // Stays false if no family control matches the selection.
            bool bResult = false;

            SensorMode objNewSensorMode;

            // Nothing is written and no begin/end batch is opened for a missing sensor.
            if (this.m_objSensor == null)
            {
                return bResult;
            }
            // Every write below falls between this call and SetEndSettingsOnTargets.
            this.m_objSensor.SetBeginSettingsOnTargets();

            // Null when the mode combo box is hidden or empty, and then the sensor's mode is left
            // unchanged.
            objNewSensorMode = this.cmbSensorModes.SelectedItem as SensorMode;

            if (objNewSensorMode != null)
            {
                // The mode is applied before the linearization so the linearization is written for
                // the new mode.
                this.m_objSensor.SetSupportedSensorMode(objNewSensorMode);
            }

            // With no selection, TwoPoint is assumed, matching
            // cmbLinearization_SelectedIndexChanged.
            SensorLinConversionType linType = SensorLinConversionType.TwoPoint;
            if (this.cmbLinearization.SelectedItem is SensorLinConversionTypeWrapper)
            {
                linType = ((SensorLinConversionTypeWrapper)this.cmbLinearization.SelectedItem).Type;
            }

            // Only the control of the selected family is applied. The cached controls of other
            // families are ignored.
            if (linType == SensorLinConversionType.ZeroSpan && this.m_ucZeroSpanUsedLinearization != null)
            {
                // The result of this single Apply becomes the method's result, unless the range
                // check below clears it.
                bResult = this.m_ucZeroSpanUsedLinearization.Apply();
            }
            else if (linType == SensorLinConversionType.TwoPoint && this.m_ucTwoPointUsedLinearization != null)
            {
                bResult = this.m_ucTwoPointUsedLinearization.Apply();
            }
            else if (linType == SensorLinConversionType.Tabular && this.m_ucTabularUsedLinearization != null)
            {
                bResult = this.m_ucTabularUsedLinearization.Apply();
            }
            else if (linType == SensorLinConversionType.Polynomial && this.m_ucPolynomialUsedLinearization != null)
            {
                bResult = this.m_ucPolynomialUsedLinearization.Apply();
            }
            else if (linType == SensorLinConversionType.StrainGage && this.m_ucStrainGageLinearization != null)
            {
                // Strain gauge uses its only field, since it has no used pointer.
                bResult = this.m_ucStrainGageLinearization.Apply();
            }

            // Probe settings are written after the linearization and before the front-end and
            // excitation settings.
            this.ctrlCurrentProbeVout_settings.ApplySensor(m_objSensor);
            this.ctrlCurrentProbeAout_settings.ApplySensor(m_objSensor);
            this.ctrlVoltageProbe_settings.ApplySensor(m_objSensor);

            this.resfront_settings.ApplySettings(this.m_objSensor);
            this.excitation_settings.ApplySettings(this.m_objSensor);
            this.excitation_frequency_settings.ApplySettings(this.m_objSensor);
            //CAN
            this.CAN_settings.ApplySensor();
            this.CAN_Linearization.ApplySensor();

            // The unit is trimmed before it is stored and looked up. The thermocouple path passes
            // the combo box text as it is.
            string unitString = this.cmbUnits.Text;

            if (!string.IsNullOrEmpty(unitString))
            {
                unitString = unitString.Trim();
            }

            // Thermocouple sensors set their unit through their own SetUnits instead of the
            // generic unit setting.
            Thermo_TC_Sensor thermo_TC = this.m_objSensor as Thermo_TC_Sensor;

            if (thermo_TC != null)
            {
                thermo_TC.SetUnits(cmbUnits.Text);
            }
            else if (m_objSensor.SensorType == SensorType.FloatSwitch)
            {
                // Float switches write their own unit key, the same split SetCurrentSensor reads.
                this.m_objSensor.SetSetting(SensorSettingType.FloatSwitchTransducer_UnitsString, unitString);
            }
            else
            {
                this.m_objSensor.SetSetting(SensorSettingType.GenericTransducer_UnitsString, unitString);
            }

            // Looked up with the trimmed text, so a unit differing only in spaces counts as known.
            UnitString crPresetUnit = UnitStrings.Instance[unitString];

            // A unit not yet in the shared list is added with factor 1 and offset 0 and saved
            // right away, so it appears in later unit lists.
            if (crPresetUnit == null) //only if it is a new one
            {
                UnitStrings.Instance.Add(new CustomUnitString(null, AllowEngineeringUnits.Yes, 1.0, 1.0, 0.0, unitString, true));
                UnitStrings.Instance.SaveXML();
            }

            double dRangeFrom = double.NaN;
            double dRangeTo = double.NaN;
            bool bRMSRange = false;
            // Reads the text boxes, so any unvalidated text is still parsed here, with 0 and 10
            // for text that does not parse.
            GetTechnicalRanges(out dRangeFrom, out dRangeTo, out bRMSRange);
            // The RMS flag is stored on the sensor even when the range is not written.
            this.m_objSensor.RMSRange = bRMSRange;

            if (double.IsNaN(dRangeFrom) || double.IsNaN(dRangeTo))
            {
                bResult = false;
            }
            else
            {
                // Recomputed from the trimmed unit. bRMSRange already requires a visible check
                // box, and this adds the unit test for the stored text.
                bool bRMSAllowed = CheckRMSAllowed(unitString);

                // RMS ranges are stored as peak values, for example 10 V RMS is stored as 14.142.
                // This is the inverse of the √2 division on load.
                if (bRMSAllowed && bRMSRange)
                {
                    // √2 comes from LinearizationBase here, while loading divides by Math.Sqrt(2).
                    double dSQRT2 = LinearizationBase.SQRT2;
                    dRangeFrom *= dSQRT2;
                    dRangeTo *= dSQRT2;
                }

                if (m_objSensor.SensorType == SensorType.FloatSwitch)
                {
                    // Min and Max store an ascending range even if the user swapped the bounds,
                    // for example 10 and 0 are stored as 0 and 10.
                    this.m_objSensor.SetSetting(SensorSettingType.FloatSwitchTransducer_RangeFrom, Math.Min(dRangeFrom, dRangeTo));
                    this.m_objSensor.SetSetting(SensorSettingType.FloatSwitchTransducer_RangeTo, Math.Max(dRangeFrom, dRangeTo));
                }
                else
                {
                    this.m_objSensor.SetSetting(SensorSettingType.GenericTransducer_RangeFrom, Math.Min(dRangeFrom, dRangeTo));
                    this.m_objSensor.SetSetting(SensorSettingType.GenericTransducer_RangeTo, Math.Max(dRangeFrom, dRangeTo));
                }
            }

            // Counter, RPM and wiring are written after the range, still inside the batch.
            ctrlCounter_settings.ApplySensor(this.m_objSensor);
            ctrlRPM_settings.ApplySensor(this.m_objSensor);
            wiring_settings.ApplySettings(this.m_objSensor);
            // Closes the batch opened by SetBeginSettingsOnTargets, so every setting above must
            // come before this call.
            this.m_objSensor.SetEndSettingsOnTargets();

            // Reloads the panel from the sensor so it shows what the sensor actually holds after
            // applying.
            SetCurrentSensor(this.m_objSensor, true);

            // The value is read before the reload above, and the reload does not change it.
            return bResult;
        }

        /// <summary>
        /// VOUT and float switch sensors never offer RMS. Otherwise the unit must be V or A, either
        /// alone or with an m or k prefix: "V", "mA" and "kV" pass, while "MV", "Vrms" and "" fail.
        /// </summary>
        private bool CheckRMSAllowed(string strUnits)
        {
            // A null sensor skips the type test, so only the unit text decides.
            if (m_objSensor != null)
            {
                if (this.m_objSensor.SensorType == SensorType.VOUT || this.m_objSensor.SensorType == SensorType.FloatSwitch)
                {
                    return false;
                }
            }

            if (string.IsNullOrEmpty(strUnits))
            {
                return false;
            }
            // Any unit longer than two characters fails, for example "mVs".
            if (strUnits.Length > 2)
            {
                return false;
            }
            if (!strUnits.EndsWith("V") && !strUnits.EndsWith("A"))
            {
                return false;
            }
            // A bare "V" or "A" passes.
            if (strUnits.Length == 1)
            {
                return true;
            }
            // A two-character unit needs an m or k prefix, so "uA" fails.
            if (!strUnits.StartsWith("m") && !strUnits.StartsWith("k"))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region double receiptExcitationVoltage(Current source resistance,Voltage source resistance)

        /// <summary>
        /// Stores the channel that SetCurrentSensor and SetRestrictions enable or disable.
        /// </summary>
        internal void SetMeasurementChannelSource(MeasurementChannel measurementChannel)
        {
            this.m_MeasurementChannel = measurementChannel;
        }

        /// <summary>
        /// Requires SetMeasurementChannelSource to have been called first.
        /// </summary>
        internal object MeasurementChannel
        {
            get
            {
                // Returns whatever the stored channel's GetChannel reports.
                return this.m_MeasurementChannel.GetChannel();
            }
        }

        internal double Excitation
        {

            get
            {
                // Read from the excitation settings control, with no conversion by this class.
                return this.excitation_settings.ExcitationValue;
            }
        }

        #endregion double receiptExcitationVoltage(Current source resistance,Voltage source resistance)

        /// <summary>
        /// A thermocouple mode change reruns the unit handler, because the range depends on the
        /// mode. A strain gauge mode sets the maximum number of active gauges.
        /// </summary>
        private void cmbSensorModes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs the unit handler so the temperature range and boxes follow the new mode.
            if (m_objSensor is Thermo_TC_Sensor)
            {
                this.cmbUnits_TextUpdate(cmbUnits, e);
            }

            if (m_objSensor is StrainGageSensor)
            {
                // Read as SensorMode, which cmbSensorModes holds when it was filled.
                SensorMode Mode = cmbSensorModes.SelectedItem as SensorMode;
                if (m_ucStrainGageLinearization != null)
                {
                    // Only applied if the strain gauge control has been created.
                    m_ucStrainGageLinearization.SetActiveGagesMaximum(Mode.SettingValue);
                }
            }

            TriggerInformationChangedEvent();
        }

        /// <summary>
        /// Unit text changes only notify. Ranges and controls are recalculated by
        /// cmbUnits_TextUpdate.
        /// </summary>
        private void cmbUnits_TextChanged(object sender, EventArgs e)
        {
            TriggerInformationChangedEvent();
        }

        /// <summary>
        /// Notifies on every keystroke. The range reaches the controls only on Validating.
        /// </summary>
        private void tbNominalRange_TextChanged(object sender, EventArgs e)
        {
            this.TriggerInformationChangedEvent();
        }

        /// <summary>
        /// Toggling RMS only notifies. The flag reaches the controls on the next SetTechnicalRanges
        /// call and the sensor on Apply.
        /// </summary>
        private void chkRMS_CheckedChanged(object sender, EventArgs e)
        {
            TriggerInformationChangedEvent();
        }

        /// <summary>
        /// Same as the max box: notification only until validation.
        /// </summary>
        private void tbMin_TextChanged(object sender, EventArgs e)
        {
            TriggerInformationChangedEvent();
        }

        #region Restrictions

        /// <summary>
        /// Part of IRestrictions. Only ReadOnly disables editing.
        /// </summary>
        public RestrictionsType Restrictions
        {
            get { return this.m_Restrictions; }
            set
            {
                // Assigning the same value does nothing, so the enabled states are not reapplied.
                if (this.m_Restrictions == value)
                {
                    return;
                }
                // Stored before SetRestrictions runs, because IsReadWrite reads the field.
                this.m_Restrictions = value;

                // The enabled states change at once, and the panel's own Enabled is recalculated
                // on the next SetCurrentSensor.
                this.SetRestrictions();
            }
        }

        /// <summary>
        /// Every cached control is enabled or disabled, not only the one shown, so a control shown
        /// later already follows the restriction.
        /// </summary>
        private void SetRestrictions()
        {
            // Computed once and reused for every control.
            bool isReadWrite = this.IsReadWrite();

            if (this.m_MeasurementChannel != null)
                this.m_MeasurementChannel.Enabled = isReadWrite;

            // The used pointers alias variant fields, so some controls get the same value twice.
            if (this.m_ucZeroSpanUsedLinearization != null)
            {
                this.m_ucZeroSpanUsedLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucTabularUsedLinearization != null)
            {
                this.m_ucTabularUsedLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucPolynomialUsedLinearization != null)
            {
                this.m_ucPolynomialUsedLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucTwoPointUsedLinearization != null)
            {
                this.m_ucTwoPointUsedLinearization.Enabled = isReadWrite;
            }
            // The strain gauge control follows the same restriction.
            if (this.m_ucStrainGageLinearization != null)
            {
                this.m_ucStrainGageLinearization.Enabled = isReadWrite;
            }

            if (this.m_ucZeroSpanBridgeLinearization != null)
            {
                this.m_ucZeroSpanBridgeLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucZeroSpan1to1Linearization != null)
            {
                this.m_ucZeroSpan1to1Linearization.Enabled = isReadWrite;
            }
            if (this.m_ucZeroSpanLinearization != null)
            {
                this.m_ucZeroSpanLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucZeroSpanVoltageProbeLinearization != null)
            {
                this.m_ucZeroSpanVoltageProbeLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucZeroSpanCurrentProbeVoutLinearization != null)
            {
                this.m_ucZeroSpanCurrentProbeVoutLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucZeroSpanCurrentProbeAoutLinearization != null)
            {
                this.m_ucZeroSpanCurrentProbeAoutLinearization.Enabled = isReadWrite;
            }

            if (this.m_ucTwoPointBridgeLinearization != null)
            {
                this.m_ucTwoPointBridgeLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucTwoPoint1to1Linearization != null)
            {
                this.m_ucTwoPoint1to1Linearization.Enabled = isReadWrite;
            }
            if (this.m_ucTwoPointVoltageProbeLinearization != null)
            {
                this.m_ucTwoPointVoltageProbeLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucTwoPointCurrentProbeVoutLinearization != null)
            {
                this.m_ucTwoPointCurrentProbeVoutLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucTwoPointCurrentProbeAoutLinearization != null)
            {
                this.m_ucTwoPointCurrentProbeAoutLinearization.Enabled = isReadWrite;
            }
            if (this.m_ucTwoPointLinearization != null)
            {
                this.m_ucTwoPointLinearization.Enabled = isReadWrite;
            }

            if (this.m_ucTabular1to1Linearization != null)
            {
                this.m_ucTabular1to1Linearization.Enabled = isReadWrite;
            }
            if (this.m_ucTabularLinearization != null)
            {
                this.m_ucTabularLinearization.Enabled = isReadWrite;
            }

            if (this.m_ucPolynomial1to1Linearization != null)
            {
                this.m_ucPolynomial1to1Linearization.Enabled = isReadWrite;
            }
            if (this.m_ucPolynomialLinearization != null)
            {
                this.m_ucPolynomialLinearization.Enabled = isReadWrite;
            }
        }

        /// <summary>
        /// Any value other than ReadOnly counts as read-write.
        /// </summary>
        private bool IsReadWrite()
        {
            return this.m_Restrictions != RestrictionsType.ReadOnly;
        }

        #endregion Restrictions

        #region Dispose

        /// <summary>
        /// Releases the linearization controls before the designer components and the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Controls are detached from the panel before disposal, so their handlers are
                // removed and the panel never holds a disposed child.
                this.RemoveLinearizationControl();
                this.DisposeLinearizationControls();

                // Designer components exist only if the designer created any.
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // Always called, including for disposing false.
            base.Dispose(disposing);
        }

        #endregion Dispose
    }
}
