/*
 * Contracts for a file-backed group of setpoint series that can be saved, closed and disposed,
 * with a writable variant that creates new series.
 */
namespace Perception.SetpointData.Interfaces
{
    public interface ISetpointsCollection : System.IDisposable
    {
        System.Collections.ObjectModel.ReadOnlyObservableCollection<ISetpoints> Setpoints { get; }
        string FileName { get; }
        string ReferenceName { get; }
        void Close();
        bool SaveToFile(string fileName);
        event System.EventHandler Closed;
        bool AllowMultipleCollections { get; }
    }

    public interface IWritableSetpointsCollection : ISetpointsCollection
    {
        /// <summary>
        /// Returns the writable interface so the caller can append setpoints to the newly created
        /// series.
        /// </summary>
        IWritableSetpoints CreateSetpoints(string name, ISetpointsValueNamesProvider valueNamesProvider);
    }
}
