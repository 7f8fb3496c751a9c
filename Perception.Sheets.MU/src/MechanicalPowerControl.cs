/*
 * Collects the inputs for a mechanical-power uncertainty calculation: recorder and measuring time,
 * torque sensor with nominal torque, frequency, prescaler and working range, the parasitic-load
 * share, the speed sensor and its options, the ambient temperature interval and the operating
 * point M and n. The sensor catalogue from TorqueSensors.Instance fills the dropdowns, and each
 * selection cascades into the dependent lists; when the torque sensor also measures speed, the
 * speed side mirrors the torque side. Most input changes call Reset_Mech_MU, which clears the
 * calculator, the parent's pooled values and the result panel. DoCalculations copies every input
 * into the MechanicalCalculator and runs Execute; the calculator calls back through events to
 * validate settings and inputs, report progress and report errors. ParentControl must be set
 * before the Load event, or the recorder list stays empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;

using RecorderType = Perception.MU.Interfaces.RecorderType;
using Perception.UserKeys;

namespace Perception.Sheets.MU
{
    public partial class MechanicalPowerControl : UserControl
    {
        /// <summary>
        /// Backing field for MarkMissingInformation; the setter below pushes the same flag to each
        /// input control.
        /// </summary>
        bool _markMissingInformation = false;
        /// <summary>
        /// Sets the flag on every input control listed in the setter, but not on muSpeedControl1 or
        /// muIrregularStressOutput1. Any new input control must be added here to take part in
        /// missing-field marking.
        /// </summary>
        public bool MarkMissingInformation
        {
            get
            {
                return _markMissingInformation;
            }
            set
            {
                _markMissingInformation = value;
                temperatureControl1.MarkMissingInformation = value;
                muSel_Recorder.MarkMissingInformation = value;
                num_M_in.MarkMissingInformation = value;
                num_n_in.MarkMissingInformation = value;
                num_t_meas_in.MarkMissingInformation = value;
                muSel_TorqueSensor.MarkMissingInformation = value;
                muSel_SpeedSensor.MarkMissingInformation = value;
                muSel_TorqueMnom.MarkMissingInformation = value;
                muSel_SpeedMnom.MarkMissingInformation = value;
                numTorqueRangeMin.MarkMissingInformation = value;
                numTorqueRangeMax.MarkMissingInformation = value;
                muSelTorqueFrequency.MarkMissingInformation = value;
                muSel_SpeedIncrements.MarkMissingInformation = value;
                muSel_SpeedOption.MarkMissingInformation = value;
                muSel_SpeedMeasOption.MarkMissingInformation = value;
                muSel_SpeedPrecision.MarkMissingInformation = value;
                numCycleFreq.MarkMissingInformation = value;
                numFreqPrescaler.MarkMissingInformation = value;
            }
        }

        /// <summary>
        /// Host that owns recorders, the data-source manager and the efficiency results. Several
        /// methods tolerate null, but DoCalculations and ShowResults use it directly, so it must be
        /// set before a calculation is requested.
        /// </summary>
        MU_CalculationsControl _parentControl = null;
        public MU_CalculationsControl ParentControl
        {
            get { return _parentControl; }
            set { _parentControl = value; }
        }
        /// <summary>
        /// Created once in the constructor and never replaced, so the event subscriptions made
        /// there stay attached to the instance this property returns.
        /// </summary>
        MechanicalCalculator _calculator = null;
        public MechanicalCalculator Calculator
        {
            get { return _calculator; }
        }
        /// <summary>
        /// Maxima entered in the parasitic-load detail dialog. They start as NaN, are filled when
        /// the dialog is confirmed or sample/test data is loaded, and are handed back to the dialog
        /// on its next opening. Reset_Mech_MU does not clear them.
        /// </summary>
        double _longitudinalMax = double.NaN;
        double _lateralMax = double.NaN;
        double _bendingMax = double.NaN;

        /// <summary>
        /// Passed to the calculate panel in the constructor to limit the digits it displays.
        /// </summary>
        int _maxDecimalDigitsDisplayed = 5;

        /// <summary>
        /// InitializeComponent must run first, because the calculate panel and other child controls
        /// are used right after it. The calculator is hooked here rather than on Load, so its
        /// events are live even if Load never runs.
        /// </summary>
        public MechanicalPowerControl()
        {
            InitializeComponent();
            _calculator = new MechanicalCalculator();

            muCalculatePanel1.MaxDecimalDigitsDisplayed = _maxDecimalDigitsDisplayed;

            HookToCalculator();
            this.Disposed += OnDisposed;
        }

        /// <summary>
        /// Removes this control's handlers from the calculator, so the calculator's delegates no
        /// longer refer to a disposed control.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookFromCalculator();
        }

        /// <summary>
        /// DesignMode alone is false inside constructors and for nested controls hosted in the
        /// designer; LicenseManager.UsageMode catches those cases too.
        /// </summary>
        bool IsInDesignMode
        {
            get
            {
                if (this.DesignMode)
                    return true;

                return (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime);
            }
        }

        public TemperatureUnits TemperatureUnits
        {
            get
            {
                return temperatureControl1.TemperatureUnits;
            }

            set
            {
                temperatureControl1.TemperatureUnits = value;
            }
        }

        /// <summary>
        /// Re-entrancy flag for the recorder change handler.
        /// </summary>
        bool _isBusyRecorderSelectedItemChanged = false;
        /// <summary>
        /// Guards Reset_Mech_MU against nesting; Calculator_OnResetOutputs also calls
        /// Reset_Mech_MU, so if the calculator's Reset raises that event, the nested call returns
        /// at once.
        /// </summary>
        bool _resetBusy = false;
        /// <summary>
        /// Stays true until the Load handler has finished, so several change handlers skip their
        /// reset while startup code fills the controls. The public Main_Load overload does not
        /// clear it.
        /// </summary>
        bool _busyInitiating = true;
        bool _isBusy_Mech_TorqueRangeChanged = false;

        /// <summary>
        /// Skipped in the designer, where ParentControl and the settings are not available.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            if (IsInDesignMode)
                return;

            Main_Load();
            _busyInitiating = false;
        }

        /// <summary>
        /// The order matters: recorders first, then the sensor lists, then the reset, which selects
        /// the SELECT placeholder in the lists just filled. Reversing it would select in empty
        /// lists.
        /// </summary>
        public void Main_Load()
        {

            InitRecorderSelection();
            Mech_Load();
            Mech_StartUpAndReset();
        }

        void Mech_Load()
        {
            InitCbx_Mech_TorqueandSpeedSensors();

        }

        /// <summary>
        /// The reset runs before the busy check, so results are cleared even for nested calls.
        /// </summary>
        private void muSelRecorderSelectedItemChanged(object sender, EventArgs e)
        {
            Reset_Mech_MU();
            if (_isBusyRecorderSelectedItemChanged)
                return;
            _isBusyRecorderSelectedItemChanged = true;
            try
            {
            }
            finally
            {
                _isBusyRecorderSelectedItemChanged = false;
            }
        }

        /// <summary>
        /// Every sensor goes into the torque list; only those with SpeedOption also go into the
        /// speed list. Both lists hold the same sensor objects, which lets Mech_SameSensor find the
        /// matching speed sensor by name.
        /// </summary>
        void InitCbx_Mech_TorqueandSpeedSensors()
        {
            muSel_TorqueSensor.Clear(true);
            muSel_SpeedSensor.Clear(true);

            TorqueSensors Sensors = TorqueSensors.Instance;

            for (int i = 0; i < Sensors.Items.Count; i++)
            {
                muSel_TorqueSensor.AddItem(Sensors.Items[i], false);

                if (Sensors.Items[i].SpeedOption)
                {
                    muSel_SpeedSensor.AddItem(Sensors.Items[i], false);
                }
            }
        }

        /// <summary>
        /// Returns the RecorderType of the selected Recorder; any other selection, such as a
        /// placeholder string, yields the cast value -1, which the calculator receives as the
        /// recorder model.
        /// </summary>
        RecorderType SelectedRecorderModel
        {
            get
            {
                Recorder cItem = null;

                if (muSel_Recorder.SelectedItem is Recorder)
                {

                    cItem = muSel_Recorder.SelectedItem as Recorder;
                    return cItem.RecorderType;
                }


                return (RecorderType)(-1);
            }
        }

        /// <summary>
        /// The getter falls back to ToString for items that are not Recorder objects. The setter
        /// scans the list in order, matching Recorder items by Name and other items by their text;
        /// the first match is selected, and when nothing matches, index 0 is selected.
        /// </summary>
        string SelectedRecorderName
        {
            get
            {
                Recorder cItem = null;

                if (muSel_Recorder.SelectedItem is Recorder)
                {

                    cItem = muSel_Recorder.SelectedItem as Recorder;
                    return cItem.Name;
                }


                return muSel_Recorder.SelectedItem.ToString();
            }
            set
            {

                for (int i = 0; i < muSel_Recorder.ItemsCount; i++)
                {
                    Recorder cItem = null;
                    if (muSel_Recorder.GetItem(i) is Recorder)
                    {
                        cItem = muSel_Recorder.GetItem(i) as Recorder;
                        if (cItem == null)
                            break;

                        if (cItem.Name == value)
                        {
                            muSel_Recorder.SelectedIndex = i;
                            return;
                        }
                    }
                    else if (muSel_Recorder.GetItem(i).ToString() == value)
                    {
                        muSel_Recorder.SelectedIndex = i;
                        return;
                    }
                }

                muSel_Recorder.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns false with all outputs NaN only when no calculator exists. Otherwise it returns
        /// true and copies whatever power, range and absolute and relative uncertainty the
        /// calculator currently holds, whether or not Execute succeeded.
        /// </summary>
        internal bool GetPowerResults(out double P, out double PRange, out double u, out double w)
        {
            if (_calculator == null)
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

        /// <summary>
        /// Returns silently when the parent or its recorder list is missing; the recorder list then
        /// stays unfilled and the saved temperatures are not restored. RT2 recorders are left out
        /// of the list.
        /// </summary>
        void InitRecorderSelection()
        {

            if (ParentControl == null || muSel_Recorder == null || ParentControl.Recorders == null || ParentControl.Recorders.Items == null)
                return;


            muSel_Recorder.Clear(true);

            IReadOnlyList<Recorder> List = ParentControl.Recorders.Items;

            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].RecorderType == RecorderType.RT2)
                    continue;
                muSel_Recorder.AddItem(List[i], false);
            }

            // Reached only after the list was filled, so saved temperatures are restored once the
            // parent is available.
            SetPersistentEntries();
        }

        /// <summary>
        /// Restores the ambient interval in Celsius from application settings; UnRegister writes
        /// the same two settings back.
        /// </summary>
        void SetPersistentEntries()
        {
            temperatureControl1.SetTemperaturesCelsius(Sheets.MU.Properties.Settings.Default.Mechanical_T_From, Sheets.MU.Properties.Settings.Default.Mechanical_T_To);
        }

        /// <summary>
        /// Brings the sheet to its empty startup state. The defaults set here replace those from
        /// the designer (M 400, n 60, t 0.002 become 57, 12000, 0.001), and every value is set to
        /// NaN so the fields start blank.
        /// </summary>
        void Mech_StartUpAndReset()
        {
            if (_parentControl != null)
                _parentControl.DataSourceMan?.ResetPoolVariables(CalculationType.Mechanical);

            num_M_in.DefaultValue = 57;
            num_M_in.DoubleValue = double.NaN;

            num_n_in.DefaultValue = 12000;
            num_n_in.DoubleValue = double.NaN;

            num_t_meas_in.DefaultValue = 0.001;
            num_t_meas_in.DoubleValue = double.NaN;

            // Each list is set to the cbxHelper.SELECT entry, leaving no real choice made.
            muSel_Recorder.SelectedIndex = muSel_Recorder.IndexOf(cbxHelper.SELECT);

            muSel_TorqueSensor.SelectedIndex = muSel_TorqueSensor.IndexOf(cbxHelper.SELECT);
            muSel_TorqueMnom.SelectedIndex = muSel_TorqueMnom.IndexOf(cbxHelper.SELECT);
            numTorqueRangeMin.DoubleValue = double.NaN;
            numTorqueRangeMin.DefaultValue = -30;
            numTorqueRangeMax.DoubleValue = double.NaN;
            numTorqueRangeMax.DefaultValue = 80;
            muSelTorqueFrequency.SelectedIndex = muSelTorqueFrequency.IndexOf(cbxHelper.SELECT);
            // Checking the default radio button raises its CheckedChanged handler, which sets the
            // parasitic-load result to 10 and disables the detail button.
            rdBttn_Mech_TorqueIrregularStress_Default.Checked = true;

            muSel_SpeedSensor.SelectedIndex = muSel_SpeedSensor.IndexOf(cbxHelper.SELECT);
            muSel_SpeedMnom.SelectedIndex = muSel_SpeedMnom.IndexOf(cbxHelper.SELECT);
            muSel_SpeedIncrements.SelectedIndex = muSel_SpeedMnom.IndexOf(cbxHelper.SELECT);
            muSel_SpeedOption.SelectedIndex = muSel_SpeedOption.IndexOf(cbxHelper.SELECT);

            // These two lists hold enum names once filled, so the Select member's name is chosen
            // by text.
            muSel_SpeedMeasOption.SelectedItem = System.Enum.GetName(typeof(SpeedMeasurementOption), SpeedMeasurementOption.Select);
            muSel_SpeedPrecision.SelectedItem = System.Enum.GetName(typeof(SpeedPrecision), SpeedPrecision.Select);

            numFreqPrescaler.DefaultValue = 1;
            numFreqPrescaler.DoubleValue = double.NaN;

            numCycleFreq.DefaultValue = 50;
            numCycleFreq.DoubleValue = double.NaN;

            muSpeedControl1.Speed = double.NaN;
            muSpeedControl1.Units = "RPM";

            // PerformClick raises the Click handler shared by both hardware radio buttons, which
            // disables the speed sensor and speed Mnom lists and mirrors the torque side, as if
            // the user had clicked it.
            rdBttn_Mech_TorqueSensorWithSpeedOption.PerformClick();

            // Final reset clears anything the cascading selection handlers above may have left
            // behind.
            Reset_Mech_MU();
        }

        /// <summary>
        /// Clears the calculator, the parent's pooled values and efficiency results for the
        /// mechanical sheet, and the calculate panel. The finally block releases the guard even if
        /// a step throws, so later resets are not blocked for good.
        /// </summary>
        void Reset_Mech_MU()
        {
            if (_resetBusy)
                return;
            try
            {
                _resetBusy = true;
                _calculator.Reset(false);
                if (_parentControl != null)
                {
                    _parentControl.DataSourceMan.ResetPoolVariables(CalculationType.Mechanical);
                    _parentControl.ResetEfficiencyResults(CalculationType.Mechanical);
                }
                muCalculatePanel1.Reset();
            }
            finally
            {
                _resetBusy = false;
            }
        }

        /// <summary>
        /// Refills the nominal-torque and frequency lists from the chosen sensor. The first Mnom
        /// entry is selected, while the frequency list goes to the SELECT entry, so the user must
        /// still choose a frequency.
        /// </summary>
        private void muSel_TorqueSensor_SelectedItemChanged(object sender, EventArgs e)
        {
            Reset_Mech_MU();

            muSelTorqueFrequency.Clear(true);
            muSel_TorqueMnom.Clear(true);

            if (muSel_TorqueSensor.SelectedItem is TorqueSensor)
            {
                TorqueSensor item = muSel_TorqueSensor.SelectedItem as TorqueSensor;

                for (int i = 0; i < item.NominalTorquesList.Count; i++)
                {
                    muSel_TorqueMnom.AddItem(item.NominalTorquesList[i], false);
                }
                muSel_TorqueMnom.SelectedIndex = 0;

                for (int i = 0; i < item.Frequency.Count; i++)
                {
                    // Frequencies are stored in Hz and shown in kHz; for example 60000 becomes "60
                    // kHz", the text DoLoadSample selects by.
                    muSelTorqueFrequency.AddItem((item.Frequency[i] / 1000).ToString() + " kHz", false);
                }
                muSelTorqueFrequency.SelectedIndex = muSelTorqueFrequency.IndexOf(cbxHelper.SELECT);
            }

            //Adapt Speed entries dependent on the Torque selection 
            Mech_SameSensor(false);
        }

        /// <summary>
        /// Saves the current temperature interval in Celsius to application settings;
        /// SetPersistentEntries restores it on the next start.
        /// </summary>
        internal void UnRegister()
        {
            double T_f, T_c;
            temperatureControl1.GetTemperaturesCelsius(out T_f, out T_c);
            Sheets.MU.Properties.Settings.Default.Mechanical_T_From = T_f;
            Sheets.MU.Properties.Settings.Default.Mechanical_T_To = T_c;
            Sheets.MU.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Pulses per revolution depend on the speed sensor and on the numeric value of the
        /// torque-side Mnom, not the speed-side Mnom, so this must rerun whenever either changes.
        /// The first entry is selected.
        /// </summary>
        void Update_SpeedIncrements()
        {
            muSel_SpeedIncrements.Clear(true);

            if (muSel_SpeedSensor.SelectedItem is TorqueSensor)
            {
                TorqueSensor item = muSel_SpeedSensor.SelectedItem as TorqueSensor;

                IReadOnlyList<double> res = item.GetPulsesPerRevolution(muSel_TorqueMnom.DoubleValue);


                for (int i = 0; i < res.Count; i++)
                {
                    muSel_SpeedIncrements.AddItem(res[i], false);
                }
                muSel_SpeedIncrements.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Speed Mnom and options are cleared before the reset, so their change handlers see empty
        /// lists. Both lists are then refilled from the sensor and the first entry selected.
        /// </summary>
        private void muSel_SpeedSensor_SelectedItemChanged(object sender, EventArgs e)
        {
            muSel_SpeedMnom.Clear(true);
            muSel_SpeedOption.Clear(true);

            Reset_Mech_MU();

            Update_SpeedIncrements();

            if (muSel_SpeedSensor.SelectedItem is TorqueSensor)
            {
                TorqueSensor item = muSel_SpeedSensor.SelectedItem as TorqueSensor;

                for (int i = 0; i < item.NominalTorquesList.Count; i++)
                {
                    muSel_SpeedMnom.AddItem(item.NominalTorquesList[i], false);
                }
                muSel_SpeedMnom.SelectedIndex = 0;

                for (int i = 0; i < item.Options.Count; i++)
                {
                    muSel_SpeedOption.AddItem(item.Options[i], false);
                }
                muSel_SpeedOption.SelectedIndex = 0;

                // The measurement-option and precision lists are filled with enum names;
                // DoCalculations parses the selected names back into the enums.
                muSel_SpeedMeasOption.SetDataSource(System.Enum.GetNames(typeof(SpeedMeasurementOption)));
                muSel_SpeedPrecision.SetDataSource(System.Enum.GetNames(typeof(SpeedPrecision)));
            }

            Mech_SameSensor(false);
        }

        /// <summary>
        /// A new torque Mnom is mirrored to the speed side, which also refreshes pulses per
        /// revolution.
        /// </summary>
        private void muSel_TorqueMnom_SelectedItemChanged(object sender, EventArgs e)
        {
            Mech_SameSensor(false);
        }

        /// <summary>
        /// Acts only in single-sensor mode: the speed sensor is set to the torque sensor by name,
        /// or reset when no torque sensor is chosen. In separate-sensor mode this only resets
        /// results.
        /// </summary>
        private void Mech_SameSensor(bool CheckedChanged)
        {
            Reset_Mech_MU();

            if (rdBttn_Mech_TorqueSensorWithSpeedOption.Checked)
            {
                if (muSel_TorqueSensor.SelectedItem is TorqueSensor)
                {
                    TorqueSensor item = muSel_TorqueSensor.SelectedItem as TorqueSensor;
                    cbxHelper.SetBaseSensorIndex(muSel_SpeedSensor, item.Name);
                }
                else
                    cbxHelper.ResetComboBoxIndex(muSel_SpeedSensor);

                // try to apply the same index in the speed 'Mnom' dropdown
                int index = muSel_TorqueMnom.SelectedIndex;
                // When both sides show the same sensor, both Mnom lists come from its
                // NominalTorquesList, so equal indices mean equal torques; the range check keeps
                // an index from the torque list out of a shorter speed list.
                if (index >= 0 && index < muSel_SpeedMnom.ItemsCount)
                {
                    muSel_SpeedMnom.SelectedIndex = index;
                }

                //Update the Speed increments dependent on the Speed sensor and the nominal torque
                Update_SpeedIncrements();
            }
        }

        /// <summary>
        /// Unlike the other change handlers, this one resets even during startup.
        /// </summary>
        private void num_M_in_onValueChanged(object sender, EventArgs e)
        {
            Reset_Mech_MU();
        }

        /// <summary>
        /// Both range fields share one handler, so a change in either rechecks the pair.
        /// </summary>
        private void numTorqueRangeMin_onValueChanged(object sender, EventArgs e)
        {
            Mech_TorqueRangeChanged(sender, e);
        }

        private void numTorqueRangeMax_onValueChanged(object sender, EventArgs e)
        {
            Mech_TorqueRangeChanged(sender, e);
        }

        /// <summary>
        /// Colours the working-range caption red when max is not above min; for example min 80 and
        /// max -30 gives red, while min -30 and max 80 or any NaN field gives normal text. It only
        /// shows the problem; IsUsedTorqueSelectionOK repeats the check when calculating.
        /// </summary>
        private void Mech_TorqueRangeChanged(object sender, EventArgs e)
        {
            if (_isBusy_Mech_TorqueRangeChanged)
                return;

            try
            {
                _isBusy_Mech_TorqueRangeChanged = true;

                Reset_Mech_MU();

                double T3, T4;

                T3 = numTorqueRangeMin.DoubleValue;
                T4 = numTorqueRangeMax.DoubleValue;


                if (double.IsNaN(T3))
                {
                    grpBx_Mech_TorqueRange.ForeColor = System.Drawing.SystemColors.ControlText;
                    return;
                }

                if (double.IsNaN(T4))
                {
                    grpBx_Mech_TorqueRange.ForeColor = System.Drawing.SystemColors.ControlText;
                    return;
                }

                if (T4 <= T3)
                {
                    grpBx_Mech_TorqueRange.ForeColor = Color.Red;
                    return;
                }

                grpBx_Mech_TorqueRange.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            finally
            {
                _isBusy_Mech_TorqueRangeChanged = false;
            }

        }

        public void SetTemperatureUnits(TemperatureUnits tempUnits)
        {
            temperatureControl1.TemperatureUnits = tempUnits;
        }

        /// <summary>
        /// Default mode fixes the share at 10 and disables the detail button; detailed mode sets
        /// NaN until the dialog returns a value, which IsUsedTorqueSelectionOK reports as missing.
        /// </summary>
        void UpdateInfluenceParasiticLoad()
        {
            if (rdBttn_Mech_TorqueIrregularStress_Default.Checked)
            {
                muIrregularStressOutput1.RawValue = 10;
                btnIrregularStress.Enabled = false;
            }
            else
            {
                btnIrregularStress.Enabled = true;
                muIrregularStressOutput1.RawValue = double.NaN;
            }
        }
        /// <summary>
        /// Shared by both parasitic-load radio buttons; switching raises CheckedChanged on both, so
        /// this runs twice per switch.
        /// </summary>
        private void rdBttn_Mech_TorqueIrregularStress_Default_CheckedChanged(object sender, EventArgs e)
        {
            UpdateInfluenceParasiticLoad();
            Reset_Mech_MU();
        }

        /// <summary>
        /// Needs a torque sensor and a valid Mnom, then finds that Mnom's index in the sensor's
        /// list by text. The index picks the sensor's longitudinal, lateral and bending limits; a
        /// missing or too short list gives 0 for that limit.
        /// </summary>
        private void btnIrregularStress_Click(object sender, EventArgs e)
        {
            bool error = false;
            TorqueSensor currentSensor = null;

            if (muSel_TorqueSensor.SelectedItem is TorqueSensor)
            {
                currentSensor = muSel_TorqueSensor.SelectedItem as TorqueSensor;
            }
            else
            {
                error = true;
            }

            if (!muSel_TorqueMnom.IsValid)
                error = true;

            if (error)
            {
                MessageBox.Show(this, Perception.Sheets.MU.Properties.Resources.IDS_MECH_SelectTorqueSensorFirst, Perception.Sheets.MU.Properties.Resources.IDS_AC_MissingInformation, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            int index = currentSensor.GetSelectedNominalTorqueIndex(muSel_TorqueMnom.Text);

            if (index < 0)
            {
                MessageBox.Show(this, Perception.Sheets.MU.Properties.Resources.IDS_MECH_SelectTorqueSensorFirst, Perception.Sheets.MU.Properties.Resources.IDS_AC_MissingInformation, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            double pLongitudinalForce = 0;
            if (currentSensor.LongitudinalLimitForceList != null)
            {
                if (index < currentSensor.LongitudinalLimitForceList.Count)
                    pLongitudinalForce = currentSensor.LongitudinalLimitForceList[index];
            }

            double pLateralForce = 0;
            if (currentSensor.LateralLimitForceList != null)
            {
                if (index < currentSensor.LateralLimitForceList.Count)
                    pLateralForce = currentSensor.LateralLimitForceList[index];
            }

            double pBendingForce = 0;
            if (currentSensor.BendingLimitForceList != null)
            {
                if (index < currentSensor.BendingLimitForceList.Count)
                    pBendingForce = currentSensor.BendingLimitForceList[index];
            }

            // The dialog receives the sensor limits and the previous maxima. Only OK stores the
            // new maxima and total percentage and resets results; cancel leaves everything as it
            // was.
            using (Sheets.MU.IrregularStressDetailedForm form = new Sheets.MU.IrregularStressDetailedForm())
            {
                form.LongitudinalForceLimit = pLongitudinalForce;
                form.LateralForceLimit = pLateralForce;
                form.BendingTorqueLimit = pBendingForce;

                form.LongitudinalMax = _longitudinalMax;
                form.LateralMax = _lateralMax;
                form.BendingMax = _bendingMax;

                if (form.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    //Save the values entered;
                    _longitudinalMax = form.LongitudinalMax;
                    _lateralMax = form.LateralMax;
                    _bendingMax = form.BendingMax;

                    muIrregularStressOutput1.RawValue = form.TotalErrorPercentage;
                    Reset_Mech_MU();

                }
            }

        }

        /// <summary>
        /// A new speed Mnom affects both the increments lookup and the nominal speed, so both run.
        /// </summary>
        private void muSel_SpeedMnom_SelectedItemChanged(object sender, EventArgs e)
        {
            SpeedIncrements();
            SpeedOption();
        }

        private void muSel_SpeedIncrements_SelectedItemChanged(object sender, EventArgs e)
        {
            SpeedIncrements();
        }

        private void muSel_SpeedOption_SelectedItemChanged(object sender, EventArgs e)
        {
            SpeedOption();
        }

        /// <summary>
        /// Resets results, then shows precision and cycle frequency only for the third entry of the
        /// enum-name list. The nominal speed display moves 28 pixels below the last visible row:
        /// with the designer layout it goes to Y 214 below the cycle frequency at 186, or to Y 156
        /// below the measurement option at 128.
        /// </summary>
        private void muSel_SpeedMeasOption_SelectedItemChanged(object sender, EventArgs e)
        {
            Reset_Mech_MU();

            if (muSel_SpeedMeasOption.SelectedIndex == 2)
            {
                muSel_SpeedPrecision.Visible = true;
                numCycleFreq.Visible = true;

                muSpeedControl1.Location = new Point(muSpeedControl1.Location.X, numCycleFreq.Location.Y + 28);
            }
            else
            {
                muSel_SpeedPrecision.Visible = false;
                numCycleFreq.Visible = false;

                muSpeedControl1.Location = new Point(muSpeedControl1.Location.X, muSel_SpeedMeasOption.Location.Y + 28);
            }
        }

        /// <summary>
        /// Resets results, then reads the selected speed sensor's increment entry for the speed
        /// Mnom with an offset of one: index 2 reads NominalTorqueIncrements[1], and index 0 reads
        /// nothing. The value read does not change any state.
        /// </summary>
        void SpeedIncrements()
        {
            Reset_Mech_MU();
            if (muSel_SpeedSensor.IsValid && muSel_SpeedIncrements.IsValid && muSel_SpeedMnom.IsValid)
            {
                TorqueSensor item = muSel_SpeedSensor.SelectedItem as TorqueSensor;
                if (item != null)
                {
                    if (item.SpeedOption)
                    {
                        double value = muSel_SpeedIncrements.DoubleValue;

                        int index = muSel_SpeedMnom.SelectedIndex;
                        if (index > 0 && index < item.NominalTorqueIncrements.Count)
                        {
                            double ii = item.NominalTorqueIncrements[index - 1];
                            if (ii > -1)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A missing sensor, Mnom or speed option blanks the nominal speed to NaN, which
        /// IsUsedSpeedSelectionOK later reports as an error.
        /// </summary>
        void SpeedOption()
        {
            Reset_Mech_MU();

            if (!muSel_SpeedSensor.IsValid || !muSel_SpeedMnom.IsValid || !muSel_SpeedOption.IsValid)
            {
                muSpeedControl1.Speed = double.NaN;
                return;
            }
            CalculateNominalRPM();
        }

        //Function calculates the rotational speed from the sensors steadystate speed list,
        //based upon the set option on n1, n2 or n3.
        bool CalculateNominalRPM()
        {

            // Returns true on error. Option index 1, 2 or 3 selects Speed1, Speed2 or Speed3; any
            // other index is an error. When no sensor is selected, both lists stay empty, the
            // search below ends with i = 0, and 0 >= 0 makes it an error, so the speed becomes
            // NaN.
            bool error = false;
            IReadOnlyList<string> listNomTorque = new List<string>();
            IReadOnlyList<double> listSpeed = new List<double>();

            //Determine which listes must be used, corresponding to the skpeed option N1, N2 or N3
            if (muSel_SpeedSensor.SelectedItem is TorqueSensor)
            {
                TorqueSensor item = muSel_SpeedSensor.SelectedItem as TorqueSensor;

                listNomTorque = item.NominalTorquesList;

                int pOption = muSel_SpeedOption.SelectedIndex;

                if (pOption == 1)
                {
                    listSpeed = item.Speed1;
                }
                else if (pOption == 2)
                {
                    listSpeed = item.Speed2;
                }
                else if (pOption == 3)
                {
                    listSpeed = item.Speed3;
                }
                else
                {
                    error = true;
                }
            }
            else
            {
                error = false;
            }

            int i = 0;
            //Find the corresponding torque nominal list item
            if (!error)
            {
                // Matches the speed-side Mnom by display text; when nothing matches, i ends at the
                // list count.
                for (i = 0; i < listNomTorque.Count(); i++)
                {
                    if (listNomTorque[i] == muSel_SpeedMnom.Text)
                        break;
                }

                //Check exceeding list
                if (i >= listSpeed.Count())
                {
                    // Raised when no Mnom matched or the speed list is shorter than the matched
                    // position.
                    error = true;
                }
                else
                {
                    //Show nominal rpm as text
                    muSpeedControl1.Speed = listSpeed[i] * 1000; //kRPM to RPM mapping
                    // Speed lists hold kRPM, so an entry of 15 shows as 15000 RPM.
                    muSpeedControl1.Units = "RPM";
                }
            }

            if (error)
            {
                muSpeedControl1.Speed = double.NaN;
            }


            return error;
        }

        /// <summary>
        /// Reads the nominal speed back from the display control, so the calculator gets whatever
        /// CalculateNominalRPM last put there.
        /// </summary>
        double GetNominalSpeed()
        {
            return muSpeedControl1.Speed;
        }

        /// <summary>
        /// Checks the operating point; the first failing check sets the message and later failures
        /// keep it. A zero torque or speed is rejected; NaN is caught by IsValidEntry only, since
        /// NaN == 0 is false. On failure the group is tinted until the highlight timer restores it.
        /// </summary>
        bool Mech_InputSignalsComplete(ref string msg, ref string title)
        {
            bool error = false;

            if (!num_M_in.IsValidEntry)
            {
                msg = Sheets.MU.Properties.Resources.IDS_MECH_IncorrectTorqueInputValue;
                error = true;
            }

            if (!num_n_in.IsValidEntry)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_IncorrectSpeedInputValue;
                error = true;
            }

            if (num_M_in.DoubleValue == 0)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_TorqueInputCanNotBeZero;
                error = true;
            }

            if (num_n_in.DoubleValue == 0)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_SpeedInputCanNotBeZero;
                error = true;
            }

            if (error)
                grpBx_Mech_InputSignals.BackColor = Color.LightYellow;

            return !error;
        }

        /// <summary>
        /// Index 0 is taken as the placeholder and -1 as no selection, so both count as no
        /// recorder.
        /// </summary>
        bool IsUsedHardwareComplete(ref string msg, ref string title)
        {
            bool error = false;

            if (muSel_Recorder.SelectedIndex <= 0)
            {
                msg = Sheets.MU.Properties.Resources.IDS_NoRecorderSelected;
                error = true;
            }

            if (!num_t_meas_in.IsValidEntry)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_t_meas;
                error = true;
            }


            if (error)
                grpBx_Mech_UsedHardware.BackColor = Color.LightYellow;

            return !error;

        }

        /// <summary>
        /// Validates the torque side and the ambient interval; the first failure's message wins.
        /// </summary>
        bool IsUsedTorqueSelectionOK(ref string msg, ref string title)
        {
            bool error = false;

            if (!muSel_TorqueSensor.IsValid)
            {
                msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_TorqueSelection;
                error = true;
            }

            if (!muSel_TorqueMnom.IsValid)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_M_Nom;
                error = true;
            }

            if (double.IsNaN(numFreqPrescaler.DoubleValue))
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_FreqPrescaler;
                error = true;
            }
            else
            {
                // The prescaler must be a whole number: 2.5 minus 2 leaves 0.5 and fails, while
                // 3.0 passes.
                if ((numFreqPrescaler.DoubleValue - (int)numFreqPrescaler.DoubleValue) != 0)
                {
                    if (!error)
                        msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_FreqPrescaler_INTError;
                    error = true;
                }

            }

            if (!numTorqueRangeMin.IsValidEntry)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_MinWorkingRange;
                error = true;
            }
            if (!numTorqueRangeMax.IsValidEntry)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_MaxWorkingRange;
                error = true;
            }
            // Runs when either bound is valid; if the other is NaN, every comparison with it is
            // false, so no extra error is added beyond the IsValidEntry one above.
            if (numTorqueRangeMin.IsValidEntry || numTorqueRangeMax.IsValidEntry)
            {
                double T3 = numTorqueRangeMin.DoubleValue;
                double T4 = numTorqueRangeMax.DoubleValue;
                if (T4 <= T3)
                {
                    if (!error)
                    {
                        string mt = numTorqueRangeMax.Text.Trim();
                        string mi = numTorqueRangeMin.Text.Trim();
                        msg = string.Format(Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_WorkingRange, mt, mi);
                    }
                    error = true;
                }

                //Check exceeding measurement range
                double pMeasurementRangeMax = muSel_TorqueMnom.DoubleValue;
                // Both bounds must fit within the nominal torque in magnitude: with Mnom 100, the
                // range -30 to 80 passes, while a min of -120 fails because 100 - 120 < 0.
                if (!double.IsNaN(pMeasurementRangeMax))
                {
                    if ((pMeasurementRangeMax - Math.Abs(T4)) < 0)
                    {
                        if (!error)
                        {
                            string mt = numTorqueRangeMax.Text.Trim();
                            msg = string.Format(Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_WorkingRange2, mt, muSel_TorqueMnom.Text);
                        }
                        error = true;
                    }
                    if ((pMeasurementRangeMax - Math.Abs(T3)) < 0)
                    {
                        if (!error)
                        {
                            string mi = numTorqueRangeMin.Text.Trim();
                            msg = string.Format(Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_WorkingRangeMin, mi, muSel_TorqueMnom.Text);
                        }
                        error = true;
                    }
                }
            }


            if (!muSelTorqueFrequency.IsValid)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_Frequency;
                error = true;

            }
            if (double.IsNaN(muIrregularStressOutput1.RawValue))
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_ParasiticLoad;
                error = true;
            }
            // The torque group is tinted before the temperature check, so a temperature error
            // alone still fails but does not tint it.
            if (error)
                grpBx_Mech_Torque.BackColor = Color.LightYellow;

            if (!temperatureControl1.IsValidEntry)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_AmbientTemperature;
                error = true;
            }

            return !error;

        }

        /// <summary>
        /// Checks the speed side. Precision and cycle frequency are checked only while Visible,
        /// which in WinForms is also false when any parent is hidden.
        /// </summary>
        bool IsUsedSpeedSelectionOK(ref string msg, ref string title)
        {
            bool error = false;

            if (!muSel_SpeedSensor.IsValid)
            {
                msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_Speed;
                error = true;
            }

            if (!muSel_SpeedMnom.IsValid)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_M_NomSpeed;
                error = true;
            }

            if (!muSel_SpeedIncrements.IsValid)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_SpeedIncrements;
                error = true;
            }

            if (!muSel_SpeedOption.IsValid)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_SpeedOption;
                error = true;
            }

            if (!muSel_SpeedMeasOption.IsValid)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_SpeedMeasOption;
                error = true;
            }

            if (muSel_SpeedPrecision.Visible && !muSel_SpeedPrecision.IsValid)
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_SpeedPrecision;
                error = true;
            }
            if (numCycleFreq.Visible && double.IsNaN(numCycleFreq.DoubleValue))
            {
                if (!error)
                    msg = Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_SpeedCycleFrequency;
                error = true;
            }

            // A NaN nominal speed means CalculateNominalRPM found no valid entry; the message
            // includes the control's own text for the speed.
            double n_nom = GetNominalSpeed();
            if (double.IsNaN(n_nom))
            {
                if (!error)
                    msg = string.Format(Sheets.MU.Properties.Resources.IDS_MECH_Incorrect_NominalSpeed, muSpeedControl1.SpeedAsString());
                error = true;
            }
            if (error)
                grpBx_Mech_Speed.BackColor = Color.LightYellow;

            return !error;
        }

        /// <summary>
        /// Clears the message and sets the common title, then stops at the first failing group, so
        /// only that group's message is shown and only that group is tinted.
        /// </summary>
        bool Mech_SettingsComplete(ref string msg, ref string title)
        {
            bool error = false;
            msg = "";
            title = Sheets.MU.Properties.Resources.IDS_MECH_CheckMechanicalSettings;

            if (!IsUsedHardwareComplete(ref msg, ref title))
                return false;

            if (!IsUsedTorqueSelectionOK(ref msg, ref title))
                return false;

            if (!IsUsedSpeedSelectionOK(ref msg, ref title))
                return false;

            return !error;
        }

        /// <summary>
        /// Advances the panel's error countdown on each tick and stops when the panel reports it
        /// finished. The designer sets no interval, so the Timer default applies.
        /// </summary>
        private void timer_Mech_ProcessErrorCountDown_Tick(object sender, EventArgs e)
        {
            bool state = muCalculatePanel1.CountDownTick();
            if (!state)
            {
                timer_Mech_ProcessErrorCountDown.Stop();
            }
        }

        /// <summary>
        /// Waits while an error countdown is still running, then returns the progress bar to its
        /// minimum; the designer gives this timer 5000 ms.
        /// </summary>
        private void timer_Mech_ProcessDone_Tick(object sender, EventArgs e)
        {
            if (timer_Mech_ProcessErrorCountDown.Enabled)
                return;
            muCalculatePanel1.ProgressBarVisualisation(muCalculatePanel1.ProgressBarMinimum);
            timer_Mech_ProcessDone.Stop();
        }

        /// <summary>
        /// One-shot: three seconds after an error it restores the normal background of every group
        /// that validation may have tinted.
        /// </summary>
        private void timer_MechHighlightGroupBox_Tick(object sender, EventArgs e)
        {
            timer_MechHighlightGroupBox.Stop();
            grpBx_Mech_InputSignals.BackColor = System.Drawing.SystemColors.Control;
            grpBx_Mech_Speed.BackColor = System.Drawing.SystemColors.Control;
            grpBx_Mech_TorqueRange.BackColor = System.Drawing.SystemColors.Control;
            grpBx_Mech_Torque.BackColor = System.Drawing.SystemColors.Control;
            grpBx_Mech_TorqueIrregularStress.BackColor = System.Drawing.SystemColors.Control;
            grpBx_Mech_UsedHardware.BackColor = System.Drawing.SystemColors.Control;
        }

        /// <summary>
        /// Applies a key/value test record through MUHelper. Order matters: the recorder and mode
        /// come first and the torque sensor before its Mnom, because each selection refills the
        /// lists the next step picks from. Setting Checked in code raises CheckedChanged but not
        /// the Click handler that enables or disables the speed lists.
        /// </summary>
        public bool LoadTestData(string testData)
        {
            SelectedRecorderName = MUHelper.GetStringValue("Recorder", testData);
            rdBttn_Mech_TorqueSensorWithSpeedOption.Checked = MUHelper.GetBooleanValue("Torque Sensor with speed option", testData);
            rdBttn_Mech_TorqueSensorWithSpeedOption.Focus();//Needed to go into another mode

            string TorSensor = MUHelper.GetStringValue("Torque Sensor", testData);
            cbxHelper.SetBaseSensorIndex(muSel_TorqueSensor, TorSensor);
            string TorSens = MUHelper.GetStringValue("Torque Nominal Value", testData);

            muSel_TorqueMnom.SelectedIndex = muSel_TorqueMnom.IndexOf(TorSens);

            // Missing working-range values fall back to 0 and 500.
            double MechMin = MUHelper.GetDoubleValue("Torque Working Min Value", testData, 1);
            if (!double.IsNaN(MechMin))
                numTorqueRangeMin.DoubleValue = MechMin;
            else
                numTorqueRangeMin.DoubleValue = 0;
            double MechMax = MUHelper.GetDoubleValue("Torque Working Max Value", testData, 1);
            if (!double.IsNaN(MechMax))
                numTorqueRangeMax.DoubleValue = MechMax;
            else
                numTorqueRangeMax.DoubleValue = 500;
            // The record stores kHz; multiplying by 1000 gives Hz to match the list, for example
            // 60 becomes 60000.
            double MechFrq = 1000 * MUHelper.GetDoubleValue("Torque Frequency (kHz)", testData, 1);
            cbxHelper.SetComboBoxToDoubleValueIndex(muSelTorqueFrequency, MechFrq);


            // Speed sensor and Mnom come from the record only in separate-sensor mode; an empty
            // value or "-" leaves the current selection.
            if (!rdBttn_Mech_TorqueSensorWithSpeedOption.Checked)
            {
                string SpdSens = MUHelper.GetStringValue("Speed Sensor", testData);
                if (!string.IsNullOrEmpty(SpdSens) && !SpdSens.Equals("-", StringComparison.OrdinalIgnoreCase))
                {
                    muSel_SpeedSensor.SelectedIndex = muSel_SpeedSensor.IndexOf(SpdSens);
                }
                string spdMnom = MUHelper.GetStringValue("Speed Nominal Value", testData);
                if (!string.IsNullOrEmpty(spdMnom) && !spdMnom.Equals("-", StringComparison.OrdinalIgnoreCase))
                {
                    muSel_SpeedMnom.SelectedIndex = muSel_SpeedMnom.IndexOf(spdMnom);
                }
            }

            double MechIncr = MUHelper.GetDoubleValue("Speed Increments", testData, 1);
            cbxHelper.SetComboBoxToDoubleValueIndex(muSel_SpeedIncrements, MechIncr);

            // Unknown or missing units fall back to Celsius; missing bounds fall back to 20 and
            // 30.
            string Unit = MUHelper.GetStringValue("Ambient Units", testData);
            if (Unit.Equals("Celsius", System.StringComparison.OrdinalIgnoreCase))
                temperatureControl1.TemperatureUnits = Sheets.MU.TemperatureUnits.Celsius;
            else if (Unit.Equals("Fahrenheit", System.StringComparison.OrdinalIgnoreCase))
                temperatureControl1.TemperatureUnits = Sheets.MU.TemperatureUnits.Fahrenheit;
            else if (Unit.Equals("Kelvin", System.StringComparison.OrdinalIgnoreCase))
                temperatureControl1.TemperatureUnits = Sheets.MU.TemperatureUnits.Kelvin;
            else
                temperatureControl1.TemperatureUnits = Sheets.MU.TemperatureUnits.Celsius;

            double AmbientTempLow = MUHelper.GetDoubleValue("Ambient Low", testData, 1);
            if (double.IsNaN(AmbientTempLow))
                temperatureControl1.TemperatureFrom = 20;
            else
                temperatureControl1.TemperatureFrom = AmbientTempLow;
            double AmbientTempHigh = MUHelper.GetDoubleValue("Ambient High", testData, 1);
            if (double.IsNaN(AmbientTempHigh))
                temperatureControl1.TemperatureTo = 30;
            else
                temperatureControl1.TemperatureTo = AmbientTempHigh;

            bool FixedIrreg = MUHelper.GetBooleanValue("FixedParasiticLoad", testData);
            // Toggling the radio buttons runs UpdateInfluenceParasiticLoad, which writes 10 or NaN
            // to the result; the assignment below must follow so that the loaded value is the one
            // kept.
            rdBttn_Mech_TorqueIrregularStress_Default.Checked = FixedIrreg;
            rdBttn_Mech_TorqueIrregularStress_AccurateCalc.Checked = !FixedIrreg;
            muIrregularStressOutput1.RawValue = MUHelper.GetDoubleValue("ParasiticLoad", testData, 1);

            if (!FixedIrreg)
            {
                _longitudinalMax = MUHelper.GetDoubleValue("LongitudinalForce_kN", testData, 1000);
                _lateralMax = MUHelper.GetDoubleValue("LateralForce_kN", testData, 1000);
                _bendingMax = MUHelper.GetDoubleValue("BendingTorque_Nm", testData, 1);
            }

            string SpdOption = MUHelper.GetStringValue("Speed Option", testData);
            muSel_SpeedOption.SelectedIndex = muSel_SpeedOption.IndexOf(SpdOption);

            // Measurement is always set to Frequency and the prescaler to 1, whatever the record
            // holds; the method always returns true.
            muSel_SpeedMeasOption.SelectedItem = System.Enum.GetName(typeof(SpeedMeasurementOption), SpeedMeasurementOption.Frequency);

            double Torque_in = MUHelper.GetDoubleValue("Torque_in", testData, 1);
            num_M_in.DoubleValue = Torque_in;
            double Speed_in = MUHelper.GetDoubleValue("Speed_in", testData, 1);
            num_n_in.DoubleValue = Speed_in;
            double cycle = MUHelper.GetDoubleValue("t_meas", testData, 1);
            num_t_meas_in.DoubleValue = cycle;

            numFreqPrescaler.DoubleValue = 1;
            return true;
        }

        /// <summary>
        /// The sender's text, with any '&amp;' mnemonic removed, must be "All" or "Mechanical"; any
        /// other source only resets.
        /// </summary>
        public void DoLoadSample(object sender)
        {
            Reset_Mech_MU();
            string source = sender.ToString();

            if (source.Contains("&"))
                source = source.Replace("&", "");

            if (source == "All" || source == "Mechanical")
            {
                SelectedRecorderName = "GN310B";

                rdBttn_Mech_TorqueSensorWithSpeedOption.Checked = true;
                rdBttn_Mech_TorqueSensorWithSpeedOption.Focus();//Needed to go into another mode

                cbxHelper.SetBaseSensorIndex(muSel_TorqueSensor, "T40B");
                muSel_TorqueMnom.SelectedIndex = muSel_TorqueMnom.IndexOf("100Nm");
                numTorqueRangeMin.DoubleValue = -30;
                numTorqueRangeMax.DoubleValue = 80;
                muSelTorqueFrequency.SelectedIndex = muSelTorqueFrequency.IndexOf("60 kHz");
                muSel_SpeedIncrements.DoubleValue = 1024;
                muSel_SpeedOption.SelectedIndex = 1;
                muSel_SpeedMeasOption.SelectedItem = System.Enum.GetName(typeof(SpeedMeasurementOption), SpeedMeasurementOption.Frequency);


                temperatureControl1.SetTemperaturesCelsius(20, 35);

                // The radio buttons are set before the result, because their handler writes NaN in
                // detailed mode and would overwrite the 32.
                rdBttn_Mech_TorqueIrregularStress_Default.Checked = false;
                rdBttn_Mech_TorqueIrregularStress_AccurateCalc.Checked = true;
                muIrregularStressOutput1.RawValue = 32;
                _longitudinalMax = 100f;//KN
                _lateralMax = 200f;//KN
                _bendingMax = 5;
                num_M_in.DoubleValue = 57;
                num_n_in.DoubleValue = 12000;
                num_t_meas_in.DoubleValue = 0.001;
                numFreqPrescaler.DoubleValue = 1;
            }
        }

        /// <summary>
        /// Click handler for both hardware radio buttons: the speed sensor and speed Mnom are
        /// editable only in separate-sensor mode, and the speed side is then mirrored from the
        /// torque side.
        /// </summary>
        private void rdBttn_Mech_SameSensor_CheckedChanged(object sender, EventArgs e)
        {
            muSel_SpeedSensor.EnableSelection = rdBttn_Mech_TorqueSensorPlusSpeedSensor.Checked;
            muSel_SpeedMnom.EnableSelection = rdBttn_Mech_TorqueSensorPlusSpeedSensor.Checked;
            Mech_SameSensor(true);
        }

        /// <summary>
        /// NaN unless a valid frequency entry is selected.
        /// </summary>
        double GetFreqTorque()
        {
            Double MechFreq = double.NaN;
            MechFreq = muSelTorqueFrequency.IsValid ? muSelTorqueFrequency.DoubleValue : double.NaN;
            return MechFreq;
        }

        /// <summary>
        /// Copies every input into the calculator and runs it. The settings and input checks do not
        /// run here; they run in the handlers for the calculator's onSettingsComplete and
        /// onInputSignalsComplete events.
        /// </summary>
        public bool DoCalculations()
        {
            _parentControl.DataSourceMan.ResetPoolVariables(CalculationType.Mechanical);

            _calculator.M = num_M_in.DoubleValue;
            _calculator.Mnom = muSel_TorqueMnom.DoubleValue;
            _calculator.M_RangeMin = numTorqueRangeMin.DoubleValue;
            _calculator.M_RangeMax = numTorqueRangeMax.DoubleValue;
            _calculator.n = num_n_in.DoubleValue;
            _calculator.Nnom = GetNominalSpeed();
            _calculator.SelectedRecorderModel = SelectedRecorderModel;
            _calculator.MechanicalSpeedIncrements = GetMechanicalSpeedIncrements();
            _calculator.TorqueSensor = muSel_TorqueSensor.SelectedItem as TorqueSensor;
            _calculator.FreqTorque = GetFreqTorque();
            _calculator.MeasuringTime = num_t_meas_in.DoubleValue;
            _calculator.IrregStress = muIrregularStressOutput1.RawValue;
            _calculator.Temperature_Max_K = temperatureControl1.TemperatureToK;
            _calculator.Temperature_Min_K = temperatureControl1.TemperatureFromK;
            SpeedMeasurementOption speedMeasurement;
            // If TryParse fails, it leaves the enum's zero value, and that is what the calculator
            // receives.
            Enum.TryParse(muSel_SpeedMeasOption.SelectedValue.ToString(), out speedMeasurement);
            _calculator.SpeedMeasurement = speedMeasurement;
            SpeedPrecision speedPrecision;
            Enum.TryParse(muSel_SpeedPrecision.SelectedValue.ToString(), out speedPrecision);
            _calculator.SpeedPrecision = (int)speedPrecision;
            _calculator.SpeedCycleFrequency = numCycleFreq.DoubleValue;
            // Truncation is exact here because validation requires a whole-number prescaler.
            _calculator.FrequencyPrescaling = (int)numFreqPrescaler.DoubleValue;

            if (_calculator.Execute())
            {

                ShowResults(_calculator);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A missing selection gives 0; otherwise the value is truncated, so 1024.0 becomes 1024.
        /// </summary>
        int GetMechanicalSpeedIncrements()
        {
            double value = muSel_SpeedIncrements.DoubleValue;

            if (double.IsNaN(value))
            {
                return 0;
            }
            return (int)value;
        }

        /// <summary>
        /// Results go to the parent first, then to the panel; the done timer then clears the
        /// progress bar five seconds later.
        /// </summary>
        void ShowResults(Calculator calculator)
        {
            _parentControl.ShowResults(CalculationType.Mechanical, calculator);
            muCalculatePanel1.ShowResults(calculator);
            timer_Mech_ProcessDone.Start();
        }

        /// <summary>
        /// Unhooks first so a repeated call does not subscribe the handlers twice; removing a
        /// handler that was never added has no effect.
        /// </summary>
        void HookToCalculator()
        {
            if (_calculator == null)
                return;

            UnhookFromCalculator();
            _calculator.OnResetOutputs += Calculator_OnResetOutputs;
            _calculator.onProgressChanged += Calculator_onProgressChanged;
            _calculator.onCalculationFinished += Calculator_onCalculationFinished;
            _calculator.onInputSignalsComplete += Calculator_onInputSignalsComplete;
            _calculator.onSettingsComplete += Calculator_onSettingsComplete;
        }

        void UnhookFromCalculator()
        {
            if (_calculator == null)
                return;

            try
            {
                _calculator.OnResetOutputs -= Calculator_OnResetOutputs;
                _calculator.onProgressChanged -= Calculator_onProgressChanged;
                _calculator.onCalculationFinished -= Calculator_onCalculationFinished;
                _calculator.onInputSignalsComplete -= Calculator_onInputSignalsComplete;
                _calculator.onSettingsComplete -= Calculator_onSettingsComplete;
            }
            catch { }
        }

        /// <summary>
        /// The calculator's settings check is answered with the three group checks, inverting
        /// success into the error flag.
        /// </summary>
        private void Calculator_onSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            error = !Mech_SettingsComplete(ref msg, ref title);

        }

        /// <summary>
        /// The title is set before validation because Mech_InputSignalsComplete never sets it.
        /// </summary>
        private void Calculator_onInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            title = "Check input values";
            error = !Mech_InputSignalsComplete(ref msg, ref title);
        }

        /// <summary>
        /// Only failures are handled here: show the message, then start the timer that clears group
        /// tints and the panel's error countdown.
        /// </summary>
        private void Calculator_onCalculationFinished(object sender, bool error, string msg, string title)
        {
            if (error)
            {
                MessageBox.Show(this, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                timer_MechHighlightGroupBox.Start();
                timer_Mech_ProcessErrorCountDown.Start();
            }
        }

        private void Calculator_onProgressChanged(object sender, int prgbrValue)
        {
            muCalculatePanel1.ProgressBarVisualisation(prgbrValue);
        }

        /// <summary>
        /// Routed through Reset_Mech_MU, whose guard stops recursion if the reset itself raises
        /// this event again.
        /// </summary>
        private void Calculator_OnResetOutputs(object sender, EventArgs e)
        {
            Reset_Mech_MU();
        }

        private void muCalculatePanel1_OnCalculationRequest(object sender, EventArgs e)
        {
            DoCalculations();
        }

        /// <summary>
        /// Opens a modal view of the calculator's torque, speed and power results.
        /// </summary>
        private void muCalculatePanel1_OnShowDetails(object sender, EventArgs e)
        {
            using (DetailedMechMU form = new DetailedMechMU(_calculator.TorqueResults, _calculator.SpeedResults, _calculator.PowerResults))
            {
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Like the handlers below, this skips the reset while startup fills the controls.
        /// </summary>
        private void rdBttn_Mech_TorqueSensorWithSpeedOption_CheckedChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();

        }

        private void num_t_meas_in_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }

        private void muSelTorqueFrequency_SelectedItemChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }

        private void temperatureControl1_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }

        private void num_n_in_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }

        private void numFreqPrescaler_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }

        /// <summary>
        /// Unlike the other inputs, a precision change does not reset results.
        /// </summary>
        private void muSel_SpeedPrecision_SelectedItemChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
        }

        private void numCycleFreq_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }
    }
}
