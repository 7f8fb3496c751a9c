/*
 * Reports an absolute measurement uncertainty by taking the figures already held by a paired
 * relative provider rather than computing them itself. The constructor stores that provider, and
 * CalculateMeasurementUncertainty copies its value, uncertainties and error parts into the out
 * parameters. Units follows the value provider, and SignalType follows the paired provider.
 */
using Perception.MU.Calculations;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData.Interfaces;
using Perception.PowerWizard.Data.Properties;


namespace Perception.PowerWizard.Data.DataHandling
{
    internal class MUDataProviderAbs : MUDataProvider
    {
        IPWMUDataProvider _relativeMUDataProvider = null;
        /// <summary>
        /// The paired provider may be null; CalculateMeasurementUncertainty then fails and
        /// SignalType falls back. This passes false to the base constructor where the relative
        /// variant passes true.
        /// </summary>
        public MUDataProviderAbs(IPWDataProvider dataProvider, IPWMUDataProvider relativeMUDataProvider)
            : base(dataProvider, false)
        {
            _relativeMUDataProvider = relativeMUDataProvider;
        }

        internal override string Suffix
        {
            get { return "_abs"; }
        }

        internal override string Units
        {
            get { return ValueProvider?.Units; }
        }
        internal override bool CalculateMeasurementUncertainty(ISetpoint setpoint, out double relative_Measurement_Uncertainty, out double value, out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            value = double.NaN;
            relative_Measurement_Uncertainty = double.NaN;
            absolute_Measurement_Uncertainty = double.NaN;
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;
            errorMessage = string.Empty;
            
            // Without a paired provider every output stays NaN and the call fails with a resource
            // message.
            if (_relativeMUDataProvider == null)
            {
                errorMessage = Resources.IDS_MU_ERROR_NO_RELATIVE_DATAPROVIDER;
                return false;
            }

            // Reads the paired provider's current properties without handing it the setpoint, so
            // the results reflect whatever it last held.
            value = _relativeMUDataProvider.Value;
            relative_Measurement_Uncertainty = _relativeMUDataProvider.Relative_Measurement_Uncertainty;
            absolute_Measurement_Uncertainty = _relativeMUDataProvider.Absolute_Measurement_Uncertainty;
            relative_Statistical_Error = _relativeMUDataProvider.Relative_Statistical_Error;
            relative_Systematic_Error = _relativeMUDataProvider.Relative_Systematic_Error;
            return true;
        }

        internal override double GetMeasurementUncertainty()
        {
             // Returned in the units of the value, unlike the relative variant's percentage.
             return Absolute_Measurement_Uncertainty;
        }

        internal override PWSignalType SignalType
        {
            get
            {
                if (_relativeMUDataProvider != null)
                {
                    return _relativeMUDataProvider.SignalType;
                }
                return PWSignalType.StaticPressure;
            }
        }
    }
}
