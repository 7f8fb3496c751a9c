/*
 * Contract for a disposable manager that holds setpoint collections opened from files, exposes
 * their series both grouped and as one flat list, and names the collection active for recording.
 */
using System.Collections.Generic;

namespace Perception.SetpointData.Interfaces
{
    public interface ISetpointsCollectionManager : System.IDisposable
    {
        System.Collections.ObjectModel.ReadOnlyObservableCollection<ISetpointsCollection> SetpointsCollections { get; }

        IReadOnlyList<ISetpoints> Setpoints { get; }

        ISetpointsCollection Open(string fileName, string referenceName, bool replace);

        void Cleanup();

        IWritableSetpointsCollection ActiveRecordingSetpointsCollection { get; }

        void Init();
    }
}
