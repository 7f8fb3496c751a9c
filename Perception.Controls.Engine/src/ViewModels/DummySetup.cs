using System.ComponentModel;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The setup a cockpit shows when it is given none (in the designer): default values, no trigger,
    /// recording or cycle setup and no capabilities; nothing written to it is kept.
    /// </summary>
    internal class DummySetup : IAcquisitionSetup
    {
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

        public IAcquisitionRecordingSetup RecordingSetup => null;
        public IAcquisitionTriggerSetup TriggerSetup => null;
        public ICycleModeSetup CycleModeSetup { get { return null; } set { } }
        public ICapabilitiesCollection Capabilities => null;
        public CtrlDataStorageMode DataStorageMode { get => CtrlDataStorageMode.Continuous; set { } }
        public CtrlPostTriggerMode PostTriggerMode { get => CtrlPostTriggerMode.Immediately; set { } }
        public double PreTriggerInSeconds { get => 0; set { } }
        public double PostTriggerInSeconds { get => 0; set { } }
        public CtrlRecordingStopMode StopFlags { get => CtrlRecordingStopMode.None; set { } }
        public long DurationInSeconds { get => 0; set { } }
        public CtrlRecordingStartMode StartFlags { get => default(CtrlRecordingStartMode); set { } }
        public ExternalInput ExternalStart { get => null; set { } }
        public ExternalInput ExternalTriggerIn { get => null; set { } }
    }
}
