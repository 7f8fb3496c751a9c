namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The program actions an application sheet is told of (IApplicationSheet.PerformAction). It stands in this
    /// namespace because the sheets of other namespaces name System.Action as Action.
    /// </summary>
    public enum Action
    {
        Startup,
    }
}
