namespace Perception.MU.Interfaces
{
    /// <summary>
    /// What the measurement uncertainty setup knows about the sensor of one signal and phase/side.
    /// </summary>
    public enum MUSensorStatus
    {
        NoSensor,
        NoMU,
        MUfound,
        Defined,
        Available,
        Unavailable,
        InvalidSetup,
        Failure,
    }
}
