using System.Collections.ObjectModel;

namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>Takes the recorders of a mainframe the hardware manager hands over.</summary>
    internal interface IRecordersUpdateCallback
    {
        void UpdateRecorders(string mainframeName, ReadOnlyCollection<RecorderItem> recorders);
    }
}
