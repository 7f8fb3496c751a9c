// Stand-in for the engine's acquisition group (COM type library Perception.ILO.Engine): the group of all
// recorders. Its state is what its own commands set: start runs it, stop idles it, pause pauses it.
namespace Perception.ILO.Engine
{
    /// <summary>
    /// Keeps acquisition state only in memory: Start and Run set Running, Stop clears Running and
    /// Paused and then turns storage off, and Pause and Resume act only while running, each raising
    /// AcquisitionStateChanged with running, paused and idle flags from FireState when it acts.
    /// Capabilities are read through updaters on one static list shared by every group,
    /// HighSamplingFrequency raises TimebaseSettingsChanged only when the value changes, and
    /// Trigger reports only while running.
    /// </summary>
    public class CtrlGroup
    {
        public delegate void CapabilitiesChangedDelegate(object sender, CtrlGroupCapabilities Item, Capabilities args);
        public delegate void RecorderChangedDelegate(object sender, CtrlRecorder Recorder);
        public delegate void TimebaseSettingsChangedDelegate(object sender, CtrlRecorderTimebaseSettingItem Mask, double HighFrequency, double LowFrequency, double ContinuousSamplingFrequency);

        private static readonly CapabilitiesUpdaters<CtrlGroupCapabilities> s_updaters = new CapabilitiesUpdaters<CtrlGroupCapabilities>();
        private readonly System.Collections.Generic.Dictionary<CtrlGroupCapabilities, Capabilities> _capabilities = new System.Collections.Generic.Dictionary<CtrlGroupCapabilities, Capabilities>();
        private double _highSamplingFrequency;

        public CtrlGroup()
            : this("All")
        {
        }

        public CtrlGroup(string name)
        {
            Name = name;
            Recorders = new CtrlRecorders(this);
        }

        public event CapabilitiesChangedDelegate CapabilitiesChanged;
        public event RecorderChangedDelegate RecorderAdded;
        public event RecorderChangedDelegate RecorderRemoved;
        public event TimebaseSettingsChangedDelegate TimebaseSettingsChanged;

        /// <summary>The highest sample rate the group's recorders compute real-time formulas at (a test sets it).</summary>
        public double MaxRTFDBSampleRate { get; set; }

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlGroupCapabilities> updater)
        {
            s_updaters.Register(updater);
        }

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlGroupCapabilities> updater)
        {
            s_updaters.Unregister(updater);
        }

        /// <summary>Gives the group the capabilities of a setting (a test stands in for the hardware) and tells of it.</summary>
        public void SetCapabilities(CtrlGroupCapabilities item, Capabilities capabilities)
        {
            _capabilities[item] = capabilities;
            CapabilitiesChanged?.Invoke(this, item, capabilities);
        }

        public void GetCapabilities(CtrlGroupCapabilities item, out Capabilities capabilities)
        {
            capabilities = s_updaters.Get(_capabilities, item, this);
        }

        internal void OnRecorderAdded(CtrlRecorder recorder)
        {
            RecorderAdded?.Invoke(this, recorder);
        }

        internal void OnRecorderRemoved(CtrlRecorder recorder)
        {
            RecorderRemoved?.Invoke(this, recorder);
        }

        public string Name { get; set; }

        /// <summary>The recorders of the group (indexed from 1).</summary>
        public CtrlRecorders Recorders { get; private set; }

        public bool Running { get; private set; }
        /// <summary>True while the group does not acquire.</summary>
        public bool AcquisitionIdle { get { return !Running; } }
        public bool Paused { get; private set; }

        /// <summary>The group's slow (decimated) and fast sample rates; equal unless stored at two rates.</summary>
        public double LowSamplingFrequency { get; set; }
        public double HighSamplingFrequency
        {
            get { return _highSamplingFrequency; }
            set
            {
                if (_highSamplingFrequency == value)
                    return;
                _highSamplingFrequency = value;
                TimebaseSettingsChanged?.Invoke(this, CtrlRecorderTimebaseSettingItem.ctfHigh, value, LowSamplingFrequency, value);
            }
        }

        public bool StorageActive { get; private set; }

        public event CtrlAcquisitionStateChangedHandler AcquisitionStateChanged;
        public event CtrlStorageActiveChangedHandler StorageActiveChanged;
        public event CtrlTriggerStateChangedHandler TriggerStateChanged;

        public void Start()
        {
            Running = true;
            Paused = false;
            FireState();
        }

        /// <summary>Runs the group's acquisition, as Start does.</summary>
        public void Run()
        {
            Start();
        }

        public void Stop()
        {
            Running = false;
            Paused = false;
            FireState();
            SetStorageActive(false);
        }

        public void Pause()
        {
            if (!Running)
                return;
            Paused = true;
            FireState();
        }

        public void Resume()
        {
            if (!Running)
                return;
            Paused = false;
            FireState();
        }

        public void ManualTrigger()
        {
            Trigger();
        }

        public void Trigger()
        {
            if (Running)
                TriggerStateChanged?.Invoke(this, 0, 0, 0, 0, 1, 0, 0, 1, true);
        }

        public void SetStorageActive(bool active)
        {
            if (StorageActive == active)
                return;
            StorageActive = active;
            StorageActiveChanged?.Invoke(this, active);
        }

        private void FireState()
        {
            int running = Running && !Paused ? 1 : 0;
            int paused = Running && Paused ? 1 : 0;
            int idle = Running ? 0 : 1;
            AcquisitionStateChanged?.Invoke(this, running, 0, 0, paused, idle);
        }
    }
}
