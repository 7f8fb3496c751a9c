/*
 * Exposes the GHS acquisition hardware to the wizard as one provider of channels, additional data
 * providers, sample rates, acquisition state, two formula databases and name validation. The
 * constructor creates the observers, wraps the private range collections in read-only views, and
 * subscribes to the mainframes observer. It then runs that handler once for Channels and for
 * AdditionalDataProviders so the collections are filled, and subscribes to the group,
 * acquisition-state and real-time formula observers. These handlers copy observer data into local
 * collections, or re-raise the changes under the interface's property names. Most interface
 * members pass straight through to an observer. Disposal unhooks every handler before it disposes
 * and clears the observers.
 */
using Perception.Core;
using Perception.Core.Property;
using Perception.PowerWizard.GHS.AcquisitionSystem;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Perception.PowerWizard.GHS
{
    [Export(typeof(IPWHardwareProvider))]
    public class GHSPowerWizardHardwareProvider : PropertyChanged, IPWHardwareProvider, IPWAdditionalDataProvider
    {

        /// <summary>
        /// Only stored; the setter raises no property change.
        /// </summary>
        private PWTemplateType templateType;

        private RangeObservableCollection<IPWChannel> _channels = new RangeObservableCollection<IPWChannel>();

        private ReadOnlyObservableCollection<IPWChannel> _publicChannels;

        private MainframesObserver _mainframes;

        /// <summary>
        /// Formula database for post-processing; it is given this provider.
        /// </summary>
        private GHSFormulaDatabase _FDB;

        /// <summary>
        /// Its "Initialized" change is reported as RealTimeFormulaDatabaseInitialized, and any
        /// other change as RealTimeFormulaDatabase.
        /// </summary>
        private GHSRealtimeFormulaDatabase _realtimeFDB = new GHSRealtimeFormulaDatabase();

        private GHSGroupObserver _groupObserver;

        private GHSAcquisitionStateObserver _acquisitionStateObserver;

        private RangeObservableCollection<IPWDataProvider> _additionalDataProviders = new RangeObservableCollection<IPWDataProvider>();

        private ReadOnlyObservableCollection<IPWDataProvider> _publicAdditionalDataProviders;

        /// <summary>
        /// Created on the first MakeValidName call and reused after that.
        /// </summary>
        private DataSrcManager.DataManager _dataManager;

        public GHSPowerWizardHardwareProvider()
        {
            _FDB = new GHSFormulaDatabase(this);
            _publicChannels = new ReadOnlyObservableCollection<IPWChannel>(_channels);

            // This must be created before the mainframes observer, which takes it as a constructor
            // argument.
            _acquisitionStateObserver = new GHSAcquisitionStateObserver(this);

            _mainframes = new Perception.PowerWizard.GHS.AcquisitionSystem.MainframesObserver(this, _acquisitionStateObserver);

            _groupObserver = new GHSGroupObserver(this);

            _publicAdditionalDataProviders = new ReadOnlyObservableCollection<IPWDataProvider>(_additionalDataProviders);

            HookPropertyChanged(_mainframes, OnMainframesPropertyChanged);
            // The handler is called directly with a null sender because the subscription only
            // catches later changes. These calls copy whatever the observer already holds into the
            // local collections.
            OnMainframesPropertyChanged(null, new PropertyChangedEventArgs(nameof(MainframesObserver.Channels)));
            OnMainframesPropertyChanged(null, new PropertyChangedEventArgs(nameof(MainframesObserver.AdditionalDataProviders)));

            HookPropertyChanged(_groupObserver, OnGroupObserverPropertyChanged);
            HookPropertyChanged(_acquisitionStateObserver, OnGHSAcquisitionStateObserverPropertyChanged);
            HookPropertyChanged(_realtimeFDB, OnFormulasPropertyChanged);
        }

        /// <summary>
        /// Channels that are not IGHSItem are skipped. The first channel that reports containing
        /// the data-source name is returned, or null if none does.
        /// </summary>
        internal IPWChannel GetChannelFromDataSource(string pe)
        {
            foreach (IPWChannel channel in _channels)
            {
                IGHSItem ghsChannel = channel as IGHSItem;
                if (ghsChannel != null && ghsChannel.ContainsDatasource(pe))
                    return channel;
            }

            return null;
        }

        private void OnFormulasPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Initialized":
                    NotifyPropertyChanged(nameof(IPWHardwareProvider.RealTimeFormulaDatabaseInitialized));
                    break;
                // Any other name, including null or empty, is treated as a change of the real-time
                // database.
                default:
                    NotifyPropertyChanged(nameof(IPWHardwareProvider.RealTimeFormulaDatabase));
                    break;
            }

        }

        private void OnMainframesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(MainframesObserver.Channels):
                {
                    if (_channels != null)
                        _channels.SuspendNotifications();

                        // The observer's channels are copied into a new list, and the backing
                        // collection is synced to it while notifications are suspended.
                        var channelsValue = new List<IPWChannel>(_mainframes.Channels);

                        _channels.SyncRange(channelsValue);

                        if (_channels != null)
                            _channels.ResumeNotifications();

                        NotifyPropertyChanged(nameof(IPWHardwareProvider.Channels));
                        break;
                    }
                case nameof(MainframesObserver.AdditionalDataProviders):
                    {
                        if (_additionalDataProviders != null)
                            _additionalDataProviders.SuspendNotifications();

                        // Two passes keep existing instances in place. The first adds any provider
                        // the observer lists that the collection lacks. The second removes any
                        // that the observer no longer lists. Example: collection {A,B}, observer
                        // {B,C}; after the first pass {A,B,C}, after the second {B,C}. Unlike
                        // Channels, no property change is raised on this provider; only the
                        // collection changes.
                        List<IPWDataProvider> childDataProviders = new List<IPWDataProvider>(_mainframes.AdditionalDataProviders);
                        foreach (IPWDataProvider dataProvider in childDataProviders)
                        {
                            if (!_additionalDataProviders.Contains(dataProvider))
                            {
                                _additionalDataProviders.Add(dataProvider);
                            }
                        }

                        // This iterates over a copy because items are removed from
                        // _additionalDataProviders inside the loop.
                        List<IPWDataProvider> allAdditionalDataProviders = new List<IPWDataProvider>(_additionalDataProviders);
                        foreach (IPWDataProvider additionalDataProvider in allAdditionalDataProviders)
                        {
                            if (!childDataProviders.Contains(additionalDataProvider))
                            {
                                _additionalDataProviders.Remove(additionalDataProvider);
                            }
                        }

                        if (_additionalDataProviders != null)
                            _additionalDataProviders.ResumeNotifications();

                        break;
                    }
            }

        }
        private void OnGroupObserverPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Each group-observer property maps to the interface property of the same meaning;
                // other names are ignored.
                case nameof(GHSGroupObserver.AcquisitionSampleRateFast):
                    NotifyPropertyChanged(nameof(IPWHardwareProvider.AcquisitionSampleRateFast));
                    break;
                case nameof(GHSGroupObserver.AvailableAcquisitionSampleRatesFast):
                    NotifyPropertyChanged(nameof(IPWHardwareProvider.AvailableAcquisitionSampleRatesFast));
                    break;
                case nameof(GHSGroupObserver.AcquisitionSampleRateSlow):
                    NotifyPropertyChanged(nameof(IPWHardwareProvider.AcquisitionSampleRateSlow));
                    break;
                case nameof(GHSGroupObserver.AvailableAcquisitionSampleRatesSlow):
                    NotifyPropertyChanged(nameof(IPWHardwareProvider.AvailableAcquisitionSampleRatesSlow));
                    break;
            }
        }

        private void OnGHSAcquisitionStateObserverPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(GHSAcquisitionStateObserver.AcquisitionState):
                    // On a change to Stop, groups are updated on all channels before
                    // AcquisitionState is re-raised.
                    if (_acquisitionStateObserver.AcquisitionState == PWAcquisitionState.Stop)
                    {
                        _groupObserver?.UpdateGroupOnAllChannels();
                    }
                    NotifyPropertyChanged(nameof(IPWHardwareProvider.AcquisitionState));
                    break;
            }
        }

        #region IPWHardwareProvider Members
        /// <summary>
        /// The mainframes observer is initialized before the group observer.
        /// </summary>
        void IPWHardwareProvider.Intialize()
        {
            _mainframes?.Initialize();
            _groupObserver?.Initialize();
        }

        void IPWHardwareProvider.GenerateTrigger()
        {
            if (_mainframes != null)
            {
                _mainframes.GenerateTrigger();
            }
        }

        ReadOnlyObservableCollection<IPWChannel> IPWHardwareProvider.Channels
        {
            get
            {
                return _publicChannels;
            }
        }

        string IPWHardwareProvider.Description
        {
            get
            {
                // Fixed description, whatever hardware is attached.
                return "GHS";
            }
        }

        IPWFormulaDatabase IPWHardwareProvider.PostProcessingFormulaDatabase
        {
            get
            {
                return _FDB;
            }
        }

        IPWFormulaDatabase IPWHardwareProvider.RealTimeFormulaDatabase
        {
            get
            {
                return _realtimeFDB;
            }
        }

        PWAcquisitionState IPWHardwareProvider.AcquisitionState
        {
            get
            {
                return _acquisitionStateObserver.AcquisitionState;
            }
            set
            {
                _acquisitionStateObserver.AcquisitionState = value;
            }
        }

        double IPWHardwareProvider.AcquisitionSampleRateFast
        {
            get
            {
              return _groupObserver.AcquisitionSampleRateFast;
            }
            set
            {
                _groupObserver.AcquisitionSampleRateFast = value;
            }
        }

        IReadOnlyList<double> IPWHardwareProvider.AvailableAcquisitionSampleRatesFast
        {
            get
            {
                return _groupObserver.AvailableAcquisitionSampleRatesFast;
            }
        }

        double IPWHardwareProvider.AcquisitionSampleRateSlow
        {
            get
            {
                return _groupObserver.AcquisitionSampleRateSlow;
            }
            set
            {
                _groupObserver.AcquisitionSampleRateSlow = value;
            }
        }

        PWTemplateType IPWHardwareProvider.TemplateType
        {
            get { return templateType; }
            set
            {
                // An equal value returns without storing.
                if (templateType == value)
                {
                    return;
                }

                templateType = value;
            }
        }

        IReadOnlyList<double> IPWHardwareProvider.AvailableAcquisitionSampleRatesSlow
        {
            get
            {
                return _groupObserver.AvailableAcquisitionSampleRatesSlow;
            }
        }

        void IPWHardwareProvider.MakeValidName(ref string name)
        {
            if (_dataManager == null)
                _dataManager = new DataSrcManager.DataManagerClass();

            if (_dataManager == null)
                return;

            // The name is rewritten in place through ref using Normal validation.
            _dataManager.MakeValidName(ref name, DataSrcManager.DataManagerValidateName.Normal);
        }
        bool IPWHardwareProvider.RealTimeFormulaDatabaseInitialized
        {
            get
            {
                // The cast reads the interface's Initialized. A null database, such as after
                // disposal, gives false.
                return ((IPWFormulaDatabase)_realtimeFDB)?.Initialized ?? false;
            }
        }

        #endregion

        #region IDisposable Members
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed before the observers are disposed, so any change they raise
                // while disposing does not reach this provider after its fields are cleared.
                UnhookPropertyChanged(_mainframes, OnMainframesPropertyChanged);
                UnhookPropertyChanged(_groupObserver, OnGroupObserverPropertyChanged);
                UnhookPropertyChanged(_acquisitionStateObserver, OnGHSAcquisitionStateObserverPropertyChanged);
                UnhookPropertyChanged(_realtimeFDB, OnFormulasPropertyChanged);

                _mainframes?.Dispose();
                _mainframes = null;

                _groupObserver?.Dispose();
                _groupObserver = null;

                _acquisitionStateObserver?.Dispose();
                _acquisitionStateObserver = null;

                _realtimeFDB?.Dispose();
                _realtimeFDB = null;

                _FDB?.Dispose();
                _FDB = null;
            }

            base.DisposeInternal(disposing);
        }

        #endregion

        #region IPWAdditionalDataProvider Members
        /// <summary>
        /// Read-only view over the collection kept in step with the mainframes observer.
        /// </summary>
        ReadOnlyObservableCollection<IPWDataProvider> IPWAdditionalDataProvider.AdditionalDataProviders
        {
            get { return _publicAdditionalDataProviders; }
        }
        #endregion
    }
}
