/*
 * Fills the signal provider selection by passing the source's available signal providers to
 * DataProviderHelper.GetInitialSignalDataProviders and syncing its result into the collection
 * returned by SelectedDataProviders.
 */
using System.Collections.Generic;
using Perception.Core;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    class PowerWizardSignalDataProvidersSetup : IPWDataProvidersSetup
    {
        private IPWDataProvidersSource _dataProvidersSource;
        private RangeObservableCollection<IPWDataProvider> _dataProviders = new RangeObservableCollection<IPWDataProvider>();

        public PowerWizardSignalDataProvidersSetup(IPWDataProvidersSource dataProvidersSource)
        {
            _dataProvidersSource = dataProvidersSource;
        }

        RangeObservableCollection<IPWDataProvider> IPWDataProvidersSetup.SelectedDataProviders
        {
            get { return _dataProviders; }
        }

        void IPWDataProvidersSetup.SetInitialDataProviders()
        {
            // With a null source, null is handed to the helper, which then decides what to return.
            IReadOnlyList<IPWDataProvider> initialDataProviders =
                DataProviderHelper.GetInitialSignalDataProviders(_dataProvidersSource?.AvailableSignalDataProviders);
            // When the helper returns null, the collection keeps its previous contents rather than
            // being cleared.
            if (initialDataProviders != null)
            {
                _dataProviders.SuspendNotifications();
                _dataProviders.SyncRange(initialDataProviders);
                _dataProviders.ResumeNotifications();
            }
        }
    }
}
