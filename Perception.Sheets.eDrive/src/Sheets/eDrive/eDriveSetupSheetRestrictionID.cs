/*
 * Gives each restrictable setup-sheet action a fixed number from 1 to 5.
 */
namespace Perception.Sheets.eDrive
{
    enum eDriveSetupSheetRestrictionID
    {
        LoadSetup = 1,
        SaveSetup = 2,
        SelectApplication = 3,
        OpenQuickStart = 4,
        OpenManual = 5
    }
}
