/*
 * Converts Celsius readings to Kelvin by a fixed offset and to Fahrenheit by a scale and an
 * offset.
 */
namespace Perception.Core.Conversion
{
    /// <summary>
    /// Temperature unit conversions.
    /// </summary>
    public static class Temperature
    {
        public static double ConvertCelsiusToKelvin(double celsius)
        {
            return celsius + 273.15;
        }

        public static double ConvertCelsiusToFahrenheit(double celsius)
        {
            // E.g. 100 °C gives 100 * 9 / 5 + 32 = 212 °F.
            return celsius * 9.0 / 5.0 + 32.0;
        }
    }
}
