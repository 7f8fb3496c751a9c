/*
 * Supplies the relative form of measurement uncertainty, reported in percent, and a fixed
 * container of uncertainty figures. MUDataProviderRel is abstract: subclasses do the calculation,
 * while it sets the suffix, the percent unit and the scaling. MUDataProviderWrapper stores five
 * numbers given at construction and exposes them through IMeasurement_Uncertainty, deriving the
 * absolute error parts from them.
 */
using Perception.MU.Calculations;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData.Interfaces;
namespace Perception.PowerWizard.Data.DataHandling
{
    internal abstract class MUDataProviderRel : MUDataProvider
    {
        public MUDataProviderRel(IPWDataProvider dataProvider)
            : base(dataProvider, true)
        {
        }

        internal override string Suffix
        {
            get { return "_rel"; }
        }

        internal override string Units
        {
            get { return "%"; }
            
        }
 
        /// <summary>
        /// Gets the measurement uncertainty in percent
        /// </summary>
        internal override double GetMeasurementUncertainty()
        {
            // Scales the stored fraction to match the "%" unit, e.g. 0.012 becomes 1.2.
            return Relative_Measurement_Uncertainty * 100d;
        }
    }
}
namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// Nothing changes the fields after construction, and the members can be reached only through
    /// the interface because they are implemented explicitly.
    /// </summary>
    internal class MUDataProviderWrapper : IMeasurement_Uncertainty
    {
        double _Value = double.NaN;
        double _Relative_Measurement_Uncertainty = double.NaN;
        double _Absolute_Measurement_Uncertainty = double.NaN;
        double _Relative_Statistical_Error = double.NaN;
        double _Relative_Systematic_Error = double.NaN;
        public MUDataProviderWrapper(double value, double Relative_Measurement_Uncertainty, double Absolute_Measurement_Uncertainty, double Relative_Statistical_Error, double Relative_Systematic_Error)
        {
            _Value = value;
            _Relative_Measurement_Uncertainty = Relative_Measurement_Uncertainty;
            _Absolute_Measurement_Uncertainty = Absolute_Measurement_Uncertainty;
            _Relative_Statistical_Error = Relative_Statistical_Error;
            _Relative_Systematic_Error = Relative_Systematic_Error;
        }
        #region IMeasurement_Uncertainty

        double IMeasurement_Uncertainty.Value
        {
            get
            {
                return _Value;
            }
        }

        double IMeasurement_Uncertainty.Relative_Measurement_Uncertainty
        {
            get
            {
                return _Relative_Measurement_Uncertainty;
            }
        }

        double IMeasurement_Uncertainty.Absolute_Measurement_Uncertainty
        {
            get { return _Absolute_Measurement_Uncertainty; }
        }

        double IMeasurement_Uncertainty.Relative_Statistical_Error
        {
            get { return _Relative_Statistical_Error; }
        }

        double IMeasurement_Uncertainty.Absolute_Statistical_Error
        {
            // Absolute parts are the relative part times the value, e.g. 0.01 and 200 give 2; a
            // NaN in either yields NaN.
            get { return _Relative_Statistical_Error * _Value; }
        }

        double IMeasurement_Uncertainty.Relative_Systematic_Error
        {
            get { return _Relative_Systematic_Error; }
        }

        double IMeasurement_Uncertainty.Absolute_Systematic_Error
        {
            get { return _Relative_Systematic_Error * _Value; }
        }

        /// <summary>
        /// Performs no calculation: it always returns false with an empty message and leaves the
        /// stored figures as they are.
        /// </summary>
        bool IMeasurement_Uncertainty.Calculate(double value, out string errorMessage)
        {
            errorMessage = string.Empty;
            return false;
        }

        #endregion
    }
}
