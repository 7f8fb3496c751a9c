namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Each sensor wrapper returns one fixed member: voltage, thermocouple or CAN.
    /// </summary>
    public enum ESensorType
    {
        PERC_SENSOR_VOLTAGE,
        PERC_SENSOR_THERMOCOUPLE,
        PERC_SENSOR_CANBUS
    }
}
