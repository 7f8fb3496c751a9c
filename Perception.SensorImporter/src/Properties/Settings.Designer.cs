namespace Perception.SensorImporter.Properties
{
    /// <summary>
    /// The import defaults the user keeps between sessions (DefaultsDialog).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("SENTYPE_Voltage")]
        public string DefaultSensorType
        {
            get { return (string)this["DefaultSensorType"]; }
            set { this["DefaultSensorType"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string DefaultGroupName
        {
            get { return (string)this["DefaultGroupName"]; }
            set { this["DefaultGroupName"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("V")]
        public string DefaultUnits
        {
            get { return (string)this["DefaultUnits"]; }
            set { this["DefaultUnits"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("5")]
        public double DefaultExcitation
        {
            get { return (double)this["DefaultExcitation"]; }
            set { this["DefaultExcitation"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool DefaultExcitationTypeIsVolt
        {
            get { return (bool)this["DefaultExcitationTypeIsVolt"]; }
            set { this["DefaultExcitationTypeIsVolt"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DefaultRMSRange
        {
            get { return (bool)this["DefaultRMSRange"]; }
            set { this["DefaultRMSRange"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public short DefaultRangePolarity
        {
            get { return (short)this["DefaultRangePolarity"]; }
            set { this["DefaultRangePolarity"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("2")]
        public double DefaultBridgeFactor
        {
            get { return (double)this["DefaultBridgeFactor"]; }
            set { this["DefaultBridgeFactor"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public int DefaultThermoCoupleType
        {
            get { return (int)this["DefaultThermoCoupleType"]; }
            set { this["DefaultThermoCoupleType"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("1")]
        public int DefaultSignalCoupling
        {
            get { return (int)this["DefaultSignalCoupling"]; }
            set { this["DefaultSignalCoupling"] = value; }
        }
    }
}
