// Stand-in for the vendor device API type LedFlashMode (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Enums
{
    public enum LedFlashMode
    {
        Off,
        On
    }
}
