namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// The default is STATIC_IP, the first member, so DHCP has to be set explicitly.
    /// </summary>
    public enum ENetworkSettingsConfiguration
    {
        PERC_NETWORK_STATIC_IP,
        PERC_NETWORK_DHCP
    }
}
