namespace Perception.MU.Interfaces
{
    /// <summary>
    /// The data sheet a device of the measurement uncertainty catalogues is described by.
    /// </summary>
    public interface IDataSheet
    {
        string DataSheet { get; }
        string DataSheetShortName { get; }
        string DataSheetInfo { get; }
        string DataSheetDate { get; }
        string DataSheetFileName { get; }
    }
}
