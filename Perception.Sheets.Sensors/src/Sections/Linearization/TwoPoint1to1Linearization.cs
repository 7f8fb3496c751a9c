/*
 * Locks a two-point linearization to the identity mapping. When it is built with an owner, the
 * four point boxes and both measure buttons are disabled. Any settings applied write the points
 * (0, 0) and (1, 1) with their units and ignore the data passed in.
 */
using System;
using PerceptionCommon;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    /// <summary>Two-point linearization of a 1:1 probe: the points are fixed at (0, 0) and (1, 1).</summary>
    internal class TwoPoint1to1Linearization : TwoPointLinearization
    {
        public TwoPoint1to1Linearization()
        {
        }

        public TwoPoint1to1Linearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            lblLinearizationComment.Text = Resources.IDS_LIN_TWO_POINT_TEXT_1TO1;
            txtX1.Enabled = txtY1.Enabled = txtX2.Enabled = txtY2.Enabled = btnMeasure1.Enabled = btnMeasure2.Enabled = false;
        }

        protected override bool SetLinearizationSettings(SensorLinearizationType linearizationType, Array linearizationData, SensorLinConversionType linConversionType)
        {
            txtX1.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, m_strElectricalUnits).Trim();
            txtY1.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, m_strTechnicalunits).Trim();
            txtX2.Text = FloatingPoint.ConvertDoubleToStringTrimmed(1, 7, m_strElectricalUnits).Trim();
            txtY2.Text = FloatingPoint.ConvertDoubleToStringTrimmed(1, 7, m_strTechnicalunits).Trim();
            // Returns true for any input, so callers always see the settings as accepted.
            return true;
        }
    }
}
