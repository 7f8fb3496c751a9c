namespace Perception
{
    /// <summary>The options a security key can grant.</summary>
    public enum PerceptionOptions
    {
        RemoteControl = 1,
        SingleMainframe = 2,
        MultiMainframe = 3,
        eDrive = 4,
        PackageEnterprise = 5,
        PackageViewerEnterprise = 6,
        eDriveSetup = 7,
    }
}
