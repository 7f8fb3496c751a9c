/*
 * Keys for double-valued capabilities: four spans and a sample rate take 0 through 4, then filter
 * and span-limit keys take 5 through 10.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWCapsDouble
    {
        VoltageSpan,

        CurrentSpan,

        SpeedSpan,

        TorqueSpan,

        SamplRate,
        PWCD_AnalogFilterHighPass = 5,
        PWCD_AnalogFilterLowPass = 6,
        PWCD_ChannelSpanLowerLimit = 7,
        PWCD_ChannelSpanUpperLimit = 8,
        PWCD_DigitalFilterHighPass = 9,
        PWCD_DigitalFilterLowPass = 10,
    }
}
