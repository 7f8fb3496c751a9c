/*
 * Collects an AC power measurement setup and turns it into power and uncertainty results. The
 * setup covers the recorder, the voltage channel, the current channel with an optional CT and
 * burden resistor, the input signal values and the ambient temperature. Set_U_RMS and Set_I_RMS
 * derive the voltage range, current range and shunt factor from these inputs and store them in
 * fields. DoCalculations reads those fields, builds one or three Phase objects and runs
 * ACDCCalculator.Execute. The calculator calls back into SettingsComplete and InputSignalsComplete
 * for validation. Nearly every input change goes through Reset_AC_MU, which clears the calculator
 * outputs, the parent's AC results and the result panel. ParentControl must be set before
 * Main_Load, because AC_StartUpAndReset and DoCalculations depend on it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.Core.Extensions;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Perception.Sheets.MU.Controls;
using Perception.Sheets.MU.Models;
using Perception.Sheets.MU.Properties;
using Perception.Sheets.MU.ViewModels;
using Math = System.Math;
using StringComparison = System.StringComparison;
using TextBox = System.Windows.Forms.TextBox;

namespace Perception.Sheets.MU
{
    using Settings = Perception.Sheets.MU.Properties.Settings;

    public partial class ACPowerControl : UserControl
    {
        #region FIELDS

        /// <summary>
        /// Host control that supplies DataSourceMan, the recorder catalogue and the shared result
        /// display. It stays null until ParentControl is assigned, and AC_StartUpAndReset does
        /// nothing while it is null.
        /// </summary>
        private MU_CalculationsControl _parentControl;
        /// <summary>
        /// Created once in the constructor and kept for the control's lifetime; its events are
        /// subscribed in HookToCalculator and removed in OnDisposed.
        /// </summary>
        private ACDCCalculator _calculator;

        private bool _markMissingInformation;
        /// <summary>
        /// Stays true until the Main_Load event handler finishes. While it is true, the fc and
        /// temperature handlers ignore changes, because applying persisted settings during load
        /// would otherwise trigger resets.
        /// </summary>
        private bool _busyInitiating = true;

        /// <summary>
        /// Passed to the result panel as the number of decimal digits it may display.
        /// </summary>
        private int _maxDecimalDigitsDisplayed = 5;

        /// <summary>
        /// Voltage range chosen by Set_U_RMS or LoadTestData and fed to the calculator as U_Range;
        /// 0 means no valid range.
        /// </summary>
        private double _U_range = 100;
        /// <summary>
        /// Current range at the primary side, after applying the CT factor and burden resistance; 0
        /// means no usable range was found.
        /// </summary>
        private double _I_range = 1;
        /// <summary>
        /// Range at the recorder's own current input. Set_I_RMS resets it to 1 and replaces it only
        /// on the GN310/GN610 path.
        /// </summary>
        private double _I_rangeRecorder = 1;
        /// <summary>
        /// Shunt or burden value passed to the calculator. Set_I_RMS sets it back to 0.33 on each
        /// run that gets past the input check, then replaces it with the burden resistance or the
        /// recorder's shunt factor.
        /// </summary>
        private double _I_Amplifier_Shunt = 0.33;
        /// <summary>
        /// Current factor of the selected CT sensor, or 1 when no sensor is selected. It divides
        /// the RMS current to get the CT secondary side.
        /// </summary>
        private double _factorCT = 1;

        /// <summary>
        /// AC maximum of the selected sensor. A value of 0 switches off the over-range check in
        /// IsCurrentChannelOK.
        /// </summary>
        private double _CT_RangeMax;

        /// <summary>
        /// Mirrors muFc; UnRegister persists it only when it is not NaN.
        /// </summary>
        private double _fc = 500e3;

        /// <summary>
        /// Created lazily by UpdateChart_InputSignals and disposed in OnDisposed.
        /// </summary>
        private IInputSignalsModel _model;

        /// <summary>
        /// View model bound to the WPF graph. It is created once, on the first chart update.
        /// </summary>
        private InputSignalsViewModel _vm;

        /// <summary>
        /// Re-entrancy guard. Handling a recorder change can reset and restore the recorder
        /// selection, which raises SelectedItemChanged again.
        /// </summary>
        private bool _isBusy_muSel_ACRecorder_SelectedIndexChanged;

        /// <summary>
        /// Re-entrancy guard for Reset_AC_MU. Clearing the calculator can raise OnResetOutputs,
        /// whose handler calls Reset_AC_MU again.
        /// </summary>
        private bool _resetBusy;
        #endregion
        #region PROPERTIES
        /// <summary>
        /// Read live from the input control on every access, not cached. The value changes as soon
        /// as the user edits the field.
        /// </summary>
        private double U_RMS => numAC_U_RMS_in.DoubleValue;
        private double I_RMS => numAC_I_RMS_in.DoubleValue;
        /// <summary>
        /// Exposes the calculator so callers can read results after a calculation.
        /// </summary>
        public ACDCCalculator Calculator => _calculator;
        #endregion

        #region CTOR

        /// <summary>
        /// InitializeComponent must run first, because it creates muCalculatePanel1 and the other
        /// child controls used below.
        /// </summary>
        public ACPowerControl()
        {
            InitializeComponent();

            // The calculator must exist before HookToCalculator runs, since the hook returns early
            // when it is null.
            _calculator = new ACDCCalculator();
            muCalculatePanel1.MaxDecimalDigitsDisplayed = _maxDecimalDigitsDisplayed;
            HookToCalculator();

            // Cleanup is tied to Disposed, so it runs after the designer's Dispose override.
            Disposed += OnDisposed;
        }

        /// <summary>
        /// Unbinds the graph before disposing the view model and the model. The graph is then never
        /// left bound to a disposed object. Finally it unsubscribes from the calculator.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            if (inputSignalsGraph1 != null)
            {
                inputSignalsGraph1.DataContext = null;
            }
            _vm?.Dispose();
            _model?.Dispose();
            UnhookFromCalculator();
        }
        #endregion
        #region PUBLIC METHODS
        /// <summary>
        /// Load event entry point. It runs the shared load steps, then clears _busyInitiating so
        /// that later user edits reach their handlers.
        /// </summary>
        public void Main_Load(object sender, EventArgs e)
        {
            // Designer hosting skips all runtime setup, including settings access and the hardware
            // lists.
            if (IsInDesignMode)
                return;
            Main_Load();
            _busyInitiating = false;
        }
        /// <summary>
        /// Overload that callers can invoke directly. Unlike the event version, it leaves
        /// _busyInitiating unchanged.
        /// </summary>
        public void Main_Load()
        {
            if (IsInDesignMode)
                return;
            // Order matters: the recorder list and persisted entries come first, then the sensor
            // lists, then the reset of all inputs.
            InitRecorderSelection();
            AC_Load();
            AC_StartUpAndReset();
        }

        /// <summary>
        /// Checks the DesignMode property and also LicenseManager.UsageMode, because DesignMode
        /// alone is not reliable in constructors or in nested controls.
        /// </summary>
        private bool IsInDesignMode
        {
            get
            {
                if (DesignMode)
                    return true;
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }
        /// <summary>
        /// When true, each child control highlights missing input. Set_U_RMS and Set_I_RMS also
        /// read this flag to color an unmatched range red.
        /// </summary>
        public bool MarkMissingInformation
        {
            get => _markMissingInformation;
            set
            {
                _markMissingInformation = value;
                muSel_ACRecorder.MarkMissingInformation = value;

                temperatureControl1.MarkMissingInformation = value;

                muSel_VoltageMethode.MarkMissingInformation = value;
                rangeVoltage.MarkMissingInformation = value;
                muSel_VoltageProbe.MarkMissingInformation = value;

                muSel_CurrentMethode.MarkMissingInformation = value;
                rangeCurrent.MarkMissingInformation = value;

                muSel_HBR.MarkMissingInformation = value;
                muSel_CT.MarkMissingInformation = value;
                numTimeCT1.MarkMissingInformation = value;
                numTimeCT2.MarkMissingInformation = value;
                numTimeCT3.MarkMissingInformation = value;


                numAC_U_RMS_in.MarkMissingInformation = value;
                numAC_I_RMS_in.MarkMissingInformation = value;
                numf.MarkMissingInformation = value;

                numPhi.MarkMissingInformation = value;
            }
        }

        public void SetTemperatureUnits(TemperatureUnits tempUnits)
        {
            temperatureControl1.TemperatureUnits = tempUnits;
        }
        #endregion
        #region PRIVATE METHODS

        private void AC_Load()
        {
            numAC_U_RMS_in.Clear();
            numAC_I_RMS_in.Clear();
            numf.Clear();

            muSel_HBR.Clear(true);
            muSel_HBR.Reset();

            // Both sensor catalogues are singletons. CT entries are listed with the LEMS items
            // first, followed by the BELROFEN items.
            LEMS calculator = LEMS.Instance;
            BELROFENSensors sensors = BELROFENSensors.Instance;

            muSel_CT.Clear(true);
            muSel_CT.Reset();
            for ( int i = 0; i < calculator.Items.Count; i++ )
            {
                muSel_CT.AddItem(calculator.Items[i], false);
            }

            for ( int i = 0; i < sensors.Items.Count; i++ )
            {
                muSel_CT.AddItem(sensors.Items[i], false);
            }
            muSel_VoltageProbe.Clear(true);
            muSel_VoltageProbe.AddItem("HVD10", false);
            muSel_VoltageProbe.AddItem("HVD50R", false);
        }
        /// <summary>
        /// Returns false with every output set to NaN when no calculator exists. Otherwise it
        /// returns the values left by the last Execute, which Reset_AC_MU may already have cleared.
        /// </summary>
        internal bool GetPowerResults(out double P, out double PRange, out double u, out double w)
        {
            if ( _calculator == null )
            {
                P = double.NaN;
                PRange = double.NaN;
                u = double.NaN;
                w = double.NaN;
                return false;
            }
            P = _calculator.P;
            PRange = _calculator.P_Range;
            u = _calculator.P_Uncertainty_Abs;
            w = _calculator.P_Uncertainty_Rel;

            return true;
        }
        private void InitRecorderSelection()
        {
            // Resetting the recorder selection repopulates it through muSel_ACRecorder_OnReset,
            // before the persisted entries are applied.
            muSel_ACRecorder.Reset();
            SetPersistentEntries();
        }

        private void SetPersistentEntries()
        {
            // A NaN setting means nothing has been stored yet, so the 500 kHz wideband default is
            // used.
            if ( double.IsNaN(Settings.Default.AC_Fc) )
                muFc.DoubleValue = 500e3;
            else
                muFc.DoubleValue = Settings.Default.AC_Fc;
            // Taken from the control after assignment, so _fc and muFc agree even when the setting
            // was missing.
            _fc = muFc.DoubleValue;

            temperatureControl1.SetTemperaturesCelsius(Settings.Default.AC_T_From, Settings.Default.AC_T_To);

            // The range selection modes are stored as integers and converted back through
            // muRangeSelection.Int2RangeSelection.
            muVoltageRangeSelection.Selection = muRangeSelection.Int2RangeSelection(Settings.Default.AC_VoltageRange_Selelction);
            muCurrentRangeSelection.Selection = muRangeSelection.Int2RangeSelection(Settings.Default.AC_CurrentRange_Selelction);
        }

        /// <summary>
        /// Ignored during initial load. Afterwards a new bandwidth replaces _fc and invalidates any
        /// shown result.
        /// </summary>
        private void muFc_onValueChanged(object sender, EventArgs e)
        {
            if ( _busyInitiating )
                return;
            _fc = muFc.DoubleValue;
            Reset_AC_MU();
        }

        private void temperatureControl1_onValueChanged(object sender, EventArgs e)
        {
            if ( _busyInitiating )
                return;
            Reset_AC_MU();
        }

        /// <summary>
        /// Puts every input back to its start state and clears AC results in the parent's data
        /// pool. Without a parent it returns at once and changes nothing.
        /// </summary>
        private void AC_StartUpAndReset()
        {
            if ( _parentControl == null )
                return;

            //Reset pool variables regarding AC results
            _parentControl.DataSourceMan.ResetPoolVariables(CalculationType.AC);

            // The range combo boxes become selectable only when their range selection mode allows
            // it.
            rangeVoltage.Selectable = muVoltageRangeSelection.Selectable;
            rangeCurrent.Selectable = muCurrentRangeSelection.Selectable;

            // Hiding the CT selector raises its VisibleChanged handler, which moves it back to
            // index 0.
            muSel_CT.Visible = false;

            chartHost.Visible = false;

            //Reset controls
            numAC_U_RMS_in.DoubleValue = double.NaN;
            // Default values used when the user asks for a default: 280 V, 94 A, 400 Hz, 5° and 12
            // months for each CT. The entries themselves are set to NaN, so they start empty.
            numAC_U_RMS_in.DefaultValue = 280.0;
            numAC_I_RMS_in.DoubleValue = double.NaN;
            numAC_I_RMS_in.DefaultValue = 94.0;
            numf.DefaultValue = 400;
            numf.DoubleValue = double.NaN;
            numPhi.DefaultValue = 5;
            numPhi.DoubleValue = double.NaN;

            numTimeCT1.DefaultValue = 12;
            numTimeCT1.DoubleValue = double.NaN;
            numTimeCT2.DefaultValue = 12;
            numTimeCT2.DoubleValue = double.NaN;
            numTimeCT3.DefaultValue = 12;
            numTimeCT3.DoubleValue = double.NaN;

            muSel_ACRecorder.Reset();

            muSel_VoltageMethode.Reset();
            // Index 0 is the SELECT placeholder that InitRanges puts first, so this clears the
            // range choice.
            rangeVoltage.SelectedIndex = 0;

            muSel_CurrentMethode.Reset();
            rangeCurrent.SelectedIndex = 0;

            muSel_CT.Reset();
            // Putting the burden resistor back to index 0 also clears the current range derived
            // from it.
            muSel_HBR.SelectedIndex = 0;
            Reset_AC_MU();

        }

        /// <summary>
        /// Persists the bandwidth, the temperature interval in Celsius and both range selection
        /// modes, then saves the settings. A NaN bandwidth leaves the stored value unchanged.
        /// </summary>
        internal void UnRegister()
        {
            if ( !double.IsNaN(_fc) )
                Settings.Default.AC_Fc = _fc;

            temperatureControl1.GetTemperaturesCelsius(out double temp_From, out double temp_To);
            Settings.Default.AC_T_From = temp_From;
            Settings.Default.AC_T_To = temp_To;

            Settings.Default.AC_VoltageRange_Selelction = (int)muVoltageRangeSelection.Selection;
            Settings.Default.AC_CurrentRange_Selelction = (int)muCurrentRangeSelection.Selection;

            Settings.Default.Save();
        }

        public TemperatureUnits TemperatureUnits
        {
            get { return temperatureControl1.TemperatureUnits; }
            set { temperatureControl1.TemperatureUnits = value; }
        }

        public MU_CalculationsControl ParentControl
        {
            get => _parentControl;
            set => _parentControl = value;
        }
        /// <summary>
        /// Null whenever the selected entry is not a BurdenResistor, for example the placeholder or
        /// no selection.
        /// </summary>
        private BurdenResistor SelectedBurdenResistor
        {
            get
            {
                return muSel_HBR.SelectedItem as BurdenResistor;
            }
        }
        /// <summary>
        /// Returns the selected entry only when it is a Recorder object; any other entry gives
        /// null.
        /// </summary>
        private Recorder SelectedGENRecorder
        {
            get
            {
                Recorder recorder = null;
                if ( muSel_ACRecorder.SelectedItem is Recorder )
                {
                    recorder = muSel_ACRecorder.SelectedItem as Recorder;
                    return recorder;
                }

                return null;
            }
        }
        /// <summary>
        /// Gives RecorderType.undefined when no Recorder object is selected. The range logic uses
        /// this to choose between the GN and SL1000M paths.
        /// </summary>
        private RecorderType SelectedRecorderModel
        {
            get
            {
                if ( SelectedGENRecorder != null ) return SelectedGENRecorder.RecorderType;

                return RecorderType.undefined;
            }
        }
        private string SelectedRecorderName
        {
            get
            {
                // When the selection is not a Recorder, its display text is used as the name.
                if ( SelectedGENRecorder != null ) return SelectedGENRecorder.Name;
                return muSel_ACRecorder.SelectedItem.ToString();
            }
            set
            {
                // Recorder items are matched by Name and all other items by ToString. The first
                // match wins; with no match, index 0 is selected.
                for ( int i = 0; i < muSel_ACRecorder.ItemsCount; i++ )
                {
                    Recorder recorder = null;
                    if ( muSel_ACRecorder.GetItem(i) is Recorder )
                    {
                        recorder = muSel_ACRecorder.GetItem(i) as Recorder;
                        if ( recorder == null )
                            break;
                        if ( recorder.Name == value )
                        {
                            muSel_ACRecorder.SelectedIndex = i;
                            return;
                        }
                    }
                    else
                    {
                        if ( muSel_ACRecorder.GetItem(i).ToString() == value )
                        {
                            muSel_ACRecorder.SelectedIndex = i;
                            return;
                        }
                    }
                }
                muSel_ACRecorder.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Recorder Model
        /// </summary>
        private void muSel_ACRecorder_SelectedItemChanged(object sender, EventArgs e)
        {
            // Drops nested notifications raised while this handler restores the selection below.
            if ( _isBusy_muSel_ACRecorder_SelectedIndexChanged )
                return;

            _isBusy_muSel_ACRecorder_SelectedIndexChanged = true;
            try
            {
                // InitRanges returns true only when no Recorder object is selected. In that case
                // all inputs are rebuilt from scratch.
                bool rangesChanged = InitRanges();
                if ( rangesChanged )
                {
                    object temp = muSel_ACRecorder.SelectedItem;

                    double uin = numAC_U_RMS_in.DoubleValue;
                    double iin = numAC_I_RMS_in.DoubleValue;

                    AC_Load();
                    AC_StartUpAndReset();

                    numAC_U_RMS_in.DoubleValue = uin;
                    numAC_I_RMS_in.DoubleValue = iin;

                    muSel_ACRecorder.SelectedItem = temp;
                }
                // Runs in both branches, because a new recorder makes any earlier result invalid.
                Reset_AC_MU();
            }
            finally
            {
                _isBusy_muSel_ACRecorder_SelectedIndexChanged = false;
            }
        }
        /// <summary>
        /// Builds the voltage range, current range and current method lists for the selected
        /// recorder, each headed by the SELECT placeholder. For example, voltage values 10 and 100
        /// with unit "V" give SELECT, ±10 V, ±100 V. A list is replaced only when it differs from
        /// the current items, so the selection survives switching to a recorder with identical
        /// ranges. Returns true when no recorder is selected or the selection is not a Recorder.
        /// </summary>
        private bool InitRanges()
        {
            bool result = false;

            string IDSCurrentUnit = "";
            string IDSVoltageUnit = "";

            // Every range is shown as symmetric around zero.
            string IDSSign = "±";

            List<object> ids_V = new List<object>();
            ids_V.Add(cbxHelper.SELECT);
            List<object> ids_I = new List<object>();
            ids_I.Add(cbxHelper.SELECT);
            List<object> ids_method = new List<object>();
            ids_method.Add(cbxHelper.SELECT);

            Recorder recorder = null;
            if ( muSel_ACRecorder.SelectedItem is Recorder )
            {
                recorder = muSel_ACRecorder.SelectedItem as Recorder;
            }
            if ( muSel_ACRecorder.SelectedIndex == -1 )
            {
                result = true;
            }
            else if ( recorder != null )
            {
                IDSVoltageUnit = recorder.VoltageRange.Unit;
                for ( int i = 0; i < recorder.VoltageRange.Values.Count; i++ )
                {
                    RangeValue rangeValue = new RangeValue(IDSSign, recorder.VoltageRange.Values[i], recorder.VoltageRange.Unit);
                    ids_V.Add(rangeValue);
                }

                IDSCurrentUnit = recorder.CurrentRange.Unit;
                for ( int i = 0; i < recorder.CurrentRange.Values.Count; i++ )
                {
                    RangeValue rangeValue = new RangeValue(IDSSign, recorder.CurrentRange.Values[i], recorder.CurrentRange.Unit);
                    ids_I.Add(rangeValue);
                }

                ids_method.AddRange(recorder.CurrentMethodes);
            }
            else
            {
                result = true;
            }
            rangeVoltage.Units = IDSVoltageUnit;
            rangeVoltage.Sign = IDSSign;
            // A replaced method list is reset to the placeholder, which forces a new method
            // choice.
            if ( !cbxHelper.CompareComboBoxItemsWithList(muSel_CurrentMethode, ids_method) )
            {
                muSel_CurrentMethode.Clear(false);
                muSel_CurrentMethode.AddRange(ids_method.ToArray());
                muSel_CurrentMethode.SelectedIndex = 0;
            }

            rangeCurrent.Units = IDSCurrentUnit;
            rangeCurrent.Sign = IDSSign;

            // A new voltage range list also resets the voltage method, so both must be chosen
            // again for the new recorder.
            if ( !cbxHelper.CompareComboBoxItemsWithList(rangeVoltage, ids_V) )
            {
                rangeVoltage.Items.Clear();
                rangeVoltage.Items.AddRange(ids_V.ToArray());
                rangeVoltage.SelectedIndex = 0;
                muSel_VoltageMethode.SelectedIndex = 0;
            }

            if ( !cbxHelper.CompareComboBoxItemsWithList(rangeCurrent, ids_I) )
            {
                rangeCurrent.Items.Clear();
                rangeCurrent.Items.AddRange(ids_I.ToArray());
                rangeCurrent.SelectedIndex = 0;
            }
            return result;
        }

        /// <summary>
        /// A switch between automatic and manual selection changes whether the range can be picked,
        /// then recomputes the range and clears results.
        /// </summary>
        private void SelectVoltageRange_CheckedChanged(object sender, EventArgs e)
        {
            rangeVoltage.Selectable = muVoltageRangeSelection.Selectable;
            Set_U_RMS();
            Reset_AC_MU();
        }

        private void SelectCurrentRange_CheckedChanged(object sender, EventArgs e)
        {
            rangeCurrent.Selectable = muCurrentRangeSelection.Selectable;
            Set_I_RMS();
            Reset_AC_MU();
        }
        /// <summary>
        /// True only in single-phase mode; it controls how many CT elapsed-time fields appear and
        /// how the first one is labelled.
        /// </summary>
        private bool CT_OnlyOne
        {
            get
            {
                if ( rdBtn_forOnePhase.Checked && !rdBtn_ThreePhases.Checked ) return true;
                return false;
            }
        }
        /// <summary>
        /// Checks that a recorder is chosen and that a shown, enabled temperature entry is valid.
        /// As in the other checks, the first failure sets msg and later failures only add the
        /// yellow highlight.
        /// </summary>
        private bool IsUsedHardwareComplete(ref string msg, ref string title)
        {
            bool error = false;
            // Index 0 or below counts as no recorder.
            if ( muSel_ACRecorder.SelectedIndex <= 0 )
            {
                msg = Resources.IDS_NoRecorderSelected;
                grpBx_Recorder.BackColor = Color.LightYellow;
                error = true;
            }

            if ( temperatureControl1.Visible && temperatureControl1.Enabled && !temperatureControl1.IsValidEntry )
            {
                if ( !error )
                {
                    msg = Resources.IDS_IncorrectTemperatureEntry;
                }
                error = true;
            }
            return !error;
        }
        /// <summary>
        /// Needs a method, a range above the placeholder and, when the probe selector is shown, a
        /// probe. The range must also cover the peak voltage. For example, 280 V RMS peaks at about
        /// 396 V, so a ±250 V range fails.
        /// </summary>
        private bool IsVoltageChannelOK(ref string msg, ref string title)
        {
            bool error = false;
            if ( muSel_VoltageMethode.SelectedIndex <= 0 )
            {
                msg = Resources.IDS_AC_No_Voltage_Method_Selected;
                error = true;
            }
            if ( rangeVoltage.SelectedIndex <= 0 )
            {
                if ( !error )
                {
                    msg = Resources.IDS_AC_No_Appr_Voltage_Range_Selected;
                }
                error = true;
            }
            if ( muSel_VoltageProbe.Visible && muSel_VoltageProbe.SelectedIndex <= 0 )
            {
                if ( !error )
                {
                    msg = "Voltage probe has not been selected.";
                }
                error = true;
            }

            // GetValue is read even after an earlier failure, but its message is used only when no
            // earlier check set one.
            double range_V = rangeVoltage.GetValue();
            if ( range_V < U_RMS * Math.Sqrt(2) )
            {
                if ( !error )
                {
                    string jRangeText = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(range_V, 2, "V").Trim();
                    string actualUrange = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(U_RMS, 2, "V").Trim();
                    msg = string.Format(Resources.IDS_AC_IncorrectVoltageRange, jRangeText, actualUrange);
                }
                error = true;
            }

            if ( error )
            {
                grpBx_Voltage.BackColor = Color.LightYellow;
            }
            return !error;
        }
        /// <summary>
        /// Checks the current method, range, burden resistor and CT selections. It then converts
        /// the recorder range to the primary side and compares it with the peak current. For
        /// example, a range of 2 with a CT factor of 100 covers 200 A, which is above the 132.9 A
        /// peak of 94 A RMS.
        /// </summary>
        private bool IsCurrentChannelOK(ref string msg, ref string title)
        {
            bool error = false;
            if ( muSel_CurrentMethode.SelectedIndex <= 0 )
            {
                msg = Resources.IDS_DC_CurrentInputNoMethodSelected;
                error = true;
            }
            if ( rangeCurrent.SelectedIndex <= 0 )
            {
                if ( !error )
                {
                    msg = Resources.IDS_DC_CurrentInputNoAppropriateRangeSelected;
                }
                error = true;
            }

            if ( muSel_HBR.Visible && muSel_HBR.SelectedIndex <= 0 )
            {
                if ( !error )
                {
                    msg = Resources.IDS_DC_BurdenResistorHasNotBeenSelected;
                }
                error = true;
            }
            if ( muSel_CT.Visible && muSel_CT.SelectedIndex <= 0 )
            {
                if ( !error )
                {
                    msg = Resources.IDS_DC_CurrentNoCTHasBeenSelected;
                }
                error = true;
            }

            double range_I = rangeCurrent.GetValue();
            Recorder recorder = SelectedGENRecorder;
            if ( recorder != null )
            {
                double I_Range = range_I;
                // The CT factor scales the range only while the CT selector is shown, even though
                // _factorCT may still hold a value from an earlier selection.
                if ( muSel_CT.Visible )
                {
                    I_Range *= _factorCT;
                }

                if ( muSel_HBR.Visible )
                {
                    BurdenResistor hbr = SelectedBurdenResistor;
                    if ( hbr != null )
                    {
                        // Dividing by the resistance turns the recorder's voltage range into a
                        // current.
                        I_Range /= hbr.Resistance;
                        // Power in the burden resistor uses the secondary current. For example, 94
                        // A through a CT factor of 1000 into 10 Ω gives 0.094² × 10 ≈ 0.088 W,
                        // which is then compared with ContinuousPower.
                        var rms_t = I_RMS / _factorCT;
                        var p_t = rms_t * rms_t * hbr.Resistance;
                        if ( p_t > hbr.ContinuousPower )
                        {
                            if ( !error )
                            {
                                msg = string.Format(Resources.IDS_DC_IncorrectPower, p_t, hbr.ContinuousPower, hbr.Name);
                            }
                            error = true;
                        }
                    }
                }

                if ( I_Range < I_RMS * Math.Sqrt(2) )
                {
                    if ( !error )
                    {
                        string rangeText = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(range_I, 2, "A").Trim();
                        string iActualText = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(I_RMS, 2, "A").Trim();

                        // When neither CT nor burden resistor changed the range, the shorter
                        // message is used. Otherwise the message also shows the converted primary
                        // range.
                        if ( range_I == I_Range )
                        {
                            msg = String.Format(Resources.IDS_AC_CurrentRangeTooSmall, rangeText, iActualText);
                        }
                        else
                        {
                            string IDSpRange = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(I_Range, 2, "A").Trim();
                            msg = String.Format(Resources.IDS_AC_CurrentRangeTooSmallForUsedInput, rangeText, IDSpRange, iActualText);
                        }
                    }
                    error = true;
                }

                // Unlike the checks above, this one sets msg even when an earlier check already
                // did, so the sensor limit message is the one shown.
                if ( _CT_RangeMax != 0 && I_RMS > _CT_RangeMax )
                {
                    string ctRangeText = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(_CT_RangeMax, 2, "A").Trim();
                    string iActualText = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(I_RMS, 2, "A").Trim();

                    msg = string.Format(Resources.IDS_DC_CurrentRangeExceededMaximumRangeSensor, iActualText, ctRangeText);
                    error = true;
                }
            }

            if ( error )
            {
                grpBx_Current.BackColor = Color.LightYellow;
            }
            return !error;
        }
        private bool IsProbeSettingsOK(ref string msg, ref string title)
        {
            bool error = false;
            if ( error )
            {
                grpBx_VoltageSensor.BackColor = Color.LightYellow;
            }
            return !error;
        }

        /// <summary>
        /// Passes when the CT panel is hidden or disabled. Otherwise CT1 must always be valid,
        /// while CT2 and CT3 are checked only when visible and enabled.
        /// </summary>
        private bool IsElapsedTimesOK(ref string msg, ref string title)
        {
            if ( !pnl_CT_Information.Visible )
                return true;
            if ( !pnl_CT_Information.Enabled )
                return true;

            bool error = false;

            if ( !numTimeCT1.IsValidEntry )
            {
                // In single-phase mode the only CT is named plainly "CT" in the message.
                if ( CT_OnlyOne )
                {
                    msg = string.Format(Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT");
                }
                else
                {
                    msg = string.Format(Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT1");
                }
                error = true;
            }
            if ( numTimeCT2.Visible && numTimeCT2.Enabled && !numTimeCT2.IsValidEntry )
            {
                if ( !error )
                {
                    msg = string.Format(Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT2");
                }
                error = true;
            }
            if ( numTimeCT3.Visible && numTimeCT3.Enabled && !numTimeCT3.IsValidEntry )
            {
                if ( !error )
                {
                    msg = string.Format(Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT3");
                }
                error = true;
            }

            if ( error )
            {
                pnl_CT_Information.BackColor = Color.LightYellow;
            }
            return !error;
        }

        /// <summary>
        /// Runs the group checks in a fixed order and stops at the first failing group. Only that
        /// group is highlighted, and its message is the one reported.
        /// </summary>
        private bool SettingsComplete(ref string msg, ref string title)
        {
            title = Resources.IDS_AC_CheckACSettings;
            if ( !IsUsedHardwareComplete(ref msg, ref title) )
                return false;

            if ( !IsVoltageChannelOK(ref msg, ref title) )
                return false;
            if ( !IsCurrentChannelOK(ref msg, ref title) )
                return false;
            if ( !IsProbeSettingsOK(ref msg, ref title) )
                return false;
            if ( !IsElapsedTimesOK(ref msg, ref title) )
                return false;
            return true;
        }
        /// <summary>
        /// Requires valid U, I, f and phi entries and rejects zero voltage or current. The first
        /// failure picks the message, and any failure highlights the input signals group.
        /// </summary>
        private bool InputSignalsComplete(ref string warningMsg, ref string title)
        {
            bool error = false;

            if ( !numAC_U_RMS_in.IsValidEntry )
            {
                error = true;
                warningMsg = Resources.IDS_AC_Incorrect_Voltage_Value;
            }
            if ( !numAC_I_RMS_in.IsValidEntry )
            {
                if ( !error )
                {
                    warningMsg = Resources.IDS_AC_Incorrect_Current_Value;
                }
                error = true;
            }
            if ( numAC_U_RMS_in.DoubleValue == 0 )
            {
                if ( !error )
                {
                    warningMsg = Resources.IDS_DC_InputVoltageCanNotBeZero;
                }
                error = true;
            }
            if ( numAC_I_RMS_in.DoubleValue == 0 )
            {
                if ( !error )
                {
                    warningMsg = Resources.IDS_DC_InputCurrentCanNotBeZero;
                }
                error = true;
            }
            if ( !numf.IsValidEntry )
            {
                if ( !error )
                {
                    warningMsg = Resources.IDS_AC_Incorrect_Frequency_Value;
                }
                error = true;
            }
            if ( !numPhi.IsValidEntry )
            {
                if ( !error )
                {
                    warningMsg = Resources.IDS_AC_Incorrect_Phi_Value;
                }
                error = true;
            }

            if ( error )
            {
                grpBx_InputSignals.BackColor = Color.LightYellow;
            }
            return !error;
        }
        /// <summary>
        /// Clears the calculator outputs, the parent's AC pool variables, the efficiency results
        /// and the result panel. Input values are left unchanged. The null-conditional calls let
        /// this run before a parent is assigned.
        /// </summary>
        private void Reset_AC_MU()
        {
            //Return if Reset_AC_MU() was already busy
            if ( _resetBusy )
                return;

            //Use of Try Finally to make sure the boolean is always forced back to its original state
            try
            {
                _resetBusy = true;
                //Enough for the calculator
                _calculator.Reset(false);
                //Clean up of the other results
                _parentControl?.DataSourceMan?.ResetPoolVariables(CalculationType.AC);
                _parentControl?.ResetEfficiencyResults(CalculationType.AC);

                //Clean up of the result table
                muCalculatePanel1.Reset();
            }
            finally
            {
                // The finally block releases the guard even when one of the resets throws, so
                // later resets are not blocked.
                _resetBusy = false;
            }
        }
        private void muSel_VoltageMethode_SelectedItemChanged(object sender, EventArgs e)
        {
            // Any change of voltage method invalidates the current result before visibility is
            // worked out.
            Reset_AC_MU();
            muSel_VoltageProbe.Visible = muSel_VoltageMethode.SelectedItem.ToString().Contains("Probe");
            bool initWatchTime = false;

            if ( muSel_VoltageMethode.SelectedItem.ToString().Contains("Probe") )
            {
                switch ( MessageBox.Show("This option is not implemented yet.", "Warning", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) )
                {
                    case DialogResult.Abort: //Selected Abort
                        muSel_VoltageMethode.SelectedIndex = 0;
                        break;
                    case DialogResult.Retry: //Selected Change
                        MessageBox.Show("An error occurred.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        muSel_VoltageMethode.SelectedIndex = 0;
                        break;
                    case DialogResult.Ignore: //Selected Ignore
                        initWatchTime = true;
                        break;
                }
            }
            muSel_VoltageProbe.Visible = initWatchTime && muSel_VoltageMethode.SelectedItem.ToString().Contains("Probe");
            // The voltage range is recomputed after the method and probe visibility settle.
            Set_U_RMS();
        }

        /// <summary>
        /// The probe settings group is shown only for a real probe, not for the placeholder at
        /// index 0.
        /// </summary>
        private void muSel_VoltageProbe_SelectedItemChanged(object sender, EventArgs e)
        {
            grpBx_VoltageSensor.Visible = muSel_VoltageProbe.SelectedIndex > 0;
            Set_U_RMS();
            Reset_AC_MU();
        }

        private void cmbBx_U_Probe_SelectedIndexChanged(object sender, EventArgs e)
        {
            grpBx_VoltageSensor.Visible = muSel_VoltageProbe.SelectedIndex > 0;
            Set_U_RMS();
        }

        /// <summary>
        /// Showing or hiding the probe selector resets its list, so a stale probe never carries
        /// over.
        /// </summary>
        private void muSel_VoltageProbe_VisibleChanged(object sender, EventArgs e)
        {
            muSel_VoltageProbe.Reset();
        }

        private void cmbBx_U_Probe_VisibleChanged(object sender, EventArgs e)
        {
            muSel_VoltageProbe.SelectedIndex = 0;
        }

        /// <summary>
        /// The CT selector is shown when the method text contains "CT". The burden resistor
        /// selector is shown only when the text contains "HBR" and the recorder is Type_SL1000M.
        /// These visibility changes start the VisibleChanged handlers, which set each selector back
        /// to index 0.
        /// </summary>
        private void muSel_CurrentMethode_SelectedItemChanged(object sender, EventArgs e)
        {
            if ( muSel_CurrentMethode == null )
                return;

            if ( muSel_CurrentMethode.SelectedItem == null )
                return;

            muSel_CT.Visible = muSel_CurrentMethode.SelectedItem.ToString().Contains("CT");
            muSel_HBR.Visible = muSel_CurrentMethode.SelectedItem.ToString().Contains("HBR") && SelectedRecorderModel == RecorderType.Type_SL1000M;
            Set_I_RMS();
            Reset_AC_MU();
        }

        private void grpBx_VoltageSensor_VisibleChanged(object sender, EventArgs e)
        {
            grpBx_VoltageSensor.Enabled = !grpBx_VoltageSensor.Visible;
        }

        private double GetMaximumPlusExtra(double number1)
        {
            double maximum = 0;
            double multiplier = 1;
            while ( number1 > 10 )
            {
                number1 /= 10;
                multiplier *= 10;
            }
            maximum = Math.Ceiling(number1) * multiplier;

            return maximum;
        }

        /// <summary>
        /// Every change to U, I, f or phi passes through here, so each one also clears results. The
        /// view model is created and bound once and then follows the shared model.
        /// </summary>
        private void UpdateChart_InputSignals()
        {
            Reset_AC_MU();
            if ( _model == null )
            {
                _model = new InputSignalsModel();
            }
            _model.VoltageRMS = U_RMS;
            _model.CurrentRMS = I_RMS;
            _model.PhaseShift = numPhi.DoubleValue;
            _model.Frequency = numf.DoubleValue;

            if ( _vm == null )
            {
                _vm = new InputSignalsViewModel(_model);
                inputSignalsGraph1.DataContext = _vm;
            }
        }

        /// <summary>
        /// Supplies a default voltage from the recorder's middle range value, converted from peak
        /// to RMS and rounded down. For example, a middle value of 1000 gives 707.1, then 700; a
        /// middle value of 10 gives 7.07, then 7.0. Without a recorder the caller's default is
        /// kept.
        /// </summary>
        private void numAC_U_RMS_in_onGetDefaultValue(ref double defaultValue)
        {
            Recorder recorder = SelectedGENRecorder;
            if ( recorder == null ) return;

            int index = recorder.VoltageRange.Values.Count / 2;
            if ( index >= 0 )
            {
                defaultValue = recorder.VoltageRange.Values[index] / Math.Sqrt(2);
                // Above 10, values are rounded down to a multiple of ten; at 10 or below, to one
                // decimal.
                if ( defaultValue > 10 )
                    defaultValue = 10 * Math.Floor(defaultValue / 10);
                else
                    defaultValue = Math.Floor(defaultValue * 10) / 10;
            }
            else
            {
                defaultValue = 400;
            }
        }

        private void numAC_U_RMS_in_onValueChanged(object sender, EventArgs e)
        {
            Set_U_RMS();
        }

        /// <summary>
        /// Refreshes the graph, then picks the voltage range. An invalid entry or no recorder index
        /// resets the range to the placeholder with _U_range 0. In automatic mode the target is the
        /// peak voltage U_RMS × √2; in manual mode it is the range already selected.
        /// </summary>
        private void Set_U_RMS()
        {
            UpdateChart_InputSignals();

            if ( !numAC_U_RMS_in.IsValidEntry || muSel_ACRecorder.SelectedIndex < 0 )
            {
                rangeVoltage.SelectedIndex = 0;
                _U_range = 0;
                return;
            }
            Recorder recorder = SelectedGENRecorder;
            if ( recorder != null )
            {
                double preferedRange = U_RMS * Math.Sqrt(2);
                if ( muVoltageRangeSelection.Selection != rangeSelection.Automatically )
                {
                    preferedRange = rangeVoltage.GetValue();
                }

                int matchingIndex = -1;
                // UpdateRange returns the chosen range and reports its list position through
                // matchingIndex. A negative index means nothing matched, and the range is shown
                // red only while missing information is being marked.
                _U_range = rangeVoltage.UpdateRange(muVoltageRangeSelection.Selection, preferedRange, ref matchingIndex);
                if ( matchingIndex < 0 )
                {
                    rangeVoltage.RangeForeColor = MarkMissingInformation ? Color.Red : SystemColors.ControlText;
                    return;
                }
                rangeVoltage.RangeForeColor = SystemColors.ControlText;
            }
        }

        /// <summary>
        /// Same rounding as the voltage default, but it multiplies by _factorCT to give a primary
        /// current. For example, a middle range of 0.2 with factor 1000 gives 141.4, then 140.
        /// </summary>
        private void numAC_I_RMS_in_onGetDefaultValue(ref double defaultValue)
        {
            Recorder recorder = SelectedGENRecorder;
            if ( recorder == null ) return;

            int index = recorder.CurrentRange.Values.Count / 2;
            if ( index >= 0 )
            {
                defaultValue = _factorCT * recorder.CurrentRange.Values[index] / Math.Sqrt(2);

                if ( defaultValue > 10 )
                    defaultValue = 10 * Math.Floor(defaultValue / 10);
                else
                    defaultValue = Math.Floor(defaultValue * 10) / 10;
            }
        }
        private void numAC_I_RMS_in_onValueChanged(object sender, EventArgs e)
        {
            Set_I_RMS();
        }
        /// <summary>
        /// Derives the current range in three steps. It starts from the peak current on the CT
        /// secondary side, converts it for SL1000M burden resistors, then lets UpdateRange pick the
        /// list entry. The chosen entry becomes _I_range at the primary side. For example, with
        /// SL1000M, 94 A, factor 1000 and 10 Ω, the target is 0.1329 × 10 ≈ 1.33. A chosen range of
        /// 2 gives _I_range = 2 × 1000 / 10 = 200 A.
        /// </summary>
        private void Set_I_RMS()
        {
            _I_rangeRecorder = 1;
            UpdateChart_InputSignals();

            if ( !numAC_I_RMS_in.IsValidEntry || muSel_ACRecorder.SelectedIndex < 0 )
            {
                rangeCurrent.SelectedIndex = 0;
                _I_range = 0;
                rangeCurrent.RangeForeColor = MarkMissingInformation ? Color.Red : SystemColors.ControlText;
                return;
            }

            _I_Amplifier_Shunt = 0.33;
            Recorder recorder = SelectedGENRecorder;
            if ( recorder != null )
            {
                double preferedRange = I_RMS * Math.Sqrt(2) / _factorCT;

                // With SL1000M the recorder sees the voltage across the burden resistor, so the
                // target is scaled by its resistance. When no resistor is selected, 1 is used.
                if ( recorder.RecorderType == RecorderType.Type_SL1000M )
                {
                    BurdenResistor hbr = SelectedBurdenResistor;
                    if ( hbr != null )
                        _I_Amplifier_Shunt = hbr.Resistance;
                    else
                        _I_Amplifier_Shunt = 1;
                    preferedRange = preferedRange * _I_Amplifier_Shunt;
                }

                // In manual mode the selected entry wins over the computed target.
                if ( muCurrentRangeSelection.Selection != rangeSelection.Automatically )
                {
                    preferedRange = rangeCurrent.GetValue();
                }

                int matchingIndex = -1;
                preferedRange = rangeCurrent.UpdateRange(muCurrentRangeSelection.Selection, preferedRange, ref matchingIndex);

                if ( SelectedRecorderModel == RecorderType.GN310 || SelectedRecorderModel == RecorderType.GN610 )
                {
                    // Shunt factors line up with the range list without its SELECT placeholder,
                    // hence matchingIndex − 1. Index 0 or an index past the factor list leaves no
                    // usable range.
                    if ( recorder.CurrentShuntFactors != null && matchingIndex > 0 && matchingIndex <= recorder.CurrentShuntFactors.Count )
                    {
                        // For GN recorders the chosen range is in amperes at the recorder input.
                        // The CT factor converts it to the primary side, and the raw value is kept
                        // as the recorder range.
                        _I_range = preferedRange * _factorCT;
                        _I_rangeRecorder = preferedRange;
                        _I_Amplifier_Shunt = recorder.CurrentShuntFactors[matchingIndex - 1];
                    }
                    else
                    {
                        _I_range = 0;
                        rangeCurrent.RangeForeColor = MarkMissingInformation ? Color.Red : SystemColors.ControlText;
                        return;
                    }
                }
                else if ( SelectedRecorderModel == RecorderType.Type_SL1000M )
                {
                    if ( muSel_HBR.SelectedItem != null )
                    {
                        _I_range = preferedRange * _factorCT / _I_Amplifier_Shunt;
                    }
                    else
                    {
                        _I_range = 0;
                    }
                }
                else
                {
                    // Recorder types other than GN310, GN610 and SL1000M get no current range from
                    // here.
                    _I_range = 0;
                }
            }
            rangeCurrent.RangeForeColor = SystemColors.ControlText;
        }

        private void numf_onValueChanged(object sender, EventArgs e)
        {
            UpdateChart_InputSignals();
        }

        private void numPhi_onValueChanged(object sender, EventArgs e)
        {
            UpdateChart_InputSignals();
        }
        private void btn_ShowInputSignals_Click(object sender, EventArgs e)
        {
            if ( !chartHost.Visible )
            {
                double f = numf.DoubleValue;
                double phi = getPhi();

                if ( double.IsNaN(phi) || double.IsNaN(f) || double.IsNaN(U_RMS) || double.IsNaN(I_RMS) )
                {
                    MessageBox.Show(this, Resources.IDS_AC_Incorrect_Graph_input_entries, Resources.IDS_AC_MissingInformation, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                if ( f == 0 )
                {
                    MessageBox.Show(this, Resources.IDS_AC_Graph_Incorrect_F, Resources.IDS_AC_IncorrectInformation, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
            chartHost.Visible = !chartHost.Visible;
        }
        /// <summary>
        /// Updates the button caption for either state, and refreshes the graph data only when it
        /// becomes visible with complete inputs.
        /// </summary>
        private void OnChartVisibleChanged(object sender, EventArgs e)
        {
            btn_ShowInputSignals.Text = chartHost.Visible ? Resources.IDS_AC_Hide_Graph : Resources.IDS_AC_Show_Graph;

            if ( !chartHost.Visible )
                return;

            double f = numf.DoubleValue;
            double phi = getPhi();

            if ( double.IsNaN(phi) || double.IsNaN(f) || double.IsNaN(U_RMS) || double.IsNaN(I_RMS) )
            {
                return;
            }

            UpdateChart_InputSignals();
        }
        private void AddTooltipText(Control c, string txt)
        {
            string s = tlTp_Range.GetToolTip(c);
            if ( s.Contains(txt) )
                return;
            tlTp_Range.SetToolTip(c, tlTp_Range.GetToolTip(c) + txt);
        }
        #endregion
        #region HANDLERS
        /// <summary>
        /// Each tick advances the result panel's countdown; the timer stops when CountDownTick
        /// reports that the countdown is finished.
        /// </summary>
        private void timer_AC_ProcessErrorCountDown_Tick(object sender, EventArgs e)
        {
            if ( !muCalculatePanel1.CountDownTick() )
            {
                timer_AC_ProcessErrorCountDown.Stop();
            }
        }

        /// <summary>
        /// Waits for any running error countdown to end, then returns the progress bar to its
        /// minimum. It runs once, about 2.5 s after results are shown.
        /// </summary>
        private void timer_ProcessDone_Tick(object sender, EventArgs e)
        {
            if ( timer_AC_ProcessErrorCountDown.Enabled )
                return;
            muCalculatePanel1.ProgressBarVisualisation(muCalculatePanel1.ProgressBarMinimum);
            timer_ProcessDone.Stop();
        }
        /// <summary>
        /// Takes the CT factor and AC maximum from a selected sensor. For the placeholder or any
        /// non-sensor entry it resets the factor to 1 and the maximum to 0, which disables the
        /// maximum check. The burden factor and elapsed-time panel follow, then the current range
        /// is recomputed when a range or current is present.
        /// </summary>
        private void muSel_CT_SelectedItemChanged(object sender, EventArgs e)
        {
            bool showPanel = false;
            _CT_RangeMax = 0;
            if ( muSel_CT.SelectedItem is BaseVoltageCurrentSensor )
            {
                BaseVoltageCurrentSensor sensor = muSel_CT.SelectedItem as BaseVoltageCurrentSensor;
                _factorCT = sensor.CurrentFactor;
                _CT_RangeMax = sensor.RangeMax_AC;
                rangeCurrent.SelectedSensor = sensor;
                showPanel = true;
            }
            else
            {
                rangeCurrent.SelectedSensor = null;
                _factorCT = 1;
            }
            rangeCurrent.FactorCT = _factorCT;
            SetBurdenFactor();
            // The elapsed-time panel appears only for a real sensor while the CT selector is
            // shown.
            CT_ElapsedTime(showPanel && muSel_CT.Visible);

            if ( rangeCurrent.SelectedIndex > 0 || numAC_I_RMS_in.IsValidEntry )
            {
                Set_I_RMS();
            }

            Reset_AC_MU();
        }

        /// <summary>
        /// Shows the elapsed-time panel and clears its entries. CT2 and CT3 appear only in
        /// three-phase mode, and CT1 is labelled "CT" or "CT1" to match.
        /// </summary>
        private void CT_ElapsedTime(bool showPanel)
        {
            pnl_CT_Information.Visible = showPanel;
            numTimeCT1.Enabled = showPanel;

            numTimeCT1.DefaultValue = 12;
            numTimeCT1.Text = "";
            numTimeCT2.Visible = (showPanel && !CT_OnlyOne);
            numTimeCT3.Visible = (showPanel && !CT_OnlyOne);

            if ( CT_OnlyOne )
            {
                numTimeCT1.VariableName = "CT:";
            }
            else
            {
                numTimeCT1.VariableName = "CT1:";
                numTimeCT2.DefaultValue = 12;
                numTimeCT2.Text = "";
                numTimeCT3.DefaultValue = 12;
                numTimeCT3.Text = "";
            }
        }

        public bool LoadTestData(string testData)
        {
            SelectedRecorderName = MUHelper.GetStringValue("Recorder", testData);

            // Both range modes start as manual and are overwritten below by the modes stored in
            // the test data.
            muVoltageRangeSelection.Selection = rangeSelection.Manually;
            muVoltageRangeSelection.Focus();

            muCurrentRangeSelection.Selection = rangeSelection.Manually;
            muCurrentRangeSelection.Focus();

            rdBtn_forOnePhase.Checked = !MUHelper.GetBooleanValue("Three_Phase", testData);
            rdBtn_ThreePhases.Checked = !rdBtn_forOnePhase.Checked;

            string ambientUnits = MUHelper.GetStringValue("Ambient Units", testData);
            if ( ambientUnits.Equals("Celsius", StringComparison.OrdinalIgnoreCase) )
            {
                temperatureControl1.TemperatureUnits = TemperatureUnits.Celsius;
            }
            else if ( ambientUnits.Equals("Fahrenheit", StringComparison.OrdinalIgnoreCase) )
            {
                temperatureControl1.TemperatureUnits = TemperatureUnits.Fahrenheit;
            }
            else if ( ambientUnits.Equals("Kelvin", StringComparison.OrdinalIgnoreCase) )
            {
                temperatureControl1.TemperatureUnits = TemperatureUnits.Kelvin;
            }
            else
            {
                // Unknown or missing unit text falls back to Celsius; missing temperatures become
                // 20 and 30.
                temperatureControl1.TemperatureUnits = TemperatureUnits.Celsius;
            }
            double temperature_From = MUHelper.GetDoubleValue("Ambient Low", testData, 1);
            if ( double.IsNaN(temperature_From) )
            {
                temperatureControl1.TemperatureFrom = 20;
            }
            else
                temperatureControl1.TemperatureFrom = temperature_From;

            double temperature_To = MUHelper.GetDoubleValue("Ambient High", testData, 1);
            if ( double.IsNaN(temperature_To) )
            {
                temperatureControl1.TemperatureTo = 30;
            }
            else
                temperatureControl1.TemperatureTo = temperature_To;

            string ids_vMethode = MUHelper.GetStringValue("Voltage Method", testData);
            if ( string.IsNullOrEmpty(ids_vMethode) )
            {
                muSel_VoltageMethode.SelectedIndex = muSel_VoltageMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
            }
            else
            {
                muSel_VoltageMethode.SelectedIndex = muSel_VoltageMethode.IndexOf(ids_vMethode);
            }

            muVoltageRangeSelection.Selection = muVoltageRangeSelection.String2RangeSelection( MUHelper.GetStringValue("VoltageRangeSelection", testData));
            double selectedUrange = U_RMS;
            if ( muVoltageRangeSelection.Selection != rangeSelection.Automatically )
            {
                double testUrange = MUHelper.GetDoubleValue("VoltageRange", testData, 1);
                if ( !double.IsNaN(testUrange) )
                {
                    selectedUrange = testUrange;
                }
            }
            int matchingIndex = -1;
            _U_range = rangeVoltage.UpdateRange(muVoltageRangeSelection.Selection, selectedUrange, ref matchingIndex);

            string ids_IMethode = MUHelper.GetStringValue(MUHelper.TXT_CURRENT_METHODE, testData);
            if ( string.IsNullOrEmpty(ids_IMethode) )
            {
                muSel_CurrentMethode.SelectedIndex = muSel_CurrentMethode.IndexOf( MUHelper.TXT_ONLY_CARD);
            }
            else
            {
                muSel_CurrentMethode.SelectedIndex = muSel_CurrentMethode.IndexOf(ids_IMethode);
                if ( muSel_CurrentMethode.SelectedIndex == -1 )
                {
                    // When the exact method text is not in the list, any text that names the
                    // recorder, HBR and CT is mapped onto the combined "Recorder & HBR & CT"
                    // entry.
                    if ( ids_IMethode.Contains("Recorder") && ids_IMethode.Contains("HBR") && ids_IMethode.Contains("CT") ) 
                    {
                        ids_IMethode = "Recorder & HBR & CT";
                        muSel_CurrentMethode.SelectedIndex = muSel_CurrentMethode.IndexOf(ids_IMethode);
                    }
                }
            }

            // CT and burden resistor data are read only when the method text names them. A method
            // that names either without giving its sensor rejects the whole test data.
            if ( ids_IMethode.Contains("CT"))
            {
                string ids_currentCT = MUHelper.GetStringValue("CT", testData);
                if ( string.IsNullOrEmpty(ids_currentCT) )
                {
                    return false;
                }

                cbxHelper.SetBaseSensorIndex(muSel_CT, ids_currentCT);

                double time_ct1 = MUHelper.GetDoubleValue("Elapsed time since last calibration-CT1", testData, 1);
                if ( !double.IsNaN(time_ct1) )
                {
                    numTimeCT1.DoubleValue = time_ct1;
                }
                double time_ct2 = MUHelper.GetDoubleValue("Elapsed time since last calibration-CT2", testData, 1);
                if ( !double.IsNaN(time_ct2) )
                {
                    numTimeCT2.DoubleValue = time_ct2;
                }
                double time_ct3 = MUHelper.GetDoubleValue("Elapsed time since last calibration-CT3", testData, 1);
                if ( !double.IsNaN(time_ct3) )
                {
                    numTimeCT3.DoubleValue = time_ct3;
                }

            }
            if ( ids_IMethode.Contains("HBR"))
            {
                string ids_currentHBR = MUHelper.GetStringValue("HBR", testData);
                if ( string.IsNullOrEmpty(ids_currentHBR) )
                {
                    return false;
                }

                cbxHelper.SetBaseSensorIndex(muSel_HBR, ids_currentHBR);
            }
            
            muCurrentRangeSelection.Selection = muCurrentRangeSelection.String2RangeSelection( MUHelper.GetStringValue("CurrentRangeSelection", testData));
            double selectedIrange = I_RMS;
            if ( muCurrentRangeSelection.Selection != rangeSelection.Automatically )
            {
                double testIrange = MUHelper.GetDoubleValue("CurrentRange", testData, 1);
                if ( !double.IsNaN(testIrange) )
                {
                    selectedIrange = testIrange;
                }
            }
            matchingIndex = -1;
            // The current range is picked before the RMS values are loaded, so in automatic mode
            // it starts from the current I_RMS entry.
            _I_range = rangeCurrent.UpdateRange(muCurrentRangeSelection.Selection, selectedIrange, ref matchingIndex);

            double uIn = MUHelper.GetDoubleValue("U_in", testData, 1);
            if ( double.IsNaN(uIn) )
            {
                return false;
            }
            numAC_U_RMS_in.DoubleValue = uIn;

            double iIn = MUHelper.GetDoubleValue("I_in", testData, 1);
            if ( double.IsNaN(iIn) )
            {
                return false;
            }
            numAC_I_RMS_in.DoubleValue = iIn;

            double f = MUHelper.GetDoubleValue("f", testData, 1);
            if ( double.IsNaN(f) )
            {
                return false;
            }
            numf.DoubleValue = f;

            double fc = MUHelper.GetDoubleValue("fc", testData, 1);
            if ( double.IsNaN(fc) )
            {
                fc = 500e3;
            }
            muFc.DoubleValue = fc;
            _fc = fc;

            double phi = MUHelper.GetDoubleValue("phi", testData, 1);
            if ( double.IsNaN(phi) )
            {
                numPhi.DoubleValue = 0;
            }
            else
                numPhi.DoubleValue = phi;

            // Clicking toggles the graph, so it is drawn when hidden and hidden when already
            // shown.
            btn_ShowInputSignals.PerformClick();

            return true;
        }

        /// <summary>
        /// Loads a fixed three-phase example for the "All" and "AC" menu entries. Accelerator
        /// ampersands are stripped before the text is compared. The example uses a GN310B recorder,
        /// a CTS200ID sensor, 280 V, 94 A, 400 Hz and 5°.
        /// </summary>
        public void DoLoadSample(object sender)
        {
            Reset_AC_MU();

            string item = sender.ToString();
            if ( item.Contains("&") )
                item = item.Replace("&", "");
            if ( item == "All" || item == "AC" )
            {
                SelectedRecorderName = "GN310B";

                muVoltageRangeSelection.Selection = rangeSelection.Automatically;
                muVoltageRangeSelection.Focus();

                muCurrentRangeSelection.Selection = rangeSelection.Automatically;
                muCurrentRangeSelection.Focus();

                rdBtn_forOnePhase.Checked = false;
                rdBtn_ThreePhases.Checked = true;
                rdBtn_ThreePhases.Focus();

                muSel_VoltageMethode.SelectedIndex = muSel_VoltageMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
                muSel_CurrentMethode.SelectedIndex = muSel_CurrentMethode.IndexOf(MUHelper.TXT_CARD_AND_CT);

                cbxHelper.SetBaseSensorIndex(muSel_CT, "CTS200ID");

                numTimeCT1.DoubleValue = 12;
                numTimeCT2.DoubleValue = 12;
                numTimeCT3.DoubleValue = 12;

                numAC_U_RMS_in.DoubleValue = 280;
                numAC_I_RMS_in.DoubleValue = 94;
                numf.DoubleValue = 400;
                numPhi.DoubleValue = 5;

                temperatureControl1.SetTemperaturesCelsius(20,35);
                btn_ShowInputSignals.PerformClick();
            }
        }

        /// <summary>
        /// Refreshes both ranges from the current inputs, copies everything into the calculator,
        /// builds the phase list and runs Execute. Results are shown only when Execute succeeds.
        /// Needs a parent control, because its pool variables are reset first.
        /// </summary>
        public bool DoCalculations()
        {
            //Reset pool variables regarding AC results
            _parentControl.DataSourceMan.ResetPoolVariables(CalculationType.AC);

            Set_U_RMS();
            Set_I_RMS();

            _calculator.Uin = U_RMS;
            _calculator.U_Range = _U_range;

            _calculator.Iin = I_RMS;
            _calculator.I_Range = _I_range;
            _calculator.I_RangeRecorder = _I_rangeRecorder;

            _calculator.SelectedRecorderModel = SelectedRecorderModel;
            _calculator.I_Amplifier_Shunt = _I_Amplifier_Shunt;
            _calculator.F = numf.DoubleValue;
            _calculator.Fi = getPhi();
            _calculator.Fc = muFc.DoubleValue;

            _calculator.Temperature_Max_K = temperatureControl1.TemperatureToK;
            _calculator.Temperature_Min_K = temperatureControl1.TemperatureFromK;

            BurdenResistor burdenResistor = null;
            BaseVoltageCurrentSensor sensor = null;
            // Sensor choice depends on Enabled, not Visible. The name is looked up in the LEM
            // catalogue first and then among the BELROFEN sensors; a name in neither gives no
            // sensor.
            if ( muSel_CT.Enabled )
            {
                //LEM sensor
                LEMS lems = LEMS.Instance;
                LEM lem = lems.GetLEMByName(muSel_CT.SelectedItem.ToString());
                if ( lem == null )
                {
                    BELROFENSensors cts = BELROFENSensors.Instance;
                    BELROFENSensor belrofenSensor = cts.GetBELROFENSensorByName(muSel_CT.SelectedItem.ToString());
                    if ( belrofenSensor != null )
                    {
                        sensor = belrofenSensor;
                    }
                    else
                    {
                        sensor = null;
                    }
                }
                else
                    sensor = lem;
            }
            else
            {
                sensor = null;
            }
            if ( muSel_HBR.Enabled )
            {
                burdenResistor = SelectedBurdenResistor;
            }
            else
            {
                burdenResistor = null;
            }

            if ( rdBtn_forOnePhase.Checked )
            {
                // Fi is in radians, so the active power is U × I × cos(phi). For example, 280 V ×
                // 94 A × cos 5° ≈ 26 220 W. s_p multiplies the two ranges.
                double p = _calculator.Uin * _calculator.Iin * Math.Cos(_calculator.Fi);
                double s_p = _calculator.U_Range * _calculator.I_Range;
                Phase p3 = new Phase(_calculator.SelectedRecorderModel,
                   _calculator.Iin,
                   _calculator.I_Range,
                   _calculator.I_RangeRecorder,
                   _calculator.I_Amplifier_Shunt,
                   sensor, numTimeCT1.DoubleValue, burdenResistor,
                   _calculator.F,
                   _calculator.Fc,
                   _calculator.Fi,
                   _calculator.Uin,
                   _calculator.U_Range,
                   _calculator.Temperature_Max_K,
                   _calculator.Temperature_Min_K,
                   p,
                   s_p);
                _calculator.Phases = new List<Phase> { p3 };
            }
            else
            {
                // In three-phase mode each phase gets the same signals and ranges and differs only
                // in its CT elapsed time. They are listed in CT1, CT2, CT3 order.
                double p = _calculator.Uin * _calculator.Iin * Math.Cos(_calculator.Fi);
                double s_p = _calculator.U_Range * _calculator.I_Range;
                Phase p3 = new Phase(_calculator.SelectedRecorderModel,
                    _calculator.Iin,
                    _calculator.I_Range,
                    _calculator.I_RangeRecorder,
                    _calculator.I_Amplifier_Shunt,
                    sensor, numTimeCT1.DoubleValue, burdenResistor,
                    _calculator.F,
                    _calculator.Fc,
                    _calculator.Fi,
                    _calculator.Uin,
                    _calculator.U_Range,
                    _calculator.Temperature_Max_K,
                    _calculator.Temperature_Min_K,
                    p,
                    s_p);
                Phase p1 = new Phase(_calculator.SelectedRecorderModel,
                    _calculator.Iin,
                    _calculator.I_Range,
                    _calculator.I_RangeRecorder,
                    _calculator.I_Amplifier_Shunt,
                    sensor, numTimeCT2.DoubleValue, burdenResistor,
                    _calculator.F,
                    _calculator.Fc,
                    _calculator.Fi,
                    _calculator.Uin,
                    _calculator.U_Range,
                    _calculator.Temperature_Max_K,
                    _calculator.Temperature_Min_K,
                    p,
                    s_p);
                Phase p2 = new Phase(_calculator.SelectedRecorderModel,
                    _calculator.Iin,
                    _calculator.I_Range,
                    _calculator.I_RangeRecorder,
                    _calculator.I_Amplifier_Shunt,
                    sensor, numTimeCT3.DoubleValue, burdenResistor,
                    _calculator.F,
                    _calculator.Fc,
                    _calculator.Fi,
                    _calculator.Uin,
                    _calculator.U_Range,
                    _calculator.Temperature_Max_K,
                    _calculator.Temperature_Min_K,
                    p,
                    s_p);
                _calculator.Phases = new List<Phase> { p3, p1, p2 };
            }

            if ( _calculator.Execute() )
            {
                ShowResults(_calculator);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unsubscribes before subscribing, so repeated calls never attach a handler twice.
        /// </summary>
        private void HookToCalculator()
        {
            if ( _calculator == null )
                return;
            UnhookFromCalculator();
            _calculator.OnResetOutputs += Calculator_OnResetOutputs;
            _calculator.onProgressChanged += Calculator_onProgressChanged;
            _calculator.onCalculationFinished += Calculator_onCalculationFinished;
            _calculator.onInputSignalsComplete += Calculator_onInputSignalsComplete;
            _calculator.onSettingsComplete += Calculator_onSettingsComplete;
        }

        /// <summary>
        /// Errors while removing handlers are swallowed, so disposal continues.
        /// </summary>
        private void UnhookFromCalculator()
        {
            if ( _calculator == null )
                return;
            try
            {
                _calculator.OnResetOutputs -= Calculator_OnResetOutputs;
                _calculator.onProgressChanged -= Calculator_onProgressChanged;
                _calculator.onCalculationFinished -= Calculator_onCalculationFinished;
                _calculator.onInputSignalsComplete -= Calculator_onInputSignalsComplete;
                _calculator.onSettingsComplete -= Calculator_onSettingsComplete;
            }
            catch {}
        }

        /// <summary>
        /// Shows results in the parent and in the panel, then starts the timer that clears the
        /// progress bar.
        /// </summary>
        private void ShowResults(Calculator calculator)
        {
            _parentControl.ShowResults(CalculationType.AC, calculator);
            muCalculatePanel1.ShowResults(calculator);
            timer_ProcessDone.Start();
        }

        /// <summary>
        /// Converts degrees to radians, for example 5° to about 0.0873; NaN passes through
        /// unchanged.
        /// </summary>
        private double getPhi()
        {
            double phi = numPhi.DoubleValue;
            if ( !double.IsNaN(phi) )
            {
                phi = phi * System.Math.PI / 180.0;     //From Degree to Radian
            }
            return phi;
        }

        /// <summary>
        /// The calculator passes its error flag and message by reference. This handler fills them
        /// from the settings checks.
        /// </summary>
        private void Calculator_onSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            error = !SettingsComplete(ref msg, ref title);
        }

        /// <summary>
        /// Sets the input-values title before the checks, so InputSignalsComplete only fills the
        /// message.
        /// </summary>
        private void Calculator_onInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            title = Resources.IDS_DC_CheckInputValues;
            error = !InputSignalsComplete(ref msg, ref title);
        }

        /// <summary>
        /// On failure it shows the message, starts the 3 s timer that clears the yellow highlights
        /// and starts the error countdown.
        /// </summary>
        private void Calculator_onCalculationFinished(object sender, bool error, string msg, string title)
        {
            if ( error )
            {
                MessageBox.Show(this, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                timer_ACHighlightGroupBox.Start();
                timer_AC_ProcessErrorCountDown.Start();
            }
        }

        private void Calculator_onProgressChanged(object sender, int prgbrValue)
        {
            muCalculatePanel1.ProgressBarVisualisation(prgbrValue);
        }

        private void Calculator_OnResetOutputs(object sender, EventArgs e)
        {
            Reset_AC_MU();
        }

        private void muCalculatePanel1_OnCalculationRequest(object sender, EventArgs e)
        {
            DoCalculations();
        }

        /// <summary>
        /// Fills the recorder list from the parent's catalogue, leaving out recorders of type
        /// Type_Scope. Without a parent or catalogue the list stays as the reset left it.
        /// </summary>
        private void muSel_ACRecorder_OnReset(object sender, EventArgs e)
        {
            IReadOnlyList<Recorder> recorders = ParentControl?.Recorders?.Items;
            if ( recorders == null ) return;

            for ( int i = 0; i < recorders.Count; i++ )
            {
                if ( recorders[i].RecorderType != RecorderType.Type_Scope )
                    muSel_ACRecorder.AddItem(recorders[i], true);
            }
        }
        private void muSel_VoltageMethode_OnReset(object sender, EventArgs e)
        {
            muSel_VoltageMethode.AddItem(MUHelper.TXT_ONLY_CARD, true);
        }
        private void muSel_HBR_OnReset(object sender, EventArgs e)
        {
            BurdenResistors hbrs = BurdenResistors.Instance;
            for ( int i = 0; i < hbrs.Items.Count; i++ )
            {
                muSel_HBR.AddItem(hbrs.Items[i], false);
            }
        }

        /// <summary>
        /// Recomputes the burden factor and current range only when a range or current is already
        /// present, then clears results.
        /// </summary>
        private void muSel_HBR_SelectedItemChanged(object sender, EventArgs e)
        {
            if ( rangeCurrent.SelectedIndex > 0 || numAC_I_RMS_in.IsValidEntry )
            {
                SetBurdenFactor();
                Set_I_RMS();
            }
            Reset_AC_MU();
        }

        /// <summary>
        /// The current range display gets the burden resistance as its factor only for SL1000M
        /// recorders with a resistor chosen; otherwise it gets 1.
        /// </summary>
        private void SetBurdenFactor()
        {
            rangeCurrent.FactorBurden = 1;
            if ( SelectedRecorderModel == RecorderType.Type_SL1000M )
            {
                BurdenResistor hbr = SelectedBurdenResistor;
                if ( hbr != null )
                {
                    rangeCurrent.FactorBurden = hbr.Resistance;
                }
            }
        }

        /// <summary>
        /// Any visibility change moves the burden resistor back to its first entry, so a hidden
        /// selector never keeps a choice.
        /// </summary>
        private void muSel_HBR_VisibleChanged(object sender, EventArgs e)
        {
            muSel_HBR.SelectedIndex = 0;
        }

        private void muSel_CT_VisibleChanged(object sender, EventArgs e)
        {
            muSel_CT.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs once per error: it stops itself and returns every highlighted group to the normal
        /// color.
        /// </summary>
        private void timer_ACHighlightGroupBox_Tick(object sender, EventArgs e)
        {
            timer_ACHighlightGroupBox.Stop();
            grpBx_InputSignals.BackColor = SystemColors.Control;
            grpBx_VoltageSensor.BackColor = SystemColors.Control;
            grpBx_Voltage.BackColor = SystemColors.Control;
            grpBx_Current.BackColor = SystemColors.Control;
            pnl_CT_Information.BackColor = SystemColors.Control;
            grpBx_Recorder.BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Phase Selection Radio Button
        /// </summary>
        private void PhaseSelectionChanged(object sender, EventArgs e)
        {
            // Changing the phase count reruns the CT handler, which rebuilds the one-phase or
            // three-phase elapsed-time fields. It is wired only to the single-phase button, whose
            // CheckedChanged fires both when it is checked and when it is cleared.
            muSel_CT_SelectedItemChanged(sender, e);
        }

        /// <summary>
        /// Shared by all three elapsed-time fields; any edit invalidates results.
        /// </summary>
        private void numTimeCT1_onValueChanged(object sender, EventArgs e)
        {
            Reset_AC_MU();
        }

        private void rangeVoltage_OnValueChanged(object sender, EventArgs e)
        {
            Reset_AC_MU();
        }

        private void rangeCurrent_OnValueChanged(object sender, EventArgs e)
        {
            // Results are cleared before the range is recomputed from the newly chosen entry.
            Reset_AC_MU();
            Set_I_RMS();
        }

        #endregion
    }
}
