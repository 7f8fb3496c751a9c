/*
 * A lazily created singleton receives setpoints and, while enabled, passes each batch to two
 * sinks. The first is the active recording's writable setpoints collection, stamped with a start
 * time; the second is a SetpointFileWriter output file. Enabling creates whichever sink is
 * missing. Disabling closes the recording sink only when it holds no setpoint values, and leaves
 * the file writer in place. SetupOutput supplies the hardware manager and value-name provider and
 * rebuilds both sinks. AcquisitionState changes refresh the preview start time and recreate a
 * missing file writer, while writer FileName changes, folder changes and resets raise
 * SetpointsFile.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Perception.PowerWizard.Interfaces;
using Perception.Core;
using Perception.Common;
using Perception.Interfaces;
using Perception.Core.Property;
using Perception.SetpointData.Interfaces;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.SetpointData;

#endregion

namespace Perception.PowerWizard.Data
{
    public class SetpointManager : PropertyChanged, IPWSetpointManager, ISetpointProcessor, IResetCallback
    {

        #region Construction, disposal

        /// <summary>
        /// Double-checked locking creates the instance once and registers the reset callback in the
        /// same locked step.
        /// </summary>
        public static IPWSetpointManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    lock (m_sLock)
                    {
                        if (s_Instance == null)
                        {
                            s_Instance = new SetpointManager();
                            // Runs after s_Instance is assigned, because it passes s_Instance to
                            // the program.
                            RegisterResetCallback();
                        }
                    }
                }

                return s_Instance;
            }
        }

        /// <summary>
        /// The recording setup is read once here; if any link in the chain is null it stays null,
        /// and file names then fall back to preview names.
        /// </summary>
        private SetpointManager()
        {
            CtrlAcquisitionSystem ctrlAcquisitionSystem = CtrlAcquisitionSystemFactory.Create();
            SetAcquisitionRecordingSetup(ctrlAcquisitionSystem?.AcquisitionSystem?.AcquisitionSetup?.RecordingSetup);

            // When deferred updates start, the file writer is dropped (see
            // UpdatePerformanceManager_BeginDeferUpdates).
            UpdatePerformanceManager.BeginDeferUpdates += this.UpdatePerformanceManager_BeginDeferUpdates;
        }
        #endregion

        private bool DesignMode
        {
            get
            {
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }

        /// <summary>
        /// With no program available, no reset callback is registered and PreReset never runs.
        /// </summary>
        private static void RegisterResetCallback()
        {
            IProgram program = ProgramProvider.Program;
            if (program != null)
            {
                program.RegisterResetCallback(s_Instance);
            }
        }

        internal bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                NotifyPropertyChanged("Enabled");

                // Only sinks that are missing are created; existing ones are kept.
                if (_enabled)
                {
                    if (_outputFileWriter == null)
                    {
                        this.CreateOutput();
                    }
                    if(this._writableSetpoints == null)
                    {
                        this.CreateSetpointRecordingWriter();
                    }
                }
                else if (!HasSetpointValues(_writableSetpointsCollection))
                {
                    // Reached only when disabling. The recording sink is kept if it holds any
                    // values, and the file writer is never disposed here.
                    DisposeSetpointRecordingWriter();
                }

                // Raised on every change, because enabling may have created a writer with a file
                // name.
                NotifyPropertyChanged("SetpointsFile");
            }
        }

        /// <summary>
        /// Returns true as soon as any non-null entry has at least one setpoint. A null collection,
        /// null Setpoints, or only empty entries give false.
        /// </summary>
        private bool HasSetpointValues(IWritableSetpointsCollection setpointsCollection)
        {
            var setpoints = setpointsCollection?.Setpoints;
            if(setpoints is null)
            {
                return false;
            }

            foreach (var s in setpoints)
            {
                if (s is null)
                {
                    continue;
                }
                if((s.Setpoints?.Count ?? 0) > 0)
                {
                    return true;
                }
            }

            return false;
        }

        private void SetDataSlicer(IPWDataSlicer dataSlicer)
        {
            _dataSlicer = dataSlicer;
        }

        private void DisposeSetpointRecordingWriter()
        {
            if(_writableSetpointsCollection != null)
            {
                // Closed is detached before Close, so if Close raises Closed,
                // WritableSetpointsCollection_Closed does not run for a close started here.
                _writableSetpointsCollection.Closed -= this.WritableSetpointsCollection_Closed;
                _writableSetpointsCollection.Close();
                _writableSetpointsCollection = null;
            }
            _writableSetpoints?.Dispose();
            _writableSetpoints = null;
        }

        private void CreateSetpointRecordingWriter()
        {
            // Any previous sink is closed first, so at most one is held.
            DisposeSetpointRecordingWriter();
            _writableSetpointsCollection = SetpointsCollectionManager.Instance.ActiveRecordingSetpointsCollection;
            // The value-name provider comes from SetupOutput and may be null if none was set.
            _writableSetpoints = _writableSetpointsCollection.CreateSetpoints("ePowerSuite", this._setpointsValueNamesProvider);
            _writableSetpointsCollection.Closed += WritableSetpointsCollection_Closed;
        }

        /// <summary>
        /// The collection was closed elsewhere, so references are dropped without disposing; the
        /// next AddSetpoints creates a new sink.
        /// </summary>
        private void WritableSetpointsCollection_Closed(object sender, EventArgs e)
        {
            _writableSetpointsCollection.Closed -= this.WritableSetpointsCollection_Closed;
            _writableSetpointsCollection = null;
            _writableSetpoints = null;
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetAcquisitionRecordingSetup(IAcquisitionRecordingSetup acquisitionRecordingSetup)
        {
            _acquisitionRecordingSetup = acquisitionRecordingSetup;
        }

        private void CreateOutput()
        {
            DisposeOutput();

            // The new writer takes the current file type, recording setup, hardware manager and
            // preview start time; changing any of these later needs CreateOutput again to take
            // effect.
            _outputFileWriter = new SetpointFileWriter(_outputFileType, _acquisitionRecordingSetup, this._powerWizardHardwareManager, _previewStartTimeUtc);
            HookWriter(_outputFileWriter);
        }

        private void DisposeOutput()
        {
            // Unhooking before Dispose keeps the writer's dispose assert from seeing this manager
            // as a subscriber.
            UnhookWriter(_outputFileWriter);
            _outputFileWriter?.Dispose();
            _outputFileWriter = null;
            NotifyPropertyChanged("SetpointsFile");
        }

        private PWAcquisitionState GetAcquisitionState(IPWHardwareManager powerWizardHardwareManager)
        {
            // A null manager counts as Idle, so GetStartTimeUtc goes on to look for an active
            // recording.
            PWAcquisitionState state = PWAcquisitionState.Idle;
            if (powerWizardHardwareManager != null)
            {
                state = powerWizardHardwareManager.AcquisitionState;
            }

            return state;
        }

        private void SetPreviewStartTime(PWAcquisitionState acquisitionState)
        {
            if (acquisitionState == PWAcquisitionState.Preview)
            {
                _previewStartTimeUtc = DateTime.UtcNow;
            }
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void HookWriter(ISetpointFileWriter setpointFileWriter)
        {
            if (setpointFileWriter is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnSetpointFileWriterPropertyChanged;
            }
        }

        private void UnhookWriter(ISetpointFileWriter setpointFileWriter)
        {
            if (setpointFileWriter is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnSetpointFileWriterPropertyChanged;
            }
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AcquisitionState":
                    // Reads the stored manager rather than the sender.
                    PWAcquisitionState acquisitionState = GetAcquisitionState(_powerWizardHardwareManager);
                    SetPreviewStartTime(acquisitionState);
                    // While enabled, a writer dropped by DisposeOutput (for example when deferred
                    // updates start) is recreated on the next state change.
                    if (_enabled)
                    {
                        if (_outputFileWriter == null)
                        {
                            CreateOutput();
                        }
                    }
                    else
                    {
                        _loadedSetpointFile = string.Empty;
                        NotifyPropertyChanged("SetpointsFile");
                    }
                    break;
            }
        }

        private void OnSetpointFileWriterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FileName":
                    _loadedSetpointFile = string.Empty;
                    NotifyPropertyChanged("SetpointsFile");
                    break;
            }
        }

        /// <summary>
        /// Only Start is handled; the writer comes back on a later AcquisitionState change while
        /// enabled, or through Enabled, OutputFileType or SetupOutput, because AddSetpoints does
        /// not recreate it.
        /// </summary>
        private void UpdatePerformanceManager_BeginDeferUpdates(UpdatePerformanceManager.Action action)
        {
            if (action == UpdatePerformanceManager.Action.Start)
            {
                DisposeOutput();
            }
        }
        #region Enums

        #endregion

        #region Access Functions
        #endregion

        #region Member Functions

        #endregion

        #region IPWSetpointManager

        /// <summary>
        /// Preview, or no active recording, gives the preview start time; otherwise the time is
        /// taken from the recording.
        /// </summary>
        DateTime IPWSetpointManager.GetStartTimeUtc()
        {
            PWAcquisitionState acquisitionState = GetAcquisitionState(this._powerWizardHardwareManager);
            if (acquisitionState == PWAcquisitionState.Preview)
            {
                return _previewStartTimeUtc;
            }

            RecordingInterface.IRecording recording = RecordingHelper.GetActiveRecording();
            if (recording == null)
            {
                return _previewStartTimeUtc;
            }

            // Placeholder values; GetUTCTime overwrites all three through out parameters.
            int year = 1;
            int julianDay = 1;
            double outTime = 0.0;
            recording.GetUTCTime(out year, out julianDay, out outTime);
            // Example: julianDay 32 with outTime 3600.5 gives the 32nd day of that year at
            // 01:00:00.5. Max keeps a day of 0 or less at 1 January. The result has Kind
            // Unspecified.
            DateTime dt = new DateTime(year, 1, 1, 0, 0, 0);
            dt = dt.AddDays(Math.Max(julianDay - 1, 0));
            dt = dt.AddSeconds(outTime);
            return dt;
        }

        bool IPWSetpointManager.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        PWSetpointManagerOutputFileType IPWSetpointManager.OutputFileType
        {
            get { return _outputFileType; }
            // A new type means a new writer, so the next file uses the new extension and a fresh
            // name.
            set
            {
                if (this._outputFileType == value)
                {
                    return;
                }
                _outputFileType = value;
                NotifyPropertyChanged("OutputFileType");
                DisposeOutput();
                if(_enabled)
                {
                    CreateOutput();
                }
            }
        }

        string IPWSetpointManager.SetpointsFileFolder
        {
            get { return _outputFileFolder; }
            // SetpointFileWriter reads this when it names a new file; a file already open keeps
            // its path.
            set
            {
                if (_outputFileFolder == value)
                {
                    return;
                }
                _outputFileFolder = value;
                NotifyPropertyChanged("SetpointsFile");
            }
        }

        string IPWSetpointManager.SetpointsFile
        {
            get
            {
                // A loaded file name takes priority. Otherwise the writer's name is used: null
                // when there is no writer, and empty until the writer has opened a file.
                if (!string.IsNullOrEmpty(_loadedSetpointFile))
                {
                    return this._loadedSetpointFile;
                }

                return this._outputFileWriter?.FileName;
            }
        }

        void IPWSetpointManager.SetupOutput(IPWDataProvidersSource dataProvidersSource, IPWDataSlicer dataSlicer, IPWHardwareManager powerWizardHardwareManager)
        {
            // A source that is not an ISetpointsValueNamesProvider leaves the provider null.
            this._setpointsValueNamesProvider = dataProvidersSource as ISetpointsValueNamesProvider;

            SetDataSlicer(dataSlicer);
            SetPowerWizardHardwareManager(powerWizardHardwareManager);

            // Both sinks are torn down even when disabled, so none stays bound to the previous
            // hardware manager.
            DisposeOutput();
            this.DisposeSetpointRecordingWriter();

            if (_enabled)
            {
                this.CreateOutput();
                this.CreateSetpointRecordingWriter();
            }
        }

        void ISetpointProcessor.AddSetpoint(ISetpoint setpoint)
        {
            if (!this._enabled)
            {
                return;
            }

            ((ISetpointProcessor)this).AddSetpoints(new List<ISetpoint> { setpoint });
        }

        void ISetpointProcessor.AddSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            if (!_enabled)
            {
                return;
            }
            // Recreates the recording sink if its collection was closed elsewhere.
            if(_writableSetpoints is null)
            {
                this.CreateSetpointRecordingWriter();
            }

            // The start time is worked out again for each batch, so it follows preview and
            // recording changes.
            _writableSetpoints?.AddSetpoints(((IPWSetpointManager)this).GetStartTimeUtc(), setpoints);
            // The file writer applies its own acquisition-state check and may drop the batch.
            _outputFileWriter?.AddSetpoints(setpoints);
        }

        /// <summary>
        /// Removals reach only the output file; the recording's writable setpoints are left
        /// unchanged.
        /// </summary>
        void ISetpointProcessor.RemoveSetpoint(ISetpoint setpoint)
        {
            if (!_enabled)
            {
                return;
            }

            _outputFileWriter?.RemoveSetpoint(setpoint);
        }

        void ISetpointProcessor.RemoveSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            if (!_enabled)
            {
                return;
            }

            _outputFileWriter?.RemoveSetpoints(setpoints);
        }

        void ISetpointProcessor.RemoveAllSetpoints()
        {
            if (!_enabled)
            {
                return;
            }

            _outputFileWriter?.RemoveAllSetpoints();
        }

        #endregion

        #region IResetCallback implementation

        /// <summary>
        /// Setting Enabled false may close the recording sink but never the file writer, so
        /// DisposeOutput is called explicitly.
        /// </summary>
        void IResetCallback.PreReset()
        {
            Enabled = false;
            DisposeOutput();
            _loadedSetpointFile = string.Empty;

            NotifyPropertyChanged("SetpointsFile");
        }

        void IResetCallback.PostReset()
        {
        }

        #endregion

        #region Member Variables

        private bool _enabled;
        private IPWDataSlicer _dataSlicer;
        private ISetpointFileWriter _outputFileWriter;
        /// <summary>
        /// The default type is read from preferences once, when the singleton is created.
        /// </summary>
        private PWSetpointManagerOutputFileType _outputFileType = Preferences.Instance.SetpointManagerOutputFileTypeDefault;
        /// <summary>
        /// Default folder is the user's Personal folder until SetpointsFileFolder is set.
        /// </summary>
        private string _outputFileFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private IPWHardwareManager _powerWizardHardwareManager;
        private DateTime _previewStartTimeUtc = DateTime.UtcNow;

        string _loadedSetpointFile = string.Empty;

        IAcquisitionRecordingSetup _acquisitionRecordingSetup;

        IWritableSetpointsCollection _writableSetpointsCollection;
        IWritableSetpoints _writableSetpoints;
        ISetpointsValueNamesProvider _setpointsValueNamesProvider;
        #endregion

        #region Instance handling

        private static object m_sLock = new object();
        private static SetpointManager s_Instance = null;

        #endregion
    }
}
