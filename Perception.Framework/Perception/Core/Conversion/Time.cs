/*
 * Formats a signed number of seconds as hh:mm:ss with an optional fraction; NaN and infinities
 * give empty text.
 */
using System;
using System.Globalization;

namespace Perception.Core.Conversion
{
    /// <summary>Times as text.</summary>
    public static class Time
    {
        /// <summary>Seconds (e.g. of the day) as hours:minutes:seconds with the decimal places of a second.</summary>
        public static string ConvertSecondsToString(double seconds, int decimalPlaces = 0)
        {
            if (double.IsNaN(seconds) || double.IsInfinity(seconds))
                return string.Empty;
            // Rounding before splitting lets the carry reach the whole part: 59.96 s with one
            // decimal becomes 60.0 and shows as 00:01:00.0.
            double rounded = Math.Round(Math.Abs(seconds), Math.Max(0, decimalPlaces));
            long wholeSeconds = (long)Math.Floor(rounded);
            // Hours do not wrap at 24, so 90000 s gives 25:00:00.
            string text = (wholeSeconds / 3600).ToString("00", CultureInfo.InvariantCulture) + ":"
                + (wholeSeconds / 60 % 60).ToString("00", CultureInfo.InvariantCulture) + ":"
                + (wholeSeconds % 60).ToString("00", CultureInfo.InvariantCulture);
            if (decimalPlaces > 0)
                text += (rounded - wholeSeconds).ToString("F" + decimalPlaces, CultureInfo.InvariantCulture).Substring(1);
            // The absolute value is formatted and the sign is added afterwards, so -3661 gives
            // -01:01:01.
            return (seconds < 0 ? "-" : string.Empty) + text;
        }
    }
}
