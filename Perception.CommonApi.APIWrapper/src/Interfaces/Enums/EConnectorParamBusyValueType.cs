namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// INVALID comes first, so an unset value never reads as "not busy".
    /// </summary>
    public enum EConnectorParamBusyValueType
    {
        PERC_CONNECTOR_PARAM_BUSY_INVALID,
        PERC_CONNECTOR_PARAM_NOT_BUSY,
        PERC_CONNECTOR_PARAM_BUSY
    }
}
