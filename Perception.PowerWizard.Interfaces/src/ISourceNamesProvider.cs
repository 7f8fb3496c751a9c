namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Names under which a signal is found in the real-time formula database and in the data
    /// sources of a recording.
    /// </summary>
    public interface ISourceNamesProvider
    {
        string RealTimeFormulaSourceName { get; }

        string DataSourceName { get; }
    }
}
