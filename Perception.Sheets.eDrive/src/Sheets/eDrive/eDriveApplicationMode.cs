namespace Perception.Sheets.eDrive
{
    /// <summary>Which application the eDrive sheet hosts: none, or the power wizard setup panel.</summary>
    public enum eDriveApplicationMode
    {
        NoAppLaunched = 0,
        PowerWizard = 1,
    }
}
