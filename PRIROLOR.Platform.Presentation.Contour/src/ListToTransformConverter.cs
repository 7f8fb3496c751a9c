/*
 * Picks a uniform scale for a legend from its item count, shrinking in steps as the list grows.
 * Anything that is not an ILegendItemCollection, including null, keeps scale 1.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Data;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(ILegendItemCollection), typeof(Transform))]
    public class ListToTransformConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var coll = value as ILegendItemCollection;
            if (coll == null)
                return new ScaleTransform(1.0, 1.0);

            // The bounds are inclusive: exactly 16 items stays at 1, while 17 items drops to 0.75.
            if (coll.Count <= 16)
                return new ScaleTransform(1.0, 1.0);
            if (coll.Count <= 32)
                return new ScaleTransform(0.75, 0.75);
            if (coll.Count <= 64)
                return new ScaleTransform(0.5, 0.5);
            if (coll.Count <= 128)
                return new ScaleTransform(0.25, 0.25);

            // Past 128 items the scale falls with the count. 129 items gives 16/129 ≈ 0.124, half
            // the 0.25 step just below, and 200 items gives 0.08.
            var fac = 16.0 / (double)coll.Count;
            return new ScaleTransform(fac, fac);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
