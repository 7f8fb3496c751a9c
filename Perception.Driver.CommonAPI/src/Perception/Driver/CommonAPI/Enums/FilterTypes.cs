/*
 * Filter kinds: none, low-pass or high-pass, plus a separate NotSupported value.
 */
namespace Perception.Driver.CommonAPI.Enums
{
    public enum FilterTypes
    {
        None,
        Lowpass,
        Highpass,
        NotSupported
    }
}
