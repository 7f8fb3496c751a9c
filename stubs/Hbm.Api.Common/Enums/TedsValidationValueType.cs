// Stand-in for the vendor device API type TedsValidationValueType (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Enums
{
    public enum TedsValidationValueType
    {
        Invalid,
        Valid,
        NotValid
    }
}
