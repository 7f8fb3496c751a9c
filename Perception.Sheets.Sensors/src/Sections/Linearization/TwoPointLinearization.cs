/*
 * Edits a two-point linear calibration: boxes X1 and X2 hold electrical values, and Y1 and Y2 hold
 * the matching technical values. GetStandardArray parses the boxes into the list [X1, Y1, X2, Y2],
 * which GetLinearizationSettings hands out and UpdateGraph draws. SetLinearizationSettings goes
 * the other way and fills the boxes from a stored four-value array or from an offset and gain. X
 * values are multiplied by ElectricalFactor on the way out and divided by it on the way in. Every
 * box edit calls the virtual TwoPointValueChanged, which derived forms extend, and validating a
 * box redraws the graph.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Resources;

using PerceptionCommon;
using Perception.Core;
using Perception.Core.Conversion;
using Perception.SensorManagement;
using Perception.Sheets.Sensors.Properties;


namespace Perception.Sheets.Sensors.Sections.Linearization
{
	/// <summary>
	/// Summary description for TwoPointLinearization.
	/// </summary>
	internal partial class TwoPointLinearization : LinearizationBase
	{
		#region Constructor
		
		public TwoPointLinearization() : this (null)
		{
		}

		public TwoPointLinearization (TransducerCharacteristicsUserControl Owner) : base(Owner)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			chkUseExcitation.Visible = false;
			lblLinearizationComment.Text = Resources.IDS_LIN_TWO_POINT_TEXT;
			lblLinearizationComment_Bold.Text = string.Empty;
			lblLinearizationComment.Visible = true;
			lblLinearizationComment_Bold.Visible = false;
		}

		#endregion Constructor

		#region Base Members
		internal override void SetTechnicalUnits (string strTechnical)
		{
			base.SetTechnicalUnits (strTechnical);
			// The Y labels and texts follow the technical unit; the X boxes follow the electrical
			// unit through SetUnits.
			lblY1Unit.Text = m_strTechnicalunits;
			lblY2Unit.Text = m_strTechnicalunits;
			txtY1.Text = TransducerCharacteristicsUserControl.ConvertValueToNewUnits (txtY1.Text, m_strTechnicalunits);
			txtY2.Text = TransducerCharacteristicsUserControl.ConvertValueToNewUnits (txtY2.Text, m_strTechnicalunits);
		}

		protected override bool GetLinearizationSettings (out PerceptionCommon.SensorLinearizationType linearizationType, out System.Array linearizationData, out PerceptionCommon.SensorLinConversionType linConversionType)
		{
			// Type and conversion always stay None, so only the data array carries the
			// calibration, with X scaled by ElectricalFactor. The method returns false with null
			// data when no sensor is set or any box fails to parse.
			linearizationType = PerceptionCommon.SensorLinearizationType.eSensorLinearizationType_None;
			linearizationData = null;
			linConversionType = PerceptionCommon.SensorLinConversionType.eSensorLinConversionType_None;

			System.Collections.Generic.List<double> standard = GetStandardArray (true);
			if (standard == null)
				return false;

			linearizationData = standard.ToArray();
			return true;
		}
		
		protected override bool SetLinearizationSettings (PerceptionCommon.SensorLinearizationType linearizationType, Array linearizationData, PerceptionCommon.SensorLinConversionType linConversionType)
		{
			if (linearizationData == null)
				return base.SetLinearizationSettings (linearizationType, linearizationData, linConversionType);

			double dArithmeticOffset = double.NaN;
			double dArithmeticGain = double.NaN;
			double dFrom = double.NaN;
			double dTo = double.NaN;

			// A None/None or User/User array is read as the four points directly. Any entry that
			// is not a double becomes NaN, and the method then reports failure.
			if ((linearizationType == PerceptionCommon.SensorLinearizationType.eSensorLinearizationType_None && linConversionType == PerceptionCommon.SensorLinConversionType.eSensorLinConversionType_None) || (linearizationType == PerceptionCommon.SensorLinearizationType.eSensorLinearizationType_User && linConversionType == PerceptionCommon.SensorLinConversionType.eSensorLinConversionType_User))
			{
				if (linearizationData.Length >= 4)
				{
					//Linearization array already contains values

					object oValue = linearizationData.GetValue (0);
					// These locals hold X1, Y1, X2 and Y2 in that order, matching
					// GetStandardArray.
					dArithmeticOffset = oValue is double ? (double)oValue : double.NaN;
					oValue = linearizationData.GetValue (1);
					dArithmeticGain = oValue is double ? (double)oValue : double.NaN;
					oValue = linearizationData.GetValue (2);
					dFrom = oValue is double ? (double)oValue : double.NaN;
					oValue = linearizationData.GetValue (3);
					dTo = oValue is double ? (double)oValue : double.NaN;
				}
			}

			// For a Default or Auto conversion, the first two entries are an offset and a gain.
			// The points are rebuilt at both ends of the technical range by solving Y = offset +
			// gain * X for X.
			if ((linearizationType == PerceptionCommon.SensorLinearizationType.eSensorLinearizationType_None && linConversionType == PerceptionCommon.SensorLinConversionType.eSensorLinConversionType_Default) || linConversionType == PerceptionCommon.SensorLinConversionType.eSensorLinConversionType_Auto)
			{
				if (linearizationData.Length >= 2)
				{
					//Only offset and gain have to be calculated
					object oValue = linearizationData.GetValue (0);
					double dOffset = oValue is double ? (double)oValue : double.NaN;
					oValue = linearizationData.GetValue (1);
					double dGain = oValue is double ? (double)oValue : double.NaN;

					if (!double.IsNaN (dOffset) && !double.IsNaN (dGain))
					{
						// Example: offset 0, gain 2 and range ends converting to 0 and 10 give the
						// points (0, 0) and (5, 10) before the ElectricalFactor division. A zero
						// gain makes X infinite or NaN.
						dArithmeticGain = ConvertElectrical (m_dTechnicalRangeFrom);
						dArithmeticOffset = (dArithmeticGain - dOffset) / dGain;

						dTo = ConvertElectrical (m_dTechnicalRangeTo);
						dFrom = (dTo - dOffset) / dGain;
					}
				}
			}

			// The boxes are written only when all four values are known. Each write raises
			// TextChanged and so TwoPointValueChanged.
			if (!double.IsNaN (dArithmeticOffset) && !double.IsNaN (dArithmeticGain) && !double.IsNaN (dFrom) && !double.IsNaN (dTo))
			{
				//Got all values
				dArithmeticOffset /= ElectricalFactor;
				// Undoes the scaling that GetStandardArray(true) applied, so the boxes show
				// unscaled values.
				dFrom /= ElectricalFactor;
				
				txtX1.Text = FloatingPoint.ConvertDoubleToStringTrimmed (dArithmeticOffset, 7, m_strElectricalUnits).Trim();
				txtY1.Text = FloatingPoint.ConvertDoubleToStringTrimmed (dArithmeticGain, 7, m_strTechnicalunits).Trim();
				txtX2.Text = FloatingPoint.ConvertDoubleToStringTrimmed (dFrom, 7, m_strElectricalUnits).Trim();
				txtY2.Text = FloatingPoint.ConvertDoubleToStringTrimmed (dTo, 7, m_strTechnicalunits).Trim();
			}

			return (!double.IsNaN (dArithmeticOffset) && !double.IsNaN (dArithmeticGain) && !double.IsNaN (dFrom) && !double.IsNaN (dTo));
		}
		#endregion Base Members

		#region Base Overrides
		protected override void InitControl(bool bForce)
		{
			base.InitControl (bForce);
			
			// An existing sensor keeps its points unless bForce is set; otherwise the defaults (0,
			// 0) and (1, 1) are shown.
			if (!bForce && m_objSensor != null)
				return;

			txtX1.Text = FloatingPoint.ConvertDoubleToStringTrimmed (0, 7, m_strElectricalUnits).Trim();
			txtY1.Text = FloatingPoint.ConvertDoubleToStringTrimmed (0, 7, m_strTechnicalunits).Trim();
			txtX2.Text = FloatingPoint.ConvertDoubleToStringTrimmed (1, 7, m_strElectricalUnits).Trim();
			txtY2.Text = FloatingPoint.ConvertDoubleToStringTrimmed (1, 7, m_strTechnicalunits).Trim();
			// Running the validators normalizes the texts and redraws the graph; the cancel flag
			// is never read.
			CancelEventArgs e = new CancelEventArgs ();
			txtX_Validating (txtX1, e);
			txtX_Validating (txtX2, e);
			txtY_Validating (txtY1, e);
			txtY_Validating (txtY2, e);
		}

		protected override void SetNewMeasurementChannel ()
		{
			// Measuring reads a channel through the owner, so both buttons need one.
			btnMeasure1.Enabled = m_Owner != null;
			btnMeasure2.Enabled = m_Owner != null;
		}

		internal override void UpdateGraph ()
		{
			// Uses unscaled values; the list is null when no sensor is set or a box does not
			// parse.
			System.Collections.Generic.List<double> standard = GetStandardArray (false);

			pnlGraph.SetLinearizationSettings (PerceptionCommon.SensorLinearizationType.eSensorLinearizationType_None, standard, PerceptionCommon.SensorLinConversionType.eSensorLinConversionType_None, ConvertElectrical (m_dTechnicalRangeFrom), ConvertElectrical (m_dTechnicalRangeTo), double.NaN, double.NaN, m_strElectricalUnits);
		}

		protected override void SetUnits (string strTechnicalUnits, string strElectricalUnits)
		{
			base.SetUnits (strTechnicalUnits, strElectricalUnits);

			// txtX_Validating formats both X boxes with the text of lblX1Unit, so this label must
			// carry the electrical unit.
			lblX1Unit.Text = m_strElectricalUnits;
			lblX2Unit.Text = m_strElectricalUnits;
		}
		#endregion Base Overrides

		#region internal helper

		internal System.Collections.Generic.List<double> GetStandardArray (bool bUseElectricalFactor)
		{
			// Returns null when there is no sensor or any box fails to parse, so callers treat
			// null as meaning no usable points.
			if (m_objSensor == null)
				return null;

			double dArithmeticOffset = FloatingPoint.ConvertStringToDouble (txtX1.Text);
			if (double.IsNaN (dArithmeticOffset))
				return null;
			double dArithmeticGain = FloatingPoint.ConvertStringToDouble (txtY1.Text);
			if (double.IsNaN (dArithmeticGain))
				return null;

			double dFrom = FloatingPoint.ConvertStringToDouble (txtX2.Text);
			if (double.IsNaN (dFrom))
				return null;
			double dTo = FloatingPoint.ConvertStringToDouble (txtY2.Text);
			if (double.IsNaN (dTo))
				return null;

            // With a factor of 1000, a shown X of 0.002 becomes 2.
            if (bUseElectricalFactor)
            {
                dArithmeticOffset *= ElectricalFactor;
                dFrom *= ElectricalFactor;
            }

			System.Collections.Generic.List<double> output = new System.Collections.Generic.List<double>();
			output.Add (dArithmeticOffset);
			output.Add (dArithmeticGain);
			output.Add (dFrom);
			output.Add (dTo);
			return output;
		}

		#endregion internal helper

		#region Controls Events

		private void txtY_Validating(object sender, CancelEventArgs e)
		{
			TextBox ctrl = sender as TextBox;
			if (ctrl == null)
				return;

			double dValue = FloatingPoint.ConvertStringToDouble (ctrl.Text);
			// Unparsable Y text is replaced by zero. Parsable text is left as typed, unlike in
			// txtX_Validating.
			if (double.IsNaN (dValue))
				ctrl.Text = FloatingPoint.ConvertDoubleToStringTrimmed (0, 7, m_strElectricalUnits).Trim();

			UpdateGraph ();
		}

		private void txtX_Validating(object sender, CancelEventArgs e)
		{
			TextBox ctrl = sender as TextBox;
			if (ctrl == null)
				return;

			double dValue = FloatingPoint.ConvertStringToDouble (ctrl.Text);
			// X text is always reformatted, with NaN turned into zero.
			if (double.IsNaN (dValue))
				dValue = 0;
			ctrl.Text = FloatingPoint.ConvertDoubleToStringTrimmed (dValue, 7, lblX1Unit.Text).Trim();

			UpdateGraph ();
		}
		
		private void btnMeasure1_Click(object sender, EventArgs e)
		{
			double dValue = MeasureChannelValue ();
			// NaN means nothing was measured, so the box is left unchanged.
			if (double.IsNaN (dValue))
				return;

			// Setting the text raises TextChanged, so the measurement is propagated like a typed
			// value.
			txtX1.Text = FloatingPoint.ConvertDoubleToStringTrimmed (dValue, 7, m_strElectricalUnits).Trim();
		}

		/// <summary>
		/// Virtual so that derived forms can measure in another way.
		/// </summary>
		internal virtual double MeasureChannelValue ()
		{
			return MeasureChannelValue (m_Owner, m_strElectricalUnits);
		}

		private void btnMeasure2_Click(object sender, EventArgs e)
		{
			double dValue = MeasureChannelValue ();
			if (double.IsNaN (dValue))
				return;

			txtX2.Text = FloatingPoint.ConvertDoubleToStringTrimmed (dValue, 7, m_strElectricalUnits).Trim();
		}

		private void txtX1_TextChanged(object sender, EventArgs e)
		{
			// Every box edit goes through this one virtual hook.
			TwoPointValueChanged ();
		}

		private void txtY1_TextChanged(object sender, EventArgs e)
		{
			TwoPointValueChanged ();
		}

		private void txtX2_TextChanged(object sender, EventArgs e)
		{
			TwoPointValueChanged ();
		}

		private void txtY2_TextChanged(object sender, EventArgs e)
		{
			TwoPointValueChanged ();
		}
		#endregion Controls Events

		internal virtual void TwoPointValueChanged ()
		{
			// Derived forms call this base first, so listeners are notified before they recompute
			// their own values.
			TriggerInformationChanged ();
		}
	}
}
