/*
 * Holds a live layout's settings: two provider selections (display and meter), splitter distances,
 * layout type, meter style, column count, a show-all flag and a linked display name. Serialize
 * stores both selections as original-and-rename ID pairs, plus properties for the meter providers.
 * Deserialize reads the older plain ID list when its key is present and falls back to the pair
 * list otherwise. SetDataProvidersSource rebuilds both provider setups for a source and keeps
 * their selections. Dispose releases both setups once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data;

[Serializable]
public class LiveLayoutSetup : IDisposable
{
    #region Member Variables

    private IPWDataProvidersSource _source;
    private const string serDisplayOverlapped = "DisplaySetup.Overlapped";
    private const string serDisplayShowGrid = "DisplaySetup.ShowGrid";
    /// <summary>
    /// The plain-ID keys here and in serDataProviderIDs are only read, never written; Serialize
    /// writes the rename-ID keys instead.
    /// </summary>
    private const string serDisplayDataProviderIDs = "DisplaySetup.DataProviderIDs";
    private const string serDisplayDataProviderRenameIDs = "DisplaySetup.DataProviderRenameIDs";
    private const string serDataProviderIDs = "DataProviderIDs";
    private const string serDataProviderRenameIDs = "DataProviderRenameIDs";
    private const string serDataProviderProps = "DataProviderProps";
    private const string serSplitter1Distance = "SplitterDistance";
    private const string serSplitter2Distance = "Splitter2Distance";
    private const string serLiveLayoutSetupType = "LiveLayoutSetupType";
    private const string serMeterStyle = "MeterStyle";
    private const string serNumberOfColumns = "NumberOfColumns";
    private const string serShowAllMeters = "ShowAllMeters";
    private const string serLinkedDisplayName = "LinkedDisplayName";
    /// <summary>
    /// Set on the first Dispose call so later calls do nothing.
    /// </summary>
    private bool disposedValue;

    #endregion
    #region Constructor

    /// <summary>
    /// These defaults remain in place for any key that Deserialize does not find.
    /// </summary>
    public LiveLayoutSetup(IPWDataProvidersSource source)
    {
        SetDataProvidersSource(source);
        SetupOverlapped = false;
        SetupShowGrid = false;
        Splitter1Distance = 50;
        Splitter2Distance = 50;
        LiveLayoutSetupType = PWLiveLayoutSetupType.Both;
        // Two style flags are combined into the default.
        MeterStyle = PWMeterStyles.Live_Expanded | PWMeterStyles.Live_Table;
        NumberOfColumns = 4;
        ShowAllMeters = true;
        LinkedDisplayName = string.Empty;
    }

    #endregion

    #region Methods

    public void Deserialize(string prefix, SerializationInfo info, StreamingContext context)
    {
        // Each read passes the current value as its fallback, so missing keys keep the constructor
        // defaults.
        SetupOverlapped = info.GetValue(prefix + serDisplayOverlapped, SetupOverlapped);
        SetupShowGrid = info.GetValue(prefix + serDisplayShowGrid, SetupShowGrid);
        // The out flag reports whether the plain ID key exists. Data written by Serialize contains
        // only the rename key, so the flag is false and the pair list is read.
        var dataProviderIDs = info.TryGetValue(prefix + serDisplayDataProviderIDs, new List<string>(), out var isDataProviderIDsEffective);
        List<IPWDataProvider> dataProviders = null; // 将dataProviderIDs迁移到带重命名的ID集合
        if (isDataProviderIDsEffective)
            dataProviders = DataProviderHelper.GetDataProviders(dataProviderIDs);
        else {
            var dataProviderRenameIDs = info.GetValue(
                prefix + serDisplayDataProviderRenameIDs,
                new List<(string originalIDs, string renameID)>()
            );
            dataProviders =
                DataProviderHelper.GetDataProvidersByOrgAndRenameId(dataProviderRenameIDs);
        }
        // The selection is synced inside a suspend/resume bracket so listeners see the finished
        // set.
        DisplayDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
        DisplayDataProvidersSetup.SelectedDataProviders.SyncRange(dataProviders);
        DisplayDataProvidersSetup.SelectedDataProviders.ResumeNotifications();

        // Same lookup as for the display selection, but using the meter keys.
        dataProviderIDs = info.TryGetValue(prefix + serDataProviderIDs, new List<string>(), out var isDataProviderIDsEffective2);
        dataProviders = null; // 将dataProviderIDs迁移到带重命名的ID集合
        if (isDataProviderIDsEffective2)
            dataProviders = DataProviderHelper.GetDataProviders(dataProviderIDs);
        else {
            var dataProviderRenameIDs = info.GetValue(
                prefix + serDataProviderRenameIDs,
                new List<(string originalIDs, string renameID)>()
            );
            dataProviders =
                DataProviderHelper.GetDataProvidersByOrgAndRenameId(dataProviderRenameIDs);
        }
        var props = info.GetValue(prefix + serDataProviderProps, new List<DataProviderProperties>());
        // Saved properties are put on the resolved providers before they enter the meter
        // selection; a missing key yields an empty list.
        DataProviderHelper.ApplyDataProviderProperties(dataProviders, props);
        MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
        MeterDataProvidersSetup.SelectedDataProviders.SyncRange(dataProviders);
        MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
        // These values are written as double by Serialize.
        Splitter1Distance = info.GetValue(prefix + serSplitter1Distance, Splitter1Distance);
        Splitter2Distance = info.GetValue(prefix + serSplitter2Distance, Splitter2Distance);
        LiveLayoutSetupType = (PWLiveLayoutSetupType)info.GetValue(prefix + serLiveLayoutSetupType, (int)LiveLayoutSetupType);
        MeterStyle = (PWMeterStyles)info.GetValue(prefix + serMeterStyle, (int)MeterStyle);
        NumberOfColumns = info.GetValue(prefix + serNumberOfColumns, NumberOfColumns);
        ShowAllMeters = info.GetValue(prefix + serShowAllMeters, ShowAllMeters);
        LinkedDisplayName = info.GetValue(prefix + serLinkedDisplayName, LinkedDisplayName);
    }

    public void Serialize(string prefix, SerializationInfo info, StreamingContext context)
    {
        info.AddValue(prefix + serDisplayOverlapped, SetupOverlapped, typeof(bool));
        info.AddValue(prefix + serDisplayShowGrid, SetupShowGrid, typeof(bool));
        // Display providers save only their ID pairs; properties are saved for the meter providers
        // alone.
        var displayDpIdTuples = DataProviderHelper.GetDataProviderOrgAndRenameIDs(DisplayDataProvidersSetup.SelectedDataProviders);
        info.AddValue(prefix + serDisplayDataProviderRenameIDs, displayDpIdTuples, typeof(List<string>));
        var dataProviderIdTupleList = DataProviderHelper.GetDataProviderOrgAndRenameIDs(MeterDataProvidersSetup.SelectedDataProviders);
        info.AddValue(prefix + serDataProviderRenameIDs, dataProviderIdTupleList, typeof(List<string>));
        var props = DataProviderHelper.GetDataProviderProperties(MeterDataProvidersSetup.SelectedDataProviders);
        info.AddValue(prefix + serDataProviderProps, props, typeof(List<DataProviderProperties>));
        info.AddValue(prefix + serSplitter1Distance, Splitter1Distance, typeof(double));
        info.AddValue(prefix + serSplitter2Distance, Splitter2Distance, typeof(double));
        info.AddValue(prefix + serLiveLayoutSetupType, (int)LiveLayoutSetupType, typeof(int));
        info.AddValue(prefix + serMeterStyle, (int)MeterStyle, typeof(int));
        info.AddValue(prefix + serNumberOfColumns, NumberOfColumns, typeof(int));
        info.AddValue(prefix + serShowAllMeters, ShowAllMeters, typeof(bool));
        info.AddValue(prefix + serLinkedDisplayName, LinkedDisplayName, typeof(string));
    }

    public bool SetupOverlapped { get; set; }
    public bool SetupShowGrid { get; set; }
    public IPWDataProvidersSetup DisplayDataProvidersSetup { get; set; }
    public IPWDataProvidersSetup MeterDataProvidersSetup { get; set; }
    public double Splitter1Distance { get; set; }
    public double Splitter2Distance { get; set; }
    public PWLiveLayoutSetupType LiveLayoutSetupType { get; set; }
    public PWMeterStyles MeterStyle { get; set; }
    public int NumberOfColumns { get; set; }
    public bool ShowAllMeters { get; set; }
    public string LinkedDisplayName { get; set; }

    /// <summary>
    /// Each setup's old selection is read before the setup is replaced, then synced into the new
    /// instance. The meter setup is rebuilt first, then the display setup, and neither keeps its
    /// previous instance.
    /// </summary>
    public void SetDataProvidersSource(IPWDataProvidersSource source)
    {
        _source = source;
        var selectedDataProviders = MeterDataProvidersSetup?.SelectedDataProviders;
        // Meter Setup用异步后台线程模式
        MeterDataProvidersSetup = new PowerWizardAsyncDataProvidersSetup(source);
        if (selectedDataProviders != null)
        {
            MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
            MeterDataProvidersSetup.SelectedDataProviders.SyncRange(selectedDataProviders);
            MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
        }
        // The same local is reused for the display selection after the meter copy is finished.
        selectedDataProviders = DisplayDataProvidersSetup?.SelectedDataProviders;
        DisplayDataProvidersSetup = new PowerWizardSignalDataProvidersSetup(source);
        if (selectedDataProviders != null)
        {
            DisplayDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
            DisplayDataProvidersSetup.SelectedDataProviders.SyncRange(selectedDataProviders);
            DisplayDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
        }
    }

    #region Implementaion of IDisposable

    /// <summary>
    /// Only a disposing call releases the two setups; a non-disposing call just marks the object as
    /// disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue) {
            if (disposing) {
                MeterDataProvidersSetup?.Dispose();
                MeterDataProvidersSetup = null;
                DisplayDataProvidersSetup?.Dispose();
                DisplayDataProvidersSetup = null;
            }
            disposedValue = true;
        }
    }

    /// <summary>
    /// This is an explicit implementation, so callers must cast to IDisposable to call it.
    /// </summary>
    void IDisposable.Dispose()
    {
        // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
        Dispose(disposing: true);
    }

    #endregion

    #endregion
}
