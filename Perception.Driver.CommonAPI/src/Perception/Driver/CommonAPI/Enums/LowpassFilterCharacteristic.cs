/*
 * The four response characteristics a low-pass filter can be given.
 */
namespace Perception.Driver.CommonAPI.Enums
{
    public enum LowpassFilterCharacteristic
    {
        Bessel,
        Butterworth,
        ButterworthFir,
        LinearPhase
    }
}
