// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the acquisition
// system's state and setup. The process has one; its state is what the acquisition (or a test
// standing in for it) last set. The setup keeps the values written to it and tells of each change;
// its capabilities, mainframes and cycle providers are what a test or start setting gives it.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class EngineAcquisitionSystem : IAcquisitionSystem, IAcquisitionSetup, IAcquisitionRecordingSetup, IAcquisitionTriggerSetup
    {
        public static readonly EngineAcquisitionSystem Instance = new EngineAcquisitionSystem();
        private readonly ObservableCollection<IMainframe> _mainframes = new ObservableCollection<IMainframe>();
        private readonly EngineCapabilities _capabilities = new EngineCapabilities();
        private CtrlAcquisitionState _acquisitionState = CtrlAcquisitionState.Idle;
        private CtrlDiskLocation _diskLocation = CtrlDiskLocation.CDLDefault;
        private ICycleModeSetup _cycleModeSetup = new EngineCycleModeSetup();
        private CtrlDataStorageMode _dataStorageMode = CtrlDataStorageMode.Continuous;
        private CtrlPostTriggerMode _postTriggerMode = CtrlPostTriggerMode.Immediately;
        private CtrlRecordingStopMode _stopFlags = CtrlRecordingStopMode.None;
        private long _durationInSeconds;
        private double _preTriggerInSeconds;
        private double _postTriggerInSeconds = 1;
        private string _recordingName = "Recording";
        private uint _sequenceNumber = 1;
        private string _folder;
        private bool _triggerArmEnabled;
        private bool _isLoading;
        private CtrlRecordingStartMode _startFlags;
        private ExternalInput _externalStart = new ExternalInput(CtrlDirection.DIR_INPUT, 0, CtrlExternalInputBehavior.ExtInputRising);
        private ExternalInput _externalTriggerIn = new ExternalInput(CtrlDirection.DIR_INPUT, 0, CtrlExternalInputBehavior.ExtInputRising);
        private CtrlTriggerSourceMask _triggerSourceMask;

        public EngineAcquisitionSystem()
        {
            Mainframes = new ReadOnlyObservableCollection<IMainframe>(_mainframes);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CtrlAcquisitionState AcquisitionState
        {
            get { return _acquisitionState; }
            set { if (_acquisitionState != value) { _acquisitionState = value; Raise(); } }
        }

        public IAcquisitionSetup AcquisitionSetup { get { return this; } }

        IAcquisitionRecordingSetup IAcquisitionSetup.RecordingSetup { get { return this; } }

        IAcquisitionTriggerSetup IAcquisitionSetup.TriggerSetup { get { return this; } }

        /// <summary>The connected mainframes.</summary>
        public ReadOnlyObservableCollection<IMainframe> Mainframes { get; private set; }

        public void AddMainframe(IMainframe mainframe)
        {
            _mainframes.Add(mainframe);
        }

        public void RemoveMainframe(IMainframe mainframe)
        {
            _mainframes.Remove(mainframe);
        }

        /// <summary>One capability list serves the whole setup: storage, trigger and recording settings.</summary>
        public EngineCapabilities Capabilities { get { return _capabilities; } }

        ICapabilitiesCollection IAcquisitionSetup.Capabilities { get { return _capabilities; } }
        ICapabilitiesCollection IAcquisitionRecordingSetup.Capabilities { get { return _capabilities; } }
        ICapabilitiesCollection IAcquisitionTriggerSetup.Capabilities { get { return _capabilities; } }

        public ICycleModeSetup CycleModeSetup
        {
            get { return _cycleModeSetup; }
            set { if (_cycleModeSetup != value) { _cycleModeSetup = value; Raise(); } }
        }

        public CtrlDataStorageMode DataStorageMode
        {
            get { return _dataStorageMode; }
            set { if (_dataStorageMode != value) { _dataStorageMode = value; Raise(); } }
        }

        public CtrlRecordingStopMode StopFlags
        {
            get { return _stopFlags; }
            set { if (_stopFlags != value) { _stopFlags = value; Raise(); } }
        }

        public long DurationInSeconds
        {
            get { return _durationInSeconds; }
            set { if (_durationInSeconds != value) { _durationInSeconds = value; Raise(); } }
        }

        public CtrlPostTriggerMode PostTriggerMode
        {
            get { return _postTriggerMode; }
            set { if (_postTriggerMode != value) { _postTriggerMode = value; Raise(); } }
        }

        public double PreTriggerInSeconds
        {
            get { return _preTriggerInSeconds; }
            set { if (_preTriggerInSeconds != value) { _preTriggerInSeconds = value; Raise(); } }
        }

        public double PostTriggerInSeconds
        {
            get { return _postTriggerInSeconds; }
            set { if (_postTriggerInSeconds != value) { _postTriggerInSeconds = value; Raise(); } }
        }

        /// <summary>True while a setup is being loaded.</summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { if (_isLoading != value) { _isLoading = value; Raise(); } }
        }

        public CtrlRecordingStartMode StartFlags
        {
            get { return _startFlags; }
            set { if (_startFlags != value) { _startFlags = value; Raise(); } }
        }

        public ExternalInput ExternalStart
        {
            get { return _externalStart; }
            set { if (!Equals(_externalStart, value)) { _externalStart = value; Raise(); } }
        }

        public ExternalInput ExternalTriggerIn
        {
            get { return _externalTriggerIn; }
            set { if (!Equals(_externalTriggerIn, value)) { _externalTriggerIn = value; Raise(); } }
        }

        public CtrlTriggerSourceMask TriggerSourceMask
        {
            get { return _triggerSourceMask; }
            set { if (_triggerSourceMask != value) { _triggerSourceMask = value; Raise(); } }
        }

        public bool TriggerArmEnabled
        {
            get { return _triggerArmEnabled; }
            set { if (_triggerArmEnabled != value) { _triggerArmEnabled = value; Raise(); } }
        }

        public CtrlDiskLocation DiskLocation
        {
            get { return _diskLocation; }
            set { if (_diskLocation != value) { _diskLocation = value; Raise(); } }
        }

        public string RecordingName
        {
            get { return _recordingName; }
            set { if (_recordingName != value) { _recordingName = value; Raise(); } }
        }

        public uint SequenceNumber
        {
            get { return _sequenceNumber; }
            set { if (_sequenceNumber != value) { _sequenceNumber = value; Raise(); } }
        }

        public string Folder
        {
            get { return _folder; }
            set { if (_folder != value) { _folder = value; Raise(); } }
        }

        private void Raise([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
