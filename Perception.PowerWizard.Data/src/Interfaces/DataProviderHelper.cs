using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Perception.DataSrc.Core;
using Perception.ILO;
using Perception.SetpointData.Interfaces;
using Perception.MU.Interfaces;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// The DataProviderHelper is a helper class to query, update and create
    /// PowerWizard data providers.
    /// </summary>
    public static class DataProviderHelper
    {
        public const string ACTIVERECORDINGDATASOURCEPREFEX = "Active.RTFormulas";

        /// <summary>
        /// Returns the list of data source IPWDataProviders that are provided by a PowerWizard capable
        /// data slicer (that is, a slicer that is capable to provide the closest PWDataProviders
        /// prior to slicing).
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> GetAvailableAsyncPowerWizardDataProvidersFromSlicer(IPWDataSlicer dataSlicer)
        {
            return GetAvailablePowerWizardDataProvidersFromSlicer(dataSlicer, PWDataType.DataSource);
        }

        /// <summary>
        /// Returns the list of signal IPWDataProviders that are provided by a PowerWizard capable
        /// data slicer (that is, a slicer that is capable to provide the closest PWDataProviders
        /// prior to slicing).
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> GetAvailableSignalPowerWizardDataProvidersFromSlicer(IPWDataSlicer dataSlicer)
        {
            // Null from the helper covers a missing slicer and a slicer with no registered
            // providers, so callers see the same result for both.
            IReadOnlyList<IPWDataProvider> dataProviders = GetAllDataProviders(dataSlicer);
            if (dataProviders == null)
                return null;

            List<IPWDataProvider> availableDataProviders = new List<IPWDataProvider>();
            foreach (var dataProvider in dataProviders)
            {
                // Consider all signal datas
                if (dataProvider.SignalType != PWSignalType.Undefined)
                {
                    availableDataProviders.Add(dataProvider);
                }
            }

            // An empty result is reported as null rather than an empty list, so callers must test
            // for null and never for Count == 0.
            if (availableDataProviders.Count > 0)
                return availableDataProviders;
            return null;
        }

        /// <summary>
        /// Returns the list of default initial Signal IPWDataProviders which are the availabe IPWDataProviders subset
        /// not uniquely produced by any special data provider.
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> GetInitialSignalDataProviders(IReadOnlyList<IPWDataProvider> availableSignalDataProviders)
        {
            // A null input gives null, but an input with no matching types gives an empty list,
            // unlike the slicer queries above.
            if (availableSignalDataProviders == null)
                return null;

            List<IPWDataProvider> initialSignalDataProviders = new List<IPWDataProvider>();
            foreach (IPWDataProvider dataProvider in availableSignalDataProviders)
            {
                // Select all signal  datas except special signals temperatures, mission leg values,
                // CAN signalss, RTFormulaDB signals
                switch (dataProvider.SignalType)
                {
                // Undefined, the special types and any type not listed are all left out; only the
                // five types that add below appear in the initial set.
                case PWSignalType.Undefined:
                    break;
                case PWSignalType.Gas1:
                case PWSignalType.Gas2:
                case PWSignalType.Gas3:
                case PWSignalType.SCR:
                case PWSignalType.LoadO2Conc:
                    initialSignalDataProviders.Add(dataProvider);
                    break;
                case PWSignalType.UireaBlctrl:   
                case PWSignalType.DosingUnitRate:
                case PWSignalType.NH3Loading:
                case PWSignalType.HREmissions:
                case PWSignalType.Temperatures:
                case PWSignalType.MUOffset:
                case PWSignalType.MUGain:
                case PWSignalType.RTF:
                case PWSignalType.StatMob:
                case PWSignalType.CAN:
                case PWSignalType.DPF:
                case PWSignalType.SetpointValues:
                case PWSignalType.RTFormulaDB:
                    // Inside a switch, continue moves to the next provider in the foreach; it acts
                    // here just like break because nothing follows the switch.
                    continue;
                default:
                    continue;
                }
            }
            return initialSignalDataProviders;
        }

        /// <summary>
        /// Returns the list of IPWDataProviders containing the signals suitable for 
        /// use as X-Axis for MU calculation. 
        /// The datasets in this group are consists of all Temperature datasets coming from the asset.
        /// Example: ambient temperature, coolant temperature etc .
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> GetTemperatureDataProviders(IPWAdditionalDataProvider additionalDataProvider)
        {
            return GetDataProviders(additionalDataProvider, PWSignalType.Temperatures);
        }

        /// <summary>
        /// Returns the list of IPWDataProviders containing the signals suitable for 
        /// use as X-Axis for MU calculation. 
        /// The datasets in this group are consists of all CAN signal datasets coming from the asset.
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> GetCANDataProviders(IPWAdditionalDataProvider additionalDataProvider)
        {
            return GetDataProviders(additionalDataProvider, PWSignalType.CAN);
        }
        /// <summary>
        /// Updates a list of dataProviders with the properties in a list of dataProviderProperties
        /// </summary>
        public static void ApplyDataProviderProperties(List<IPWDataProvider> dataProviders,List<DataProviderProperties> dataProviderProperties)
        {
            if (dataProviders == null || dataProviderProperties == null)
                return;

            foreach (var item in dataProviders)
            {
                if (item == null)
                    continue;
                // When several properties share the same ID, Find returns the first one. A
                // provider with no matching entry keeps its current properties.
                DataProviderProperties properties = dataProviderProperties.Find(x => x.ID == item.ID);
                if (properties != null)
                    item.Properties = properties;
            }
        }

        /// <summary>
        /// Returns the list of IPWDataProviders containing the signals suitable for 
        /// use as X-Axis for MU calculation. 
        /// The datasets in this group are consists of all RTFormulaDB signal datasets coming from the asset.
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> GetRTFDBDataProviders(IPWAdditionalDataProvider additionalDataProvider)
        {
            return GetDataProviders(additionalDataProvider, PWSignalType.RTFormulaDB);
        }

        /// <summary>
        /// Returns the list of unique additional IPWDataProviders of the given signal type.
        /// </summary>
        private static IReadOnlyList<IPWDataProvider> GetDataProviders(IPWAdditionalDataProvider additionalDataProvider,
                                                                       PWSignalType signalType)
        {
            // A null manager or a null collection gives an empty list rather than null, which is
            // not how the slicer-based queries behave.
            ReadOnlyObservableCollection<IPWDataProvider> readonlyDataProviders = additionalDataProvider?.AdditionalDataProviders;
            List<IPWDataProvider> retList = new List<IPWDataProvider>();
            if (readonlyDataProviders == null)
                return retList;

            // Working on a copy means a change to the observable collection while the loop runs
            // cannot break the enumeration.
            List<IPWDataProvider> dataProviders = new List<IPWDataProvider>(readonlyDataProviders);
            if (dataProviders == null)
                return retList;

            foreach (var dataProvider in dataProviders)
            {
                // Contains uses the provider's own equality here, not DataProviderComparor, so two
                // separate instances with the same ID are both kept.
                if (dataProvider != null &&  dataProvider.SignalType == signalType &&
                    !retList.Contains(dataProvider))
                {
                    retList.Add(dataProvider);
                 }
            }
            return retList;
        }

        /// <summary>
        /// Returns the list of IPWDataProviders that are provided by a PowerWizard capable
        /// data slicer (that is, a slicer that is capable to provide the closest PWDataProviders
        /// prior to slicing).
        /// </summary>
        internal static IReadOnlyList<IPWDataProvider> GetAvailablePowerWizardDataProvidersFromSlicer(IPWDataSlicer dataSlicer, PWDataType dataType)
        {
            IReadOnlyList<IPWDataProvider> dataProviders = GetAllDataProviders(dataSlicer);
            if (dataProviders == null)
                return null;

            List<IPWDataProvider> availableDataProviders = new List<IPWDataProvider>();
            foreach (var dataProvider in dataProviders)
            {
                // Entries are not null-checked, so a null element in RegisteredDataProviders would
                // throw at this point.
                if (dataProvider.DataType == dataType)
                {
                    availableDataProviders.Add(dataProvider);
                }
            }

            if (availableDataProviders.Count > 0)
                return availableDataProviders;
            return null;
        }

        /// <summary>
        /// Updates the dataProvidersGroup that match the oldGroupName with a new group name
        /// </summary>
        /// <param name="dataProviders">DataProviders to update</param>
        /// <param name="oldGroupName">Old group name</param>
        /// <param name="newGroupName">New group name</param>
        public static void UpdatePowerWizardDataProvidersGroup(Core.RangeObservableCollection<IPWDataProvider> dataProviders, string oldGroupName, string newGroupName)
        {
            if (dataProviders == null)
                return;
            // Work on a snapshot so that the loop does not enumerate the live collection directly
            // while groups are being renamed.
            IReadOnlyList<IPWDataProvider> savedIDataProviders = 
                                     new List<IPWDataProvider>(dataProviders);

            foreach (var dataProvider in savedIDataProviders)
            {
                UpdatePowerWizardDataProviderGroup(dataProvider, oldGroupName, newGroupName);
            }
        }

        /// <summary>
        /// Updates the dataProvidersGroup that match the oldGroupName with a new group name
        /// </summary>
        /// <param name="dataProvider">Old DataProvider Group</param>
        /// <param name="oldGroupName">Old group name</param>
        /// <param name="newGroupName">New group name</param>
        public static void UpdatePowerWizardDataProviderGroup(IPWDataProvider dataProvider, string oldGroupName, string newGroupName)
        {
            if (dataProvider == null)
                return;
            // An exact match replaces the whole name. A name that starts with oldGroupName
            // followed by "." keeps its sub-path; for example "A.B" renamed to "X" turns "A.B.C"
            // into "X.B.C".
            if (string.Equals(dataProvider.GroupName,oldGroupName))
            {
                dataProvider.GroupName = newGroupName;
            }
            else if (!string.IsNullOrEmpty(dataProvider.GroupName) && dataProvider.GroupName.StartsWith(oldGroupName + "."))
            {
                dataProvider.GroupName = newGroupName + dataProvider.GroupName.Substring((oldGroupName ?? "").Length);
            }

            // Update the title of a group header as well
            if (dataProvider is HeaderDataProvider)
            {
                string headerText = dataProvider.Properties.Text;
                if (!string.IsNullOrEmpty(headerText) )
                {
                    if (string.Equals(headerText, oldGroupName))
                    {
                        dataProvider.Properties.Text = newGroupName;
                    }
                    else if (headerText.StartsWith(oldGroupName + "."))
                    {
                        dataProvider.Properties.Text = newGroupName + headerText.Substring((oldGroupName ?? "").Length);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the collection in place, putting the live available instance in place of each
        /// stored entry when one matches, and placeholder headers and blanks elsewhere.
        /// </summary>
        public static void UpdatePowerWizardDataProviders(Core.RangeObservableCollection<IPWDataProvider> dataProviders,
                                                          IReadOnlyList<IPWDataProvider> availableDataProviders)
        {
            if (dataProviders == null)
                return;

            List<IPWDataProvider> uniqueDataProviders = new List<IPWDataProvider>();
            // Snapshot taken before Clear, so the loop reads the old entries while the rebuilt
            // list is collected separately.
            ReadOnlyCollection<IPWDataProvider> savedIDataProviders = dataProviders?.ReadOnlyCollection;

            // Loop through the allDataProviders list and create new providers based on 
            // the availables data providers from the data source
            foreach (var dataProvider in savedIDataProviders)
            {
                IPWDataProvider PWDataProvider = UpdatePowerWizardDataProvider(dataProvider, availableDataProviders);
                if (PWDataProvider != null)
                    uniqueDataProviders.Add(PWDataProvider);
            }

            // Now all dataproviders have been updated with real instances.
            // Some of them are empty or invalid
            dataProviders.SuspendNotifications();
            dataProviders.Clear();
            dataProviders.AddRange(uniqueDataProviders);
            dataProviders.ResumeNotifications();
        }

        /// <summary>
        /// Resolution order: first a matching available provider under DataProviderComparor, then a
        /// fresh blank or header rebuilt from the ID prefix, and otherwise the original instance
        /// unchanged.
        /// </summary>
        public static IPWDataProvider UpdatePowerWizardDataProvider(IPWDataProvider dataProvider,
                                                          IReadOnlyList<IPWDataProvider> availableDataProviders)
        {
            if (dataProvider == null || availableDataProviders == null)
                return dataProvider;

            var comparer = new DataProviderComparor();

            IPWDataProvider pwDataProvider = null;
            IPWDataProvider data = availableDataProviders?.FirstOrDefault(f => comparer.Equals(f, dataProvider));
            if (data != null)
            {
                pwDataProvider = data;
                // The stored entry's properties are copied onto the matched provider so that its
                // saved layout and display settings are kept.
                pwDataProvider.Properties = dataProvider.Properties;
            }
            else if (dataProvider.ID.StartsWith(BlankDataProvider.PREFIX))
            {
                // The stored properties are copied onto the new instance so that a blank or header
                // keeps its layout settings.
                pwDataProvider = new BlankDataProvider(dataProvider.ID);
                pwDataProvider.Properties = dataProvider.Properties;
            }
            else if (dataProvider.ID.StartsWith(HeaderDataProvider.PREFIX))
            {
                pwDataProvider = new HeaderDataProvider(dataProvider.ID); 
                pwDataProvider.Properties = dataProvider.Properties;
            }
            else
            {
                pwDataProvider = dataProvider;
            }
            return pwDataProvider;
        }


        private static IReadOnlyList<IPWDataProvider> GetAllDataProviders(IPWDataSlicer dataSlicer)
        {
            if (dataSlicer == null)
                return null;
            IReadOnlyList<IPWDataProvider> dataProviders = dataSlicer.RegisteredDataProviders;
            if (dataProviders == null || dataProviders.Count <= 0)
                return null;
            return dataProviders;
        }

        /// <summary>
        /// Compares by reference only; it does not use DataProviderComparor.
        /// </summary>
        public static bool PresentInList(IPWDataNotifier item,IReadOnlyList<IPWDataNotifier> list)
        {
            if (list == null)
                return false;
            foreach(var l in list)
            {
                if (l == item)
                    return true;
            }
            return false;
        }

       
        /// <summary>
        /// Returns a list of all IDs for te data providers in the data provider list
        /// items. Data providers that are blank, will not have an ID (i.e. null value)
        /// </summary>
        /// <param name="dataProviders">The list of data providers to query IDs from</param>
        /// <returns>A list of IDs; the list contains all data providers specified by dataProviders, though positions may
        ///          contain ID o null values</returns>
        public static List<string> GetDataProviderIDs(Core.RangeObservableCollection<IPWDataProvider> dataProviders)
        {
            List<string> ids = new List<string>();
            if (dataProviders == null)
                return ids;
            foreach (var dataProvider in dataProviders)
            {
                if (dataProvider != null)
                    ids.Add(dataProvider.ID);
            }
            return ids;
        }

        /// <summary>
        /// Returns a list of all IDs (original and rename id) for te data providers in the data provider list
        /// </summary>
        /// <param name="dataProviders">The list of data providers to query IDs from</param>
        /// <returns>A list of IDs; the list contains all data providers specified by dataProviders, though positions may
        ///          contain ID o null values</returns>
        public static List<(string ID, string RenameID)> GetDataProviderOrgAndRenameIDs(Core.RangeObservableCollection<IPWDataProvider> dataProviders)
        {
            List<(string ID, string RenameID)> ids = new();
            if (dataProviders == null)
                return ids;
            foreach (var dataProvider in dataProviders)
            {
                if (dataProvider != null)
                {
                    // Providers that do not support rename IDs are written with an empty RenameID
                    // instead of null.
                    if (dataProvider is IPWRenameIdProvider dp)
                        ids.Add((dataProvider.ID, dp.ID));
                    else
                        ids.Add((dataProvider.ID, ""));

                }
            }
            return ids;
        }

        /// <summary>
        /// Null providers are skipped, so the positions here do not line up with the collection
        /// when it contains nulls.
        /// </summary>
        public static List<DataProviderProperties> GetDataProviderProperties(Core.RangeObservableCollection<IPWDataProvider> dataProviders)
        {
            List<DataProviderProperties> properties = new List<DataProviderProperties>();
            if (dataProviders == null)
                return properties;
            foreach (var dataProvider in dataProviders)
            {
                if (dataProvider != null)
                    properties.Add(dataProvider.Properties);
            }
            return properties;
        }

        /// <summary>
        /// Returns a list of data providers based on the passed in list of data provider IDs.
        /// Null or empty IDs are skipped.
        /// </summary>
        /// <param name="dataProviderIDs">The list of IDs to query data provider instances from.</param>
        public static List<IPWDataProvider> GetDataProviders(List<string> dataProviderIDs)
        {
            List<IPWDataProvider> dataproviders = new List<IPWDataProvider>();
            if (dataProviderIDs == null)
                return dataproviders;
            foreach (var dataProviderID in dataProviderIDs)
            {
                // Skipped IDs shift the positions, so the result can be shorter than the input
                // list.
                if (!string.IsNullOrEmpty(dataProviderID))
                    dataproviders.Add(GetDataProvider(dataProviderID));
            }
            return dataproviders;
        }
        /// <summary>
        /// Returns a list of data providers based on the passed in list of data provider IDs.
        /// </summary>
        /// <param name="dataProviderIDs">The list of IDs to query data provider instances from.</param>
        public static List<IPWDataProvider> GetDataProvidersByOrgAndRenameId(List<(string OrgDataProviderID, string DataProviderRenameID)> dataProviderIDs)
        {
            List<IPWDataProvider> dataproviders = new List<IPWDataProvider>();
            if (dataProviderIDs == null)
                return dataproviders;
            foreach (var dataProviderID in dataProviderIDs)
            {
                if (!string.IsNullOrEmpty(dataProviderID.OrgDataProviderID))
                    dataproviders.Add(GetDataProviderByOrgAndRenameId(dataProviderID.OrgDataProviderID, dataProviderID.DataProviderRenameID));
            }
            return dataproviders;
        }

        /// <summary>
        /// Returns a single data provider instance based off the passed in ID value.
        /// </summary>
        /// <param name="dataProviderID">
        /// The ID of the data provider to create an instance from.
        /// Note that null values for dataProviderID are not allowed.
        /// </param>
        public static IPWDataProvider GetDataProvider(string dataProviderID)
        {
            if (string.IsNullOrEmpty(dataProviderID))
                return null;
            // Prefix checks rebuild placeholders from a stored ID. Any other ID becomes an
            // EmptyDataProvider that stands for a source that is not loaded.
            if (dataProviderID.StartsWith(BlankDataProvider.PREFIX))
                return new BlankDataProvider(dataProviderID);
            if (dataProviderID.StartsWith(HeaderDataProvider.PREFIX))
                return new HeaderDataProvider(dataProviderID);
            return new EmptyDataProvider(dataProviderID);
        }

        /// <summary>
        /// Returns a single data provider instance based off the passed in ID values.
        /// </summary>
        /// <param name="dataProviderOrgID">
        /// The ID of the data provider to create an instance from.
        /// Note that null values for dataProviderID are not allowed.
        /// </param>
        /// <param name="dataProviderRenameId">
        /// The Rename ID of the data provider to create an instance from.
        /// </param>
        public static IPWDataProvider GetDataProviderByOrgAndRenameId(string dataProviderOrgID, string dataProviderRenameId)
        {
            if (string.IsNullOrEmpty(dataProviderOrgID))
                return null;
            if (dataProviderOrgID.StartsWith(BlankDataProvider.PREFIX))
                return new BlankDataProvider(dataProviderOrgID);
            if (dataProviderOrgID.StartsWith(HeaderDataProvider.PREFIX))
                return new HeaderDataProvider(dataProviderOrgID);
            // The rename ID is passed through as given, empty or null included.
            return new EmptyDataProvider(dataProviderOrgID, dataProviderRenameId);
        }

        #region Data sources

        /// <summary>
        /// Returns the list of IPWDataProviders of active Datasources
        /// (current recording session of RTFormulaDB)
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> AddAvailableActiveDatasourcesDataProviders(
                                       IPWDataSourceManager dataSourceManager,
                                      IReadOnlyList<IPWDataProvider> dataProviders)
        {
            IReadOnlyList<IPWDataProvider> dataSourceProviders = GetAllDataProviders(dataSourceManager);
            // This returns the input list unchanged, whereas the sibling Add methods return null
            // when their source is missing.
            if (dataSourceProviders  == null)
                return dataProviders;

            List<IPWDataProvider> availableProviders = new List<IPWDataProvider>();
            // Matching here also counts providers with the same DataSourceName as equal, so one
            // source seen under different IDs is added once.
            var comparator = new DataProviderComparor(true);

            if (dataProviders != null)
                availableProviders.AddRange(dataProviders);

            foreach (var dataSourceProvider in dataSourceProviders)
            {
               if (dataSourceProvider.DataType == PWDataType.DataSource)
                {
                    if (!availableProviders.Contains(dataSourceProvider, comparator))
                        availableProviders.Add(dataSourceProvider);
                }
            }

            if (availableProviders.Count > 0)
                return availableProviders;
            return null;
        }


        public static IReadOnlyList<IPWDataProvider> AddAvailableSignalDataProviders(
                                       IPWDataProvidersSource dataProvidersSource,
                                      IReadOnlyList<IPWDataProvider> dataProviders)
        {
            IReadOnlyList<IPWDataProvider> dataSourceProviders = GetAllSignalDataProviders(dataProvidersSource);
            // A missing signal source returns null and drops the dataProviders that were passed
            // in.
            if (dataSourceProviders == null)
                return null;

            List<IPWDataProvider> availableProviders = new List<IPWDataProvider>();
            var comparator = new DataProviderComparor();

            if (dataProviders != null)
                availableProviders.AddRange(dataProviders);
            foreach (var dataSourceProvider in dataSourceProviders)
            {
                if (dataSourceProvider != null)
                {
                    // Only temperature, CAN and RTFormulaDB signals are merged from this source.
                    if (dataSourceProvider.SignalType == PWSignalType.Temperatures
                        || dataSourceProvider.SignalType == PWSignalType.CAN
                        || dataSourceProvider.SignalType == PWSignalType.RTFormulaDB)
                    {
                        if (!availableProviders.Contains(dataSourceProvider, comparator))
                            availableProviders.Add(dataSourceProvider);
                    }
                }
            }

            if (availableProviders.Count > 0)
                return availableProviders;
            return null;
        }

        private static IReadOnlyList<IPWDataProvider> GetAllDataProviders(IPWDataSourceManager dataSourceManager)
        {
            if (dataSourceManager == null)
                return null;
            return dataSourceManager.DataSources;
        }

        private static IReadOnlyList<IPWDataProvider> GetAllSignalDataProviders(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource == null)
                return null;
            return dataProvidersSource.AvailableSignalDataProviders;
        }

        #endregion


        #region Setpoint values

        /// <summary>
        /// Returns the list of IPWDataProviders extended by the unique setpoint value
        /// data providers of the setpoints collection manager
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> AddAvailableAsyncPowerWizardDataProviders(
                                       ISetpointsCollectionManager setpointsCollectionManager,
                                      IReadOnlyList<IPWDataProvider> dataProviders)
        {
            IReadOnlyList<IPWDataProvider> setpointProviders = GetAllDataProviders(setpointsCollectionManager);
            // Never null for a non-null manager, since the helper always returns a list. A null
            // manager throws inside the helper rather than returning null.
            if (setpointProviders == null)
                return null;

            var comparator = new DataProviderComparor();
            List<IPWDataProvider> availableProviders = new List<IPWDataProvider>();
            if (dataProviders != null)
                availableProviders.AddRange(dataProviders);

            foreach (var setpointProvider in setpointProviders)
            {
                if (!availableProviders.Contains(setpointProvider, comparator))
                    availableProviders.Add(setpointProvider);
            }

            if (availableProviders.Count > 0)
                return availableProviders;
            return null;
        }

        #endregion

        public static IReadOnlyList<IPWDataProvider> AddAvailableMUDataProviders(IReadOnlyList<IPWDataProvider> signalDataProviders, 
                                      IReadOnlyList<IPWDataProvider> dataProviders)
        {
            if (signalDataProviders == null)
                return null;

            var comparator = new DataProviderComparor();
            List<IPWDataProvider> availableProviders = new List<IPWDataProvider>();
            if (dataProviders != null)
                availableProviders.AddRange(dataProviders);

            foreach (var signalDataProvider in signalDataProviders)
            {
                // Only MU offset and gain signals are merged; duplicates are detected by
                // DataProviderComparor.
                if (signalDataProvider != null)
                {
                    // Add uniques Offset and Gain datasets
                    if (signalDataProvider.SignalType == PWSignalType.MUOffset
                        || signalDataProvider.SignalType == PWSignalType.MUGain)
                    {
                        if (!availableProviders.Contains(signalDataProvider, comparator))
                            availableProviders.Add(signalDataProvider);
                    }
                }
            }

            if (availableProviders.Count > 0)
                return availableProviders;

            return null;
        }

        private static IReadOnlyList<IPWDataProvider> GetAllDataProviders(ISetpointsCollectionManager setpointsCollectionManager)
        {
            // setpointsCollectionManager is dereferenced without a null check.
            IReadOnlyList<ISetpoints> setpointCollection = setpointsCollectionManager.Setpoints;
            List<IPWDataProvider> dataProviders = new List<IPWDataProvider>();

            // Don't add if there are no defined setpoints
            if (setpointCollection != null)
            {
                foreach (var setpoints in setpointCollection)
                {
                    ReadOnlyObservableCollection<ISetpoint>  setPoints = setpoints?.Setpoints;
                    if (setPoints != null)
                    {
                        foreach (var setpoint in setPoints)
                        {
                            IReadOnlyList<ISetpointSingleValue> singleValues = setpoint?.Values;
                            if (singleValues == null)
                                continue;
                            foreach (var value in singleValues)
                            {
                                // One provider is created per single value. Duplicate names across
                                // setpoints are removed later by the comparer when merged.
                                var setpointProvider = new Perception.PowerWizard.Data.SetpointValueDataProvider(value.Name, value.Unit);
                                dataProviders.Add(setpointProvider);
                            }
                        }
                    }
                }
            }

            return dataProviders;
        }
    }
}
