namespace Perception.Sheets.eDrive
{
    /// <summary>The keys of the eDrive setup's numeric configuration (IeDriveSetup.Get/SetConfiguration); none is served yet.</summary>
    public enum eDriveConfigKey
    {
    }
}
