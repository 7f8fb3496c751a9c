namespace Perception.Common.Formatters
{
    /// <summary>Shows a sensor by its name; no sensor (no name) as empty.</summary>
    public class SensorNameFormatter : IEditFormatter
    {
        public string Format(object value)
        {
            return (value as string)?.Trim() ?? string.Empty;
        }

        /// <summary>The text shown for the sensor name (the format is not used).</summary>
        public string GetDisplayString(object value, string format)
        {
            return Format(value);
        }
    }
}
