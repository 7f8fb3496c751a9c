// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a connected mainframe
// as the acquisition system lists it, with the storage it was given.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class EngineMainframe : IMainframe
    {
        private string _name;
        private string _storagePath;
        private CtrlMainframeRemoteAccessMode _remoteAccessMode;

        public EngineMainframe(string name)
        {
            _name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return _name; }
            set { if (_name != value) { _name = value; Raise(); } }
        }

        /// <summary>The mainframe's own recording folder; empty when it has no storage.</summary>
        public string StoragePath
        {
            get { return _storagePath; }
            set
            {
                if (_storagePath == value)
                    return;
                _storagePath = value;
                Raise();
                Raise(nameof(HasMainframeStorage));
            }
        }

        public bool HasMainframeStorage
        {
            get { return !string.IsNullOrEmpty(_storagePath); }
        }

        public CtrlMainframeRemoteAccessMode RemoteAccessMode
        {
            get { return _remoteAccessMode; }
            set { if (_remoteAccessMode != value) { _remoteAccessMode = value; Raise(); } }
        }

        private void Raise([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
