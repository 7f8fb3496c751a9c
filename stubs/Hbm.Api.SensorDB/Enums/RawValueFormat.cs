// Stand-in for the vendor device API type RawValueFormat (Hbm.Api.SensorDB): only the members the API wrapper calls.
namespace Hbm.Api.SensorDB.Enums
{
    public enum RawValueFormat
    {
        Unsigned,
        Signed,
        Float,
        Double
    }
}
