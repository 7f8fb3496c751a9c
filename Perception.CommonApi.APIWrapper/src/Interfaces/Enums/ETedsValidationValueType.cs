namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// INVALID comes first, so a default value reads as invalid, not valid.
    /// </summary>
    public enum ETedsValidationValueType
    {
        PERC_TEDS_VALIDATION_INVALID,
        PERC_TEDS_VALID,
        PERC_TEDS_NOT_VALID
    }
}
