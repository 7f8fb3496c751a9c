/*
 * Two-way WPF binding for axis limits whose converter shows the minimum, the maximum or the range.
 * It starts with the maximum converter at three digits with trailing zeros trimmed, and
 * ConverterValue both reports the current kind and rebuilds the converter.
 */
using System.Windows.Data;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class AxisLimitsBinding : Binding
    {
        public AxisLimitsBinding(string path)
            : base(path)
        {
            this.Mode = BindingMode.TwoWay;
            this.Converter = new AxisLimitsConverterMax(3, true);
        }

        /// <summary>
        /// Reads None when the converter is not an AxisLimitsConverter; setting always uses three
        /// digits with trimming and discards any other converter settings.
        /// </summary>
        public LimitsConverterValue ConverterValue
        {
            get
            {
                var converter = this.Converter as AxisLimitsConverter;
                if (converter == null)
                {
                    return LimitsConverterValue.None;
                }
                return converter.GetConverterValue();
            }
            set
            {
                this.Converter = CreateConverter(value, 3, true);
            }
        }

        /// <summary>
        /// None or any other unlisted value returns null, which leaves the binding without a
        /// converter.
        /// </summary>
        static AxisLimitsConverter CreateConverter(LimitsConverterValue limitsConverterValue, int numberOfDigits, bool trimZeroes)
        {
            switch (limitsConverterValue)
            {
                case LimitsConverterValue.Min:
                    return new AxisLimitsConverterMin(numberOfDigits, trimZeroes);
                case LimitsConverterValue.Max:
                    return new AxisLimitsConverterMax(numberOfDigits, trimZeroes);
                case LimitsConverterValue.Range:
                    return new AxisLimitsConverterRange(numberOfDigits, trimZeroes);
                default:
                    return null;
            }
        }
    }
}
