/*
 * Maps the state of the engine's all-recorders group onto the four Power Wizard acquisition
 * states, and drives the group from them. The constructor fetches the group once, subscribes to
 * its acquisition and storage events, and takes the initial state. Each event, and each set of
 * AcquisitionState, re-reads the group through GetState and raises a change only when the mapped
 * state differs. If the group cannot be obtained, the state stays Idle and setting it does
 * nothing. Dispose removes both handlers and drops the group.
 */
using System;
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;
using ILOEngine = Perception.ILO.Engine;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// The acquisition state of all recorders (the engine's group of all recorders) as the Power Wizard
    /// names it: running with storage is Record, running without it Preview, paused is Paused, else Idle.
    /// Setting the state starts, pauses or stops the group; each change of the group's state is told as
    /// an AcquisitionState change.
    /// </summary>
    internal class GHSAcquisitionStateObserver : PropertyChanged
    {
        private IPWHardwareProvider _provider;
        private ILOEngine.CtrlGroup _groupAll;
        private PWAcquisitionState _state = PWAcquisitionState.Idle;

        internal GHSAcquisitionStateObserver(IPWHardwareProvider provider)
        {
            _provider = provider;
            try
            {
                // Any null level in the chain leaves _groupAll null, and exceptions from the
                // factory are logged and swallowed, so construction does not fail.
                _groupAll = ILOEngine.CtrlAcquisitionSystemFactory.Create()?.Groups?.GroupAll;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }

            if (_groupAll != null)
            {
                _groupAll.AcquisitionStateChanged += OnAcquisitionStateChanged;
                _groupAll.StorageActiveChanged += OnStorageActiveChanged;
                _state = GetState();
            }
        }

        internal PWAcquisitionState AcquisitionState
        {
            get { return _state; }
            set
            {
                // Setting the value that is already current skips the engine calls entirely.
                if (_groupAll == null || value == _state)
                {
                    return;
                }

                switch (value)
                {
                    case PWAcquisitionState.Record:
                        // Storage is switched before Run so that the run starts in the chosen
                        // storage mode.
                        _groupAll.SetStorageActive(true);
                        _groupAll.Run();
                        break;
                    case PWAcquisitionState.Preview:
                        _groupAll.SetStorageActive(false);
                        _groupAll.Run();
                        break;
                    case PWAcquisitionState.Paused:
                        _groupAll.Pause();
                        break;
                    // Idle and any other value stop the group.
                    default:
                        _groupAll.Stop();
                        break;
                }

                // The state is re-read rather than taken from value, so _state reflects what the
                // group actually reached. If engine events already updated it during these calls,
                // no second notification is raised.
                UpdateState();
            }
        }

        private PWAcquisitionState GetState()
        {
            // Paused is tested first, so a group that is both running and paused maps to Paused,
            // not Record or Preview; a paused but not running group maps to Idle.
            if (_groupAll.Running && _groupAll.Paused)
            {
                return PWAcquisitionState.Paused;
            }

            if (_groupAll.Running)
            {
                return _groupAll.StorageActive ? PWAcquisitionState.Record : PWAcquisitionState.Preview;
            }

            return PWAcquisitionState.Idle;
        }

        private void UpdateState()
        {
            PWAcquisitionState state = GetState();
            if (state == _state)
            {
                return;
            }

            _state = state;
            NotifyPropertyChanged(nameof(AcquisitionState));
        }

        /// <summary>
        /// The event's arguments are ignored; the state is always re-read from the group.
        /// </summary>
        private void OnAcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            UpdateState();
        }

        private void OnStorageActiveChanged(object sender, bool newVal)
        {
            UpdateState();
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing && _groupAll != null)
            {
                _groupAll.AcquisitionStateChanged -= OnAcquisitionStateChanged;
                _groupAll.StorageActiveChanged -= OnStorageActiveChanged;
                // With _groupAll null, the setter returns at once after disposal.
                _groupAll = null;
                _provider = null;
            }

            base.DisposeInternal(disposing);
        }
    }
}
