/*
 * Describes one destination field that a sensor value can be imported into: its display name, its
 * database field name, an optional sensor setting type and the value type that incoming text is
 * converted to. GetConvertedValue first passes the raw text through an optional ValueConvertor
 * table, then parses the result into an int, double, bool, DateTime or string according to that
 * value type. The convertor is set from outside through the property or rebuilt from XML by
 * LoadFromXml, and SaveToXml writes it back. The field disposes the convertor in Dispose, and
 * CompareTo orders fields by name with numeric-aware comparison.
 */
using System;
using Perception.XmlTools;
using System.Xml;
using Perception.Core.Conversion;
using Perception.Win32;
using System.Globalization;
using System.Threading;

namespace Perception.SensorImporter {
    public class DestinationSensorField : IDisposable {

        private bool m_bDisposed = false;

        private string m_strName;
        private string m_strDatabaseFieldName;
        private bool m_bHasSensorSettingType;
        private PerceptionCommon.SensorSettingType m_SensorSettingType;
        /// <summary>
        /// Defaults to string, but the constructor always overwrites it.
        /// </summary>
        private SettingValueType m_SettingValType = SettingValueType.ValString;


        /// <summary>
        /// Optional lookup table applied to raw text before type conversion; null means values pass
        /// through unchanged.
        /// </summary>
        private ValueConvertor m_ValueConvertor;

        public string Name {
            get { return m_strName; }
        }

        public string DatabaseFieldName {
            get { return m_strDatabaseFieldName; }
        }

        public PerceptionCommon.SensorSettingType SensorSettingType {
            get { return m_SensorSettingType; }
        }

        public bool HasSensorSettingType {
            get { return m_bHasSensorSettingType; }
        }

        public SettingValueType SettingValType {
            get { return m_SettingValType; }
        }

        public bool HasConversionTable {
            get { return (m_ValueConvertor != null); }
        }

        public ValueConvertor ValueConvertor {
            get { return m_ValueConvertor; }
            set { m_ValueConvertor = value; }
        }

