/*
 * Declares per-user stored settings as typed properties over ApplicationSettingsBase's name-keyed
 * store. Each property reads and writes through the base indexer, using its own name as the key.
 * Each also carries a string default that the settings framework converts to the property's type
 * when no stored user value exists. One synchronized instance is created on type initialization
 * and shared through Default, so every caller sees the same values.
 */
using System.Configuration;

namespace Perception.PowerWizard.Data.Properties
{
    /// <summary>
    /// The stored user settings behind <see cref="Preferences"/>: the user's defaults of the Power
    /// Wizard preferences. The declared defaults are the factory defaults.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that indexer access from several threads is
        /// serialized; the cast back is needed because Synchronized returns the
        /// ApplicationSettingsBase type.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Values set through this instance stay in memory only; they are written to the user's
        /// store when Save is called on it.
        /// </summary>
        public static Settings Default { get { return defaultInstance; } }

        /// <summary>
        /// A user-scoped value is writable at run time and kept per user once saved; the default
        /// string is parsed into the declared type, so "0.001" becomes the double 0.001.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0.001")]
        public double InstantaneousTimeConstant
        {
            // The nameof key makes the property name the storage key: renaming a property changes
            // the key, and a value saved under the old name is no longer read. The cast must match
            // the declared type exactly.
            get { return (double)this[nameof(InstantaneousTimeConstant)]; }
            set { this[nameof(InstantaneousTimeConstant)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SelectedTimeFormat
        {
            get { return (int)this[nameof(SelectedTimeFormat)]; }
            set { this[nameof(SelectedTimeFormat)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowReferencePulseAndPositionSettings
        {
            get { return (bool)this[nameof(ShowReferencePulseAndPositionSettings)]; }
            set { this[nameof(ShowReferencePulseAndPositionSettings)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowMotorProperties
        {
            get { return (bool)this[nameof(ShowMotorProperties)]; }
            set { this[nameof(ShowMotorProperties)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseSpecialCharacters
        {
            get { return (bool)this[nameof(UseSpecialCharacters)]; }
            set { this[nameof(UseSpecialCharacters)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseVoltageTransducers
        {
            get { return (bool)this[nameof(UseVoltageTransducers)]; }
            set { this[nameof(UseVoltageTransducers)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseUniqueTransducers
        {
            get { return (bool)this[nameof(UseUniqueTransducers)]; }
            set { this[nameof(UseUniqueTransducers)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseIndependentFilters
        {
            get { return (bool)this[nameof(UseIndependentFilters)]; }
            set { this[nameof(UseIndependentFilters)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowResourceUsage
        {
            get { return (bool)this[nameof(ShowResourceUsage)]; }
            set { this[nameof(ShowResourceUsage)] = value; }
        }

        /// <summary>
        /// The default is the XML form of an empty int array, so this property yields an empty
        /// array rather than null until another array is saved.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfInt xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public int[] OptionalFormulas
        {
            get { return (int[])this[nameof(OptionalFormulas)]; }
            set { this[nameof(OptionalFormulas)] = value; }
        }

        /// <summary>
        /// The underscore names store each group's Mode, Interval and Samples as three separate
        /// flat keys; nothing here ties them together, so a change to one leaves the other two as
        /// they were.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SetpointManagerAveragerSettings_Mode
        {
            get { return (int)this[nameof(SetpointManagerAveragerSettings_Mode)]; }
            set { this[nameof(SetpointManagerAveragerSettings_Mode)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public double SetpointManagerAveragerSettings_Interval
        {
            get { return (double)this[nameof(SetpointManagerAveragerSettings_Interval)]; }
            set { this[nameof(SetpointManagerAveragerSettings_Interval)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int SetpointManagerAveragerSettings_Samples
        {
            get { return (int)this[nameof(SetpointManagerAveragerSettings_Samples)]; }
            set { this[nameof(SetpointManagerAveragerSettings_Samples)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int FluctuationSettings_Mode
        {
            get { return (int)this[nameof(FluctuationSettings_Mode)]; }
            set { this[nameof(FluctuationSettings_Mode)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public double FluctuationSettings_Interval
        {
            get { return (double)this[nameof(FluctuationSettings_Interval)]; }
            set { this[nameof(FluctuationSettings_Interval)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int FluctuationSettings_Samples
        {
            get { return (int)this[nameof(FluctuationSettings_Samples)]; }
            set { this[nameof(FluctuationSettings_Samples)] = value; }
        }

        /// <summary>
        /// The int is stored as a plain number; its meaning is left entirely to the code that reads
        /// it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int SetpointManagerOutputFileTypeDefault
        {
            get { return (int)this[nameof(SetpointManagerOutputFileTypeDefault)]; }
            set { this[nameof(SetpointManagerOutputFileTypeDefault)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseColoredMeters
        {
            get { return (bool)this[nameof(UseColoredMeters)]; }
            set { this[nameof(UseColoredMeters)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowSetupOnDoubleClick
        {
            get { return (bool)this[nameof(ShowSetupOnDoubleClick)]; }
            set { this[nameof(ShowSetupOnDoubleClick)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseDigitalMeters
        {
            get { return (bool)this[nameof(UseDigitalMeters)]; }
            set { this[nameof(UseDigitalMeters)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseShortenedMeterNames
        {
            get { return (bool)this[nameof(UseShortenedMeterNames)]; }
            set { this[nameof(UseShortenedMeterNames)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowRTFDBAverageWarning
        {
            get { return (bool)this[nameof(ShowRTFDBAverageWarning)]; }
            set { this[nameof(ShowRTFDBAverageWarning)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseSetScalarFromFieldbus
        {
            get { return (bool)this[nameof(UseSetScalarFromFieldbus)]; }
            set { this[nameof(UseSetScalarFromFieldbus)] = value; }
        }

        /// <summary>
        /// Defaults to 0 and is stored independently of UseSetScalarFromFieldbus, so it keeps its
        /// value while that flag is off.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int StartIndexSetScalarFromFieldbus
        {
            get { return (int)this[nameof(StartIndexSetScalarFromFieldbus)]; }
            set { this[nameof(StartIndexSetScalarFromFieldbus)] = value; }
        }
    }
}
