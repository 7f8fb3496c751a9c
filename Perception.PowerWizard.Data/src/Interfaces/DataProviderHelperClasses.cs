/*
 * Provides an equality comparer that matches IPWDataProvider instances through several fallback
 * keys, and placeholder providers that carry an ID and properties but deliver no data.
 * DataProviderHelper uses the comparer when merging provider lists and when matching stored
 * entries to live providers. It builds EmptyDataProvider and HeaderDataProvider from stored IDs
 * when no live provider matches. Every placeholder reports itself as disabled with Undefined data
 * and signal types, returns no samples and ignores DataAdded subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Perception.Core;
using Perception.DataSrc.Core;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Interfaces
{

    public class DataProviderComparor : IEqualityComparer<IPWDataProvider>
    {
        /// <summary>
        /// When true, AreEqual adds a final check on ISourceNamesProvider.DataSourceName;
        /// DataProviderHelper passes true only when merging active data sources.
        /// </summary>
        bool _useSourceNamesProvider;

        public DataProviderComparor(bool useSourceNamesProvider = false)
        {
            _useSourceNamesProvider = useSourceNamesProvider;
        }
        public bool Equals(IPWDataProvider dataProvider1, IPWDataProvider dataProvider2)
        {
            return AreEqual(dataProvider1, dataProvider2, _useSourceNamesProvider);
        }

        /// <summary>
        /// Checks run in order and the first match wins: plain IDs, then rename IDs, then names,
        /// then optionally data source names. Example: a provider with ID "A" and rename ID "B"
        /// equals one whose plain ID is "B", because the second step compares "B" with "B".
        /// </summary>
        private static bool AreEqual(IPWDataProvider dataProvider1, IPWDataProvider dataProvider2, bool useSourceNamesProvider)
        {
            // Two nulls compare equal; a null never equals a non-null provider.
            if (dataProvider1 == null || dataProvider2 == null)
                return (dataProvider1 == dataProvider2);

            // Check for obvious matches
            string id1 = dataProvider1.ID;
            string id2 = dataProvider2.ID;
            // string.Equals is ordinal and case-sensitive, and two null IDs count as equal here.
            if (string.Equals(id1, id2))
                return true;
            // Check on the 2nd (rename) id
            string id1_2 = id1;
            string id2_2 = id2;
            // A non-empty rename ID replaces the plain ID for this second comparison; a provider
            // without one keeps its plain ID, so renamed and unrenamed providers can still meet.
            if (dataProvider1 is IPWRenameIdProvider dp1 && !string.IsNullOrEmpty(dp1.ID))
                id1_2 = dp1.ID;
            if (dataProvider2 is IPWRenameIdProvider dp2 && !string.IsNullOrEmpty(dp2.ID))
                id2_2 = dp2.ID;
            if (string.Equals(id1_2, id2_2))
                return true;

            // Check actual names
            string name1 = GetName(dataProvider1);
            string name2 = GetName(dataProvider2);
            // Empty names are excluded so that two unnamed providers are not matched on a blank
            // name; GetName never returns null.
            if (!string.IsNullOrEmpty(name1) && !string.IsNullOrEmpty(name2) &&
                string.Equals(name1, name2))
                return true;

            // Check datastore         
            if (useSourceNamesProvider)
            {
                ISourceNamesProvider snp1 = dataProvider1 as ISourceNamesProvider;
                ISourceNamesProvider snp2 = dataProvider2 as ISourceNamesProvider;
                if (snp1 != null &&
                    snp2 != null &&
                    string.Equals(snp1.DataSourceName, snp2.DataSourceName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the provider's Name when set; otherwise derives a name from an ID of exactly three
        /// '~'-separated parts, dropping the first. Example: ID "x~7~2" gives
        /// "Active.RTFormulas.7.2"; an ID with two or four parts gives an empty string.
        /// </summary>
        private static string GetName(IPWDataProvider dataProvider)
        {
            if (dataProvider == null)
                return string.Empty;

            if (!string.IsNullOrEmpty(dataProvider.Name))
                return dataProvider.Name;

            // Build the name 'Active.RTFormulas.dataSourceId.locationId' from a three part ID
            if (!string.IsNullOrEmpty(dataProvider.ID))
            {
                string[] separateIds = dataProvider.ID.Split(new char[] { '~' });
                if (separateIds.Length == 3)
                {
                    return DataProviderHelper.ACTIVERECORDINGDATASOURCEPREFEX + "." + separateIds[1] + "." + separateIds[2];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The hash comes from the instance itself, not from its ID or name; DataProviderHelper
        /// uses this comparer only through Contains and FirstOrDefault, which call Equals alone.
        /// </summary>
        public int GetHashCode(IPWDataProvider dataProvider1)
        {
            if (dataProvider1 == null)
                return 0;
            return dataProvider1.GetHashCode();
        }

    }

    /// <summary>
    /// The EmptyDataProvider class represents a data provider that is not providing
    /// any actual data.
    /// </summary>
    public class EmptyDataProvider : IPWDataProvider, IPWDataNotifier, IPWRenameIdProvider
    {
        /// <summary>
        /// Created from the original ID by the constructor; DataProviderHelper replaces it through
        /// the Properties setter to carry over stored settings.
        /// </summary>
        private DataProviderProperties _props;

        /// <summary>
        /// For subclasses that set the ID, name and units themselves.
        /// </summary>
        protected EmptyDataProvider()
        {
        }

        /// <summary>
        /// Stands for the data provider with ID <paramref name="orgID"/> that is not loaded.
        /// </summary>
        public EmptyDataProvider(string orgID) : this(orgID, null)
        {
        }

        /// <summary>
        /// Name is set to the original ID, so the comparer's name step sees a non-empty name; a
        /// null renameID makes the comparer fall back to the original ID.
        /// </summary>
        public EmptyDataProvider(string orgID, string renameID)
        {
            OrgID = orgID;
            Name = orgID;
            Units = string.Empty;
            RenameID = renameID;
            CreateProperties(orgID);
        }
        #region IPWDataProvider implementation
        /// <summary>
        /// IPWDataProvider.ID returns the original ID while IPWRenameIdProvider.ID returns the
        /// rename ID, so the value read depends on which interface the caller casts to.
        /// </summary>
        string IPWDataProvider.ID
        {
            get { return OrgID; }
        }
        string IPWDataProvider.Name
        {
            get { return Name; }
        }
        /// <summary>
        /// Starts null and is rewritten by DataProviderHelper.UpdatePowerWizardDataProviderGroup
        /// when a group is renamed.
        /// </summary>
        string IPWDataProvider.GroupName { get; set; }
        bool IPWDataProvider.Enabled
        {
            get { return false; }
        }
        PWDataType IPWDataProvider.DataType
        {
            get { return PWDataType.Undefined; }
        }
        PWSignalType IPWDataProvider.SignalType
        {
            get { return PWSignalType.Undefined; }
        }
        System.Drawing.Color IPWDataProvider.Color
        {
            get { return System.Drawing.Color.Empty; }
        }
        string IPWDataProvider.Units
        {
            get { return Units; }
        }
        double IPWDataProvider.DisplayFrom
        {
            get { return 0; }
        }

        double IPWDataProvider.DisplayTo
        {
            get { return 0; }
        }
        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get { return PWSlicerRelevanceType.None; }
        }
        /// <summary>
        /// The accessors discard handlers, so subscribers never receive DataAdded from a
        /// placeholder.
        /// </summary>
        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { }
            remove { }
        }
        /// <summary>
        /// This overload returns empty arrays, while the averaging overload below returns null
        /// arrays and a NaN step; callers must handle both shapes.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            values = new double[0];
            times = new double[0];
            triggerTimes = new double[0];
        }
        void IPWDataProvider.GetData(double startTime, double endTime, bool average,
                                     out double[] values, out double xStep, out double[] triggerTimes)
        {
            values = null;
            xStep = double.NaN;
            triggerTimes = null;
        }
        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            return double.NaN;
        }
        void IPWDataNotifier.StartProviding()
        {
        }

        void IPWDataNotifier.StopProviding()
        {
        }

        string IPWDataProvider.NumberFormatting { get; set; }

        DataProviderProperties IPWDataProvider.Properties
        {
            get { return _props; }
            set { _props = value; }
        }

        bool IPWDataNotifier.ProvidingAllowed
        {
            get { return false; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Protected so that subclasses using the parameterless constructor can create properties;
        /// until they call it, _props stays null.
        /// </summary>
        protected void CreateProperties(string id)
        {
            _props = new DataProviderProperties(id);
        }

        #endregion

        #region Private and protected methods and implementation

        protected string OrgID { get; set; }

        protected string Name { get; set; }

        protected string Units { get; set; }

        string IPWRenameIdProvider.ID { get { return RenameID; } }
        protected string RenameID { get; set; }

        #endregion
    }

    /// <summary>
    /// Marks a group header row; DataProviderHelper recreates one from any stored ID starting with
    /// PREFIX and renames its Properties.Text together with its GroupName.
    /// </summary>
    public class HeaderDataProvider :  SpecialDataProvider
    {
        public static string PREFIX
        {
            get { return "HeaderDataProvider.DataProvider"; }
        }

        protected override string Prefix { get => PREFIX; }


        /// <summary>
        /// Interlocked.Increment on the counter shared by all SpecialDataProvider subclasses gives
        /// each new instance a distinct suffix across threads; as the counter starts at 1, the
        /// first call yields PREFIX + "2".
        /// </summary>
        public HeaderDataProvider() : this(PREFIX + Interlocked.Increment(ref s_ProviderID))
        {
        }

        public HeaderDataProvider(string id) : base(id)
        {
        }
    }



    /// <summary>
    /// Base for placeholder rows identified only by ID; its Name is always empty, so the comparer
    /// can match these only by ID.
    /// </summary>
    public abstract class SpecialDataProvider : IPWDataProvider, IPWDataNotifier
    {
        protected abstract string Prefix { get; }

        private string _id;
        /// <summary>
        /// A single static counter shared by every subclass, incremented only through Interlocked
        /// in derived constructors.
        /// </summary>
        protected static int s_ProviderID = 1;
        private DataProviderProperties _props;

        protected SpecialDataProvider(string id)
        {
            _id = id;
            // Properties are keyed by the same ID so stored settings can be matched back to this
            // row.
            _props = new DataProviderProperties(id);
        }

        #region IPWDataProvider implementation

        string IPWDataProvider.ID
        {
            get { return _id; }
        }
        string IPWDataProvider.Name
        {
            get { return string.Empty; }
        }

        string IPWDataProvider.GroupName { get; set; }

        bool IPWDataProvider.Enabled
        {
            get { return false; }
        }
        PWDataType IPWDataProvider.DataType
        {
            get { return PWDataType.Undefined; }
        }
        PWSignalType IPWDataProvider.SignalType
        {
            get { return PWSignalType.Undefined; }
        }
        System.Drawing.Color IPWDataProvider.Color
        {
            get { return System.Drawing.Color.Empty; }
        }
        string IPWDataProvider.Units
        {
            get { return string.Empty; }
        }
        double IPWDataProvider.DisplayFrom
        {
            get { return 0; }
        }

        double IPWDataProvider.DisplayTo
        {
            get { return 0; }
        }
        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get { return PWSlicerRelevanceType.None; }
        }
        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { }
            remove { }
        }
        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            values      = new double[0];
            times       = new double[0];
            triggerTimes = new double[0];
        }
        void IPWDataProvider.GetData(double startTime, double endTime, bool average,
                                      out double[] values, out double xStep, out double[] triggerTimes)
        {
            values      = null;
            xStep       = Double.NaN;
            triggerTimes = null;
        }
        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            return Double.NaN;
        }

        void IPWDataNotifier.StartProviding()
        {
        }

        void IPWDataNotifier.StopProviding()
        {
        }

        string IPWDataProvider.NumberFormatting { get; set; }

        DataProviderProperties IPWDataProvider.Properties
        {
            get { return _props; }
            set { _props = value; }
        }

        bool IPWDataNotifier.ProvidingAllowed
        {
            get { return false; }
        }

        #endregion
    }
}
