namespace Perception.Sheets.eDrive
{
    /// <summary>The actions an automation client asks of the eDrive setup (IeDriveSetup.PerformAction).</summary>
    public enum eDriveActions
    {
        StartController,
        FreezeAnalysis,
        UnfreezeAnalysis
    }
}
