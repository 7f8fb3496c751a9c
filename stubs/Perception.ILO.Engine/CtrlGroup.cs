// Stand-in for the engine's acquisition group (COM type library Perception.ILO.Engine): the group of all
// recorders. Its state is what its own commands set: start runs it, stop idles it, pause pauses it.
namespace Perception.ILO.Engine
{
    public class CtrlGroup
    {
        public CtrlGroup()
        {
            Name = "All";
            Recorders = new CtrlRecorders(this);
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
        public double HighSamplingFrequency { get; set; }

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