        /// <summary>
        /// Returns a boxed value whose type follows m_SettingValType, so the caller receives an
        /// int, double, bool, string, DateTime or null.
        /// </summary>
        public object GetConvertedValue(string cOrgValue) {
            if (HasConversionTable) {
                // Mapping happens first, so a table entry can turn source text into text the
                // parser below accepts; a pair mapping K to 1 makes an integer field receive 1.
                cOrgValue = m_ValueConvertor.GetConvertedValue(cOrgValue);
            }
            switch (m_SettingValType) {
                case SettingValueType.ValInteger:
                    try {
                        double dVal = FloatingPoint.ConvertStringToDouble(cOrgValue);
                        // Text that cannot be parsed yields 0 rather than an error. Otherwise the
                        // value is rounded, so 2.6 becomes 3.
                        if (Double.IsNaN(dVal)) {
                            return 0;
                        } else {
                            return (int)Math.Round(dVal, 0);
                        }
                    }
                    catch (Exception ex) {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                        return 0;
                    }
                case SettingValueType.ValString:
                    return cOrgValue;
                case SettingValueType.ValDouble:
                    // No rounding or fallback is applied here; the caller receives whatever
                    // ConvertStringToDouble yields, which may be NaN.
                    return FloatingPoint.ConvertStringToDouble(cOrgValue);
                case SettingValueType.ValBool:

                    // Matching uses the trimmed text and ignores case. Any text not in the list,
                    // including empty text, gives false.
                    cOrgValue = cOrgValue.Trim();

                    // Localized resource words are checked first, then fixed words in several
                    // languages, then English words and the single-character marks 1, X, + and *.
                    if (cOrgValue.Equals(Properties.Resources.TXT_Logic_YES, StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals(Properties.Resources.TXT_Logic_Checked, StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals(Properties.Resources.TXT_Logic_OK, StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals(Properties.Resources.TXT_Logic_True, StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("Ja", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("sì", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("はい", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("是", StringComparison.InvariantCultureIgnoreCase)) { return true; };  
                    if (cOrgValue.Equals("예", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("sim", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("да", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("oui", StringComparison.InvariantCultureIgnoreCase)) { return true; };                  
                    if (cOrgValue.Equals("True", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("Yes", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("OK", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("Checked", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("1", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("X", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("+", StringComparison.InvariantCultureIgnoreCase)) { return true; };
                    if (cOrgValue.Equals("*", StringComparison.InvariantCultureIgnoreCase)) { return true; };

                    return false;
                // Parses with the current thread culture first. On failure it tries fallback
                // cultures that order day and month differently.
                case SettingValueType.ValDateTime:
                    var fpProvider = Thread.CurrentThread.CurrentCulture;
                    DateTime dt;
                    if (DateTime.TryParse(cOrgValue, fpProvider, DateTimeStyles.AssumeLocal, out dt)) {
                        return dt;
                    } else {
                        //Let us try different cultures
                        String formerCulture = fpProvider.ToString();
                        // When the culture name contains US, nl-BE and then en-GB are tried. For
                        // example, 13/04/2020 fails under en-US because there is no month 13, and
                        // it parses under nl-BE as 13 April.
                        if (formerCulture.Contains("US")) {
                            IFormatProvider culture2 = new System.Globalization.CultureInfo("nl-BE", true).DateTimeFormat;
                            if (DateTime.TryParse(cOrgValue, culture2, DateTimeStyles.AssumeLocal, out dt)) {
                                return dt;
                            } else {
                                IFormatProvider culture3 = new System.Globalization.CultureInfo("en-GB", true).DateTimeFormat;
                                if (DateTime.TryParse(cOrgValue, culture3, DateTimeStyles.AssumeLocal, out dt)) {
                                    return dt;
                                }
                            }
                        } else {
                            //US
                            IFormatProvider culture4 = new System.Globalization.CultureInfo("en-US", true).DateTimeFormat;
                            // Any other culture falls back to en-US only.
                            if (DateTime.TryParse(cOrgValue, culture4, DateTimeStyles.AssumeLocal, out dt)) {
                                return dt;
                            }
                        }
                        // null is returned when every culture fails, so callers must handle a null
                        // result.
                        return null;
                    }

                default:
                    return cOrgValue;
            }
        }

        /// <summary>
        /// The convertor starts unset and is attached later through ValueConvertor or LoadFromXml.
        /// </summary>
        public DestinationSensorField(string aName, string aDatabaseFieldName,
                                       bool HasSensorSettingType,
                                       PerceptionCommon.SensorSettingType aSensorSettingType,
                                       SettingValueType aSettingValType) {

            m_strName = aName;
            m_strDatabaseFieldName = aDatabaseFieldName;
            m_bHasSensorSettingType = HasSensorSettingType;
            m_SensorSettingType = aSensorSettingType;
            m_SettingValType = aSettingValType;
            m_ValueConvertor = null;
        }

        internal int CompareTo(DestinationSensorField aSensorField) {
            // StrCmpLogicalW compares runs of digits numerically, so Ch2 sorts before Ch10. The
            // result is negative, zero or positive.
            return Shlwapi.StrCmpLogicalW(this.Name, aSensorField.Name);
        }

        /// <summary>
        /// Writes a ValueConvertor child only when a table exists; a field without one adds nothing
        /// to the node.
        /// </summary>
        public void SaveToXml(XmlDocument xmlDoc, XmlNode nodeDestinationField) {
            if (!HasConversionTable) {
                return;
            }
            XmlNode nodeOutput = XmlHelper.CreateNode(xmlDoc, nodeDestinationField, "ValueConvertor");
            m_ValueConvertor.SaveToXml(xmlDoc, nodeOutput);
        }

        /// <summary>
        /// Returns false for a null node or when loading throws. A missing ValueConvertor child is
        /// not an error and leaves any current convertor untouched.
        /// </summary>
        public bool LoadFromXml(XmlNode nodeDestinationField) {
            if (nodeDestinationField == null) {
                return false;
            }
            XmlNode nodeValueConvertor = XmlHelper.GetNode(nodeDestinationField, "ValueConvertor");
            try {
                if (nodeValueConvertor != null) {
                    // A field without a convertor gets a plain table to hold the saved pairs.
                    if (m_ValueConvertor == null) {
                        m_ValueConvertor = new ValueConvertor();
                    }
                    // The base ValueConvertor.LoadFromXml clears the existing pairs before
                    // reading, so the saved pairs replace rather than extend them.
                    m_ValueConvertor.LoadFromXml(nodeValueConvertor);
                }
            }
            catch (Exception ex) {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
            return true;
        }

        #region Dispose and Finalize


        /// <summary>
        /// The finalizer path skips the convertor, because it may already have been finalized.
        /// </summary>
        ~DestinationSensorField() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// m_bDisposed makes repeated calls do nothing. Only an explicit Dispose disposes and
        /// releases the convertor.
        /// </summary>
        protected virtual void Dispose(bool IsDisposing) {
            if (m_bDisposed) {
                return;
            }
            if (IsDisposing) {
                if (m_ValueConvertor != null) {
                    m_ValueConvertor.Dispose();
                    m_ValueConvertor = null;
                }
            }
            m_bDisposed = true;
        }

        #endregion
    }
}
