/*
 * Tracks the acquisition system's mainframes with one RecordersObserver each, held in a list whose
 * order sets the order of the combined lists. The constructor observes the mainframes already
 * present without initializing them, then subscribes to connect and disconnect events. Initialize
 * discards all observers and rebuilds them with initialization. Connect, disconnect and Initialize
 * raise Channels and AdditionalDataProviders changes; a change of either reported by a
 * RecordersObserver is re-raised under the same name. Dispose unsubscribes and disposes every
 * RecordersObserver.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using ILOEngine = Perception.ILO.Engine;
using PowerWiz = Perception.PowerWizard;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// Keeps one RecordersObserver for each connected mainframe of the acquisition system, adding and
    /// removing them as mainframes connect and disconnect. Channels and AdditionalDataProviders join those
    /// of all mainframes, in the mainframes' order; a change of either is passed on by name.
    /// </summary>
    internal class MainframesObserver : PropertyChanged
    {
        private PowerWiz.Interfaces.IPWHardwareProvider _provider;
        private GHSAcquisitionStateObserver _acquisitionStateObserver;
        private ILOEngine.CtrlAcquisitionSystem _acquisitionSystem;
        private ILOEngine.CtrlMainFrames _mainFrames;
        /// <summary>
        /// Observers are appended, so mainframes present at start come first in enumeration order,
        /// and later connections follow in arrival order.
        /// </summary>
        private List<RecordersObserver> _recorders = new List<RecordersObserver>();

        internal MainframesObserver(PowerWiz.Interfaces.IPWHardwareProvider provider, GHSAcquisitionStateObserver acquisitionStateObserver)
        {
            _provider = provider;
            _acquisitionStateObserver = acquisitionStateObserver;
            try
            {
                // If creation throws, the error is logged and _mainFrames stays null: no
                // mainframes are observed and no events are subscribed.
                _acquisitionSystem = ILOEngine.CtrlAcquisitionSystemFactory.Create();
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }

            _mainFrames = _acquisitionSystem?.MainFrames;
            if (_mainFrames != null)
            {
                foreach (ILOEngine.CtrlMainFrame mainFrame in _mainFrames)
                {
                    // At construction the flag is false; Initialize later recreates the same
                    // mainframes with true.
                    AddMainframe(mainFrame, false);
                }

                _mainFrames.MainFrameConnected += OnMainFrameConnected;
                _mainFrames.MainFrameDisconnected += OnMainFrameDisconnected;
            }
        }

        /// <summary>Observes the connected mainframes anew, setting their channels up for the Power Wizard.</summary>
        internal void Initialize()
        {
            // Removing first makes repeated Initialize calls replace the observers rather than
            // duplicate them.
            RemoveAll();
            if (_mainFrames != null)
            {
                foreach (ILOEngine.CtrlMainFrame mainFrame in _mainFrames)
                {
                    AddMainframe(mainFrame, true);
                }
            }

            // Both changes are raised even when the set of mainframes is the same as before.
            NotifyPropertyChanged(nameof(Channels));
            NotifyPropertyChanged(nameof(AdditionalDataProviders));
        }

        /// <summary>Triggers the acquisition of all recorders.</summary>
        internal void GenerateTrigger()
        {
            // Does nothing if the system, its groups or the all-recorders group is missing.
            _acquisitionSystem?.Groups?.GroupAll?.ManualTrigger();
        }

        internal IReadOnlyList<PowerWiz.Interfaces.IPWChannel> Channels
        {
            get
            {
                // A new list is built on each get, so a returned list is a snapshot. For example,
                // mainframes with 4 and 8 channels give 12 entries, the first mainframe's 4 first.
                List<PowerWiz.Interfaces.IPWChannel> list = new List<PowerWiz.Interfaces.IPWChannel>();
                foreach (RecordersObserver ro in _recorders)
                {
                    list.AddRange(ro.Channels);
                }

                return list;
            }
        }

        internal IReadOnlyList<PowerWiz.Interfaces.IPWDataProvider> AdditionalDataProviders
        {
            get
            {
                List<PowerWiz.Interfaces.IPWDataProvider> list = new List<PowerWiz.Interfaces.IPWDataProvider>();
                foreach (RecordersObserver ro in _recorders)
                {
                    list.AddRange(ro.AdditionalDataProviders);
                }

                return list;
            }
        }

        private void AddMainframe(ILOEngine.CtrlMainFrame mainFrame, bool initialize)
        {
            if (mainFrame == null)
            {
                return;
            }

            RecordersObserver ro = new RecordersObserver(mainFrame, _provider, initialize);
            // Hooked before the observer joins the list, so its changes are forwarded from the
            // start.
            HookPropertyChanged(ro, OnRecordersPropertyChanged);
            _recorders.Add(ro);
        }

        private void RemoveAll()
        {
            // Iterates over a copy so that the loop is unaffected if _recorders changes during
            // Dispose calls.
            foreach (RecordersObserver ro in new List<RecordersObserver>(_recorders))
            {
                UnhookPropertyChanged(ro, OnRecordersPropertyChanged);
                ro.Dispose();
            }

            _recorders.Clear();
        }

        private void OnMainFrameConnected(object sender, ILOEngine.CtrlMainFrame mainFrame)
        {
            // A newly connected mainframe is initialized and placed after all existing ones.
            AddMainframe(mainFrame, true);
            NotifyPropertyChanged(nameof(Channels));
            NotifyPropertyChanged(nameof(AdditionalDataProviders));
        }

        private void OnMainFrameDisconnected(object sender, ILOEngine.CtrlMainFrame mainFrame)
        {
            // A mainframe with no observer is ignored, and no change is raised.
            RecordersObserver ro = _recorders.Find(item => item.Mainframe == mainFrame);
            if (ro == null)
            {
                return;
            }

            // Unhooked before Dispose, so anything the observer raises while disposing is not
            // forwarded.
            UnhookPropertyChanged(ro, OnRecordersPropertyChanged);
            _recorders.Remove(ro);
            ro.Dispose();
            NotifyPropertyChanged(nameof(Channels));
            NotifyPropertyChanged(nameof(AdditionalDataProviders));
        }

        private void OnRecordersPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes of other properties are not forwarded.
            if (e.PropertyName == nameof(Channels) || e.PropertyName == nameof(AdditionalDataProviders))
            {
                NotifyPropertyChanged(e.PropertyName);
            }
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Events are detached before RemoveAll, so a connection during teardown cannot add
                // a new observer.
                if (_mainFrames != null)
                {
                    _mainFrames.MainFrameConnected -= OnMainFrameConnected;
                    _mainFrames.MainFrameDisconnected -= OnMainFrameDisconnected;
                }

                RemoveAll();
                _mainFrames = null;
                _acquisitionSystem = null;
                _acquisitionStateObserver = null;
                _provider = null;
            }

            base.DisposeInternal(disposing);
        }
    }
}
