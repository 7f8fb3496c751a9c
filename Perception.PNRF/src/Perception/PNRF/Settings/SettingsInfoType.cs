namespace Perception.PNRF.Settings
{
    /// <summary>
    /// Kind of settings stored in a recording.
    /// </summary>
    public enum SettingsInfoType
    {
        Engine,
        MainframeBlob
    }
}
