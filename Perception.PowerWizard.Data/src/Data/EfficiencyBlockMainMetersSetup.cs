/*
 * Keeps the main-meter settings of an efficiency block: the selected data providers, a meter
 * style, and the main-meter config setup that was applied. Serialize writes the provider IDs, the
 * style and, when one is applied, the config setup's Id. Deserialize only stores that Id in
 * _loadedCurrentMainMeterConfigSetupInfoId, so InitMainMeterConfigSetup must run after it to match
 * the Id against the block's PossibleMainMeterConfigSetups. ApplyConfigSetup replaces the provider
 * selection with the chosen setup's providers and raises ConfigSetupInfo. SetDataProvidersSource
 * rebuilds the providers setup for a new source and copies the current selection into it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data;

[Serializable]
public class EfficiencyBlockMainMetersSetup : PropertyChanged, IPWMainMeterSetup, IPWMeterSetup, ILinkedDisplayProvider
{
    #region Member Variables

    private EfficiencyBlock _efficiencyBlock;
    private IPWMainMeterConfigSetupInfo _currentMainMeterConfigSetupInfo;
    /// <summary>
    /// Saved config setup Id waiting to be matched; the default value means nothing is pending, and
    /// InitMainMeterConfigSetup resets it to the default once a match is found.
    /// </summary>
    private PWConfigSetupInfoId _loadedCurrentMainMeterConfigSetupInfoId;
    private const string serDataProviderIDs = "MainMetersDataProviderIDs";
    private const string serMeterStyle = "MainMetersMeterStyle";
    private const string serMainMeterConfigSetupInfoId = "MainMeterConfigSetupInfoId";

    #endregion

    #region Constructor

    public EfficiencyBlockMainMetersSetup(EfficiencyBlock efficiencyBlock, IPWDataProvidersSource source)
    {
        _efficiencyBlock = efficiencyBlock;
        SetDataProvidersSource(source);
        // Deserialize passes this value as the fallback when the style key is absent.
        MeterStyle = PWMeterStyles.Live_Full;
    }

    #endregion

    #region Methods

    public void Deserialize(string prefix, SerializationInfo info, StreamingContext context)
    {
        // The second argument is the fallback, so a missing key gives an empty ID list.
        var dataProviderIDs = info.GetValue(prefix + serDataProviderIDs, new List<string>());
        var dataProviders = DataProviderHelper.GetDataProviders(dataProviderIDs);
        // The sync is bracketed by suspend and resume, so listeners are notified after the whole
        // range is in place rather than once per item.
        MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
        MeterDataProvidersSetup.SelectedDataProviders.SyncRange(dataProviders);
        MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
        MeterStyle = (PWMeterStyles)info.GetValue(prefix + serMeterStyle, (int)MeterStyle);
        // Only stored here; it is not applied until InitMainMeterConfigSetup runs.
        _loadedCurrentMainMeterConfigSetupInfoId = info.GetValue(prefix + serMainMeterConfigSetupInfoId, default(PWConfigSetupInfoId));
    }

    public void Serialize(string prefix, SerializationInfo info, StreamingContext context)
    {
        var dataProviderIDs = DataProviderHelper.GetDataProviderIDs(MeterDataProvidersSetup.SelectedDataProviders);
        info.AddValue(prefix + serDataProviderIDs, dataProviderIDs, typeof(List<string>));
        info.AddValue(prefix + serMeterStyle, (int)MeterStyle, typeof(int));
        // With no applied setup the key is left out, so a later Deserialize reads the default Id
        // and InitMainMeterConfigSetup takes its no-saved-Id branch.
        if (_currentMainMeterConfigSetupInfo != null)
            info.AddValue(prefix + serMainMeterConfigSetupInfoId, _currentMainMeterConfigSetupInfo.Id);
    }

    #region IPWMainMeterSetup Implementaion

    IPWDataProvidersSetup IPWMeterSetup.DataProvidersSetup => MeterDataProvidersSetup;
    /// <summary>
    /// Unlike the public MeterStyle setter, this one raises a change notification, and only when
    /// the value actually differs.
    /// </summary>
    PWMeterStyles IPWMeterSetup.MeterStyle { get => MeterStyle; set { if (MeterStyle == value) return; MeterStyle = value; NotifyPropertyChanged(nameof(MeterStyle)); } }
    /// <summary>
    /// Always one column; assigned values are discarded.
    /// </summary>
    int IPWMeterSetup.NumberOfColumns { get => 1; set { ; } }
    bool IPWMeterSetup.ShowAll { get => true; set { ; } }
    IPWMeterSetup IPWMainMeterSetup.MeterSetup => this;
    /// <summary>
    /// Null once the block reference is dropped, for example after disposal.
    /// </summary>
    IReadOnlyList<IPWMainMeterConfigSetupInfo> IPWMainMeterSetup.PossibleConfigSetups => _efficiencyBlock?.PossibleMainMeterConfigSetups;
    void IPWMainMeterSetup.ApplyConfigSetup(IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo) => ApplyConfigSetup(mainMeterConfigSetupInfo);
    IPWMainMeterConfigSetupInfo IPWMainMeterSetup.ConfigSetupInfo => _currentMainMeterConfigSetupInfo;
    public string LinkedDisplayName { get => string.Empty; set { } }
    public IPWDataProvidersSetup MeterDataProvidersSetup { get; set; }
    public PWMeterStyles MeterStyle { get; set; }

    public void SetDataProvidersSource(IPWDataProvidersSource source)
    {
        // The old selection is read before the setup is replaced so it can be copied into the new
        // one.
        var selectedDataProviders = MeterDataProvidersSetup?.SelectedDataProviders;
        MeterDataProvidersSetup = new PowerWizardMainMetersDataProvidersSetup(source);
        if (selectedDataProviders != null)
        {
            MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
            MeterDataProvidersSetup.SelectedDataProviders.SyncRange(selectedDataProviders);
            MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
        }
    }

    /// <summary>
    /// A null argument clears both the current info and the provider selection.
    /// </summary>
    private void ApplyConfigSetup(IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo)
    {
        _currentMainMeterConfigSetupInfo = mainMeterConfigSetupInfo;
        MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
        var selectedDataProvidersSource = mainMeterConfigSetupInfo?.DataProviders;
        if (selectedDataProvidersSource != null)
            MeterDataProvidersSetup.SelectedDataProviders.SyncRange(selectedDataProvidersSource);
        else
            MeterDataProvidersSetup.SelectedDataProviders.Clear();
        MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
        NotifyPropertyChanged(nameof(IPWMainMeterSetup.ConfigSetupInfo));
    }

    /// <summary>
    /// Picks the setup to apply. With no pending Id, it reapplies the current setup if it is still
    /// in the list, otherwise the first one. For example, with setups [A, B] and B current, B is
    /// applied again. With a pending Id, it applies the item whose Id matches. If nothing matches,
    /// or the list is null or empty, null is applied, which clears the selection.
    /// </summary>
    internal void InitMainMeterConfigSetup(EfficiencyBlock efficiencyBlock)
    {
        IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo = null;
        var setups = efficiencyBlock?.PossibleMainMeterConfigSetups;
        if (setups != null && setups.Count > 0) {
            if (_loadedCurrentMainMeterConfigSetupInfoId == default(PWConfigSetupInfoId)) {
                // Copied into a List so IndexOf can be used; IReadOnlyList does not offer it.
                var setupList = new List<IPWMainMeterConfigSetupInfo>(setups);
                var index = setupList.IndexOf(_currentMainMeterConfigSetupInfo);
                if (index >= 0) {
                    ApplyConfigSetup(setupList[index]);
                    return;
                }
                mainMeterConfigSetupInfo = setups[0];
            } else {
                foreach (var item in setups) {
                    if (item != null && _loadedCurrentMainMeterConfigSetupInfoId == item.Id) {
                        mainMeterConfigSetupInfo = item;
                        // Cleared so that later calls reuse the current setup instead of searching
                        // by the saved Id again.
                        _loadedCurrentMainMeterConfigSetupInfoId = default(PWConfigSetupInfoId);
                        break;
                    }
                }
            }
        }
        ApplyConfigSetup(mainMeterConfigSetupInfo);
    }

    #endregion

    #region IDisposableChain members

    /// <summary>
    /// Dropping the block reference makes PossibleConfigSetups return null from then on.
    /// </summary>
    protected override void DisposeInternal(bool disposing)
    {
        if (disposing) {
            MeterDataProvidersSetup?.Dispose();
            MeterDataProvidersSetup = null;
            _efficiencyBlock = null;
        }
        base.DisposeInternal(disposing);
    }

    #endregion

    #endregion
}
