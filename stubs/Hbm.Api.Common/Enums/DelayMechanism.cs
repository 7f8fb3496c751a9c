// Stand-in for the vendor device API type DelayMechanism (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Enums
{
    public enum DelayMechanism
    {
        E_2_END,
        E_2_PEER_TO_PEER
    }
}
