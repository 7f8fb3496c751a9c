namespace Perception.Sheets.PowerWizard
{
    /// <summary>
    /// IsoLinesType values only the setpoint editor's map uses.
    /// </summary>
    internal static class EditorIsoLinesType
    {
        /// <summary>
        /// None of the plotter's modes: the map is drawn without iso lines.
        /// </summary>
        internal const int None = 3;
    }
}
