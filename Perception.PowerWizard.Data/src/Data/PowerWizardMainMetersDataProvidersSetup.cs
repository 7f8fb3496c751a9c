/*
 * Sets up the main meters provider selection, whose initial state is an empty list:
 * SetInitialDataProviders clears the collection returned by SelectedDataProviders.
 */
using Perception.Core;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    class PowerWizardMainMetersDataProvidersSetup : IPWDataProvidersSetup
    {
        private IPWDataProvidersSource _dataProvidersSource;
        private RangeObservableCollection<IPWDataProvider> _dataProviders = new RangeObservableCollection<IPWDataProvider>();

        public PowerWizardMainMetersDataProvidersSetup(IPWDataProvidersSource dataProvidersSource)
        {
            _dataProvidersSource = dataProvidersSource;
        }

        RangeObservableCollection<IPWDataProvider> IPWDataProvidersSetup.SelectedDataProviders
        {
            get { return _dataProviders; }
        }

        void IPWDataProvidersSetup.SetInitialDataProviders()
        {
            _dataProviders.SuspendNotifications();
            // Clearing the existing instance instead of assigning a new one keeps any reference
            // obtained from SelectedDataProviders valid.
            _dataProviders.Clear();
            _dataProviders.ResumeNotifications();
        }
    }
}
