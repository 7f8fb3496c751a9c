// Stand-in for the vendor device API type BitSequence (Hbm.Api.SensorDB): only the members the API wrapper calls.
namespace Hbm.Api.SensorDB.Enums
{
    public enum BitSequence
    {
        Intel,
        Motorola
    }
}
