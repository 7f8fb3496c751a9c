namespace Perception.PowerWizard.Data.DataHandling
{
    #region Using declarations


    using Perception.MU.Calculations;
    using Perception.MU.Calculations.Calculators;
    using Perception.MU.Interfaces;
    using Perception.PowerWizard.Interfaces;
    using Perception.SetpointData.Interfaces;

    using PWDataProvider = Perception.PowerWizard.Interfaces.IPWDataProvider;
    using PWMUDataProvider = Perception.PowerWizard.Interfaces.IPWMUDataProvider;
    using WPSignalType = Perception.PowerWizard.Interfaces.PWSignalType;

    #endregion

    /// <summary>
    /// Class GearboxMUDataProviderRel.
    /// </summary>
    internal class GearboxMUDataProviderRel : MUDataProviderRel
    {
        IPWMUDataProvider _dataProviderPowerMeas;

        /// <summary>
        /// Initializes a new instance of the <see cref="GearboxMUDataProviderRel" /> class.
        /// </summary>
        /// <param name="dataProviderPower">The data provider.</param>
        /// <param name="dataProviderPowerMeasSide">The data provider of the measurement side power.</param>
        public GearboxMUDataProviderRel(PWDataProvider dataProviderPower, PWMUDataProvider dataProviderPowerMeasSide)
            : base(dataProviderPower)
        {
            // The measurement-side provider must compute its uncertainty for the same setpoint
            // before its absolute values are read.
            _dataProviderPowerMeas = dataProviderPowerMeasSide;
        }

        /// <summary>
        /// Calculates the measurement uncertainty.
        /// </summary>
        /// <param name="setpoint">The setpoint.</param>
        /// <param name="relative_Measurement_Uncertainty">The relative_ measurement_ uncertainty.</param>
        /// <param name="value">The value.</param>
        /// <param name="absolute_Measurement_Uncertainty">The absolute_ measurement_ uncertainty.</param>
        /// <param name="relative_Statistical_Error">The relative_ statistical_ error.</param>
        /// <param name="relative_Systematic_Error">The relative_ systematic_ error.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the caluation was successful, <c>false</c> otherwise.</returns>
        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoint, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            var setpoints = setpoint.Values;
            value = GetValue(setpoints, ((PWMUDataProvider)this).ValueProvider?.Name);

            relative_Measurement_Uncertainty = double.NaN;
            absolute_Measurement_Uncertainty = double.NaN;

            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;
            errorMessage = string.Empty;

            double percPower_Value;
            // The value from the measurement side is not used; the value from this provider's own
            // signal stays the result.
            if (!_dataProviderPowerMeas.GetMeasurementUncertainty(setpoint, out percPower_Value, out errorMessage))
            {
                return false;
            }

            // The absolute uncertainty is passed through unchanged and only related to the value
            // after the gearbox; with 0.5 absolute at a value of 100 the relative uncertainty is
            // 0.005.
            absolute_Measurement_Uncertainty = _dataProviderPowerMeas.Absolute_Measurement_Uncertainty;
            // A value of zero gives an infinite or NaN relative result.
            relative_Measurement_Uncertainty = absolute_Measurement_Uncertainty / value;
            relative_Statistical_Error = _dataProviderPowerMeas.Absolute_Statistical_Error / value;
            relative_Systematic_Error = _dataProviderPowerMeas.Absolute_Systematic_Error / value;

            return true;
        }

        /// <summary>
        /// Gets the type of the signal.
        /// </summary>
        /// <value>The type of the signal.</value>
        internal override PWSignalType SignalType { get { return PWSignalType.SpecPerDemand | PWSignalType.PowerPerDemand; } }

    }     // GearboxMUDataProviderRel
}     // Perception.PowerWizard.Data.DataHandling
