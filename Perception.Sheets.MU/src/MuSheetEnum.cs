/*
 * Enumerations for temperature units and for how a range is selected.
 */
namespace Perception.Sheets.MU
{
    public enum TemperatureUnits { Fahrenheit, Celsius, Kelvin}
    public enum rangeSelection { Automatically, Manually, FromRecorder}
}
