/*
 * Static helpers for a plain-text dataset of name;value lines and for displaying numbers.
 * GetStringValue finds an entry, and the typed getters (double, double arrays, brace-grouped
 * lists, string arrays, booleans) build on it. Numeric text goes through ConvertToDouble, which
 * strips a unit suffix and switches the decimal separator to the current culture's. GetAllText and
 * GetFileNames load .txt files and report the cases they check through an out message rather than
 * by throwing. Round2Number scales a value to a prefix and formats it, rounding uncertainty values
 * upward.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

namespace Perception.Sheets.MU
{
   public class MUHelper
   {
      internal const double SQRT2 = 1.41421356237309504880;
      /// <summary>
      /// Turns parts per million into a plain ratio: 50 ppm × 0.000001 = 0.00005.
      /// </summary>
      internal const double PPM_FACTOR = 0.000001;
      internal const double PERCENTAGE = 100.0;

      /// <summary>
      /// Each TXT_ property reads its resource on every access instead of caching it.
      /// </summary>
      internal static string TXT_ONLY_CARD
      {
         get => Perception.Sheets.MU.Properties.Resources.IDS_OnlyRecorder;
      }

      internal static string TXT_CARD_AND_PROBE
      {
         get => Perception.Sheets.MU.Properties.Resources.IDS_RecorderAndProbe;
      }

      internal static string TXT_CURRENT_METHODE
      {
         get => Perception.Sheets.MU.Properties.Resources.IDS_CurrentMethod;
      }
      internal static string TXT_CARD_AND_CT
      {
         get => Perception.Sheets.MU.Properties.Resources.IDSRecorderAndCT;
      }

      /// <summary>
      /// Any value other than DC, AC or Mechanical, including an undefined integer cast to the
      /// enum, gives "-".
      /// </summary>
      public static string GetCalculationTypeAsString(CalculationType calculationType)
      {
         switch (calculationType)
         {
            case CalculationType.DC:
               return Properties.Resources.IDS_DC;
            case CalculationType.AC:
               return Properties.Resources.IDS_AC;
            case CalculationType.Mechanical:
               return Properties.Resources.IDS_Mechanical;
            default:
               return "-";
         }

      }

      /// <summary>
      /// Returns {unit with prefix, value at 2 decimals, value at maxDecimalDigitsDisplayed
      /// decimals}. For example, 2500 with "W" gives pow 3 and 2.5, so the result is {"kW", "2.50",
      /// "2.50000"}. The same value with "Pa" gives {"e3Pa", ...}.
      /// </summary>
      public static string[] Round2Number(double originalNumber, string Unit, bool isValueMU, int maxDecimalDigitsDisplayed = 5)
      {
         string[] s = new string[3];
         
         

         double number1 = originalNumber;
         double number2 = originalNumber;

         bool isElectricalUnit = false;
         // Only these four units get letter prefixes (M, k, m, µ). Matching is exact, so "w" or
         // "mV" are handled like any other unit and get an exponent tag such as "e3".
         string[] electricalUnits = {"W","Nm","V","A" };
         if (electricalUnits.Contains(Unit)) 
         {
            isElectricalUnit = true;
         }

         double pow = 1;
         bool isNegative = false;
         // The sign is removed for prefix choice and rounding and restored at the end. Because the
         // ceiling is applied to the magnitude, negative uncertainties round away from zero:
         // -1.234 gives "-1.24".
         if (originalNumber < 0)
         { 
            originalNumber = System.Math.Abs(originalNumber);
            isNegative = true;
         }

         // % and RPM are never scaled. Every other unit, including an unknown one, may get a
         // prefix or exponent tag.
         if (Unit != "%" && Unit != "RPM")
         {
            if (originalNumber >= System.Math.Pow(10, 6))
            {
               pow = 6;
               Unit = isElectricalUnit ? "M" + Unit : "e" + pow.ToString() + Unit;

            }
            else if (originalNumber >= System.Math.Pow(10, 3))
            {
               pow = 3;
               Unit = isElectricalUnit ? "k" + Unit : "e" + pow.ToString() + Unit;

            }
            else if (originalNumber >= 1)
            {
               pow = 0;

            }
            else if (originalNumber >= System.Math.Pow(10, -3))
            {
               pow = -3;
               Unit = isElectricalUnit ? "m" + Unit : "e" + pow.ToString() + Unit;
            }
            else if (originalNumber == 0)
            {
               // Zero is below 1e-3, so it needs this branch to stay unscaled instead of being
               // tagged as µ or e-6.
               pow = 0;
            }
            else
            {
               // Values below 1e-3 land here. NaN does too, because every comparison above is
               // false for it.
               pow = -6;
               Unit = isElectricalUnit ? "µ" + Unit : "e" + pow.ToString() + Unit;
            }
         }
         else
         {
            pow = 0;
         }

         originalNumber = originalNumber / System.Math.Pow(10, pow);

         // Uncertainty values are rounded up, so the shown magnitude is never smaller than the
         // real one. Other values use Math.Round, which by default rounds halves to even.
         if (isValueMU)
         {

            number1 = CeilingToDecimals(originalNumber, 2);
            number2 = CeilingToDecimals(originalNumber, maxDecimalDigitsDisplayed);
         }
         else
         {
            number1 = System.Math.Round(originalNumber * System.Math.Pow(10, 2)) / System.Math.Pow(10, 2);
            number2 = System.Math.Round(originalNumber * System.Math.Pow(10, maxDecimalDigitsDisplayed)) / System.Math.Pow(10, maxDecimalDigitsDisplayed);            
         }
         // Builds "0." followed by one zero per displayed digit, e.g. "0.00000" for the default of
         // 5.
         string strPatern = "0.";
         for(int i = 1;i<= maxDecimalDigitsDisplayed;i++)
         {
            strPatern += "0";
         }
         
         
         if (isNegative)
         {
            number1 = -number1;
            number2 = -number2;
         }

         s[0] = Unit;
         // The short form always uses two decimals, whatever maxDecimalDigitsDisplayed is.
         s[1] = number1.ToString("0.00");
         s[2] = number2.ToString(strPatern);

         return s;
      }

      /// <summary>
      /// Rounds upward to the given number of decimals: 1.234 at 2 gives Ceiling(123.4) = 124, so
      /// the result is 1.24.
      /// </summary>
      private static double CeilingToDecimals(double value, int decimals)
      {
         double scale = System.Math.Pow(10, decimals);
         double rounded = System.Math.Round(value * scale);
         // Values already at that precision are returned as they are. Without this check, 1.1 ×
         // 100 = 110.00000000000001 would be ceiled to 111 and give 1.11.
         if (rounded / scale == value)
            return rounded / scale;
         return System.Math.Ceiling(value * scale) / scale;
      }


      /// <summary>
      /// Returns NaN when the entry is missing or empty. Otherwise the parsed value is multiplied
      /// by factor: "2.5V" with factor 1000 gives 2500.
      /// </summary>
      public static double GetDoubleValue(string variableName, string dataset, double factor = 1.0)
      {
         string strValue = GetStringValue(variableName, dataset);
         if (!string.IsNullOrEmpty(strValue))
         {
            return factor * ConvertToDouble(strValue);
         }

         return Double.NaN;
      }

      public static double[] GetDoubleValues(string variableName, string dataset, double factor = 1.0)
      {
         string strDoubleValue = GetStringValue(variableName, dataset);
         return GetDoubleValues(strDoubleValue,factor);
      }
      
      /// <summary>
      /// Null or empty input returns null rather than an empty array. Empty parts are not skipped;
      /// they go through ConvertToDouble as NaN, so "1;;2" gives {1, NaN, 2}.
      /// </summary>
      public static double[] GetDoubleValues(string strDoubleValue, double factor = 1.0)
      {
         if (!string.IsNullOrEmpty(strDoubleValue))
         {
            string[] values = strDoubleValue.Split(';');
            if (values == null)
            {
               return null;
            }

            List<double> dValues = new List<double>();

            for (int i = 0; i < values.Length; i++)
            {
               dValues.Add(factor * ConvertToDouble(values[i]));
            }

            return dValues.ToArray();
         }
         return null;
      }

      /// <summary>
      /// Reads text such as {1;2}{3;4} into one array per brace pair. An empty pair {} adds a null
      /// entry. A missing entry gives an empty list, never null.
      /// </summary>
      public static List<double[]> GetDoubleValuesList(string variableName, string dataset, double factor = 1.0)
      {
         List<double[]> lstValues = new List<double[]>();

         string strList = GetStringValue(variableName, dataset);

         if (!string.IsNullOrEmpty(strList))
         {
            int idx = strList.IndexOf('{', 0);

            while (idx >= 0)
            {
               int idxEnd = strList.IndexOf('}', idx);
               // A '{' with no later '}' ends the scan, and that trailing group is dropped.
               if (idxEnd < 0)
                  break;

               string subStr = strList.Substring(idx + 1, idxEnd - idx - 1);

               double[] dValues = GetDoubleValues(subStr, factor);

               lstValues.Add(dValues);

               // The search resumes at the closing brace, so any text between pairs is ignored.
               idx = strList.IndexOf('{', idxEnd);
            }

         }

         return lstValues;

      }



      public static double ConvertToDouble(string strValue)
      {
         if (string.IsNullOrEmpty(strValue))
            return double.NaN;

         // The unit is stripped before the separator is swapped. The second Trim removes the space
         // left by input such as "1.5 V".
         strValue = RemoveUnits(strValue).Trim();

         strValue = CommaDotReplacement(strValue);

         return Core.Conversion.FloatingPoint.ConvertStringToDouble(strValue);
      }
      public static string CommaDotReplacement(string cStr)
      {
         cStr = cStr.Trim();
         // Rewrites whichever of '.' and ',' is not the culture's decimal separator into that
         // separator. As a result, "1.5" and "1,5" read the same under either culture.
         if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
         {
            cStr = cStr.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
         }
         else
         {
            cStr = cStr.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

         }

         return cStr;
      }
      private static string RemoveUnits(string strValue)
      {
         // Only the first listed suffix that matches is removed, and only once. The check is
         // case-sensitive, so "1500RPM" gives "1500" but "1500rpm" is unchanged.
         string[] strUnits = { "A", "V", "RPM", "Hz","Nm","s"};

         strValue = strValue.Trim();

         for (int i = 0; i < strUnits.Length; i++)
         {
            if (strValue.EndsWith(strUnits[i]))
            {
               return strValue.Substring(0, strValue.Length - strUnits[i].Length);
            }
         }

         return strValue;

      }

      public static string ConvertDouble2String(double value, int signif = 4, string units = "")
      {
         // NaN becomes an empty string. Other values go to the core formatter with signif
         // significant digits and the units text.
         if (Double.IsNaN(value))
            return "";

         return Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(value, signif, units);

      }
      /// <summary>
      /// Like GetDoubleValues but keeps text. Each ';' part loses its enclosing quotes, and empty
      /// parts stay as empty strings.
      /// </summary>
      public static string[] GetStringValues(string variableName, string dataset)
      {

         string strValue = GetStringValue(variableName, dataset);

         if (!string.IsNullOrEmpty(strValue))
         {
            string[] values = strValue.Split(';');
            if (values == null)
            {
               return null;
            }

            List<string> sValues = new List<string>();

            for (int i = 0; i < values.Length; i++)
            {
               sValues.Add(RemoveQuotes(values[i]));
            }

            return sValues.ToArray();
         }
         return null;
      }
      /// <summary>
      /// Returns the value of the first line whose first ';' field equals variableName, ignoring
      /// case, so later duplicates are ignored. A missing name gives string.Empty, never null.
      /// dataset must not be null, because Regex.Split throws on null input.
      /// </summary>
      public static string GetStringValue(string variableName, string dataset)
      {
         char[] separators = new char[] { ';' };

         // "\r\n" is listed first so a CRLF pair splits once instead of leaving an empty line
         // between.
         string[] lines = System.Text.RegularExpressions.Regex.Split(dataset, "\r\n|\r|\n");

         for (int i = 0; i < lines.Length; i++)
         {

            string strLine = lines[i];

            strLine = strLine.Trim();
            if (!string.IsNullOrEmpty(strLine))
            {
               // ignore comments
               if (!strLine.StartsWith("//"))
               {
                  // One trailing ';' is dropped, so "Gain;5;" does not produce an extra empty
                  // field.
                  if (strLine.EndsWith(";"))
                     strLine = strLine.Remove(strLine.Length - 1);

                  string[] values = strLine.Split(separators);
                  if (values.Length >= 2)
                  {

                     string varName = values[0];
                     if (varName.Equals(variableName, StringComparison.OrdinalIgnoreCase))
                     {
                        string str = RemoveQuotes(values[1]);
                        // Quotes do not protect ';', so fields after the first value are unquoted
                        // one by one and rejoined with ';'. For example, Gain;"x";2 gives "x;2".
                        if (values.Length > 2)
                        {

                           // to parse vector separated by ;
                           for (int j = 2; j < values.Length; j++)
                           {
                              str = str + ";" + RemoveQuotes(values[j]);
                           }
                        }

                        return str;
                     }
                  }
               }
            }
         }

         return string.Empty;

      }
      /// <summary>
      /// Removes only one enclosing pair of double quotes after trimming. Inner quotes, or a quote
      /// on just one side, are kept.
      /// </summary>
      public static string RemoveQuotes(string strInputVal)
      {
         string strTemp = strInputVal.Trim();

        // remove quotes for strings
         if (strTemp.StartsWith("\"") && strTemp.EndsWith("\""))
         {
            strTemp = strTemp.Substring(1, strTemp.Length - 2);
         }

         return strTemp;

      }
      /// <summary>
      /// Only Yes, True or 1, in any case, give true. Anything else, including a missing entry,
      /// gives false.
      /// </summary>
      public static bool GetBooleanValue(string variableName, string dataset)
      {
         string strVal = GetStringValue(variableName, dataset);
         if (string.IsNullOrEmpty(strVal))
            return false;


         if (strVal.Equals("Yes", StringComparison.OrdinalIgnoreCase))
         {
            return true;
         }
         else if (strVal.Equals("True", StringComparison.OrdinalIgnoreCase))
         {
            return true;
         }
         else if (strVal.Equals("1", StringComparison.OrdinalIgnoreCase))
         {
            return true;
         }
         else
         {
            return false;
         }

      }

      /// <summary>
      /// Returns the file text only when its Type entry equals inputType, ignoring case. Every
      /// rejected case returns string.Empty with the reason in msg. Read errors from
      /// File.ReadAllText, such as a path that does not exist, are not caught.
      /// </summary>
      public static string GetAllText(string inputType, string fileName, out string msg)
      {

         if (string.IsNullOrEmpty(fileName))
         {
            msg = "File '" + fileName + "' does not exist";
            return string.Empty;
         }

         string dataset = System.IO.File.ReadAllText(fileName);
         if (string.IsNullOrEmpty(dataset))
         {
            msg = "File '" + fileName + "' does is empty";
            return string.Empty;
         }

         // check type of data 
         string strType = GetStringValue("Type", dataset);

         if (string.IsNullOrEmpty(strType))
         {
            msg = "File '" + fileName + "' has no type information";
            return string.Empty;
         }
         if (!strType.Equals(inputType, StringComparison.InvariantCultureIgnoreCase)) // e.g: muDrive
         {
            msg = "File '" + fileName + "' has incorrect information not related to '" + inputType + "'";
            return string.Empty;
         }

         msg = string.Empty;
         return dataset;
      }
      public static string[] GetFileNames(string SelectedFolder, out string msg)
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

         System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(SelectedFolder);
         // Only the folder's top level is searched, and the returned names are full paths.
         System.IO.FileInfo[] fileInfo = di.GetFiles("*.txt");

         List<string> fileNames = new List<string>();
         foreach (System.IO.FileInfo fi in fileInfo)
         {
            fileNames.Add(fi.FullName);
         }

         if (fileNames.Count < 1)
         {
            msg = "Folder '" + SelectedFolder + "' does not contain any file";
            return null;
         }

         msg = "";
         return fileNames.ToArray();
      }
      /// <summary>
      /// Looks for pdfName in an MUSetup folder beside the running executable. If it is absent,
      /// returns false with the full path in msg; otherwise OpenPDF opens it.
      /// </summary>
      public static bool OpenSetupPDF(string pdfName, out string msg)
      {
         
         msg = string.Empty;
         string docPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
         string fileName = System.IO.Path.Combine(docPath, @"MUSetup");
         fileName = System.IO.Path.Combine(fileName, pdfName);

         if (System.IO.File.Exists(fileName))
         {
            return OpenPDF(fileName, out msg);
         }

         msg = "Can not find the file: " + Environment.NewLine + "'" + fileName+ "'";

         return false;
 
      }
      /// <summary>
      /// Any exception from Process.Start is caught and turned into false, with the file name and
      /// the exception message in msg.
      /// </summary>
      public static bool OpenPDF(string fileName, out string msg)
      {
         msg = string.Empty;
         try
         {
            System.Diagnostics.Process.Start(fileName);
         }
         catch (Exception ex)
         {
            msg = "Can not open the file:" + Environment.NewLine + fileName + Environment.NewLine + ex.Message;

            return false;
         }

         return true;
         
      }
      /// <summary>
      /// Root-sum-square of up to six terms, with unused terms defaulting to 0: SQRT(3, 4) = 5.
      /// Signs don't matter because each term is squared.
      /// </summary>
      public static double SQRT(double x1, double x2 = 0.0, double x3 = 0.0, double x4 = 0.0, double x5 = 0.0, double x6 = 0.0)
      {
         Double v = x1 * x1 + x2 * x2 + x3 * x3 + x4 * x4 + x5 * x5 + x6 * x6;

         return System.Math.Sqrt(v);
      }
   }
       
}
