using System;
using System.Globalization;
using Microsoft.Win32;


namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Contour UI floating pointer string class. 
    /// </summary>
    public static class FloatingPointString
    {
        /// <summary>
        /// Attempts to parse by using current ui string.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <param name="result">The float value.</param>
        /// <returns>True if success otherwise false.</returns>
        public static bool TryParse(string s, out float result)
        {
            // This uses the UI culture, not CurrentCulture, so the decimal separator follows the
            // display language.
            return TryParse(s, CultureInfo.CurrentUICulture, out result);
        }

        /// <summary>
        /// Attempts to parse by using current ui string.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <param name="cultureInfo">Culture info.</param>
        /// <param name="result">The float value.</param>
        /// <returns>True if success otherwise false.</returns>
        public static bool TryParse(string s, CultureInfo cultureInfo, out float result)
        {
            // NaN is the result on every failure path.
            result = float.NaN;
            double doubleResult;

            if (!TryParse(s, cultureInfo, out doubleResult)) return false;

            // This narrowing cast turns magnitudes beyond float range into infinity and loses
            // precision past about seven digits.
            result = (float)doubleResult;
            return true;
        }

        /// <summary>
        /// Attempts to parse by using current ui string.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <param name="result">The double value.</param>
        /// <returns>True if success otherwise false.</returns>
        public static bool TryParse(string s, out double result)
        {
            return TryParse(s, CultureInfo.CurrentUICulture, out result);
        }

        /// <summary>
        /// Attempts to parse by using current ui string.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <param name="cultureInfo">Culture info.</param>
        /// <param name="result">The double value.</param>
        /// <returns>True if success otherwise false.</returns>
        public static bool TryParse(string s, CultureInfo cultureInfo, out double result)
        {
            result = double.NaN;
            // Null or empty input fails at once.
            if (string.IsNullOrEmpty(s)) return false;

            double multiplier = 1.0;

            var value = s.Trim();
            // The suffix checks run in sequence on the already trimmed string, so the last one
            // that matches sets the multiplier. They are case-sensitive: "M" is 1e6 and "m" is
            // 1e-3. For example, "2.5k" gives 2500 and "4.7u" gives 4.7e-6.
            if (value.EndsWith("T"))
            {
                // TrimEnd strips every repeated suffix letter, so "3TT" parses as 3e12.
                value = value.TrimEnd('T');
                multiplier = 1.0e12;
            }

            if (value.EndsWith("G"))
            {
                value = value.TrimEnd('G');
                multiplier = 1.0e9;
            }

            if (value.EndsWith("M"))
            {
                value = value.TrimEnd('M');
                multiplier = 1.0e6;
            }

            if (value.EndsWith("k"))
            {
                value = value.TrimEnd('k');
                multiplier = 1.0e3;
            }

            if (value.EndsWith("m"))
            {
                value = value.TrimEnd('m');
                multiplier = 1.0e-3;
            }

            if (value.EndsWith("u"))
            {
                value = value.TrimEnd('u');
                multiplier = 1.0e-6;
            }

            if (value.EndsWith("n"))
            {
                value = value.TrimEnd('n');
                multiplier = 1.0e-9;
            }

            if (value.EndsWith("p"))
            {
                value = value.TrimEnd('p');
                multiplier = 1.0e-12;
            }


            // NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding white
            // space, but not group separators. A suffix left in the string fails the parse.
            if (!double.TryParse(value, NumberStyles.Float, cultureInfo, out result)) return false;
            // The scaling is applied only after a successful parse, so a failed result stays NaN.
            result *= multiplier;
            return true;
        }

        /// <summary>
        /// Formates the specified float number.
        /// </summary>
        /// <param name="f">The number.</param>
        /// <param name="numberOfDigits">The number of digits.</param>
        /// <returns>Formated string.</returns>
        public static string Format(float f, int numberOfDigits)
        {
            // Trailing zeros are trimmed by default, and no unit is added.
            return Format(f, numberOfDigits, true);
        }

        /// <summary>
        /// Formates the specified float number.
        /// </summary>
        /// <param name="f">The number.</param>
        /// <param name="numberOfDigits">The number of digits.</param>
        /// <param name="trimEndZeros">if set to <c>true</c> [trim end zeros].</param>
        /// <returns>Formated string.</returns>
        public static string Format(float f, int numberOfDigits, bool trimEndZeros)
        {
            return Format(f, numberOfDigits, trimEndZeros, null);
        }

        /// <summary>
        /// Formates the specified float number.
        /// </summary>
        /// <param name="f">The number.</param>
        /// <param name="numberOfDigits">The number of digits.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>Formated string.</returns>
        public static string Format(float f, int numberOfDigits, string unit)
        {
            return Format(f, numberOfDigits, true, unit);
        }

        /// <summary>
        /// Formates the specified float number.
        /// </summary>
        /// <param name="f">The number.</param>
        /// <param name="trimEndZeros">if set to <c>true</c> [trim end zeros].</param>
        /// <param name="unit">The unit.</param>
        /// <returns>Formated string.</returns>
        public static string Format(float f, bool trimEndZeros, string unit)
        {
            bool allowPrefix, trimEndZeroes;
            // The preferred digit count and prefix rule come from the unit, but the caller's
            // trimEndZeros wins over the unit's preference.
            int numberOfDigits = PreferredNumberOfDigits(unit, out allowPrefix, out trimEndZeroes);
            return Format(f, numberOfDigits, trimEndZeros, unit, allowPrefix);
        }

        /// <summary>
        /// Formates the specified float number.
        /// </summary>
        /// <param name="f">The number.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>Formated string.</returns>
        public static string Format(float f, string unit)
        {
            bool allowPrefix, trimEndZeroes;
            int numberOfDigits = PreferredNumberOfDigits(unit, out allowPrefix, out trimEndZeroes);
           // Here the unit's own trim preference is used. For "dB" that means zeros are kept.
           return Format(f, numberOfDigits, trimEndZeroes, unit, allowPrefix);
        }
        
        /// <summary>
        /// Formats the specified f.
        /// </summary>
        /// <param name="f">The f.</param>
        /// <param name="trimEndZeros">if set to <c>true</c> [trim end zeros].</param>
        /// <param name="maxDigits">The maximum digits.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>Formated string.</returns>
        public static string Format(float f, bool trimEndZeros, int maxDigits, string unit)
        {
            bool allowPrefix, trimEndZeroes;
            int numberOfDigits = PreferredNumberOfDigits(unit, out allowPrefix, out trimEndZeroes);

            // maxDigits only lowers the preferred count; it never raises it.
            if (numberOfDigits > maxDigits)
            {
                numberOfDigits = maxDigits;
            }

            return Format(f, numberOfDigits, trimEndZeros, unit, allowPrefix);
        }

        /// <summary>
        /// Formates the specified f.
        /// </summary>
        /// <param name="f">The number to format.</param>
        /// <param name="numberOfDigits">The number of digits.</param>
        /// <param name="trimEndZeros">if set to <c>true</c> [trim end zeros].</param>
        /// <param name="unit">The unit.</param>
        /// <param name="allowPrefix">Allow prefix.</param>
        /// <returns>Formated string.</returns>
        public static string Format(float f, int numberOfDigits, bool trimEndZeros, string unit, bool allowPrefix = true)
        {
            // The style is taken from the shared selector, whose first use reads the per-user
            // registry. Unknown enum values fall back to SI prefixes.
            var type = FloatingPointFormatSelectorFactory.Instance.Selection;
            string s = string.Empty;
            switch (type)
            {
                default:
                case FloatingPointFormat.EngineeringFormatWithSIPrefixes:
                    s = EngineeringFormatWithSIPrefixes(f, numberOfDigits, trimEndZeros, unit, allowPrefix);
                    break;                                
                case FloatingPointFormat.EngineeringFormatWithExponents:
                    s = EngineeringFormatWithExponents(f, numberOfDigits, trimEndZeros, unit);
                    break;
                case FloatingPointFormat.ScientificNotation:
                    s = ScientificFormat(f, numberOfDigits, trimEndZeros, unit);
                    break;
                case FloatingPointFormat.ScientificNotationTrimExponents:
                    s = ScientificFormatTrimExponents(f, numberOfDigits, trimEndZeros, unit);
                    break;
            }

            return s;
        }

        /// <summary>
        /// Formates the specified f.
        /// </summary>
        /// <param name="f">The f.</param>
        /// <param name="numberOfDigits">The number of digits.</param>
        /// <param name="trimEndZeros">if set to <c>true</c> [trim end zeros].</param>
        /// <param name="unit">The unit.</param>
        /// <param name="allowPrefix">Allow prefix.</param>
        /// <returns>Formated string.</returns>
        private static string EngineeringFormatWithSIPrefixes(float f, int numberOfDigits, bool trimEndZeros, string unit, bool allowPrefix = true)
        {
            // NaN is shown as "?" in every format.
            if (float.IsNaN(f)) return "?";

            // This builds a fixed-point format string. For example, 3 digits gives "{0:F3}".
            string decimalFlag = string.Format("{{0:F{0}}}", numberOfDigits); //"{0:F3}"
            string s = string.Format(decimalFlag, f);
            float fabs = (float)Math.Abs(f);
            char unitcharacter = ' ';
            // For zero, or when prefixes are not allowed, the plain fixed-point string from above
            // is kept.
            if (fabs > 0 & allowPrefix) //return between 0.001 and 1000
            {
                // Below 1 pico and above 1 tera no prefix fits, so an exponent form is used.
                // Trimming is turned off so zeros in the exponent are not cut.
                if (fabs < 1.0e-12f)
                {
                    //less than 1 pico, use engineering format instead
                    s = string.Format("{0:00e+0}", f);
                    unitcharacter = ' ';
                    trimEndZeros = false;
                }
                else if (fabs < 1.0e-9f) // less than 1 nano, down to pico
                {
                    // The value is scaled to the prefix and then rounded. With 3 digits, 4.7e-10
                    // becomes "470.000", which trims to "470" with 'p'.
                    s = string.Format(decimalFlag, Math.Round(f * 1.0e12, numberOfDigits));
                    unitcharacter = 'p';
                }
                else if (fabs < 1.0e-6f) // more than 1 nano, less than 1 micro
                {
                    s = string.Format(decimalFlag, Math.Round(f * 1.0e9, numberOfDigits));
                    unitcharacter = 'n';
                }
                else if (fabs < 1.0e-3f) //more than 1 micro, less than 1 mini
                {
                    s = string.Format(decimalFlag, Math.Round(f * 1.0e6, numberOfDigits));
                    unitcharacter = 'u';
                }
                else if (fabs < 1.0f)  //more than 1 mini, less than 1
                {
                    // Values from 0.001 up to 0.1 switch to milli only at 2 digits or fewer. With
                    // 2 digits, 0.05 gives "50m"; with 3 digits it stays "0.050", which trims to
                    // "0.05".
                    if (fabs < 0.1 && numberOfDigits <= 2)
                    {
                        s = string.Format(decimalFlag, Math.Round(f * 1.0e3f, numberOfDigits));
                        unitcharacter = 'm';
                    }
                    else
                    {
                        // From 0.1 up to 1 no prefix is used, only rounding.
                        s = string.Format(decimalFlag, Math.Round(f, numberOfDigits));
                    }                    
                }
                else if (fabs > 1.0e12f)
                {
                    s = string.Format("{0:00e+0}", f);
                    unitcharacter = ' ';
                    trimEndZeros = false;
                }
                else if (fabs >= 1.0e9f)
                {
                    s = string.Format(decimalFlag, Math.Round(f / 1.0e9f, numberOfDigits));
                    unitcharacter = 'G';
                }
                else if (fabs >= 1.0e6f)
                {
                    s = string.Format(decimalFlag, Math.Round(f / 1.0e6f, numberOfDigits));
                    unitcharacter = 'M';
                }
                else if (fabs >= 1000f)
                {
                    s = string.Format(decimalFlag, Math.Round(f / 1.0e3f, numberOfDigits));
                    unitcharacter = 'k';
                }
            }
            // Trailing zeros are trimmed first and then a dangling separator, so "470.000" becomes
            // "470". With zero digits nothing is trimmed, since "100" would otherwise lose real
            // zeros.
            if (trimEndZeros && numberOfDigits > 0)
            {
                s = s.TrimEnd(new[] { '0' });
                s = s.TrimEnd(new[] { ',', '.' });
            }
            #region takle this "1000" rarley corner case
            // Rounding up can give 1000 of one prefix. At 0 digits, 9.9996e-10 scales to 999.96
            // and rounds to "1000" with 'p', which becomes "1n". The checks run in sequence so a
            // carry can move up through n and u. They only match a trimmed "1000".
            if (s == "1000" && unitcharacter == 'p')
            {
                s = "1";
                unitcharacter = 'n';
            }
            if (s == "1000" && unitcharacter == 'n')
            {
                s = "1";
                unitcharacter = 'u';
            }
            if (s == "1000" && unitcharacter == 'u')
            {
                s = "1";
                unitcharacter = 'm';
            }
            #endregion
            // Without a unit, only the prefix letter is attached. With a unit, the result has the
            // form "470p V".
            if (string.IsNullOrEmpty(unit))
            {
                if (unitcharacter != ' ') s = string.Format("{0}{1}", s, unitcharacter);
            }
            else
            {
                s = unitcharacter != ' ' ? string.Format("{0}{1} {2}", s, unitcharacter, unit) : s + " " + unit;
            }
            return s;
        }

        /// <summary>
        /// Forced to produce scientific notation
        /// </summary>
        /// <param name="f"></param>
        /// <param name="numberOfDigits"></param>
        /// <param name="trimEndZeros"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static string ScientificFormat(float f, int numberOfDigits = 4, bool trimEndZeros = false, string unit = "")
        {
            if (float.IsNaN(f)) return "?";
            // For example, 4 digits gives "{0:e4}". .NET writes a lowercase 'e', a sign and three
            // exponent digits, as in "1.2346e+004".
            string decimalFlag = string.Format("{{0:e{0}}}", numberOfDigits);
            string s = string.Format(decimalFlag, f);
            //code cleaning by converting "E" sign into "e" and trimEndZeroes option
            string[] sNumberAndExponents = s.Split(new[] { 'e' });
            if (sNumberAndExponents.Length == 2)
            {
                string sNumber = sNumberAndExponents[0];
                if (trimEndZeros && numberOfDigits > 0)
                {
                    sNumber = sNumber.TrimEnd(new[] { '0' });
                    sNumber = sNumber.TrimEnd(new[] { ',', '.' });
                }
                // The exponent part starts with its sign. Its digits lose their leading zeros and
                // are padded to two, so "+004" becomes "+04" and a zero exponent becomes "+00".
                char chNegativeSign = sNumberAndExponents[1][0];
                string sExponets = sNumberAndExponents[1].Substring(1);
                sExponets = sExponets.TrimStart(new[] { '0' });
                if (string.IsNullOrEmpty(sExponets))
                    sExponets = "00";
                else if (sExponets.Length < 2)
                    sExponets = "0" + sExponets;
                s = sNumber + "e" + chNegativeSign + sExponets;
            }
            else
            {
                // This branch is only for output that has no 'e', such as the infinity symbol.
                if (trimEndZeros)
                {
                    s = s.TrimEnd(new[] { '0' });
                    s = s.TrimEnd(new[] { ',', '.' });
                }
            }
            if (!string.IsNullOrEmpty(unit))
                s = string.Format("{0} {1}", s, unit);
            return s;
        }

        /// <summary>
        /// Forced to produce scientific notation, trimming exponets as well.
        /// </summary>
        /// <param name="f"></param>
        /// <param name="numberOfDigits"></param>
        /// <param name="trimEndZeros"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static string ScientificFormatTrimExponents(float f, int numberOfDigits = 4, bool trimEndZeros = false, string unit = "")
        {
            if (float.IsNaN(f)) return "?";
            string decimalFlag = string.Format("{{0:e{0}}}", numberOfDigits);
            string s = string.Format(decimalFlag, f);
            //code cleaning by converting "E" sign into "e" and trimEndZeroes option
            string[] sNumberAndExponents = s.Split(new[] { 'e' });
            if (sNumberAndExponents.Length == 2)
            {
                string sNumber = sNumberAndExponents[0];
                if (trimEndZeros && numberOfDigits > 0)
                {
                    sNumber = sNumber.TrimEnd(new[] { '0' });
                    sNumber = sNumber.TrimEnd(new[] { ',', '.' });
                }
                char chNegativeSign = sNumberAndExponents[1][0];
                string sExponets = sNumberAndExponents[1].Substring(1);
                // Here a zero exponent is dropped entirely and a '+' is omitted. For example,
                // "3.3650e+002" becomes "3.3650e2" and "6.4000e+000" becomes "6.4000".
                sExponets = sExponets.TrimStart(new[] { '0' });
                // apply the trim the exponents
                if (string.IsNullOrEmpty(sExponets))
                    s = sNumber;
                else if (chNegativeSign == '+')
                    s = sNumber + "e" + sExponets;
                else
                    s = sNumber + "e" + chNegativeSign + sExponets;
            }
            if (!string.IsNullOrEmpty(unit))
                s = string.Format("{0} {1}", s, unit);
            return s;
        }

        /// <summary>
        /// Forced to produce scientific notation with engineering exponent.
        /// </summary>
        /// <param name="f"></param>
        /// <param name="numberOfDigits"></param>
        /// <param name="trimEndZeros"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static string EngineeringFormatWithExponents(float f, int numberOfDigits = 4, bool trimEndZeros = false, string unit = "")
        {
            if (float.IsNaN(f)) return "?";
            // numberOfDigits has no effect in this format; EngineeringFormat fixes the decimals.
            // Its exponent is written without a '+', so a positive exponent's first digit takes
            // the sign slot when the string is rebuilt.
            string s = EngineeringFormat(f);
            //code cleaning by converting "E" sign into "e" and trimEndZeroes option
            string[] sNumberAndExponents = s.Split(new[] { 'e' });
            if (sNumberAndExponents.Length == 2)
            {
                string sNumber = sNumberAndExponents[0];
                if (trimEndZeros)
                {
                    sNumber = sNumber.TrimEnd(new[] { '0' });
                    sNumber = sNumber.TrimEnd(new[] { ',', '.' });
                }
                char chNegativeSign = sNumberAndExponents[1][0];
                string sExponets = sNumberAndExponents[1].Substring(1);
                sExponets = sExponets.TrimStart(new[] { '0' });
                // apply the trim the exponents
                s = sNumber + "e" + chNegativeSign + sExponets;
            }
            else
            {
                if (trimEndZeros)
                {
                    s = s.TrimEnd(new[] { '0' });
                    s = s.TrimEnd(new[] { ',', '.' });
                }
            }
            if (!string.IsNullOrEmpty(unit))
                s = string.Format("{0} {1}", s, unit);
            return s;
        }

        /// <summary>
        /// Engineering format is scientific notation whith the power always divisible by 3. 
        ///For example 0.013 E-2 is Engineering notation whereas 1.3 E-3 is scientific notation. 
        ///The former is easier to read. It is not quite as user friendly as ksapi prefixes - but it is useful for 
        ///situations where you have a label box that is not wide enough to display the value you would like. 
        ///It also is useful in situations where you want to export a delimited text file that has 
        ///standardized values.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string EngineeringFormat(double value)
        {
            string decimalFlag = string.Empty;
            // Zero is returned early as "0.0" because it has no meaningful exponent to normalise.
            if (value == 0)
            {
                decimalFlag = "0.0";
                return decimalFlag;
            }

            // The default "e" format gives six decimals and a three-digit signed exponent, as in
            // "1.234560e+004". Parsing it back uses the same current culture.
            string s = string.Format("{0:e}", value);
            int iE = s.IndexOf('e');
            if (iE > 0)
            {
                string strExponent = s.Substring(iE + 1);
                int exponent = 0;
                exponent = System.Int32.Parse(strExponent);
                string strMantissa = s.Substring(0, iE);
                double mantissa = 0;
                mantissa = double.Parse(strMantissa);
                int iSign = 1; // Int is cheaper than boolean
                if (exponent < 0) iSign = -1; // only mult on negative numbers can save a division or two
                int iExpThree = exponent;

                if (iSign < 0)
                {
                    // Integer division truncates toward zero, so negative exponents are shifted by
                    // 2 first to round down to a multiple of 3. An exponent of -4 gives -6, and
                    // 1.2e-4 becomes "120.00e-6".
                    iExpThree = 3 * ((iExpThree - 2) / 3);
                }
                else
                {
                    // Positive exponents round down directly. An exponent of 4 gives 3, and 12345
                    // becomes "12.345e3".
                    iExpThree = 3 * (iExpThree / 3);
                }
                // The decimal count goes down as the mantissa grows (f2, f3, f4), so the output
                // always has five significant digits. The exponent is left out when it rounds to
                // 0.
                if (iExpThree == exponent - 2)
                {
                    mantissa *= 100;
                    if (iExpThree == 0)
                    {
                        strMantissa = string.Format("{0:f2}", mantissa);
                    }
                    else
                    {
                        strMantissa = string.Format("{0:f2}e{1:d}", mantissa, iExpThree);
                    }

                }
                else if (iExpThree == exponent - 1)
                {
                    mantissa *= 10;
                    if (iExpThree == 0)
                    {
                        strMantissa = string.Format("{0:f3}", mantissa);
                    }
                    else
                    {
                        strMantissa = string.Format("{0:f3}e{1:d}", mantissa, iExpThree);
                    }

                }
                else
                {
                    if (iExpThree == 0)
                    {
                        strMantissa = string.Format("{0:f4}", mantissa);
                    }
                    else
                    {
                        strMantissa = string.Format("{0:f4}e{1:d}", mantissa, iExpThree);
                    }

                }
                decimalFlag = strMantissa;
            }

            return decimalFlag;
        }

        /// <summary>
        /// Configures preferred number of digits to display.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <param name="allowPrefix">if set to <c>true</c> [allow prefix].</param>
        /// <param name="trimEndZeroes">if set to <c>true</c> [trim end zeroes].</param>
        /// <returns>Number of digits.</returns>
        public static int PreferredNumberOfDigits(string unit, out bool allowPrefix, out bool trimEndZeroes)
        {
            allowPrefix = true;
            trimEndZeroes = true;
            if (unit != null)
            {
                // Matching is on the unit's prefix and is case-sensitive. Degrees get 2 digits,
                // km/h gets 1, and dB gets 1 with zeros kept. RPM gets 0 digits with no SI prefix,
                // and any other unit gets 3.
                if (unit.StartsWith("Deg")) return 2;
                if (unit.StartsWith("km/h")) return 1;
                if (unit.StartsWith("dB"))
                {
                    trimEndZeroes = false;
                    return 1;
                }

                if (unit.StartsWith("RPM"))
                {
                    allowPrefix = false;
                    return 0;
                }
            }

            return 3;
        }
    }
}
