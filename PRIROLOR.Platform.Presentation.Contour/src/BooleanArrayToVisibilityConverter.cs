/*
 * Turns several bound values into a Visibility. Only the bool values are kept, and each one is
 * compared with an expected flag, which is true by default or taken from a list in the parameter.
 * The comparisons are combined with AND, or with OR when the parameter text contains "or". Null,
 * empty or bool-free input collapses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanArrayToVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return Visibility.Collapsed;

            if (!values.Any())
                return Visibility.Collapsed;

            // Values that are not bool are dropped, so positions shift. For example, {true, "x",
            // false} becomes {true, false}, and the expected flags line up with that shorter
            // array.
            var val = values.OfType<bool>().ToArray();

            var checks = val.Length;
            if (checks <= 0)
                return Visibility.Collapsed;

            var cond = new bool[checks];
            for (var i = 0; i < checks; i++)
                cond[i] = true;

            //parameter overrides
            var or = false;
            var paramString = parameter as string;
            if (paramString != null&&!string.IsNullOrEmpty(paramString))
            {
                // The check ignores case and looks for a substring, so any token containing "or"
                // switches to OR mode.
                or = paramString.ToLower().Contains("or");

                // Splitting on commas and spaces turns "or true,false" into "or", "true" and
                // "false". Tokens that are not bools, including empty ones from ", ", are skipped.
                var strings = paramString.Split(new[] { ',', ' ' });

                var newCond = new LinkedList<bool>();
                foreach (var str in strings)
                {
                    if (bool.TryParse(str, out var b))
                        newCond.AddLast(b);
                }

                // A list of the wrong length is ignored. "true,false" with three bools leaves all
                // three expected true.
                if(newCond.Count==checks) 
                    cond = newCond.ToArray(); 
            }

            //or
            if (or)
            {
                for (var i = 0; i < checks; i++)
                {
                    // The first position that matches its expected flag makes the result visible.
                    if (val[i] == cond[i])
                        return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }

            //and
            for (var i = 0; i < checks; i++)
            {
                // Any single mismatch collapses.
                if (val[i] != cond[i])
                    return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

}
