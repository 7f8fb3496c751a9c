/*
 * Builds the list of data providers initially offered for area signals. SetInitialDataProviders
 * reads the source's async providers, drops nulls and a fixed set of signal types, and sorts the
 * rest by group name while keeping source order within a group. It then inserts a header item
 * before the first provider of each named group and syncs the result into the collection returned
 * by SelectedDataProviders. A null source or a null provider list leaves that collection empty.
 */
using System.Collections.Generic;
using Perception.Core;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    class PowerWizardAsyncDataProvidersSetup : IPWDataProvidersSetup
    {
        private IPWDataProvidersSource _dataProvidersSource;
        /// <summary>
        /// Created once and only refilled, never replaced, so any holder of the
        /// SelectedDataProviders reference sees each later sync.
        /// </summary>
        private RangeObservableCollection<IPWDataProvider> _dataProviders = new RangeObservableCollection<IPWDataProvider>();

        public PowerWizardAsyncDataProvidersSetup(IPWDataProvidersSource dataProvidersSource)
        {
            _dataProvidersSource = dataProvidersSource;
        }

        RangeObservableCollection<IPWDataProvider> IPWDataProvidersSetup.SelectedDataProviders
        {
            get { return _dataProviders; }
        }

        void IPWDataProvidersSetup.SetInitialDataProviders()
        {
            // Only a subset of data providers is allowed for the area signals.
            IReadOnlyList<IPWDataProvider> availableAsyncDataProviders = _dataProvidersSource?.AvailableAsyncDataProviders;
            // Stays empty when the source or its list is null, and the empty list is still synced,
            // so earlier contents are cleared.
            List<IPWDataProvider> filteredDataProviders = new List<IPWDataProvider>();
            if (availableAsyncDataProviders != null)
            {
                foreach (IPWDataProvider provider in availableAsyncDataProviders)
                {
                    // Each type is compared by equality, so the combined IloFormula | ILO test
                    // excludes only providers with exactly that value, not others that carry the
                    // IloFormula flag alongside different flags.
                    if (provider != null && provider.SignalType != PWSignalType.Formula && provider.SignalType != PWSignalType.Math && provider.SignalType != PWSignalType.Camera &&
                        provider.SignalType != PWSignalType.LatestActualSubroll && provider.SignalType != PWSignalType.CentralTrackingSubroll && provider.SignalType != PWSignalType.CurrentJobSubroll && 
                        provider.SignalType != (PWSignalType)(PWSignalType.IloFormula | PWSignalType.ILO) && provider.SignalType != PWSignalType.ILO &&
                        provider.SignalType != PWSignalType.Profuser && provider.SignalType != PWSignalType.Features && provider.SignalType != PWSignalType.Offsets && provider.SignalType != PWSignalType.FaultCategories && provider.SignalType != PWSignalType.FaultTypes && provider.SignalType != PWSignalType.PlliedColorProfiles &&
                        provider.SignalType != PWSignalType.MainSetpoints && provider.SignalType != PWSignalType.SplicesSetpoints && provider.SignalType != PWSignalType.AnglesSetpoints &&
                        provider.SignalType != PWSignalType.QIWeb && provider.SignalType != PWSignalType.QISpot &&
                        provider.SignalType != PWSignalType.AreaThresholds && provider.SignalType != PWSignalType.AreaFlaws)
                    {
                        filteredDataProviders.Add(provider);
                    }
                }
            }

            if (filteredDataProviders != null)
            {
                // Untouched copy whose indexes serve as the tie-breaker in the sort below;
                // List.Sort is unstable, so without it providers in the same group could change
                // order.
                List<IPWDataProvider> unsortedInitialProviders = new List<IPWDataProvider>(filteredDataProviders);
                List<IPWDataProvider> initialProviders = new List<IPWDataProvider>(filteredDataProviders);

                initialProviders.Sort((dataProvider1, dataProvider2) =>
                {
                    string groupName1 = dataProvider1?.GroupName;
                    string groupName2 = dataProvider2?.GroupName;
                    // string.Compare sorts null and empty group names before any non-empty name,
                    // so ungrouped providers land at the top, ahead of every header.
                    int result = string.Compare(groupName1, groupName2);
                    if (result == 0)
                    {
                        PWSignalType type1 = dataProvider1.SignalType;
                        PWSignalType type2 = dataProvider2.SignalType;

                        // set point providers should appear first within a group
                        if (type2 == PWSignalType.MainSetpoints || type2 == PWSignalType.AnglesSetpoints || type2 == PWSignalType.SplicesSetpoints)
                        {
                            return -1;
                        }
                        if (type1 == PWSignalType.MainSetpoints || type1 == PWSignalType.AnglesSetpoints || type1 == PWSignalType.SplicesSetpoints)
                        {
                            return 1;
                        }
                        // IndexOf finds the first equal item, so two equal entries in the source
                        // share an index and compare as equal here.
                        int initialOrder1 = unsortedInitialProviders.IndexOf(dataProvider1);
                        int initialOrder2 = unsortedInitialProviders.IndexOf(dataProvider2);
                        return initialOrder1.CompareTo(initialOrder2);
                    }
                    return string.Compare(groupName1, groupName2);
                });

                List<IPWDataProvider> selectedListItems = new List<IPWDataProvider>();
                List<string> groups = new List<string>();
                // Because the list is sorted by group, each group is contiguous. For example,
                // sorted items P(group "A"), Q("B"), R("B") become header "A", P, header "B", Q,
                // R.
                foreach (IPWDataProvider dataProvider in initialProviders)
                {
                    string groupName = dataProvider?.GroupName;
                    // Providers with no group name get no header; the groups list ensures one
                    // header per name.
                    if (!string.IsNullOrEmpty(groupName) && !groups.Contains(groupName))
                    {
                        IPWDataProvider headerProvider = new HeaderDataProvider();
                        headerProvider.Properties.Text = groupName;
                        selectedListItems.Add(headerProvider);
                        groups.Add(groupName);
                    }

                    selectedListItems.Add(dataProvider);
                }

                // Keep this pair balanced around the sync so the collection's notifications are
                // resumed after the update.
                _dataProviders.SuspendNotifications();
                _dataProviders.SyncRange(selectedListItems);
                _dataProviders.ResumeNotifications();
            }
        }
    }
}
