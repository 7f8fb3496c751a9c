/*
 * Hosts a grid of meter values together with a WPF header, a time-link selector and buttons to add
 * an empty meter, insert a header or delete or clear the active meter. A meter setup, a
 * data-providers source, a data-source manager and an eDrive setup sheet are attached through Set*
 * methods that unhook the old object before hooking the new one, so their change events lead back
 * into UpdateMeterPowerWizardDataProviders or the linked display name. Each SetupControl call
 * builds a new DataAverager and passes it, with the setup, to the values control. Opening
 * properties snapshots the selected provider IDs and the style settings, and cancelling restores
 * them. Serialization stores the user name, the meter setup and the identifier, and a deserialized
 * setup is applied at once or, during an UpdatePerformanceManager action, when that action ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Controls;
using Perception.Controls.Extended_Controls.Header;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.DataSrc.Core;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Serialization;
using Perception.Sheets;
using Perception.SpectralDisplay.Data.Base;
using Perception.Core.ExtensionMethods;
using static Perception.Common.UpdatePerformanceManager;
using static Perception.PowerWizard.DataProviderDropDownSetupControl;

namespace Perception.PowerWizard
{
    public partial class PowerWizardMeterControl : LinkedSheetComponent, IPWMeter, ISheetComponent, ISerializable, IDeserializationCallback, IRestrictionsID_Callback_Setter, IPWDataProvidersRename
    {
        /// <summary>
        /// Hidden from the property grid; SetContextMenuRestrictions asks it for this component's
        /// base restriction ID, and while it is null the base ID used is 0.
        /// </summary>
        [Browsable(false)]
        public IRestrictionsID_Callback RestrictionsID_Callback { get; set; }
        /// <summary>
        /// Read only when the properties setup control is first created, so a change takes effect
        /// once SetupControl has disposed the cached setup control.
        /// </summary>
        internal bool ShowLinkSetting { get; set; } = true;

        #region Private variables

        /// <summary>
        /// Created lazily by OnSetupRequested and reused for later openings; each SetupControl
        /// disposes it so the next dialog is built against the new setup.
        /// </summary>
        private DataProviderDropDownSetupControl _meterSetupControl;

        /// <summary>
        /// Together with _dataSourceManager this decides which providers
        /// GetAvailableMeterPowerWizardDataProviders reports as available.
        /// </summary>
        private IPWDataProvidersSource _dataProvidersSource;
        private IPWDataSourceManager _dataSourceManager;

        /// <summary>
        /// The setup being shown; its SelectedDataProviders list decides which meters appear and in
        /// what order.
        /// </summary>
        private IPWMeterSetup _meterSetup;

        /// <summary>
        /// Owned by this control: it is replaced on every SetupControl call and disposed in
        /// OnDisposed, and its Settings follow Preferences.AveragerSettings.
        /// </summary>
        private IPWDataAverager _averager;

        private IeDriveSetupSheet _eDriveSetupSheet;

        /// <summary>
        /// The child whose tooltip the header mouse-move handler showed, kept so that tooltip can
        /// be hidden again.
        /// </summary>
        private Control _currentToolTipControl;
        /// <summary>
        /// Built on the first opening and reused; _setupFormCaption holds the caption so it can be
        /// applied whether or not the form exists yet.
        /// </summary>
        private SetupForm _setupForm;
        private string _setupFormCaption;

        /// <summary>
        /// An empty identifier makes SetIdentifierUI use the empty caption instead of the formatted
        /// one.
        /// </summary>
        private string _identifier = string.Empty;

        /// <summary>
        /// Snapshot taken by OnSetupRequested when the properties dialog opens and read back by
        /// OnSetupCancelled if the user cancels.
        /// </summary>
        private MemoryStream _dataProvidersStoredState;
        private PWMeterStyles _savedMeterStyle;
        private int _savedNrOfColumns;
        private bool _savedShowAll;
        private string _savedLinkedDisplayName;

        /// <summary>
        /// Kept so UpdateDeserialized can call SetupControl again with the same slicer and frozen
        /// state.
        /// </summary>
        private IPWDataSlicer _dataSlicer;
        private IPWFrozen _powerWizardFrozen;

        private HeaderModel _headerModel;
        private HeaderViewModel _headerViewModel;
        private ComponentHeader _header;

        /// <summary>
        /// Keys under which Serialize writes and Deserialize reads; changing one would stop values
        /// stored under the old string from being matched.
        /// </summary>
        private const string serMeterSetup = "PowerWizardMeterControl.MeterSetup";
        private const string serUserName = "PowerWizardMeterControl.UserName";
        private const string serIdentifier = "SetpointTableControl.Identifier";

        /// <summary>
        /// A setup read by Deserialize but not applied yet; UpdateDeserialized consumes it and
        /// resets it to null.
        /// </summary>
        private IPWMeterSetup _meterSetupDeserialized;
        /// <summary>
        /// Linked display name from the deserialized setup, pushed into timeLinkControl by
        /// OnDeserialization.
        /// </summary>
        private string reloadedLinkedDisplay = string.Empty;
        #endregion

        #region Construction

        /// <summary>
        /// Construct must come first because it creates the child controls that every later step
        /// uses.
        /// </summary>
        public PowerWizardMeterControl()
        {
            Construct();
            CreateLinkedItemMenuInternal();
        }

        /// <summary>
        /// Same as the default constructor, but also assigns the given user name through the
        /// ISheetComponent interface.
        /// </summary>
        public PowerWizardMeterControl(string userName)
        {
            Construct();
            ((ISheetComponent)this).UserName = userName;
            CreateLinkedItemMenuInternal();
        }

        /// <summary>
        /// Program-wide and Preferences subscriptions are removed first so this disposed control is
        /// no longer called back. Passing null to each setter unhooks the object currently held
        /// before the reference is dropped.
        /// </summary>
        protected override void OnDisposed(object sender, EventArgs e)
        {
            ProgramProvider.Program.ComponentManager.ItemRemoved -= this.ComponentManager_ItemRemoved;
            UnHookUIControls();
            Perception.Core.Property.PropertyChanged.UnhookPropertyChanged(timeLinkControl, OnTimeLinkChanged);
            Perception.Core.Property.PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
            SeteDriveSetupSheet(null);
            SetDataProvidersSource(null);
            SetPowerWizardMeterSetup(null);
            SetDataSourceManager(null);
            _meterSetupControl?.Dispose();
            _meterSetupControl = null;
            _averager?.Dispose();
            _averager = null;
            _header?.Dispose();
            _header = null;
            _headerModel?.Dispose();
            _headerModel = null;
            _headerViewModel?.Dispose();
            _headerViewModel = null;
            _powerWizardFrozen = null;
            _dataSlicer = null;
            base.OnDisposed(sender, e);
        }

        /// <summary>
        /// Stores the slicer and frozen state for UpdateDeserialized, then gives the values control
        /// a fresh averager. The setup, source and manager are hooked before
        /// UpdateMeterPowerWizardDataProviders because it reads all three. The cached setup control
        /// is dropped so the next properties dialog uses the new setup, and SetupUI runs last.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWMeterSetup meterSetup, IPWDataProvidersSource dataProvidersSource, IPWFrozen powerWizardFrozen,
            IPWDataSourceManager dataSourceManager)
        {
            _dataSlicer = dataSlicer;
            _powerWizardFrozen = powerWizardFrozen;
            _averager?.Dispose();
            _averager = new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings);
            powerWizardMeterValuesControl.SetupControl(_averager, meterSetup, dataProvidersSource, _identifier, powerWizardFrozen, false);
            SetPowerWizardMeterSetup(meterSetup);
            SetDataProvidersSource(dataProvidersSource);
            SetDataSourceManager(dataSourceManager);
            UpdateMeterPowerWizardDataProviders();
            _meterSetupControl?.Dispose();
            _meterSetupControl = null;
            SetupUI(_meterSetup);
        }

        /// <summary>
        /// Unlike the other overload, it leaves _dataSlicer and _powerWizardFrozen unchanged and
        /// clears the data-source manager, so only the source's async and signal providers count as
        /// available. It also sets the caption identifier.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWMeterSetup meterSetup, IPWDataProvidersSource dataProvidersSource, string identifier, IPWFrozen powerWizardFrozen)
        {
            _averager?.Dispose();
            _averager = new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings);
            powerWizardMeterValuesControl.SetupControl(_averager, meterSetup, dataProvidersSource, identifier, powerWizardFrozen, false);
            SetPowerWizardMeterSetup(meterSetup);
            SetDataProvidersSource(dataProvidersSource);
            SetDataSourceManager(null);
            UpdateMeterPowerWizardDataProviders();
            _meterSetupControl?.Dispose();
            _meterSetupControl = null;
            SetIdentifier(identifier);
            SetupUI(_meterSetup);
        }

        /// <summary>
        /// Updates both this control's caption and the identifier held by the values control.
        /// </summary>
        internal void UpdateIdentifier(string identifier)
        {
            SetIdentifier(identifier);
            powerWizardMeterValuesControl.UpdateIdentifier(identifier);
        }

        /// <summary>
        /// InitializeComponent must run before the component link, the header and the hooks, since
        /// all of them use designer-created controls.
        /// </summary>
        private void Construct()
        {
            InitializeComponent();

            InjectComponentLink(new ComponentLink(timeLinkControl, string.Empty, GetLinkedUserName, CheckName));
            Perception.Core.Property.PropertyChanged.HookPropertyChanged(timeLinkControl, OnTimeLinkChanged);
            // While an UpdatePerformanceManager action is running, applying a deserialized setup
            // is put off until EndDeferUpdates fires.
            if (CurrentAction != UpdatePerformanceManager.Action.None)
            {
                EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
            }

            // The designer places the WPF ComponentHeader inside elementHost1, so it is taken back
            // from there rather than created here.
            _header = this.elementHost1.Child as ComponentHeader;
            // This control fills several roles of the header model, including the close role
            // through ISheetComponentClose.
            _headerModel = new HeaderModel(this, (ISheetComponentClose)this, this, this, this, Resources.Meter_Properties_16x16);
            _headerViewModel = new HeaderViewModel(_headerModel, this, this, this, null);
            _header.DataContext = _headerViewModel;

            base.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            powerWizardMeterValuesControl.ShowActiveMeter = true;
            InitUI();
            SetPowerWizardMeterSetup(null);
            SetDataProvidersSource(null);
            SetDataSourceManager(null);
            // The program's component manager is used only outside design mode.
            if (!IsInDesignMode)
            {
                ProgramProvider.Program.ComponentManager.ItemRemoved += this.ComponentManager_ItemRemoved;
            }
            Perception.Core.Property.PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
            HookUIControls();
        }

        /// <summary>
        /// EndDeferUpdates may fire while other actions are still pending; only when CurrentAction
        /// is None does the handler unsubscribe itself and apply the deserialized setup.
        /// </summary>
        private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            if (CurrentAction == UpdatePerformanceManager.Action.None)
            {
                EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;
                UpdateDeserialized();
            }
        }

        /// <summary>
        /// DesignMode alone misses controls nested inside a designer, so the LicenseManager usage
        /// mode is checked as well.
        /// </summary>
        private bool IsInDesignMode
        {
            get
            {
                if (DesignMode)
                {
                    return true;
                }
                // In case we are inside in a Visual Studio Designer
                // (e.g. the ones used to display controls with specialized content, such as charting controls).
                return (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
            }
        }

        private void SetIdentifier(string identifier)
        {
            _identifier = identifier;
            SetIdentifierUI(identifier);
        }

        private void SetIdentifierUI(string identifier)
        {
            // Runs on the UI thread because setting UserName and the form caption touches
            // controls. For example, identifier "2" gives IDS_POWERWIZARDMETER_CAPTION with "2"
            // substituted, and null or empty gives IDS_POWERWIZARDMETER_CAPTION_EMPTY.
            this.InvokeOnUI(() =>
            {
                _identifier = identifier;

                string name = Resources.IDS_POWERWIZARDMETER_CAPTION_EMPTY;
                if (!string.IsNullOrEmpty(_identifier))
                {
                    name = string.Format(Resources.IDS_POWERWIZARDMETER_CAPTION, _identifier);
                }
                UserName = name;
                SetChannelsDialogText();
            });
        }

        /// <summary>
        /// Unhooking before the swap keeps property changes of the old setup from reaching this
        /// control.
        /// </summary>
        private void SetPowerWizardMeterSetup(IPWMeterSetup meterSetup)
        {
            UnhookMeterSetup(_meterSetup);
            _meterSetup = meterSetup;
            HookMeterSetup(_meterSetup);
        }

        /// <summary>
        /// Besides the event hooks, this moves the rename callback registration from the old source
        /// to the new one.
        /// </summary>
        private void SetDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            UnhookDataProvidersSource(_dataProvidersSource);
            _dataProvidersSource?.UnregisterDataProvidersRenameCallback(this);
            _dataProvidersSource = dataProvidersSource;
            HookDataProvidersSource(_dataProvidersSource);
            _dataProvidersSource?.RegisterDataProvidersRenameCallback(this);
        }

        /// <summary>
        /// Returning early for the same instance avoids adding OnDataSourceManagerCollectionChanged
        /// a second time.
        /// </summary>
        private void SetDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            if (dataSourceManager == _dataSourceManager)
            {
                return;
            }

            UnhookDataSourceManager(_dataSourceManager);
            _dataSourceManager = dataSourceManager;
            HookDataSourceManager(_dataSourceManager);
        }

        /// <summary>
        /// The whole control is disabled while there is no setup, and the setup's linked display
        /// name is copied into LinkedDisplayName.
        /// </summary>
        private void SetupUI(IPWMeterSetup powerWizardMeterSetup)
        {
            this.InvokeOnUI(() =>
            {
                this.Enabled = powerWizardMeterSetup != null;
                SetActiveMeterPropertiesUI(powerWizardMeterValuesControl?.ActiveMeter);
                LinkedDisplayName = powerWizardMeterSetup?.LinkedDisplayName;
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                powerWizardMeterValuesControl.BackColor = ColorHelper.SELDAVIK_NEUTRAL_GRAY;
                powerWizardMeterValuesControl.MetersBackColor = ColorHelper.SELDAVIK_BABY_BLUE;
                _headerModel.PropertiesText = Resources.IDS_EPOWER_SETUP_PROPERTIES;

                toolTip.SetToolTip(btnAddEmptyMeter, Resources.IDS_TOOLTIP_METER_ADD_EMPTY);
                toolTip.SetToolTip(btnInsertHeader, Resources.IDS_TOOLTIP_METER_ADD_HEADER);
            });
        }

        /// <summary>
        /// The delete button needs both an active meter and read-write access. The tooltip reads
        /// "clear" when the active meter is a PowerWizardMeter and "delete" otherwise.
        /// </summary>
        private void SetActiveMeterPropertiesUI(PowerWizardMeterBase activeMeter)
        {
            this.InvokeOnUI(() =>
            {
                btnDelete.Enabled = activeMeter != null && IsReadWrite();

                if(activeMeter is PowerWizardMeter)
                    toolTip.SetToolTip(btnDelete, Resources.IDS_TOOLTIP_METER_CLEAR);
                else
                    toolTip.SetToolTip(btnDelete, Resources.IDS_TOOLTIP_METER_DELETE);
            });
        }

        private void SeteDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            UnhookeDriveSetupSheet(_eDriveSetupSheet);
            _eDriveSetupSheet = eDriveSetupSheet;
            HookeDriveSetupSheet(_eDriveSetupSheet);
        }

        /// <summary>
        /// Recomputes the available providers and lets DataProviderHelper reconcile the selected
        /// list with them; this is called after the setup, source or manager changes.
        /// </summary>
        private void UpdateMeterPowerWizardDataProviders()
        {
            var availableDataProviders = GetAvailableMeterPowerWizardDataProviders();
            DataProviderHelper.UpdatePowerWizardDataProviders(_meterSetup?.DataProvidersSetup?.SelectedDataProviders, availableDataProviders);
        }

        /// <summary>
        /// Starts from the source's async providers, which are null when there is no source, then
        /// adds signal providers from the source and providers from the manager's active data
        /// sources.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAvailableMeterPowerWizardDataProviders()
        {
            var availableDataProviders = _dataProvidersSource?.AvailableAsyncDataProviders;
            availableDataProviders = DataProviderHelper.AddAvailableSignalDataProviders(_dataProvidersSource, availableDataProviders);
            availableDataProviders = DataProviderHelper.AddAvailableActiveDatasourcesDataProviders(_dataSourceManager, availableDataProviders);
            return availableDataProviders;
        }

        /// <summary>
        /// Once the source is disposing, it is detached so no events or rename callbacks are left
        /// on it.
        /// </summary>
        private void OnDataProvidersSourceDisposing(object sender, EventArgs e)
        {
            SetDataProvidersSource(null);
        }

        /// <summary>
        /// Here btnDelete follows only the read-write state; SetActiveMeterPropertiesUI also
        /// requires an active meter when the active meter changes.
        /// </summary>
        protected override void SetReadOnly()
        {
            if (_meterSetupControl != null)
            {
                _meterSetupControl.Restrictions = Restrictions;
            }

            btnAddEmptyMeter.Enabled = IsReadWrite();
            btnInsertHeader.Enabled = IsReadWrite();
            btnDelete.Enabled = IsReadWrite();
            powerWizardMeterValuesControl.SetReadOnly(IsReadWrite());
        }

        #endregion

        #region LinkedSheetComponent Overrides

        /// <summary>
        /// Copies the base class's LinkedDisplayName into the setup whenever a setup is attached.
        /// </summary>
        protected override void UpdateLinkedUserNameInternal()
        {
 	        if(_meterSetup != null)
            {
                _meterSetup.LinkedDisplayName = LinkedDisplayName;
            }
        }

        protected override void CreateLinkedItemMenuInternal()
        {
            if (_meterSetup != null)
            {
                _meterSetup.LinkedDisplayName = LinkedDisplayName;
            }
        }

        /// <summary>
        /// The IDS_NONE entry maps to an empty name, which means no linked display.
        /// </summary>
        private void LinkedDisplay_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (_meterSetup != null)
            {
                _meterSetup.LinkedDisplayName = string.Equals(menuItem.Text, Resources.IDS_NONE) ? string.Empty : menuItem.Text;
            }
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// UnHookUIControls removes exactly these subscriptions, so the two lists must be kept in
        /// step.
        /// </summary>
        private void HookUIControls()
        {
            btnDelete.Click += btnDelete_Click;
            btnAddEmptyMeter.Click += btnAddEmptyMeter_Click;
            btnInsertHeader.Click += btnInsertHeader_Click;
            Perception.Core.Property.PropertyChanged.HookPropertyChanged<INotifyPropertyChanged>(powerWizardMeterValuesControl, MeterValuesControlPropertyChanged);
            tsmiDeleteMe.Click += tsmiDeleteMe_Click;
            _header.MouseMove += lblHeader_MouseMove;
            _header.MouseLeave += lblHeader_MouseLeave;
        }

        private void UnHookUIControls()
        {
            btnDelete.Click -= btnDelete_Click;
            btnAddEmptyMeter.Click -= btnAddEmptyMeter_Click;
            btnInsertHeader.Click -= btnInsertHeader_Click;
            Perception.Core.Property.PropertyChanged.UnhookPropertyChanged<INotifyPropertyChanged>(powerWizardMeterValuesControl, MeterValuesControlPropertyChanged);
            tsmiDeleteMe.Click -= tsmiDeleteMe_Click;
            _header.MouseMove -= lblHeader_MouseMove;
            _header.MouseLeave -= lblHeader_MouseLeave;
        }

        /// <summary>
        /// Only a sheet that implements INotifyPropertyChanged is observed; any other sheet is
        /// accepted but never reported.
        /// </summary>
        private void HookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            if (eDriveSetupSheet is INotifyPropertyChanged propChanged)
            {
                propChanged.PropertyChanged += OneDriveSetupSheet_PropertyChanged;
            }
        }

        private void UnhookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            if (eDriveSetupSheet is INotifyPropertyChanged propChanged)
            {
                propChanged.PropertyChanged -= OneDriveSetupSheet_PropertyChanged;
            }
        }

        /// <summary>
        /// Each hook depends on the interface the source implements: property changes refresh the
        /// provider list and Disposing detaches the source.
        /// </summary>
        private void HookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged propChanged)
            {
                propChanged.PropertyChanged += OnDataProvidersSourcePropertyChanged;
            }
            if (dataProvidersSource is IPWDisposing disposing)
            {
                disposing.Disposing += OnDataProvidersSourceDisposing;
            }
        }


        private void UnhookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged propChanged)
            {
                propChanged.PropertyChanged -= OnDataProvidersSourcePropertyChanged;
            }
            if (dataProvidersSource is IPWDisposing disposing)
            {
                disposing.Disposing -= OnDataProvidersSourceDisposing;
            }
        }

        private void HookMeterSetup(IPWMeterSetup meterSetup)
        {
            if (meterSetup is INotifyPropertyChanged propChanged)
            {
                propChanged.PropertyChanged += OnMeterSetup_PropertyChanged;
            }
        }

        private void UnhookMeterSetup(IPWMeterSetup meterSetup)
        {
            if (meterSetup is INotifyPropertyChanged propChanged)
            {
                propChanged.PropertyChanged -= OnMeterSetup_PropertyChanged;
            }
        }

        /// <summary>
        /// The DataSources collection current at hook time is the one observed; the manager itself
        /// is not watched.
        /// </summary>
        private void HookDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            if (dataSourceManager?.DataSources is INotifyCollectionChanged notifyCollectionChanged)
            {
                notifyCollectionChanged.CollectionChanged += OnDataSourceManagerCollectionChanged;
            }
        }

        private void UnhookDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            if (dataSourceManager?.DataSources is INotifyCollectionChanged notifyCollectionChanged)
            {
                notifyCollectionChanged.CollectionChanged -= OnDataSourceManagerCollectionChanged;
            }
        }

        /// <summary>
        /// When the removed component's user name equals the setup's linked display name, the link
        /// is cleared. String.Compare is case-sensitive, so "Chart1" and "chart1" do not match.
        /// </summary>
        private void ComponentManager_ItemRemoved(object sender, GenericEventArgs<ISheetComponent> e)
        {
            if (_meterSetup == null)
            {
                return;
            }

            string userName = e?.Data?.UserName;
            if (String.Compare(userName, _meterSetup.LinkedDisplayName) == 0)
            {
                _meterSetup.LinkedDisplayName = string.Empty;
            }
        }

        /// <summary>
        /// Only AveragerSettings matters here; the new settings are handed to the current averager,
        /// if any.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Preferences.AveragerSettings):
                    if (_averager != null)
                    {
                        _averager.Settings = Preferences.Instance.AveragerSettings;
                    }
                    break;
            }
        }

        private void OnSetupRequested()
        {
            // 1) create meter setup if not exist
            if (_meterSetupControl == null)
            {
                // The setup control is created once, with the setup, source and manager held at
                // that moment, and reused until SetupControl disposes it.
                _meterSetupControl = new MeterDropDownSetupControl(_meterSetup, _dataProvidersSource, ShowLinkSetting, _dataSourceManager);
            }

            // 2) save the data provider list + other settings if the user cancels the form
            XmlFormatter fmt = new XmlFormatter();
            // The selected provider IDs are written as XML into a new stream that replaces and
            // disposes any earlier snapshot.
            MemoryStream ms = new MemoryStream();
            List<string> ids = DataProviderHelper.GetDataProviderIDs(_meterSetup?.DataProvidersSetup?.SelectedDataProviders);
            fmt.Serialize(ms, ids);
            _dataProvidersStoredState?.Dispose();
            _dataProvidersStoredState = ms; //used in OnSetupCancelled

            // These reads assume a setup is attached; they are restored one by one if the dialog
            // is cancelled.
            _savedMeterStyle = _meterSetup.MeterStyle;
            _savedNrOfColumns = _meterSetup.NumberOfColumns;
            _savedShowAll = _meterSetup.ShowAll;
            _savedLinkedDisplayName = _meterSetup.LinkedDisplayName;

            _meterSetupControl.Restrictions = Restrictions;
            // 3) show the UI dialog
            if (_setupForm == null)
            {
                // The caption is taken from _setupFormCaption; later user-name changes update the
                // form directly through SetChannelsDialogText.
                _setupForm = new SetupForm()
                {
                    Text = _setupFormCaption,
                    FormBorderStyle = FormBorderStyle.Sizable
                };
            }
            BaseDropDownControl.ShowOnWindow(_meterSetupControl, _setupForm.SetupPanel);
            // ShowDialog blocks until the form closes, and the setup control is then taken off the
            // form's panel.
            DialogResult dr = _setupForm.ShowDialog();
            BaseDropDownControl.HideDropDownControl(_meterSetupControl, true);

            // 4) check user decision
            if (dr == DialogResult.Cancel)
            {
                // Only Cancel triggers the restore; any other result keeps the edits made in the
                // dialog.
                OnSetupCancelled();
            }
        }

        private void OnSetupCancelled()
        {
            // Queued on the UI thread. The stream is rewound because Serialize left its position
            // at the end.
            this.QueueOnUI(() =>
            {
                // reload the state from the memory stream

                XmlFormatter fmt = new XmlFormatter();

                MemoryStream ms = _dataProvidersStoredState;
                ms.Position = 0;

                List<string> dataProviderIDs = fmt.Deserialize(ms) as List<string>;

                // reload properties of the currently serlected list. 
                // WARNING These objects serialize the list of signals passed to the ctor (see IPWDataProvider) !!!
                var selectedDataProviders = _meterSetup?.DataProvidersSetup?.SelectedDataProviders;
                // Properties of the currently selected providers are captured first so they can be
                // applied to the providers rebuilt from the saved IDs.
                var dataProviderProperties = DataProviderHelper.GetDataProviderProperties(selectedDataProviders);

                var dataProviders = DataProviderHelper.GetDataProviders(dataProviderIDs);
                DataProviderHelper.ApplyDataProviderProperties(dataProviders, dataProviderProperties);
                // The existing selected collection is synced in place rather than replaced, then
                // the available list and the four saved settings are restored.
                selectedDataProviders?.SyncRange(dataProviders);
                UpdateMeterPowerWizardDataProviders();
                _meterSetup.MeterStyle = _savedMeterStyle;
                _meterSetup.NumberOfColumns = _savedNrOfColumns;
                _meterSetup.ShowAll = _savedShowAll;
                _meterSetup.LinkedDisplayName = _savedLinkedDisplayName;
            });
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            var meter = powerWizardMeterValuesControl.ActiveMeter;
            // only one meter can be selected at a given time => so, only the active meter can be deleted
            if (meter == null)
            {
                return;
            }
            // Only one meter is active at a time, so only its provider is looked up in the
            // selected list; IndexOf returns -1 when it is absent, and then nothing changes.
            IPWDataProvider dataProvider = meter?.DataSource?.DataProvider;
            int? meterIndex = _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.IndexOf(dataProvider);
            if (meterIndex.HasValue && (meterIndex.Value >= 0))
            {
                // For example, with providers [A, B, C] and B active, B is removed at index 1 and
                // a BlankDataProvider is inserted there, giving [A, Blank, C]; if B is a
                // SpecialDataProvider the list becomes [A, C]. The edit is wrapped in
                // SuspendNotifications and ResumeNotifications.
                _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.SuspendNotifications();
                _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.RemoveAt(meterIndex.Value);
                if (!(dataProvider is SpecialDataProvider))
                {
                    // add a Blank to keep same number of meters
                    _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.Insert(meterIndex.Value, new BlankDataProvider()); //insert a blank before the current one
                }
                _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.ResumeNotifications();
            }
        }

        private void btnAddEmptyMeter_Click(object sender, EventArgs e)
        {
            var meter = powerWizardMeterValuesControl.ActiveMeter;
            // The active meter, possibly null, is passed on unchanged; the values control decides
            // where the new meter goes.
            powerWizardMeterValuesControl.InsertEmptyMeterBefore(meter);
        }

        private void btnInsertHeader_Click(object sender, EventArgs e)
        {
            var meter = powerWizardMeterValuesControl.ActiveMeter;
            powerWizardMeterValuesControl.InsertHeaderBefore(meter);
        }

        /// <summary>
        /// The time-link selector writes into the setup, whose own change event then updates
        /// LinkedDisplayName through OnMeterSetup_PropertyChanged.
        /// </summary>
        private void OnTimeLinkChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(LinkedDisplayName):
                    _meterSetup.LinkedDisplayName = timeLinkControl.LinkedDisplayName;
                    break;
            }
        }

        /// <summary>
        /// Only ActiveMeter changes matter; they refresh the delete button's enabled state and
        /// tooltip.
        /// </summary>
        private void MeterValuesControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(PowerWizardMeterValuesControl.ActiveMeter):
                    SetActiveMeterPropertiesUI(powerWizardMeterValuesControl?.ActiveMeter);
                    break;
            }
        }

        private void tsmiDeleteMe_Click(object sender, EventArgs e)
        {
            FireDeleteRequested();
        }

        private void lblHeader_MouseLeave(object sender, EventArgs e)
        {
            if (_currentToolTipControl != null)
            {
                toolTip.Hide(_currentToolTipControl);
            }

            _currentToolTipControl = null;
        }

        /// <summary>
        /// WinForms does not show tooltips for disabled controls, so this shows them by hand when
        /// the pointer over the header finds a disabled child. The tip sits at the control's
        /// horizontal centre on its bottom edge; for a 40x20 button that is (20, 20). Moving to no
        /// child, or to another child, hides the previous tip.
        /// </summary>
        private void lblHeader_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Control control = GetChildAtPoint(Cursor.Position);

            if (control != null)
            {
                if (!control.Enabled && _currentToolTipControl != control)
                {
                    if (_currentToolTipControl != null)
                    {
                        toolTip.Hide(_currentToolTipControl);
                    }

                    _currentToolTipControl = null;

                    string toolTipString = toolTip.GetToolTip(control);
                    toolTip.Show(toolTipString, control, control.Width / 2, control.Height, toolTip.AutoPopDelay);

                    _currentToolTipControl = control;
                }
            }
            else
            {
                if (_currentToolTipControl != null)
                {
                    toolTip.Hide(_currentToolTipControl);
                }
                _currentToolTipControl = null;
            }
        }

        private void OnMeterSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWMeterSetup.LinkedDisplayName):
                    LinkedDisplayName = _meterSetup?.LinkedDisplayName;
                    break;
            }
        }

        /// <summary>
        /// Both provider lists lead to the same refresh, which is skipped while an
        /// UpdatePerformanceManager action is running.
        /// </summary>
        private void OnDataProvidersSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWDataProvidersSource.AvailableAsyncDataProviders):
                case nameof(IPWDataProvidersSource.AvailableSignalDataProviders):
                    if (CurrentAction != UpdatePerformanceManager.Action.None)
                    {
                        return;
                    }
                    UpdateMeterPowerWizardDataProviders();
                    break;
            }
        }

        /// <summary>
        /// When the sheet's PowerWizard setup is replaced, the control is rebuilt from the new
        /// diagram and manager and keeps its current meter setup; no frozen state is passed on.
        /// </summary>
        private void OneDriveSetupSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IeDriveSetupSheet.PowerWizardSetup):
                    IPWSetup powerWizardSetup = _eDriveSetupSheet?.PowerWizardSetup as IPWSetup;
                    IPWDiagram powerWizardDiagram = powerWizardSetup?.Diagram;
                    IPWDataProvidersSource dataProvidersSource = powerWizardDiagram as IPWDataProvidersSource;
                    IPWDataSourceManager powerWizardDataSourceManager = powerWizardSetup?.PowerWizardDataSourceManager;
                    SetupControl(powerWizardDiagram?.DataSlicer, _meterSetup, dataProvidersSource, null, powerWizardDataSourceManager);
                    break;
            }
        }

        /// <summary>
        /// Skipped while updates are deferred, for the same reason as
        /// OnDataProvidersSourcePropertyChanged.
        /// </summary>
        private void OnDataSourceManagerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CurrentAction != UpdatePerformanceManager.Action.None)
            {
                return;
            }

            UpdateMeterPowerWizardDataProviders();
        }

        #endregion

        #region ISheetComponent Overrides and implementation

        /// <summary>
        /// The context menu with the delete entry is attached to the values control when the first
        /// handler is added, which is when the invocation list reaches length 1.
        /// </summary>
        public override event EventHandler DeleteRequested
        {
            add
            {
                _deleteRequested += value;
                if (_deleteRequested?.GetInvocationList()?.Length == 1)
                {
                    powerWizardMeterValuesControl.ContextMenuStrip = contextMenuStrip;
                }
            }
            remove
            {
                _deleteRequested -= value;
                if (_deleteRequested?.GetInvocationList()?.Length == 0)
                {
                    powerWizardMeterValuesControl.ContextMenuStrip = null;
                }
            }
        }

        /// <summary>
        /// Both the delete menu text and the setup form caption include the user name, so both are
        /// rebuilt.
        /// </summary>
        protected override void SetUserNameInternal(string newName)
        {
            SetContextDeleteMeText();
            SetChannelsDialogText();
        }

        /// <summary>
        /// Returns null once disposal has begun. Otherwise the restrictions and enabled state are
        /// refreshed first, then each available ClonableToolStripMenuItem is cloned, each separator
        /// is replaced by a new separator, and any other item type is skipped.
        /// </summary>
        public override ToolStripItem[] GetDynamicMenu()
        {
            if (IsDisposed || Disposing)
            {
                return null;
            }
            UpdateContextMenu();
            SetRestrictionIDs();
            List<ToolStripItem> toolStripItemList = new List<ToolStripItem>();

            for (int i = 0; i < contextMenuStrip.Items.Count; i++)
            {
                ClonableToolStripMenuItem item = contextMenuStrip.Items[i] as ClonableToolStripMenuItem;
                if (item == null)
                {
                    if (contextMenuStrip.Items[i] is ToolStripSeparator)
                    {
                        toolStripItemList.Add(new ToolStripSeparator());
                    }


                    continue;
                }

                if (item.Available)
                {
                    ToolStripItem clone = item.Clone();
                    toolStripItemList.Add(clone);
                }
            }

            return toolStripItemList.ToArray();
        }

        public override void UpdateDynamicMenuStatus()
        {
            UpdateContextMenu();
        }
        #endregion

        #region ISerializable support

        /// <summary>
        /// Construct builds the child controls before the stored values are read into them, and
        /// SetUserNameInternal then refreshes the menu text and caption for the restored name.
        /// </summary>
        protected PowerWizardMeterControl(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Construct();

            ((IPWMeter)this).Deserialize(info, context);

            SetUserNameInternal(UserName);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            ((IPWMeter)this).Serialize(info, context);
        }
        #endregion

        void IPWMeter.SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWMeterSetup meterSetup)
        {
            SetupControl(eDriveSetupSheet, meterSetup);
        }

        /// <summary>
        /// The slicer, providers source and manager are all taken from the sheet's PowerWizard
        /// setup and diagram, and each is null when any link in that chain is missing. A null meter
        /// setup is replaced by a new PowerWizardMeterSetup built from the literal defaults shown.
        /// </summary>
        private void SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWMeterSetup meterSetup)
        {
            SeteDriveSetupSheet(eDriveSetupSheet);
            IPWSetup powerWizardSetup = eDriveSetupSheet?.PowerWizardSetup as IPWSetup;
            IPWDiagram powerWizardDiagram = powerWizardSetup?.Diagram;
            IPWDataProvidersSource dataProvidersSource = powerWizardDiagram as IPWDataProvidersSource;
            IPWDataSourceManager powerWizardDataSourceManager = powerWizardSetup?.PowerWizardDataSourceManager;
            if (meterSetup == null)
            {
                meterSetup = new PowerWizardMeterSetup(PWMeterStyles.Style1, 3, false, string.Empty);
            }

            SetupControl(powerWizardDiagram?.DataSlicer, meterSetup, dataProvidersSource, null, powerWizardDataSourceManager);
        }

        /// <summary>
        /// The three keys must match those read by Deserialize.
        /// </summary>
        void IPWMeter.Serialize(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serUserName, UserName, typeof(string));
            info.AddValue(serMeterSetup, _meterSetup, typeof(IPWMeterSetup));
            info.AddValue(serIdentifier, _identifier, typeof(string));
        }

        /// <summary>
        /// The identifier falls back to its current value and the setup to _meterSetup when a key
        /// is missing. Removing the handler before adding it keeps it subscribed only once, because
        /// removing an absent handler does nothing.
        /// </summary>
        void IPWMeter.Deserialize(SerializationInfo info, StreamingContext context)
        {
            string name = Tools.GetValue(info, serUserName, string.Empty);
            UserName = name;

            _identifier = Tools.GetValue(info, serIdentifier, _identifier);

            _meterSetupDeserialized = Tools.GetValue(info, serMeterSetup, _meterSetup);
            reloadedLinkedDisplay = _meterSetupDeserialized?.LinkedDisplayName ?? string.Empty;

            if (CurrentAction != UpdatePerformanceManager.Action.None)
            {
                //Unregister before registering prevents duplication registration
                EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;
                EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
                return;
            }
            UpdateDeserialized();
        }

        /// <summary>
        /// The pending setup is applied only when one was read, and it is cleared in every case so
        /// a second call does nothing.
        /// </summary>
        private void UpdateDeserialized()
        {
            if (_meterSetupDeserialized != null)
            {
                SetupControl(_dataSlicer, _meterSetupDeserialized, _dataProvidersSource, _powerWizardFrozen, _dataSourceManager);
            }
            _meterSetupDeserialized = null;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        // IDeserializationCallback
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_eDriveSetupSheet == null)
            {
                _eDriveSetupSheet = GeteDriveSetupSheet();

                // late binding....
                SetupControl(_eDriveSetupSheet, _meterSetup);
            }

            timeLinkControl.LinkedDisplayName = reloadedLinkedDisplay;
        }

        /// <summary>
        /// Gets the first available Enginedrive setup sheet
        /// </summary>
        /// <returns></returns>
        private IeDriveSetupSheet GeteDriveSetupSheet()
        {
            // The order is that of the sheet manager's result; only index 0 is used, and an empty
            // result gives null.
            var sheets = ProgramProvider.Program.SheetManager.GetAllOfType<IeDriveSetupSheet>();

            if (sheets.Count > 0)
            {
                return sheets[0];
            }
            return null;

        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Raises the Entered notification after the base class has handled the focus change.
            FireEntered();
        }

        #region Extented menu support

        private void UpdateContextMenu()
        {
            SetRestrictionIDs();

            // The delete entry is enabled only when the component may be closed.
            tsmiDeleteMe.Enabled = CloseEnabled;

            SetContextMenuRestrictions();
        }

        private void SetRestrictionIDs()
        {
            // The tag holds the entry's offset, which SetRecursiveMenuRestrictions adds to this
            // component's base restriction ID.
            tsmiDeleteMe.Tag = PWMeterRestrictionsID.Delete;
        }

        private void SetContextMenuRestrictions()
        {
            // A missing program, restrictions manager or callback, or a negative ID from the
            // callback, all lead to a base ID of 0. For example, a base ID of 200 is looked up as
            // 200 plus the Delete value.
            IProgram program = ProgramProvider.Program;
            bool bDefinerMode = false;
            IRestrictionsManager localRestrictionsManager = null;
            IRestrictionsID_Callback idCallback = this.RestrictionsID_Callback;

            if (program != null)
            {
                bDefinerMode = program.DefinerMode;
                localRestrictionsManager = program.RestrictionsManager;

            }

            bool bContainsRestrictions = false;

            int nBaseID = -1;
            if (localRestrictionsManager != null && idCallback != null)
            {
                bContainsRestrictions = localRestrictionsManager.ContainsRestrictions;
                nBaseID = idCallback.GetRestrictionsID(this);
            }

            if (nBaseID < 0)
            {
                nBaseID = 0;
            }

            SetRecursiveMenuRestrictions(contextMenuStrip.Items, bDefinerMode, localRestrictionsManager, bContainsRestrictions, nBaseID);


            RemoveUnwantedToolStripSeparators(contextMenuStrip.Items);
        }

        /// <summary>
        /// A separator stays available only if at least one available item lies between it and the
        /// previous separator and at least one between it and the next separator, or the end. For
        /// example, [Item, Sep1, hidden Item, Sep2, Item] hides both Sep1 and Sep2, leaving the two
        /// items without a separator.
        /// </summary>
        private void RemoveUnwantedToolStripSeparators(ToolStripItemCollection toolStripItemCollection)
        {
            if (toolStripItemCollection == null)
            {
                return;
            }

            ToolStripSeparator prevBsbSeparator = null;
            bool curSafeItem = false;
            bool prevSafeItem = false;

            foreach (ToolStripItem tsitem in toolStripItemCollection)
            {
                // descend into dropdown menus
                ToolStripMenuItem ddItem = tsitem as ToolStripMenuItem;

                if (ddItem != null)
                {
                    // Submenus are pruned the same way, each with its own separator tracking.
                    RemoveUnwantedToolStripSeparators(ddItem.DropDownItems);
                }

                // process separators
                ToolStripSeparator bsb = tsitem as ToolStripSeparator;

                if (bsb != null)
                {
                    if (prevBsbSeparator != null)
                    {
                        prevBsbSeparator.Available = prevSafeItem & curSafeItem;
                    }

                    prevBsbSeparator = bsb;
                    prevSafeItem = curSafeItem;
                    curSafeItem = false;
                }
                else
                {
                    curSafeItem |= tsitem.Available;
                }
            }

            if (prevBsbSeparator != null)
            {
                prevBsbSeparator.Available = prevSafeItem & curSafeItem; //curSafeItem is the last Available... in other words, nothing is after the last separator
            }
        }

        /// <summary>
        /// Every item with a tag is looked up at base ID plus tag. It stays available if no
        /// restriction applies or definer mode is on, and a restricted item shown in definer mode
        /// gets a light grey background.
        /// </summary>
        private void SetRecursiveMenuRestrictions(ToolStripItemCollection toolStripItemCollection, bool bDefinerMode, IRestrictionsManager localRestrictionsManager, bool bContainsRestrictions, int nBaseID)
        {
            if (toolStripItemCollection == null)
            {
                return;
            }

            foreach (ToolStripItem tsitem in toolStripItemCollection)
            {
                ToolStripMenuItem ddItem = tsitem as ToolStripMenuItem;

                if (ddItem != null)
                {
                    SetRecursiveMenuRestrictions(ddItem.DropDownItems, bDefinerMode, localRestrictionsManager, bContainsRestrictions, nBaseID);
                }

                if (tsitem.Tag != null)
                {
                    bool bFound = (localRestrictionsManager.GetRestriction(nBaseID + (int)tsitem.Tag) == RestrictionsType.None);

                    bool bInternalEnabled = bFound || bDefinerMode;
                    tsitem.Available = bInternalEnabled;
                    tsitem.BackColor = (bFound) ? Color.Transparent : Color.LightGray;
                }
            }
        }

        private void SetContextDeleteMeText()
        {
            // Ampersands are doubled so menu text shows them literally instead of as mnemonics;
            // "A&B" becomes "A&&B".
            string userName = ((ISheetComponent)this).UserName?.Replace("&", "&&");
            tsmiDeleteMe.Text = string.Format(Resources.IDS_CONTEXTMENU_DELETE, userName);
        }

        private void SetChannelsDialogText()
        {
            string userName = ((ISheetComponent)this).UserName?.Replace("&", "&&");
            // The caption is stored for a form created later and also applied at once to a form
            // that already exists.
            _setupFormCaption = string.Format(Resources.IDS_SETUP_PROPERTIES_CAPTION, userName);
            if (_setupForm != null)
            {
                _setupForm.Text = _setupFormCaption;
            }
        }

        #endregion

        #region static methods

        public static string GetDefaultUserName()
        {
            return Resources.IDS_POWERWIZARDMETER_CAPTION_EMPTY;
        }

        #endregion

        void ISheetComponent.OpenProperties()
        {
            // Opens the properties dialog modally, with the cancel and restore handling of
            // OnSetupRequested.
            OnSetupRequested();
        }

        void ISheetComponent.DeleteComponent()
        {
            FireDeleteRequested();
        }

        /// <summary>
        /// Called by the providers source after a group rename so the selected providers take the
        /// new group name in place of the previous one.
        /// </summary>
        void IPWDataProvidersRename.UpdateDataProvidersIdentifiers(string previousGroupName, string groupName)
        {
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_meterSetup.DataProvidersSetup.SelectedDataProviders,
                previousGroupName, groupName);
        }

        /// <summary>
        /// Plain auto-properties with no behaviour attached in this control.
        /// </summary>
        bool ISheetComponent.IsActive { get; set; }
        bool ISheetComponent.ComponentVisible { get; set; }
    }

}
