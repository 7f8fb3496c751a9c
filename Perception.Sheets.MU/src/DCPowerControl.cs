/*
 * A WinForms user control that gathers the settings for a DC power measurement (recorder, voltage
 * and current method, ranges, current sensor, burden resistor, ambient temperature and the input
 * voltage and current) and feeds them into one ACDCCalculator. Selection handlers chain into each
 * other: choosing a recorder rebuilds the range and method lists through InitRanges, method and
 * sensor choices decide which selectors are shown, and Set_U_in and Set_I_in turn the entered
 * values into the range and scale fields. Nearly every change ends in Reset_DC_MU, which clears
 * the calculator, the parent's DC pool variables and results, and the calculate panel.
 * DoCalculations copies the fields into the calculator, builds a single Phase and runs Execute,
 * while the hooked calculator events are answered here with validation, progress and error
 * display. ParentControl must be set before Main_Load, and UnRegister saves the settings that
 * SetPersistentEntries restores.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Perception.Sheets.MU;
using Perception.MU.Interfaces;

namespace Perception.Sheets.MU
  {
  /// <summary>Represents the DCPowerControl class</summary>
  public partial class DCPowerControl : System.Windows.Forms.UserControl
    {
    #region - (Public) Construction


    /// <summary>Initializes a new instance of the <see cref="Perception.Sheets.MU.DCPowerControl">DCPowerControl</see> class.</summary>
    public DCPowerControl() : base()
      {
      // This call is required by the Windows Form Designer.
      this.InitializeComponent();

      // The calculator is created once and kept for the control's lifetime. F and Fi are zero for
      // DC; Fi later goes into Math.Cos in DoCalculations, where cos(0) = 1 keeps P_uR equal to
      // Uin times Iin.
      _calculator = new ACDCCalculator();
      _calculator.F = 0;
      _calculator.Fi = 0;

      // The calculate panel shows at most the number of decimal digits held in the field, 5 unless
      // changed.
      muCalculatePanel1.MaxDecimalDigitsDisplayed = _maxDecimalDigitsDisplayed;

      // The handlers are subscribed here and removed again in OnDisposed, which is registered on
      // the next line, so the calculator stops calling into this control once it is disposed.
      HookToCalculator();
      this.Disposed += this.OnDisposed;
      }//PUBLIC DCPowerControl()



    /// <summary>
    /// Runs on the Disposed event and removes every handler that HookToCalculator added.
    /// </summary>
    private void OnDisposed(object sender, System.EventArgs e)
      {
      UnhookFromCalculator();
      }//PRIVATE void OnDisposed(object)



    /// <summary>
    /// DesignMode can read false in constructors and in nested controls while a designer hosts
    /// them, so the LicenseManager usage mode is checked as a second test.
    /// </summary>
    private bool IsInDesignMode
      {
      get
        {
        if (this.DesignMode == true)
          return true;

        return System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
        }
      }//IsInDesignMode
    #endregion - (Public) Construction






    #region - (Public) Properties

    /// <summary>Gets/sets the parent control as Perception.Sheets.MU.MU_CalculationsControl.</summary>
    /// <value>Perception.Sheets.MU.MU_CalculationsControl</value>
    public MU_CalculationsControl ParentControl
      {
      // Must be set by the owner before Main_Load and before any calculation: DC_StartUpAndReset,
      // the recorder list reset and DoCalculations all read it, and DoCalculations uses it without
      // a null check.
      set { _parentControl = value; }
      get { return _parentControl; }
      }



    /// <summary>Represents the U_DC property</summary>
    private double U_DC
      {
      // Reads the input box on every call, so it can be NaN after DC_StartUpAndReset clears the
      // box.
      get { return numDCUin.DoubleValue; }
      }//PRIVATE double U_DC{get}



    /// <summary>Represents the I_DC property</summary>
    private double I_DC
      {
      // Reads the input box on every call; like U_DC it can be NaN while the box is empty.
      get { return numDCIin.DoubleValue; }
      }//PRIVATE double I_DC{get}



    /// <summary>
    /// Gets/sets whether missing information is marked in the input controls of this user control.
    /// </summary>
    public bool MarkMissingInformation
      {
      get { return _markMissingInformation; }
      // Stores the flag and hands the same value to each selector and numeric input listed below,
      // so they all mark missing entries in the same way.
      set
        {
        _markMissingInformation = value;
        temperatureControl1.MarkMissingInformation = value;
        muSel_DCRecorder.MarkMissingInformation = value;
        muSel_DCVoltageMethode.MarkMissingInformation = value;
        muSel_DCCurrentMethode.MarkMissingInformation = value;
        muSel_DC_CT.MarkMissingInformation = value;
        rangeVoltage.MarkMissingInformation = value;
        rangeCurrent.MarkMissingInformation = value;
        numDCUin.MarkMissingInformation = value;
        numDCIin.MarkMissingInformation = value;
        numDCTimeCT1.MarkMissingInformation = value;
        muSel_HBR.MarkMissingInformation = value;
        muSel_VoltageProbe.MarkMissingInformation = value;
        }
      }//PUBLIC bool MarkMissingInformation



    /// <summary>
    /// Gets/sets the <see cref="Perception.Sheets.MU.TemperatureUnits"/>
    /// of the ambient <see cref="Perception.Sheets.MU.TemperatureControl"/>.
    /// </summary>
    public TemperatureUnits TemperatureUnits
      {
      // Passes straight through to the ambient temperature control; no separate copy of the unit
      // is kept in this class.
      get
        {
        return temperatureControl1.TemperatureUnits;
        }
      set
        {
        temperatureControl1.TemperatureUnits = value;
        } //set
      }//PUBLIC TemperatureUnits TemperatureUnits{get;set}



    /// <summary>Gets the current <see cref="Perception.Sheets.MU.ACDCCalculator"/> instance.</summary>
    /// <value>
    /// <see cref="Perception.Sheets.MU.ACDCCalculator"/> instance.
    /// </value>
    public ACDCCalculator Calculator
      {
      // The single calculator instance made in the constructor; its outputs reflect the last
      // Execute, or the state after the latest Reset_DC_MU.
      get { return _calculator; }
      }//Calculator
    #endregion - (Public) Properties
    /// <summary>
    /// Owner that supplies DataSourceMan, the recorder list and the result display; null until
    /// ParentControl is assigned.
    /// </summary>
    private MU_CalculationsControl _parentControl = null;
    /// <summary>
    /// True until the Load event has run Main_Load; the fc and temperature handlers ignore changes
    /// while it is set, so the values applied at start-up do not trigger resets.
    /// </summary>
    private bool _busyInitiating = true;

    /// <summary>
    /// Created in the constructor and never replaced, so handlers hooked to it stay valid until
    /// disposal.
    /// </summary>
    private ACDCCalculator _calculator;
    private int _maxDecimalDigitsDisplayed = 5;

    private bool _markMissingInformation;

    /// <summary>
    /// Range values handed to the calculator. Set_U_in and Set_I_in overwrite them, and a failed
    /// entry sets them to 0. _I_DC_RangeRecorder is the recorder-side range returned by
    /// rangeCurrent, while _I_DC_Range is that value scaled back by the CT factor and, on BDA, by
    /// the burden resistance.
    /// </summary>
    private double _U_DC_Range = 100.0;
    private double _I_DC_Range = 1.0;
    private double _I_DC_RangeRecorder = 1.0;
    /// <summary>
    /// Shunt passed to the calculator as I_Amplifier_Shunt. Set_I_in sets it back to 0.33 on each
    /// run and then replaces it with the burden resistance on BDA or with a per-range factor on
    /// GN310 and GN610.
    /// </summary>
    private double _I_DC_Amplifier_Shunt = 0.33;
    /// <summary>
    /// Current factor of the selected sensor; 1 when no sensor is chosen, so dividing or
    /// multiplying by it leaves the current unchanged.
    /// </summary>
    private double _DC_factor_I_CT = 1.0;
    /// <summary>
    /// Last accepted bandwidth in Hz; UnRegister saves it to the settings unless it is NaN.
    /// </summary>
    private double _fc = 500000;
    /// <summary>
    /// DC maximum of the selected sensor. The value 0 means no sensor and turns off the sensor
    /// limit check in IsCurrentChannelOK.
    /// </summary>
    private double _CT_RangeMax_DC = 0;

    /// <summary>
    /// Re-entrancy flag for Reset_DC_MU; finally clears it again.
    /// </summary>
    private bool _resetBusy = false;



    #region - (Public) Methodes/Functions


    /// <summary>LoadTestData</summary>
    /// <param name="testData">testData</param>
    /// <returns>bool</returns>
    public bool LoadTestData(string testData)
      {
      // muSel_DCRecorder
      this.SelectedRecorderName = MUHelper.GetStringValue("Recorder", testData);
      // The recorder is applied first because the method and range lists searched below are
      // rebuilt from the selected recorder in muSel_DCRecorder_SelectedItemChanged.
      this.muSel_DCRecorder.Focus();

      // Both range modes are first set to Manually; the stored modes are read further down and
      // replace these values.
      this.muVoltageRangeSelection.Selection = rangeSelection.Manually;
      this.muVoltageRangeSelection.Focus();

      this.muCurrentRangeSelection.Selection = rangeSelection.Manually;
      this.muCurrentRangeSelection.Focus();

      // temperatureControl1
      string Temp = MUHelper.GetStringValue("Ambient Units", testData);

      // Unit names compare without regard to case, and any other name gives Celsius.
      if (Temp.Equals("Celsius", StringComparison.OrdinalIgnoreCase) == true)
        this.temperatureControl1.TemperatureUnits = Perception.Sheets.MU.TemperatureUnits.Celsius;
      else if (Temp.Equals("Fahrenheit", StringComparison.OrdinalIgnoreCase) == true)
        this.temperatureControl1.TemperatureUnits = Perception.Sheets.MU.TemperatureUnits.Fahrenheit;
      else if (Temp.Equals("Kelvin", StringComparison.OrdinalIgnoreCase) == true)
        this.temperatureControl1.TemperatureUnits = Perception.Sheets.MU.TemperatureUnits.Kelvin;
      else
        this.temperatureControl1.TemperatureUnits = Perception.Sheets.MU.TemperatureUnits.Celsius;

      double ambTemp;
      // A NaN from GetDoubleValue counts as missing and gives the same 20 to 30 degree interval
      // that InitializeComponent sets.
      ambTemp = MUHelper.GetDoubleValue("Ambient Low", testData, 1.0);
      if (Double.IsNaN(ambTemp) == true)
        this.temperatureControl1.TemperatureFrom = 20;
      else
        this.temperatureControl1.TemperatureFrom = ambTemp;

      ambTemp = MUHelper.GetDoubleValue("Ambient High", testData, 1.0);
      if (Double.IsNaN(ambTemp) == true)
        this.temperatureControl1.TemperatureTo = 30;
      else
        this.temperatureControl1.TemperatureTo = ambTemp;

      // muSel_DCVoltageMethode
      Temp = MUHelper.GetStringValue("Voltage Method", testData);
      // When no voltage method is stored, the card-only entry is selected.
      if (String.IsNullOrEmpty(Temp) == true)
        this.muSel_DCVoltageMethode.SelectedIndex = this.muSel_DCVoltageMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
      else
        this.muSel_DCVoltageMethode.SelectedIndex = this.muSel_DCVoltageMethode.IndexOf(Temp);

      // The selector converts the stored text back to a rangeSelection value.
      this.muVoltageRangeSelection.Selection = this.muVoltageRangeSelection.String2RangeSelection(MUHelper.GetStringValue("VoltageRangeSelection", testData));

      // In automatic mode the range is sized from U_in; in any other mode the stored VoltageRange
      // is used when it parses. U_DC is read before U_in is loaded further down, so automatic mode
      // works from the value already in the box.
      double temp = this.U_DC;
      if (this.muVoltageRangeSelection.Selection != rangeSelection.Automatically)
        {
        double voltageRange = MUHelper.GetDoubleValue("VoltageRange", testData, 1.0);
        if (Double.IsNaN(voltageRange) == false)
          temp = voltageRange;
        }

      int index = -1;
      // UpdateRange returns the range value it settles on, which becomes _U_DC_Range.
      this._U_DC_Range = this.rangeVoltage.UpdateRange(this.muVoltageRangeSelection.Selection, temp, ref index);
      
      // muSel_DCCurrentMethode
      Temp = MUHelper.GetStringValue(MUHelper.TXT_CURRENT_METHODE, testData);
      if (String.IsNullOrEmpty(Temp) == true)
        this.muSel_DCCurrentMethode.SelectedIndex = this.muSel_DCCurrentMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
      else
        {
        this.muSel_DCCurrentMethode.SelectedIndex = this.muSel_DCCurrentMethode.IndexOf(Temp);
        // Fallback for stored names that contain Recorder, HBR and CT in another wording: when
        // IndexOf finds nothing, the combined entry is tried instead. For example, a stored
        // "Recorder + HBR + CT" is retried as "Recorder & HBR & CT".
        if ((this.muSel_DCCurrentMethode.SelectedIndex == -1) &&
             (Temp.Contains("Recorder") == true) &&
             (Temp.Contains("HBR") == true) && (Temp.Contains("CT") == true))
          {
          Temp = "Recorder & HBR & CT";
          this.muSel_DCCurrentMethode.SelectedIndex = this.muSel_DCCurrentMethode.IndexOf(Temp);
          }
        }

      // Temp now holds the method name. A method that mentions CT needs a stored CT name; without
      // one the load returns false, and the settings applied so far stay in place.
      if (Temp.Contains("CT") == true)
        {
        string ctName = MUHelper.GetStringValue("CT", testData);
        if (String.IsNullOrEmpty(ctName) == true) 
          return false;

        // Selects the CT by name in the list that DC_Load filled with the LEM and BELROFEN
        // sensors.
        cbxHelper.SetBaseSensorIndex(this.muSel_DC_CT, ctName);

        // The CT calibration age is applied only when it is present; otherwise the box keeps its
        // value.
        double ct_time = MUHelper.GetDoubleValue("Elapsed time since last calibration-CT1", testData, 1.0);
        if (Double.IsNaN(ct_time) == false)
          this.numDCTimeCT1.DoubleValue = ct_time;
        }

      // The same rule holds for the burden resistor when the method mentions HBR.
      if (Temp.Contains("HBR") == true)
        {
        string hbrName = MUHelper.GetStringValue("HBR", testData);
        if (String.IsNullOrEmpty(hbrName) == true) 
          return false;

        cbxHelper.SetBaseSensorIndex(this.muSel_HBR, hbrName);
        }

      // The current range mode and range follow the voltage pattern and use the I_in value present
      // before it is reloaded below.
      this.muCurrentRangeSelection.Selection = this.muCurrentRangeSelection.String2RangeSelection(MUHelper.GetStringValue("CurrentRangeSelection", testData));
      
      temp = this.I_DC;
      if(this.muCurrentRangeSelection.Selection != rangeSelection.Automatically)
        {
        double currentRange = MUHelper.GetDoubleValue("CurrentRange", testData, 1.0);
        if (Double.IsNaN(currentRange) == false)
          temp = currentRange;
        }

      index = -1;
      this._I_DC_Range = this.rangeCurrent.UpdateRange(this.muCurrentRangeSelection.Selection, temp, ref index);

      // numDCUin
      double Uin;
      // U_in and I_in are required. A NaN returns false and leaves the later fields, fc included,
      // unchanged.
      Uin = MUHelper.GetDoubleValue("U_in", testData, 1.0);
      if (Double.IsNaN(Uin)==true) 
        return false;
      this.numDCUin.DoubleValue = Uin;
      numDCUin.Focus();

      // numDCIin
      double Iin;
      Iin = MUHelper.GetDoubleValue("I_in", testData, 1.0);
      if (Double.IsNaN(Iin)==true) 
        return false;
      this.numDCIin.DoubleValue = Iin;
      numDCIin.Focus();

      // A missing bandwidth falls back to 500000 Hz. _fc is set here directly as well, so it does
      // not depend on the value-changed handler.
      double fc = MUHelper.GetDoubleValue("fc", testData, 1.0);
      if (Double.IsNaN(fc) == true) 
        fc = 500000;
      this.muFc.DoubleValue = fc;
      _fc = fc;

      return true;
      }//PUBLIC bool LoadTestData(string)



    /// <summary>DoLoadSample</summary>
    /// <param name="sender">sender</param>
    public void DoLoadSample(object sender)
      {
      // The sender's text names the sample. Reset_DC_MU clears earlier results before anything is
      // set.
      string test = sender.ToString();
      this.Reset_DC_MU();
     
      // Ampersands are removed so that a caption such as "&DC" matches "DC".
      if (test.Contains("&") == true)
        test = test.Replace("&", "");
      if ((test == "All") || (test == "DC"))
        {
        // Fixed sample values: recorder GN310B, automatic ranges, card-only voltage, card and CT
        // current with the CTS200ID sensor, 20 to 35 °C, 12 months since calibration, 800 V and
        // 100 A.
        this.SelectedRecorderName = "GN310B";
        this.muSel_DCRecorder.Focus();

        this.muVoltageRangeSelection.Selection = rangeSelection.Automatically;
        this.muVoltageRangeSelection.Focus();

        this.muCurrentRangeSelection.Selection = rangeSelection.Automatically;
        this.muCurrentRangeSelection.Focus();

        this.muSel_DCVoltageMethode.SelectedIndex = this.muSel_DCVoltageMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
        this.muSel_DCVoltageMethode.Focus();

        this.muSel_DCCurrentMethode.SelectedIndex = this.muSel_DCCurrentMethode.IndexOf(MUHelper.TXT_CARD_AND_CT);
        this.muSel_DCCurrentMethode.Focus();

        cbxHelper.SetBaseSensorIndex(this.muSel_DC_CT, "CTS200ID");

        this.temperatureControl1.SetTemperaturesCelsius(20, 35);

        this.numDCTimeCT1.DefaultValue = 12;
        this.numDCTimeCT1.DoubleValue = 12;

        this.numDCUin.DoubleValue = 800;
        this.numDCIin.DoubleValue = 100;
        }
      }//PUBLIC void DoLoadSample(object)



    #endregion - (Public) Methodes/Functions






    #region - (Private) Methodes/Functions

    /// <summary>Main_Load</summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    public void Main_Load(object sender, EventArgs e)
      {
      // Load handler. It does nothing in the designer; after Main_Load it clears _busyInitiating,
      // so later fc and temperature edits reset the results.
      if (IsInDesignMode == true)
        return;

      Main_Load();
      this._busyInitiating = false;
      }//PUBLIC void Main_Load(object, EventArgs)



    /// <summary>Main_Load</summary>
    public void Main_Load()
      {
      // The order matters: the recorder list and the persisted entries come first, then DC_Load
      // fills the sensor lists, and then DC_StartUpAndReset sets the defaults and selects index 0
      // in those lists.
      if (IsInDesignMode == true)
        return;

      this.InitRecorderSelection();

      // DC
      this.DC_Load();
      this.DC_StartUpAndReset();
      }//PUBLIC void Main_Load()



    /// <summary>SetTemperatureUnits</summary>
    /// <param name="tempUnits">tempUnits</param>
    public void SetTemperatureUnits(Perception.Sheets.MU.TemperatureUnits tempUnits)
      {
      this.temperatureControl1.TemperatureUnits = tempUnits;
      }//PUBLIC void SetTemperatureUnits(TemperatureUnits)



    /// <summary>DC_Load</summary>
    private void DC_Load()
      {
      // Clears both inputs and rebuilds the HBR, CT and probe lists. The HBR list is emptied and
      // reset, and its entries come from muSel_HBR_OnReset.
      this.numDCUin.Clear();
      this.numDCIin.Clear();
      
      this.muSel_HBR.Clear(true);
      this.muSel_HBR.Reset();

      Perception.MU.Calculations.LEMS lems = Perception.MU.Calculations.LEMS.Instance;
      Perception.MU.Calculations.BELROFENSensors belrofen = Perception.MU.Calculations.BELROFENSensors.Instance;
      // The CT list holds the LEM sensors followed by the BELROFEN sensors. DoCalculations later
      // searches the same two sources by the selected name.
      this.muSel_DC_CT.Clear(true);
      for (int i = 0; i < lems.Items.Count; i++)
        this.muSel_DC_CT.AddItem(lems.Items[i], false);
      for (int i = 0; i < belrofen.Items.Count; i++)
        this.muSel_DC_CT.AddItem(belrofen.Items[i], false);

      // The probe list holds two fixed names.
      this.muSel_VoltageProbe.Clear(true);
      this.muSel_VoltageProbe.AddItem("HVD10", false);
      this.muSel_VoltageProbe.AddItem("HVD50R", false);
      }//DC_Load



    /// <summary>GetPowerResults</summary>
    /// <param name="P">P</param>
    /// <param name="PRange">PRange</param>
    /// <param name="u">u</param>
    /// <param name="w">w</param>
    /// <returns>bool</returns>
    internal bool GetPowerResults(out double P, out double PRange, out double u, out double w)
      {
      // Copies the last power, its range and its absolute and relative uncertainty. All four are
      // NaN and the result is false only when no calculator exists.
      if (this._calculator == null)
        {
        P = Double.NaN;
        PRange = Double.NaN;
        u = Double.NaN;
        w = Double.NaN;
        return false;
        }
      P = this._calculator.P;
      PRange = this._calculator.P_Range;
      u = this._calculator.P_Uncertainty_Abs;
      w = this._calculator.P_Uncertainty_Rel;
      return true;
      }//INTERNAL bool GetPowerResults(out double, out double, out double, out double)



    /// <summary>InitRecorderSelection</summary>
    private void InitRecorderSelection()
      {
      // Resets the recorder and voltage method lists, whose OnReset handlers add the entries, and
      // then applies the persisted settings.
      this.muSel_DCRecorder.Reset();
      this.muSel_DCVoltageMethode.Reset();
      this.SetPersistentEntries();
      }//PRIVATE void InitRecorderSelection()



    private void SetPersistentEntries()
      {
      // Restores what UnRegister saved: fc (500000 Hz when the setting is NaN), the ambient
      // interval in Celsius and both range selection modes.
      if (Double.IsNaN(Perception.Sheets.MU.Properties.Settings.Default.DC_Fc))
        this.muFc.DoubleValue = 500000;
      else
        this.muFc.DoubleValue = Perception.Sheets.MU.Properties.Settings.Default.DC_Fc;
      // _fc takes the value muFc actually holds, not the raw setting.
      _fc = this.muFc.DoubleValue;

      this.temperatureControl1.SetTemperaturesCelsius(Perception.Sheets.MU.Properties.Settings.Default.DC_T_From, Perception.Sheets.MU.Properties.Settings.Default.DC_T_To);

      this.muVoltageRangeSelection.Selection = muRangeSelection.Int2RangeSelection(Perception.Sheets.MU.Properties.Settings.Default.DC_VoltageRange_Selelction);
      this.muCurrentRangeSelection.Selection = muRangeSelection.Int2RangeSelection(Perception.Sheets.MU.Properties.Settings.Default.DC_CurrentRange_Selelction);
      }//PRIVATE void SetPersistentEntries()



    /// <summary>
    /// A new bandwidth makes the current results invalid; during initial loading the change is
    /// ignored.
    /// </summary>
    private void muFc_onValueChanged(object sender, System.EventArgs e)
      {
      if (this._busyInitiating == true)
        return;

      _fc = this.muFc.DoubleValue;
      this.Reset_DC_MU();
      }//PRIVATE void muFc_onValueChanged(object, EventArgs)



    /// <summary>
    /// A changed ambient interval makes the results invalid, except while the control is still
    /// initialising.
    /// </summary>
    private void temperatureControl1_onValueChanged(object sender, global::System.EventArgs e)
      {
      if (this._busyInitiating == true)
        return;

      this.Reset_DC_MU();
      }//PRIVATE void temperatureControl1_onValueChanged(object, EventArgs)



    /// <summary>DC_StartUpAndReset</summary>
    private void DC_StartUpAndReset()
      {
      // Without a parent nothing is reset here, so a Main_Load before ParentControl is set skips
      // all start-up defaults.
      if (_parentControl == null)
        return;

      this._parentControl.DataSourceMan.ResetPoolVariables(CalculationType.DC);

      // Each range list is editable only when its mode selector allows it.
      this.rangeVoltage.Selectable = this.muVoltageRangeSelection.Selectable;
      this.rangeCurrent.Selectable = this.muCurrentRangeSelection.Selectable;

      // The CT selector starts hidden; muSel_DCCurrentMethode_SelectedItemChanged shows it for
      // methods whose text contains CT.
      this.muSel_DC_CT.Visible = false;

      // The inputs are cleared to NaN, while 800 V, 100 A and 12 months remain as default values
      // for the boxes.
      this.numDCUin.DoubleValue = double.NaN;
      this.numDCUin.DefaultValue = 800;

      this.numDCIin.DoubleValue = double.NaN;
      this.numDCIin.DefaultValue = 100;

      this.numDCTimeCT1.DefaultValue = 12;
      this.numDCTimeCT1.Text = "";

      // Each list is reset and index 0 is selected. The validation methods treat an index of 0 or
      // less as nothing chosen.
      this.muSel_DCRecorder.Reset();
      this.muSel_DCVoltageMethode.Reset();
      this.muSel_DCCurrentMethode.Reset();

      this.rangeVoltage.SelectedIndex = 0;
      this.rangeCurrent.SelectedIndex = 0;
      this.muSel_DC_CT.SelectedIndex = 0;
      this.muSel_HBR.SelectedIndex = 0;

      // Finally clears the calculator and all shown results.
      this.Reset_DC_MU();
      }//PRIVATE void DC_StartUpAndReset()


    
    private void Reset1_DC_MU()
      {
      if (this._parentControl != null)
        {
        if (this._parentControl.DataSourceMan != null)
          this._parentControl.DataSourceMan.ResetPoolVariables(CalculationType.DC);
        this._parentControl.ResetEfficiencyResults(CalculationType.DC);
        }
      this.muCalculatePanel1.Reset();
      }//PRIVATE Reset1_DC_MU()



    /// <summary>
    /// Clears the calculator outputs, the parent's DC pool variables and efficiency results, and
    /// the calculate panel. Calculator_OnResetOutputs calls back into this method, so a reset that
    /// raises that event would re-enter; the flag makes the nested call return at once, and finally
    /// clears the flag even when a step throws.
    /// </summary>
    private void Reset_DC_MU()
      {
      if (this._resetBusy == true)
        return;

      try
        {
        this._resetBusy = true;

        this._calculator.Reset(false);

        if (this._parentControl != null)
          {
          if (this._parentControl.DataSourceMan != null)
            this._parentControl.DataSourceMan.ResetPoolVariables(CalculationType.DC);

          this._parentControl.ResetEfficiencyResults(CalculationType.DC);
          }

        this.muCalculatePanel1.Reset();
        }
      finally
        {
        this._resetBusy = false;
        }
      }//PRIVATE Reset_DC_MU()




    /// <summary>
    /// Re-entry flag. The handler below reloads the panel and selects the recorder again, which
    /// raises this event once more.
    /// </summary>
    private bool _isBusy_DCRecorder_SelectedItemChanged = false;

    private void muSel_DCRecorder_SelectedItemChanged(object sender, System.EventArgs e)
      {
      if (this._isBusy_DCRecorder_SelectedItemChanged == true)
        return;

      this._isBusy_DCRecorder_SelectedItemChanged = true;
      try
        {
        // InitRanges returns true when the selected item is not a Recorder, for example the
        // placeholder. The whole panel is then reloaded while U_in, I_in and the recorder choice
        // are kept. The list's own reset, down to the placeholder alone, reloads nothing: it would
        // reset the list again from within its reset.
        bool error = this.InitRanges();
        if ((error == true) && (this.muSel_DCRecorder.ItemsCount > 1))
          {
          // Retain the current values before notifying other controls
          object selected_recorder = this.muSel_DCRecorder.SelectedItem;
          double Uin = this.numDCUin.DoubleValue;
          double Iin = this.numDCIin.DoubleValue;
          
          // Notify other control(s)
          this.DC_Load();
          this.DC_StartUpAndReset();

          // Restore previous control values
          this.numDCUin.DoubleValue = Uin;
          this.numDCIin.DoubleValue = Iin;
          // Restore after the notification to the other control
          this.muSel_DCRecorder.SelectedItem = selected_recorder;
          }

        // Whether or not the panel was reloaded, results are cleared after a recorder change.
        this.Reset_DC_MU();
        }
      finally
        {
        this._isBusy_DCRecorder_SelectedItemChanged = false;
        }
      }//PRIVATE void muSel_DCRecorder_SelectedItemChanged(object, EventArgs)



    /// <summary>
    /// Writes fc, the ambient interval in Celsius and both range modes to the application settings
    /// and saves them. SetPersistentEntries reads them back on the next load. A NaN fc is not
    /// written, so an empty box does not overwrite the stored value.
    /// </summary>
    internal void UnRegister()
      {
      if (Double.IsNaN(this._fc) == false)
        Perception.Sheets.MU.Properties.Settings.Default.DC_Fc = this._fc;

      double Tfrom;
      double Tto;
      this.temperatureControl1.GetTemperaturesCelsius(out Tfrom, out Tto);
      Perception.Sheets.MU.Properties.Settings.Default.DC_T_From = Tfrom;
      Perception.Sheets.MU.Properties.Settings.Default.DC_T_To = Tto;

      // Range modes are stored as their integer enum values and turned back with
      // Int2RangeSelection.
      Perception.Sheets.MU.Properties.Settings.Default.DC_VoltageRange_Selelction = (Int32)this.muVoltageRangeSelection.Selection;
      Perception.Sheets.MU.Properties.Settings.Default.DC_CurrentRange_Selelction = (Int32)this.muCurrentRangeSelection.Selection;

      Perception.Sheets.MU.Properties.Settings.Default.Save();
      }//INTERNAL void UnRegister()



    /// <summary>InitRanges</summary>
    private bool InitRanges()
      {
      // Returns true when no Recorder is selected. Each list starts with the SELECT entry, so
      // index 0 means nothing chosen. The lists are then filled from the recorder: voltage ranges
      // and current ranges, both shown with the ± sign, and the current methods.
      bool err = false;

      string Ir_unit = "";
      string Ur_unit = "";
      string Ur_sign = "±";
      List<object> Ur_list = new List<object>();
      Ur_list.Add(Perception.Sheets.MU.cbxHelper.SELECT);
      List<object> Ir_list = new List<object>();
      Ir_list.Add(Perception.Sheets.MU.cbxHelper.SELECT);
      List<object> I_Methodes = new List<object>();
      I_Methodes.Add(Perception.Sheets.MU.cbxHelper.SELECT);
      Perception.MU.Calculations.Recorder gen_Recorder = this.SelectedGENRecorder;
      if (gen_Recorder != null)
        {
        Ur_unit = gen_Recorder.VoltageRange.Unit;
        for (int i = 0; i < gen_Recorder.VoltageRange.Values.Count; i++)
          {
          RangeValue rv = new RangeValue(Ur_sign, gen_Recorder.VoltageRange.Values[i], gen_Recorder.VoltageRange.Unit);
          Ur_list.Add(rv);
          }

        Ir_unit = gen_Recorder.CurrentRange.Unit;
        for (int i = 0; i < gen_Recorder.CurrentRange.Values.Count; i++)
          {
          RangeValue rv = new RangeValue(Ur_sign, gen_Recorder.CurrentRange.Values[i], gen_Recorder.CurrentRange.Unit);
          Ir_list.Add(rv);
          }
        I_Methodes.AddRange(gen_Recorder.CurrentMethodes);
        }
      else
        {
        err = true;
        }

      // A list is replaced only when its contents differ, so choosing a recorder with the same
      // entries keeps the user's selections. For example, switching between two recorders with
      // equal current methods leaves the chosen method alone.
      if (Perception.Sheets.MU.cbxHelper.CompareComboBoxItemsWithList(this.muSel_DCCurrentMethode, I_Methodes) == false)
        {
        this.muSel_DCCurrentMethode.Clear(false);
        this.muSel_DCCurrentMethode.AddRange(I_Methodes.ToArray());
        this.muSel_DCCurrentMethode.SelectedIndex = 0;
        }

      // Units and sign are set even when the list is unchanged. With no recorder the units become
      // empty and the sign stays ±.
      this.rangeVoltage.Units = Ur_unit;
      this.rangeVoltage.Sign = Ur_sign;
      if (Perception.Sheets.MU.cbxHelper.CompareComboBoxItemsWithList(this.rangeVoltage, Ur_list) == false)
        {
        this.rangeVoltage.Items.Clear();
        this.rangeVoltage.Items.AddRange(Ur_list.ToArray());
        this.rangeVoltage.SelectedIndex = 0;

        // Replacing the voltage ranges also sets the voltage method back to its first entry.
        this.muSel_DCVoltageMethode.SelectedIndex = 0;
        }

      this.rangeCurrent.Units = Ir_unit;
      this.rangeCurrent.Sign = Ur_sign;
      if (Perception.Sheets.MU.cbxHelper.CompareComboBoxItemsWithList(this.rangeCurrent, Ir_list) == false)
        {
        this.rangeCurrent.Items.Clear();
        this.rangeCurrent.Items.AddRange(Ir_list.ToArray());
        this.rangeCurrent.SelectedIndex = 0;
        }

      return err;
      }//PRIVATE bool InitRanges()


    
    /// <summary>
    /// Switching between automatic and manual range allows or blocks picking from the range list,
    /// and then the range is recomputed from U_in.
    /// </summary>
    private void SelectVoltageRange_CheckedChanged(object sender, System.EventArgs e)
      {
      this.rangeVoltage.Selectable = this.muVoltageRangeSelection.Selectable;
      this.Set_U_in();
      }//SelectVoltageRange_CheckedChanged(object, EventArgs)



    /// <summary>
    /// Same as the voltage side: the range list's selectability follows the mode, and the current
    /// range and shunt are recomputed.
    /// </summary>
    private void SelectCurrentRange_CheckedChanged(object sender, EventArgs e)
      {
      this.rangeCurrent.Selectable = this.muCurrentRangeSelection.Selectable;
      this.Set_I_in();
      }//SelectCurrentRange_CheckedChanged(object, EventArgs)



    private void muSel_DCVoltageMethode_SelectedItemChanged(object sender, System.EventArgs e)
      {
      this.Reset_DC_MU();

      this.muSel_VoltageProbe.Visible = this.muSel_DCVoltageMethode.SelectedItem.ToString().Contains("Probe");

      bool errorOccured = false;
      if (this.muSel_DCVoltageMethode.SelectedItem.ToString().Contains("Probe") == true)
        {
        DialogResult dr = MessageBox.Show("This option is not implemented yet.", "Warning", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        switch (dr)
          {
          case System.Windows.Forms.DialogResult.Ignore:
            errorOccured = true;
            break;
          case System.Windows.Forms.DialogResult.Retry:
            MessageBox.Show("An error occurred.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            this.muSel_DCVoltageMethode.SelectedIndex = 0;
            break;
          case System.Windows.Forms.DialogResult.Abort:
            this.muSel_DCVoltageMethode.SelectedIndex = 0;
            break;
          }
        }

      this.muSel_VoltageProbe.Visible = errorOccured && this.muSel_DCVoltageMethode.SelectedItem.ToString().Contains("Probe");

      // While no range is chosen, the range is recomputed only when U_in holds a valid entry; once
      // a range exists it is refreshed every time.
      if (this.rangeVoltage.SelectedIndex <= 0)
        {
        if (this.numDCUin.IsValidEntry == true)
          this.Set_U_in();
        }
      else
        {
        this.Set_U_in();
        }
      }//PRIVATE void muSel_DCVoltageMethode_SelectedItemChanged(object, EventArgs)



    /// <summary>
    /// Showing or hiding the probe selector resets it, so an earlier probe choice does not carry
    /// over.
    /// </summary>
    private void muSel_VoltageProbe_VisibleChanged(object sender, System.EventArgs e)
      {
      this.muSel_VoltageProbe.Reset();
      }//PRIVATE void muSel_VoltageProbe_VisibleChanged(object, EventArgs)



    private void muSel_VoltageProbe_SelectedItemChanged(object sender, System.EventArgs e)
      {
      // The probe settings group is shown only once a real probe, above index 0, is chosen.
      this.grpBx_DC_ProbeSettings.Visible = this.muSel_VoltageProbe.SelectedIndex > 0;

      // The range is recomputed only if one is already chosen or U_in holds a number.
      if ((this.rangeVoltage.SelectedIndex > 0) || (Double.IsNaN(this.numDCUin.DoubleValue) == false))
        this.Set_U_in();
      this.Reset_DC_MU();
      }//PRIVATE void muSel_VoltageProbe_SelectedItemChanged(object, EventArgs)



    private Perception.MU.Calculations.BurdenResistor SelectedBurdenResistor
      {
      get
        {
        // The HBR entry as a BurdenResistor, or null when the selection is not one.
        return this.muSel_HBR.SelectedItem as Perception.MU.Calculations.BurdenResistor;
        }
      }//PRIVATE Perception.MU.Calculations.BurdenResistor SelectedBurdenResistor{get}




    /// <summary>
    /// The selected recorder, or null when the selected entry is not a Recorder object.
    /// </summary>
    private Perception.MU.Calculations.Recorder SelectedGENRecorder
      {
      get
        {
        Perception.MU.Calculations.Recorder Recorder = null;
        if (this.muSel_DCRecorder.SelectedItem is Perception.MU.Calculations.Recorder)
          {
          Recorder = this.muSel_DCRecorder.SelectedItem as Perception.MU.Calculations.Recorder;
          return Recorder;
          }

        return null;
        }
      }//PRIVATE Perception.MU.Calculations.Recorder SelectedGENRecorder{get}



    /// <summary>
    /// The recorder's type; with no recorder selected, -1 cast to RecorderType stands for none.
    /// </summary>
    private RecorderType SelectedRecorderModel
      {
      get
        {
        Perception.MU.Calculations.Recorder gen_Recorder = this.SelectedGENRecorder;
        if (gen_Recorder != null)
          return gen_Recorder.RecorderType;
        else
          {
          return (RecorderType)(-1);
          }
        }
      }//PRIVATE RecorderType SelectedRecorderModel{get}



    private string SelectedRecorderName
      {
      // Selects the first entry whose Recorder name, or for other entries whose text, equals the
      // value. When nothing matches, index 0 is selected. For example, "GN310B" picks that
      // recorder, and an unknown name falls back to the first entry.
      set
        {
        for(int i=0 ; i<this.muSel_DCRecorder.ItemsCount ; i++)
          {
          Perception.MU.Calculations.Recorder Recorder = null;
          if (this.muSel_DCRecorder.GetItem(i) is Perception.MU.Calculations.Recorder)
            {
            Recorder = this.muSel_DCRecorder.GetItem(i) as Perception.MU.Calculations.Recorder;
            if(Recorder == null)
              break;
            if (Recorder.Name == value)
              {
              this.muSel_DCRecorder.SelectedIndex = i;
              return;
              }
            }
          else if(this.muSel_DCRecorder.GetItem(i).ToString() == value)
            {
            this.muSel_DCRecorder.SelectedIndex = i;
            return;
            }
          }
        this.muSel_DCRecorder.SelectedIndex = 0;
        }
      get
        {
        // For a selection that is not a Recorder, the entry's text is returned instead.
        Perception.MU.Calculations.Recorder gen_Recorder = this.SelectedGENRecorder;
        if (gen_Recorder != null)
          return gen_Recorder.Name;
        return this.muSel_DCRecorder.SelectedItem.ToString();
        }
      }//PRIVATE string SelectedRecorderName{set;get}



    private void muSel_DCCurrentMethode_SelectedItemChanged(object sender, System.EventArgs e)
      {
      this.Reset_DC_MU();

      if ((this.muSel_DCCurrentMethode == null) ||
          (this.muSel_DC_CT == null) ||
          (this.muSel_DCCurrentMethode.SelectedItem == null))
        return;

      // The CT selector appears for any method whose text contains CT; the HBR selector appears
      // only for methods naming HBR on a BDA recorder.
      this.muSel_DC_CT.Visible = this.muSel_DCCurrentMethode.SelectedItem.ToString().Contains("CT");
      this.muSel_HBR.Visible = this.muSel_DCCurrentMethode.SelectedItem.ToString().Contains("HBR") &&
                               (this.SelectedRecorderModel == RecorderType.BDA);

      // The current range is recomputed when a range is already chosen or I_in is valid.
      if (this.rangeCurrent.SelectedIndex > 0)
        this.Set_I_in();
      else if(this.numDCIin.IsValidEntry == true)
        this.Set_I_in();
      }//PRIVATE void muSel_DCCurrentMethode_SelectedItemChanged(object, EventArgs)



    private void muSel_HBR_SelectedItemChanged(object sender, System.EventArgs e)
      {
      // The burden factor and range are updated only when a range or a valid I_in exists; results
      // are cleared either way.
      if ((this.rangeCurrent.SelectedIndex > 0) || (this.numDCIin.IsValidEntry == true))
        {
        this.SetBurdenFactor();
        this.Set_I_in();
        }
      this.Reset_DC_MU();
      }//PRIVATE void muSel_HBR_SelectedItemChanged(object, EventArgs)



    private void muSel_DC_CT_SelectedItemChanged(object sender, System.EventArgs e)
      {
      this.Reset_DC_MU();

      bool visible = false;
      // The sensor's current factor and DC maximum go into fields, and the sensor is handed to the
      // range control. Without a sensor the factor becomes 1 and the maximum 0, which turns off CT
      // scaling and the sensor limit check.
      this._CT_RangeMax_DC = 0;
      
      if (this.muSel_DC_CT.SelectedItem is Perception.MU.Calculations.BaseVoltageCurrentSensor)
        {
        Perception.MU.Calculations.BaseVoltageCurrentSensor sensor = this.muSel_DC_CT.SelectedItem as Perception.MU.Calculations.BaseVoltageCurrentSensor;
        this._DC_factor_I_CT = sensor.CurrentFactor;
        this._CT_RangeMax_DC = sensor.RangeMax_DC;
        this.rangeCurrent.SelectedSensor = sensor;
        visible = true;
        }
      else
        {
        this.rangeCurrent.SelectedSensor = null;
        this._DC_factor_I_CT = 1;
        }
      
      // Order: first the CT factor, then the burden factor, then the calibration panel is toggled,
      // and last the range is recomputed with the new factors.
      this.rangeCurrent.FactorCT = this._DC_factor_I_CT;
      this.SetBurdenFactor();
      // The calibration-age panel is shown only when a sensor is selected and the CT selector is
      // visible.
      this.DC_CT_ElapsedTime(visible && this.muSel_DC_CT.Visible);

      if ((this.rangeCurrent.SelectedIndex > 0) || (this.numDCIin.IsValidEntry == true))
        this.Set_I_in();
      }//PRIVATE void muSel_DC_CT_SelectedItemChanged(object, EventArgs)



    private void SetBurdenFactor()
      {
      // The range control's burden factor is 1 unless a BDA recorder has a resistor selected; then
      // it is that resistance.
      this.rangeCurrent.FactorBurden = 1.0;
      if (this.SelectedRecorderModel == RecorderType.BDA)
        {
        Perception.MU.Calculations.BurdenResistor hbr = this.SelectedBurdenResistor;
        if (hbr != null)
          {
          this.rangeCurrent.FactorBurden = hbr.Resistance;
          }
        }
      }//PRIVATE void SetBurdenFactor()



    /// <summary>
    /// Shows and enables the calibration-age input and empties its text each time, so an earlier
    /// value does not carry over to a new sensor. IsElapsedTimesOK checks it only while the panel
    /// is visible and enabled.
    /// </summary>
    private void DC_CT_ElapsedTime(bool ShowGrpBx)
      {
      this.pnl_CT_Information.Visible = ShowGrpBx;
      
      this.numDCTimeCT1.Enabled = ShowGrpBx;

      this.numDCTimeCT1.DefaultValue = 12;
      this.numDCTimeCT1.Text = "";
      }//PRIVATE void DC_CT_ElapsedTime(bool)



    private void num_Enter(object sender, System.EventArgs e)
      {
      System.Windows.Forms.NumericUpDown numEntry = sender as System.Windows.Forms.NumericUpDown;
      if (numEntry.Text == "")
        numEntry.Text = numEntry.Value.ToString();
      }//PRIVATE void num_Enter(object, EventArgs)



    private void numDCUin_onGetDefaultValue(ref double defaultValue)
      {
      // Offers the recorder's middle voltage range as the default. For example, five ranges give
      // index 5 / 2 = 2, the third value.
      Perception.MU.Calculations.Recorder gen_recorder = this.SelectedGENRecorder;
      if (gen_recorder != null)
        {
        int index = gen_recorder.VoltageRange.Values.Count / 2;
        if (index >= 0)
          defaultValue = gen_recorder.VoltageRange.Values[index];
        }
      }//PRIVATE void numDCUin_onGetDefaultValue(ref Double)



    private void numDCUin_onValueChanged(object sender, System.EventArgs e)
      {
      // Every change to U_in recomputes the voltage range and clears results.
      this.Set_U_in();
      }//PRIVATE void numDCUin_onValueChanged(object, EventArgs)



    /// <summary>Set_U_in</summary>
    private void Set_U_in()
      {
      // Without a valid U_in, or with no recorder entry selected, the range list goes to entry 0
      // and _U_DC_Range to 0.
      if ((this.numDCUin.IsValidEntry == false) || (this.muSel_DCRecorder.SelectedIndex < 0))
        {
        this.rangeVoltage.SelectedIndex = 0;
        this._U_DC_Range = 0;
        return;
        }

      // In automatic mode the range is sized from U_in; in manual mode the value of the range
      // already selected is passed back through UpdateRange.
      double temp = this.U_DC;
      if (this.muVoltageRangeSelection.Selection != rangeSelection.Automatically)
        temp = this.rangeVoltage.GetValue();

      int index = -1;
      this._U_DC_Range = this.rangeVoltage.UpdateRange(this.muVoltageRangeSelection.Selection, temp, ref index);
      this.Reset_DC_MU();
      }//PRIVATE void Set_U_in()



    private void numDCIin_onValueChanged(object sender, System.EventArgs e)
      {
      // Every change to I_in recomputes the current range and shunt.
      this.Set_I_in();
      }//PRIVATE void numDCIin_onValueChanged(object, EventArgs)



    private void numDCIin_onGetDefaultValue(ref double defaultValue)
      {
      // The default I_in is the recorder's middle current range times the CT factor. For example,
      // ranges 0.1, 1 and 10 with a factor of 1000 give index 3 / 2 = 1, so 1 × 1000 = 1000 A.
      Perception.MU.Calculations.Recorder gen_recorder = this.SelectedGENRecorder;
      if (gen_recorder == null)
        return;

      int index = gen_recorder.CurrentRange.Values.Count / 2;
      if (index >= 0)
        defaultValue = this._DC_factor_I_CT * gen_recorder.CurrentRange.Values[index];
      else
        defaultValue = this._DC_factor_I_CT * 0.5;
      }//PRIVATE void numDCIin_onGetDefaultValue(ref Double)



    /// <summary>Set_I_in</summary>
    private void Set_I_in()
      {
      // Results are cleared first; the range and shunt fields are rebuilt afterwards.
      this.Reset_DC_MU();

      // With an invalid I_in or no recorder selection, the list goes to entry 0 and both range
      // fields to 0.
      if ((this.numDCIin.IsValidEntry == false) || (this.muSel_DCRecorder.SelectedIndex < 0))
        {
        this.rangeCurrent.SelectedIndex = 0;
        this._I_DC_RangeRecorder = 0;
        this._I_DC_Range = 0;
        return;
        }

      // The default shunt of 0.33 is kept for recorder types that the branches below do not
      // change.
      this._I_DC_Amplifier_Shunt = 0.33;
      Perception.MU.Calculations.Recorder gen_recorder = this.SelectedGENRecorder;
      if(gen_recorder != null)
        {
        // The recorder sees the input current divided by the CT factor and, on BDA, multiplied by
        // the burden resistance (1 when none is chosen). For example, 100 A with a factor of 1000
        // gives 0.1 A, and a 10 ohm resistor turns it into 1.0, which sizes the range in automatic
        // mode.
        double temp = this.I_DC / this._DC_factor_I_CT;
        if (gen_recorder.RecorderType == RecorderType.BDA)
          {
          Perception.MU.Calculations.BurdenResistor hbr = this.SelectedBurdenResistor;
          if (hbr != null)
            this._I_DC_Amplifier_Shunt = hbr.Resistance;
          else
            this._I_DC_Amplifier_Shunt = 1.0;

          temp = temp * this._I_DC_Amplifier_Shunt;
          }

        if (this.muCurrentRangeSelection.Selection != rangeSelection.Automatically)
          temp = this.rangeCurrent.GetValue();

        int index = -1;
        // UpdateRange returns the recorder-side range and writes the chosen list position into
        // index.
        this._I_DC_RangeRecorder = this.rangeCurrent.UpdateRange(this.muCurrentRangeSelection.Selection, temp, ref index);
        // GN310 and GN610: the primary range is the recorder range times the CT factor, and the
        // shunt is CurrentShuntFactors[index - 1], since index 0 is the SELECT entry. An index
        // outside that list gives a range of 0.
        if ((this.SelectedRecorderModel == RecorderType.GN310) || (this.SelectedRecorderModel == RecorderType.GN610))
          {
          if ((gen_recorder.CurrentShuntFactors != null) && (index > 0) &&
               (index <= gen_recorder.CurrentShuntFactors.Count))
            {
            this._I_DC_Range = this._I_DC_RangeRecorder * this._DC_factor_I_CT;
            this._I_DC_Amplifier_Shunt = gen_recorder.CurrentShuntFactors[index - 1];
            }
          else
            {
            this._I_DC_Range = 0;
            }
          }
        else if (this.SelectedRecorderModel == RecorderType.BDA)
          {
          // BDA: the primary range is the recorder range × CT factor ÷ resistance, for example 1 ×
          // 1000 ÷ 10 = 100 A; with no HBR entry it is 0.
          if (this.muSel_HBR.SelectedItem != null)
            {
            this._I_DC_Range = this._I_DC_RangeRecorder * this._DC_factor_I_CT / this._I_DC_Amplifier_Shunt;
            }
          else
            {
            this._I_DC_Range = 0;
            }
          }
        else
          {
          // All other recorder types get a primary range of 0.
          this._I_DC_Range = 0;
          }

        }
      }//PRIVATE void Set_I_in()



    private bool DC_InputSignalsComplete(ref string msg, ref string title)
      {
      // Checks that U_in and I_in are valid and not zero. Each failed check sets error, but msg
      // keeps the first failure in this order: U_in invalid, I_in invalid, U_in zero, I_in zero.
      // On failure the input group turns light yellow until timer_DCHighlightGroupBox restores it.
      bool error = false;

      //
      // U_in
      //
      if (this.numDCUin.IsValidEntry == false)
        {
        error = true;
        msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_VoltageInputSignalIncorrect;
        }

      //
      // I_in
      //
      if (this.numDCIin.IsValidEntry == false)
        {
        if (error == false)
          msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_CurrentInputSignalIncorrect;
        error = true;
        }
      if (this.numDCUin.DoubleValue == 0)
        {
        if (error == false)
          msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_InputVoltageCanNotBeZero;
        error = true;
        }
      if (this.numDCIin.DoubleValue == 0)
        {
        if (error == false)
          msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_InputCurrentCanNotBeZero;
        error = true;
        }

      if (error == true)
        this.grpBx_DC_InputSignals.BackColor = Color.LightYellow;

      return (error == false);
      }//PRIVATE bool DC_InputSignalsComplete(ref string, ref string)



    private bool IsUsedHardwareComplete(ref string msg, ref string title)
      {
      // An index of 0 or less counts as no recorder. The temperature interval is checked only
      // while that control is visible and enabled.
      bool error = false;

      if (this.muSel_DCRecorder.SelectedIndex <= 0)
        {
        msg = Perception.Sheets.MU.Properties.Resources.IDS_NoRecorderSelected;
        this.grpBx_DC_UsedHardware.BackColor = Color.LightYellow;
        error = true;
        }

      if ((this.temperatureControl1.Visible == true) &&
          (this.temperatureControl1.Enabled == true) &&
          (this.temperatureControl1.IsValidEntry == false))
        {
        if (error == false)
          msg = Perception.Sheets.MU.Properties.Resources.IDS_IncorrectTemperatureEntry;
        error = true;
        }

      return (error == false);
      }//PRIVATE bool IsUsedHardwareComplete(ref string, ref string)



    private bool IsVoltageChannelOK(ref string msg, ref string title)
      {
      // The checks run in order, and msg keeps the first failing one: method, range, probe, then
      // range against U_in. Any failure highlights the voltage group.
      bool error = false;

      //
      // muSel_DCVoltageMethode
      //
      if (this.muSel_DCVoltageMethode.SelectedIndex <= 0)
        {
        msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_VoltageInputNoMethodSelected;
        error = true;
        }

      //
      // rangeVoltage
      //
      if (this.rangeVoltage.SelectedIndex <= 0)
        {
        if (error == false)
          msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_VoltageInputNoAppropriateRangeSelected;
        error = true;
        }

      //
      // muSel_VoltageProbe
      //
      if ((this.muSel_VoltageProbe.Visible == true) &&
          (this.muSel_VoltageProbe.SelectedIndex <= 0))
        {
        if (error == false)
          msg = "Voltage probe has not been selected.";
        error = true;
        }

      //
      // Voltage range versus U_in
      //
      double U_Range = this.rangeVoltage.GetValue();
      // The selected range must cover U_in. For example, a 100 V range with U_in 400 V fails, and
      // the message shows both values with two decimals in V.
      if (U_Range < this.U_DC)
        {
        if (error == false)
          {
          string range = Perception.Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(U_Range, 2, "V").Trim();
          string voltage = Perception.Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(this.U_DC, 2, "V").Trim();
          msg = String.Format(Perception.Sheets.MU.Properties.Resources.IDS_DC_VoltageRangeTooSmall,
                              range, voltage);
          }
        error = true;
        }

      if (error == true)
        this.grpBx_DC_Voltage.BackColor = Color.LightYellow;

      return (error == false);
      }//PRIVATE bool IsVoltageChannelOK(ref string, ref string)



    private bool IsCurrentChannelOK(ref string msg, ref string title)
      {
      // Same pattern for current: method, range, HBR and CT when visible, then range, burden power
      // and sensor limits. Any failure highlights the current group.
      bool error = false;

      //
      // muSel_DCCurrentMethode
      //
      if (this.muSel_DCCurrentMethode.SelectedIndex <= 0)
        {
        msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_CurrentInputNoMethodSelected;
        error = true;
        }

      //
      // rangeCurrent
      //
      if (this.rangeCurrent.SelectedIndex <= 0)
        {
        if (error == false)
          msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_CurrentInputNoAppropriateRangeSelected;
        error = true;
        }

      //
      // muSel_HBR
      //
      if ((this.muSel_HBR.Visible == true) &&
          (this.muSel_HBR.SelectedIndex <= 0))
        {
        if (error == false)
          msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_BurdenResistorHasNotBeenSelected;
        error = true;
        }

      //
      // muSel_DC_CT
      //
      if ((this.muSel_DC_CT.Visible == true) &&
          (this.muSel_DC_CT.SelectedIndex <= 0))
        {
        if (error == false)
          msg = Perception.Sheets.MU.Properties.Resources.IDS_DC_CurrentNoCTHasBeenSelected;
        error = true;
        }

      // The selected range value is scaled to input terms: multiplied by the CT factor when the CT
      // selector is visible, and divided by the resistance when the HBR selector is visible.
      double I_CT_Range = this.rangeCurrent.GetValue();
      Perception.MU.Calculations.Recorder gen_recorder = this.SelectedGENRecorder;
      if(gen_recorder != null)
        {
        double I_Range = I_CT_Range;
        if (this.muSel_DC_CT.Visible == true)
          I_Range = I_Range * this._DC_factor_I_CT;

        if (this.muSel_HBR.Visible == true)
          {
          Perception.MU.Calculations.BurdenResistor hbr = this.SelectedBurdenResistor;
          if (hbr != null)
            {
            I_Range = I_Range / hbr.Resistance;
            // Power in the burden resistor uses the secondary current I_DC ÷ CT factor. For
            // example, 100 A with a factor of 1000 gives 0.1 A, and 0.1 × 0.1 × 10 ohm = 0.1 W,
            // which is compared with the resistor's continuous rating.
            Double I = this.I_DC / this._DC_factor_I_CT;
            double burden_power = I * I * hbr.Resistance;
            if (burden_power > hbr.ContinuousPower)
              {
              if (error == false)
                msg = String.Format(Perception.Sheets.MU.Properties.Resources.IDS_DC_IncorrectPower,
                                    burden_power, hbr.ContinuousPower, hbr.Name);
              error = true;
              }
            }
          }

        if (I_Range < this.I_DC)
          {
          if (error == false)
            {
            // When no scaling changed the range, the shorter message is used; otherwise the
            // message shows both the CT-side and the scaled range.
            if (I_CT_Range == I_Range)
              msg = String.Format(Perception.Sheets.MU.Properties.Resources.IDS_DC_CurrentRangeTooSmall,
                                  I_CT_Range, this.I_DC);
            else
              msg = String.Format(Perception.Sheets.MU.Properties.Resources.IDS_DC_CurrentRangeTooSmall2,
                                  I_CT_Range, I_Range, this.I_DC);
            }
          error = true;
          }
        // This check applies only when a sensor maximum is known; an I_in above it fails.
        if ((this._CT_RangeMax_DC != 0) && (this.I_DC > this._CT_RangeMax_DC))
          {
          string sensorMax = Perception.Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(this._CT_RangeMax_DC, 2, "A").Trim();
          string Current = Perception.Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(this.I_DC, 2, "A").Trim();
          msg = String.Format(Perception.Sheets.MU.Properties.Resources.IDS_DC_CurrentRangeExceededMaximumRangeSensor,
                              Current, sensorMax);
          error = true;
          }
        }

      if (error == true)
        this.grpBx_DC_Current.BackColor = Color.LightYellow;

      return (error == false);
      }//PRIVATE bool IsCurrentChannelOK(ref string, ref string)



    private bool IsProbeSettingsOK(ref string msg, ref string title)
      {
      bool error = false;

      if (error == true)
        this.grpBx_DC_ProbeSettings.BackColor = Color.LightYellow;

      return (error == false);
      }//PRIVATE bool IsProbeSettingsOK(ref string, ref string)



    private bool IsElapsedTimesOK(ref string msg, ref string title)
      {
      // Passes when the calibration panel is hidden or disabled; otherwise the CT age must be a
      // valid entry.
      if (this.pnl_CT_Information.Visible == false)
        return true;
      if (this.pnl_CT_Information.Enabled == false)
        return true;

      bool error = false;

      //
      // numDCTimeCT1
      //
      if (this.numDCTimeCT1.IsValidEntry == false)
        {
        msg = String.Format(Perception.Sheets.MU.Properties.Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT");
        error = true;
        }

      if (error == true)
        this.pnl_CT_Information.BackColor = Color.LightYellow;

      return (error == false);
      }//PRIVATE bool IsElapsedTimesOK(ref string, ref string)




    private bool DC_SettingsComplete(ref string msg, ref string title)
      {
      // The title is set before any check. Checks run in order and stop at the first failure, so
      // only that group is highlighted and msg describes it.
      title = Perception.Sheets.MU.Properties.Resources.IDS_DC_CheckDCSettings;
      if (this.IsUsedHardwareComplete(ref msg, ref title) == false)
        return false;
      if (this.IsVoltageChannelOK(ref msg, ref title) == false)
        return false;
      if (this.IsCurrentChannelOK(ref msg, ref title) == false)
        return false;
      if (this.IsProbeSettingsOK(ref msg, ref title) == false)
        return false;
      if (this.IsElapsedTimesOK(ref msg, ref title) == false)
        return false;

      return true;
      }//PRIVATE bool DC_SettingsComplete(ref string, ref string)



    private void timer_DCHighlightGroupBox_Tick(object sender, System.EventArgs e)
      {
      // Runs once, 3 s after an error has started it, and returns every highlighted group to the
      // normal control colour.
      this.timer_DCHighlightGroupBox.Stop();

      this.grpBx_DC_InputSignals.BackColor = SystemColors.Control;
      this.grpBx_DC_ProbeSettings.BackColor = SystemColors.Control;
      this.grpBx_DC_Voltage.BackColor = SystemColors.Control;
      this.grpBx_DC_Current.BackColor = SystemColors.Control;
      this.pnl_CT_Information.BackColor = SystemColors.Control;
      this.grpBx_DC_UsedHardware.BackColor = SystemColors.Control;
      }//PRIVATE void timer_DCHighlightGroupBox_Tick(object, EventArgs)



    private void timer_DC_ProcessErrorCountDown_Tick(object sender, System.EventArgs e)
      {
      // Drives the calculate panel's countdown and stops once CountDownTick returns false.
      if (this.muCalculatePanel1.CountDownTick() == false)
        this.timer_DC_ProcessErrorCountDown.Stop();
      }//PRIVATE void timer_DC_ProcessErrorCountDown_Tick(object, EventArgs)



    private void timer_DC_ProcessDone_Tick(object sender, System.EventArgs e)
      {
      // Runs 5 s after results are shown. It waits while the error countdown is still running,
      // then sets the progress bar back to its minimum and stops.
      if (this.timer_DC_ProcessErrorCountDown.Enabled == true)
        return;

      this.muCalculatePanel1.ProgressBarVisualisation(this.muCalculatePanel1.ProgressBarMinimum);
      this.timer_DC_ProcessDone.Stop();
      }//PRIVATE void timer_DC_ProcessDone_Tick(object, EventArgs)
    #endregion - (Private) Methodes/Functions






    #region - (Public) Event handling

    /// <summary>DoCalculations</summary>
    /// <returns>bool</returns>
    public bool DoCalculations()
      {
      // Needs ParentControl, which is used here without a check. Set_U_in and Set_I_in bring the
      // range and shunt fields up to date before they are copied into the calculator.
      this._parentControl.DataSourceMan.ResetPoolVariables(CalculationType.DC);

      this.Set_U_in();
      this.Set_I_in();

      _calculator.Uin = this.U_DC;
      _calculator.U_Range = this._U_DC_Range;
      _calculator.Iin = this.I_DC;
      _calculator.I_Range = this._I_DC_Range;
      _calculator.SelectedRecorderModel = this.SelectedRecorderModel;
      _calculator.I_Amplifier_Shunt = this._I_DC_Amplifier_Shunt;
      _calculator.I_RangeRecorder = this._I_DC_RangeRecorder;
      _calculator.Fc = this.muFc.DoubleValue;
      _calculator.Temperature_Max_K = this.temperatureControl1.TemperatureToK;
      _calculator.Temperature_Min_K = this.temperatureControl1.TemperatureFromK;

      Perception.MU.Calculations.BurdenResistor hbr = null;
      Perception.MU.Calculations.BaseVoltageCurrentSensor sensor = null;
      // The sensor is looked up again by its display text, first among the LEM sensors and then
      // among the BELROFEN sensors. No match, or a disabled selector, passes null; the test uses
      // Enabled, not Visible.
      if (this.muSel_DC_CT.Enabled == true)
        {
        Perception.MU.Calculations.LEMS lems = Perception.MU.Calculations.LEMS.Instance;
        Perception.MU.Calculations.LEM lem = lems.GetLEMByName(this.muSel_DC_CT.SelectedItem.ToString());
        if (lem == null)
          {
          Perception.MU.Calculations.BELROFENSensors belrofen = Perception.MU.Calculations.BELROFENSensors.Instance;
          Perception.MU.Calculations.BELROFENSensor belrofen_sensor = belrofen.GetBELROFENSensorByName(this.muSel_DC_CT.SelectedItem.ToString());
          if (belrofen_sensor != null)
            {
            sensor = belrofen_sensor;
            }
          else
            sensor = null;
          }
        else sensor = lem;
        }
      else
        sensor = null;
      
      // The burden resistor is passed while its selector is enabled; SelectedBurdenResistor gives
      // null for an entry that is not a resistor.
      if (this.muSel_HBR.Enabled == true)
        {
        hbr = SelectedBurdenResistor;
        }
      else
        hbr = null;

      // With Fi at 0, cos gives 1, so P_uR = Uin × Iin, for example 800 V × 100 A = 80000 W.
      // P_Range is the product of the two ranges.
      Double P_uR = _calculator.Uin * _calculator.Iin * Math.Cos(_calculator.Fi);
      Double P_Range = _calculator.U_Range * _calculator.I_Range;
      // DC uses a single Phase that carries every input, the CT calibration age and both power
      // values.
      _calculator.Phases = new List<Perception.MU.Calculations.Phase>(1);
      _calculator.Phases.Add(new Perception.MU.Calculations.Phase(_calculator.SelectedRecorderModel, _calculator.Iin, _calculator.I_Range,
                                                                   _calculator.I_RangeRecorder, _calculator.I_Amplifier_Shunt, sensor,
                                                                   this.numDCTimeCT1.DoubleValue, hbr, _calculator.F, _calculator.Fc, _calculator.Fi,
                                                                   _calculator.Uin, _calculator.U_Range, _calculator.Temperature_Max_K, _calculator.Temperature_Min_K,
                                                                   P_uR, P_Range));
      // When Execute returns false, no results are shown.
      if (this._calculator.Execute() == false)
        return false;

      this.ShowResults(this._calculator);

      return true;
      }//PUBLIC bool DoCalculations()



    /// <summary>
    /// Results go to the parent and to the panel, and then timer_DC_ProcessDone is started to reset
    /// the progress bar later.
    /// </summary>
    private void ShowResults(Calculator calculator)
      {
      this._parentControl.ShowResults(CalculationType.DC, calculator);
      this.muCalculatePanel1.ShowResults(calculator);
      this.timer_DC_ProcessDone.Start();
      }//PRIVATE void ShowResults(Calculator)



    private void HookToCalculator()
      {
      if (this._calculator == null)
        return;

      // Unhooking first means a second call does not subscribe each handler twice.
      this.UnhookFromCalculator();

      this._calculator.OnResetOutputs += this.Calculator_OnResetOutputs;
      this._calculator.onProgressChanged += this.Calculator_onProgressChanged;
      this._calculator.onCalculationFinished += this.Calculator_onCalculationFinished;
      this._calculator.onInputSignalsComplete += this.Calculator_onInputSignalsComplete;
      this._calculator.onSettingsComplete += this.Calculator_onSettingsComplete;
      }//PRIVATE void HookToCalculator()



    /// <summary>
    /// Removing a handler that was never added has no effect on a C# event, so this can run before
    /// any hook.
    /// </summary>
    private void UnhookFromCalculator()
      {
      if (this._calculator == null)
        return;

      try
        {
        this._calculator.OnResetOutputs -= this.Calculator_OnResetOutputs;
        this._calculator.onProgressChanged -= this.Calculator_onProgressChanged;
        this._calculator.onCalculationFinished -= this.Calculator_onCalculationFinished;
        this._calculator.onInputSignalsComplete -= this.Calculator_onInputSignalsComplete;
        this._calculator.onSettingsComplete -= this.Calculator_onSettingsComplete;
        }
      catch
        {
        // unhook maar doe niets
        }
      }//PRIVATE void UnhookFromCalculator()



    private void Calculator_onSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
      {
      // The calculator asks whether the settings are complete; error becomes true when any
      // DC_SettingsComplete check fails, with msg and title filled in.
      error = (this.DC_SettingsComplete(ref msg, ref title) == false);
      }//PRIVATE void Calculator_onSettingsComplete(object, ref bool, ref string, ref string)


    private void Calculator_onInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
      {
      // The title is set here because DC_InputSignalsComplete fills only msg.
      title = Perception.Sheets.MU.Properties.Resources.IDS_DC_CheckInputValues;
      error = (this.DC_InputSignalsComplete(ref msg, ref title) == false);
      }//PRIVATE void Calculator_onInputSignalsComplete(object, ref bool, ref string, ref string)



    private void Calculator_onCalculationFinished(object sender, bool error, string msg, string title)
      {
      // On error, shows the message and starts both the highlight reset timer and the panel's
      // countdown.
      if (error == true)
        {
        MessageBox.Show(this, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        this.timer_DCHighlightGroupBox.Start();
        this.timer_DC_ProcessErrorCountDown.Start();
        }
      }//PRIVATE void Calculator_onCalculationFinished(object, bool, string, string)



    private void Calculator_onProgressChanged(object sender, Int32 prgbrValue)
      {
      // Forwards the calculator's progress value to the panel's progress bar.
      this.muCalculatePanel1.ProgressBarVisualisation(prgbrValue);
      }//PRIVATE void Calculator_onProgressChanged(object, Int32)



    private void Calculator_OnResetOutputs(object sender, System.EventArgs e)
      {
      // A reset request from the calculator becomes a full DC reset; the flag in Reset_DC_MU stops
      // the loop back into the calculator.
      this.Reset_DC_MU();
      }//PRIVATE void Calculator_OnResetOutputs(object, EventArgs)



    private void muCalculatePanel1_OnCalculationRequest(object sender, System.EventArgs e)
      {
      // The panel's calculate request runs the full calculation; its bool result is not used here.
      this.DoCalculations();
      }//PRIVATE void muCalculatePanel1_OnCalculationRequest(object, EventArgs)



    private void muSel_DCVoltageMethode_OnReset(object sender, System.EventArgs e)
      {
      // After the voltage method list is reset, the card-only entry is added to it.
      this.muSel_DCVoltageMethode.AddItem(Perception.Sheets.MU.MUHelper.TXT_ONLY_CARD, true);
      }//PRIVATE void muSel_DCVoltageMethode_OnReset(object, EventArgs)



    private void muSel_DCRecorder_OnReset(object sender, System.EventArgs e)
      {
      // Refills the recorder list from the parent and leaves out EXD recorders; with no parent or
      // no list nothing is added.
      IReadOnlyList<Perception.MU.Calculations.Recorder> Recorders = ParentControl?.Recorders?.Items;
      if (Recorders == null) return;
      for (Int32 i = 0; i < Recorders.Count; i++)
        {
        if (Recorders[i].RecorderType != RecorderType.EXD)
          this.muSel_DCRecorder.AddItem(Recorders[i], false);
        }
      }//PRIVATE void muSel_DCRecorder_OnReset(object, EventArgs)



    private void muSel_HBR_OnReset(object sender, System.EventArgs e)
      {
      // Refills the HBR list with every known burden resistor.
      Perception.MU.Calculations.BurdenResistors BurdenResistor = Perception.MU.Calculations.BurdenResistors.Instance;
      for(int i=0 ; i<BurdenResistor.Items.Count ; i++)
        this.muSel_HBR.AddItem(BurdenResistor.Items[i], false);
      }//PRIVATE void muSel_HBR_OnReset(object, EventArgs)



    private void grpBx_DC_ProbeSettings_VisibleChanged(object sender, System.EventArgs e)
      {
      this.grpBx_DC_ProbeSettings.Enabled = !this.grpBx_DC_ProbeSettings.Visible;
      }//PRIVATE void grpBx_DC_ProbeSettings_VisibleChanged(object, EventArgs)



    private void muSel_DC_CT_VisibleChanged(object sender, System.EventArgs e)
      {
      // Showing or hiding the CT selector puts its selection back at index 0.
      this.muSel_DC_CT.SelectedIndex = 0;
      }//PRIVATE void muSel_DC_CT_VisibleChanged(object, EventArgs)



    private void muSel_HBR_VisibleChanged(object sender, System.EventArgs e)
      {
      // Showing or hiding the HBR selector puts its selection back at index 0.
      this.muSel_HBR.SelectedIndex = 0;
      }//PRIVATE void muSel_HBR_VisibleChanged(object, EventArgs)



    private void rangeVoltage_OnValueChanged(object sender, global::System.EventArgs e)
      {
      // A new voltage range makes the results invalid.
      this.Reset_DC_MU();
      }//PRIVATE void rangeVoltage_OnValueChanged(object, EventArgs)



    private void rangeCurrent_OnValueChanged(object sender, global::System.EventArgs e)
      {
      // A new current range changes the recorder-side range and shunt, so Set_I_in recomputes them
      // after the results are cleared.
      this.Reset_DC_MU();
      this.Set_I_in();
      }//PRIVATE void rangeCurrent_OnValueChanged(object, EventArgs)



    private void numDCTimeCT1_onValueChanged(object sender, global::System.EventArgs e)
      {
      // A changed calibration age makes the results invalid.
      this.Reset_DC_MU();
      }//PRIVATE void numDCTimeCT1_onValueChanged(object, EventArgs)
    #endregion - (Public) Event handling
    }//DCPowerControl
  }//Perception.Sheets.MU
