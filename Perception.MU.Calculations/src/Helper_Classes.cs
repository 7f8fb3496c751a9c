/*
 * Turns semicolon-separated text datasets and files into typed values, and supplies shared numeric
 * helpers for the measurement-uncertainty calculations. GetStringValue does the core lookup: it
 * finds the first non-comment line whose first field matches a name. The double, list,
 * nested-list, string-list and boolean getters all parse its result, and ConvertToDouble strips
 * one unit suffix and normalises the decimal separator for the current culture. GetFileNames and
 * GetAllText find .txt files in a folder and accept one only when its own Type entry matches the
 * expected type. Distribution holds factors for turning distribution limits into standard
 * uncertainties, SQRT combines components by root sum of squares, and Range is a named list of
 * values with a unit that raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.MU.Interfaces;
using Perception.Core.Conversion;
using Perception.Core.Property;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Distributions by multiplication factor.
    /// </summary>
    public class Distribution
    {
        /// <summary>
        /// Multiplying a half-width limit by one of these factors gives a standard deviation: 1 for
        /// normal (the value is used as is), 1/√2 ≈ 0.707 for U-shaped, 1/√3 ≈ 0.577 for
        /// rectangular and 1/√6 ≈ 0.408 for triangular.
        /// </summary>
        private static readonly double _normal = 1;
        private static readonly double _ushape = 1 / Math.Sqrt(2);
        private static readonly double _rectangular = 1 / Math.Sqrt(3);
        private static readonly double _triangular = 1 / Math.Sqrt(6);

        /// <summary>
        /// Gets a normal distribution multiplication factor.
        /// </summary>
        public static double Normal
        {
            get { return _normal; }
        }

        /// <summary>
        /// Gets a u-shape distribution multiplication factor.
        /// </summary>
        public static double Ushape
        {
            get { return _ushape; }
        }

        /// <summary>
        /// Gets a rectangular distribution multiplication factor.
        /// </summary>
        public static double Rectangular
        {
            get { return _rectangular; }
        }

        /// <summary>
        /// Gets a triangular distribution multiplication factor.
        /// </summary>
        public static double Triangular
        {
            get { return _triangular; }
        }
    }

    /// <summary>
    /// Extension to <see cref="RecorderType"/>.
    /// </summary>
    public static class EnumExtentions
    {

        /// <summary>
        /// Determines whether this instance is mu possible for the specified recorder type.
        /// </summary>
        /// <param name="recorderType">The recorder.</param>
        /// <returns>
        ///   <c>True</c> if this instance is mu possible for the specified recorder type; otherwise, <c>False</c>.
        /// </returns>
        public static bool IsMUPossible(this RecorderType recorderType)
        {
            // Only these five recorder types return true. Any other RecorderType value returns
            // false, which makes the torque amplifier calculation report an unsupported recorder.
            return (recorderType == RecorderType.PWII || recorderType == RecorderType.PWIII || recorderType == RecorderType.Recorder || recorderType == RecorderType.GN310 || recorderType == RecorderType.GN610);
        }
    }

    /// <summary>
    /// Helper class for MU-H2 functions.
    /// </summary>
    public class MUHelper
    {
        internal static readonly double SQRT2 = Math.Sqrt(2);//sqrt(2)
        /// <summary>
        /// Converts values given in parts per million to plain fractions, e.g. 25 ppm × 1e-6 =
        /// 2.5e-5.
        /// </summary>
        internal static readonly double PPM_FACTOR = 1e-6;// 1e-6
        /// <summary>
        /// Divisor that turns percentage specifications into fractions.
        /// </summary>
        internal static readonly double PERCENTAGE = 100;

        /// <summary>
        /// Looks up one entry and scales it by factor. An absent or empty entry gives NaN rather
        /// than zero, so callers can tell a missing value from a real 0.
        /// </summary>
        internal static double GetDoubleValue(string variableName, string dataset, double factor = 1)
        {
            string innerValue = GetStringValue(variableName, dataset);
            if (!string.IsNullOrEmpty(innerValue))
            {
                return factor * MUHelper.ConvertToDouble(innerValue);
            }

            return double.NaN;
        }

        internal static List<double> GetDoubleValues(string variableName, string dataset, double factor = 1)
        {
            string innerValue = GetStringValue(variableName, dataset);
            return GetDoubleValues(innerValue, factor);
        }

        /// <summary>
        /// Splits on ';' and converts each piece, so "1,5;2Hz" with factor 10 gives [15, 20] in any
        /// culture. Null or empty input gives null rather than an empty list, and an empty piece,
        /// as in "1;;2", becomes NaN.
        /// </summary>
        internal static List<double> GetDoubleValues(string strDoubleValue, double factor = 1)
        {
            if (!string.IsNullOrEmpty(strDoubleValue))
            {
                string[] values = strDoubleValue.Split(';');
                if (values == null)
                    return null;

                List<double> innerValues = new List<double>();
                for (int index = 0; index < values.Length; index++)
                {
                    innerValues.Add(factor * MUHelper.ConvertToDouble(values[index]));
                }

                return innerValues;
            }

            return null;
        }

        /// <summary>
        /// Reads an entry made of groups in braces and parses each group with GetDoubleValues, e.g.
        /// {1;2};{3} gives [[1, 2], [3]]. Text outside braces is ignored, a missing entry or one
        /// without braces gives an empty list, and an empty group {} adds a null element.
        /// </summary>
        internal static List<List<double>> GetDoubleValuesList(string variableName, string dataset, double factor = 1)
        {
            List<List<double>> innerValuesList = new List<List<double>>();
            string innerValue = GetStringValue(variableName, dataset);
            if (!string.IsNullOrEmpty(innerValue))
            {
                int startIndex = innerValue.IndexOf('{', 0);
                while (startIndex >= 0)
                {
                    int endIndex = innerValue.IndexOf('}', startIndex);
                    string subValue = innerValue.Substring(startIndex + 1, endIndex - startIndex - 1);

                    List<double> values = GetDoubleValues(subValue, factor);

                    // Note: Add can store null. But, Count will be != zero
                    innerValuesList.Add(values);

                    // Searching again from the closing brace moves on to the next group; the loop
                    // ends when no further '{' follows.
                    startIndex = innerValue.IndexOf('{', endIndex);
                }  
            }

            //No search, no results found, return empty list
            return innerValuesList;
        }

        /// <summary>
        /// Empty input maps to NaN. Otherwise one unit suffix is removed before the separator is
        /// normalised, so "50 Hz" parses as 50.
        /// </summary>
        internal static double ConvertToDouble(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                return double.NaN;
            }

            // remove units, e.g. "Hz", "Nm"
            strValue = RemoveUnits(strValue).Trim();
            strValue = CommaDotReplacement(strValue);

            return Perception.Core.Conversion.FloatingPoint.ConvertStringToDouble(strValue);
        }

        /// <summary>
        /// Rewrites the number to use the current culture's decimal separator: in a comma culture
        /// "1.5" becomes "1,5", and in a dot culture "1,5" becomes "1.5". Files written with either
        /// separator therefore parse alike.
        /// </summary>
        internal static string CommaDotReplacement(string cStr)
        {
            cStr = cStr.Trim();

            if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                cStr = cStr.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            else
                cStr = cStr.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            return cStr;
        }

        /// <summary>
        /// Strips at most one trailing unit, checking the suffixes in array order and stopping at
        /// the first match. Matching is case-sensitive, so "10 Nm" loses "Nm" but "10 nm" is
        /// returned unchanged. A space left before the unit is trimmed later by ConvertToDouble.
        /// </summary>
        internal static string RemoveUnits(string strValue)
        {
            string[] units = new string[] { "A", "V", "RPM", "Hz", "Nm", "s" };
            strValue = strValue.Trim();
            for (int index = 0; index < units.Length; index++)
            {
                if (strValue.EndsWith(units[index]))
                {
                    return strValue.Substring(0, strValue.Length - units[index].Length);
                }
            }

            return strValue;
        }

        /// <summary>
        /// Same lookup and split as GetDoubleValues, but each piece is kept as text with enclosing
        /// quotes removed. A missing entry gives null.
        /// </summary>
        internal static List<string> GetStringValues(string variableName, string dataset)
        {
            string innerValue = GetStringValue(variableName, dataset);
            if (!string.IsNullOrEmpty(innerValue))
            {
                string[] values = innerValue.Split(';');
                if (values == null)
                    return null;

                List<string> innerValues = new List<string>();
                for (int index = 0; index < values.Length; index++)
                {
                    innerValues.Add(MUHelper.RemoveQuotes(values[index]));
                }

                return innerValues;
            }

            return null;
        }

        /// <summary>
        /// Scans the dataset line by line, accepting CRLF, LF or CR endings and skipping blank
        /// lines and lines starting with "//". One trailing ';' is dropped, and a line then needs
        /// at least two fields. The first field is not trimmed and must equal variableName apart
        /// from case; the first matching line wins. Its other fields are trimmed, unquoted and
        /// rejoined with ';', so the line Gain; "1,5"; 2; returns 1,5;2 for "gain". No match
        /// returns an empty string, never null.
        /// </summary>
        internal static string GetStringValue(string variableName, string dataset)
        {
            string[] lines = System.Text.RegularExpressions.Regex.Split(dataset, "\\r?\\n|\\r");
            for (int index = 0; index < lines.Length; index++)
            {
                string innerLine = lines[index].Trim();
                if (String.IsNullOrEmpty(innerLine) || innerLine.StartsWith("//"))
                    continue;

                if (innerLine.EndsWith(";"))
                    innerLine = innerLine.Remove(innerLine.Length - 1, 1);

                string[] parts = innerLine.Split(';');
                if (parts.Length < 2)
                    continue;

                string name = parts[0];
                if (!name.Equals(variableName, StringComparison.OrdinalIgnoreCase))
                    continue;

                string value = MUHelper.RemoveQuotes(parts[1]);
                if (parts.Length > 2)
                {
                    for (int cntr = 2; cntr < parts.Length; cntr++)
                    {
                        value += (";" + MUHelper.RemoveQuotes(parts[cntr]));
                    }
                }

                return value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Trims, then removes one pair of double quotes only when they start and end the value.
        /// </summary>
        internal static string RemoveQuotes(string strInputVal)
        {
            string inputVal = strInputVal.Trim();
            if (inputVal.StartsWith("\"") && inputVal.EndsWith("\""))
            {
                inputVal = inputVal.Substring(1, inputVal.Length - 2);
            }

            return inputVal;
        }

        /// <summary>
        /// Only Yes, True or 1 (in any case) give true. A missing entry or any other text, such as
        /// On, gives false.
        /// </summary>
        internal static bool GetBooleanValue(string variableName, string dataset)
        {
            string innerValue = GetStringValue(variableName, dataset);
            if (string.IsNullOrEmpty(innerValue))
                return false;

            if (innerValue.Equals("Yes", StringComparison.OrdinalIgnoreCase))
                return true;
            if (innerValue.Equals("True", StringComparison.OrdinalIgnoreCase))
                return true;
            if (innerValue.Equals("1", StringComparison.OrdinalIgnoreCase))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the file text only when it is non-empty and has a Type entry equal to inputType,
        /// ignoring case. Otherwise it returns an empty string with the reason in msg, which is set
        /// on every return path. Exceptions from File.ReadAllText, such as for a missing file, are
        /// not caught here.
        /// </summary>
        internal static string GetAllText(string inputType, string fileName, out string msg)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                msg = "File '" + fileName + "' does not exist";
                return string.Empty;
            }

            string innerVaue = System.IO.File.ReadAllText(fileName);
            if (string.IsNullOrEmpty(innerVaue))
            {
                msg = "File '" + fileName + "' does is empty";
                return string.Empty;
            }

            string type = MUHelper.GetStringValue("Type", innerVaue);
            if (string.IsNullOrEmpty(type))
            {
                msg = "File '" + fileName + "' has no type information";
                return string.Empty;
            }

            if (!type.Equals(inputType, StringComparison.InvariantCultureIgnoreCase))
            {
                msg = "File '" + fileName + "' has incorrect information not related to '" + inputType + "'";
                return string.Empty;
            }

            msg = string.Empty;
            return innerVaue;
        }

        /// <summary>
        /// Lists the *.txt files directly in the folder, not in subfolders, as full paths. A blank
        /// or missing folder, or a folder with no such files, returns null with the reason in msg.
        /// </summary>
        internal static string[] GetFileNames(string SelectedFolder, out string msg)
        {
            if (string.IsNullOrEmpty(SelectedFolder))
            {
                msg = "No folder selected";
                return null;
            }

            if (!System.IO.Directory.Exists(SelectedFolder))
            {
                msg = "Folder '" + SelectedFolder + "' does not exist";
                return null;
            }

            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(SelectedFolder);
            System.IO.FileInfo[] files = dir.GetFiles("*.txt");
            List<string> fileList = new List<string>();
            foreach (System.IO.FileInfo f in files)
            {
                fileList.Add(f.FullName);
            }

            if (fileList.Count < 1)
            {
                msg = "Folder '" + SelectedFolder + "' does not contain any file";
                return null;
            }
            msg = "";
            return fileList.ToArray();
        }

        /// <summary>
        /// Root sum of squares of the given components, e.g. SQRT(3, 4) = 5. With no arguments it
        /// returns 0, and signs do not matter because each value is squared.
        /// </summary>
        internal static double SQRT(params double[] values)
        {
            double result = 0;
            for (int index = 0; index < values.Length; index++)
            {
                result += (values[index] * values[index]);
            }

            return Math.Sqrt(result);
        }

        /// <summary>
        /// Returns the larger distance, in kelvin, between the nominal temperature (given in °C and
        /// converted here) and either end of the kelvin range. Example: nominal 23 °C is 296.15 K,
        /// and with 293.15 K to 303.15 K the distances are 3 and 7, so 7 is returned.
        /// </summary>
        internal static double GetDeltaT(double nominalTemperature, double temperature_Max_K,  double temperature_Min_K)
        {
            double nominalTemperature_K = nominalTemperature + 273.15;                     // Celsius -> Kelvin

            // Get correct DT
            double DT = 12; 
            if (Math.Abs(nominalTemperature_K - temperature_Max_K) >= Math.Abs(nominalTemperature_K - temperature_Min_K))
            {
                DT = Math.Abs(nominalTemperature_K - temperature_Max_K);
            }
            else
            {
                DT = Math.Abs(nominalTemperature_K - temperature_Min_K);
            }

            return DT;

        }
    }

    /// <summary>
    /// Value range of a given name.
    /// </summary>
    /// <seealso cref="Perception.Core.Property.PropertyChanged" />
    public class Range : PropertyChanged
    {

        private string _name;
        private List<double> _values;
        private string _unit;

        /// <summary>
        /// Initializes a new instance of the <see cref="Range"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="unit">Unit.</param>
        public Range(string name, string unit)
        {
            _name = name;
            _unit = unit;
        }

        /// <summary>
        /// Gets the name of range.
        /// </summary>
        public string Name
        {
            get { return _name; }
            // Private setter; the constructor writes the field directly, so creating a Range
            // raises no notification.
            private set
            {
                if (value == _name)
                    return;

                _name = value;
                NotifyPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Gets values in this range.
        /// </summary>
        public IReadOnlyList<double> Values
        {
            get { return _values; }
            internal set
            {
                if (value == _values)
                    return;

                // The incoming sequence is copied into a new list, so later changes to the
                // caller's collection do not alter this range. The check above compares
                // references, so a different list with equal contents is still copied and
                // notified.
                _values = new List<double>(value);
                NotifyPropertyChanged(nameof(Values));
            }
        }

        /// <summary>
        /// Gets unit of range.
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            internal set
            {
                if (value == _unit)
                    return;

                _unit = value;
                NotifyPropertyChanged(nameof(Unit));
            }
        }

        /// <summary>
        /// Gets the number of values in this range.
        /// </summary>
        public int Count
        {
            get
            {
                // _values stays null until Values is first assigned, so Count reports 0 rather
                // than throwing.
                if (_values == null)
                    return 0;

                return _values.Count;
            }
        }

       /// <summary>
        /// Gets the string representation of a value at a given index.
       /// </summary>
       /// <param name="index">Index to use.</param>
       /// <returns>String representation, if index valid; otherwise empty.</returns>
        public string GetValue(int index)
        {
            // Formats with the current culture and appends the unit with no space, e.g. 1.5 with
            // unit Nm gives "1.5Nm". An unset list or an out-of-range index gives an empty string.
            if ((_values != null) && (index > -1) && (index < _values.Count))
            {
                return _values[index].ToString() + _unit;
            }
            return string.Empty;
        }
    }
}
