/*
 * Hosts a PowerWizard chart display as a sheet component, adding zoom buttons, a header, a delete
 * context menu and a modal setup dialog around it. SetupControl attaches the control to a data
 * slicer, a display setup, a data-provider source and a frozen-state source. Each setter unhooks
 * the previous object's events before it stores and hooks the new one, and OnDisposed passes null
 * to every setter to detach. Changes to the setup's Overlapped flag or to its selected providers
 * become pane layouts through GetPanes in a background task, where a newer request replaces a
 * pending one. Serialization keeps the user name, identifier and display setup, and after
 * deserialization the control reattaches to the first eDrive setup sheet the sheet manager
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Controls;
using Perception.Controls.Extended_Controls.Header;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Controls.Engine;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Serialization;
using Perception.Win32;
using Perception.Core.ExtensionMethods;
using Tools = Perception.Tools;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Most IDisplay, IDisplayEx, office and COM members forward to display.Display, while the IPW
    /// interfaces connect the control to averaging, data-provider renames and serialization.
    /// </summary>
    public class PowerWizardDisplayControl : SheetComponent, IPWDataConsumer, IPWDisplay, IDeserializationCallback, IDisplayEx, IDisplay, ISheetComponent, ISerializable, IComComponent, IOfficeDisplay, IOfficeMetaFile, IOfficeObject, IComponentAcquisitionState, IRestrictionsID_Callback_Setter, IRestrictions, IPWDataProvidersRename
    {
        /// <summary>
        /// Caption suffix. Null or empty makes SetIdentifierUI fall back to the empty-caption
        /// resource instead of formatting it in. Written by Serialize and restored by Deserialize.
        /// </summary>
        private string _identifier = string.Empty;
        /// <summary>
        /// Rebuilt by SetupTimeProviders from the slicer's registered providers that implement
        /// IPWCycleTimeProvider. It is cleared first, so repeated setup calls do not pile up
        /// entries.
        /// </summary>
        private readonly List<IPWCycleTimeProvider> _cycleTimeProviders = new List<IPWCycleTimeProvider>();

        /// <summary>
        /// Built lazily by OnSetupRequested from the current setup and source. Both SetupControl
        /// overloads dispose it and set it to null, so the next dialog is built against the newly
        /// attached objects.
        /// </summary>
        private DisplayDropDownSetupControl _displaySetupControl;
        private IPWDataProvidersSource _dataProvidersSource;
        private IPWDisplaySetup _displaySetup;
        /// <summary>
        /// Owned by this control: SetDataAverager unregisters from the previous averager and then
        /// disposes it.
        /// </summary>
        private IPWDataAverager _averager;
        private IeDriveSetupSheet _eDriveSetupSheet;
        private IPWFrozen _powerWizardFrozen;

        /// <summary>
        /// Built on the first OnSetupRequested and reused after that. Its Text is taken from
        /// _setupFormCaption only when the form is constructed.
        /// </summary>
        private SetupForm _setupForm;
        private string _setupFormCaption;
        /// <summary>
        /// Selected-provider IDs serialized when the setup dialog opens and read back by
        /// OnSetupCancelled. Each new snapshot disposes the previous stream.
        /// </summary>
        private MemoryStream _dataProvidersStoredState;
        /// <summary>
        /// Overlapped and ShowGrid values taken when the dialog opens and written back to the setup
        /// on cancel.
        /// </summary>
        private bool _savedOverlapped;
        private bool _savedShowGrid;
        private HeaderModel _headerModel;
        private HeaderViewModel _headerViewModel;

        /// <summary>
        /// Keys in SerializationInfo. Renaming any of them stops Deserialize from finding values
        /// stored under the old key, so it falls back to its defaults.
        /// </summary>
        private const string serDisplaySetup = "PowerWizardDisplayControl.DisplaySetup";
        private const string serUserName = "PowerWizardDisplayControl.UserName";
        private const string serIdentifier = "PowerWizardDisplayControl.Identifier";

        /// <summary>
        /// Windows message sent when a mouse click activates a window; WndProc uses it to pull
        /// focus to this control.
        /// </summary>
        private const int WM_MOUSEACTIVATE = 0x0021;

        /// <summary>
        /// The previous background layout task, passed to StartNewInMta together with each new
        /// request.
        /// </summary>
        private Task _configureDisplayTask;
        /// <summary>
        /// Guards _displayTracesSetup between SetupDisplayTracesUI, which writes it, and the
        /// background task, which takes it and clears it.
        /// </summary>
        private readonly object _displayTracesSetupLock = new object();
        /// <summary>
        /// Pending layout request. Null means none is waiting or the last one has already been
        /// consumed.
        /// </summary>
        private DisplayTracesSetup _displayTracesSetup;

        public PowerWizardDisplayControl()
        {
            // The setup objects stay null until SetupControl or deserialization supplies them.
            Construct();
        }
        public PowerWizardDisplayControl(string userName)
        {
            Construct();
            // The name is assigned only after Construct has created the inner display and menu
            // items.
            UserName = userName;
        }
        
        /// <summary>
        /// Detaches the control from every external object so none of them keeps calling into a
        /// disposed control.
        /// </summary>
        protected override void OnDisposed(object sender, EventArgs e)
        {
            base.OnDisposed(sender, e);

            UnHookUIControls();
            Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);

            // Each null argument unhooks the current object's events. For the source it also
            // unregisters the rename callback, and for the averager it unregisters this consumer
            // and disposes the averager. Each field ends up null.
            SeteDriveSetupSheet(null);
            SetPowerWizardFrozen(null);
            SetDataProvidersSource(null);
            SetDataAverager(null);
            SetupTimeProviders(null);
            SetPowerWizardDisplaySetup(null);

            _displaySetupControl?.Dispose();
            _displaySetupControl = null;

            // Header model and view model are created in Construct and are not reused after
            // disposal.
            _headerModel.Dispose();
            _headerModel = null;
            _headerViewModel.Dispose();
            _headerViewModel = null;
        }

        /// <summary>
        /// Attaches a new slicer, setup, source and frozen source while keeping the current
        /// identifier. Unlike the identifier overload, it also reconciles the selected providers
        /// with the source's available list once the source is set and before the UI is rebuilt.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWDisplaySetup displaySetup, IPWDataProvidersSource dataProvidersSource, IPWFrozen powerWizardFrozen)
        {
            SetupTimeProviders(dataSlicer);
            // A fresh averager is built for every setup from the slicer and the current averager
            // preferences. The previous one is disposed inside SetDataAverager.
            SetDataAverager(new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings));
            SetPowerWizardDisplaySetup(displaySetup);
            SetDataProvidersSource(dataProvidersSource);
            SetPowerWizardFrozen(powerWizardFrozen);
            UpdateDisplayPowerWizardDataProviders();

            // The cached dialog control still points at the old setup and source. Dropping it
            // makes OnSetupRequested build a new one.
            _displaySetupControl?.Dispose();
            _displaySetupControl = null;

            SetupUI(_averager, _displaySetup, _dataProvidersSource, _identifier);
        }

        /// <summary>
        /// Same attachment order as the other overload, except that it replaces the identifier,
        /// which also refreshes the caption and user name. It does not reconcile the selected
        /// providers.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWDisplaySetup displaySetup, IPWDataProvidersSource dataProvidersSource, string identifier, IPWFrozen powerWizardFrozen)
        {
            SetupTimeProviders(dataSlicer);
            SetDataAverager(new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings));
            SetPowerWizardDisplaySetup(displaySetup);
            SetDataProvidersSource(dataProvidersSource);
            SetPowerWizardFrozen(powerWizardFrozen);

            _displaySetupControl?.Dispose();
            _displaySetupControl = null;

            SetIdentifier(identifier);

            SetupUI(_averager, _displaySetup, _dataProvidersSource, _identifier);
        }

        /// <summary>
        /// Changes only the identifier, then re-applies the grid and trace layout from the objects
        /// already attached.
        /// </summary>
        internal void UpdateIdentifier(string identifier)
        {
            SetIdentifier(identifier);
            SetupUI(_averager, _displaySetup, _dataProvidersSource, _identifier);
        }

        /// <summary>
        /// Null when display or its Display is null, or when the COM interface is not an
        /// ITimeDisplay.
        /// </summary>
        internal TimeDisplayLib.ITimeDisplay TimeDisplay => display?.Display?.ComInterface as TimeDisplayLib.ITimeDisplay;

        internal PowerWizardDisplay Display => display;
        
        /// <summary>
        /// Executed when a new PWD is created.
        /// </summary>
        private void Construct()
        {
            // Must run first: elementHost1, the header, display, the zoom buttons and the context
            // menu all come into being here.
            InitializeComponent();

            // The ComponentHeader placed in elementHost1 by InitializeComponent; the view model
            // created next becomes its data context.
            var header = elementHost1.Child as ComponentHeader;
            _headerModel = new HeaderModel(this, this, this, this, null, Resources.Display_Properties_16x16);
            _headerViewModel = new HeaderViewModel(_headerModel, this, this, this, null);
            header.DataContext = _headerViewModel;

            // Double buffering, with all painting done in WM_PAINT, limits flicker while the chart
            // redraws.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // With ResizeRedraw off, a resize does not invalidate the whole control by itself.
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Must follow the header model creation, because InitUI sets
            // _headerModel.PropertiesText.
            InitUI();
            // Null setters start the control detached. With _displaySetup null, the setup and
            // collection handlers return early until SetupControl runs.
            SetupTimeProviders(null);
            SetDataAverager(null);
            SetPowerWizardDisplaySetup(null);
            SetDataProvidersSource(null);
            // Feeds averager settings changes to the current averager; removed again in
            // OnDisposed.
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);

            HookUIControls();
        }

        private void SetPowerWizardDisplaySetup(IPWDisplaySetup displaySetup)
        {
            // Unhooks the old setup before replacing it, so a stale setup can no longer trigger
            // grid or trace updates. The selected-provider collection is hooked as it is at this
            // moment.
            UnhookPowerWizardDisplaySetup(_displaySetup);
            _displaySetup = displaySetup;
            HookPowerWizardDisplaySetup(_displaySetup);
        }

        private void SetDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            // The old source loses both its event handlers and its rename callback before the
            // field moves to the new source.
            UnhookDataProvidersSource(_dataProvidersSource);
            _dataProvidersSource?.UnregisterDataProvidersRenameCallback(this);
            _dataProvidersSource = dataProvidersSource;
            HookDataProvidersSource(_dataProvidersSource);
            _dataProvidersSource?.RegisterDataProvidersRenameCallback(this);
        }

        /// <summary>
        /// Moves the frozen-state handler from the previous object to the new one. Any property
        /// change on the new object toggles display running state and the zoom buttons.
        /// </summary>
        private void SetPowerWizardFrozen(IPWFrozen powerWizardFrozen)
        {
            (_powerWizardFrozen as INotifyPropertyChanged).UnhookPropertyChanged(OnFrozenPropertiesChanged);
            _powerWizardFrozen = powerWizardFrozen;
            (_powerWizardFrozen as INotifyPropertyChanged).HookPropertyChanged(OnFrozenPropertiesChanged);
        }

        private void SetupTimeProviders(IPWDataSlicer dataSlicer)
        {
            _cycleTimeProviders.Clear();
            // With a null slicer, the list simply stays empty.
            if (dataSlicer == null)
            {
                return;
            }

            // Keeps only providers that also implement IPWCycleTimeProvider, in the slicer's
            // registration order.
            foreach (var dataProvider in dataSlicer.RegisteredDataProviders)
            {
                if (dataProvider is IPWCycleTimeProvider)
                {
                    _cycleTimeProviders.Add(dataProvider as IPWCycleTimeProvider);
                }
            }
        }

        private void SetDataAverager(IPWDataAverager averager)
        {
            // Unregisters before disposing, so the old averager no longer holds this consumer. The
            // new averager, if any, registers afterwards.
            _averager?.UnregisterConsumer(this);
            _averager?.Dispose();
            _averager = averager;
            _averager?.RegisterConsumer(this);
        }

        private void SeteDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            // Same unhook-then-hook swap as the other setters, here for PowerWizardSetup change
            // notifications.
            UnhookeDriveSetupSheet(_eDriveSetupSheet);
            _eDriveSetupSheet = eDriveSetupSheet;
            HookeDriveSetupSheet(_eDriveSetupSheet);
        }

        /// <summary>
        /// The whole control is enabled only when a setup exists. The inner display is set disabled
        /// on every call.
        /// </summary>
        private void SetupUI(IPWDataAverager dataAverager, IPWDisplaySetup powerWizardDisplaySetup, IPWDataProvidersSource dataProvidersSource, string identifier)
        {
            this.InvokeOnUI(() =>
            {
                Enabled = powerWizardDisplaySetup != null;
                display.Enabled = false;

                if (powerWizardDisplaySetup != null)
                {
                    SetGridVisibleUI(powerWizardDisplaySetup.ShowGrid);
                    // The null-conditional chain yields a null collection when the setup has no
                    // DataProvidersSetup or no selection.
                    SetupDisplayTracesUI(powerWizardDisplaySetup.Overlapped, powerWizardDisplaySetup?.DataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection);
                }
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                toolTip.SetToolTip(btnZoomIn, Resources.IDS_TOOLTIP_DISPLAY_ZOOMIN);
                toolTip.SetToolTip(btnZoomOut, Resources.IDS_TOOLTIP_DISPLAY_ZOOMOUT);

                _headerModel.PropertiesText = Resources.IDS_EPOWER_SETUP_PROPERTIES;
            });
        }

        private void SetIdentifier(string identifier)
        {
            // Stored immediately and again inside the UI callback, then applied to the caption.
            _identifier = identifier;
            SetIdentifierUI(identifier);
        }

        private void SetIdentifierUI(string identifier)
        {
            this.InvokeOnUI(() =>
            {
                _identifier = identifier;

                // Caption choice: identifier null or "" keeps the empty-caption resource;
                // identifier "M1" becomes IDS_POWERWIZARDDISPLAY_CAPTION formatted with "M1".
                string displayName = Resources.IDS_POWERWIZARDDISPLAY_CAPTION_EMPTY;
                if (!string.IsNullOrEmpty(_identifier))
                {
                    displayName = string.Format(Resources.IDS_POWERWIZARDDISPLAY_CAPTION, _identifier);

                }

                display.SetDisplayName(displayName);
                // The caption also becomes UserName. The setup dialog caption is then rebuilt from
                // that name.
                UserName = displayName;

                SetChannelsDialogText();
            });
        }

        private void SetGridVisibleUI(bool showGrid)
        {
            this.InvokeOnUI(() =>
                {
                    display.SetGridVisible(showGrid);
                }
            );
        }

        /// <summary>
        /// Coalesces layout requests. The latest request sits in one slot under the lock, and each
        /// started task takes the slot and clears it. Example: three changes arrive before any task
        /// runs; the slot holds only the third, the first task to run lays out that one, and the
        /// other two tasks find null and return.
        /// </summary>
        private void SetupDisplayTracesUI(bool overlapped, ReadOnlyCollection<IPWDataProvider> visibleDataProviders)
        {
            lock (_displayTracesSetupLock)
            {
                _displayTracesSetup = new DisplayTracesSetup(overlapped, visibleDataProviders);
            }

            _configureDisplayTask = Task.Factory.StartNewInMta(_configureDisplayTask, () =>
            {
                DisplayTracesSetup displayTracesSetup = null;
                lock (_displayTracesSetupLock)
                {
                    // The slot is taken and cleared atomically, so a request is laid out by one
                    // task at most.
                    displayTracesSetup = _displayTracesSetup;
                    _displayTracesSetup = null;
                }

                if (displayTracesSetup == null)
                {
                    return;
                }

                // The panes are built outside the lock, so a newer request can be stored while
                // this layout is still being computed.
                var panes = GetPanes(displayTracesSetup);

                display.SetupDisplayTraces(panes);
            });
        }

        /// <summary>
        /// Immutable snapshot of one layout request: the overlap mode plus the providers visible at
        /// request time.
        /// </summary>
        internal class DisplayTracesSetup
        {
            public DisplayTracesSetup(bool overlapped, ReadOnlyCollection<IPWDataProvider> visibleDataProviders)
            {
                Overlapped = overlapped;
                VisibleDataProviders = visibleDataProviders;
            }
            public bool Overlapped { get; }
            public ReadOnlyCollection<IPWDataProvider> VisibleDataProviders { get; }
        }

        /// <summary>
        /// Groups the visible providers into panes of data source names. Providers lacking a source
        /// name are ignored, RPM2 and Power2 count as RPM and Power, and identical name-and-group
        /// pairs appear once. Overlapped mode gives one pane per signal kind. Otherwise each group
        /// gets its own block of panes, in the order groups first appear.
        /// </summary>
        internal static List<List<string>> GetPanes(DisplayTracesSetup displayTracesSetup)
        {
            var rpmSignals = new List<Tuple<string, string>>();
            var powerSignals = new List<Tuple<string, string>>();
            var torqueSignals = new List<Tuple<string, string>>();
            var pwVoltagesSignal = new List<Tuple<string, string>>();
            var generalSignals = new List<Tuple<string, string>>();

            var diagrammGroups = new List<string>();
            // Copies the visible collection into a list. The List constructor throws
            // ArgumentNullException when VisibleDataProviders is null.
            var visibleDataProviders = new List<IPWDataProvider>(displayTracesSetup.VisibleDataProviders);
            foreach (var dataProvider in visibleDataProviders)
            {
                // Providers that are not ISourceNamesProvider, or whose DataSourceName is null or
                // empty, are skipped before their group is recorded.
                var dataSourceName = (dataProvider as ISourceNamesProvider)?.DataSourceName;
                if (string.IsNullOrEmpty(dataSourceName))
                {
                    continue;
                }

                var groupName = dataProvider.GroupName;
                // Groups are kept in first-seen order. A group whose providers are all
                // SignalType.None is still recorded but produces no pane.
                if (!diagrammGroups.Contains(groupName))
                {
                    diagrammGroups.Add(groupName);
                }
                // Each of the five lists keeps the order of first occurrence, and that order
                // becomes the order of names within a pane.
                switch (dataProvider.SignalType)
                {
                    case PWSignalType.None:
                        break;

                    case PWSignalType.RPM:
                    case PWSignalType.RPM2:
                        AddToList(rpmSignals, dataSourceName, groupName);
                        break;

                    case PWSignalType.Power:
                    case PWSignalType.Power2:
                        AddToList(powerSignals, dataSourceName, groupName);
                        break;

                    case PWSignalType.Torque:
                        AddToList(torqueSignals, dataSourceName, groupName);
                        break;

                    case PWSignalType.Voltage:
                        AddToList(pwVoltagesSignal, dataSourceName, groupName);
                        break;

                    case PWSignalType.GeneralPurpose:
                        AddToList(generalSignals, dataSourceName, groupName);
                        break;
                }
            }

            // Each inner list is one pane of data source names for display.SetupDisplayTraces.
            List<List<string>> signalsPanes = new List<List<string>>();
            // Overlapped: one pane per non-empty kind, always in the order power, rpm, general,
            // torque, voltage, mixing all groups. Example: Power A in G1, RPM B in G1 and Power C
            // in G2 give [[A, C], [B]].
            if(displayTracesSetup.Overlapped)
            {
                if (powerSignals.Count > 0)
                {
                    signalsPanes.Add(GetDataSourceNamesFromSignals(powerSignals));
                }

                if (rpmSignals.Count > 0)
                {
                    signalsPanes.Add(GetDataSourceNamesFromSignals(rpmSignals));
                }

                if (generalSignals.Count > 0)
                {
                    signalsPanes.Add(GetDataSourceNamesFromSignals(generalSignals));
                }

                if (torqueSignals.Count > 0)
                {
                    signalsPanes.Add(GetDataSourceNamesFromSignals(torqueSignals));
                }

                if (pwVoltagesSignal.Count > 0)
                {
                    signalsPanes.Add(GetDataSourceNamesFromSignals(pwVoltagesSignal));
                }
            }
            else
            {
                // Separate mode: each group gets a block of panes starting after the previous
                // group's panes. The j-th signal of every kind in that group goes to pane
                // startIndex + j. Example: G1 has Power P1, P2 and RPM R1, and G2 has Torque T1,
                // giving [[P1, R1], [P2], [T1]].
                for (int i = 0; i < diagrammGroups.Count; i++)
                {
                    var groupName = diagrammGroups[i];
                    // startIndex is the pane count before this group, so groups never share a
                    // pane. A group with no signals adds nothing and leaves the next group's
                    // startIndex unchanged.
                    int startIndex = signalsPanes.Count;

                    var paneSignals = GetGroupDataSourceNamesFromSignals(powerSignals, groupName);
                    for (int j = 0; j < paneSignals.Count; j++)
                    {
                        var dataSourceName = paneSignals[j];
                        // Grows the block only when this kind has more signals than earlier kinds
                        // in the same group.
                        if (signalsPanes.Count <= (j + startIndex)) { signalsPanes.Add(new List<string>()); }
                        signalsPanes[j + startIndex].Add(dataSourceName);
                    }

                    paneSignals = GetGroupDataSourceNamesFromSignals(rpmSignals, groupName);
                    for (int j = 0; j < paneSignals.Count; j++)
                    {
                        var dataSourceName = paneSignals[j];
                        if (signalsPanes.Count <= (j + startIndex)) { signalsPanes.Add(new List<string>()); }
                        signalsPanes[j + startIndex].Add(dataSourceName);
                    }

                    paneSignals = GetGroupDataSourceNamesFromSignals(generalSignals, groupName);
                    for (int j = 0; j < paneSignals.Count; j++)
                    {
                        var dataSourceName = paneSignals[j];
                        if (signalsPanes.Count <= (j + startIndex)) { signalsPanes.Add(new List<string>()); }
                        signalsPanes[j + startIndex].Add(dataSourceName);
                    }

                    paneSignals = GetGroupDataSourceNamesFromSignals(torqueSignals, groupName);
                    for (int j = 0; j < paneSignals.Count; j++)
                    {
                        var dataSourceName = paneSignals[j];
                        if (signalsPanes.Count <= (j + startIndex)) { signalsPanes.Add(new List<string>()); }
                        signalsPanes[j + startIndex].Add(dataSourceName);
                    }

                    paneSignals = GetGroupDataSourceNamesFromSignals(pwVoltagesSignal, groupName);
                    for (int j = 0; j < paneSignals.Count; j++)
                    {
                        var dataSourceName = paneSignals[j];
                        if (signalsPanes.Count <= (j + startIndex)) { signalsPanes.Add(new List<string>()); }
                        signalsPanes[j + startIndex].Add(dataSourceName);
                    }
                }
            }

            return signalsPanes;
        }

        /// <summary>
        /// Creates the group's list on first use, then appends. Unlike AddToList, duplicate names
        /// are kept.
        /// </summary>
        private void AddToDictionary(Dictionary<string, List<string>> groupedSignals, string dataSourceName, string groupName)
        {
            if (!groupedSignals.ContainsKey(groupName))
            {
                groupedSignals.Add(groupName, new List<string>());
            }

            groupedSignals[groupName].Add(dataSourceName);
        }

        /// <summary>
        /// Linear search for an existing pair; both parts are compared ordinally and
        /// case-sensitively. Example: ("S1", "G1") followed by ("S1", "G2") keeps both, while a
        /// second ("S1", "G1") is ignored.
        /// </summary>
        private static void AddToList(List<Tuple<string, string>> signals, string dataSourceName, string groupName)
        {
            foreach (var signal in signals)
            {
                if (string.Equals(signal.Item1, dataSourceName) && string.Equals(signal.Item2, groupName))
                {
                    return;
                }
            }

            signals.Add(new Tuple<string, string>(dataSourceName, groupName));
        }

        /// <summary>
        /// Names from all groups, in insertion order.
        /// </summary>
        private static List<string> GetDataSourceNamesFromSignals(List<Tuple<string, string>> signals)
        {
            var dataSourceNames = new List<string>();

            foreach (var signal in signals)
            {
                dataSourceNames.Add(signal.Item1);
            }

            return dataSourceNames;
        }

        /// <summary>
        /// Filters by group with ordinal equality. A null group name matches entries whose group is
        /// also null.
        /// </summary>
        private static List<string> GetGroupDataSourceNamesFromSignals(List<Tuple<string, string>> signals, string groupName)
        {
            var dataSourceNames = new List<string>();

            foreach (var signal in signals)
            {
                if (string.Equals(signal.Item2, groupName))
                {
                    dataSourceNames.Add(signal.Item1);
                }
            }

            return dataSourceNames;
        }

        /// <summary>
        /// Either argument may be null when no setup or source is attached; the reconciliation
        /// itself is left to DataProviderHelper.
        /// </summary>
        private void UpdateDisplayPowerWizardDataProviders()
        {
            var availableDataProviders = GetAvailableDisplayPowerWizardDataProviders();
            DataProviderHelper.UpdatePowerWizardDataProviders(_displaySetup?.DataProvidersSetup?.SelectedDataProviders, availableDataProviders);
        }

        private IReadOnlyList<IPWDataProvider> GetAvailableDisplayPowerWizardDataProviders()
        {
            // Null when no source is attached.
            return _dataProvidersSource?.AvailableSignalDataProviders;
        }

        /// <summary>
        /// Passes restrictions to the dialog control only if it already exists. OnSetupRequested
        /// assigns them again each time the dialog opens.
        /// </summary>
        protected override void SetReadOnly()
        {
            if (_displaySetupControl != null)
            {
                _displaySetupControl.Restrictions = Restrictions;
            }
        }

        private void HookPowerWizardDisplaySetup(IPWDisplaySetup displaySetup)
        {
            if (displaySetup is INotifyPropertyChanged notifyForDisplaySetup)
            {
                notifyForDisplaySetup.PropertyChanged +=
                    OnPowerWizardDisplaySetupPropertyChanged;
            }
            // Collection changes are followed only when the selection is an ObservableCollection.
            // Another collection type changes the layout only through Overlapped changes.
            if (displaySetup?.DataProvidersSetup?.SelectedDataProviders is ObservableCollection<IPWDataProvider> observableSelectedDataProviders)
            {
                observableSelectedDataProviders.CollectionChanged += OnDataProvidersCollectionChanged;
            }
        }

        private void UnhookPowerWizardDisplaySetup(IPWDisplaySetup displaySetup)
        {
            if (displaySetup is INotifyPropertyChanged notifyForDisplaySetup)
            {
                notifyForDisplaySetup.PropertyChanged -=
                    OnPowerWizardDisplaySetupPropertyChanged;
            }

            // Must test the same collection that was hooked. If the setup swapped its selection
            // meanwhile, the handler stays on the earlier collection.
            if (displaySetup?.DataProvidersSetup?.SelectedDataProviders is ObservableCollection<IPWDataProvider> observableSelectedDataProviders)
            {
                observableSelectedDataProviders.CollectionChanged -= OnDataProvidersCollectionChanged;
            }
        }

        private void HookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnDataProvidersSourcePropertyChanged;
            }

            // Tracks the source's disposal so the control can drop the reference before the source
            // goes away.
            if (dataProvidersSource is IPWDisposing disposing)
            {
                disposing.Disposing += OnDataProvidersSourceDisposing;
            }
        }
        private void UnhookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnDataProvidersSourcePropertyChanged;
            }
            if (dataProvidersSource is IPWDisposing disposing)
            {
                disposing.Disposing -= OnDataProvidersSourceDisposing;
            }
        }

        private void HookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            // Only PowerWizardSetup changes are acted on, in OneDriveSetupSheet_PropertyChanged.
            if (eDriveSetupSheet is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OneDriveSetupSheet_PropertyChanged;
            }
        }

        private void UnhookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            if (eDriveSetupSheet is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OneDriveSetupSheet_PropertyChanged;
            }
        }

        private void HookUIControls()
        {
            // Paired with UnHookUIControls in OnDisposed.
            btnZoomIn.Click += btnZoomIn_Click;
            btnZoomOut.Click += btnZoomOut_Click;
            tsmiDeleteMe.Click += tsmiDeleteMe_Click;
        }

        private void UnHookUIControls()
        {
            btnZoomIn.Click -= btnZoomIn_Click;
            btnZoomOut.Click -= btnZoomOut_Click;
            tsmiDeleteMe.Click -= tsmiDeleteMe_Click;
        }

        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every other preference change is ignored.
            if (!string.Equals(e.PropertyName, nameof(Preferences.AveragerSettings)))
            {
                return;
            }
            // Without an attached averager, the new settings are picked up only when SetupControl
            // builds the next one.
            if (_averager != null)
            {
                _averager.Settings = Preferences.Instance.AveragerSettings;
            }
        }

        private void OnPowerWizardDisplaySetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reads the field once into a local, so the checks and reads below all use the same
            // setup object.
            var currentPWDisplaySetup = _displaySetup;

            if (currentPWDisplaySetup == null)
            {
                return;
            }
            var propName = e.PropertyName;
            switch (propName)
            {
                // ShowGrid changes only grid visibility. Overlapped changes trigger a full pane
                // relayout through the coalescing path.
                case nameof(currentPWDisplaySetup.ShowGrid):
                    SetGridVisibleUI(currentPWDisplaySetup.ShowGrid);
                    break;

                case nameof(currentPWDisplaySetup.Overlapped):
                    SetupDisplayTracesUI(currentPWDisplaySetup.Overlapped, currentPWDisplaySetup?.DataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection);
                    break;
            }
        }

        private void OnDataProvidersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var currentPWDisplaySetup = _displaySetup;
            if (currentPWDisplaySetup == null)
            {
                return;
            }
            // Any add, remove or reset in the selection relays out the panes from the current
            // selection.
            SetupDisplayTracesUI(currentPWDisplaySetup.Overlapped, currentPWDisplaySetup?.DataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection);
        }

        private void OnDataProvidersSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWDataProvidersSource.AvailableAsyncDataProviders):
                case nameof(IPWDataProvidersSource.AvailableSignalDataProviders):
                {
                    // While UpdatePerformanceManager reports an action in progress,
                    // available-provider changes are not reconciled here.
                    if(UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
                    {
                        return;
                    }
                    UpdateDisplayPowerWizardDataProviders();
                    break;
                }
            }
        }

        private void OnDataProvidersSourceDisposing(object sender, EventArgs e)
        {
            // Null unhooks the source's events and unregisters the rename callback, so a disposed
            // source no longer calls in.
            SetDataProvidersSource(null);
        }

        private void OneDriveSetupSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A new PowerWizardSetup on the sheet rebinds the control to its diagram's slicer
                // and provider source while keeping the current display setup. The null last
                // argument selects the overload without an identifier and passes a null frozen
                // source.
                case nameof(IeDriveSetupSheet.PowerWizardSetup):
                    var pwSetup = _eDriveSetupSheet?.PowerWizardSetup as IPWSetup;
                    var pwDiagram = pwSetup?.Diagram;
                    var dataProvidersSource = pwDiagram as IPWDataProvidersSource;
                    SetupControl(pwDiagram?.DataSlicer, _displaySetup, dataProvidersSource, null);
                    break;
            }
        }

        /// <summary>
        /// Opens the modal setup dialog. It snapshots the selected provider IDs and the Overlapped
        /// and ShowGrid flags so a cancel can put them back. Edits apply to the setup while the
        /// dialog is open, and OK keeps them.
        /// </summary>
        private void OnSetupRequested()
        {
            if (_displaySetupControl == null)
            {
                _displaySetupControl = new DisplayDropDownSetupControl(_displaySetup, _dataProvidersSource);
            }

            // The selection is stored as serialized provider IDs rather than object references.
            // OnSetupCancelled resolves them back to providers through DataProviderHelper.
            var formatter = new XmlFormatter();
            var stream = new MemoryStream();
            var dataProviderIDs = DataProviderHelper.GetDataProviderIDs(_displaySetup?.DataProvidersSetup?.SelectedDataProviders);
            formatter.Serialize(stream, dataProviderIDs);

            _dataProvidersStoredState?.Dispose();
            _dataProvidersStoredState = stream;

            // Dereferences _displaySetup directly, so a setup must be attached before the dialog
            // is requested.
            _savedOverlapped = _displaySetup.Overlapped;
            _savedShowGrid = _displaySetup.ShowGrid;
            _displaySetupControl.Restrictions = Restrictions;

            if (_setupForm == null)
            {
                _setupForm = new SetupForm
                {
                    Text = _setupFormCaption,
                    FormBorderStyle = FormBorderStyle.Sizable
                };
            }

            // The setup control is shown inside the form's panel only while the form is open, and
            // detached once ShowDialog returns.
            BaseDropDownControl.ShowOnWindow(_displaySetupControl, _setupForm.SetupPanel);
            var result = _setupForm.ShowDialog();
            BaseDropDownControl.HideDropDownControl(_displaySetupControl, true);
            // Only Cancel restores the snapshot; any other result keeps the edits.
            if (result == DialogResult.Cancel)
            {
                OnSetupCancelled();
            }
        }

        private void OnSetupCancelled()
        {
            // The restore is queued to run later. Its closure reads the snapshot fields at that
            // point, not at the moment of the cancel.
            QueueOnUI(() =>
            {
                var formatter = new XmlFormatter();
                // Rewinds the stream, which Serialize left at its end, before deserializing.
                _dataProvidersStoredState.Position = 0;
                var dataProviderIDs = formatter.Deserialize(_dataProvidersStoredState) as List<string>;
                var selectedDataProviders = _displaySetup?.DataProvidersSetup?.SelectedDataProviders;
                var dataProviders = DataProviderHelper.GetDataProviders(dataProviderIDs);
                // Syncs the live selection to the restored providers, which raises
                // collection-change events and relays out the panes when the selection is
                // observable.
                selectedDataProviders?.SyncRange(dataProviders);
                UpdateDisplayPowerWizardDataProviders();

                // Written back after the selection. If the setup raises PropertyChanged for these,
                // the grid and layout handlers redraw.
                _displaySetup.Overlapped = _savedOverlapped;
                _displaySetup.ShowGrid = _savedShowGrid;
                return;
            });
        }


        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            // true zooms in, false zooms out; nothing happens when display is null.
            display?.ZoomDisplay(false);
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            display?.ZoomDisplay(true);
        }

        private void tsmiDeleteMe_Click(object sender, EventArgs e)
        {
            // Raises the delete request that the context menu's delete item and
            // ISheetComponent.DeleteComponent share.
            FireDeleteRequested();
        }

        private void tsmiRename_Click(object sender, EventArgs e)
        {
            // Prefilled with the current name. On OK the new name is applied, then the control is
            // focused and repainted.
            var inputBoxForm = new ControlRenameInputForm(Resources.IDS_RENAME_PWDISPLAY_CAPTION)
            {
                ControlName = UserName,
            };
            if (inputBoxForm.ShowDialog(this) == DialogResult.OK)
            {
                UserName = inputBoxForm.ControlName;
                Focus();
                Invalidate();
            }

            inputBoxForm.Close();
        }

        private void OnFrozenPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            // The is check also fails on null. Without a frozen source the display counts as
            // running and the zoom buttons are enabled.
            if(_powerWizardFrozen is IPWFrozen && _powerWizardFrozen.Frozen)
            {
                // Frozen: the display is told to stop and both zoom buttons are disabled so the
                // view stays fixed.
                display?.Stopped();
                btnZoomIn.Enabled = btnZoomOut.Enabled = false;
            }
            else
            {
                display?.Started();
                btnZoomIn.Enabled = btnZoomOut.Enabled = true;
            }
        }

        #region IPWDataConsumer

        void IPWDataConsumer.DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
        }

        /// <summary>
        /// Acquisition start: the display is started and its time base is reset.
        /// </summary>
        void IPWDataConsumer.Starting()
        {
            display?.Started();
            display?.ResetDisplayTimes();
        }

        void IPWDataConsumer.Started()
        {
        }

        void IPWDataConsumer.Stopped()
        {
            // Acquisition stop: the display is stopped and its time base is reset.
            display?.Stopped();
            display?.ResetDisplayTimes();
        }

        PWConsumerType IPWDataConsumer.ConsumerType => PWConsumerType.DisplayControl;

        #endregion IPWDataConsumer

        #region SheetComponent overrides

        /// <summary>
        /// Upon assignening the delete event handler, activate also the context menu.
        /// </summary>
        public override event EventHandler DeleteRequested
        {
            // The first subscriber attaches contextMenuStrip to pnlMain, so the delete menu
            // appears only once something listens for delete requests.
            add
            {
                _deleteRequested += value;
                if (_deleteRequested?.GetInvocationList()?.Length == 1)
                {
                    pnlMain.ContextMenuStrip = contextMenuStrip;
                }
            }
            remove
            {
                _deleteRequested -= value;
                if (_deleteRequested?.GetInvocationList()?.Length == 0)
                {
                    pnlMain.ContextMenuStrip = null;
                }
            }
        }

        /// <summary>
        /// A rename updates the display's name, the delete item's text and the setup dialog
        /// caption.
        /// </summary>
        protected override void SetUserNameInternal(string newName)
        {
            display.SetDisplayName(newName);
            SetContextDeleteMeText();
            SetChannelsDialogText();
        }
        #endregion SheetComponent overrides

        #region OptionsMenu

        /// <summary>
        /// Builds the host's options menu from clones of the context menu: available clonable items
        /// and a fresh separator for every separator. Disposed or disposing controls return null.
        /// </summary>
        public override ToolStripItem[] GetDynamicMenu()
        {
            if (IsDisposed || Disposing)
            {
                return null;
            }

            // Refreshes enabled state, restriction IDs and separator visibility before cloning, so
            // the clones reflect current availability.
            UpdateContextMenu();
            SetRestrictionIDs();

            var menuItems = new List<ToolStripItem>();

            for (int i = 0; i < contextMenuStrip.Items.Count; i++)
            {
                if (contextMenuStrip.Items[i] is ClonableToolStripMenuItem item)
                {
                    if (item.Available)
                    {
                        var newMenu = item.Clone();
                        menuItems.Add(newMenu);
                    }
                }
                else if (contextMenuStrip.Items[i] is ToolStripSeparator)
                {
                    menuItems.Add(new ToolStripSeparator());
                }
            }
            return menuItems.ToArray();
        }

        public override void UpdateDynamicMenuStatus()
        {
            UpdateContextMenu();
        }
        #endregion

        #region IPWDisplay implementation

        /// <summary>
        /// Construct runs first so the inner controls exist before Deserialize sets the name and
        /// attaches the setup.
        /// </summary>
        protected PowerWizardDisplayControl(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Construct();

            ((IPWDisplay)this).Deserialize(info, context);
        }
        /// <summary>
        /// Serialization goes through IPWDisplay.Serialize, so both paths write the same three
        /// keys.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ((IPWDisplay)this).Serialize(info, context);
        }

        void IPWDisplay.SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWDisplaySetup displaySetup)
        {
            SetupControl(eDriveSetupSheet, displaySetup);
        }

        /// <summary>
        /// Resolves the slicer and provider source from the sheet's PowerWizardSetup diagram. Each
        /// stays null when the sheet, setup or diagram is missing or of another type.
        /// </summary>
        private void SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWDisplaySetup displaySetup)
        {
            SeteDriveSetupSheet(eDriveSetupSheet);

            var pwSetup = eDriveSetupSheet?.PowerWizardSetup as IPWSetup;
            var pwDiagram = pwSetup?.Diagram;
            var dataProvidersSource = pwDiagram as IPWDataProvidersSource;
            // A missing display setup is replaced with a new default one, so the rest of the
            // control always has a setup after this call.
            if (displaySetup == null)
            {
                displaySetup = new PowerWizardDisplaySetup();
            }
            // The four-argument overload keeps the current identifier, and its null frozen
            // argument detaches any frozen source.
            SetupControl(pwDiagram?.DataSlicer, displaySetup, dataProvidersSource, null);
        }

        void IPWDisplay.Serialize(SerializationInfo info, StreamingContext context)
        {
            // Three values are written: user name, display setup and identifier, each under its
            // ser* key.
            info.AddValue(serUserName, UserName, typeof(string));
            info.AddValue(serDisplaySetup, _displaySetup, typeof(IPWDisplaySetup));
            info.AddValue(serIdentifier, _identifier, typeof(string));
        }

        void IPWDisplay.Deserialize(SerializationInfo info, StreamingContext context)
        {
            // Each value falls back to its current field when the key is missing, so older data
            // without an identifier keeps the current one.
            string userName = Tools.GetValue(info, serUserName, m_strUserName);
            UserName = userName;
            _identifier = Tools.GetValue(info, serIdentifier, _identifier);
            var displaySetup = Tools.GetValue(info, serDisplaySetup, _displaySetup);
            // A null sheet attaches only the setup, with no slicer or source, and leaves
            // _eDriveSetupSheet null so OnDeserialization will reattach.
            SetupControl(null, displaySetup);
        }
        #endregion IPWDisplay implementation

        #region IDeserializationCallback

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // Runs once the object graph is complete and binds to a sheet only if none is attached
            // yet.
            if (_eDriveSetupSheet == null)
            {
                _eDriveSetupSheet = GeteDriveSetupSheet();
                this.SetupControl(_eDriveSetupSheet, _displaySetup);
            }
        }

        private IeDriveSetupSheet GeteDriveSetupSheet()
        {
            // Takes the first sheet of that type the sheet manager returns, or null when there is
            // none.
            var eDriveSetupSheet = ProgramProvider.Program.SheetManager.GetAllOfType<IeDriveSetupSheet>();

            if (eDriveSetupSheet.Count > 0)
            {
                return eDriveSetupSheet[0];
            }

            return null;
        }

        #endregion IDeserializationCallback

        #region Message handlers
        protected override void WndProc(ref Message m)
        {
            // The base handler runs first, so normal activation handling happens before focus is
            // taken.
            base.WndProc(ref m);

            if (m.Msg == WM_MOUSEACTIVATE && !this.Focused)
            {
                Focus();
            }
        }

        #endregion

        #region Restriction Menu

        /// <summary>
        /// Order matters: restriction IDs are tagged before SetContextMenuRestrictions reads the
        /// tags. Delete is enabled from CloseEnabled first, and may then be hidden by restrictions.
        /// </summary>
        private void UpdateContextMenu()
        {
            SetRestrictionIDs();
            tsmiDeleteMe.Enabled = CloseEnabled;
            SetContextMenuRestrictions();
        }

        private void SetRestrictionIDs()
        {
            // The tag is the item's offset from the restrictions base ID in
            // SetRecursiveMenuRestrictions.
            tsmiDeleteMe.Tag = PWMeterRestrictionsID.Delete;
        }

        private void SetContextMenuRestrictions()
        {
            // Without a program, definer mode stays off and no restrictions manager is used.
            var program = ProgramProvider.Program;
            bool definerMode = false;
            IRestrictionsManager localRestrictionsManager = null;
            IRestrictionsID_Callback restrictionsCallback = RestrictionsID_Callback;
            if (program != null)
            {
                definerMode = program.DefinerMode;
                localRestrictionsManager = program.RestrictionsManager;
            }

            bool containsRestrictions = false;
            int restrictionsBaseID = -1;
            if (localRestrictionsManager != null && restrictionsCallback != null)
            {
                containsRestrictions = localRestrictionsManager.ContainsRestrictions;
                // The callback decides this control's base ID. A missing callback or manager
                // leaves the base at -1 before clamping.
                restrictionsBaseID = restrictionsCallback.GetRestrictionsID(this);
            }
            // Negative base IDs are clamped to 0, so the item's tag alone becomes its restriction
            // ID.
            if (restrictionsBaseID < 0)
            {
                restrictionsBaseID = 0;
            }

            SetRecursiveMenuRestrictions(contextMenuStrip.Items, definerMode, localRestrictionsManager, containsRestrictions, restrictionsBaseID);

            // Runs after restrictions, since separator visibility depends on which items the
            // restrictions left available.
            RemoveUnwantedToolStripSeparators(contextMenuStrip.Items);
        }

        /// <summary>
        /// Shows a separator only when the groups directly before and after it each contain an
        /// available item. Example: [A visible, sep1, B hidden, sep2, C visible] hides both
        /// separators, because each one borders the empty group B.
        /// </summary>
        private void RemoveUnwantedToolStripSeparators(ToolStripItemCollection toolStripItemCollection)
        {
            if (toolStripItemCollection == null) { return; }

            ToolStripSeparator lastSeparator = null;
            bool isAvailablePrevGroup = false;
            bool isAvailableCurrGroup = false;

            for (int i = 0; i < toolStripItemCollection.Count; i++)
            {
                var item = toolStripItemCollection[i];
                if (item is ToolStripMenuItem menuItem)
                {
                    // Submenus are cleaned up first, independently of this level.
                    RemoveUnwantedToolStripSeparators(menuItem.DropDownItems);
                }

                if (item is ToolStripSeparator separator)
                {
                    if (lastSeparator != null)
                    {
                        // The previous separator is decided here, once the group that follows it
                        // is complete.
                        lastSeparator.Available = isAvailableCurrGroup && isAvailablePrevGroup;
                    }
                    lastSeparator = separator;
                    isAvailablePrevGroup = isAvailableCurrGroup;
                    isAvailableCurrGroup = false;
                }
                else
                {
                    isAvailableCurrGroup |= item.Available;
                }
            }

            if (lastSeparator != null)
            {
                // The last separator is decided against the items after it, which have been
                // counted by the end of the loop.
                lastSeparator.Available = isAvailableCurrGroup && isAvailablePrevGroup;
            }
        }

        /// <summary>
        /// Walks the menu tree recursively. Each tagged item gets the restriction ID base plus its
        /// tag, and an item is restricted when the manager reports NoRight for that ID.
        /// </summary>
        private void SetRecursiveMenuRestrictions(ToolStripItemCollection toolStripItemCollection, bool bDefinerMode, IRestrictionsManager localRestrictionsManager, bool bContainsRestrictions, int nBaseID)
        {
            if (toolStripItemCollection == null) { return; }

            foreach (ToolStripItem item in toolStripItemCollection)
            {
                if (item is ToolStripMenuItem menuItem)
                {
                    SetRecursiveMenuRestrictions(menuItem.DropDownItems, bDefinerMode, localRestrictionsManager, bContainsRestrictions, nBaseID);
                }

                if (item.Tag != null)
                {
                    bool restricted = localRestrictionsManager.GetRestriction(nBaseID + (int)item.Tag) == RestrictionsType.NoRight;

                    // In definer mode a restricted item stays available but is shaded light gray,
                    // so a definer can still see and use it.
                    bool isEnabled = !restricted || bDefinerMode;
                    item.Available = isEnabled;
                    item.BackColor = restricted ? System.Drawing.Color.LightGray : System.Drawing.Color.Transparent;
                }
            }
        }

        private void SetContextDeleteMeText()
        {
            // Doubles each ampersand, since a single one marks a mnemonic in menu text. "A&B"
            // becomes "A&&B" and displays as "A&B". A null name formats as empty text.
            var rawText = UserName?.Replace("&", "&&");
            tsmiDeleteMe.Text = string.Format(Resources.IDS_CONTEXTMENU_DELETE, rawText);
        }

        private void SetChannelsDialogText()
        {
            var rawText = UserName?.Replace("&", "&&");
            // Same escaping as the delete text. The caption is applied to the setup form only when
            // that form is constructed.
            _setupFormCaption = string.Format(
                Resources.IDS_SETUP_PROPERTIES_CAPTION,
                rawText);
        }

        /// <summary>
        /// Hidden from the property grid. When it is null, SetContextMenuRestrictions uses no
        /// manager and a base ID of 0.
        /// </summary>
        [Browsable(false)]
        public IRestrictionsID_Callback RestrictionsID_Callback { get; set; }

        #endregion

        #region Component Properties

        /// <summary>
        /// The same resource SetIdentifierUI uses as the caption when the identifier is empty.
        /// </summary>
        public static string GetDefaultUserName()
        {
            return Resources.IDS_POWERWIZARDDISPLAY_CAPTION_EMPTY;
        }

        /// <summary>
        /// This and the following display, office and COM members forward straight to
        /// display.Display without caching anything.
        /// </summary>
        bool IDisplayEx.AutoExpandOnRecordingFinished
        {
            get
            {
                return display.Display.AutoExpandOnRecordingFinished;
            }
            set
            {
                display.Display.AutoExpandOnRecordingFinished = value;
            }
        }

        bool IDisplayEx.AutoScaleYAxisOnRecordingFinished
        {
            get
            {
                return display.Display.AutoScaleYAxisOnRecordingFinished;
            }
            set
            {
                display.Display.AutoScaleYAxisOnRecordingFinished = value;
            }
        }

        bool IDisplay.CursorWindowShowing
        {
            get
            {
                return display.Display.CursorWindowShowing;
            }
            set
            {
                display.Display.CursorWindowShowing = value;
            }
        }

        bool IDisplay.StatisticsWindowShowing
        {
            get
            {
                return display.Display.StatisticsWindowShowing;
            }
            set
            {
                display.Display.StatisticsWindowShowing = value;
            }
        }

        /// <summary>
        /// Write-only; the live time value is passed on to the inner display.
        /// </summary>
        double IDisplay.TimeLive
        {
            set
            {
                display.Display.TimeLive = value;
            }
        }

        void IComponentAcquisitionState.SetAcquisitionState(int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            display.Display.SetAcquisitionState(Running, OneShot, Stopping, Paused, Idle);
        }

        bool IDisplay.LoadRecordings(List<string> FileNames, string ReferenceName, bool UseRecordingLayout, ref bool ShowDisplaySetupWarning)
        {
            return display.Display.LoadRecordings(FileNames, ReferenceName, UseRecordingLayout, ref ShowDisplaySetupWarning);
        }

        /// <summary>
        /// Stored on this control only; nothing here reads it.
        /// </summary>
        bool ISheetComponent.IsActive { get; set; }

        bool ISheetComponent.ComponentVisible
        {
            get
            {
                // A null inner display counts as visible: null != false is true.
                return display.Display?.ComponentVisible != false;
            }
            set
            {
                // With no inner display the new value is dropped.
                if (display.Display != null)
                {
                    display.Display.ComponentVisible = value;
                }
            }
        }

        object IComComponent.ComInterface => display.Display.ComInterface;

        IDisplaySettings IOfficeDisplay.GetDefaultDisplaySettings()
        {
            return display.Display.GetDefaultDisplaySettings();
        }

        void IOfficeDisplay.SetPrintDisplaySettings(IDisplaySettings Settings)
        {
            display.Display.SetPrintDisplaySettings(Settings);
        }

        bool IOfficeMetaFile.RenderMetafile(System.Drawing.RectangleF ImageRectangle, System.Drawing.Imaging.Metafile metafile)
        {
            return display.Display.RenderMetafile(ImageRectangle, metafile);
        }

        System.Drawing.SizeF IOfficeMetaFile.SizeInMM => display.Display.SizeInMM;

        OfficeObjectType IOfficeObject.Type => display.Display.Type;

        void ISheetComponent.OpenProperties()
        {
            // Opening properties shows the modal setup dialog with the cancel-restore behavior.
            OnSetupRequested();
        }

        void ISheetComponent.DeleteComponent()
        {
            FireDeleteRequested();
        }

        void IPWDataProvidersRename.UpdateDataProvidersIdentifiers(string previousGroupName, string groupName)
        {
            // Renames the group on the selected providers when the source reports a group rename.
            // Dereferences _displaySetup and its DataProvidersSetup directly.
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_displaySetup.DataProvidersSetup.SelectedDataProviders, previousGroupName, groupName);
        }
        #endregion Component Properties

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns toolTip and contextMenuStrip, because both were
            // constructed with it in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardDisplayControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiDeleteMe = new Perception.Controls.ClonableToolStripMenuItem();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.display = new Perception.PowerWizard.PowerWizardDisplay();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.componentHeader1 = new Perception.Controls.Extended_Controls.Header.ComponentHeader();
            this.contextMenuStrip.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            this.btnZoomIn.Image = global::Perception.PowerWizard.Properties.Resources.dispkey_zoomin_simple_blue_40x20;
            resources.ApplyResources(this.btnZoomIn, "btnZoomIn");
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomOut.Image = global::Perception.PowerWizard.Properties.Resources.dispkey_zoomout_simple_blue_40x20;
            resources.ApplyResources(this.btnZoomOut, "btnZoomOut");
            this.btnZoomOut.Name = "btnZoomOut";
            this.contextMenuStrip.AllowDrop = true;
            this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDeleteMe});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            resources.ApplyResources(this.tsmiDeleteMe, "tsmiDeleteMe");
            this.tsmiDeleteMe.Image = global::Perception.PowerWizard.Properties.Resources.Delete_Icon_16x16;
            this.tsmiDeleteMe.Name = "tsmiDeleteMe";
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Controls.Add(this.display);
            this.pnlMain.Name = "pnlMain";
            resources.ApplyResources(this.display, "display");
            this.display.BackColor = global::System.Drawing.SystemColors.ActiveCaptionText;
            this.display.Name = "display";
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.componentHeader1;
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnZoomIn);
            this.Controls.Add(this.btnZoomOut);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.elementHost1);
            this.Name = "PowerWizardDisplayControl";
            resources.ApplyResources(this, "$this");
            this.contextMenuStrip.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        private ToolTip toolTip;
        /// <summary>
        /// Inner chart control; its Display object backs most of the interface members above.
        /// </summary>
        private PowerWizardDisplay display;
        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnZoomOut;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        /// <summary>
        /// Carries a restriction tag and is cloned into the host's dynamic menu by GetDynamicMenu.
        /// </summary>
        private Perception.Controls.ClonableToolStripMenuItem tsmiDeleteMe;
        /// <summary>
        /// Hosts display and receives the context menu once a delete handler is attached.
        /// </summary>
        private System.Windows.Forms.Panel pnlMain;
        /// <summary>
        /// WinForms host for the WPF ComponentHeader, whose DataContext Construct sets.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Perception.Controls.Extended_Controls.Header.ComponentHeader componentHeader1;

        #endregion Windows Form Designer generated code
    }

}
