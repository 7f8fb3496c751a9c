/*
 * Wraps one format-specific setpoint writer (CSV, XML or NSS) and creates it only when setpoints
 * first arrive while acquisition is not Idle. The output path joins the folder from the
 * SetpointManager singleton with one of two names: the recording name plus a three-digit sequence
 * number while recording or paused, or a resource prefix plus the local preview start time
 * otherwise. The class listens for AcquisitionState changes on the hardware manager. Once the
 * state has passed through Idle, the next non-idle state clears FileName, so the next batch of
 * setpoints opens a new file. Changes to FileName are raised through an explicitly implemented
 * PropertyChanged event, which SetpointManager subscribes to.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Perception.Core.Diagnostics;
using Perception.SetpointData.Interfaces;
using Perception.SetpointData;
using Perception.Core.Extensions;
using Perception.PowerWizard.Interfaces;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Data.Properties;

#endregion

namespace Perception.PowerWizard.Data
{
    public class SetpointFileWriter : ISetpointFileWriter, ISetpointProcessor, IDisposable, INotifyPropertyChanged
    {
        #region Construction, disposal

        /// <summary>
        /// Private, so an instance can only be built with a file type, recording setup, hardware
        /// manager and preview start time.
        /// </summary>
        private SetpointFileWriter() { }

        /// <summary>
        /// The preview start time is used both in preview file names and as the start time handed
        /// to the inner format writer; the stored _acquisitionRecordingSetup may be null, in which
        /// case preview names are always used.
        /// </summary>
        public SetpointFileWriter(PWSetpointManagerOutputFileType fileType, IAcquisitionRecordingSetup acquisitionRecordingSetup, IPWHardwareManager powerWizardHardwareManager, DateTime previewStartTimeUTC)
        {
            _fileType = fileType;
            _acquisitionRecordingSetup = acquisitionRecordingSetup;
            SetPowerWizardHardwareManager(powerWizardHardwareManager);
            _previewStartTimeUtc = previewStartTimeUTC;

            if (powerWizardHardwareManager is not null)
            {
                // Seeds the state so SetpointsAllowed works at once; with no hardware manager the
                // state stays null and every AddSetpoints call returns early. Notifications raised
                // here reach no one, because nothing can subscribe until the constructor returns.
                SetAcquisitionState(powerWizardHardwareManager.AcquisitionState);
            }
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Backing field for the explicit PropertyChanged below; callers reach it only by casting
        /// to INotifyPropertyChanged, as SetpointManager.HookWriter does.
        /// </summary>
        private event PropertyChangedEventHandler _propertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        protected void NotifyPropertyChanged(string name)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        #region Events
        #endregion

        #region Properties
        #endregion

        #region ISetpointFileWriter Members

        string ISetpointFileWriter.FileName => FileName;

        #endregion

        #region Member Functions

        /// <summary>
        /// Detaches the old manager before storing the new one so only one manager drives the
        /// state; passing null, as DisposeInternal does, just detaches.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// An empty or null name means no file is open yet; it is set only by InitWriter and
        /// cleared by SetAcquisitionState and DisposeInternal.
        /// </summary>
        public string FileName { get; private set; }

        private void InitWriter(DateTime? startTimeUtc)
        {
            // Makes repeated calls no-ops once a file is open; a new file is started only after
            // FileName has been cleared.
            if (string.IsNullOrEmpty(FileName))
            {
                string fileName = CreateFileName();
                string directory = GetStorageLocation();
                FileName = Path.Combine(directory, fileName);

                // Disposes the writer left from a previous acquisition, which stays alive after
                // SetAcquisitionState clears FileName, before it is replaced.
                _setpointFileWriter?.Dispose();
                string baseProgramName = "ePowerSuite";
                switch (_fileType)
                {
                    case PWSetpointManagerOutputFileType.CSV:
                        _setpointFileWriter = new SetpointCSVFileWriter(FileName, baseProgramName, startTimeUtc);
                        break;
                    case PWSetpointManagerOutputFileType.XML:
                        _setpointFileWriter = new SetpointXMLFileWriter(FileName, baseProgramName, startTimeUtc, true);
                        break;
                    case PWSetpointManagerOutputFileType.NSS:
                        _setpointFileWriter = new SetpointNSSFileWriter(FileName, baseProgramName, startTimeUtc);
                        break;
                }

                // SetpointManager answers this by clearing its loaded file name and raising
                // SetpointsFile.
                NotifyPropertyChanged("FileName");
            }
        }

        private string CreateFileName()
        {
            // Default extension, kept for any file type not matched below.
            string extension = "XML";
            switch (_fileType)
            {
                case PWSetpointManagerOutputFileType.CSV:
                    extension = "csv";
                    break;
                case PWSetpointManagerOutputFileType.XML:
                    extension = "XML";
                    break;
                case PWSetpointManagerOutputFileType.NSS:
                    extension = "nss";
                    break;
            }

            return CreateFileName(_acquisitionRecordingSetup,
                _powerWizardHardwareManager,
                Resources.IDS_SETPOINT_FILE,
                _previewStartTimeUtc.ToLocalTime(),
                extension);
        }

        private string CreateFileName(IAcquisitionRecordingSetup acquisitionRecordingSetup,
            IPWHardwareManager hardwareManager,
            string previewFileName,
            DateTime previewStartTime,
            string extension)
        {
            // Example: a local preview start of 14:05:09 gives "14_05_09", so a CSV preview file
            // is named "<prefix>14_05_09.csv".
            string previewStart = previewStartTime.ToString("HH_mm_ss");
            string previewName = previewFileName + previewStart + "." + extension;

            // Without both objects the recording state cannot be checked, so the preview name is
            // returned.
            if (acquisitionRecordingSetup is not null && hardwareManager is not null)
            {
                bool isRecording = hardwareManager.AcquisitionState == PWAcquisitionState.Recording ||
                                    hardwareManager.AcquisitionState == PWAcquisitionState.Paused;

                if (isRecording)
                {
                    // Example: recording name "Run" with sequence number 7 gives "Run007.XML";
                    // "000" pads to three digits, and a number such as 1234 prints in full.
                    return acquisitionRecordingSetup.RecordingName + acquisitionRecordingSetup.SequenceNumber.ToString("000") + "." + extension;
                }
            }

            return previewName;
        }

        /// <summary>
        /// Both a null state (no manager seen yet) and Idle block writing.
        /// </summary>
        private bool SetpointsAllowed()
        {
            if (_acquisitionState.HasValue &&
                _acquisitionState.Value != PWAcquisitionState.Idle)
            {
                return true;
            }
            return false;
        }

        private void AddSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            // Setpoints that arrive while blocked are dropped, not buffered.
            if (!SetpointsAllowed()) { return; }

            if (string.IsNullOrEmpty(FileName))
            {
                // _previewStartTimeUtc is refreshed on each change to Preview, so a new file takes
                // the most recent preview start as its start time.
                InitWriter(_previewStartTimeUtc);
            }

            _setpointFileWriter?.AddSetpoints(setpoints);
        }

        /// <summary>
        /// Removals skip the state check and act on whatever writer exists; before the first
        /// allowed add there is none, so they do nothing.
        /// </summary>
        private void RemoveSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            _setpointFileWriter?.RemoveSetpoints(setpoints);
        }

        private void RemoveAllSetpoints()
        {
            _setpointFileWriter?.RemoveAllSetpoints();
        }

        private string GetStorageLocation()
        {
            return SetpointManager.Instance.SetpointsFileFolder;
        }

        /// <summary>
        /// Repeated reports of the same state are ignored, so they cannot clear the file name
        /// twice.
        /// </summary>
        private void SetAcquisitionState(PWAcquisitionState acquisitionState)
        {
            if (_acquisitionState.HasValue && 
                _acquisitionState.Value == acquisitionState)
            {
                return;
            }

            _acquisitionState = acquisitionState;
            // Latches true when Idle is seen and stays true until a later non-idle state consumes
            // it.
            _acquisitionStateBecameIdle |= (acquisitionState == PWAcquisitionState.Idle);

            // Trace: Recording, then Idle (latch set), then Preview clears FileName, so the next
            // add opens a new file. Going from Preview straight to Recording without Idle keeps
            // the current file.
            if (acquisitionState != PWAcquisitionState.Idle &&
                _acquisitionStateBecameIdle)
            {
                FileName = string.Empty;
                NotifyPropertyChanged("FileName");
                _acquisitionStateBecameIdle = false;
            }
        }

        /// <summary>
        /// Only affects files created later; the name of an open file is not changed.
        /// </summary>
        private void SetPreviewStartTime(PWAcquisitionState acquisitionState)
        {
            if (acquisitionState == PWAcquisitionState.Preview)
            {
                _previewStartTimeUtc = DateTime.UtcNow;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Does nothing when disposing is false.
        /// </summary>
        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Cleared without a notification; subscribers are expected to be gone by now.
                FileName = string.Empty;

                _setpointFileWriter?.Dispose();
                _setpointFileWriter = null;

                // Unsubscribe from events etc
                SetPowerWizardHardwareManager(null);

                // SetpointManager.DisposeOutput unhooks before calling Dispose, so a remaining
                // subscriber is logged by the assert; the list is then dropped either way.
                if (_propertyChanged is not null)
                {
                    DiagnosticsLogger.Assert(_propertyChanged.GetInvocationList().Length == 0,
                        "SetpointXMLFileWriter::DisposeInternal -> Not all propertychanged subscribers have unhooked");
                    _propertyChanged = null;
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// _disposedValue turns a second Dispose into a no-op.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                DisposeInternal(disposing);
                _disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion

        #endregion

        #region Event Handlers

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // A manager that does not implement INotifyPropertyChanged is kept but never observed,
            // so only the state read in the constructor applies.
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

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AcquisitionState":
                    PWAcquisitionState acquisitionState;
                    // The state is read from the sender; a sender that is not a hardware manager
                    // is ignored.
                    if (sender is IPWHardwareManager powerWizardHardwareManager)
                    {
                        acquisitionState = powerWizardHardwareManager.AcquisitionState;
                    }
                    else break;

                    SetAcquisitionState(acquisitionState);
                    SetPreviewStartTime(acquisitionState);
                    break;
            }
        }

        #region ISetpointProcessor Members

        /// <summary>
        /// A single setpoint is wrapped in a list so it goes through the same state check and lazy
        /// file creation.
        /// </summary>
        void ISetpointProcessor.AddSetpoint(ISetpoint setpoint) =>
            AddSetpoints(new List<ISetpoint> { setpoint });

        void ISetpointProcessor.AddSetpoints(IReadOnlyList<ISetpoint> setpoints) =>
            AddSetpoints(setpoints);

        void ISetpointProcessor.RemoveSetpoint(ISetpoint setpoint) =>
            RemoveSetpoints(new List<ISetpoint> { setpoint });

        void ISetpointProcessor.RemoveSetpoints(IReadOnlyList<ISetpoint> setpoints) =>
            RemoveSetpoints(setpoints);

        void ISetpointProcessor.RemoveAllSetpoints() =>
            RemoveAllSetpoints();

        #endregion

        #endregion

        #region Member Variables

        /// <summary>
        /// Inner format writer; null until the first allowed add.
        /// </summary>
        private ISetpointProcessor _setpointFileWriter;
        private PWSetpointManagerOutputFileType _fileType = PWSetpointManagerOutputFileType.XML;
        private IPWHardwareManager _powerWizardHardwareManager;
        private DateTime _previewStartTimeUtc = DateTime.UtcNow;
        /// <summary>
        /// Starts true so the first non-idle state after construction counts as a new acquisition.
        /// </summary>
        private bool _acquisitionStateBecameIdle = true;
        private PWAcquisitionState? _acquisitionState;
        private IAcquisitionRecordingSetup _acquisitionRecordingSetup;
        #endregion

        #region Member Attributes

        private bool _disposedValue = false;

        #endregion
    }
}
