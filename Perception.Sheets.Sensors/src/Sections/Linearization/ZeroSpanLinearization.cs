/*
 * A Windows Forms panel, derived from LinearizationBase, edits a linear sensor conversion as two
 * text boxes, zero and sensitivity, in electrical units. GetStandardArray turns the box values
 * into an [offset, multiplier] list. GetLinearizationSettings stores that list, and UpdateGraph
 * passes it to the graph panel. SetLinearizationSettings does the reverse and writes box text from
 * stored data. All of these read shared base state: m_objSensor, the technical range ends,
 * ElectricalFactor and the unit strings. The validators keep each box numeric and redraw the
 * graph, and every text change raises TriggerInformationChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.SensorManagement;
using Perception.Sheets.Sensors.Properties;
using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    /// <summary>
    /// Zero and sensitivity panel. It is stored as a two-value linear array [offset, multiplier],
    /// converting electrical to physical.
    /// </summary>
    internal class ZeroSpanLinearization : LinearizationBase
    {
        /// <summary>
        /// Owns toolTip1 and is disposed with it in Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The unit labels' text is also passed as the unit argument when box values are formatted
        /// or converted, so it affects the shown numbers and not just the captions.
        /// </summary>
        internal Label lblZeroUnits;
        internal Label lblSensitivityUnits;
        internal TextBox txtZero;
        internal TextBox txtSensitivity;
        private Label labelZero;
        private Label labelSensitivity;
        private ToolTip toolTip1;

        /// <summary>
        /// Chains to the owner constructor with a null owner.
        /// </summary>
        public ZeroSpanLinearization() : this(null)
        {
        }

        public ZeroSpanLinearization(TransducerCharacteristicsUserControl Owner)
            : base(Owner)
        {
            this.InitializeComponent();

            // The base's excitation check box is hidden on this panel, and nothing in this class
            // reads it.
            this.chkUseExcitation.Visible = false;

            this.lblLinearizationComment.Text = Resources.LinearizationComment_electrNotIsPhys;
            this.lblLinearizationComment_Bold.Text = Resources.IDS_LIN_ZERO_SPAN_FORMULA;

            this.lblLinearizationComment.Visible = true;
            this.lblLinearizationComment_Bold.Visible = true;
        }

        internal override void SetTechnicalUnits(string strTechnical)
        {
            base.SetTechnicalUnits(strTechnical);

            // A unit change relabels the boxes, reformats their values and redraws the graph.
            this.SetUnitsAndTexts();
        }

        /// <summary>
        /// Both unit labels take the electrical units, and this happens before the conversions
        /// because each conversion reads its label's text as the target unit.
        /// </summary>
        protected virtual void SetUnitsAndTexts()
        {
            this.lblZeroUnits.Text = this.m_strElectricalUnits;
            this.lblSensitivityUnits.Text = this.m_strElectricalUnits;

            this.txtZero.Text = TransducerCharacteristicsUserControl.ConvertValueToNewUnits(this.txtZero.Text, this.lblZeroUnits.Text);
            this.txtSensitivity.Text = TransducerCharacteristicsUserControl.ConvertValueToNewUnits(this.txtSensitivity.Text, this.lblSensitivityUnits.Text);

            this.UpdateGraph();
        }

        /// <summary>
        /// The type and conversion outputs are set even on failure. Only linearizationData stays
        /// null when false is returned. The stored multiplier is divided by ElectricalFactor.
        /// </summary>
        protected override bool GetLinearizationSettings(out SensorLinearizationType linearizationType, out Array linearizationData, out SensorLinConversionType linConversionType)
        {
            linearizationType = SensorLinearizationType.SensorLinearizationTypeInterpolationLinear;
            linearizationData = null;
            linConversionType = SensorLinConversionType.SensorLinConversionFromElectricalToPhysical;

            List<double> dats = this.GetStandardArray(true);

            if (dats == null)
            {
                return false;
            }

            linearizationData = dats.ToArray();
            return true;
        }

        protected override bool SetLinearizationSettings(SensorLinearizationType linearizationType, Array linearizationData, SensorLinConversionType linConversionType)
        {
            if (linearizationData != null)
            {
                // NaN marks a value that could not be read, and every later step tests for it.
                double dOffset = double.NaN;
                double dMultiplier = double.NaN;
                // Two layouts are accepted. Either [offset, multiplier] is read as is, or four
                // transfer points [technical from, electrical from, technical to, electrical to]
                // are turned into slope and intercept. Points (0, 0) and (100, 10) give multiplier
                // 10 and offset 0.
                if (((linearizationType == SensorLinearizationType.SensorLinearizationTypeInterpolationLinear) &&
                    (linConversionType == SensorLinConversionType.SensorLinConversionFromElectricalToPhysical)) ||
                    (linConversionType == SensorLinConversionType.SensorLinConversionFromPhysicalToElectrical))
                {
                    // With fewer than two entries, both values stay NaN and the method returns
                    // false without touching the boxes.
                    if (linearizationData.Length >= 2)
                    {
                        object oTmp = linearizationData.GetValue(0);
                        // Only a boxed double is accepted, so an entry of any other numeric type
                        // counts as unreadable.
                        dOffset = (oTmp is double) ? (double)oTmp : double.NaN;

                        oTmp = linearizationData.GetValue(1);
                        dMultiplier = (oTmp is double) ? (double)oTmp : double.NaN;
                    }
                }
                else
                {
                    if (((linearizationType == SensorLinearizationType.SensorLinearizationTypeInterpolationLinear) &&
                        (linConversionType == SensorLinConversionType.SensorLinConversionFromElectricalToPhysicalUsingTransferPoints)) ||
                        ((linearizationType == SensorLinearizationType.SensorLinearizationTypePolynomialWithTransferPointsLinear) &&
                        (linConversionType == SensorLinConversionType.SensorLinConversionFromPhysicalToElectricalUsingTransferPoints)))
                    {
                        // Transfer-point data shorter than four entries leaves both values NaN.
                        if (linearizationData.Length >= 4)
                        {
                            double dTmpTechnicalRangeFrom = double.NaN;
                            double dTmpElectricalRangeFrom = double.NaN;
                            double dTmpTechnicalRangeTo = double.NaN;
                            double dTmpElectricalRangeTo = double.NaN;

                            object oTmp = linearizationData.GetValue(0);
                            dTmpTechnicalRangeFrom = (oTmp is double) ? (double)oTmp : double.NaN;

                            oTmp = linearizationData.GetValue(1);
                            dTmpElectricalRangeFrom = (oTmp is double) ? (double)oTmp : double.NaN;

                            oTmp = linearizationData.GetValue(2);
                            dTmpTechnicalRangeTo = (oTmp is double) ? (double)oTmp : double.NaN;

                            oTmp = linearizationData.GetValue(3);
                            dTmpElectricalRangeTo = (oTmp is double) ? (double)oTmp : double.NaN;

                            // If any of the four points is unreadable, nothing is derived.
                            if (!(double.IsNaN(dTmpTechnicalRangeFrom) || double.IsNaN(dTmpElectricalRangeFrom) || double.IsNaN(dTmpTechnicalRangeTo) || double.IsNaN(dTmpElectricalRangeTo)))
                            {
                                // Equal electrical ends would divide by zero. The values stay NaN,
                                // the boxes are not touched and false is returned.
                                if ((dTmpElectricalRangeTo - dTmpElectricalRangeFrom) != 0.0)
                                {
                                    dMultiplier = (dTmpTechnicalRangeTo - dTmpTechnicalRangeFrom) / (dTmpElectricalRangeTo - dTmpElectricalRangeFrom);
                                    dOffset = dTmpTechnicalRangeFrom - (dMultiplier * dTmpElectricalRangeFrom);
                                }
                            }
                        }
                    }
                }                
                double dTmpZero = double.NaN;
                double dTmpSensitivity = double.NaN;
                if (!(double.IsNaN(dOffset) || double.IsNaN(dMultiplier)))
                {
                    // Scaling by ElectricalFactor undoes the division applied in
                    // GetStandardArray(true), so the boxes show unscaled values.
                    dMultiplier = dMultiplier * this.ElectricalFactor;
                    // Offset -5 with multiplier 10 gives zero 0.5, which inverts the
                    // GetStandardArray example. A multiplier of 0 gives an infinite zero for a
                    // nonzero offset, and NaN (box left as is) for offset 0.
                    dTmpZero = (-dOffset) / dMultiplier;
                    // Without both range ends only the zero box is updated, and the method returns
                    // false.
                    if (!(double.IsNaN(this.m_dTechnicalRangeFrom) || double.IsNaN(this.m_dTechnicalRangeTo)))
                    {
                        // If the converted range ends are -50 and 100 and the scaled multiplier is
                        // 10, the sensitivity is 100 / 10 = 10. The larger absolute end is used,
                        // so the sign of the range does not matter.
                        dTmpSensitivity = Math.Max(Math.Abs(this.ConvertElectrical(this.m_dTechnicalRangeTo)), Math.Abs(this.ConvertElectrical(this.m_dTechnicalRangeFrom))) / dMultiplier;
                    }
                }

                if (!double.IsNaN(dTmpZero))
                {
                    // The zero box can be rewritten here even when the sensitivity step fails and
                    // false is returned.
                    this.txtZero.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dTmpZero, 7, this.lblZeroUnits.Text).Trim();
                }

                if (!double.IsNaN(dTmpSensitivity))
                {
                    this.txtSensitivity.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dTmpSensitivity, 7, this.lblSensitivityUnits.Text).Trim();
                }

                // True only when both boxes received new values.
                return !(double.IsNaN(dTmpZero) || double.IsNaN(dTmpSensitivity));
            }
            // Null data is passed to the base unchanged.
            return base.SetLinearizationSettings(linearizationType, linearizationData, linConversionType);            
        }

        protected override void InitControl(bool bForce)
        {
            base.InitControl(bForce);

            // Clears both boxes, then runs the validators. They turn empty text into 0 and redraw
            // the graph, so the boxes never stay blank.
            if (bForce || (this.m_objSensor == null))
            {
                this.txtSensitivity.Text = string.Empty;
                this.txtZero.Text = string.Empty;
                // One args object serves both calls, and neither validator sets Cancel.
                CancelEventArgs e = new CancelEventArgs();
                this.txtZero_Validating(this.txtZero, e);
                this.txtSensitivity_Validating(this.txtSensitivity, e);
            }
        }

        protected override void SetNewMeasurementChannel()
        {
            // No action required
        }

        /// <summary>
        /// Passing false keeps the multiplier unscaled by ElectricalFactor. If no sensor is set or
        /// a box does not parse, the list passed on is null.
        /// </summary>
        internal override void UpdateGraph()
        {
            List<double> dats = this.GetStandardArray(false);
            this.pnlGraph.SetLinearizationSettings(SensorLinearizationType.SensorLinearizationTypeInterpolationLinear, dats, SensorLinConversionType.SensorLinConversionFromElectricalToPhysical, this.ConvertElectrical(this.m_dTechnicalRangeFrom), this.ConvertElectrical(this.m_dTechnicalRangeTo), double.NaN, double.NaN, this.m_strElectricalUnits);
        }

        /// <summary>
        /// Only forwards to the base. Unlike SetTechnicalUnits, it does not relabel or reformat the
        /// boxes.
        /// </summary>
        protected override void SetUnits(string strTechnicalUnits, string strElectricalUnits)
        {
            base.SetUnits(strTechnicalUnits, strElectricalUnits);
        }

        /// <summary>
        /// Builds [offset, multiplier] from the boxes. With range ends -50 and 100, sensitivity 10
        /// and zero 0.5, the multiplier is 100 / 10 = 10 and the offset is -10 * 0.5 = -5. Returns
        /// null when there is no sensor or either box does not parse. A sensitivity of 0 gives an
        /// infinite multiplier rather than an exception.
        /// </summary>
        internal List<double> GetStandardArray(bool bUseElectricalFactor)
        {            
            if (this.m_objSensor == null)
            {
                return null;
            }

            double dTmpZero = FloatingPoint.ConvertStringToDouble(this.txtZero.Text);
            if (double.IsNaN(dTmpZero))
            {
                return null;
            }
            
            double dTmpSensitivity = FloatingPoint.ConvertStringToDouble(this.txtSensitivity.Text);
            if (double.IsNaN(dTmpSensitivity))
            {
                return null;
            }

            // Absolute values are used, so range ends -50 and 100 give a full scale of 100
            // whatever their signs.
            double dMultiplierNew = Math.Max(Math.Abs(this.m_dTechnicalRangeTo), Math.Abs(this.m_dTechnicalRangeFrom)) / dTmpSensitivity;

            if (bUseElectricalFactor)
            {
                // Only data that gets stored is divided by ElectricalFactor. The graph and divider
                // calculations pass false.
                dMultiplierNew = dMultiplierNew / this.ElectricalFactor;
            }

            List<double> dats = new List<double>();
            // Order matters: the offset is first and the multiplier second, which is how
            // SetLinearizationSettings reads the list back.
            dats.Add(-dMultiplierNew * dTmpZero);
            dats.Add(dMultiplierNew);

            return dats;
        }

        #region Events

        /// <summary>
        /// Cancel is never set, so focus can always leave the box. The text is rewritten in
        /// normalized form and the graph follows the new value.
        /// </summary>
        private void txtSensitivity_Validating(object sender, CancelEventArgs e)
        {
            double dTmp = FloatingPoint.ConvertStringToDouble(this.txtSensitivity.Text);
            // Text that cannot be parsed becomes 0, so a box always holds a number after losing
            // focus.
            if (double.IsNaN(dTmp))
            {
                dTmp = 0.0;
            }
            this.txtSensitivity.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dTmp, 7, this.lblSensitivityUnits.Text).Trim();
            this.UpdateGraph();
        }

        /// <summary>
        /// Same rule as the sensitivity box, formatted with the zero units label.
        /// </summary>
        private void txtZero_Validating(object sender, CancelEventArgs e)
        {
            double dTmp = FloatingPoint.ConvertStringToDouble(this.txtZero.Text);
            if (double.IsNaN(dTmp))
            {
                dTmp = 0.0;
            }
            this.txtZero.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dTmp, 7, this.lblZeroUnits.Text).Trim();
            this.UpdateGraph();
        }

        /// <summary>
        /// Also fires for every Text set made in code in this class, not only for user edits.
        /// </summary>
        private void txtZero_TextChanged(object sender, EventArgs e)
        {
            this.TriggerInformationChanged();
        }

        /// <summary>
        /// Like the zero box, this fires for code-made text changes as well as user edits.
        /// </summary>
        private void txtSensitivity_TextChanged(object sender, EventArgs e)
        {
            this.TriggerInformationChanged();
        }

        #endregion Events

        /// <summary>
        /// Releases components, and with it toolTip1, before the base clean-up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, text and tooltips come from the class's resources. Each box gets its TextChanged
        /// and Validating handlers here. Moving each new control to index 0 puts all six ahead of
        /// the base controls in the z-order, with lblZeroUnits frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ZeroSpanLinearization));
            this.lblZeroUnits = new Label();
            this.lblSensitivityUnits = new Label();
            this.txtZero = new TextBox();
            this.txtSensitivity = new TextBox();
            this.labelZero = new Label();
            this.labelSensitivity = new Label();
            this.toolTip1 = new ToolTip(this.components);

            this.SuspendLayout();
            // 
            // lblZeroUnits
            // 
            resources.ApplyResources(this.lblZeroUnits, "lblZeroUnits");
            this.lblZeroUnits.AutoEllipsis = true;
            this.lblZeroUnits.Name = "lblZeroUnits";
            // 
            // lblSensitivityUnits
            // 
            resources.ApplyResources(this.lblSensitivityUnits, "lblSensitivityUnits");
            this.lblSensitivityUnits.AutoEllipsis = true;
            this.lblSensitivityUnits.Name = "lblSensitivityUnits";
            // 
            // txtZero
            // 
            resources.ApplyResources(this.txtZero, "txtZero");
            this.txtZero.Name = "txtZero";
            this.toolTip1.SetToolTip(this.txtZero, resources.GetString("txtZero.ToolTip"));
            this.txtZero.TextChanged += new EventHandler(this.txtZero_TextChanged);
            this.txtZero.Validating += new CancelEventHandler(this.txtZero_Validating);
            // 
            // txtSensitivity
            // 
            resources.ApplyResources(this.txtSensitivity, "txtSensitivity");
            this.txtSensitivity.Name = "txtSensitivity";
            this.toolTip1.SetToolTip(this.txtSensitivity, resources.GetString("txtSensitivity.ToolTip"));
            this.txtSensitivity.TextChanged += new EventHandler(this.txtSensitivity_TextChanged);
            this.txtSensitivity.Validating += new CancelEventHandler(this.txtSensitivity_Validating);
            // 
            // labelZero
            // 
            resources.ApplyResources(this.labelZero, "labelZero");
            this.labelZero.Name = "labelZero";
            // 
            // labelSensitivity
            // 
            resources.ApplyResources(this.labelSensitivity, "labelSensitivity");
            this.labelSensitivity.Name = "labelSensitivity";
            // 
            // ZeroSpanLinearization
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.lblZeroUnits);
            this.Controls.Add(this.lblSensitivityUnits);
            this.Controls.Add(this.txtZero);
            this.Controls.Add(this.txtSensitivity);
            this.Controls.Add(this.labelZero);
            this.Controls.Add(this.labelSensitivity);
            this.Name = "ZeroSpanLinearization";
            this.Controls.SetChildIndex(this.labelSensitivity, 0);
            this.Controls.SetChildIndex(this.labelZero, 0);
            this.Controls.SetChildIndex(this.txtSensitivity, 0);
            this.Controls.SetChildIndex(this.txtZero, 0);
            this.Controls.SetChildIndex(this.lblSensitivityUnits, 0);
            this.Controls.SetChildIndex(this.lblZeroUnits, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
