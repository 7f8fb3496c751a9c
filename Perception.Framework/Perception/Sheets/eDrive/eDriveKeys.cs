namespace Perception.Sheets.eDrive
{
    /// <summary>The keys of the values the eDrive setup reports (IeDriveSetup.GetValues); the setup reports none yet.</summary>
    public enum eDriveKeys
    {
    }
}
