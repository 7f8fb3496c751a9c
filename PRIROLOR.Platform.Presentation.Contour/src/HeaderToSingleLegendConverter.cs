/*
 * Wraps a header string in a legend collection holding one item with that name, colored by a Color
 * parameter or transparent otherwise. Null or non-string input gives LegendItemCollection.Empty,
 * and converting back gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(string), typeof(ILegendItemCollection))]
    public class HeaderToSingleLegendConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return LegendItemCollection.Empty;

            if (value.GetType() != typeof(string))
                return LegendItemCollection.Empty;

            var name = (string)value;

            var color = Colors.Transparent;
            // The parameter must be a boxed Color; a color name given as a string leaves the item
            // transparent.
            if (parameter is Color)
            {
                var _color = (Color)parameter;
                color = _color;
            }

            ILegendItem legendItem = new LegendItem(Guid.Empty, name, color, false, false, 0);

            return new LegendItemCollection(new[] { legendItem }); ;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
