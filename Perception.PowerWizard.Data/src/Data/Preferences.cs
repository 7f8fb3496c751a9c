/*
 * Keeps the application's preferences in one process-wide object that raises change notifications,
 * and stores them in the application's Settings in three tiers. Each preference has a live value
 * held in a private field and seeded from Settings.Default when the single instance is built. A
 * Default property reads the persisted user setting and, when assigned, writes it and saves at
 * once. A static FactoryDefault property parses the default declared for that setting.
 * LoadDefaultGenerics copies the saved Defaults into the live values and SaveDefaultGenerics
 * copies them back, with SetpointManager's output file type included in both. The class also gives
 * each item a start index for Set Scalar from fieldbus, in blocks, and writes that allocation to
 * and reads it from SerializationInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{

    /// <summary>
    /// Preferences class
    /// </summary>
    public sealed class Preferences : PropertyChanged
    {
        /// <summary>
        /// Singleton instance
        /// </summary>
        public static Preferences Instance { get { return _instance; } }
        /// <summary>
        /// The instance is created during type initialization, and the private constructor is
        /// empty. Every instance field initializer below therefore reads Settings.Default at that
        /// moment and never again by itself. Later changes to saved settings reach the live values
        /// only through LoadDefaultGenerics.
        /// </summary>
        private static readonly Preferences _instance = new Preferences();

        #region Private backing fields

        /// <summary>
        /// Each live field starts from the saved user setting, so a session opens with the user's
        /// Defaults. Changes made through the live properties stay in memory until
        /// SaveDefaultGenerics copies them back into Settings.
        /// </summary>
        private Double _instantaneousTimeConstant = Settings.Default.InstantaneousTimeConstant;
        /// <summary>
        /// The setting is stored as an int and cast to TimeFormat here. The Default setter casts
        /// back with (int)value, so the enum's numeric values are what persist.
        /// </summary>
        private Perception.PowerWizard.Interfaces.TimeFormat _selectedTimeFormat = (PowerWizard.Interfaces.TimeFormat)Settings.Default.SelectedTimeFormat;
        private Boolean _showReferencePulseAndPositionSettings = Settings.Default.ShowReferencePulseAndPositionSettings;
        private Boolean _showMotorProperties = Settings.Default.ShowMotorProperties;
        private Boolean _useSpecialCharacters = Settings.Default.UseSpecialCharacters;
        private Boolean _useVoltageTransducers = Settings.Default.UseVoltageTransducers;
        private Boolean _useUniqueTransducers = Settings.Default.UseUniqueTransducers;
        private Boolean _useIndependentFilters = Settings.Default.UseIndependentFilters;
        private Boolean _showResourceUsage = Settings.Default.ShowResourceUsage;
        private Boolean _useColoredMeters = Settings.Default.UseColoredMeters;
        private Boolean _showSetupOnDoubleClick = Settings.Default.ShowSetupOnDoubleClick;
        private Boolean _useDigitalMeters = Settings.Default.UseDigitalMeters;
        /// <summary>
        /// Backs UseShortenedMeterNames. The notification that property raises uses the property
        /// name, not this field's name.
        /// </summary>
        private Boolean _useShortedMeterNames = Settings.Default.UseShortenedMeterNames;
        /// <summary>
        /// Unlike its neighbours, this field has no initializer and starts false. Nothing in this
        /// class reads it from Settings or writes it there, and LoadDefaultGenerics and
        /// SaveDefaultGenerics leave it as it is.
        /// </summary>
        private Boolean _useCycleAveraging;
        /// <summary>
        /// Built by the static helper. If reading the three saved averager settings throws, the
        /// failure is logged and the hardcoded Cycle, 0.2, 1 instance is used instead.
        /// </summary>
        private IPWAveragerSettings _averagerSettings = GetAveragerSettingsDefault();
        private Boolean _showRTFDBAverageWarning = Settings.Default.ShowRTFDBAverageWarning;
        /// <summary>
        /// Same pattern as the averager field, with the Standard, 0.2, 1 fluctuation settings as
        /// the hardcoded fallback.
        /// </summary>
        private IPWFluctuationSettings _fluctuationSettings = GetFluctuationSettingsDefault();

        /// <summary>
        /// This flag and the three start-index fields below are the only preferences also written
        /// to SerializationInfo and read back from it at the end of the class.
        /// </summary>
        private bool _useSetScalarFromFieldbus = Settings.Default.UseSetScalarFromFieldbus;

        /// <summary>
        /// The first index of the whole range. Items receive indexes counted up from here in blocks
        /// handed out by ReserveNextStartIndexSetScalarFromFieldbus.
        /// </summary>
        private int _startIndexSetScalarFromFieldbus = Settings.Default.StartIndexSetScalarFromFieldbus;
        /// <summary>
        /// Where the next reservation begins. It starts equal to the start index, moves up by 10
        /// per reservation, and returns to the start whenever the start changes or
        /// LoadDefaultGenerics runs.
        /// </summary>
        private int _nextStartIndexSetScalarFromFieldbus = Settings.Default.StartIndexSetScalarFromFieldbus;
        /// <summary>
        /// Remembers the index each item was given, using the key object's own Equals and
        /// GetHashCode. It is cleared in the same places the next index is reset, so the map and
        /// the counter stay in step.
        /// </summary>
        private Dictionary<object, int> _dicStartIndexSetScalarFromFieldbus = new Dictionary<object, int>();

        #endregion

        #region Private methods

        /// <summary>
        /// A private Constructor (per the Singleton pattern)
        /// </summary>
        private Preferences()
        {
        }
        #endregion

        #region Public properties

        /// <summary>
        /// InstantaneousTimeConstant
        /// </summary>
        public Double InstantaneousTimeConstant
        {
            get { return _instantaneousTimeConstant; }
            set
            {
                // The early return on an equal value keeps PropertyChanged from firing when
                // nothing changed, so LoadDefaultGenerics raises notifications only for
                // preferences whose Default differs from the live value. The comparison is exact
                // double equality.
                if (_instantaneousTimeConstant == value)
                    return;

                _instantaneousTimeConstant = value;
                // The notification is raised only after the field holds the new value, so a
                // handler that reads the property sees the update.
                NotifyPropertyChanged("InstantaneousTimeConstant");
            }
        }

        /// <summary>
        /// InstantaneousTimeConstant Default 
        /// </summary>
        public Double InstantaneousTimeConstantDefault
        {
            get
            {
                // Returns the saved user value, or the declared default when none has been saved.
                // The try handles a settings store that fails when read.
                try { return Settings.Default.InstantaneousTimeConstant; }
                catch (Exception e)
                {
                    // The failure is reported through DiagnosticsLogger with the exception
                    // message. If that call returns, the getter continues to the hardcoded value
                    // below instead of rethrowing.
                    DiagnosticsLogger.Assert(false, "Error getting default for InstantaneousTimeConstant setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return 0.001;
            }

            set
            {
                try
                {
                    Settings.Default.InstantaneousTimeConstant = value;
                    // Save runs on every assignment, so each Default setter persists the store at
                    // once. A batch such as SaveDefaultGenerics therefore saves once per
                    // preference.
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    // A failed write or save is logged and swallowed, so the caller gets no
                    // exception. If only Save failed, the in-memory setting already holds the new
                    // value.
                    DiagnosticsLogger.Assert(false, "Error setting default for InstantaneousTimeConstant setting: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Reads the declared default, not the user's saved value: Properties returns the
        /// SettingsProperty metadata, whose DefaultValue is converted to text here. XmlConvert
        /// parses that text independently of culture, so a declared "0.001" reads as 0.001 even
        /// under a locale that uses a comma as the decimal separator.
        /// </summary>
        public static Double InstantaneousTimeConstantFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["InstantaneousTimeConstant"];
                // The indexer gives null for an undeclared name, and then the hardcoded value is
                // used. There is no try here, so a DefaultValue that XmlConvert cannot parse
                // throws to the caller.
                if (sp != null)
                {
                    return XmlConvert.ToDouble(sp.DefaultValue.ToString());
                }

                // If we can't get it from the app level setting try value hardcoded - should not come here
                return 0.001;
            }
        }

        /// <summary>
        /// Selected time format
        /// </summary>
        public PowerWizard.Interfaces.TimeFormat SelectedTimeFormat
        {
            get { return _selectedTimeFormat; }
            set
            {
                if (_selectedTimeFormat == value)
                    return;

                _selectedTimeFormat = value;
                NotifyPropertyChanged("SelectedTimeFormat");
            }
        }

        /// <summary>
        /// Selected time format Default 
        /// </summary>
        public PowerWizard.Interfaces.TimeFormat SelectedTimeFormatDefault
        {
            get
            {
                // The stored int is cast to TimeFormat without a range check. An int that matches
                // no member comes back as that raw value instead of failing.
                try { return (PowerWizard.Interfaces.TimeFormat)Settings.Default.SelectedTimeFormat; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for SelectedTimeFormat setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return PowerWizard.Interfaces.TimeFormat.Instantaneous;
            }

            set
            {
                try
                {
                    // Stored as the enum's underlying int. Renumbering the TimeFormat members
                    // would change what existing saved settings mean.
                    Settings.Default.SelectedTimeFormat = (int)value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for SelectedTimeFormat setting: " + e.Message);
                }
            }
        }

        public static PowerWizard.Interfaces.TimeFormat SelectedTimeFormatFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["SelectedTimeFormat"];
                if (sp != null)
                {
                    // Convert.ChangeType first turns the declared default into the setting's own
                    // type, an int, and then it is cast to TimeFormat. For a declared default of
                    // "2" this yields the member whose value is 2.
                    return (PowerWizard.Interfaces.TimeFormat)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
                }

                // If we can't get it from the app level setting try value hardcoded - should not come here
                return PowerWizard.Interfaces.TimeFormat.Instantaneous;
            }
        }

        /// <summary>
        /// Show reference pulse and position setting
        /// </summary>
        public Boolean ShowReferencePulseAndPositionSettings
        {
            get { return _showReferencePulseAndPositionSettings; }
            set
            {
                if (_showReferencePulseAndPositionSettings == value)
                    return;

                _showReferencePulseAndPositionSettings = value;
                NotifyPropertyChanged("ShowReferencePulseAndPositionSettings");
            }
        }

        /// <summary>
        /// Show motor properties
        /// </summary>
        public Boolean ShowMotorProperties
        {
            get { return _showMotorProperties; }
            set
            {
                if (_showMotorProperties == value)
                    return;

                _showMotorProperties = value;
                NotifyPropertyChanged("ShowMotorProperties");
            }
        }

        /// <summary>
        /// Show reference pulse and position setting default
        /// </summary>
        public Boolean ShowReferencePulseAndPositionSettingsDefault
        {
            get
            {
                try { return Settings.Default.ShowReferencePulseAndPositionSettings; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for ShowReferencePulseAndPositionSettings setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            // Unlike most Default setters here, this one also raises a notification. Because the
            // call comes after the try block, it fires even when the value is unchanged or the
            // save failed.
            set
            {
                try
                {
                    Settings.Default.ShowReferencePulseAndPositionSettings = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for ShowReferencePulseAndPositionSettings setting: " + e.Message);
                }
                // Notify also that the default setting has changed
                NotifyPropertyChanged("ShowReferencePulseAndPositionSettingsDefault");
            }
        }

        public static Boolean ShowReferencePulseAndPositionSettingsFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["ShowReferencePulseAndPositionSettings"];
                // The && form gives false when the setting is not declared. The user-level Default
                // getter above falls back to true in its own failure case.
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }

        /// <summary>
        /// Show motor properties default
        /// </summary>
        public Boolean ShowMotorPropertiesDefault
        {
            get
            {
                try { return Settings.Default.ShowMotorProperties; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for ShowMotorProperties setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            // Like ShowReferencePulseAndPositionSettingsDefault, this setter raises its
            // notification after the try, whether or not the save succeeded.
            set
            {
                try
                {
                    Settings.Default.ShowMotorProperties = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for ShowMotorProperties setting: " + e.Message);
                }

                // Notify also that the default setting has changed
                NotifyPropertyChanged("ShowMotorPropertiesDefault");
            }
        }

        public static Boolean ShowMotorPropertiesFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["ShowMotorProperties"];
                // A missing declaration reads as false here, by the same && form.
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }


        /// <summary>
        /// Use special characters in the display
        /// </summary>
        public Boolean UseSpecialCharacters
        {
            get { return _useSpecialCharacters; }
            set
            {
                if (_useSpecialCharacters == value)
                    return;

                _useSpecialCharacters = value;
                NotifyPropertyChanged("UseSpecialCharacters");
            }
        }

        /// <summary>
        /// UseSpecialCharacters Default 
        /// </summary>
        public Boolean UseSpecialCharactersDefault
        {
            get
            {
                try { return Settings.Default.UseSpecialCharacters; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for UseSpecialCharacters setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            // This setter has no notification line, so a binding to UseSpecialCharactersDefault is
            // not told when it is assigned. The same holds for the other Default setters that lack
            // one.
            set
            {
                try
                {
                    Settings.Default.UseSpecialCharacters = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for UseSpecialCharacters setting: " + e.Message);
                }
            }
        }

        public static Boolean UseSpecialCharactersFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["UseSpecialCharacters"];
                // Here a missing declaration yields true, which matches this preference's
                // hardcoded Default fallback. The && form used for most other flags yields false
                // instead.
                return (sp != null) ? (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType) : true;
            }
        }

        /// <summary>
        /// UseVoltageTransducers
        /// </summary>
        public Boolean UseVoltageTransducers
        {
            get { return _useVoltageTransducers; }
            set
            {
                if (_useVoltageTransducers == value)
                    return;

                _useVoltageTransducers = value;
                NotifyPropertyChanged("UseVoltageTransducers");
            }
        }

        /// <summary>
        /// UseVoltageTransducers Default 
        /// </summary>
        public Boolean UseVoltageTransducersDefault
        {
            get
            {
                try { return Settings.Default.UseVoltageTransducers; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for UseVoltageTransducers setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.UseVoltageTransducers = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for UseVoltageTransducers setting: " + e.Message);
                }
            }
        }

        public static Boolean UseVoltageTransducersFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["UseVoltageTransducers"];
                // A missing declaration reads as false, while the user-level getter above falls
                // back to true when reading throws.
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }

        /// <summary>
        /// Use unique transducers in any given context
        /// </summary>
        public Boolean UseUniqueTransducers
        {
            get { return _useUniqueTransducers; }
            set
            {
                if (_useUniqueTransducers == value)
                    return;

                _useUniqueTransducers = value;
                NotifyPropertyChanged("UseUniqueTransducers");
            }
        }

        /// <summary>
        /// UseUniqueTransducers Default 
        /// </summary>
        public Boolean UseUniqueTransducersDefault
        {
            get
            {
                try { return Settings.Default.UseUniqueTransducers; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for UseUniqueTransducers setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.UseUniqueTransducers = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for UseUniqueTransducers setting: " + e.Message);
                }
            }
        }

        public static Boolean UseUniqueTransducersFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["UseUniqueTransducers"];
                // Same && form: a missing declaration gives false.
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }

        /// <summary>
        /// Use independent filters in slip calculation
        /// </summary>
        public Boolean UseIndependentFilters
        {
            get { return _useIndependentFilters; }
            set
            {
                if (_useIndependentFilters == value)
                    return;

                _useIndependentFilters = value;
                NotifyPropertyChanged("UseIndependentFilters");
            }
        }

        /// <summary>
        /// UseIndependentFilters Default 
        /// </summary>
        public Boolean UseIndependentFiltersDefault
        {
            get
            {
                try { return Settings.Default.UseIndependentFilters; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for UseIndependentFilters setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.UseIndependentFilters = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for UseIndependentFilters setting: " + e.Message);
                }
            }
        }

        public static Boolean UseIndependentFiltersFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["UseIndependentFilters"];
                // Same && form: a missing declaration gives false.
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }

        /// <summary>
        /// Show resource usage
        /// </summary>
        public Boolean ShowResourceUsage
        {
            get { return _showResourceUsage; }
            set
            {
                if (_showResourceUsage == value)
                    return;

                _showResourceUsage = value;
                NotifyPropertyChanged("ShowResourceUsage");
            }
        }

        /// <summary>
        /// Follows the same Default pattern as the preferences above. Its setter saves at once and
        /// raises no notification.
        /// </summary>
        public Boolean ShowResourceUsageDefault
        {
            get
            {
                try { return Settings.Default.ShowResourceUsage; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for ShowResourceUsage setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.ShowResourceUsage = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for ShowResourceUsage setting: " + e.Message);
                }
            }
        }

        public static Boolean ShowResourceUsageFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["ShowResourceUsage"];
                // Same && form: a missing declaration gives false.
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }

        /// <summary>
        /// Get the stored default value for optional formulas
        /// </summary>
        public List<PWOptionalFormulas> OptionalFormulasDefault
        {
            get
            {
                // ToList copies the stored int array, so the additions below change only the
                // returned list and not Settings.Default.OptionalFormulas. The stored value is
                // rewritten only if a caller assigns the result back through the setter. This
                // getter has no try.
                List<int> lstInt = Settings.Default.OptionalFormulas.ToList();
                if (lstInt != null)
                {
                    // Example: a stored [GroupFluctuation] comes back as [GroupFluctuation,
                    // VoltageFluctuation, VoltageFactor]. A stored list that already holds both
                    // gets nothing added, and a list without GroupFluctuation is returned as
                    // stored.
                    if (lstInt.Contains((int)(PWOptionalFormulas.GroupFluctuation)))
                    {
                        // Fluctuation was added here without VoltageFluctuation and VoltageFactor. This was a mistake.
                        // The formulas should not be registered, but stored.
                        // We cannot replace the OptionalFormulasDefault content as it will be overridden by the IPWBuilder.
                        // For this reason we add VoltageFluctuation and VoltageFactor to the list of the Optional Formulas,
                        // if not already present
                        if (!lstInt.Contains((int)(PWOptionalFormulas.VoltageFluctuation))) { lstInt.Add((int)(PWOptionalFormulas.VoltageFluctuation)); }
                        if (!lstInt.Contains((int)(PWOptionalFormulas.VoltageFactor))) { lstInt.Add((int)(PWOptionalFormulas.VoltageFactor)); }
                    }                   
                }

                // Each int becomes a PWOptionalFormulas by a plain cast, so a value that names no
                // member passes through unchanged.
                return ConvertArrayToList(lstInt);
            }

            set
            {
                try
                {
                    // Converted back to an int array before storing. A null list stores an empty
                    // array instead of null.
                    Settings.Default.OptionalFormulas = ConvertListToArray(value);
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for OptionalFormulas setting: " + e.Message);
                }

                // Notify also that the default setting has changed
                NotifyPropertyChanged("OptionalFormulasDefault");
            }
        }

        /// <summary>
        /// Get the stored default value for optional formulas
        /// </summary>
        public static List<PWOptionalFormulas> OptionalFormulasFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["OptionalFormulas"];
                if (sp != null)
                {
                    // The declared default of this array setting is XML text, read here as a
                    // List<int> so ConvertArrayToList can take it. If DefaultValue is not a
                    // string, the as operator gives null, and StringReader in DeserializeXml then
                    // throws ArgumentNullException. Nothing here catches it.
                    List<int> lstInt = DeserializeXml<List<int>>(sp.DefaultValue as string);
                    return ConvertArrayToList(lstInt);
                }

                // Return an empty list
                return new List<PWOptionalFormulas>();
            }
        }


        /// <summary>
        /// Creates a new XmlSerializer for T on each call and reads the whole string. A malformed
        /// document surfaces as the InvalidOperationException that XmlSerializer throws, which is
        /// not caught here.
        /// </summary>
        private static T DeserializeXml<T>(string xmlString)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            StringReader stringReader = new StringReader(xmlString);
            return (T)xmlSerializer.Deserialize(stringReader);
        }

        /// <summary>
        /// Public, so callers can turn stored int lists into formula values. A null input gives an
        /// empty list, and the order of the input is kept.
        /// </summary>
        public static List<PWOptionalFormulas> ConvertArrayToList(List<Int32> array)
        {
            List<PWOptionalFormulas> lstRet = new List<PWOptionalFormulas>();

            try
            {
                if (array != null)
                {
                    foreach (Int32 iOptionalFormula in array)
                    {
                        lstRet.Add((PWOptionalFormulas)iOptionalFormula);
                    }
                }
            }
            catch (Exception e)
            {
                // Clearing drops the items already added, so a failure returns an empty list
                // instead of a partial one.
                lstRet.Clear();
                DiagnosticsLogger.Assert(false, "Error converting array to list: " + e.Message);
            }

            return lstRet;
        }


        /// <summary>
        /// The reverse of ConvertArrayToList. A null list gives an empty array, and each enum value
        /// is written as its underlying int.
        /// </summary>
        private static Int32[] ConvertListToArray(List<PWOptionalFormulas> list)
        {
            List<Int32> lstRet = new List<Int32>();

            try
            {
                if (list != null)
                {
                    foreach (PWOptionalFormulas optionalFormula in list)
                    {
                        Int32 iOptionalFormula = (Int32)optionalFormula;
                        lstRet.Add(iOptionalFormula);
                    }
                }
            }
            catch (Exception e)
            {
                // Same all-or-nothing rule as ConvertArrayToList: on an exception, an empty array
                // is returned.
                lstRet.Clear();
                DiagnosticsLogger.Assert(false, "Error converting array to list: " + e.Message);
            }

            // ToArray makes a new array, so the array handed to Settings is not shared with the
            // list built here.
            return lstRet.ToArray();
        }

        /// <summary>
        /// Get/Set the default PW AveragerSettings for the SetpointManager
        /// </summary>
        /// <remarks>Used only for property grid</remarks>
        private static IPWAveragerSettings GetAveragerSettingsDefault()
        {
            try
            {
                // Being static, this can run from the _averagerSettings field initializer while
                // the instance is still being built. Every call builds a new AveragerSettings from
                // the three saved values, so two reads never share one object.
                var mode = (PWAveragingMode)Settings.Default.SetpointManagerAveragerSettings_Mode;
                var interval = Settings.Default.SetpointManagerAveragerSettings_Interval;
                var samples = Settings.Default.SetpointManagerAveragerSettings_Samples;
                return new AveragerSettings(mode, interval, samples);
            }
            catch (Exception e)
            {
                DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message);
            }

            // If we cannot get it from user settings try value hardcoded - should not come here
            return new AveragerSettings(PWAveragingMode.Cycle, 0.2, 1);
        }


        /// <summary>
        /// Get the stored default value as IPWAveragerSettings
        /// </summary>
        public IPWAveragerSettings AveragerSettingsDefault
        {
            // Returns a fresh object on each read. Assigning the result to AveragerSettings
            // therefore always counts as a change, because that setter compares references.
            get { return GetAveragerSettingsDefault(); }
            set
            {
                try
                {
                    // Mode is stored as its int value, and the three members are written before
                    // one Save. A null value fails on value.Mode before anything is written, and
                    // that exception is only logged.
                    Settings.Default.SetpointManagerAveragerSettings_Mode = (int)value.Mode;
                    Settings.Default.SetpointManagerAveragerSettings_Interval = value.Interval;
                    Settings.Default.SetpointManagerAveragerSettings_Samples = value.Samples;

                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message);
                }
            }
        }

        /// <summary>
        /// These three factory reads fall back to 0, 1 and 1 for mode, interval and samples when a
        /// setting is not declared. The interval of 1 differs from the 0.2 used when building the
        /// settings throws.
        /// </summary>
        public static Int32 SetpointManagerAveragerSettings_ModeFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["SetpointManagerAveragerSettings_Mode"];
                return (sp != null) ? (Int32)Convert.ChangeType(sp.DefaultValue, sp.PropertyType) : 0;
            }
        }

        public static Double SetpointManagerAveragerSettings_IntervalFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["SetpointManagerAveragerSettings_Interval"];
                // The interval is a double, so it is parsed with XmlConvert independently of
                // culture, as for InstantaneousTimeConstant. An unparsable default throws here,
                // and AveragerSettingsFactoryDefault catches it.
                return (sp != null) ? XmlConvert.ToDouble(sp.DefaultValue.ToString()) : 1;
            }
        }

        public static Int32 SetpointManagerAveragerSettings_SamplesFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["SetpointManagerAveragerSettings_Samples"];
                return (sp != null) ? (Int32)Convert.ChangeType(sp.DefaultValue, sp.PropertyType) : 1;
            }
        }

        /// <summary>
        /// Get the stored factory default value as IPWAveragerSettings
        /// </summary>
        public static IPWAveragerSettings AveragerSettingsFactoryDefault
        {
            get
            {
                // The try covers all three factory reads and the constructor. Any exception from
                // them is logged and replaced by the Cycle, 0.2, 1 settings below.
                try
                {
                    int mode = SetpointManagerAveragerSettings_ModeFactoryDefault;
                    double interval = SetpointManagerAveragerSettings_IntervalFactoryDefault;
                    int samples = SetpointManagerAveragerSettings_SamplesFactoryDefault;

                    return new AveragerSettings((PWAveragingMode)mode, interval, samples);
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return new AveragerSettings(PWAveragingMode.Cycle, 0.2, 1);
            }
        }


        /// <summary>
        /// Get/Set the default PW FluctuationSettings for the Slip Fluctuation
        /// </summary>
        /// <remarks>Used only for property grid</remarks>
        private static IPWFluctuationSettings GetFluctuationSettingsDefault()
        {
            try
            {
                // Mirrors GetAveragerSettingsDefault for the fluctuation settings. It builds a new
                // FluctuationSettings on each call and falls back to Standard, 0.2, 1.
                var mode = (PWFluctuationMode)Settings.Default.FluctuationSettings_Mode;
                var interval = Settings.Default.FluctuationSettings_Interval;
                var samples = Settings.Default.FluctuationSettings_Samples;
                return new FluctuationSettings(mode, interval, samples);
            }
            catch (Exception e)
            {
                DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message);
            }

            // If we cannot get it from user settings try value hardcoded - should not come here
            return new FluctuationSettings(PWFluctuationMode.Standard, 0.2, 1);
        }

        /// <summary>
        /// Get the stored default value as IPWFluctuationtSettings
        /// </summary>
        public IPWFluctuationSettings FluctuationSettingsDefault
        {
            // A fresh object on every read, so assigning it to FluctuationSettings always replaces
            // the field and notifies.
            get { return GetFluctuationSettingsDefault(); }
            set
            {
                try
                {
                    // Written member by member and then saved once. A null value throws on
                    // value.Mode before any write, and the exception is only logged.
                    Settings.Default.FluctuationSettings_Mode = (int)value.Mode;
                    Settings.Default.FluctuationSettings_Interval = value.Interval;
                    Settings.Default.FluctuationSettings_Samples = value.Samples;

                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message);
                }
            }
        }

        public static Int32 FluctuationSettings_ModeFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["FluctuationSettings_Mode"];
                // A missing declaration gives 0 for the mode here, and 1 for interval and samples
                // in the two properties below.
                return (sp != null) ? (Int32)Convert.ChangeType(sp.DefaultValue, sp.PropertyType) : 0;
            }
        }

        public static Double FluctuationSettings_IntervalFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["FluctuationSettings_Interval"];
                // Parsed with XmlConvert independently of culture. A parse failure throws to the
                // caller, and FluctuationSettingsFactoryDefault catches it.
                return (sp != null) ? XmlConvert.ToDouble(sp.DefaultValue.ToString()) : 1;
            }
        }

        public static Int32 FluctuationSettings_SamplesFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["FluctuationSettings_Samples"];
                return (sp != null) ? (Int32)Convert.ChangeType(sp.DefaultValue, sp.PropertyType) : 1;
            }
        }

        /// <summary>
        /// Get the stored factory default value as IPWFluctuationSettings
        /// </summary>
        public static IPWFluctuationSettings FluctuationSettingsFactoryDefault
        {
            get
            {
                try
                {
                    // Combines the three factory values. Any exception from them or the
                    // constructor falls through to the hardcoded Standard, 0.2, 1.
                    int mode = FluctuationSettings_ModeFactoryDefault;
                    double interval = FluctuationSettings_IntervalFactoryDefault;
                    int samples = FluctuationSettings_SamplesFactoryDefault;

                    return new FluctuationSettings((PWFluctuationMode)mode, interval, samples);
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerAveragerSettingsDefault setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return new FluctuationSettings(PWFluctuationMode.Standard, 0.2, 1);
            }
        }


        /// <summary>
        /// Get/Set the default SetpointManagerOutpuFileType
        /// </summary>
        public PWSetpointManagerOutputFileType SetpointManagerOutputFileTypeDefault
        {
            get
            {
                try
                {
                    // The stored int is cast without a range check, as for SelectedTimeFormat.
                    return (PWSetpointManagerOutputFileType)Settings.Default.SetpointManagerOutputFileTypeDefault;
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for SetpointManagerOutputDefault setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return PWSetpointManagerOutputFileType.PulseSetcalc;
            }

            set
            {
                try
                {
                    // Stored as the enum's int. LoadDefaultGenerics pushes this value into
                    // SetpointManager instead of a field of this class.
                    Settings.Default.SetpointManagerOutputFileTypeDefault = (int)value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for SetpointManagerOutputDefault setting: " + e.Message);
                }
            }
        }

        public static PWSetpointManagerOutputFileType SetpointManagerOutputFileTypeFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["SetpointManagerOutputFileTypeDefault"];
                // A missing declaration yields PulseSetcalc, the same value as the user-level
                // fallback.
                return (sp != null) ? (PWSetpointManagerOutputFileType)Convert.ChangeType(sp.DefaultValue, sp.PropertyType) : PWSetpointManagerOutputFileType.PulseSetcalc;
            }
        }


        /// <summary>
        /// Use colored meters
        /// </summary>
        public Boolean UseColoredMeters
        {
            get { return _useColoredMeters; }
            set
            {
                if (_useColoredMeters == value)
                    return;

                _useColoredMeters = value;
                NotifyPropertyChanged("UseColoredMeters");
            }
        }

        public Boolean UseColoredMetersDefault
        {
            get
            {
                try { return Settings.Default.UseColoredMeters; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for UseColoredMeters setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.UseColoredMeters = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for UseColoredMeters setting: " + e.Message);
                }
            }
        }

        public static Boolean UseColoredMetersFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["UseColoredMeters"];
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }

        /// <summary>
        /// Whether to show setup windows when the meter is double clicked
        /// </summary>
        public Boolean ShowSetupOnDoubleClick
        {
            get { return _showSetupOnDoubleClick; }
            set
            {
                if (_showSetupOnDoubleClick == value)
                    return;

                _showSetupOnDoubleClick = value;
                NotifyPropertyChanged("ShowSetupOnDoubleClick");
            }
        }

        public Boolean ShowSetupOnDoubleClickDefault
        {
            get
            {
                try { return Settings.Default.ShowSetupOnDoubleClick; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for ShowSetupOnDoubleClick setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.ShowSetupOnDoubleClick = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for ShowProperties setting: " + e.Message);
                }
            }
        }

        public static Boolean ShowSetupOnDoubleClickFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["ShowSetupOnDoubleClick"];
                // A missing declaration gives true here, matching the user-level fallback.
                return (sp != null) ? (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType) : true;
            }
        }

        /// <summary>
        /// Digital Meter setting
        /// </summary>
        /// <remarks>
        /// Determines whether to use digital meters in the builder window or not
        /// </remarks>
        public Boolean UseDigitalMeters
        {
            get { return _useDigitalMeters; }
            set
            {
                if (_useDigitalMeters == value)
                    return;

                _useDigitalMeters = value;
                NotifyPropertyChanged("UseDigitalMeters");
            }
        }

        /// <summary>
        /// UseDigitalMeters Default 
        /// </summary>
        public Boolean UseDigitalMetersDefault
        {
            get
            {
                try { return Settings.Default.UseDigitalMeters; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for UseDigitalMeters setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.UseDigitalMeters = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for UseDigitalMeters setting: " + e.Message);
                }
            }
        }

        public static Boolean UseDigitalMetersFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["UseDigitalMeters"];
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }

        /// <summary>
        /// Shortened meter name setting
        /// </summary>
        /// <remarks>
        /// Determines whether to use shortened meter names in the builder window or not
        /// </remarks>
        public Boolean UseShortenedMeterNames
        {
            // The backing field's spelling differs from the property name. The notification below
            // uses the property name.
            get { return _useShortedMeterNames; }
            set
            {
                if (_useShortedMeterNames == value)
                    return;

                _useShortedMeterNames = value;
                NotifyPropertyChanged("UseShortenedMeterNames");
            }
        }

        /// <summary>
        /// UseShortenedMeterNames Default 
        /// </summary>
        public Boolean UseShortenedMeterNamesDefault
        {
            get
            {
                try { return Settings.Default.UseShortenedMeterNames; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for UseShortenedMeterNames setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.UseShortenedMeterNames = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for UseShortenedMeterNames setting: " + e.Message);
                }
            }
        }

        public static Boolean UseShortenedMeterNamesFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["UseShortenedMeterNames"];
                // A missing declaration gives true, as for ShowSetupOnDoubleClick.
                return (sp != null) ? (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType) : true;
            }
        }

        /// <summary>
        /// Whether to use cycle averaging or not
        /// </summary>
        /// <remarks>
        /// Determines whether to add physical quantities directly and then average the sum, 
        /// or first average the quantities separately and then derive the sum
        /// </remarks>
        public Boolean UseCycleAveraging
        {
            get { return _useCycleAveraging; }
            set
            {
                // This live value has no Default or FactoryDefault counterpart, so only code that
                // sets this property changes it.
                if (_useCycleAveraging == value)
                    return;

                _useCycleAveraging = value;
                NotifyPropertyChanged("UseCycleAveraging");
            }
        }

        /// <summary>
        /// The various settings for averaging of data as a collection (instance of IPWAveragerSettings)
        /// </summary>
        /// <remarks>
        /// This memebr uses read/write fields rather than the setup values from context, 
        /// to enable synchronization between the Properties GUIs, where Property grid must use a single IPWAveragerSettings, 
        /// as well as the setting in the the SetpointManager
        /// </remarks> 
        public IPWAveragerSettings AveragerSettings
        {
            get
            {
                return _averagerSettings;
            }
            set
            {
                IPWAveragerSettings newValue = value;
                // A null assignment is replaced by a parameterless AveragerSettings. Since the
                // field initializer also starts the field non-null, the getter never returns null.
                if (newValue == null)
                {
                    // Do not accept null, just use default
                    newValue = new AveragerSettings();
                }

                // The interface != compares references, not contents. A different object with the
                // same mode, interval and samples still replaces the field and raises
                // AveragerSettings, and a null assignment always does so because it creates a new
                // object.
                if (newValue != _averagerSettings)
                {
                    _averagerSettings = newValue;
                    this.NotifyPropertyChanged("AveragerSettings");
                }
            }
        }

        /// <summary>
        /// Show RTFDB Average Warning
        /// </summary>
        public Boolean ShowRTFDBAverageWarning
        {
            get { return _showRTFDBAverageWarning; }
            set
            {
                if (_showRTFDBAverageWarning == value)
                    return;

                _showRTFDBAverageWarning = value;
                NotifyPropertyChanged("ShowRTFDBAverageWarning");
            }
        }

        /// <summary>
        /// Show RTFDB Average Warning Default
        /// </summary>
        public Boolean ShowRTFDBAverageWarningDefault
        {
            get
            {
                try { return Settings.Default.ShowRTFDBAverageWarning; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for ShowRTFDBAverageWarning setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.ShowRTFDBAverageWarning = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for ShowRTFDBAverageWarning setting: " + e.Message);
                }
            }
        }

        public static Boolean ShowRTFDBAverageWarningFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["ShowRTFDBAverageWarning"];
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }

        /// <summary>
        /// The various settings for fluctuation (instance of IPWFluctuationSettings)
        /// </summary>
        /// <remarks>
        /// This memebr uses read/write fields rather than the setup values from context, 
        /// to enable synchronization between the Properties GUIs, where Property grid must use a single IPWFluctuationSettings
        /// as well as the specific setting in PWSlipCalculationFluctuation
        /// </remarks> 
        public IPWFluctuationSettings FluctuationSettings
        {
            get
            {
                return _fluctuationSettings;
            }
            set
            {
                IPWFluctuationSettings newValue = value;
                // As with AveragerSettings, null becomes a parameterless FluctuationSettings, so
                // the field stays non-null.
                if (newValue == null)
                {
                    // Do not accept null, just use default
                    newValue = new FluctuationSettings();
                }

                // A reference comparison, so an equal-valued new object still counts as a change
                // and notifies.
                if (newValue != _fluctuationSettings)
                {
                    _fluctuationSettings = newValue;
                    this.NotifyPropertyChanged("FluctuationSettings");
                }
            }
        }

        /// <summary>
        /// Whether to load without Set Scalar from field bus connection or not
        /// </summary>
        public Boolean UseSetScalarFromFieldbus
        {
            get { return _useSetScalarFromFieldbus; }
            set
            {
                // Only the flag changes here; the start index and the reservations are untouched.
                if (_useSetScalarFromFieldbus == value)
                    return;

                _useSetScalarFromFieldbus = value;
                NotifyPropertyChanged("UseSetScalarFromFieldbus");
            }
        }

        public Boolean UseSetScalarFromFieldbusDefault
        {
            get
            {
                try { return Settings.Default.UseSetScalarFromFieldbus; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for UseSetScalarFromFieldbus setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return true;
            }

            set
            {
                try
                {
                    Settings.Default.UseSetScalarFromFieldbus = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for UseSetScalarFromFieldbus setting: " + e.Message);
                }
            }
        }

        public static Boolean UseSetScalarFromFieldbusFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["UseSetScalarFromFieldbus"];
                return (sp != null) && (Boolean)Convert.ChangeType(sp.DefaultValue, sp.PropertyType);
            }
        }

        /// <summary>
        /// Get/Set the Start Index for the Set Scalar from field bus
        /// </summary>
        public int StartIndexSetScalarFromFieldbus
        {
            get
            {
                return _startIndexSetScalarFromFieldbus;
            }
            set
            {
                if (_startIndexSetScalarFromFieldbus == value)
                    return;

                // Changing the start drops every reservation. The next index restarts at the new
                // start and the item map is emptied, so items asked for afterwards are numbered
                // from the new start. Setting the same value returns early above, so existing
                // reservations survive.
                _startIndexSetScalarFromFieldbus = value;
                _nextStartIndexSetScalarFromFieldbus = _startIndexSetScalarFromFieldbus;

                _dicStartIndexSetScalarFromFieldbus.Clear();

                NotifyPropertyChanged("StartIndexSetScalarFromFieldbus");
            }
        }

        public int StartIndexSetScalarFromFieldbusDefault
        {
            get
            {
                try { return Settings.Default.StartIndexSetScalarFromFieldbus; }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error getting default for StartIndexSetScalarFromFieldbus setting: " + e.Message);
                }

                // If we can't get it from user settings try value hardcoded - should not come here
                return 0;
            }

            set
            {
                try
                {
                    // Only the saved start is written. The live start and the current reservations
                    // stay as they are until LoadDefaultGenerics copies this value back.
                    Settings.Default.StartIndexSetScalarFromFieldbus = value;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.Assert(false, "Error setting default for StartIndexSetScalarFromFieldbus setting: " + e.Message);
                }
            }
        }

        public static int StartIndexSetScalarFromFieldbusFactoryDefault
        {
            get
            {
                var sp = Settings.Default.Properties["StartIndexSetScalarFromFieldbus"];
                // A missing declaration gives 0, the same as the user-level fallback.
                return (sp != null) ? (int)Convert.ChangeType(sp.DefaultValue, sp.PropertyType) : 0;
            }
        }


        /// <summary>
        /// Private method to reserve next start index for a specific item (context or motor)
        /// </summary>
        private int ReserveNextStartIndexSetScalarFromFieldbus()
        {
            // Example: with a start of 100, the first call returns 100 and leaves the next index
            // at 110. The second call returns 110 and leaves 120.
            int iStart = _nextStartIndexSetScalarFromFieldbus;

            // We need to increment the next start index by 10 counters 
            // (to account also the Power Wizard Tunings documented by htdriver.I05.userdoc.properties_channel.setscalar_from_fieldbus.htm)
            _nextStartIndexSetScalarFromFieldbus = _nextStartIndexSetScalarFromFieldbus + 10;

            return iStart;            
        }


        /// <summary>
        /// Gives one block per distinct item: the first request for an item reserves the next
        /// block, and later requests return the same number. Example with a start of 100: A gets
        /// 100, B gets 110, and A again gets 100. A null item makes the Dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public int GetStartIndexSetScalarFromFieldbus(object item)
        {
            if (!_dicStartIndexSetScalarFromFieldbus.ContainsKey(item))
            {
                _dicStartIndexSetScalarFromFieldbus.Add(item, ReserveNextStartIndexSetScalarFromFieldbus());
            }

            return _dicStartIndexSetScalarFromFieldbus[item];
        }


        /// <summary>
        /// Resets the live preferences to the user's saved Defaults through their public setters,
        /// so each property that actually changes raises its own notification.
        /// </summary>
        public void LoadDefaultGenerics()
        {
            UseSpecialCharacters = UseSpecialCharactersDefault;
            UseVoltageTransducers = UseVoltageTransducersDefault;
            UseUniqueTransducers = UseUniqueTransducersDefault;
            UseIndependentFilters = UseIndependentFiltersDefault;
            ShowResourceUsage = ShowResourceUsageDefault;
            // AveragerSettingsDefault builds a new object, so this line and the next always
            // notify, even when the saved values equal the live ones.
            AveragerSettings = AveragerSettingsDefault;
            FluctuationSettings = FluctuationSettingsDefault;
            ShowReferencePulseAndPositionSettings = ShowReferencePulseAndPositionSettingsDefault;
            ShowMotorProperties = ShowMotorPropertiesDefault;
            UseColoredMeters = UseColoredMetersDefault;
            ShowSetupOnDoubleClick = ShowSetupOnDoubleClickDefault;
            UseDigitalMeters = UseDigitalMetersDefault;
            UseShortenedMeterNames = UseShortenedMeterNamesDefault;
            SelectedTimeFormat = SelectedTimeFormatDefault;
            InstantaneousTimeConstant = InstantaneousTimeConstantDefault;
            ShowRTFDBAverageWarning = ShowRTFDBAverageWarningDefault;
            UseSetScalarFromFieldbus = UseSetScalarFromFieldbusDefault;
            // If the start index differs, its setter resets the allocation. If it is equal, the
            // setter would return early, so the else branch resets the next index and the item map
            // by hand. Either way every earlier reservation is dropped and numbering starts again
            // at the saved start.
            if (StartIndexSetScalarFromFieldbus != StartIndexSetScalarFromFieldbusDefault)
            {
                StartIndexSetScalarFromFieldbus = StartIndexSetScalarFromFieldbusDefault;
            }
            else
            {
                _nextStartIndexSetScalarFromFieldbus = StartIndexSetScalarFromFieldbus;
                _dicStartIndexSetScalarFromFieldbus.Clear();
            }
            
            // The output file type is not stored in this class. It is applied directly to
            // SetpointManager.Instance.
            SetpointManager.Instance.OutputFileType = SetpointManagerOutputFileTypeDefault;
        }

        /// <summary>
        /// Copies back every live value that LoadDefaultGenerics sets, and each assignment saves
        /// Settings on its own. It goes through Instance, which is this same object because the
        /// constructor is private.
        /// </summary>
        public void SaveDefaultGenerics()
        {
            Instance.UseSpecialCharactersDefault = Instance.UseSpecialCharacters;
            Instance.UseVoltageTransducersDefault = Instance.UseVoltageTransducers;
            Instance.UseUniqueTransducersDefault = Instance.UseUniqueTransducers;
            Instance.UseIndependentFiltersDefault = Instance.UseIndependentFilters;
            Instance.ShowResourceUsageDefault = Instance.ShowResourceUsage;
            Instance.AveragerSettingsDefault = Instance.AveragerSettings;
            Instance.FluctuationSettingsDefault = Instance.FluctuationSettings;
            Instance.ShowReferencePulseAndPositionSettingsDefault = Instance.ShowReferencePulseAndPositionSettings;
            Instance.ShowMotorPropertiesDefault = Instance.ShowMotorProperties;
            Instance.UseColoredMetersDefault = Instance.UseColoredMeters;
            Instance.ShowSetupOnDoubleClickDefault = Instance.ShowSetupOnDoubleClick;
            Instance.UseDigitalMetersDefault = Instance.UseDigitalMeters;
            Instance.UseShortenedMeterNamesDefault = Instance.UseShortenedMeterNames;
            Instance.SelectedTimeFormatDefault = Instance.SelectedTimeFormat;
            Instance.InstantaneousTimeConstantDefault = Instance.InstantaneousTimeConstant;
            Instance.ShowRTFDBAverageWarningDefault = Instance.ShowRTFDBAverageWarning;
            Instance.UseSetScalarFromFieldbusDefault = Instance.UseSetScalarFromFieldbus;
            // Only the start is saved as a Default. The next index and the item map travel with
            // the serialized state handled below.
            Instance.StartIndexSetScalarFromFieldbusDefault = Instance.StartIndexSetScalarFromFieldbus;
            // Read from SetpointManager.Instance, the same object LoadDefaultGenerics writes to.
            Instance.SetpointManagerOutputFileTypeDefault = SetpointManager.Instance.OutputFileType;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Names under which the fieldbus state is written to SerializationInfo and read back. Both
        /// methods use these constants, so renaming one means data written under the old name is no
        /// longer read under the new one.
        /// </summary>
        private const string serUseSetScalarFromFieldbus = "Preferences.UseSetScalarFromFieldbus";
        private const string serStartIndexSetScalarFromFieldbus = "Preferences.StartIndexSetScalarFromFieldbus";
        private const string serNextStartIndexSetScalarFromFieldbus = "Preferences.NextStartIndexSetScalarFromFieldbus";
        private const string serStartIndexSetScalarFromFieldbusKeys = "Preferences.StartIndexSetScalarFromFieldbusKeys";
        private const string serStartIndexSetScalarFromFieldbusValues = "Preferences.StartIndexSetScalarFromFieldbusValue";

        /// <summary>
        /// Restores the fieldbus state directly into the fields, bypassing the setters. No
        /// notification fires, and the start-index setter's reset does not run, so the saved next
        /// index and item map are kept as written.
        /// </summary>
        internal void DeserializeSetScalarFromFieldbus(SerializationInfo info)
        {
            // Each read passes the user's saved Default as the fallback argument to
            // SerializationHelper.GetValue.
            _useSetScalarFromFieldbus = SerializationHelper.GetValue(info, serUseSetScalarFromFieldbus, Preferences.Instance.UseSetScalarFromFieldbusDefault);
            _startIndexSetScalarFromFieldbus = SerializationHelper.GetValue(info, serStartIndexSetScalarFromFieldbus, Preferences.Instance.StartIndexSetScalarFromFieldbusDefault);
            // The fallback for the next index is the Default start, not the start value read on
            // the line above.
            _nextStartIndexSetScalarFromFieldbus = SerializationHelper.GetValue(info, serNextStartIndexSetScalarFromFieldbus, Preferences.Instance.StartIndexSetScalarFromFieldbusDefault);

            List<object> lstKeys = SerializationHelper.GetValue(info, serStartIndexSetScalarFromFieldbusKeys, new List<object>());
            List<int> lstValues = SerializationHelper.GetValue(info, serStartIndexSetScalarFromFieldbusValues, new List<int>());
            // The map is cleared before refilling, so reservations made earlier in this session
            // are replaced by the restored ones.
            _dicStartIndexSetScalarFromFieldbus.Clear();

            // The key and value lists are paired by position, as SerializeSetScalarFromFieldbus
            // wrote them. A values list shorter than the keys throws on lstValues[i], and a
            // repeated key makes Add throw, leaving the map partly filled.
            for (int i = 0; i < lstKeys.Count; i++)
            {
                _dicStartIndexSetScalarFromFieldbus.Add(lstKeys[i], lstValues[i]);
            }
        }

        /// <summary>
        /// Writes the flag, both indexes and the item map. The map goes out as two parallel lists,
        /// which pair up because a Dictionary's Keys and Values enumerate in matching order.
        /// </summary>
        internal void SerializeSetScalarFromFieldbus(SerializationInfo info)
        {
            info.AddValue(serUseSetScalarFromFieldbus, _useSetScalarFromFieldbus);
            info.AddValue(serStartIndexSetScalarFromFieldbus, _startIndexSetScalarFromFieldbus);
            info.AddValue(serNextStartIndexSetScalarFromFieldbus, _nextStartIndexSetScalarFromFieldbus);

            // Both lists are copies taken from the same unchanged dictionary, so position i in
            // each refers to the same entry.
            List<object> lstKeys = new List<object>(_dicStartIndexSetScalarFromFieldbus.Keys);
            List<int> lstValues = new List<int>(_dicStartIndexSetScalarFromFieldbus.Values);

            info.AddValue(serStartIndexSetScalarFromFieldbusKeys, lstKeys);
            info.AddValue(serStartIndexSetScalarFromFieldbusValues, lstValues);
        }

        #endregion
    }
}
