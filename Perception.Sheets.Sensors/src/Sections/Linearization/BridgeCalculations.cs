using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Perception.ILO.Engine;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    using Perception.Common.Helpers;
    using Perception.Sheets.Sensors.Properties;
    using PerceptionInterfaces;
    using SensorSettingType = PerceptionCommon.SensorSettingType;
    using Perception.SensorManagement;
    using Perception.Core.Conversion;
    using Core;

    /// <summary>
    /// Bridge sensor calculations main class
    /// </summary>
    internal partial class BridgeCalculations : UserControl
    {
        /// <summary>
        /// Bridge calculator instance.
        /// </summary>
        public static readonly BridgeCalculator Calculator = BridgeCalculatorFactory.Create();
        
        /// <summary>
        /// Ctor
        /// </summary>
        public BridgeCalculations()
        {
            this.InitializeComponent();
            this.lblOverAllSens.BackColor = this.lblGain.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
            this.lblOverAllSens.ForeColor = this.lblGain.ForeColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
        }

        /// <summary>
        /// Sets the technical units.
        /// </summary>
        /// <param name="strTechnical">The STR technical.</param>
        internal void SetTechnicalUnits(String strTechnical)
        {
            // This label text is later used as the unit suffix of the overall sensitivity, so it
            // must be set before CalcOverAllExitationAndGain.
            this.lblOverAllSensUnit.Text = Resources.IDS_MV_PER_VESC + "/" + strTechnical;
        }

        /// <summary>
        /// Applies the specified i sensor.
        /// </summary>
        /// <param name="itfSensor">The i sensor.</param>
        /// <param name="lstValues">The LST values.</param>
        /// <param name="dNominalValue">The d nominal value.</param>
        /// <param name="dFullScaleVolt">The d full scale volt.</param>
        /// <param name="dExcitation">The d excitation.</param>
        /// <param name="bExcitationInVolts">if set to <c>true</c> [b excitation in volts].</param>
        internal static void Apply(PerceptionCommon.ISensor itfSensor, List<double> lstValues, double dNominalValue, double dFullScaleVolt, double dExcitation, Boolean bExcitationInVolts)
        {
            itfSensor.SetSetting(SensorSettingType.BridgeCalibrationValue, dNominalValue);


            // The sensitivity is computed from lstValues and dNominalValue and stored in V/V.
            double dOverAllSensInVperV = CalcSensitivityInVperV(lstValues, dNominalValue);

            itfSensor.SetSetting(SensorSettingType.OverAllSensitivity, dOverAllSensInVperV);
        }

        private static double CalcSensitivityInVperV(List<double> lstValues, double dNominalValue)
        {
            return BridgeSensor.CalcSensitivityInVperV(lstValues, dNominalValue);            
        }

        /// <summary>
        /// Calculates over all excitation and gain.
        /// </summary>
        /// <param name="lstValues">The LST values.</param>
        /// <param name="dNominalValue">The d nominal value.</param>
        /// <param name="dFullScaleVolt">The d full scale volt.</param>
        /// <param name="dExcitation">The d excitation.</param>
        /// <param name="bExcitationInVolts">if set to <c>true</c> [b excitation in volts].</param>
        internal void CalcOverAllExitationAndGain(List<double> lstValues, double dNominalValue, Double dFullScaleVolt, Double dExcitation, Boolean bExcitationInVolts)
        {
            double dOverAllSensInVperV = CalcSensitivityInVperV(lstValues, dNominalValue);
            

            // Example: 0.002 V/V becomes 2 mV/V.
            double dOverAllSensInFormattedUnits = dOverAllSensInVperV * 1000; //from V to mV
            // Shown per technical unit: 2 mV/V divided by a nominal value of 10 gives 0.2.
            this.lblOverAllSens.Text = (dOverAllSensInFormattedUnits / dNominalValue).ConvertDoubleToStringTrimmed(7, this.lblOverAllSensUnit.Text).Trim();


            // Example: 0.002 V/V becomes 0.004.
            double dAmplifierOutInVperVperTechnicalUnit = dOverAllSensInVperV * 2.0;

            double dExcitationValue = dExcitation;
            if (!bExcitationInVolts)
            {
                dExcitationValue = dExcitation;
            }

            // Example: 0.004 times 5 V of excitation gives 0.02.
            double dAmplifierOutInVperVperTechnicalUnit_TimesExcitationInVolts = dAmplifierOutInVperVperTechnicalUnit * dExcitationValue;

            double dDesiredAutoGain;
            Calculator.CalculateAutoCalGain(dFullScaleVolt, dAmplifierOutInVperVperTechnicalUnit_TimesExcitationInVolts,out dDesiredAutoGain);


            this.lblGain.Text = dDesiredAutoGain.ConvertDoubleToStringTrimmed(7).Trim();

            // The label shows half of the full scale, so 10 is shown as 5.
            String strVolt = (dFullScaleVolt / 2.0).ConvertDoubleToStringTrimmed(7).Trim();

            this.lblGainUnit.Text = String.Format(Resources.IDS_BRIDGE_GAINAMPRANGEFORMAT, strVolt);
        }
    }
}
