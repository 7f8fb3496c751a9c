namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// The default value is DECIMAL, the first member.
    /// </summary>
    public enum EDataRateDomainType
    {
        PERC_DATARATE_DOMAIN_DECIMAL,
        PERC_DATARATE_DOMAIN_CLASSIC
    }
}
