namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>A recorder (of a mainframe) was chosen in the side bar; both names are empty when none is.</summary>
    public delegate void RecorderSelectionChangedDelegate(object sender, string MainframeName, string RecorderName);
}
