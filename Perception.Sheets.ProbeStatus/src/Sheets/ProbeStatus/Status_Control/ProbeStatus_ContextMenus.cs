/*
 * Zero-based choices for optical power unit, header display, settings level and temperature unit.
 * Their numbers differ from the matching restriction IDs; for example, Celsius is 0 here but 2
 * there.
 */
namespace Perception.Sheets.ProbeStatus.Status_Control
{
    internal enum OpticalPowerUnit
    {
        dBm = 0,
        mW = 1
    }

    internal enum ShowHeader
    {
        Both = 0,
        Image = 1,
        Text = 2
    }

    internal enum ShowSettings
    {
        Basic = 0,
        Advanced = 1
    }

    internal enum TemperatureUnit
    {
        Celsius = 0,
        Fahrenheit = 1,
        Kelvin= 2
    }
}
