// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): IMainframe, a connected
// mainframe of the acquisition system and its own recording storage.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IMainframe : INotifyPropertyChanged
    {
        string Name { get; }
        string StoragePath { get; }
        bool HasMainframeStorage { get; }
        CtrlMainframeRemoteAccessMode RemoteAccessMode { get; }
    }
}
