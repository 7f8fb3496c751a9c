/*
 * Lets the user edit a polynomial linearization of up to ninth order (an offset box plus one box
 * per power), labels each coefficient with its units, and converts between those boxes and the
 * sensor's linearization data. SetLinearizationSettings fills the boxes from stored data, turning
 * two-point linear data and parabola point data into coefficients first. GetLinearizationSettings
 * and Apply read the boxes back through GetPolynomialArray. Edits are normalized on validation and
 * redrawn through UpdateGraph. Coefficients above the offset are multiplied by ElectricalFactor
 * when loaded and divided by it when read for saving, so the boxes and the stored data use
 * different scales. The order spinner, bounded 2..9 by the designer, decides how many boxes are
 * visible and read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Controls;
using Perception.Core.Conversion;
using Perception.Interfaces;
using PerceptionCommon;
using Perception.Sheets.Sensors.Properties;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
	internal partial class PolynomialLinearization : LinearizationBase
	{
		/// <summary>
		/// Electrical span shown in the two range boxes and handed to the graph. It starts at
		/// -10..10, is recomputed when exactly two coefficients are loaded, and is reread from the
		/// boxes after either of them is validated.
		/// </summary>
		private double m_dElectricalRangeFrom = -10;
		private double m_dElectricalRangeTo = 10;

		/// <summary>
		/// Used if you use the Designer. Don't call.
		/// </summary>
		public PolynomialLinearization() : this(null)
		{
		}

		/// <summary>
		/// Normal constructor
		/// </summary>
		/// <param name="Owner"></param>
		public PolynomialLinearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
		{
			InitializeComponent();
			lblLinearizationComment.Text = Resources.IDS_LIN_POLYNOMIAL_TEXT;
			lblLinearizationComment.Visible = true;
			lblLinearizationComment_Bold.Text = string.Empty;
			lblLinearizationComment_Bold.Visible = true;
			// Needs the controls built by InitializeComponent. With the spinner's initial value of
			// 2 it shows three boxes and the formula "y = a.x² + b.x + c".
			SetupPolynomial();
		}

		protected override void SetUnits(string strTechnicalUnits, string strElectricalUnits)
		{
			base.SetUnits(strTechnicalUnits, strElectricalUnits);
			// The range texts are formatted with the electrical units, so they are redone whenever
			// the units change.
			SetElectricalRangesTexts();
		}

		internal override void SetTechnicalUnits(string strTechnical)
		{
			base.SetTechnicalUnits(strTechnical);
			// The offset carries only technical units, while the coefficient of xⁿ is labeled
			// technical units divided by the electrical units to the n-th power.
			lblOffsetUnits.Text = m_strTechnicalunits;
			string strDivision = m_strTechnicalunits + " / " + m_strElectricalUnits;
			lblUnits1.Text = m_strTechnicalunits + " / " + m_strElectricalUnits;
			lblUnits2.Text = m_strTechnicalunits + " / (" + m_strElectricalUnits + ")²";
			lblUnits3.Text = m_strTechnicalunits + " / (" + m_strElectricalUnits + ")³";
			lblUnits4.Text = m_strTechnicalunits + " / (" + m_strElectricalUnits + ")⁴";
			lblUnits5.Text = m_strTechnicalunits + " / (" + m_strElectricalUnits + ")⁵";
			lblUnits6.Text = m_strTechnicalunits + " / (" + m_strElectricalUnits + ")⁶";
			lblUnits7.Text = m_strTechnicalunits + " / (" + m_strElectricalUnits + ")⁷";
			lblUnits8.Text = m_strTechnicalunits + " / (" + m_strElectricalUnits + ")⁸";
			lblUnits9.Text = m_strTechnicalunits + " / (" + m_strElectricalUnits + ")⁹";
		}

		private void SetElectricalRangesTexts()
		{
			// Both boundaries are formatted with the electrical units passed in and trimmed, so
			// they match the format that the range validation parses back.
			txtElectricalRangeFrom.Text = Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(m_dElectricalRangeFrom, 7, m_strElectricalUnits).Trim();
			txtElectricalRangeTo.Text = Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(m_dElectricalRangeTo, 7, m_strElectricalUnits).Trim();
		}

		protected override bool GetLinearizationSettings(out SensorLinearizationType linearizationType, out Array linearizationData, out SensorLinConversionType linConversionType)
		{
			linearizationType = SensorLinearizationType.Polynomial;
			linearizationData = null;
			linConversionType = SensorLinConversionType.UseDeviationData;

			// Coefficients are divided by ElectricalFactor here. A null result (no sensor, or an
			// offset that does not parse) makes the method return false with null data.
			List<double> coefficientPolynomial = GetPolynomialArray(true);
			if (coefficientPolynomial == null)
			{
				return false;
			}
			// A list of exactly two coefficients is reported as Linear instead of Polynomial.
			if (coefficientPolynomial.Count == 2)
			{
				linearizationType = SensorLinearizationType.Linear;
			}
			linearizationData = coefficientPolynomial.ToArray();
			return true;
		}

		protected override bool SetLinearizationSettings(SensorLinearizationType linearizationType,
			Array linearizationData,
			SensorLinConversionType linConversionType)
		{
			if (linearizationData != null)
			{
				List<double> popolynomialCoefficients = new List<double>();
				// because of triple-if we can't use a switch.
				if ((linearizationType == SensorLinearizationType.Linear) && (linConversionType == SensorLinConversionType.UseTechnicalElectrical) || (linConversionType == SensorLinConversionType.UseDeviationData))
				{
					for (int i = 0; i < linearizationData.Length; i++)
					{
						object val = linearizationData.GetValue(i);
						double d = val is double ? (double)val : 0;
						if (i > 0)
						{
							d *= ElectricalFactor;
						}

						popolynomialCoefficients.Add(d);
					}
				}

				if (linearizationType == SensorLinearizationType.Linear &&
					linConversionType == SensorLinConversionType.AllVariable &&
					linearizationData.Length >= 4)
				{
					//construct linear poly from two elec./techn. points
					double elekVal1 = double.NaN;
					double techVal1 = double.NaN;
					double elekVal2 = double.NaN;
					double techVal2 = double.NaN;

					object val = linearizationData.GetValue(0);
					elekVal1 = val is double ? (double)val : double.NaN;
					val = linearizationData.GetValue(1);
					techVal1 = val is double ? (double)val : double.NaN;
					val = linearizationData.GetValue(2);
					elekVal2 = val is double ? (double)val : double.NaN;
					val = linearizationData.GetValue(3);
					techVal2 = val is double ? (double)val : double.NaN;
					if (!double.IsNaN(techVal1) && !double.IsNaN(techVal2) && !double.IsNaN(elekVal1) && !double.IsNaN(elekVal2))
					{
						if (elekVal2 - elekVal1 != 0) //devision by zero
						{
							//y = a*x + b;
							double yb = ((techVal2 - techVal1) / (elekVal2 - elekVal1));
							double xb = (techVal1 - yb * elekVal1);
							if (!double.IsNaN(xb) && !double.IsNaN(yb))
							{
								popolynomialCoefficients.Add(xb);
								yb *= ElectricalFactor;
								popolynomialCoefficients.Add(yb);
							}
						}
					}
				}

				// For parabola point data, all raw values (non-double entries as 0) go to
				// FitCurveOnPoints with order 2, and its result replaces the list.
				if ((linearizationType == SensorLinearizationType.Parabola) && (linConversionType == SensorLinConversionType.UsePolynom))
				{
					List<double> doublearray = new List<double>();
					foreach (object val in linearizationData)
					{
						double d = val is double ? (double)val : 0;
						doublearray.Add(d);
					}
					if (doublearray.Count > 0)
					{
						popolynomialCoefficients = FitCurveOnPoints(2, doublearray);
					}
				}
				// Make sure there is enough space in the table
				int nLength = popolynomialCoefficients.Count;
				int nMin = (int)nudOrder.Minimum;
				int nMax = (int)nudOrder.Maximum;
				// The order is count - 1 clamped to the spinner's range. For example, 2
				// coefficients give order 2 and 12 give order 9, so coefficients past the tenth
				// are not shown. When the value changes, ValueChanged relayouts the boxes, redraws
				// the graph and raises the change notification.
				nudOrder.Value = Math.Min(nMax, Math.Max(nMin, nLength - 1));
				nudOrder.Value = Math.Min(nMax, nudOrder.Value);
				for (int i = 0; i <= (int)nudOrder.Value; i++)
				{
					// Boxes beyond the coefficient count, up to the order, are set to 0. With an
					// empty list only zeros are written, yet true is still returned.
					if (i >= popolynomialCoefficients.Count)
					{
						GetTextBox(i).Text = Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, string.Empty).Trim();
						continue;
					}
					// The list holds doubles, so this test turns on whether a text box exists for
					// index i.
					object val = popolynomialCoefficients[i];
					TextBox txtBox = GetTextBox(i);
					if ((val is double) && (txtBox != null))
					{
						txtBox.Text = Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed((double)val, 7, string.Empty).Trim();
					}
					else
					{
						txtBox.Text = string.Empty;
					}
				}
				// For a straight line y = a*x + b, the electrical range is the inverse image of
				// the converted technical range: e = (t - b) / a. Example: with b = 0, a = 10 and
				// a converted range of 0..100, the electrical range becomes 0..10. A zero slope
				// leaves the range unchanged.
				if (popolynomialCoefficients.Count == 2)
				{
					double b = popolynomialCoefficients[0]; // offset
					double a = popolynomialCoefficients[1]; // factor
					if (a != 0)
					{
						m_dElectricalRangeFrom = (ConvertElectrical(m_dTechnicalRangeFrom) - b) / a;
						m_dElectricalRangeTo = (ConvertElectrical(m_dTechnicalRangeTo) - b) / a;
						SetElectricalRangesTexts();
					}
				}
				return true;
			}
			else
			{
				// Without data, the base class decides the outcome.
				return base.SetLinearizationSettings(linearizationType, linearizationData, linConversionType);
			}
		}

		protected override void InitControl(bool bForce)
		{
			base.InitControl(bForce);
			// Each coefficient box is set to 1 and the offset is cleared. Every box is then passed
			// through txtX_Validating, so unparseable text becomes 0 and the graph is redrawn,
			// before the order is reset to its minimum.
			if (bForce || (m_objSensor == null)) // Initial call, no sensor is present
			{
				CancelEventArgs e = new CancelEventArgs();
				const double defaultValue = 1;
				string strDefault = Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(defaultValue, 7, string.Empty).Trim();
				txtOffset.Text = string.Empty;
				txtX1.Text = strDefault;
				txtX2.Text = strDefault;
				txtX3.Text = strDefault;
				txtX4.Text = strDefault;
				txtX5.Text = strDefault;
				txtX6.Text = strDefault;
				txtX7.Text = strDefault;
				txtX8.Text = strDefault;
				txtX9.Text = strDefault;

				txtX_Validating(txtOffset, e);
				txtX_Validating(txtX1, e);
				txtX_Validating(txtX2, e);
				txtX_Validating(txtX3, e);
				txtX_Validating(txtX4, e);
				txtX_Validating(txtX5, e);
				txtX_Validating(txtX6, e);
				txtX_Validating(txtX7, e);
				txtX_Validating(txtX8, e);
				txtX_Validating(txtX9, e);

				nudOrder.Value = nudOrder.Minimum;
			}
		}

		internal override void UpdateGraph()
		{
			// The coefficients are not divided by ElectricalFactor here, so the graph draws what
			// the boxes show. The list is null when there is no sensor.
			var coeffs = GetPolynomialArray(false);
			pnlGraph.SetLinearizationSettings(SensorLinearizationType.Polynomial, coeffs, SensorLinConversionType.UseDeviationData, ConvertElectrical(m_dTechnicalRangeFrom), ConvertElectrical(m_dTechnicalRangeTo), m_dElectricalRangeFrom, m_dElectricalRangeTo, m_strElectricalUnits);
		}

		/// <summary>
		/// Index 0 is the offset and 1..9 are the powers of x. Any other index returns null,
		/// whereas GetTextBoxValue returns an empty string.
		/// </summary>
		private TextBox GetTextBox(int nOrder)
		{
			switch (nOrder)
			{
				case 0:
					return txtOffset;
				case 1:
					return txtX1;
				case 2:
					return txtX2;
				case 3:
					return txtX3;
				case 4:
					return txtX4;
				case 5:
					return txtX5;
				case 6:
					return txtX6;
				case 7:
					return txtX7;
				case 8:
					return txtX8;
				case 9:
					return txtX9;
			}
			return null;
		}

		string GetTextBoxValue(int nOrder)
		{
			switch (nOrder)
			{
				case 0:
					return txtOffset.Text;
				case 1:
					return txtX1.Text;
				case 2:
					return txtX2.Text;
				case 3:
					return txtX3.Text;
				case 4:
					return txtX4.Text;
				case 5:
					return txtX5.Text;
				case 6:
					return txtX6.Text;
				case 7:
					return txtX7.Text;
				case 8:
					return txtX8.Text;
				case 9:
					return txtX9.Text;
			}
			return string.Empty;
		}

		internal void SetupPolynomial()
		{
			// txtX1 contains Val^Order
			int order = (int)nudOrder.Value;
			// Letters are assigned from the highest power downward: box n gets 'a' + order - n.
			// For example, with order 3, txtX3 is 'a', txtX2 is 'b', txtX1 is 'c' and the offset
			// is 'd'. Boxes above the order are hidden.
			int startingValues = 97; //= 'a'
									 // Set texts
			lblX9.Visible = txtX9.Visible = lblUnits9.Visible = order >= 9;
			lblX9.Text = string.Format("{0}:", (char)(startingValues + order - 9));
			lblX8.Visible = txtX8.Visible = lblUnits8.Visible = order >= 8;
			lblX8.Text = string.Format("{0}:", (char)(startingValues + order - 8));
			lblX7.Visible = txtX7.Visible = lblUnits7.Visible = order >= 7;
			lblX7.Text = string.Format("{0}:", (char)(startingValues + order - 7));
			lblX6.Visible = txtX6.Visible = lblUnits6.Visible = order >= 6;
			lblX6.Text = string.Format("{0}:", (char)(startingValues + order - 6));
			lblX5.Visible = txtX5.Visible = lblUnits5.Visible = order >= 5;
			lblX5.Text = string.Format("{0}:", (char)(startingValues + order - 5));
			lblX4.Visible = txtX4.Visible = lblUnits4.Visible = order >= 4;
			lblX4.Text = string.Format("{0}:", (char)(startingValues + order - 4));
			lblX3.Visible = txtX3.Visible = lblUnits3.Visible = order >= 3;
			lblX3.Text = string.Format("{0}:", (char)(startingValues + order - 3));
			lblX2.Visible = txtX2.Visible = lblUnits2.Visible = order >= 2;
			lblX2.Text = string.Format("{0}:", (char)(startingValues + order - 2));
			lblX1.Visible = txtX1.Visible = lblUnits1.Visible = true;
			lblX1.Text = string.Format("{0}:", (char)(startingValues + order - 1));
			lblOffset.Visible = txtOffset.Visible = true;
			lblOffset.Text = string.Format("{0}:", (char)(startingValues + order));
			string strPoly = "y = ";
			// Builds the formula from the highest power down, taking each exponent's superscript
			// by index. The first power omits the exponent, and the offset letter closes the
			// string.
			for (int i = order; i >= 1; i--)
			{
				// Using Unicode characters U+2070..U+2079 signs = "⁰¹²³⁴⁵⁶⁷⁸⁹"; 
				char sign = "⁰¹²³⁴⁵⁶⁷⁸⁹"[i];
				char varName = (char)(startingValues + order - i);
				if (i == 1)
				{
					strPoly = strPoly + string.Format("{0}.x + ", varName);
				}
				else
				{
					strPoly = strPoly + string.Format("{0}.x{1} + ", varName, sign);
				}
			}
			strPoly = strPoly + string.Format("{0}", (char)(startingValues + order));
			lblLinearizationComment_Bold.Text = strPoly;
		}

		private void nudOrder_ValueChanged(object sender, EventArgs e)
		{
			// Layout comes first so that UpdateGraph reads the new order before the change
			// notification is raised.
			SetupPolynomial();
			UpdateGraph();
			PolynomialValueChanged();
		}

		private void txtX_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb == null)
			{
				return;
			}
			// Unparseable text becomes 0. A zero in the box for the current highest power becomes
			// 1, so the curve keeps the degree shown by the spinner. The event is never cancelled,
			// so focus can always leave the box.
			double d = Core.Conversion.FloatingPoint.ConvertStringToDouble(tb.Text);
			if (double.IsNaN(d))
			{
				tb.Text = Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, string.Empty).Trim();
			}
			else
			{
				if ((sender == GetTextBox((int)nudOrder.Value)) && (d == 0))
				{
					// The last Polynome may not be 0
					tb.Text = Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(1, 7, string.Empty).Trim();
				}
			}
			UpdateGraph();
		}

		protected List<double> GetPolynomialArray(bool bUseElectricalFactor)
		{
			// The list has order + 1 entries with the offset first. Only an unparseable offset or
			// a missing sensor yields null; other unparseable boxes count as 0. Division by
			// ElectricalFactor skips the offset, mirroring the multiplication in
			// SetLinearizationSettings.
			if (m_objSensor == null)
			{
				return null; //nothing to do here
			}
			// Build up poly
			double offset = Core.Conversion.FloatingPoint.ConvertStringToDouble(GetTextBoxValue(0));
			if (double.IsNaN(offset))
			{
				return null;
			}
			List<double> lispolynomialCoefficients = new List<double>();
			lispolynomialCoefficients.Add(offset);
			int maxOrder = (int)nudOrder.Value;
			for (int i = 1; i <= maxOrder; i++)
			{
				double d = Core.Conversion.FloatingPoint.ConvertStringToDouble(GetTextBoxValue(i));
				if (double.IsNaN(d))
				{
					d = 0;
				}
				if (bUseElectricalFactor)
				{
					d /= ElectricalFactor;
				}
				lispolynomialCoefficients.Add(d);
			}
			return lispolynomialCoefficients;
		}

		private void txtElectricalRange_Validating(object sender, CancelEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb == null)
			{
				return;
			}
			// Unparseable text is replaced by 0, and then both boundaries are reread, so
			// validating one box also refreshes the other field.
			double d = Core.Conversion.FloatingPoint.ConvertStringToDouble(tb.Text);
			if (double.IsNaN(d))
			{
				tb.Text = Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, m_strElectricalUnits).Trim();
			}
			SetElectricalRanges();
		}

		private void SetElectricalRanges()
		{
			m_dElectricalRangeFrom = Core.Conversion.FloatingPoint.ConvertStringToDouble(txtElectricalRangeFrom.Text);
			m_dElectricalRangeTo = Core.Conversion.FloatingPoint.ConvertStringToDouble(txtElectricalRangeTo.Text);
			UpdateGraph();
		}

		private void txtElectricalRangeFrom_TextChanged(object sender, EventArgs e)
		{
			PolynomialValueChanged();
		}

		private void txtElectricalRangeTo_TextChanged(object sender, EventArgs e)
		{
			PolynomialValueChanged();
		}

		private void txtX_TextChanged(object sender, EventArgs e)
		{
			PolynomialValueChanged();
		}

		/// <summary>
		/// To overloaded by classes that show the extra information
		/// </summary>
		internal virtual void PolynomialValueChanged()
		{
			// Every text edit and every order change ends here, whether or not the value parses.
			TriggerInformationChanged();
		}

		internal override bool RelativeDeviation
		{
			get
			{
				// Reads the check box directly. It is checked by default in the designer.
				return cbRelDeviation.Checked;
			}
		}

		private void cbRelDeviation_CheckedChanged(object sender, EventArgs e)
		{
			// Only repaints the graph and its children; the coefficients and ranges are not
			// recomputed.
			pnlGraph.Invalidate(true);
		}

		internal override bool Apply()
		{
			// The base result is returned even when the extra write below runs.
			bool result = base.Apply();
			//need to convert values to compensated for check write
			// CheckWrite only for Voltage, ElectricVoltage or Current
			bool mayWrite = false;
			if (m_objSensor != null)
			{
				mayWrite = m_objSensor.SensorType == SensorType.Voltage || m_objSensor.SensorType == SensorType.ElectricVoltage || m_objSensor.SensorType == SensorType.Current;
			}

			if (mayWrite)
			{
				// The bridge step runs only for Voltage, ElectricVoltage and Current sensors. It
				// receives the coefficients divided by ElectricalFactor, the larger absolute
				// converted technical boundary, the constant 20, and the owner's excitation
				// settings.
				BridgeCalculations.Apply(m_objSensor, GetPolynomialArray(true), 
					Math.Max(Math.Abs(this.ConvertElectrical(m_dTechnicalRangeTo)), Math.Abs(this.ConvertElectrical(m_dTechnicalRangeFrom))), 
					20,
					m_Owner.Excitation, m_Owner.MeasureExcitationInVolts);
			}

			return result;
		}

	}
}
