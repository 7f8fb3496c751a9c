/*
 * Contracts for a named series of setpoints: a read-only view that raises property-change
 * notifications, and a writable, disposable variant that appends batches of setpoints.
 */
namespace Perception.SetpointData.Interfaces
{
    public interface IWritableSetpoints : ISetpoints, System.ComponentModel.INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// The start time is nullable, so a batch can be appended without supplying one.
        /// </summary>
        void AddSetpoints(System.DateTime? startTimeUtc, System.Collections.Generic.IReadOnlyList<ISetpoint> setpoints);
    }

    public interface ISetpoints : System.ComponentModel.INotifyPropertyChanged
    {
        string Name { get; }
        System.DateTime? StartTimeUtc { get; }
        /// <summary>
        /// Read-only observable collections let callers watch for additions and removals without
        /// being able to modify the list themselves; ValidSetpoints is exposed apart from
        /// Setpoints.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyObservableCollection<ISetpoint> Setpoints { get; }
        System.Collections.ObjectModel.ReadOnlyObservableCollection<ISetpoint> ValidSetpoints { get; }
        ISetpointsCollection Parent { get; }

        string Identifier { get; }
        
        bool SaveToFile(string fileName);

        void Close();

        ISetpointsValueNamesProvider ValueNamesProvider { get; }

        string DataSourceName { get; }
    }
}
