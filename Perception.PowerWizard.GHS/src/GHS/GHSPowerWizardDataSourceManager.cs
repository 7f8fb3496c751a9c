/*
 * Keeps an observable, read-only list of data providers for pool entries named under
 * "Active.RTFormulas.". At construction it seeds the list from matching names in the data
 * manager's pool. PoolEntries_Added and PoolEntries_Removed then adjust the list from arrays of
 * entry names. Each of them copies the current providers into a new list, changes that list, and
 * passes it to SyncRange. Clients hold a read-only wrapper over that same backing collection, so
 * they see each change. Disposal calls Unhook.
 */
using Perception.Common;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.EngineCommon;
using Perception.PowerWizard.Interfaces;
using Perception.SensorManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Perception.PowerWizard.GHS
{
    [Export(typeof(IPWDataSourceManager))]
    public partial class GHSPowerWizardDataSourceManager : PropertyChanged, IPWDataSourceManager, IDisposable
    {
        /// <summary>
        /// Type filter passed to the initial name query.
        /// </summary>
        private const DataSrcManager.PoolEntryType ActiveFormulaEntryTypes = (DataSrcManager.PoolEntryType)28;

        /// <summary>
        /// PoolEntries_Added accepts an entry whose EntryType has this flag or
        /// DataSourceEntryFlagHigh.
        /// </summary>
        private const DataSrcManager.PoolEntryType DataSourceEntryFlagLow = (DataSrcManager.PoolEntryType)4;

        private const DataSrcManager.PoolEntryType DataSourceEntryFlagHigh = (DataSrcManager.PoolEntryType)8;

        private ReadOnlyObservableCollection<IPWDataProvider> _publicDataSourceDataProviders;

        /// <summary>
        /// Backing store for the public wrapper; in this file it changes only through SyncRange.
        /// </summary>
        private RangeObservableCollection<IPWDataProvider> _dataSourceDataProviders = new RangeObservableCollection<IPWDataProvider>();

        public GHSPowerWizardDataSourceManager()
        {
            //Set up shared collections that will be used to expose to the the client
            _publicDataSourceDataProviders = new ReadOnlyObservableCollection<IPWDataProvider>(_dataSourceDataProviders);

            Hook();

            InitDataSources();
        }


        private void InitDataSources()
        {
            DataSrcManager.PoolEntries pes = Common.DataManagerWrapper.DataManager.PoolEntries;
            if (pes != null)
            {
                // The names returned here go through PoolEntries_Added, so the initial entries
                // pass the same prefix, flag and duplicate checks as later additions.
                pes.GetNames("Active.RTFormulas.*", ActiveFormulaEntryTypes, out Array datasourceNames);
                PoolEntries_Added(datasourceNames);
            }
        }

        private void PoolEntries_Removed(object Names)
        {
            DataSrcManager.PoolEntries pes = Common.DataManagerWrapper.DataManager.PoolEntries;
            if (pes == null) return;

            // Input that is not an array is ignored.
            Array arrayNames = Names as Array;
            if (arrayNames == null) return;

            List<IPWDataProvider> dataSources = new List<IPWDataProvider>();
            dataSources.AddRange(_dataSourceDataProviders.ReadOnlyCollection);

            List<IPWDataProvider> DataSourcesTobeRemoved = new List<IPWDataProvider>();

            foreach (string entryName in arrayNames)
            {
                if (!string.IsNullOrEmpty(entryName) && entryName.StartsWith("Active.RTFormulas."))
                {
                    // This provider is built from the name only to get the ID such an entry would
                    // have. Matching is done by ID, not by instance.
                    IPWDataProvider providerToRemove = new ActiveRecordingDataSourceDataProvider(entryName, "Active.RTFormulas");

                    foreach (IPWDataProvider dsID in dataSources)
                    {
                        if (dsID.ID == providerToRemove.ID)
                        {
                            DataSourcesTobeRemoved.Add (dsID);
                            // Matches are disposed here but removed in a separate loop, because
                            // dataSources is being enumerated at this point.
                            dsID?.Dispose();
                        }

                    }
                }

            }

            foreach (IPWDataProvider removeDS in DataSourcesTobeRemoved)
            {
                dataSources.Remove(removeDS);
            }

            _dataSourceDataProviders.SyncRange(dataSources);
        }


        private void PoolEntries_Added(object Names)
        {
            DataSrcManager.PoolEntries pes = Common.DataManagerWrapper.DataManager.PoolEntries;
            if (pes == null) return;

            Array arrayNames = Names as Array;
            if (arrayNames == null) return;
            
            var dataSources = new List<IPWDataProvider>();
            dataSources.AddRange(_dataSourceDataProviders.ReadOnlyCollection);

            DataSrcManager.PoolEntryType poolEntryType;

            foreach (string entryName in arrayNames)
            {
                if (!string.IsNullOrEmpty(entryName) && entryName.StartsWith("Active.RTFormulas."))
                {
                    // A name that does not resolve to a pool entry is skipped.
                    DataSrcManager.PoolEntry pe = pes[entryName];
                    if (pe != null)
                    {
                        poolEntryType = pe.EntryType;
                        if (poolEntryType.HasFlag(DataSourceEntryFlagLow) || poolEntryType.HasFlag(DataSourceEntryFlagHigh))
                        {
                            var dataSourceToAdd = new ActiveRecordingDataSourceDataProvider(entryName, "Active.RTFormulas");

                            // A provider that DataProviderComparor judges equal to one already
                            // listed is not added, so a repeated name does not produce a second
                            // provider.
                            if (!dataSources.Contains(dataSourceToAdd, new DataProviderComparor(false)))
                                dataSources.Add(dataSourceToAdd);
                        }
                    }

                }
            }

            _dataSourceDataProviders.SyncRange(dataSources);
        }


        #region IPWDataSourceManager Members

        ReadOnlyObservableCollection<IPWDataProvider> IPWDataSourceManager.DataSources
        {
            get { return _publicDataSourceDataProviders; }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Unhook runs only on the disposing path.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                
                Unhook();

            }

            base.DisposeInternal(disposing);
        }

        #endregion
    }
}
