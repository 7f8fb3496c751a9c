/*
 * WPF converters that report whether a value is a collection with enough items, as a bool or as a
 * Visibility. None of them converts back; ConvertBack always returns null.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;


#endregion

namespace PRIROLOR.Platform.Presentation.Contour
{
  [ValueConversion(typeof(IGraphDataCollection), typeof(bool))]
  public class AnyGraphDataConverter : IValueConverter
  {
    /// <summary>
    /// Null or anything other than an IGraphDataCollection gives false, and otherwise the result is
    /// true when the collection has at least one element.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value == null)
        return false;

      IGraphDataCollection graphDataCollection = value as IGraphDataCollection;
      if (graphDataCollection == null)
        return false;

      return graphDataCollection.Any();
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }
  }

  [ValueConversion(typeof(IEnumerable), typeof(bool))]
  public class AnyToBooleanConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return AnyToBooleanConverter.Convert(value, parameter);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }

    /// <summary>
    /// Any IEnumerable counts, including a string, whose characters are counted. A string parameter
    /// that parses as an integer sets the threshold, and any other parameter leaves it at 1.
    /// Counting stops as soon as the threshold is reached, so large collections are not fully
    /// enumerated. For example, "3" gives false for two items and true at the third of five. Zero
    /// or a negative threshold still gives false for an empty collection.
    /// </summary>
    internal static bool Convert(object value, object parameter)
    {
      if (value == null)
      {
        return false;
      }

      IEnumerable values = value as IEnumerable;
      if (values == null)
      {
        return false;
      }

      int requiredAmount = 1;
      if (parameter != null)
      {
        if (parameter.GetType() == typeof(string))
        {
          int param;
          bool intParsed = Int32.TryParse((string)parameter, out param);
          if (intParsed)
          {
            requiredAmount = param;
          }
        }
      }

      int currentAmount = 0;

      foreach (object o in values)
      {
        currentAmount++;

        if (currentAmount >= requiredAmount)
        {
          return true;
        }
      }

      return false;
    }
  }

  [ValueConversion(typeof(IEnumerable), typeof(Visibility))]
  public class AnyToVisibilityConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      bool any = AnyToBooleanConverter.Convert(value, parameter);

      // Collapsed rather than Hidden, so an empty collection's element takes no layout space.
      return any ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }
  }
}
