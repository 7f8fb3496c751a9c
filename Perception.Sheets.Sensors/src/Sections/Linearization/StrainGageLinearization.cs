/*
 * Turns a strain gage's active gage count and gage factor into a zero-offset linear conversion.
 * GetStandardArray asks BridgeCalculations.Calculator for the strain sensitivity in µV/V, converts
 * it to mV/V and uses its reciprocal as the multiplier. That pair feeds the graph and the bridge
 * calculation panel in UpdateGraph, and the sensor's linearization and bridge settings in Apply.
 * SetCurrentSensor loads both inputs from the sensor's settings, then caps the active gages combo
 * box by the sensor's minimum bridge completion type, which also refills the combo's list of
 * default values. Text changes raise the base information-changed notification, and leaving either
 * box rewrites unparsable input as 0 and redraws.
 */
namespace Perception.Sheets.Sensors.Sections.Linearization
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Perception.Core.Conversion;
    using PerceptionCommon;
    using Perception.ILO.Engine;
    using Perception.SensorManagement;
    using Perception.Win32;

    internal class StrainGageLinearization : LinearizationBase
    {
        private System.ComponentModel.IContainer components;

        private Perception.Controls.NumberLimitingComboBox cmbActiveGages;
        private System.Windows.Forms.TextBox txtGageFactor;
        private System.Windows.Forms.Label lblGageFactor;

        private System.Windows.Forms.Label lblBridgeFactor;

        private BridgeCalculations pnlBridgeCalc;

        private System.Windows.Forms.ToolTip toolTip1;

        public StrainGageLinearization()
            : this(null)
        {
        }

        /// <summary>
        /// Candidate active gage counts for the combo box. AddDefaultBridgeFactors stops at the
        /// first value above the maximum, so this array must stay in ascending order or later valid
        /// entries are skipped.
        /// </summary>
        private double[] m_dDefaultValues = { 1.0, 1.127, 1.30, 2.0, 2.54, 2.6, 4.0 };

        /// <summary>
        /// Shows the strain gage explanation in place of the bold comment and shows the
        /// use-excitation check box.
        /// </summary>
        public StrainGageLinearization(TransducerCharacteristicsUserControl Owner)
            : base(Owner)
        {
            InitializeComponent();
            lblLinearizationComment.Text = Perception.Sheets.Sensors.Properties.Resources.IDS_LIN_STRAINGAGE_TEXT;
            lblLinearizationComment.Visible = true;
            lblLinearizationComment_Bold.Visible = false;
            chkUseExcitation.Visible = true;
        }

        internal override void SetTechnicalUnits(string strTechnical)
        {
            base.SetTechnicalUnits(strTechnical);
            pnlBridgeCalc.SetTechnicalUnits(strTechnical);
        }

        /// <summary>
        /// The two inputs are overwritten only when LoadSensorSettings is set; otherwise the typed
        /// values stay and only the base receives the new sensor. A setting that is missing or not
        /// a double falls back to 1, and a null sensor clears both boxes.
        /// </summary>
        internal override void SetCurrentSensor(Sensor objSensor)
        {
            if (LoadSensorSettings)
            {
                // Set the sensor.
                if (objSensor != null)
                {
                    // Defaults
                    double gageFactor = 1;
                    double activeGages = 1;
                    Object objValue;

                    objSensor.GetSetting(SensorSettingType.BridgePOCL, out objValue);
                    if (objValue is double)
                    {
                        activeGages = (double) objValue;
                    }

                    objSensor.GetSetting(SensorSettingType.GageFactor, out objValue);
                    if (objValue is double)
                    {
                        gageFactor = (double) objValue;
                    }

                    cmbActiveGages.Text = FloatingPoint.ConvertDoubleToStringTrimmed(activeGages, 7, string.Empty).Trim();

                    txtGageFactor.Text = FloatingPoint.ConvertDoubleToStringTrimmed(gageFactor, 7, string.Empty).Trim();

                    // The bridge completion setting is passed on unchecked; SetActiveGagesMaximum
                    // handles a null value or one that cannot be cast.
                    objSensor.GetSetting(SensorSettingType.MinimumBridgeCompletionType, out objValue);
                    SetActiveGagesMaximum(objValue);
                }
                else
                {
                    cmbActiveGages.Text = string.Empty;
                    txtGageFactor.Text = string.Empty;
                }
            }

            base.SetCurrentSensor(objSensor);
        }

        /// <summary>
        /// The result of the base Apply is what gets returned, but the bridge values and the gage
        /// settings are written whatever that result is. The bridge calculation receives the
        /// ElectricalFactor-scaled pair and the larger absolute electrical bound. For example, with
        /// converted bounds of -5 and +2 it receives 5.
        /// </summary>
        internal override bool Apply()
        {
            bool bOk = base.Apply();
            BridgeCalculations.Apply(
                m_objSensor,
                GetStandardArray(true),
                Math.Max(
                    Math.Abs(ConvertElectrical(m_dTechnicalRangeTo)),
                    Math.Abs(ConvertElectrical(m_dTechnicalRangeFrom))),
                20,
                m_Owner.Excitation,
                m_Owner.MeasureExcitationInVolts);

            // Only values that parse are stored, so an empty or invalid box leaves the sensor's
            // previous setting in place.
            double numActiveGages = FloatingPoint.ConvertStringToDouble(cmbActiveGages.Text);
            if (!double.IsNaN(numActiveGages))
            {
                m_objSensor.SetSetting(SensorSettingType.BridgePOCL, numActiveGages);
            }

            double gageFactor = FloatingPoint.ConvertStringToDouble(txtGageFactor.Text);
            if (!double.IsNaN(gageFactor))
            {
                m_objSensor.SetSetting(SensorSettingType.GageFactor, gageFactor);
            }

            return bOk;
        }

        protected override void SetUnits(string strTechnicalUnits, string strElectricalUnits)
        {
            base.SetUnits(strTechnicalUnits, strElectricalUnits);
        }

        /// <summary>
        /// Reports LinearizationNone with CutOffCalculation and the data {0, sensitivity /
        /// ElectricalFactor}. GetStandardArray never returns null, so this always returns true.
        /// </summary>
        protected override bool GetLinearizationSettings(
            out SensorLinearizationType linearizationType,
            out Array linearizationData,
            out SensorLinConversionType linConversionType)
        {
            linearizationType = SensorLinearizationType.LinearizationNone;
            linearizationData = null;
            linConversionType = SensorLinConversionType.CutOffCalculation;

            List<double> StandDB = GetStandardArray(true);

            if (StandDB == null)
            {
                return false;
            }

            linearizationData = StandDB.ToArray();

            return true;
        }

        /// <summary>
        /// Passes straight to the base. Nothing here reads the incoming data back into the gage
        /// factor or active gages boxes.
        /// </summary>
        protected override bool SetLinearizationSettings(
            SensorLinearizationType linearizationType,
            Array linearizationData,
            SensorLinConversionType linConversionType)
        {
            return base.SetLinearizationSettings(linearizationType, linearizationData, linConversionType);
        }

        /// <summary>
        /// The graph gets the unscaled pair with the technical range and NaN electrical bounds. The
        /// bridge panel gets the same pair with the same bound, constant and excitation arguments
        /// that Apply uses, but without the ElectricalFactor division.
        /// </summary>
        internal override void UpdateGraph()
        {
            List<double> StandDB = GetStandardArray(false);

            // Instruct the bridge graph to update.
            pnlGraph.SetLinearizationSettings(
                SensorLinearizationType.LinearizationNone,
                StandDB,
                SensorLinConversionType.CutOffCalculation,
                m_dTechnicalRangeFrom,
                m_dTechnicalRangeTo,
                double.NaN,
                double.NaN,
                m_strElectricalUnits);

            // Instruct the bridge control to update.
            pnlBridgeCalc.CalcOverAllExitationAndGain(
                StandDB,
                Math.Max(Math.Abs(ConvertElectrical(m_dTechnicalRangeTo)), Math.Abs(ConvertElectrical(m_dTechnicalRangeFrom))),
                20,
                m_Owner.Excitation,
                m_Owner.MeasureExcitationInVolts);
        }

        /// <summary>
        /// Never returns null. Unparsed inputs reach the calculator as NaN, and the offset is
        /// always 0. For example, a result of 2000 µV/V becomes 2 mV/V and a multiplier of 0.5,
        /// while a sensitivity of 0 gives an infinite multiplier.
        /// </summary>
        private List<double> GetStandardArray(bool bUseElectricalFactor)
        {
            List<double> linData = new List<double>();

            double numActiveGages = FloatingPoint.ConvertStringToDouble(cmbActiveGages.Text);
            double gageFactor = FloatingPoint.ConvertStringToDouble(txtGageFactor.Text);

            BridgeCalculations.Calculator.CalculateSensitivityStrain(numActiveGages, gageFactor, 0, out double sensitivityMicroVperV);

            // Convert to mV/V.
            double sensitivityMilliVperV = sensitivityMicroVperV / 1000;

            // Reciprocate.
            double sensitivity = 1 / sensitivityMilliVperV;

            if (bUseElectricalFactor)
            {
                sensitivity /= ElectricalFactor;
            }

            linData.Add(0);
            linData.Add(sensitivity);

            return linData;
        }

        /// <summary>
        /// A null value keeps the 2FS default. A value that cannot be cast is reported through the
        /// assertion helper and also falls back to the default. The full bridge 6-wire and SCA
        /// types allow 1 gage and the dual half bridge allows 2. Every other type, including the
        /// fallback, allows 4 when excitation is measured in volts and 2 otherwise. The default
        /// list is then rebuilt against the new maximum.
        /// </summary>
        internal void SetActiveGagesMaximum(object objBridgeCompletionType)
        {
            CtrlChannelBridgeCompletionType e = CtrlChannelBridgeCompletionType.CtrlChannelBridgeCompletion2FS;

            try
            {
                if (objBridgeCompletionType != null)
                {
                    e = (CtrlChannelBridgeCompletionType)objBridgeCompletionType;
                }
            }
            catch (Exception ex)
            {
                // Any problems (e.g. InvalidCastException) and we'll assume the default (CtrlChannelBridgeCompletion2FS).
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            switch (e)
            {
                case CtrlChannelBridgeCompletionType.CtrlChannelBridgeCompletionFullBridge6Wire:
                case CtrlChannelBridgeCompletionType.CtrlChannelBridgeCompletionSCA:
                    cmbActiveGages.Maximum = 1;
                    break;

                case CtrlChannelBridgeCompletionType.CtrlChannelBridgeCompletionDualHalfBridge:
                    cmbActiveGages.Maximum = 2;
                    break;

                default:
                    cmbActiveGages.Maximum = (m_Owner.MeasureExcitationInVolts ? 4 : 2);
                    break;
            }

            this.AddDefaultBridgeFactors();
        }

        /// <summary>
        /// Add default bridge factors to combo box, but filter them first
        /// based upon the range of the combo box.
        /// </summary>
        private void AddDefaultBridgeFactors()
        {
            // The current value is read before Items.Clear so it can be restored afterwards. For
            // example, with a maximum of 2 the list becomes 1.0, 1.127, 1.30 and 2.0. A current
            // value of 3 is not in that list, so it is added as an extra item, and the combo's
            // Sorted setting places it in order.
            double dMaximum       = this.cmbActiveGages.Maximum;
            double originalGages  = this.cmbActiveGages.Value;

            this.cmbActiveGages.Items.Clear();

            foreach (double dVal in this.m_dDefaultValues)
            {
                if (dVal > dMaximum)
                {
                    break;
                }

                this.cmbActiveGages.Items.Add(dVal);
            }

            var obj = originalGages;
            if (!this.cmbActiveGages.Items.Contains(obj))
            {
                this.cmbActiveGages.Items.Add(originalGages);
            }

            this.cmbActiveGages.Value = originalGages;
        }

        /// <summary>
        /// An unparsable active gage count is rewritten as 0 and the graph is redrawn. Validation
        /// is never cancelled.
        /// </summary>
        private void cmbActiveGages_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double dActiveGages = FloatingPoint.ConvertStringToDouble(cmbActiveGages.Text);

            if (double.IsNaN(dActiveGages))
            {
                cmbActiveGages.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, lblBridgeFactor.Text).Trim();
            }

            UpdateGraph();
        }

        /// <summary>
        /// Same repair for the gage factor: unparsable text becomes 0, then the graph and bridge
        /// panel are redrawn.
        /// </summary>
        private void txtGageFactor_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double dGageFactor = FloatingPoint.ConvertStringToDouble(txtGageFactor.Text);

            if (double.IsNaN(dGageFactor))
            {
                txtGageFactor.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, lblGageFactor.Text).Trim();
            }

            UpdateGraph();
        }

        /// <summary>
        /// Fires on every text change, including the writes made in SetCurrentSensor.
        /// </summary>
        private void cmbActiveGages_TextChanged(object sender, System.EventArgs e)
        {
            base.TriggerInformationChanged();
        }

        private void txtGageFactor_TextChanged(object sender, System.EventArgs e)
        {
            base.TriggerInformationChanged();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Perception.Common.Formatters.DoubleUnitsFormatter doubleUnitsFormatter1 = new Perception.Common.Formatters.DoubleUnitsFormatter();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StrainGageLinearization));
            this.cmbActiveGages = new Perception.Controls.NumberLimitingComboBox();
            this.txtGageFactor = new System.Windows.Forms.TextBox();
            this.lblGageFactor = new System.Windows.Forms.Label();
            this.lblBridgeFactor = new System.Windows.Forms.Label();
            this.pnlBridgeCalc = new BridgeCalculations();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cmbActiveGages
            // 
            doubleUnitsFormatter1.KeepTrailingZeroes = false;
            doubleUnitsFormatter1.ShowNanAsEmpty = false;
            doubleUnitsFormatter1.SignificantDigits = 4;
            this.cmbActiveGages.Formatter = doubleUnitsFormatter1;
            this.cmbActiveGages.FormattingEnabled = true;
            resources.ApplyResources(this.cmbActiveGages, "cmbActiveGages");
            this.cmbActiveGages.Name = "cmbActiveGages";
            this.cmbActiveGages.Sorted = true;
            this.toolTip1.SetToolTip(this.cmbActiveGages, resources.GetString("cmbActiveGages.ToolTip"));
            this.cmbActiveGages.TextChanged += new System.EventHandler(this.cmbActiveGages_TextChanged);
            this.cmbActiveGages.Validating += new System.ComponentModel.CancelEventHandler(this.cmbActiveGages_Validating);
            // 
            // txtGageFactor
            // 
            resources.ApplyResources(this.txtGageFactor, "txtGageFactor");
            this.txtGageFactor.Name = "txtGageFactor";
            this.toolTip1.SetToolTip(this.txtGageFactor, resources.GetString("txtGageFactor.ToolTip"));
            this.txtGageFactor.TextChanged += new System.EventHandler(this.txtGageFactor_TextChanged);
            this.txtGageFactor.Validating += new System.ComponentModel.CancelEventHandler(this.txtGageFactor_Validating);
            // 
            // lblGageFactor
            // 
            resources.ApplyResources(this.lblGageFactor, "lblGageFactor");
            this.lblGageFactor.Name = "lblGageFactor";
            // 
            // lblBridgeFactor
            // 
            resources.ApplyResources(this.lblBridgeFactor, "lblBridgeFactor");
            this.lblBridgeFactor.Name = "lblBridgeFactor";
            // 
            // pnlBridgeCalc
            // 
            resources.ApplyResources(this.pnlBridgeCalc, "pnlBridgeCalc");
            this.pnlBridgeCalc.Name = "pnlBridgeCalc";
            // 
            // StrainGageLinearization
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlBridgeCalc);
            this.Controls.Add(this.cmbActiveGages);
            this.Controls.Add(this.txtGageFactor);
            this.Controls.Add(this.lblGageFactor);
            this.Controls.Add(this.lblBridgeFactor);
            this.Name = "StrainGageLinearization";
            this.Controls.SetChildIndex(this.lblBridgeFactor, 0);
            this.Controls.SetChildIndex(this.lblGageFactor, 0);
            this.Controls.SetChildIndex(this.txtGageFactor, 0);
            this.Controls.SetChildIndex(this.cmbActiveGages, 0);
            this.Controls.SetChildIndex(this.pnlBridgeCalc, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
