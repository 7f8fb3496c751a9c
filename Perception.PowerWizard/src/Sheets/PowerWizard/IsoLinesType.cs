namespace Perception.Sheets.PowerWizard
{
    /// <summary>
    /// The values of IPWSetpointMapSetup.IsoLinesType, as the contour plotter reads them: how the
    /// iso lines of the efficiency map are placed.
    /// </summary>
    internal static class IsoLinesType
    {
        internal const int Auto = 0;
        internal const int Fixed = 1;
        internal const int Distance = 2;
    }
}
