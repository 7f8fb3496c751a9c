/*
 * WPF converters that show one number from axis limits as text and turn edited text back into new
 * limits. The max converter shows StopValue, the min converter StartValue, and the range converter
 * the decibel Range or the logarithmic NumberOfDecades. Convert keeps a clone of the last limits
 * it received, and ConvertBack builds Fixed-origin limits from that clone plus the parsed number.
 * So ConvertBack depends on an earlier Convert on the same instance, and it returns the stored
 * clone, possibly null, when the text does not parse or the limits type is not handled.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

#endregion
namespace PRIROLOR.Platform.Presentation.Contour
{
  [ValueConversion(typeof(AxisLimits), typeof(string))]
  public abstract class AxisLimitsConverter : IValueConverter
  {
    /// <summary>
    /// These defaults apply only through the parameterless constructor; the derived constructors
    /// always pass their own values.
    /// </summary>
    protected readonly int numberOfDigits = 3;
    protected readonly bool trimZeroes = true;

    public AxisLimitsConverter()
    {
    }

    public AxisLimitsConverter(int numberOfDigits, bool trimZeroes)
    {
      this.numberOfDigits = numberOfDigits;
      this.trimZeroes = trimZeroes;
    }

    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Null or non-AxisLimits input shows an empty string and leaves the stored limits from the
      // previous call in place.
      AxisLimits limits = value as AxisLimits;
      if (limits == null)
      {
        return string.Empty;
      }

      // ConvertBack has no other source for the parts of the limits that the edited text does not
      // carry.
      this.convertBackLimits = limits.Clone() as AxisLimits;
      return Convert(limits);
    }
    protected AxisLimits convertBackLimits;

    protected abstract string Convert(AxisLimits valueAxisLimits);

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value == null)
      {
        return null;
      }

      // Only an exact string type is parsed; any other value converts back to null.
      if (value.GetType() != typeof(string))
      {
        return null;
      }

      return ConvertBack((string)value, culture);
    }

    protected abstract AxisLimits ConvertBack(string value, System.Globalization.CultureInfo culture);
   

    /// <summary>
    /// Tells callers which part of the limits this converter edits.
    /// </summary>
    public abstract LimitsConverterValue GetConverterValue();
    #endregion
  }

  public class AxisLimitsConverterMax : AxisLimitsConverter
  {
    public AxisLimitsConverterMax(int numberOfDigits = 3, bool trimZeroes = true)
      :
        base(numberOfDigits, trimZeroes)
    {
    }

    protected override string Convert(AxisLimits valueAxisLimits)
    {
      return FloatingPointString.Format(valueAxisLimits.StopValue, numberOfDigits, trimZeroes);
    }

    protected override AxisLimits ConvertBack(string value, System.Globalization.CultureInfo culture)
    {
      double maxValue;
      if (!FloatingPointString.TryParse(value, culture, out maxValue))
      {
        // Unparsable text keeps the previous limits, as in the min and range converters.
        return convertBackLimits;
      }

      // Copy keeps everything except the stop value, and marks the result Fixed so it counts as
      // user-set.
      return convertBackLimits != null ? convertBackLimits.Copy((float)maxValue, AxisLimitOrigin.Fixed) : null;
    }    

    public override LimitsConverterValue GetConverterValue()
    {
      return LimitsConverterValue.Max;
    }
  }

  public class AxisLimitsConverterMin : AxisLimitsConverter
  {
    public AxisLimitsConverterMin(int numberOfDigits = 3, bool trimZeroes = true)
      :
        base(numberOfDigits, trimZeroes)
    {
    }

    protected override string Convert(AxisLimits valueAxisLimits)
    {
      return FloatingPointString.Format(valueAxisLimits.StartValue, numberOfDigits, trimZeroes);
    }

    protected override AxisLimits ConvertBack(string value, System.Globalization.CultureInfo culture)
    {
      double minValue;
      if (!FloatingPointString.TryParse(value, culture, out minValue))
      {
        return convertBackLimits;
      }

      // Safer to use absolute/fixed limits.
      DecibelAxisLimits deciBelLimits = convertBackLimits as DecibelAxisLimits;
      if (deciBelLimits != null)
      {
        // Decibel limits are built from a stop and a range, so a typed minimum m becomes range
        // StopValue - m. For example, stop 0 with "-60" typed gives range 60.
        return new DecibelAxisLimits(deciBelLimits.StopValue, deciBelLimits.StopValue - (float)minValue, deciBelLimits.Reference, AxisLimitOrigin.Fixed);
      }

      LinearAxisLimits linearAxisLimits = convertBackLimits as LinearAxisLimits;
      if (linearAxisLimits != null)
      {
        return new LinearAxisLimits((float)minValue, linearAxisLimits.StopValue, AxisLimitOrigin.Fixed);
      }

      // Limits that are neither decibel nor linear come back unchanged.
      return convertBackLimits;
    }

    public override LimitsConverterValue GetConverterValue()
    {
      return LimitsConverterValue.Min;
    }
  }

  public class AxisLimitsConverterRange : AxisLimitsConverter
  {
    public AxisLimitsConverterRange(int numberOfDigits = 3, bool trimZeroes = true)
      :
        base(numberOfDigits, trimZeroes)
    {
    }

    /// <summary>
    /// Only decibel and logarithmic limits have a range to show; any other type yields null.
    /// </summary>
    protected override string Convert(AxisLimits valueAxisLimits)
    {
      DecibelAxisLimits decibelLimits = valueAxisLimits as DecibelAxisLimits;
      if (decibelLimits != null)
      {
        return FloatingPointString.Format(decibelLimits.Range, numberOfDigits, trimZeroes);
      }

      LogarithmicAxisLimits logarithmicLimits = valueAxisLimits as LogarithmicAxisLimits;
      if (logarithmicLimits != null)
      {
        return FloatingPointString.Format(logarithmicLimits.NumberOfDecades, numberOfDigits, trimZeroes);
      }

      return null;
    }

    protected override AxisLimits ConvertBack(string value, System.Globalization.CultureInfo culture)
    {
      double rangeValue;
      if (!FloatingPointString.TryParse(value, culture, out rangeValue))
      {
        return convertBackLimits;
      }

      // Safer to use absolute/fixed limits.
      DecibelAxisLimits deciBelLimits = convertBackLimits as DecibelAxisLimits;
      if (deciBelLimits != null)
      {
        // The stop value and decibel reference are kept, and only the range changes, with the
        // result marked Fixed.
        return new DecibelAxisLimits(deciBelLimits.StopValue, (float)rangeValue, deciBelLimits.Reference, AxisLimitOrigin.Fixed);
      }

      LogarithmicAxisLimits logarithmicLimits = convertBackLimits as LogarithmicAxisLimits;
      if(logarithmicLimits != null)
      {
        return new LogarithmicAxisLimits(logarithmicLimits.StopValue, (float)rangeValue, AxisLimitOrigin.Fixed);
      }

      return convertBackLimits;
    }

    public override LimitsConverterValue GetConverterValue()
    {
      return LimitsConverterValue.Range;
    }
  }

}
