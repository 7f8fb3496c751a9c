namespace Perception.Sheets.eDrive
{
    /// <summary>The keys of the eDrive setup's text configuration (IeDriveSetup.Get/SetConfigurationStrings); none is served yet.</summary>
    public enum eDriveConfigStringKey
    {
    }
}
