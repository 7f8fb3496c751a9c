namespace Perception.PowerWizard.Data.DataHandling
{
    #region Using declarations

    using System.Collections.Generic;

    using Perception.Core;
    using Perception.Interfaces;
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
    /// Class EfficiencyMUDataProviderRel.
    /// </summary>
    internal class EfficiencyMUDataProviderRel : MUDataProviderRel
    {
        /// <summary>
        /// The mu settings
        /// </summary>
        private IMUSettingsEfficiency _MUSettings;

        /// <summary>
        /// The inputs
        /// </summary>
        private IReadOnlyList<IMeasurement_Uncertainty> _inputs;

        /// <summary>
        /// The outputs
        /// </summary>
        private IReadOnlyList<IMeasurement_Uncertainty> _outputs;

        /// <summary>
        /// The data providers eff mode
        /// </summary>
        private PWDataProvider _dataProvidersEffMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="EfficiencyMUDataProviderRel" /> class.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="dataProviderEffMode">The data provider of the efficiency mode.</param>
        /// <param name="inputs">The inputs.</param>
        /// <param name="outputs">The outputs.</param>
        /// <param name="settingsEfficiency">The efficiency settings.</param>
        public EfficiencyMUDataProviderRel(PWDataProvider dataProvider, PWDataProvider dataProviderEffMode, IReadOnlyList<PWMUDataProvider> inputs, IReadOnlyList<PWMUDataProvider> outputs, IMUSettingsEfficiency settingsEfficiency)
            : base(dataProvider)
        {
            _MUSettings = settingsEfficiency;
            _inputs = inputs;
            _outputs = outputs;
            _dataProvidersEffMode = dataProviderEffMode;
        }

        /// <summary>
        /// Calculates the measurement uncertainty.
        /// </summary>
        /// <param name="setpoints">The setpoint.</param>
        /// <param name="relative_Measurement_Uncertainty">The relative measurement uncertainty.</param>
        /// <param name="value">The value.</param>
        /// <param name="absolute_Measurement_Uncertainty">The absolute measurement uncertainty.</param>
        /// <param name="relative_Statistical_Error">The relative statistical error.</param>
        /// <param name="relative_Systematic_Error">The relative systematic error.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the caluation was successful, <c>false</c> otherwise.</returns>
        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoints, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            var setpointValues = setpoints.Values;
            value = GetValue(setpointValues, ((PWMUDataProvider)this).ValueProvider?.Name);

            relative_Measurement_Uncertainty = double.NaN;
            absolute_Measurement_Uncertainty = double.NaN;

            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;
            errorMessage = string.Empty;

            if (_MUSettings == null)
            {
                errorMessage = Properties.Resources.IDS_MU_ERROR_NO_MU_SETTINGS;
                return false;
            }

            // Efficiency percentage at this setpoint; it is the value the efficiency uncertainty
            // is computed for.
            double eff_percentage = GetValue(setpointValues, ((PWMUDataProvider)this).ValueProvider?.Name);
            double effMode = double.NaN;
            // Without an efficiency mode provider effMode stays NaN and MU_Efficiency receives NaN
            // as the mode.
            if (_dataProvidersEffMode != null)
            {
                effMode = GetValue(setpointValues, _dataProvidersEffMode?.Name);
            }
            // Inputs and outputs are passed as given; their own uncertainties are not recalculated
            // here for this setpoint.
            IMeasurement_Uncertainty mu = new MU_Efficiency(_inputs, _outputs, effMode);

            if (!mu.Calculate(eff_percentage, out errorMessage))
            {
                // The efficiency label is put in front so the caller can tell which calculation
                // failed.
                errorMessage = Properties.Resources.IDS_MU_EFFICIENCY + " - " + errorMessage;
                return false;
            }

            relative_Measurement_Uncertainty = mu.Relative_Measurement_Uncertainty;

            absolute_Measurement_Uncertainty = mu.Absolute_Measurement_Uncertainty;

            relative_Statistical_Error = mu.Relative_Statistical_Error;
            relative_Systematic_Error = mu.Relative_Systematic_Error;

            return true;
        }

        /// <summary>
        /// Gets the type of the signal.
        /// </summary>
        /// <value>The type of the signal.</value>
        internal override PWSignalType SignalType { get { return PWSignalType.SpecPerDemand | PWSignalType.PowerPerDemand | PWSignalType.PowerEfficiency; } }

    }     // EfficiencyMUDataProviderRel
}     // Perception.PowerWizard.Data.DataHandling
