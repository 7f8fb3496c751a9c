/*
 * Shows a sensor's linear conversion as an offset and a multiplier in two text boxes, and moves
 * them to and from the two-element linearization data {offset, multiplier}.
 * SetLinearizationSettings reads incoming data either as an offset/multiplier pair or as two
 * points, turns it into an offset and slope, scales the multiplier by ElectricalFactor and writes
 * both into the boxes. GetLinearizationSettings reads the boxes back through GetStandardArray,
 * which divides by ElectricalFactor so the round trip gives back the stored value.
 * GetStandardArray also recomputes the electrical range fields, and UpdateGraph calls it first so
 * the graph always gets a range that matches the boxes.
 */
namespace Perception.Sheets.Sensors.Sections.Linearization
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Perception.Core.Conversion;
    using PerceptionCommon;

    internal class StandardLinearization : LinearizationBase
    {
        private System.ComponentModel.IContainer components;

        internal Label lblOffsetUnits;

        internal Label lblMultiplierUnits;

        private Label lblOffset;

        private Label lblMultiplier;

        protected internal TextBox txtMultiplier;

        protected internal TextBox txtOffset;

        private ToolTip toolTip1;

        public StandardLinearization()
            : this(null)
        {
        }

        /// <summary>
        /// Electrical range drawn on the graph. The defaults of -10 to +10 hold only until
        /// GetStandardArray first succeeds and recomputes them from the technical range, offset and
        /// multiplier.
        /// </summary>
        protected double m_dElectricalRangeFrom = -10;

        protected double m_dElectricalRangeTo = +10;

        public StandardLinearization(TransducerCharacteristicsUserControl Owner)
            : base(Owner)
        {
            InitializeComponent();
        }

        internal override void SetTechnicalUnits(string strTechnical)
        {
            base.SetTechnicalUnits(strTechnical);
            SetUnits();
        }

        /// <summary>
        /// Rebuilds both unit labels from the current technical and electrical units, then rewrites
        /// the offset text with the new offset label and passes the multiplier text to the owner's
        /// conversion with the new multiplier label.
        /// </summary>
        private void SetUnits()
        {
            // With technical units "bar" and electrical units "V", the multiplier label reads "bar
            // / V".
            lblMultiplierUnits.Text = m_strTechnicalunits + " / " + m_strElectricalUnits;

            double dOffset = FloatingPoint.ConvertStringToDouble(txtOffset.Text);

            // An empty or unparsable offset is rewritten as 0 rather than left blank.
            if (double.IsNaN(dOffset))
            {
                dOffset = 0;
            }

            lblOffsetUnits.Text = m_strTechnicalunits;
            txtOffset.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dOffset, 7, lblOffsetUnits.Text).Trim();

            this.txtMultiplier.Text = TransducerCharacteristicsUserControl.ConvertValueToNewUnits(this.txtMultiplier.Text, this.lblMultiplierUnits.Text);
        }

        protected override void SetUnits(string strTechnicalUnits, string strElectricalUnits)
        {
            base.SetUnits(strTechnicalUnits, strElectricalUnits);
            SetUnits();
        }

        /// <summary>
        /// Writes the value into the offset box and redraws the graph. The text change also raises
        /// the information-changed notification through txtOffset_TextChanged.
        /// </summary>
        internal virtual void SetOffset(double dOffset)
        {
            txtOffset.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dOffset, 7, lblOffsetUnits.Text).Trim();
            UpdateGraph();
        }

        internal virtual void SetMultiplier(double dMultiplier)
        {
            txtMultiplier.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dMultiplier, 7, lblMultiplierUnits.Text).Trim();
            UpdateGraph();
        }

        /// <summary>
        /// Draws the unscaled pair (no ElectricalFactor division). If there is no sensor or either
        /// box fails to parse, the list passed is null and the electrical range keeps its previous
        /// values.
        /// </summary>
        internal override void UpdateGraph()
        {
            List<double> StandDB = GetStandardArray(false);
            pnlGraph.SetLinearizationSettings(
                SensorLinearizationType.LinearizationNone,
                StandDB,
                SensorLinConversionType.ConversionFactorOffset,
                ConvertElectrical(m_dTechnicalRangeFrom),
                ConvertElectrical(m_dTechnicalRangeTo),
                m_dElectricalRangeFrom,
                m_dElectricalRangeTo,
                m_strElectricalUnits);
        }

        /// <summary>
        /// Always reports LinearizationNone with ConversionFactorOffset and the data {offset,
        /// multiplier / ElectricalFactor}. Returns false, with the data left null, when there is no
        /// sensor or either box cannot be parsed.
        /// </summary>
        protected override bool GetLinearizationSettings(
            out SensorLinearizationType linearizationType,
            out Array linearizationData,
            out SensorLinConversionType linConversionType)
        {
            linearizationType = SensorLinearizationType.LinearizationNone;
            linearizationData = null;
            linConversionType = SensorLinConversionType.ConversionFactorOffset;
            List<double> StandDB = GetStandardArray(true);

            if (StandDB == null)
            {
                return false;
            }

            linearizationData = StandDB.ToArray();

            return true;
        }

        protected override bool SetLinearizationSettings(SensorLinearizationType linearizationType, Array linearizationData, SensorLinConversionType linConversionType)
        {
            // Only null data is passed on to the base. Any non-null data is accepted and
            // overwrites both boxes; when no branch below matches, they become offset 0 and
            // multiplier 1 × ElectricalFactor.
            if (linearizationData != null)
            {
                // Read mulitplier and offset from linearization data.
                double dOffset = 0;
                double dMultiplier = 1;
                List<double> StandDB = new List<double>();

                // from 1 to 1 type...
                if ((linearizationType == SensorLinearizationType.LinearizationNone
                     && linConversionType == SensorLinConversionType.RawCodeToPhysicalOffsetAndMultiplier)
                    || linConversionType == SensorLinConversionType.ConversionFactorOffset)
                {
                    // Fewer than two elements, or elements not boxed as double, leave the defaults
                    // of 0 and 1.
                    if (linearizationData.Length >= 2)
                    {
                        var v = linearizationData.GetValue(0);
                        dOffset = v is double vd ? vd : 0;

                        var v1 = linearizationData.GetValue(1);
                        dMultiplier = v1 is double vd2 ? vd2 : 1;
                    }
                }

                // two point type...
                if ((linearizationType == SensorLinearizationType.LinearizationNone
                     && linConversionType == SensorLinConversionType.RawCodeToPhysicalCalculation)
                    || (linearizationType == SensorLinearizationType.LinearizationTwoPoint
                        && linConversionType == SensorLinConversionType.PhysicalCalculationDirect))
                {
                    // Converts two points to slope and intercept. For example, (1,3) and (3,7)
                    // give a multiplier of 4 / 2 = 2 and an offset of 3 - 2 × 1 = 1. A missing or
                    // non-double value, or equal x values, keeps the defaults of 0 and 1.
                    if (linearizationData.Length >= 4)
                    {
                        double x1 = double.NaN, y1 = double.NaN, x2 = double.NaN, y2 = double.NaN;

                        var v = linearizationData.GetValue(0);
                        x1 = v is double vd ? vd : double.NaN;
                        v = linearizationData.GetValue(1);
                        y1 = v is double vd1 ? vd1 : double.NaN;
                        v = linearizationData.GetValue(2);
                        x2 = v is double vd2 ? vd2 : double.NaN;
                        v = linearizationData.GetValue(3);
                        y2 = v is double vd3 ? vd3 : double.NaN;

                        if (!double.IsNaN(x1) && !double.IsNaN(y1) && !double.IsNaN(x2) && !double.IsNaN(y2)
                            && x2 - x1
                            != 0)
                        {
                            dMultiplier = (y2 - y1) / (x2 - x1);
                            dOffset = y1 - dMultiplier * x1;
                        }
                    }
                }

                // Multiply the conversion factor by electrical units..
                dMultiplier *= ElectricalFactor;

                // Set the offset and the multiplier.
                SetOffset(dOffset);
                SetMultiplier(dMultiplier);

                // Returns true whether or not either branch matched the data.
                return true; // Exit.
            }

            return base.SetLinearizationSettings(linearizationType, linearizationData, linConversionType);
        }

        /// <summary>
        /// Parses both boxes and returns null when there is no sensor or either value is NaN. When
        /// bUseElectricalFactor is set, the multiplier is divided by ElectricalFactor, which undoes
        /// the scaling applied in SetLinearizationSettings.
        /// </summary>
        internal List<double> GetStandardArray(bool bUseElectricalFactor)
        {
            if (m_objSensor == null)
            {
                return null;
            }

            double dOffset = FloatingPoint.ConvertStringToDouble(txtOffset.Text);

            if (double.IsNaN(dOffset))
            {
                return null;
            }

            double dMultiplier = FloatingPoint.ConvertStringToDouble(txtMultiplier.Text);

            if (double.IsNaN(dMultiplier))
            {
                return null;
            }

            if (bUseElectricalFactor)
            {
                dMultiplier /= ElectricalFactor;
            }

            List<double> StandDB = new List<double>();
            StandDB.Add(dOffset);
            StandDB.Add(dMultiplier);

            // Inverts technical = offset + multiplier × electrical, using the multiplier after any
            // division. For example, a technical range of 0..100 with offset 0 and multiplier 10
            // gives 0..10. A multiplier of 0 makes both bounds infinite or NaN.
            m_dElectricalRangeFrom = (m_dTechnicalRangeFrom - dOffset) / dMultiplier;
            m_dElectricalRangeTo = (m_dTechnicalRangeTo - dOffset) / dMultiplier;

            return StandDB;
        }

        /// <summary>
        /// Rewrites an unparsable offset as 0 and redraws the graph. It never sets e.Cancel, so
        /// focus always moves on.
        /// </summary>
        private void txtOffset_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double dOffset = FloatingPoint.ConvertStringToDouble(txtOffset.Text);

            if (double.IsNaN(dOffset))
            {
                txtOffset.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, lblOffsetUnits.Text).Trim();
            }

            UpdateGraph();
        }

        /// <summary>
        /// Fires on every text change, including those made by SetOffset, SetMultiplier and
        /// SetUnits.
        /// </summary>
        private void txtOffset_TextChanged(object sender, System.EventArgs e)
        {
            base.TriggerInformationChanged();
        }

        private void txtMultiplier_TextChanged(object sender, System.EventArgs e)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StandardLinearization));
            this.lblOffsetUnits = new System.Windows.Forms.Label();
            this.lblMultiplierUnits = new System.Windows.Forms.Label();
            this.txtOffset = new System.Windows.Forms.TextBox();
            this.txtMultiplier = new System.Windows.Forms.TextBox();
            this.lblOffset = new System.Windows.Forms.Label();
            this.lblMultiplier = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblOffsetUnits
            // 
            resources.ApplyResources(this.lblOffsetUnits, "lblOffsetUnits");
            this.lblOffsetUnits.AutoEllipsis = true;
            this.lblOffsetUnits.Name = "lblOffsetUnits";
            // 
            // lblMultiplierUnits
            // 
            resources.ApplyResources(this.lblMultiplierUnits, "lblMultiplierUnits");
            this.lblMultiplierUnits.AutoEllipsis = true;
            this.lblMultiplierUnits.Name = "lblMultiplierUnits";
            // 
            // txtOffset
            // 
            resources.ApplyResources(this.txtOffset, "txtOffset");
            this.txtOffset.Name = "txtOffset";
            this.toolTip1.SetToolTip(this.txtOffset, resources.GetString("txtOffset.ToolTip"));
            this.txtOffset.TextChanged += new System.EventHandler(this.txtOffset_TextChanged);
            this.txtOffset.Validating += new System.ComponentModel.CancelEventHandler(this.txtOffset_Validating);
            // 
            // txtMultiplier
            // 
            resources.ApplyResources(this.txtMultiplier, "txtMultiplier");
            this.txtMultiplier.Name = "txtMultiplier";
            this.toolTip1.SetToolTip(this.txtMultiplier, resources.GetString("txtMultiplier.ToolTip"));
            this.txtMultiplier.TextChanged += new System.EventHandler(this.txtMultiplier_TextChanged);
            // 
            // lblOffset
            // 
            resources.ApplyResources(this.lblOffset, "lblOffset");
            this.lblOffset.Name = "lblOffset";
            // 
            // lblMultiplier
            // 
            resources.ApplyResources(this.lblMultiplier, "lblMultiplier");
            this.lblMultiplier.Name = "lblMultiplier";
            // 
            // StandardLinearization
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblOffsetUnits);
            this.Controls.Add(this.lblMultiplierUnits);
            this.Controls.Add(this.txtOffset);
            this.Controls.Add(this.txtMultiplier);
            this.Controls.Add(this.lblOffset);
            this.Controls.Add(this.lblMultiplier);
            this.Name = "StandardLinearization";
            this.Controls.SetChildIndex(this.lblMultiplier, 0);
            this.Controls.SetChildIndex(this.lblOffset, 0);
            this.Controls.SetChildIndex(this.txtMultiplier, 0);
            this.Controls.SetChildIndex(this.txtOffset, 0);
            this.Controls.SetChildIndex(this.lblMultiplierUnits, 0);
            this.Controls.SetChildIndex(this.lblOffsetUnits, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
