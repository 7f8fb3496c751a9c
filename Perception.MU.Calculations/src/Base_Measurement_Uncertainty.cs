using System;
using Perception.Core.Property;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Base of every uncertainty calculation. A derived class gives the relative statistical
    /// (standard) uncertainty and the relative systematic error; the measurement uncertainty is the
    /// statistical part expanded by the coverage factor plus the magnitude of the systematic part.
    /// Absolute figures are the relative ones times the value. Until calculated, and after a
    /// failed calculation, the results are NaN.
    /// </summary>
    public abstract class Base_Measurement_Uncertainty : PropertyChanged, IMeasurement_Uncertainty
    {
        /// <summary>
        /// Coverage factor of the expanded uncertainty (about 95 % for a normal distribution).
        /// </summary>
        public const double CoverageFactor = 2;

        private double _value = double.NaN;
        private double _relative_Statistical_Error = double.NaN;
        private double _relative_Systematic_Error = double.NaN;

        public double Value
        {
            get { return _value; }
            private set
            {
                if (value == _value) return;
                _value = value;
                NotifyPropertyChanged(nameof(Value));
            }
        }

        public double Relative_Statistical_Error
        {
            get { return _relative_Statistical_Error; }
            private set
            {
                if (value == _relative_Statistical_Error) return;
                _relative_Statistical_Error = value;
                NotifyPropertyChanged(nameof(Relative_Statistical_Error));
            }
        }

        public double Relative_Systematic_Error
        {
            get { return _relative_Systematic_Error; }
            private set
            {
                if (value == _relative_Systematic_Error) return;
                _relative_Systematic_Error = value;
                NotifyPropertyChanged(nameof(Relative_Systematic_Error));
            }
        }

        public double Relative_Measurement_Uncertainty
        {
            get { return CoverageFactor * Relative_Statistical_Error + Math.Abs(Relative_Systematic_Error); }
        }

        public double Absolute_Measurement_Uncertainty
        {
            get { return Relative_Measurement_Uncertainty * Math.Abs(Value); }
        }

        public double Absolute_Statistical_Error
        {
            get { return Relative_Statistical_Error * Value; }
        }

        public double Absolute_Systematic_Error
        {
            get { return Relative_Systematic_Error * Value; }
        }

        /// <summary>
        /// Calculates the uncertainty at the given value and keeps the results.
        /// </summary>
        public bool Calculate(double value, out string errorMessage)
        {
            Value = value;
            if (!Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out errorMessage))
            {
                Relative_Statistical_Error = double.NaN;
                Relative_Systematic_Error = double.NaN;
                return false;
            }

            Relative_Statistical_Error = relative_Statistical_Error;
            Relative_Systematic_Error = relative_Systematic_Error;
            return true;
        }

        /// <summary>
        /// Calculates relative statistical uncertainty and relative systematic error at <see cref="Value"/>.
        /// </summary>
        internal abstract bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage);
    }
}
