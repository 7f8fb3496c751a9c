/*
 * Displays one setpoint collection, picked by identifier from the shared setpoints collection
 * manager, as rows of an efficiency table whose columns come from the selected data providers.
 * Every external source (collection manager, current setpoints, eDrive setup sheet, data provider
 * source, hardware manager, data source manager, preferences) is held through a Set method that
 * unhooks the old object, stores the new one and hooks it; OnDisposed passes null to each of them.
 * Most change notifications end in InitSetpointsUI, which clears and refills the table on the UI
 * queue, and in SetDescriptionUI, which chooses between the table and a message label. The setup
 * dialog first snapshots the identifier and provider selection into an XML stream, so that Cancel
 * can restore them. ISerializable support stores the user name, identifier, provider IDs, the
 * setup sheet and the column widths, and rebinds the control to the sheet when it is read back.
 */
using System;
using Perception.Components;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Perception.Common;
using System.Collections.Generic;
using Perception.SetpointData;
using System.ComponentModel;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System.Windows.Forms.Integration;
using Perception.Common.ExtensionMethods;
using Perception.Core.Property;
using Perception.Core.Extensions;
using System.Threading.Tasks;
using Perception.Win32;
using System.Collections.Specialized;
using Perception.SetpointData.Interfaces;
using Perception.ILO;
using System.Collections.ObjectModel;
using Perception.Interfaces;
using Perception.Core;
using Perception.Controls;
using Perception.Controls.Extended_Controls.Header;
using Perception.Serialization;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    /// <summary>Represents a <see cref="ISetpointTable"/> control.</summary>
    public partial class SetpointTableControl : SheetComponent, ISetpointTable, ISheetComponent, ISerializable, IPWSetpointTableSetup, IPWDataProvidersSetup, ITable, IDeserializationCallback, IRestrictionsID_Callback_Setter, IPWDataProvidersRename
    {
        /// <summary>
        /// Source of every setpoint collection; GetSetpointsByIdentifier searches its Setpoints
        /// list, and its Setpoints property change triggers reselection.
        /// </summary>
        private ISetpointsCollectionManager _setpointsCollectionManager;
        /// <summary>
        /// Collection currently shown; its Setpoints list is hooked for collection changes and each
        /// item for property changes.
        /// </summary>
        private ISetpoints _setpoints;
        private IeDriveSetupSheet _eDriveSetupSheet;
        private IPWDataProvidersSource _dataProvidersSource;
        /// <summary>
        /// Selected data providers, exposed as SelectedDataProviders; any change to it rebuilds the
        /// table through dataProviders_CollectionChanged.
        /// </summary>
        private RangeObservableCollection<IPWDataProvider> _dataProviders = new RangeObservableCollection<IPWDataProvider>();
        /// <summary>
        /// Created lazily by ShowSetpointTableSetupControl and disposed whenever the control is
        /// rebound by SetupControl, so the next dialog uses a fresh one.
        /// </summary>
        private SetpointTableDropDownSetupControl _setpointTableSetup;
        private IPWHardwareManager _powerWizardHardwareManager;
        private IPWDataSourceManager _dataSourceManager;
        /// <summary>
        /// Created on first use and reused for later dialogs.
        /// </summary>
        private SetupForm _setupForm;
        /// <summary>
        /// Derived from the user name by SetChannelsDialogText; it is read only when the setup form
        /// is first created.
        /// </summary>
        private string _setupFormCaption;
        /// <summary>
        /// XML snapshot of identifier and provider selection taken before the setup dialog opens;
        /// read back by OnSetupCancelled.
        /// </summary>
        private MemoryStream _dataProvidersStoredState;
        /// <summary>
        /// Paired by index with _columnNames; both are overwritten by the table on Serialize and
        /// read back on Deserialize.
        /// </summary>
        private List<int> _columnWidths;
        private List<string> _columnNames;
        private HeaderModel _headerModel;
        private HeaderViewModel _headerViewModel;
        /// <summary>
        /// Key compared with ISetpoints.Identifier; null means no collection has been chosen, and
        /// SetDescriptionUI then shows a message instead of the table.
        /// </summary>
        private string _setpointsIdentifier;

        #region Serialization constants

        /// <summary>
        /// Serialization keys; serDataProviderIDs and serDataProvidersSource are only read in
        /// Deserialize, while Serialize writes provider IDs under serDataProviderRenameIDs.
        /// </summary>
        private const string serDataProviderIDs = "SetpointTableControl.DataProviderIDs";
        private const string serDataProviderRenameIDs = "SetpointTableControl.DataProviderRenameIDs";
        private const string sereDriveSetupSheet = "SetpointTableControl.eDriveSetupSheet";
        private const string serUserName = "SetpointTableControl.UserName";
        private const string serDataProvidersSource = "SetpointTableControl.DataProvidersSource";
        private const string serColumnWidths = "SetpointTableControl.ColumnWidths";
        private const string serColumnNames = "SetpointTableControl.ColumnNames";
        private const string serSetpointsIdentifier = "SetpointTableControl.SetpointsIdentifier";

        #endregion Serialization constants

        /// <summary>
        /// Copied onto the setup control each time it is shown.
        /// </summary>
        internal bool SetpointsIdentifierEnabled { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetpointTableControl"/> class.
        /// </summary>
        public SetpointTableControl()
        {
            // Both constructors and the deserializing constructor share Construct, so all hooks
            // are in place before any state is applied.
            Construct();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetpointTableControl"/> class.
        /// </summary>
        /// <param name="userName">The user name.</param>
        public SetpointTableControl(string userName)
        {
            // The user name is applied after Construct has built the controls and the initial
            // selection.
            Construct();
            ((ISheetComponent)this).UserName = userName;
        }

        /// <summary>
        /// Passing null to each Set method unhooks the previous object, so long-lived objects such
        /// as SetpointsCollectionManager.Instance and Preferences.Instance stop holding event
        /// references to this disposed control.
        /// </summary>
        protected override void OnDisposed(object sender, EventArgs e)
        {
            base.OnDisposed(sender, e);

            _dataProviders.CollectionChanged -= dataProviders_CollectionChanged;

            SetPowerWizardHardwareManager(null);
            SetDataSourceManager(null);
            SetDataProvidersSource(null);
            SetSetpointsCollectionManager(null);
            SetSetpoints(null);
            SeteDriveSetupSheet(null);

            // Designer menu handlers, the preferences subscription and the owned setup control and
            // header objects are released after the external sources.
            UnHookUIControls();
            Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
            _setpointTableSetup?.Dispose();
            _setpointTableSetup = null;

            _headerModel?.Dispose();
            _headerModel = null;

            _headerViewModel?.Dispose();
            _headerViewModel = null;
        }

        /// <summary>
        /// Order matters: designer controls must exist before the header is bound, and the
        /// collection manager must be stored before SetIntialSetpoints reads it.
        /// </summary>
        private void Construct()
        {
            InitializeComponent();

            // The designer assigns componentHeader1 as the ElementHost child, so this cast yields
            // that WPF header.
            var header = elementHost1.Child as ComponentHeader;
            // The control itself is passed for several header roles; the header view model becomes
            // the WPF DataContext.
            _headerModel = new HeaderModel(this, this, this, this, null, Resources.SetpointMap_Properties_16x16);
            _headerViewModel = new HeaderViewModel(_headerModel, this, this, this, null);
            header.DataContext = _headerViewModel;

            // ResizeRedraw is turned off, so a resize does not by itself invalidate the whole
            // control; the panel Resize handler lays out the label instead.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            SetSetpointsCollectionManager(SetpointsCollectionManager.Instance);

            // Selects the first available collection through the SetpointsIdentifier setter, which
            // loads and displays it.
            SetIntialSetpoints();

            InitUI();

            // Hooked only after the initial selection, so provider changes made during that
            // selection do not go through this handler.
            _dataProviders.CollectionChanged += dataProviders_CollectionChanged;

            // With both arguments null this only queues a rebuild of the table; no acquisition
            // state is pushed.
            SetupUI(null, null);

            HookUIControls();

            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
        }

        /// <summary>
        /// Does nothing when the manager has no collections; if the first entry is null the
        /// identifier becomes null.
        /// </summary>
        private void SetIntialSetpoints()
        {
            var setpoints = _setpointsCollectionManager.Setpoints;
            if (setpoints != null && setpoints.Count > 0)
            {
                ((IPWSetpointTableSetup)this).SetpointsIdentifier = setpoints[0]?.Identifier;
            }
        }

        /// <summary>
        /// Only the time format preference is handled; the current start time (null with no
        /// setpoints) is passed so the table can reformat its time column.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "SelectedTimeFormat":
                    TimeFormatChanged(_setpoints?.StartTimeUtc);
                    break;
            }
        }

        /// <summary>
        /// The hook and unhook helpers use as-casts, so null or objects without
        /// INotifyPropertyChanged are accepted and simply not subscribed.
        /// </summary>
        private void SetSetpointsCollectionManager(ISetpointsCollectionManager setpointsCollectionManager)
        {
            UnhookSetpointsCollectionManager(_setpointsCollectionManager);
            _setpointsCollectionManager = setpointsCollectionManager;
            HookSetpointsCollectionManager(_setpointsCollectionManager);
        }

        private void SetSetpoints(ISetpoints setpoints)
        {
            UnhookSetpoints(_setpoints);
            _setpoints = setpoints;
            HookSetpoints(_setpoints);
        }

        /// <summary>
        /// The rename callback moves with the event hooks, so only the current source can call
        /// UpdateDataProvidersIdentifiers on this control.
        /// </summary>
        private void SetDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            UnhookDataProvidersSource(_dataProvidersSource);
            _dataProvidersSource?.UnregisterDataProvidersRenameCallback(this);
            _dataProvidersSource = dataProvidersSource;
            HookDataProvidersSource(_dataProvidersSource);
            _dataProvidersSource?.RegisterDataProvidersRenameCallback(this);
        }

        private void SetDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            UnhookDataSourceManager(_dataSourceManager);
            _dataSourceManager = dataSourceManager;
            HookDataSourceManager(_dataSourceManager);
        }

        /// <summary>
        /// Queues the table rebuild; when a hardware manager is given its current acquisition state
        /// is applied as well.
        /// </summary>
        private void SetupUI(IPWDataProvidersSource dataProvidersSource, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(
                () =>
                {
                    InitSetpointsUI();

                    if (powerWizardHardwareManager != null)
                    {
                        SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
                    }
                });
        }

        /// <summary>
        /// Resets the UI to its empty state and sets the texts that depend on the user name.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(
                () =>
                {
                    RemoveAllSetpoints();
                    SetContextDeleteMeText();
                    SetChannelsDialogText();
                    SetDescriptionUI();

                    _headerModel.PropertiesText = Resources.IDS_EPOWER_SETUP_PROPERTIES;
                });
        }

        /// <summary>
        /// Each setpoint is passed through GetTableSetpoint, null entries are dropped, and the
        /// remaining ones go to the table in one call together with the collection start time.
        /// </summary>
        private void AddSetpoints(List<ISetpoint> setpoints)
        {
            List<ISetpoint> tableSetpoints = new List<ISetpoint>();
            foreach (var setpoint in setpoints)
            {
                var tableSetpoint = GetTableSetpoint(setpoint);
                if (tableSetpoint != null)
                {
                    tableSetpoints.Add(tableSetpoint);
                }
            }

            efficiencyTable?.AddSetpoints(_setpoints?.StartTimeUtc, tableSetpoints, true);
        }

        private void Setpoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
        }

        /// <summary>
        /// Uses the same GetTableSetpoint pass as AddSetpoints before the table removes the rows.
        /// </summary>
        private void RemoveSetpoints(List<ISetpoint> setpoints)
        {
            List<ISetpoint> tableSetpoints = new List<ISetpoint>();
            foreach (var setpoint in setpoints)
            {
                var tableSetpoint = GetTableSetpoint(setpoint);
                if (tableSetpoint != null)
                {
                    tableSetpoints.Add(tableSetpoint);
                }
            }

            efficiencyTable?.RemoveSetpoints(tableSetpoints);
        }

        private void RemoveAllSetpoints()
        {
            efficiencyTable?.RemoveAllSetpoints();
        }

        /// <summary>
        /// Returns the same instance it receives. For each selected provider with a non-empty name,
        /// the value stored under that name in the setpoint is added back through
        /// Setpoint.AddValue. Example: providers U1 and I1, with a value only for U1, give one
        /// AddValue call. The cast requires the concrete Setpoint type and throws
        /// InvalidCastException for any other ISetpoint that has a matching value.
        /// </summary>
        private ISetpoint GetTableSetpoint(ISetpoint setpoint)
        {
            if (setpoint == null)
                return null;

            // The collection handler is detached while the read-only view is obtained, so any
            // notification raised during that access does not start a nested rebuild.
            _dataProviders.CollectionChanged -= dataProviders_CollectionChanged;
            var dataProviders = ((IPWDataProvidersSetup)this)?.SelectedDataProviders?.ReadOnlyCollection;
            _dataProviders.CollectionChanged += dataProviders_CollectionChanged;

            if (dataProviders != null)
            {
                foreach (var dataProvider in dataProviders)
                {
                    var channelID = dataProvider?.Name;
                    if (!string.IsNullOrEmpty(channelID))
                    {
                        var tableValue = setpoint[channelID];
                        if (tableValue != null)
                        {
                            ((Setpoint)setpoint).AddValue(tableValue);
                        }
                    }
                }
            }

            return setpoint;
        }


        /// <summary>
        /// Starts from the source's async providers, then adds signal providers and the power
        /// wizard providers of the setpoints manager, and finally appends the MU providers. When
        /// either list is null the other is returned alone, so the result can be null.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAvailableTablePowerWizardDataProviders()
        {
            var dataProviders = _dataProvidersSource?.AvailableAsyncDataProviders;

            dataProviders = DataProviderHelper.AddAvailableSignalDataProviders(_dataProvidersSource, dataProviders);
            dataProviders = DataProviderHelper.AddAvailableAsyncPowerWizardDataProviders(SetpointsCollectionManager.Instance, dataProviders);

            var muProviders = DataProviderHelper.AddAvailableMUDataProviders(_dataProvidersSource?.AvailableSignalDataProviders, dataProviders);
            if (muProviders != null)
            {
                if (dataProviders != null)
                {
                    return new List<IPWDataProvider>(dataProviders.Concat(muProviders));
                }

                return muProviders;
            }

            return dataProviders;
        }

        /// <summary>
        /// StartInMtaAndWait blocks the caller until the list is rebuilt on an MTA thread; syncing
        /// _dataProviders there can raise its CollectionChanged and so rebuild the table.
        /// </summary>
        private void UpdatePowerWizardDataProviders()
        {
            TaskExtension.StartInMtaAndWait(Task.Factory, () =>
            {
                var initialValuedataProviders = GetAvailableTablePowerWizardDataProviders();
                DataProviderHelper.UpdatePowerWizardDataProviders(_dataProviders, initialValuedataProviders);
            });
        }

        /// <summary>
        /// Work is queued to the UI thread. The table is cleared and its columns rebuilt before any
        /// row is added, because GetTableSetpoint and Initialize both depend on the current
        /// provider selection.
        /// </summary>
        private void InitSetpointsUI()
        {
            this.QueueOnUI(() =>
            {
                RemoveAllSetpoints();
                InitSetpointTable();

                if (_setpoints != null)
                {
                    // Copied into a list so that changes to the source collection during the loop
                    // do not break enumeration.
                    var setpoints = new List<ISetpoint>(_setpoints.Setpoints);
                    foreach (var setpoint in setpoints)
                    {
                        (setpoint as INotifyPropertyChanged).HookPropertyChanged(Setpoint_PropertyChanged);
                    }

                    AddSetpoints(setpoints);
                }
            });
        }

        /// <summary>
        /// Columns come from the selected providers; the view passed on can be null if nothing is
        /// selected.
        /// </summary>
        private void InitSetpointTable()
        {
            var dataProviders = ((IPWDataProvidersSetup)this)?.SelectedDataProviders?.ReadOnlyCollection;
            efficiencyTable.Initialize(dataProviders);
        }

        /// <summary>
        /// Derives providers from the value names of the collection matching _setpointsIdentifier.
        /// Names that are not already providers are wrapped in a SetpointValueDataProvider, and
        /// duplicates are skipped using DataProviderComparor(false). With no matching collection
        /// the result is an empty list, never null.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetInitialTableDataProviders(IPWDataProvidersSource dataProvidersSource)
        {
            List<IPWDataProvider> tableDataProviders = new List<IPWDataProvider>();

            var setpoints = GetSetpointsByIdentifier(_setpointsIdentifier);
            if (setpoints != null)
            {
                var setpointChannels = setpoints.ValueNamesProvider.Items;
                foreach (var setpointChannel in setpointChannels)
                {
                    var dataProvider = setpointChannel as IPWDataProvider;
                    if (dataProvider == null)
                    {
                        dataProvider = new SetpointValueDataProvider(setpointChannel.ToString(), string.Empty);
                    }

                    if (!tableDataProviders.Contains(dataProvider, new DataProviderComparor(false)))
                    {
                        tableDataProviders.Add(dataProvider);
                    }
                }
            }

            return tableDataProviders;
        }

        /// <summary>
        /// Empty identifier hides the table and shows a message. A null identifier with the
        /// setpoint manager disabled asks the user to enable loading; any other empty case, such as
        /// an empty string or an enabled manager, asks the user to select a collection.
        /// </summary>
        private void SetDescriptionUI()
        {
            this.InvokeOnUI(() =>
            {
                PropertiesEnabled = true;

                tlpInfo.Visible = false;
                lblType.Text = Properties.Resources.IDS_SETPOINT_TABLE_TYPE_STANDARD;
                lblTypeSetpointCollections.Text = _setpointsIdentifier;


                if (string.IsNullOrEmpty(_setpointsIdentifier))
                {
                    lblDescription.Links.Clear();

                    string strText = Resources.IDS_SETPOINTS_NO_SETPOINTS_AVAILABLE;
                    if (_setpointsIdentifier == null && !Data.SetpointManager.Instance.Enabled)
                    {
                        strText = Resources.IDS_SETPOINTS_NO_SETPOINTS_AVAILABLE;
                        strText += Environment.NewLine;
                        strText += Resources.IDS_SETPOINTS_ENABLE_LOAD;
                    }
                    else
                    {
                        strText = Resources.IDS_SETPOINTS_NO_SETPOINTS_SELECTED;
                        strText += Environment.NewLine;
                        strText += Resources.IDS_SETPOINTS_SELECT;
                    }

                    lblDescription.Text = strText;
                    lblDescription.Visible = true;
                    efficiencyTable.Visible = false;
                }
                else
                {
                    lblDescription.Links.Clear();
                    lblDescription.Text = string.Empty;
                    lblDescription.Visible = false;
                    efficiencyTable.Visible = true;
                }
            });
        }

        /// <summary>
        /// Only forwards restrictions to an existing setup control; ShowSetpointTableSetupControl
        /// copies them again whenever it opens.
        /// </summary>
        protected override void SetReadOnly()
        {
            if (_setpointTableSetup != null)
            {
                _setpointTableSetup.Restrictions = Restrictions;
            }
        }

        private void HookSetpointsCollectionManager(ISetpointsCollectionManager setpointsCollectionManager)
        {
            var notifyPropertyChanged = setpointsCollectionManager as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += OnSetpointsCollectionManagerPropertyChanged;
            }
        }

        private void UnhookSetpointsCollectionManager(ISetpointsCollectionManager setpointsCollectionManager)
        {
            var notifyPropertyChanged = setpointsCollectionManager as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= OnSetpointsCollectionManagerPropertyChanged;
            }
        }

        /// <summary>
        /// Per-item property hooks are added only when the list supports collection notifications,
        /// matching UnhookSetpoints so both subscribe to the same items.
        /// </summary>
        private void HookSetpoints(ISetpoints setpoints)
        {
            var notifyCollectionChanged = setpoints?.Setpoints as INotifyCollectionChanged;
            if (notifyCollectionChanged != null)
            {
                notifyCollectionChanged.CollectionChanged += OnSetpointsChanged;

                foreach (var setpoint in setpoints.Setpoints)
                {
                    (setpoint as INotifyPropertyChanged).HookPropertyChanged(Setpoint_PropertyChanged);
                }
            }
        }

        private void UnhookSetpoints(ISetpoints setpoints)
        {
            var notifyCollectionChanged = setpoints?.Setpoints as INotifyCollectionChanged;
            if (notifyCollectionChanged != null)
            {
                notifyCollectionChanged.CollectionChanged -= OnSetpointsChanged;

                foreach (var setpoint in setpoints.Setpoints)
                {
                    (setpoint as INotifyPropertyChanged).UnhookPropertyChanged(Setpoint_PropertyChanged);
                }
            }
        }
		
		/// <summary>
		/// The Disposing subscription lets the control drop the source as soon as the source goes
		/// away.
		/// </summary>
		private void HookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            var notifyPropertyChanged = dataProvidersSource as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += OnDataProvidersSourcePropertyChanged;
            }

            var disposing = dataProvidersSource as IPWDisposing;
            if (disposing != null)
            {
                disposing.Disposing += OnDataProvidersSourceDisposing;
            }
        }

        private void UnhookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            var notifyPropertyChanged = dataProvidersSource as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= OnDataProvidersSourcePropertyChanged;
            }

            var disposing = dataProvidersSource as IPWDisposing;
            if (disposing != null)
            {
                disposing.Disposing -= OnDataProvidersSourceDisposing;
            }
        }

        private void HookUIControls()
        {
            tsmiDeleteMe.Click += new EventHandler(tsmiDeleteMe_Click);
            tsmiProperties.Click += new EventHandler(tsmiProperties_Click);
            contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);
        }

        /// <summary>
        /// Fresh delegates unsubscribe correctly because delegate equality compares target and
        /// method, not instance.
        /// </summary>
        private void UnHookUIControls()
        {
            tsmiDeleteMe.Click -= new EventHandler(tsmiDeleteMe_Click);
            tsmiProperties.Click -= new EventHandler(tsmiProperties_Click);
            contextMenuStrip.Opening -= new System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);
        }

        private void HookDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            var notifyCollectionChanged = dataSourceManager?.DataSources as INotifyCollectionChanged;
            if (notifyCollectionChanged != null)
            {
                notifyCollectionChanged.CollectionChanged += OnDataSourceManagerCollectionChanged;
            }
        }

        private void UnhookDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            var notifyCollectionChanged = dataSourceManager?.DataSources as INotifyCollectionChanged;
            if (notifyCollectionChanged != null)
            {
                notifyCollectionChanged.CollectionChanged -= OnDataSourceManagerCollectionChanged;
            }
        }

        /// <summary>
        /// On a change of the manager's list, an unset identifier first takes the first
        /// collection's; then the collection is looked up again. If it is the one already shown
        /// nothing happens. If the identifier is no longer found while a collection is shown,
        /// SetAndInitSetpoints(null) clears the display but keeps the identifier.
        /// </summary>
        private void OnSetpointsCollectionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            switch (propertyName)
            {
                case nameof(ISetpointsCollectionManager.Setpoints):
                    if (_setpointsIdentifier == null)
                    {
                        SetIntialSetpoints();
                    }

                    var setpoints = GetSetpointsByIdentifier(_setpointsIdentifier);

                    if (setpoints == _setpoints)
                        break;

                    SetAndInitSetpoints(setpoints);

                    break;
            }
        }

        /// <summary>
        /// Add, Replace and Remove update only the affected rows and keep the per-item property
        /// hooks in step. Move and Reset rebuild the whole table, since a Reset carries no item
        /// lists to unhook or remove individually. The description is refreshed after every action.
        /// </summary>
        private void OnSetpointsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
			switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (e?.NewItems != null)
                        {
                            var setpoints = new List<ISetpoint>();
                            foreach (var item in e.NewItems)
                            {
                                var setpoint = item as ISetpoint;
                                if (setpoint != null)
                                {
                                    setpoints.Add(setpoint);

                                    (setpoint as INotifyPropertyChanged).HookPropertyChanged(Setpoint_PropertyChanged);
                                }
                            }

                            if (setpoints.Count > 0)
                            {
                                AddSetpoints(setpoints);
                            }
                        }
						
					}
                    break;
                case NotifyCollectionChangedAction.Replace:
                    {
                        if (e?.OldItems != null)
                        {
                            var setpoints = new List<ISetpoint>();
                            foreach (var item in e.OldItems)
                            {
                                var setpoint = item as ISetpoint;
                                if (setpoint != null)
                                {
                                    setpoints.Add(setpoint);

                                    (setpoint as INotifyPropertyChanged).UnhookPropertyChanged(Setpoint_PropertyChanged);
                                }
                            }

                            if (setpoints.Count > 0)
                            {
								// Old items are removed before new items are added, so a replaced
								// setpoint does not appear twice.
								RemoveSetpoints(setpoints);
                            }
                        }
                        if (e?.NewItems != null)
                        {
                            var setpoints = new List<ISetpoint>();
                            foreach (var item in e.NewItems)
                            {
                                var setpoint = item as ISetpoint;
                                if (setpoint != null)
                                {
                                    setpoints.Add(setpoint);

                                    (setpoint as INotifyPropertyChanged).HookPropertyChanged(Setpoint_PropertyChanged);
                                }
                            }

                            if (setpoints.Count > 0)
                            {
                                AddSetpoints(setpoints);
                            }
                        }
						
					}
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e?.OldItems != null)
                    {
                        var setpoints = new List<ISetpoint>();
                        foreach (var item in e.OldItems)
                        {
                            var setpoint = item as ISetpoint;
                            if (setpoint != null)
                            {
                                setpoints.Add(setpoint);

                                (setpoint as INotifyPropertyChanged).UnhookPropertyChanged(Setpoint_PropertyChanged);
                            }
                        }

                        if (setpoints.Count > 0)
                        {
                            RemoveSetpoints(setpoints);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    // The full rebuild re-hooks every current item and reloads the provider list.
                    InitSetpointsUI();
                    UpdatePowerWizardDataProviders();
                    break;
            }
			
			// Runs after every action, including actions not listed, so the message label follows
			// whatever the collection now contains.
			SetDescriptionUI();
        }

        /// <summary>
        /// Only the two provider lists trigger a refresh, and none happens while
        /// UpdatePerformanceManager.CurrentAction is non-zero.
        /// </summary>
        private void OnDataProvidersSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			var propertyName = e.PropertyName;
			switch (propertyName)
            {
                case nameof(IPWDataProvidersSource.AvailableAsyncDataProviders):
                case nameof(IPWDataProvidersSource.AvailableSignalDataProviders):
                    if (UpdatePerformanceManager.CurrentAction != 0)
                        return;

                    UpdatePowerWizardDataProviders();
                    break;
            }
        }

        /// <summary>
        /// Setting null unhooks the source and unregisters its rename callback.
        /// </summary>
        private void OnDataProvidersSourceDisposing(object sender, EventArgs e)
        {
            SetDataProvidersSource(null);
        }

        private void OnSetupRequested()
        {
            ShowSetpointTableSetupControl();
        }

        /// <summary>
        /// Opens the modal setup dialog. Before showing it, a temporary SetpointTableControl
        /// receives the current identifier and provider selection, is XML-serialized into a stream
        /// rewound to its start, and is then disposed. The new snapshot replaces and disposes any
        /// previous one, so each cancel restores the state from the most recent opening.
        /// </summary>
        private void ShowSetpointTableSetupControl()
        {
            if (_setpointTableSetup == null)
            {
                _setpointTableSetup = new SetpointTableDropDownSetupControl(this);
            }

            _setpointTableSetup.SetpointsIdentifierEnabled = SetpointsIdentifierEnabled;
            _setpointTableSetup.Restrictions = Restrictions;

            // Store the current setpoints and data providers state in case the users cancels the
            // setup.  If we don't store these and they cancel, then we can get into funny situations
            // are the channel name linkages get out of synch.

            IPWSetpointTableSetup setpointTableSetup = new SetpointTableControl();
            setpointTableSetup.SetpointsIdentifier = ((IPWSetpointTableSetup)this).SetpointsIdentifier;
            setpointTableSetup.DataProvidersSetup.SelectedDataProviders.SyncRange(((IPWSetpointTableSetup)this).DataProvidersSetup.SelectedDataProviders);

            XmlFormatter xmlFormatter = new XmlFormatter();
            MemoryStream dataProviderStateClone = new MemoryStream();
            xmlFormatter.Serialize(dataProviderStateClone, setpointTableSetup);
            dataProviderStateClone.Position = 0;
            (setpointTableSetup as IDisposable)?.Dispose();

            _dataProvidersStoredState?.Dispose();
            _dataProvidersStoredState = dataProviderStateClone;

            // The caption is taken only on first creation; later renames change _setupFormCaption
            // but not the Text of an existing form.
            if (_setupForm == null)
            {
                _setupForm = new SetupForm()
                {
                    Text = _setupFormCaption,
                    FormBorderStyle = FormBorderStyle.Sizable,
                };
            }

            BaseDropDownControl.ShowOnWindow(_setpointTableSetup, _setupForm.SetupPanel);

            // ShowDialog blocks until the dialog closes; the setup control is hidden afterwards
            // whatever the result was.
            var result = _setupForm.ShowDialog();
            BaseDropDownControl.HideDropDownControl(_setpointTableSetup, true);

            if (result == DialogResult.Cancel)
            {
                OnSetupCancelled();
            }
        }

        /// <summary>
        /// Queued to the UI. Reads the snapshot into a new instance, copies its identifier and
        /// provider selection back, disposes it, and resolves the collection again. The identifier
        /// is assigned directly, bypassing the setter, so SetSetpoints is called explicitly and the
        /// UI is refreshed by hand afterwards.
        /// </summary>
        private void OnSetupCancelled()
        {
            this.QueueOnUI(() =>
            {
                XmlFormatter xmlFormatter = new XmlFormatter();
                MemoryStream dataProviderStoredState = _dataProvidersStoredState;
                IPWSetpointTableSetup xmlStoredState = xmlFormatter.Deserialize(dataProviderStoredState) as IPWSetpointTableSetup;

                _setpointsIdentifier = xmlStoredState.SetpointsIdentifier;
                _dataProviders.SyncRange(xmlStoredState.DataProvidersSetup.SelectedDataProviders);
                (xmlStoredState as IDisposable)?.Dispose();
                SetSetpoints(GetSetpointsByIdentifier(_setpointsIdentifier));

                UpdatePowerWizardDataProviders();
                SetDescriptionUI();
                InitSetpointsUI();
            });
        }

        private void tsmiDeleteMe_Click(object sender, EventArgs e)
        {
            FireDeleteRequested();
        }

        private void tsmiProperties_Click(object sender, EventArgs e)
        {
            ShowSetpointTableSetupControl();
        }
		
		private void tsmiRename_Click(object sender, EventArgs e)
        {
            Rename();
        }

        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UpdateContextMenu();
        }

        /// <summary>
        /// The dialog is closed whether the user confirms or not; the name changes only on OK.
        /// </summary>
        private void Rename()
        {
            var renameInput = new ControlRenameInputForm(Properties.Resources.IDS_RENAME_SETPOINTTABLE_CAPTION);
            renameInput.ControlName = ((ISheetComponent)this).UserName;
            if (renameInput.ShowDialog(this) == DialogResult.OK)
            {
                ((ISheetComponent)this).UserName = renameInput.ControlName;
                Focus();
                Invalidate();
            }

            renameInput.Close();
        }

        /// <summary>
        /// Any change to the selected providers changes the table columns, so the table is rebuilt.
        /// </summary>
        private void dataProviders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InitSetpointsUI();
        }

        /// <summary>
        /// Same suppression rule as the provider source handler: no refresh while
        /// UpdatePerformanceManager.CurrentAction is non-zero.
        /// </summary>
        private void OnDataSourceManagerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (UpdatePerformanceManager.CurrentAction != 0)
                return;

            UpdatePowerWizardDataProviders();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// The panel context menu is tied to whether anyone listens for delete requests.
        /// </summary>
        public override event EventHandler DeleteRequested
        {
            add
            {
                _deleteRequested += value;
                // When the first subscriber is added the invocation list has length 1 and the
                // panel gets the context menu.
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
        /// Both helpers read the UserName property rather than newName.
        /// </summary>
        protected override void SetUserNameInternal(string newName)
        {
            SetContextDeleteMeText();
            SetChannelsDialogText();
        }

        /// <summary>
        /// Returns null once the control is disposed or disposing. Menu state is refreshed first;
        /// each clonable item that is still available is cloned, separators become new separators,
        /// and other items are skipped. Example: Delete available and Properties restricted outside
        /// definer mode yields a single cloned Delete item.
        /// </summary>
        public override ToolStripItem[] GetDynamicMenu()
        {
            if (IsDisposed || Disposing)
                return null;

            UpdateContextMenu();

            SetRestrictionIDs();

            List<ToolStripItem> dynamicMenu = new List<ToolStripItem>();
            for (int i = 0; i < contextMenuStrip.Items.Count; i++)
            {
                if (!(contextMenuStrip.Items[i] is ClonableToolStripMenuItem))
                {
                    if (contextMenuStrip.Items[i] is ToolStripSeparator)
                        dynamicMenu.Add(new ToolStripSeparator());

                    continue;
                }

                if (!contextMenuStrip.Items[i].Available)
                    continue;

                ToolStripItem tsmi = ((ClonableToolStripMenuItem)contextMenuStrip.Items[i]).Clone();
                dynamicMenu.Add(tsmi);
            }

            return dynamicMenu.ToArray();
        }

        public override void UpdateDynamicMenuStatus()
        {
            UpdateContextMenu();
        }

        #region Serialization

        /// <summary>
        /// Construct runs before the stored state is applied, so controls and hooks exist when
        /// Deserialize rebinds the control.
        /// </summary>
        protected SetpointTableControl(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Construct();

            ((ISetpointTable)this).Deserialize(info, context);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            ((ISetpointTable)this).Serialize(info, context);
        }

        void ISetpointTable.SetupControl(IeDriveSetupSheet eDriveSetupSheet)
        {
            SetupControl(eDriveSetupSheet);
        }

        /// <summary>
        /// Column names and widths are first read back from the table into the fields, then stored
        /// as two parallel lists.
        /// </summary>
        void ISetpointTable.Serialize(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serUserName, ((ISheetComponent)this).UserName, typeof(string));
            info.AddValue(serSetpointsIdentifier, _setpointsIdentifier, typeof(string));

            var dataProviderRenameIDs = DataProviderHelper.GetDataProviderOrgAndRenameIDs(_dataProviders);
            info.AddValue(serDataProviderRenameIDs, dataProviderRenameIDs, typeof(List<string>));
            info.AddValue(sereDriveSetupSheet, _eDriveSetupSheet, typeof(IeDriveSetupSheet));

            // Add a element for the column widths
            efficiencyTable.GetColumnProps(out _columnNames, out _columnWidths);
            info.AddValue(serColumnWidths, _columnWidths, typeof(List<int>));
            info.AddValue(serColumnNames, _columnNames, typeof(List<string>));
        }

        /// <summary>
        /// Missing user name and identifier keep the current values. Providers come from
        /// serDataProviderIDs when present, otherwise from the rename pairs, and are added to the
        /// existing selection rather than replacing it. The control is then bound to the stored
        /// setup sheet, which may be null.
        /// </summary>
        void ISetpointTable.Deserialize(SerializationInfo info, StreamingContext context)
        {
            string strUserName = Tools.GetValue(info, serUserName, m_strUserName);
            ((ISheetComponent)this).UserName = strUserName;
            _setpointsIdentifier = Tools.GetValue(info, serSetpointsIdentifier, _setpointsIdentifier);

            var dataProviderOrgtIDs = Tools.TryGetValue(info, serDataProviderIDs, new List<string>(), out var orgFound);
            List<IPWDataProvider> dataProviders = null;
            if (orgFound)
            {
                dataProviders = DataProviderHelper.GetDataProviders(dataProviderOrgtIDs);
            }
            else
            {
                var dataProviderRenameIDs = Tools.GetValue(info, serDataProviderRenameIDs, new List<(string, string)>());
                dataProviders = DataProviderHelper.GetDataProvidersByOrgAndRenameId(dataProviderRenameIDs);
            }

            ((IPWDataProvidersSetup)this)?.SelectedDataProviders?.AddRange(dataProviders);

            var eDriveSetupSheet = Tools.GetValue(info, sereDriveSetupSheet, _eDriveSetupSheet);
            if (eDriveSetupSheet == null)
            { 
			var dataProviderSource = Tools.GetValue(info, serDataProvidersSource, _dataProvidersSource);
                var powerWizardDiagram = dataProviderSource as IPWDiagram;
                var powerWizardSetup = powerWizardDiagram?.PowerWizardSetup;
                powerWizardSetup?.Dispose();
            }
            // Widths are matched to names by index. Example: names Time and U1 with widths 80 and
            // 60 give {Time: 80, U1: 60}. Fewer widths than names throws
            // ArgumentOutOfRangeException, and a repeated name keeps its last width.
            _columnWidths = Tools.GetValue(info, serColumnWidths, new List<int>());
            _columnNames = Tools.GetValue(info, serColumnNames, new List<string>());
            var tableWidths = new Dictionary<string, int>();
            for (int i = 0; i < _columnNames.Count; i++)
            {
                tableWidths[_columnNames[i]] = _columnWidths[i];
            }
            efficiencyTable.ColumnWidths = tableWidths;

            SetupControl(eDriveSetupSheet);
        }

        #endregion

        /// <summary>
        /// Runs after the whole graph is deserialized; with no stored sheet the first eDrive setup
        /// sheet of the program is used, and the control is bound again.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_eDriveSetupSheet == null)
            { _eDriveSetupSheet = GeteDriveSetupSheet(); }

            SetupControl(_eDriveSetupSheet);
        }

        /// <summary>
        /// Returns the first sheet of that type, or null when the program has none.
        /// </summary>
        private IeDriveSetupSheet GeteDriveSetupSheet()
        {
            var sheets = ProgramProvider.Program.SheetManager.GetAllOfType<IeDriveSetupSheet>();
            if (sheets.Count > 0)
                return sheets[0];

            return null;
        }

        /// <summary>
        /// Sets the restriction tag, enables items from CloseEnabled and PropertiesEnabled, then
        /// applies restrictions, which may hide items and separators.
        /// </summary>
        private void UpdateContextMenu()
        {
            SetRestrictionIDs();

            tsmiDeleteMe.Enabled = CloseEnabled;

            tsmiProperties.Enabled = PropertiesEnabled;

            SetContextMenuRestrictions();
        }

        /// <summary>
        /// Only the delete item carries a tag, so only it is subject to restrictions;
        /// SetRecursiveMenuRestrictions adds the tag's integer value to the base ID.
        /// </summary>
        private void SetRestrictionIDs()
        {
            tsmiDeleteMe.Tag = SetpointTableRestrictionsID.Delete;
        }

        /// <summary>
        /// Without a program, definer mode is off and no manager is used. The base ID is asked from
        /// the callback only when both the restrictions manager and the callback exist, and a
        /// negative result is clamped to 0.
        /// </summary>
        private void SetContextMenuRestrictions()
        {
            var program = ProgramProvider.Program;
            bool definerMode = false;
            IRestrictionsManager restrictionsManager = null;
            var callback = RestrictionsID_Callback;
            if (program != null)
            {
                definerMode = program.DefinerMode;
                restrictionsManager = program.RestrictionsManager;
            }

            bool hasRestrictions = false;
            int nBaseID = -1;
            if (restrictionsManager != null && callback != null)
            {
                hasRestrictions = restrictionsManager.ContainsRestrictions;
                nBaseID = callback.GetRestrictionsID(this);
            }
            if (nBaseID < 0)
                nBaseID = 0;

            SetRecursiveMenuRestrictions(contextMenuStrip.Items, definerMode, restrictionsManager, hasRestrictions, nBaseID);

            RemoveUnwantedToolStripSeparators(contextMenuStrip.Items);
        }

        /// <summary>
        /// Recurses into submenus first. A separator stays available only if at least one available
        /// item lies between it and the previous separator (or the start) and at least one lies
        /// after it before the next separator (or the end). Example: Delete available, separator,
        /// Properties hidden gives a hidden separator, because nothing available follows it.
        /// </summary>
        private void RemoveUnwantedToolStripSeparators(ToolStripItemCollection toolStripItemCollection)
        {
            if (toolStripItemCollection == null)
                return;

            ToolStripSeparator previousToolStripSeparator = null;
            bool previousSeparatorAvailable = false;
            bool hasAvailable = false;

            for (int i = 0; i < toolStripItemCollection.Count; i++)
            {
                ToolStripItem toolStripItem = toolStripItemCollection[i];

                ToolStripMenuItem toolStripMenuItem = toolStripItem as ToolStripMenuItem;
                if (toolStripMenuItem != null)
                {
                    RemoveUnwantedToolStripSeparators(toolStripMenuItem.DropDownItems);
                }

                ToolStripSeparator toolStripSeparator = toolStripItem as ToolStripSeparator;
                if (toolStripSeparator != null)
                {
                    if (previousToolStripSeparator != null)
                    {
                        // A separator is only decided once the next separator is reached, when the
                        // items on both of its sides are known.
                        previousToolStripSeparator.Available = hasAvailable && previousSeparatorAvailable;
                    }

                    previousToolStripSeparator = toolStripSeparator;
                    previousSeparatorAvailable = hasAvailable;
                    hasAvailable = false;
                }
                else
                {
                    hasAvailable |= toolStripItem.Available;
                }
            }

            if (previousToolStripSeparator != null)
            {
                previousToolStripSeparator.Available = hasAvailable && previousSeparatorAvailable;
            }
        }

        /// <summary>
        /// Depth-first over all menu levels. A tagged item is allowed when the restriction at base
        /// ID plus tag is None; outside definer mode a restricted item is hidden, while in definer
        /// mode it stays visible with a light gray background. Example: base 100 and tag value k
        /// look up restriction 100 + k.
        /// </summary>
        private void SetRecursiveMenuRestrictions(ToolStripItemCollection toolStripItemCollection, bool bDefinerMode, IRestrictionsManager localRestrictionsManager, bool bContainsRestrictions, int nBaseID)
        {
            if (toolStripItemCollection == null)
                return;

            foreach (ToolStripItem toolStripItem in toolStripItemCollection)
            {
                ToolStripMenuItem toolStripMenuItem = toolStripItem as ToolStripMenuItem;
                if (toolStripMenuItem != null)
                {
                    SetRecursiveMenuRestrictions(toolStripMenuItem.DropDownItems, bDefinerMode, localRestrictionsManager, bContainsRestrictions, nBaseID);
                }

                if (toolStripItem.Tag != null)
                {
                    bool bAvailable = localRestrictionsManager.GetRestriction(nBaseID + (int)toolStripItem.Tag) == RestrictionsType.None;

                    bool bVisible = (bAvailable || bDefinerMode);
                    toolStripItem.Available = bVisible;
                    toolStripItem.BackColor = bAvailable ? System.Drawing.Color.Transparent : System.Drawing.Color.LightGray;
                }
            }
        }

        private void SetContextDeleteMeText()
        {
            // In menu text a single ampersand marks a mnemonic; doubling it shows the name
            // literally, so A&B becomes A&&B and is displayed as A&B.
            string deleteText = ((ISheetComponent)this).UserName?.Replace("&", "&&");
            tsmiDeleteMe.Text = string.Format(Resources.IDS_CONTEXTMENU_DELETE, deleteText);
        }

        private void SetChannelsDialogText()
        {
            string name = ((ISheetComponent)this).UserName?.Replace("&", "&&");
            _setupFormCaption = string.Format(Resources.IDS_SETUP_PROPERTIES_CAPTION, name);
        }

        [System.ComponentModel.Browsable(false)]
        public IRestrictionsID_Callback RestrictionsID_Callback { get; set; }

        public static string GetDefaultUserName()
        {
            return Properties.Resources.IDS_DEFAULT_SETPOINTTABLE_NAME;
        }

        /// <summary>
        /// The control is its own provider setup, so the setup interfaces and this control share
        /// one _dataProviders list.
        /// </summary>
        IPWDataProvidersSetup IPWSetpointTableSetup.DataProvidersSetup => this;

        /// <summary>
        /// Assigning the current value does nothing (ordinal comparison). Otherwise the collection
        /// is resolved and displayed before the change is announced. If no collection matches, the
        /// new identifier is kept and the shown setpoints are cleared.
        /// </summary>
        string IPWSetpointTableSetup.SetpointsIdentifier
        {
            get => _setpointsIdentifier;
            set
            {
                if (string.Equals(_setpointsIdentifier, value))
                    return;

                _setpointsIdentifier = value;
                SetAndInitSetpoints(GetSetpointsByIdentifier(_setpointsIdentifier));

                NotifyPropertyChanged(nameof(IPWSetpointTableSetup.SetpointsIdentifier));
            }
        }

        RangeObservableCollection<IPWDataProvider> IPWDataProvidersSetup.SelectedDataProviders => _dataProviders;

        public void TimeFormatChanged(DateTime? startTimeUtc)
        {
            efficiencyTable.TimeFormatChanged(startTimeUtc);
        }

        /// <summary>
        /// Replaces the selection with providers built from the value names of the selected
        /// collection; the sync runs between SuspendNotifications and ResumeNotifications of the
        /// collection.
        /// </summary>
        void IPWDataProvidersSetup.SetInitialDataProviders()
        {
            var initialValuedataProviders = GetInitialTableDataProviders(_dataProvidersSource);
            if (initialValuedataProviders != null)
            {
                _dataProviders.SuspendNotifications();
                _dataProviders.SyncRange(initialValuedataProviders);
                _dataProviders.ResumeNotifications();
            }
        }

        public IUserTable UserTable => ((ITable)efficiencyTable).UserTable;

        /// <summary>
        /// Keeps the description label centred with at least a 10 pixel margin, width capped at 396
        /// and height about 396 x 160 divided by the width. Example: a 300 x 400 panel gives width
        /// 280, height min(380, 63360 / 280 = 226) = 226, left 10, top 87. Panels of 20 pixels or
        /// less in either direction are skipped, which also keeps the divisor positive.
        /// </summary>
        private void SetpointTableControl_Resize(object sender, EventArgs e)
        {
            if (pnlMain.Width <= 20 || pnlMain.Height <= 20)
                return;

            int nMaxWidth = 396;
            int nMaxHeight = 160;

            lblDescription.Width = Math.Min((pnlMain.Width - 20), nMaxWidth);
            lblDescription.Height = Math.Min((pnlMain.Height - 20), nMaxHeight*nMaxWidth/lblDescription.Width);

            lblDescription.Left = (pnlMain.Width - lblDescription.Width) / 2;
            lblDescription.Top = (pnlMain.Height - lblDescription.Height) / 2;
        }

        /// <summary>
        /// Follows sheet, PowerWizardSetup, then hardware manager, data source manager and diagram;
        /// any null link makes the later values null, so the control is unbound from them.
        /// </summary>
        private void SetupControl(IeDriveSetupSheet eDriveSetupSheet)
        {
            SeteDriveSetupSheet(eDriveSetupSheet);
            var powerWizardSetup = eDriveSetupSheet?.PowerWizardSetup as IPWSetup;
            var powerWizardHardwareManager = powerWizardSetup?.PowerWizardHardwareManager;
            SetPowerWizardHardwareManager(powerWizardHardwareManager);

            var powerWizardDataSourceManager = powerWizardSetup?.PowerWizardDataSourceManager;
            SetDataSourceManager(powerWizardDataSourceManager);

            var powerWizardDiagram = powerWizardSetup?.Diagram;
            var dataProvidersSource = powerWizardDiagram as IPWDataProvidersSource;
            SetupControl(dataProvidersSource);
        }

        /// <summary>
        /// Binds the provider source, reloads providers, drops the setup control so the next dialog
        /// is created fresh, and queues the UI rebuild with the current acquisition state.
        /// </summary>
        private void SetupControl(IPWDataProvidersSource dataProvidersSource)
        {
            SetDataProvidersSource(dataProvidersSource);
            UpdatePowerWizardDataProviders();

            _setpointTableSetup?.Dispose();
            _setpointTableSetup = null;

            SetupUI(_dataProvidersSource, _powerWizardHardwareManager);
        }

        private void SeteDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            UnhookeDriveSetupSheet(_eDriveSetupSheet);
            _eDriveSetupSheet = eDriveSetupSheet;
            HookeDriveSetupSheet(_eDriveSetupSheet);
        }

        private void HookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            var notifyPropertyChanged = eDriveSetupSheet as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += OneDriveSetupSheet_PropertyChanged;
            }
        }

        private void UnhookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            var notifyPropertyChanged = eDriveSetupSheet as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= OneDriveSetupSheet_PropertyChanged;
            }
        }

        /// <summary>
        /// Only the provider source is rebound when the sheet's setup changes; the hardware manager
        /// and data source manager stay as they were.
        /// </summary>
        private void OneDriveSetupSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			var propertyName = e.PropertyName;
            switch (propertyName)
            {
                case nameof(IeDriveSetupSheet.PowerWizardSetup):
                    var powerWizardSetup = _eDriveSetupSheet?.PowerWizardSetup as IPWSetup;
                    var powerWizardDiagram = powerWizardSetup?.Diagram;
                    var dataProvidersSource = powerWizardDiagram as IPWDataProvidersSource;
                    SetupControl(dataProvidersSource);
                    break;
            }
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			var propertyName = e.PropertyName;
			switch (propertyName)
            {
                case nameof(IPWHardwareManager.AcquisitionState):
                    // The sender is used rather than the stored field to read the new state.
                    var powerWizardHardwareManager = sender as IPWHardwareManager;
                    if (powerWizardHardwareManager != null)
                    {
                        SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
                    }

                    break;
            }
        }

        private void SetAcquisitionStateUI(PWAcquisitionState value)
        {
            this.InvokeOnUI(() =>
            {
            });
        }

        /// <summary>
        /// Swaps the hooked collection. A non-null collection also sets the identifier, while null
        /// keeps it, so a vanished collection stays selected by name. The table, description and
        /// provider list are then refreshed.
        /// </summary>
        internal void SetAndInitSetpoints(ISetpoints setpoints)
        {
            SetSetpoints(setpoints);

            if (setpoints != null)
            {
                _setpointsIdentifier = setpoints.Identifier;
            }

            InitSetpointsUI();
            SetDescriptionUI();
            UpdatePowerWizardDataProviders();
        }

        internal bool EditMode
        {
            get => efficiencyTable.EditMode;
            set => efficiencyTable.EditMode = value;
        }

        /// <summary>
        /// Linear search returning the first collection whose identifier is equal by ordinal
        /// comparison; a null identifier matches a collection whose Identifier is null.
        /// </summary>
        private ISetpoints GetSetpointsByIdentifier(string setpointsIdentifier)
        {
            var setpoints = _setpointsCollectionManager?.Setpoints;
            if (setpoints != null && setpoints.Count > 0)
            {
                foreach (var set in setpoints)
                {
                    if (string.Equals(set.Identifier, setpointsIdentifier))
                        return set;
                }
            }

            return null;
        }

        #region IPowerWizardContextMenu properties

        /// <summary>
        /// Opens the same setup dialog as the Properties menu item.
        /// </summary>
        public override void OpenProperties()
        {
            OnSetupRequested();
        }

        #endregion IPowerWizardContextMenu properties

        /// <summary>
        /// Called through the rename callback registered in SetDataProvidersSource; it updates the
        /// group part of the selected providers' identifiers.
        /// </summary>
        void IPWDataProvidersRename.UpdateDataProvidersIdentifiers(string previousGroupName, string groupName)
        {
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_dataProviders, previousGroupName, groupName);
        }
    }
}
