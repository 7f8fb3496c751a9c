using System.Collections.ObjectModel;

namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>Takes the mainframes (those with pool entries) the hardware manager hands over.</summary>
    internal interface IMainframeUpdateCallback
    {
        void UpdateMainframes(ReadOnlyCollection<MainframeItem> mainframes);
    }
}
