namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// The default value is OFF, the first member.
    /// </summary>
    public enum ELedFlashMode
    {
        PERC_LED_FLASH_OFF,
        PERC_LED_FLASH_ON
    }
}
