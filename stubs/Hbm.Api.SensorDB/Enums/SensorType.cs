// Stand-in for the vendor device API type SensorType (Hbm.Api.SensorDB): only the members the API wrapper calls.
namespace Hbm.Api.SensorDB.Enums
{
    public enum SensorType
    {
        Voltage,
        ThermoCouple,
        CanBus
    }
}
