/*
 * Integer codes for transducer kinds; zero marks a kind not known.
 */
namespace Perception.SensorManagement
{
    public enum BSTransducerType
    {
        BS_Transducer_StrainGageSmallSignal = 1,
        FULL_BRIDGE_FEED_TENSION = 2,
        Unknown = 0,
    }
}
