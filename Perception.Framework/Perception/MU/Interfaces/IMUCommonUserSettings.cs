namespace Perception.MU.Interfaces
{
    /// <summary>
    /// The measurement uncertainty settings the user enters for every measurement method: the
    /// ambient temperature range and whether it is shared.
    /// </summary>
    public interface IMUCommonUserSettings
    {
        double MinAmbientTemp { get; set; }
        double MaxAmbientTemp { get; set; }
        bool ShareAmbientTemp { get; set; }
        MUErrors ValidMUUserSettings { get; set; }
    }
}
