namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// INVALID is the first member, so a default value is invalid.
    /// </summary>
    public enum EConnectorConnectedValueType
    {
        PERC_CONNECTOR_CONNECTED_INVALID,
        PERC_CONNECTOR_CONNECTED,
        PERC_CONNECTOR_NOT_CONNECTED
    }
}
