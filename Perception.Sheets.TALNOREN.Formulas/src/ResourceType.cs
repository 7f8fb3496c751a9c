namespace Perception.Sheets.TALNOREN.Formulas
{
    /// <summary>The kinds of default setup the sheet carries as embedded resources.</summary>
    internal enum ResourceType
    {
        UserTable = 0,
    }
}
