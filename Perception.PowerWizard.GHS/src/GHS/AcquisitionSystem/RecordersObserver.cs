/*
 * Collects a RecorderObserver for each recorder of a mainframe and adds two capability restrictors
 * for analog channels and event bits. RecordersObserver forwards the recorders' notifications and
 * registers in-use recorders with a RecorderCapabilityRestrictor. When the first recorder comes
 * into use, it configures the mainframe's acquisition start and trigger setup. Channels and InUse
 * are recomputed over all recorders on each access, and formula data providers come from a
 * GHSRTFormulasObserver. Each restrictor registers as a global capabilities updater when built and
 * narrows capabilities only for channels in its own list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using ILOEngine = Perception.ILO.Engine;
using PowerWiz = Perception.PowerWizard;
using Perception.Core.Extensions;
using Perception.Core.Property;

using ILOEngineInterfaces = Perception.ILO.Engine.Interfaces;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    internal class RecordersObserver : PropertyChanged
    {
        #region Fields
        private ILOEngine.CtrlMainFrame _mainframe;
        private List<RecorderObserver> _recorders = new List<RecorderObserver>();
        private PowerWiz.Interfaces.IPWHardwareProvider _provider;
        private RecorderCapabilityRestrictor _capaRestrictor;
        private GHSRTFormulasObserver _formulas;
        /// <summary>
        /// Becomes true once first-use setup has run, or has been skipped during loading; while it
        /// is false, the next recorder coming into use retries the setup.
        /// </summary>
        private bool _inializeMainframeSucceeded;
        #endregion

        #region Ctor
        internal RecordersObserver(ILOEngine.CtrlMainFrame mainFrame, PowerWiz.Interfaces.IPWHardwareProvider provider, bool initialize)
        {
            _mainframe = mainFrame;
            _provider = provider;
            // A null mainframe leaves no recorders and no formulas. _formulas then stays null, so
            // AdditionalDataProviders would fail on it.
            ILOEngine.CtrlRecorders recorders = mainFrame?.Recorders;
            if (recorders != null)
            {
                foreach (ILOEngine.CtrlRecorder recorder in recorders)
                {
                    // Recorders are wrapped in the mainframe's order, and each observer is hooked
                    // before it is added to the list.
                    RecorderObserver ro = new RecorderObserver(recorder, provider, initialize);
                    HookPropertyChanged(ro, OnPropertyChanged);
                    _recorders.Add(ro);
                }
            }

            // Created after the recorders and given this instance.
            _capaRestrictor = new RecorderCapabilityRestrictor(this);
            if (_mainframe != null)
            {
                _formulas = new GHSRTFormulasObserver(mainFrame, provider);
                HookPropertyChanged(_formulas, OnGHSRTFormulasObserverPropertyChanged);
            }
        }
        #endregion

        private void OnGHSRTFormulasObserverPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GHSRTFormulasObserver.DataProviders))
            {
                NotifyPropertyChanged(nameof(AdditionalDataProviders));
            }
        }

        /// <summary>
        /// When a recorder comes into use and none is registered yet, or setup has not succeeded,
        /// setup runs if not loading; while loading, setup is only marked done so the loaded
        /// settings stay. The recorder is then registered. For example, the first recorder in use
        /// with loading false runs InitializeMainframeForFirstUse and registers; a second one finds
        /// a count of 1 and the flag true, so it only registers.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(InUse))
            {
                RecorderObserver ro = sender as RecorderObserver;
                if (ro != null)
                {
                    if (ro.InUse)
                    {
                        if (_capaRestrictor.RegisteredRecorderCount <= 0 || !_inializeMainframeSucceeded)
                        {
                            if (_mainframe.AcquisitionSystem.IsLoading == false)
                            {
                                _inializeMainframeSucceeded = InitializeMainframeForFirstUse();
                            }
                            else
                            {
                                _inializeMainframeSucceeded = true;
                            }
                        }
                        _capaRestrictor.RegisterRecorder(ro.Recorder);
                    }
                    else
                    {
                        _capaRestrictor.UnregisterRecorder(ro.Recorder);
                    }
                }
            }

            if (e.PropertyName == nameof(Channels))
            {
                NotifyPropertyChanged(nameof(Channels));
            }

            // Forwards every recorder notification unchanged, in addition to any notification
            // raised above.
            NotifyPropertyChanged(e);
        }

        /// <summary>
        /// Returns true in every case, so the caller's success flag is set after any run.
        /// </summary>
        private bool InitializeMainframeForFirstUse()
        {
            // enable sync transfer for acquisition setup
            ILOEngineInterfaces.IAcquisitionSetup acquisitionSetup = _mainframe.AcquisitionSystem.AcquisitionSetup;
            ILOEngineInterfaces.IAcquisitionTriggerSetup triggerSetup = acquisitionSetup.TriggerSetup;
            // The OR keeps any start flags already set.
            acquisitionSetup.StartFlags = acquisitionSetup.StartFlags | ILOEngine.CtrlRecordingStartMode.RecModeStartupDoSyncMeasurement;

            // external input I00 rising
            acquisitionSetup.ExternalStart = new ILOEngine.ExternalInput(ILOEngine.CtrlDirection.DIR_INPUT, acquisitionSetup.ExternalStart.DebounceTime, ILOEngine.CtrlExternalInputBehavior.ExtInputRising);

            // trigger source: hardware input
            triggerSetup.TriggerSourceMask = triggerSetup.TriggerSourceMask | ILOEngine.CtrlTriggerSourceMask.TriggerSourceExtern;

            // external trigger input I01
            acquisitionSetup.ExternalTriggerIn = new ILOEngine.ExternalInput(ILOEngine.CtrlDirection.DIR_INPUT, acquisitionSetup.ExternalTriggerIn.DebounceTime, acquisitionSetup.ExternalTriggerIn.Behavior);

            return true;
        }
        #region Internal Methods
        /// <summary>
        /// True as soon as any recorder reports InUse; false when there are no recorders.
        /// </summary>
        internal bool InUse
        {
            get
            {
                foreach (RecorderObserver ro in _recorders)
                {
                    if (ro.InUse)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal ILOEngine.CtrlMainFrame Mainframe { get { return _mainframe; } }

        /// <summary>
        /// Builds a new snapshot list on each call, concatenating the recorders' channels in
        /// recorder order.
        /// </summary>
        internal IReadOnlyList<PowerWiz.Interfaces.IPWChannel> Channels
        {
            get
            {
                List<PowerWiz.Interfaces.IPWChannel> list = new List<PowerWiz.Interfaces.IPWChannel>();
                foreach (RecorderObserver ro in _recorders)
                {
                    list.AddRange(ro.Channels);
                }

                return list;
            }
        }
        /// <summary>
        /// Copies into a new list, so callers cannot change the formulas observer's own collection.
        /// </summary>
        internal IReadOnlyList<PowerWiz.Interfaces.IPWDataProvider> AdditionalDataProviders
        {
            get
            {
                List<PowerWiz.Interfaces.IPWDataProvider> list = new List<PowerWiz.Interfaces.IPWDataProvider>();
                list.AddRange(_formulas.DataProviders);
                return list;
            }
        }

        internal bool IsUsed(ILOEngine.CtrlTimerCounterChannel item)
        {
            foreach (RecorderObserver ro in _recorders)
            {
                if (ro.IsUsed(item))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Dispose
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // The restrictor is disposed first, and the recorder handlers are removed before
                // the observers are disposed.
                _capaRestrictor.Dispose();
                _capaRestrictor = null;
                Unhook();
                _mainframe = null;
                _recorders.Dispose();
                _recorders = null;
                _formulas?.Dispose();
                _formulas = null;
            }

            base.DisposeInternal(disposing);
        }

        private void Unhook()
        {
            // Iterates over a copy of the recorder list.
            List<RecorderObserver> dummy = new List<RecorderObserver>(_recorders);
            foreach (RecorderObserver recorder in dummy)
            {
                UnhookPropertyChanged(recorder, OnPropertyChanged);
            }
            if (_formulas != null)
            {
                UnhookPropertyChanged(_formulas, OnGHSRTFormulasObserverPropertyChanged);
            }
        }
        #endregion
    }

    /// <summary>
    /// The constructor registers the instance with CtrlChannel, so it receives Update calls for
    /// every analog channel. It narrows capabilities only for channels in its own registration
    /// list.
    /// </summary>
    internal class AnalogChannelCapabilityRestrictor : Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlChannelCapabilities>, IDisposable
    {
        public AnalogChannelCapabilityRestrictor()
        {
            ILOEngine.CtrlChannel.RegisterCapabilitiesUpdater(this);
        }

        internal void RegisterChannel(ILOEngine.CtrlChannel channel)
        {
            // Duplicate registrations are ignored.
            if (!m_ListRegisteredChannels.Contains(channel))
            {
                m_ListRegisteredChannels.Add(channel);
            }

        }

        internal void UnregisterChannel(ILOEngine.CtrlChannel channel)
        {
            if (m_ListRegisteredChannels.Contains(channel))
            {
                m_ListRegisteredChannels.Remove(channel);
            }
        }
        #region ICapabilitiesUpdater Members
        /// <summary>
        /// Leaves args unchanged when the sender is not a CtrlChannel, when UnblockAllSettings is
        /// set, or for the input-polarity setting. Otherwise, for a registered channel, it replaces
        /// args with the result of RestictCapability.
        /// </summary>
        void Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlChannelCapabilities>.Update(ILOEngine.CtrlChannelCapabilities SettingItem, object sender, ref ILOEngine.Capabilities args)
        {
            if (!(sender is ILOEngine.CtrlChannel channel))
            {
                return;
            }

            if (Helpers.RestrictionHelper.UnblockAllSettings)
            {
                return;
            }

            // The lock covers both the setting check and the membership test.
            lock (m_objCapslock)
            {
                if (SettingItem == Perception.ILO.Engine.CtrlChannelCapabilities.CHCAP_ANALOG_INPUT_POLARITY)
                {
                    return;
                }

                if (m_ListRegisteredChannels != null && m_ListRegisteredChannels.Contains(channel))
                {
                    args = Helpers.RestrictionHelper.RestictCapability(args);
                }
            }
        }
        #endregion

        private object m_objCapslock = new object();
        private List<ILOEngine.CtrlChannel> m_ListRegisteredChannels = new List<ILOEngine.CtrlChannel>();

        #region IDisposable Support
        private bool _disposedValue;

        /// <summary>
        /// _disposedValue makes repeated disposal unregister only once; the parameterless Dispose
        /// always passes true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    ILOEngine.CtrlChannel.UnregisterCapabilitiesUpdater(this);
                }

                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        void System.IDisposable.Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }

    /// <summary>
    /// Follows the same pattern as the analog restrictor, registering with CtrlEventBit and with no
    /// setting exempt from restriction.
    /// </summary>
    internal class EventBitCapabilityRestrictor : Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlEventBitCapabilities>, IDisposable
    {
        public EventBitCapabilityRestrictor()
        {
            ILOEngine.CtrlEventBit.RegisterCapabilitiesUpdater(this);
        }

        internal void RegisterChannel(ILOEngine.CtrlEventBit bit)
        {
            // Duplicate registrations are ignored.
            if (!_registeredChannels.Contains(bit))
            {
                _registeredChannels.Add(bit);
            }
        }

        internal void UnregisterChannel(ILOEngine.CtrlEventBit bit)
        {
            if (_registeredChannels.Contains(bit))
            {
                _registeredChannels.Remove(bit);
            }
        }
        #region ICapabilitiesUpdater Members
        /// <summary>
        /// Returns unchanged for non-event-bit senders or when UnblockAllSettings is set; otherwise
        /// it narrows args for registered bits.
        /// </summary>
        void Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlEventBitCapabilities>.Update(ILOEngine.CtrlEventBitCapabilities SettingItem, object sender, ref ILOEngine.Capabilities args)
        {
            if (!(sender is ILOEngine.CtrlEventBit channel))
            {
                return;
            }

            if (Helpers.RestrictionHelper.UnblockAllSettings)
            {
                return;
            }

            lock (m_objCapslock)
            {
                if (_registeredChannels != null && _registeredChannels.Contains(channel))
                {
                    args = Helpers.RestrictionHelper.RestictCapability(args);
                }
            }
        }
        #endregion

        private object m_objCapslock = new object();
        private List<ILOEngine.CtrlEventBit> _registeredChannels = new List<ILOEngine.CtrlEventBit>();

        #region IDisposable Support
        private bool _disposedValue;

        /// <summary>
        /// Unregisters from CtrlEventBit only on the first call with disposing true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    ILOEngine.CtrlEventBit.UnregisterCapabilitiesUpdater(this);
                }

                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        void System.IDisposable.Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
