namespace Perception.SensorImporter
{
    /// <summary>The type a destination field's text is converted to.</summary>
    public enum SettingValueType
    {
        ValString,
        ValInteger,
        ValDouble,
        ValBool,
        ValDateTime,
    }
}
