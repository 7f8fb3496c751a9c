/*
 * Wraps an acquisition system for the wizard: the constructor creates the system through its
 * factory, takes its all-recorders group and subscribes to that group's acquisition-state event.
 * The handler turns the recorder counts into one RecordingState and raises OnRecordingStateChanged
 * only when that state changes. Run, Stop and Pause calls go straight to the group.
 * GetDataSourceValues reads four formula results on a worker thread into fields that the
 * properties expose. SetCorrectAcqSettings and RestoreAcqSettings are meant to be called as a pair
 * around a short in-memory recording, and Dispose unhooks the event and drops every reference.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Perception.Interfaces;
using Perception.ILO.Engine;
using System.Diagnostics;
using System.Linq;

namespace Perception.PowerWizard.Data
{
    public class MeasurementManager : IDisposable
    {
        #region Private Members
        /// <summary>
        /// Static, so every instance shares it: GetDataSourceValues waits at most 20 seconds for
        /// its worker thread.
        /// </summary>
        static TimeSpan _timeSpan = new TimeSpan(0, 0, 20);

        /// <summary>
        /// Starts as Unknown, and the handler never produces Unknown, so the first
        /// acquisition-state event always raises OnRecordingStateChanged.
        /// </summary>
        private RecordingState _recordingState = RecordingState.Unknown;
        private bool _disposed = false;
        private IProblemProvider _problemProvider = null;
        private Control _owner = null;
        private CtrlAcquisitionSystem _aqcSystem = null;
        private CtrlGroup _groupAll = null;
        /// <summary>
        /// These four fields are written by GetValues on a worker thread and read through the
        /// public properties.
        /// </summary>
        private bool _cycleMasterDetected = false;
        private bool _correctMechanicalAngleSignal = false;
        private bool _correctNumberOfPolePairs = false;
        private int _polePairs = 1;
        /// <summary>
        /// Holds the stop flags from SetCorrectAcqSettings. It is only meaningful while
        /// _stopFlagsSaved is true, and RestoreAcqSettings clears that flag once it has applied
        /// them.
        /// </summary>
        private CtrlRecordingStopMode _savedStopFlags;
        private bool _stopFlagsSaved = false;
        #endregion // Private Members

        #region Public Members
        public event RecordingStateChangedEventHandler OnRecordingStateChanged;
        #endregion // Public Members

        #region Properties
        public RecordingState RecordingState
        {
            get { return _recordingState; }
        }

        public bool CycleMasterDetected
        {
            get { return _cycleMasterDetected; }
            set { _cycleMasterDetected = value; }
        }

        public bool CorrectMechanicalAngleSignal
        {
            get { return _correctMechanicalAngleSignal; }
            set { _correctMechanicalAngleSignal = value; }
        }

        public bool CorrectNumberOfPolePairs
        {
            get { return _correctNumberOfPolePairs; }
            set { _correctNumberOfPolePairs = value; }
        }

        public int PolePairs
        {
            get { return _polePairs; }
            set { _polePairs = value; }
        }

        #endregion Properties

        #region Implementation
        /// <summary>
        /// Owner is kept so the event handlers can ignore state changes once the owning control is
        /// disposed or disposing.
        /// </summary>
        public MeasurementManager(Control Owner)
        {
            // Initialize the properties
            _owner = Owner;

            // Create the CtrlAcquisitionSystem object through its factory
            _aqcSystem = CtrlAcquisitionSystemFactory.Create();

            // Get the acquisition GroupAll
            _groupAll = _aqcSystem.Groups.GroupAll;

            // Get the Engine object, our IProblemProvider
            _problemProvider = Perception.EngineCommon.EngineHelper.Engine;

            // Hook up the events we are interested in
            HookToGroupAll();
        }

        /// <summary>
        /// Returns true at the first aggregate problem whose ID is an error. It returns false when
        /// there is no provider or the count is zero. Problems are indexed from 1, so with a count
        /// of 3 the loop asks for problems 1, 2 and 3.
        /// </summary>
        public bool HasCriticalError()
        {
            bool hasCritical = false;

            if (_problemProvider != null && _problemProvider.AggregateProblemCount > 0)
            {
                IProblem problem;

                for (int i = 0; i < _problemProvider.AggregateProblemCount; i++)
                {
                    problem = _problemProvider.AggregateProblem(i + 1);

                    if (problem != null && problem.ID.IsError())
                    {
                        hasCritical = true;
                        break;
                    }
                }
            }

            return hasCritical;
        }

        /// <summary>
        /// Hook up the acquisition events we are interested in
        /// </summary>
        private void HookToGroupAll()
        {
            //-- don't forget to unhook first...
            UnHookFromGroupAll();

            // Listen for the AcquisitionState event of the GroupAll
            _groupAll.AcquisitionStateChanged += OnAcquisitionStateChanged;
        }

        /// <summary>
        /// UnHook from all Acquisition events
        /// </summary>
        private void UnHookFromGroupAll()
        {
            // _groupAll is null after Dispose, so unhooking then does nothing. Because
            // HookToGroupAll unhooks first, calling it again never leaves the handler subscribed
            // twice.
            if (_groupAll == null)
                return;

            // Remove the interest in the AcquisitionState event of the GroupAll
            _groupAll.AcquisitionStateChanged -= OnAcquisitionStateChanged;
        }

        /// <summary>
        /// CtrlGroup's AcquisitionState event
        /// is raised when the state of recording recorders is changed (Idle, Running, etc...)
        /// </summary>
        /// <param name="Running">Number of Running recorders</param>
        /// <param name="OneShot">Number of OneShot recorders</param>
        /// <param name="Stopping">Number of Stopping recorders</param>
        /// <param name="Paused">Number of Paused recorders</param>
        /// <param name="Idle">Number of Idle recorders</param>
        private void OnAcquisitionStateChanged(object sender,
            int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            // Events that arrive after the owning control is gone are dropped without changing
            // _recordingState.
            if (_owner.IsDisposed || _owner.Disposing)
            {
                return;
            }

            //-- deal with RecordingState
            RecordingState newRecordingState = RecordingState.Unknown;

            //-- if no recording
            if (Running + OneShot + Stopping + Paused == 0)
            {
                // Only Running, OneShot, Stopping and Paused are summed, and the Idle count is
                // never used.
                newRecordingState = RecordingState.Idle;
            }
            //-- some recording
            else
            {
                //-- running?
                if (Running > 0)
                {
                    newRecordingState = RecordingState.Recording;
                }
                else
                {
                    // Running takes priority over Paused. For example, Running=0, Paused=2,
                    // Stopping=1 gives Paused. Running=0, Paused=0, OneShot=1 falls through to
                    // Idle.
                    if (Paused > 0)
                    {
                        newRecordingState = RecordingState.Paused;
                    }
                    else
                    {
                        //--- idle
                        newRecordingState = RecordingState.Idle;
                    }
                }
            }
            // RecordingStateChanged filters out repeats, so handlers see only real transitions.
            RecordingStateChanged(newRecordingState);
        }

        /// <summary>
        /// Handle the recording state changed condition
        /// </summary>
        /// <param name="newRecordingState"></param>
        private void RecordingStateChanged(RecordingState newRecordingState)
        {
            // Compares with the last reported state, stores the new one, then notifies any
            // subscribers with it.
            if (_owner.IsDisposed || _owner.Disposing)
            {
                return;
            }

            //-- just changed?
            if (newRecordingState != _recordingState)
            {
                //-- set current reording state
                _recordingState = newRecordingState;

                //-- notify that the state has changed
                OnRecordingStateChanged?.Invoke(_recordingState);
            }
        }

        public void StartAcquisition()
        {
            _groupAll?.Run();
        }

        public void StopAcquisition()
        {
            _groupAll?.Stop();
        }

        /// <summary>
        /// Preview is carried out as a pause of the whole group. A paused group maps to
        /// RecordingState.Paused in the state handler.
        /// </summary>
        public void PreviewAcquisition()
        {
            _groupAll?.Pause();
        }

        public bool GetDataSourceValues()
        {
            // Runs GetValues on a new thread and blocks the caller for up to _timeSpan. On timeout
            // it logs a warning and returns false. The thread is not stopped, so it may still
            // write the fields after this returns.
            Thread thread = new Thread(GetValues);
            thread.Start();
            var threadFinished = thread.Join(_timeSpan);
            if (!threadFinished)
            {
                Trace.TraceWarning(string.Format("Couldn't finish GetValues thread for getting the data source values"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads results of formulas by name. These names match the tmpx_ formulas built by
        /// SetupManager. The pole-pair value is a double cast to int, which truncates toward zero,
        /// so 3.9 becomes 3.
        /// </summary>
        private void GetValues()
        {
            _cycleMasterDetected = DataSourceHelper.GetBooleanDataSourceValue("Formula.tmpx_equal_CycleMaster_detected");
            _correctMechanicalAngleSignal = DataSourceHelper.GetBooleanDataSourceValue("Formula.tmpx_equal_sense_rot");
            _correctNumberOfPolePairs = DataSourceHelper.GetBooleanDataSourceValue("Formula.tmpx_correct_num_pole_pairs");
            string errorMessage;
            _polePairs = (int)DataSourceHelper.GetDoubleDataSourceValue("Formula.tmpx_polepairs", out errorMessage);
        }

        /// <summary>
        /// Copies the current storage mode, duration, disk location and stop flags into the ref
        /// arguments, so the caller can pass the first three back to RestoreAcqSettings. It also
        /// keeps the stop flags in a field. It then switches to a 2-second recording to RAM that
        /// stops at memory size. When AcquisitionSetup is null, it leaves the refs unchanged and
        /// returns false.
        /// </summary>
        public bool SetCorrectAcqSettings(ref CtrlDataStorageMode dataStorageMode, ref long durationInSeconds, ref CtrlDiskLocation diskLocation, ref CtrlRecordingStopMode stopFlags)
        {
            var acquisitionSetup = _aqcSystem.AcquisitionSetup;

            //-- Store the curret acquisition setup
            if (acquisitionSetup != null)
            {
                dataStorageMode = acquisitionSetup.DataStorageMode;
                durationInSeconds = acquisitionSetup.DurationInSeconds;
                diskLocation = acquisitionSetup.RecordingSetup.DiskLocation;
                stopFlags = acquisitionSetup.StopFlags;
                _savedStopFlags = stopFlags;
                _stopFlagsSaved = true;

                // Set the new acquisition setup
                acquisitionSetup.StopFlags = CtrlRecordingStopMode.StopAtMemSize;
                acquisitionSetup.DurationInSeconds = 2;
                acquisitionSetup.DataStorageMode = CtrlDataStorageMode.ToRAM;
                acquisitionSetup.RecordingSetup.DiskLocation = CtrlDiskLocation.MemoryLimitStore;
            }
            return acquisitionSetup != null;
        }

        /// <summary>
        /// StopFlags are restored to the value saved by the last SetCorrectAcqSettings call.
        /// </summary>
        public bool RestoreAcqSettings(CtrlDataStorageMode dataStorageMode, long durationInSeconds, CtrlDiskLocation diskLocation)
        {
            // Writes back the caller's three values. Stop flags are restored only if
            // SetCorrectAcqSettings saved them since the last restore. A second RestoreAcqSettings
            // in a row therefore leaves StopFlags as they are.
            var acquisitionSetup = _aqcSystem.AcquisitionSetup;

            //-- Restore the curret acquisition setup
            if (acquisitionSetup != null)
            {
                acquisitionSetup.DataStorageMode = dataStorageMode;
                acquisitionSetup.DurationInSeconds = durationInSeconds;
                acquisitionSetup.RecordingSetup.DiskLocation = diskLocation;
                if (_stopFlagsSaved)
                {
                    acquisitionSetup.StopFlags = _savedStopFlags;
                    _stopFlagsSaved = false;
                }
            }
            return acquisitionSetup != null;
        }

        /// <summary>
        /// Returns false with an empty mode when there is no group, the group has no recorders, no
        /// matching enabled channel exists, or an exception is thrown; the last two cases are
        /// traced. On success the mode is the enum value's name.
        /// </summary>
        public bool GetTimerCounterMode(string mechanicalAngleChannelName, out string timerCounterMode)
        {
            timerCounterMode = "";
            bool found = false;
            try
            {
                if (_groupAll == null)
                {
                    return false;
                }
                if (_groupAll.Recorders.Count == 0)
                {
                    return false;
                }

                CtrlTimerCounterChannel chan = GetCtrlTimerCounterChannel(mechanicalAngleChannelName);

                if (chan != null)
                {
                    timerCounterMode = chan.TimerCounterMode.ToString();
                    found = true;
                }
                else
                {
                    Trace.TraceError(string.Format("Couldn't find the timer counter mode of channel: {0}", mechanicalAngleChannelName));
                    return false;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Couldn't find the timer counter mode of channel: {0}, Error: {1}", mechanicalAngleChannelName, ex.Message));
            }
            return found;
        }

        /// <summary>
        /// Searches recorders and their timer/counter channels in enumeration order. It returns the
        /// first enabled channel whose name is a suffix of channelName, so "Rec1.Angle" matches a
        /// channel named "Angle", or null if none match.
        /// </summary>
        public CtrlTimerCounterChannel GetCtrlTimerCounterChannel(string channelName)
        {
            foreach (CtrlRecorder recorder in _groupAll.Recorders)
            {
                foreach (CtrlTimerCounterChannel timerCounterChannel in recorder.TimerCounterChannels)
                {
                    if (timerCounterChannel.Enabled && channelName.EndsWith(timerCounterChannel.Name))
                    {
                        return timerCounterChannel;
                    }
                }
            }
            return null;
        }

        #endregion Implementation

        #region IDisposable Members
        /// <summary>
        /// Standard dispose pattern: the object releases everything itself, so finalization is
        /// suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion // IDisposable Members


        #region Dispose Pattern
        /// <summary>
        /// Dispose interop-layer managed resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here and do nothing.
            if (_disposed)
            {
                return;
            }

            // Unhook any event
            UnHookFromGroupAll();

            // Dereference the objects we were holding
            _problemProvider = null;
            // After this, methods that use _aqcSystem or _groupAll without a null check must not
            // be called.
            _groupAll = null;
            _aqcSystem = null;

            // Set the object as disposed
            _disposed = true;
        }
        #endregion // Dispose Pattern

        /// <summary>
        /// Subscribers receive only the new state, not the previous one or the sender.
        /// </summary>
        public delegate void RecordingStateChangedEventHandler(RecordingState state);
    }
}
