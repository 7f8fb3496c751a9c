/*
 * Hosts one setup user control (a PowerWizardUserControl) inside a sheet and forwards almost every
 * IeDriveSetup, IStartClient and sheet call to it, answering Error, null or Proceed when no
 * control exists. Both constructors run InitSheet, which registers the sheet with StartManager and
 * hooks Disposed. The control is built when the window handle is first created, or at once during
 * deserialization, and is rebuilt after a new template is chosen in
 * PerformApplicationModeSelection. Template type and a first-start flag are kept in
 * Settings.Default. Deployment and "PowerWizardSetup" property events from the control are raised
 * again with the sheet as sender, and OnDisposed tears the control down and asserts that outside
 * subscribers have unhooked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.ILO.Power;
using Perception.ILO.Engine;
using Perception.Common;
using Perception.Common.EventArgs;
using Perception.PowerWizard;
using Perception.PowerWizard.Classic;
using Perception.RTFormulaDatabase;
using Perception.Sheets.eDrive.GettingStarted;
using Perception.Sheets.eDrive.Properties;
using Perception.Win32;
using Perception.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.XmlTools.Enumerations;

namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// Application to setup parameters for ePower calculation 
    /// </summary>
    [UserModePreference(UserMode.Advanced)]
    [SheetInfoRetriever(typeof(eDriveSetupSheetInfoRetriever))]
    [SheetInformationProvider(typeof(eDriveSetupSheetInfoProvider))]
    public class eDriveSetupSheet : SheetBase, IApplicationSheet, IeDriveSetup, IStartClient, IeDriveSetupSheet, INotifyPropertyChanged, IDeserializationCallback
    {
        #region fields and constructors
        /// <summary>
        /// The single hosted control. It is null until CreateApplicationUserControl runs and again
        /// after DiposeeDriveSetupUserControl, so every member that uses it checks for null first.
        /// </summary>
        private IeDriveSetupControl _eDriveSetupControl = null;
        /// <summary>
        /// Designer container, disposed in Dispose(bool) only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region PropertyChanged
        /// <summary>
        /// Explicit interface event backed by a private delegate, so OnDisposed can check the
        /// remaining subscribers and clear them.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { _propertyChanged += value; } remove { _propertyChanged -= value; } }
        private event PropertyChangedEventHandler _propertyChanged;

        private void NotifyPropertyChanged(string name)
        {
            // The delegate is copied to a local before the null check, so the test and the call
            // always use the same subscriber list.
            PropertyChangedEventHandler handler = _propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion PropertyChanged

        /// <summary>
        /// Menu name, user name and icon are copied from the control when it is created. They stay
        /// at these initial values until then and do not follow later changes inside the control.
        /// </summary>
        private string _menuName = string.Empty;
        private string _userName = string.Empty;
        private Icon _icon;
        /// <summary>
        /// Starts at the enum's default value. The Restrictions setter pushes changes to the
        /// control.
        /// </summary>
        private RestrictionsType _restrictions;
        /// <summary>
        /// Both constructors end up setting this to PowerWizard. GetObjectData stores it as an int
        /// under "eDriveApplicationMode".
        /// </summary>
        private eDriveApplicationMode _eDriveApplicationMode;

        /// <summary>
        /// Used for a new sheet. The control is not built here but in OnHandleCreated, once a
        /// window handle exists.
        /// </summary>
        public eDriveSetupSheet()
        {
            // Setup Sheet not Starting.
            _eDriveApplicationMode = eDriveApplicationMode.PowerWizard;

            InitSheet(_eDriveApplicationMode);
        }

        /// <summary>
        /// Runs from the Disposed event hooked in InitSheet. It unregisters from StartManager and
        /// clears both deployment events, asserting if any subscriber is still attached. It then
        /// removes and disposes the control, which also unhooks the sheet's handlers from it, and
        /// finally clears PropertyChanged in the same way.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            StartManager.Instance.UnregisterClient(this);

            if (_deploymentFinished != null)
            {
                DiagnosticsLogger.Assert(_deploymentFinished.GetInvocationList().Length == 0,
                    "eDriveSetupSheet::OnDisposed -> Not all eDriveSetup.DeploymentFinished subscribers have unhooked");
                _deploymentFinished = null;
            }

            if (_deploymentStarted != null)
            {
                DiagnosticsLogger.Assert(_deploymentStarted.GetInvocationList().Length == 0,
                    "eDriveSetupSheet::OnDisposed -> Not all eDriveSetup.DeploymentStarted subscribers have unhooked");
                _deploymentStarted = null;
            }

            DiposeeDriveSetupUserControl();
            if (_propertyChanged != null)
            {
                DiagnosticsLogger.Assert(_propertyChanged.GetInvocationList().Length == 0,
                    "eDriveSetupSheet::OnDisposed -> Not all propertychanged subscribers have unhooked");
                _propertyChanged = null;
            }
        }

        /// <summary>
        /// Shared by both constructors. The designer layout comes first, then the paint styles,
        /// then registration as a start client so PreStart is consulted before a measurement, and
        /// finally the Disposed hook that drives cleanup.
        /// </summary>
        private void InitSheet(eDriveApplicationMode eDriveApplicationMode)
        {
            InitializeComponent();

            // Double buffering with all painting done in WM_PAINT reduces flicker. ResizeRedraw is
            // off, so a resize does not force a full repaint of the sheet.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            StartManager.Instance.RegisterClient(this);

            this.Disposed += OnDisposed;
        }

        private void CreatePowerWizardSetupUserControl()
        {
            // The template comes from the persisted settings. A stored int that matches no
            // PWTemplateType member, for example one written by SaveDefaultePowerTemplate without
            // checks, falls back to ePowerMeter.
            PWTemplateType tPWTemplateType = (PWTemplateType)Settings.Default.TemplateType;

            if (!Enum.IsDefined(typeof(PWTemplateType), tPWTemplateType))
            {
                tPWTemplateType = PWTemplateType.ePowerMeter;
            }

            var ePowerWizardSetupControl = new PowerWizardUserControl(this, tPWTemplateType, typeof(eDriveSetup));
            _eDriveSetupControl = ePowerWizardSetupControl;
            // IProgram is passed as it stands now. Initialize(IProgram) on the sheet calls the
            // control's Initialize again, so a control built before the sheet is initialized still
            // receives the program.
            _eDriveSetupControl.Initialize(IProgram);
            // Connects the control's PropertyChanged to OnPowerWizardUserControl_PropertyChanged.
            // UnhookPowerWizardUserControl undoes this during teardown.
            HookPowerWizardUserControl(ePowerWizardSetupControl);

            var eDriveSetup = (IeDriveSetup)ePowerWizardSetupControl;
            if (eDriveSetup != null)
            {
                // These subscriptions are removed in DiposeeDriveSetupUserControl. Their handlers
                // raise the sheet's own events with the sheet as sender.
                eDriveSetup.DeploymentFinished += OneDriveSetupDeploymentFinished;
                eDriveSetup.DeploymentStarted += OneDriveSetupDeploymentStarted;
            }

            // Docked to fill, so the control takes the whole client area of the sheet.
            ePowerWizardSetupControl.Dock = DockStyle.Fill;
            this.Controls.Add(ePowerWizardSetupControl);
            // Snapshot of the control's names and icon. CreateApplicationUserControl then asks the
            // host to refresh the user name.
            _menuName = _eDriveSetupControl.MenuName;
            _userName = _eDriveSetupControl.UserName;
            _icon = _eDriveSetupControl.Icon;
        }

        /// <summary>
        /// Reverses CreatePowerWizardSetupUserControl: remove from Controls, unhook PropertyChanged
        /// and the deployment events, dispose, then set the field to null. Every step tolerates a
        /// null field. Because it runs before each creation, at most one control is hosted at a
        /// time.
        /// </summary>
        private void DiposeeDriveSetupUserControl()
        {
            var control = _eDriveSetupControl as Control;
            if (control != null)
            {
                Controls.Remove(control);
            }

            // When the field is null or not a PowerWizardUserControl, the argument is null and the
            // unhook method does nothing, because `as` on null yields null.
            UnhookPowerWizardUserControl(_eDriveSetupControl as PowerWizardUserControl);

            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup != null)
            {
                eDriveSetup.DeploymentFinished -= OneDriveSetupDeploymentFinished;
                eDriveSetup.DeploymentStarted -= OneDriveSetupDeploymentStarted;
            }

            _eDriveSetupControl?.Dispose();

            _eDriveSetupControl = null;
        }

        /// <summary>
        /// Subscribes only when the control implements INotifyPropertyChanged. The cast through
        /// `as` leaves a null argument without effect.
        /// </summary>
        private void HookPowerWizardUserControl(PowerWizardUserControl powerWizardUserControl)
        {
            var iNotifyProperyChanged = powerWizardUserControl as INotifyPropertyChanged;
            if (iNotifyProperyChanged != null)
            {
                iNotifyProperyChanged.PropertyChanged += OnPowerWizardUserControl_PropertyChanged;
            }
        }

        private void UnhookPowerWizardUserControl(PowerWizardUserControl powerWizardUserControl)
        {
            var iNotifyProperyChanged = powerWizardUserControl as INotifyPropertyChanged;
            if (iNotifyProperyChanged != null)
            {
                iNotifyProperyChanged.PropertyChanged -= OnPowerWizardUserControl_PropertyChanged;
            }
        }

        /// <summary>
        /// Only "PowerWizardSetup" is passed on, under the same name with the sheet as sender.
        /// Sheet listeners therefore see only changes to IeDriveSetupSheet.PowerWizardSetup, and
        /// all other names are dropped.
        /// </summary>
        private void OnPowerWizardUserControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "PowerWizardSetup":
                    NotifyPropertyChanged("PowerWizardSetup");
                    break;
                default:
                    break;
            }
        }

        /// <returns>True if security ok and options ok</returns>
        private bool eDriveSecurityCheck()
        {
            // Because of the short-circuit `&&` below, the eDriveSetup option is queried only when
            // this first option is allowed. Both must be allowed for the check to pass.
            bool securityOk = SecurityKeyHelper.Instance.OptionAllowed(525503);

            // always check for additional option
            return securityOk && SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.eDriveSetup);
        }

        /// <summary>
        /// Runs once on first startup. This sheet is shown and set AlwaysVisible, and IInfoSheet
        /// sheets are hidden and set AlwaysHidden. Every other sheet is set DefaultVisible and
        /// collected for removal.
        /// </summary>
        private void ConfigureSheetsBehaviourSheets()
        {
            List<ISheet> removedSheets = new List<ISheet>();
            ISheet selfSheet = this;
            foreach (ISheet sheet in IProgram.SheetManager)
            {
                if (sheet == selfSheet) // keep self visible
                {
                    IProgram.SheetManager.Show(sheet);
                    IProgram.SheetManager.SetStartupBehavior(sheet.GetType(), SheetStartupBehavior.AlwaysVisible);
                }
                else if (sheet is IInfoSheet) // keep Info Sheets hidden
                {
                    IProgram.SheetManager.Hide(sheet);
                    IProgram.SheetManager.SetStartupBehavior(sheet.GetType(), SheetStartupBehavior.AlwaysHidden);
                }
                else // remove all other sheets
                {
                    removedSheets.Add(sheet);
                    IProgram.SheetManager.SetStartupBehavior(sheet.GetType(), SheetStartupBehavior.DefaultVisible);
                }
            }

            // Removal happens in a second loop, so the SheetManager is not changed while the first
            // foreach is enumerating it.
            foreach (ISheet sheet in removedSheets)
            {
                IProgram.SheetManager.Remove(sheet);
            }
        }

        private void SetRestrictions()
        {
            // Does nothing when no control exists. The Restrictions setter calls this after
            // storing the new value.
            _eDriveSetupControl?.SetRestrictions();
        }

        /// <summary>
        /// Replaces the hosted control. Any old one is disposed first, then the mode decides what
        /// is built. NoAppLaunched leaves no control, so the forwarding calls return Error and
        /// PreStart proceeds. Menu, toolbar and user name come from the control, so the host is
        /// asked to refresh all three afterwards.
        /// </summary>
        private void CreateApplicationUserControl(eDriveApplicationMode eDriveApplicationMode)
        {
            DiposeeDriveSetupUserControl();
            switch (_eDriveApplicationMode)
            {
                case eDriveApplicationMode.NoAppLaunched:
                    break;
                case eDriveApplicationMode.PowerWizard:
                    CreatePowerWizardSetupUserControl();
                    break;
                default:
                    break;
            }

            OnRebuildDynamicMenuRequested(EventArgs.Empty);

            OnToolItemsUpdated(EventArgs.Empty);
            OnUserNameChanged(EventArgs.Empty);
        }

        private void OneDriveSetupDeploymentStarted(object sender, EventArgs e)
        {
            // Sender is replaced by the sheet, so subscribers to the sheet's events always see the
            // sheet rather than the inner control.
            FireDeploymentStarted(this, e);
        }

        private void OneDriveSetupDeploymentFinished(object sender, EventArgs e)
        {
            FireDeploymentFinished(this, e);
        }

        /// <summary>
        /// The control is built lazily on the first handle creation. The null check stops a second
        /// control when the handle is recreated, or when the deserialization constructor already
        /// built one. GettingStartedForm.ShowAtStart is called on every handle creation.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_eDriveSetupControl == null)
            {
                CreateApplicationUserControl(_eDriveApplicationMode);
            }

            GettingStartedForm.ShowAtStart(this);
        }

        #endregion fields and constructors

        #region Sheet Override

        #region Serialization

        /// <summary>
        /// Empty until the control is created, because it returns the snapshot taken at creation.
        /// </summary>
        public override string MenuName => _menuName;

        /// <summary>
        /// Assignments are ignored. The name comes only from the control's snapshot.
        /// </summary>
        public override string UserName
        {
            get { return _userName; }
            set { }//Nothing to do
        }

        public override Icon Icon => _icon;

        /// <summary>
        /// The base initialization runs first so that IProgram is available. A failed security
        /// check sets Terminate. Otherwise the state becomes Initialized and the external object
        /// manager is installed.
        /// </summary>
        public override InitializeState Initialize(IProgram iProgram)
        {
            base.Initialize(iProgram);
            if (!eDriveSecurityCheck())
            {
                InitializeState = InitializeState.Terminate;
            }
            else
            {
                InitializeState = InitializeState.Initialized;
                RegisterExternalObjectManager();
            }
            // Runs whatever the security result, so an existing control always receives the
            // program here.
            _eDriveSetupControl?.Initialize(iProgram);
            return InitializeState;
        }

        public override void UpdateMenuItems()
        {
            // The base menu update runs before the control updates its own items.
            base.UpdateMenuItems();   
            _eDriveSetupControl?.UpdateMenuItems();
        }

        public override ToolStripItem[] GetDynamicMenu()
        {
            // Returns null when no control exists, and the same holds for GetDynamicToolBar.
            return _eDriveSetupControl?.GetDynamicMenu();
        }

        public override ToolStripItem[] GetDynamicToolBar()
        {
            return _eDriveSetupControl?.GetDynamicToolBar();
        }

        public override void PostLoad()
        {
            base.PostLoad();

            // Progress is reported at 0 and 100 around the control's PostLoad. Each message is
            // formatted twice: with the invariant resource text and with the localized one.
            string userName = UserName;
            ProgressNotifier.Notify("LoadVwb",
                new ProgressNotifierEventArgs(0,
                    string.Format(Tools.GetInvariantResourceString(Resources.ResourceManager, "IDS_LOAD_SHEET_SETUP"), userName),
                    string.Format(Resources.IDS_LOAD_SHEET_SETUP, userName), "ePower Suite", EntryType.Sheet));
            // An exception from the control's PostLoad is reported as an assert failure and
            // swallowed, so the 100% notification is still sent. Nothing is loaded when IProgram
            // is null.
            try
            {
                if (IProgram != null)
                {
                    _eDriveSetupControl?.PostLoad(SerializationLocation);
                }
            }
            catch (Exception exc) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc); }

            ProgressNotifier.Notify("LoadVwb",
                    new ProgressNotifierEventArgs(100,
                        string.Format(Tools.GetInvariantResourceString(Resources.ResourceManager, "IDS_LOAD_SHEET_SETUP_END"), userName),
                        string.Format(Resources.IDS_LOAD_SHEET_SETUP_END, userName), "ePower Suite", EntryType.Sheet));
        }

        /// <summary>
        /// Setting an equal value returns early, so the control is updated only on a real change.
        /// </summary>
        public override RestrictionsType Restrictions
        {
            get { return _restrictions; }

            set
            {
                if (_restrictions == value) return;

                _restrictions = value;
                SetRestrictions();
            }
        }
        #endregion Serialization

        #region Deserialization
        /// <summary>
        /// Deserialization constructor. Unlike the default constructor, it builds the control at
        /// once, because _eDriveSetupControl.Deserialize needs it. The stored mode is read and then
        /// replaced by PowerWizard, so CreateApplicationUserControl always creates a PowerWizard
        /// control here.
        /// </summary>
        protected eDriveSetupSheet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The control does not exist yet, so this is still the empty initial value of
            // _userName and the progress texts contain an empty name.
            string userName = UserName;
            ProgressNotifier.Notify("LoadVwb",
                new ProgressNotifierEventArgs(0,
                    string.Format(Tools.GetInvariantResourceString(Resources.ResourceManager, "IDS_LOAD_SHEET"), userName),
                    string.Format(Resources.IDS_LOAD_SHEET, userName), "Sheet", EntryType.Sheet));

            // Tools.GetValue falls back to the current field value, which is the enum's default
            // here, when the key is absent.
            _eDriveApplicationMode = (eDriveApplicationMode)Tools.GetValue(info, "eDriveApplicationMode", (int)_eDriveApplicationMode);
            // Setup Sheet not Starting.
            _eDriveApplicationMode = eDriveApplicationMode.PowerWizard;

            InitSheet(_eDriveApplicationMode);
            CreateApplicationUserControl(_eDriveApplicationMode);
            // Applies the stored data to the freshly built control before the 100% progress
            // notification.
            _eDriveSetupControl.Deserialize(info, context);
            ProgressNotifier.Notify("LoadVwb",
                new ProgressNotifierEventArgs(100,
                    string.Format(Tools.GetInvariantResourceString(Resources.ResourceManager, "IDS_LOAD_SHEET_END"), userName),
                    string.Format(Resources.IDS_LOAD_SHEET_END, userName), "Sheet", EntryType.Sheet));
        }
        #endregion Deserialization

        #region Serialization
        /// <summary>
        /// The base data is written first, then the mode under the key the deserialization
        /// constructor reads, then the control's own data into the same SerializationInfo. Nothing
        /// from the control is written when it is null.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("eDriveApplicationMode", (int)_eDriveApplicationMode, typeof(int));
            _eDriveSetupControl?.Serialize(info, context, SerializationLocation);
        }
        #endregion Serialization

        /// <summary>
        /// Forwarded only when the control implements IDeserializationCallback. Otherwise nothing
        /// happens.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            (_eDriveSetupControl as IDeserializationCallback)?.OnDeserialization(sender);
        }

        #endregion Sheet Override

        #region IApplicationSheet Members

        /// <summary>
        /// Acts only on the Post stage of Startup while the first-time flag is set. Clearing and
        /// saving the flag makes the sheet setup below run once per settings store. The method
        /// always returns true.
        /// </summary>
        bool IApplicationSheet.PerformAction(ActionState state, Action action, params object[] args)
        {
            // Hide the Sheet "eDrive Application Mode" following the first use
            // Each time the program is launched, the setup sheet is shown:
            //  On the first use, only the ePowerSetup sheet is shown, the focus is on the ePowerSetup sheet.
            //  On the next use, both the ePowerSetup sheet and eDrive Setup sheet are shown together with focus on the eDriveSetup sheet.
            if (state == ActionState.Post && action == Action.Startup && Settings.Default.FirstTimeStarted)
            {
                // Runs before the sheet layout is changed and the flag is cleared.
                _eDriveSetupControl?.SetDefaultStorageLocation();

                ConfigureSheetsBehaviourSheets();
                Settings.Default.FirstTimeStarted = false;
                Settings.Default.Save();
            }
            return true;
        }

        #endregion IApplicationSheet Members

        #region IeDriveSheet Members

        // Modified for eDriveSetupSheet
        event EventHandler IeDriveSetup.DeploymentStarted { add { _deploymentStarted += value; } remove { _deploymentStarted -= value; } }
        /// <summary>
        /// Private backing delegates that OnDisposed can inspect. They are raised only through
        /// FireDeploymentStarted and FireDeploymentFinished.
        /// </summary>
        private event EventHandler _deploymentStarted;

        event EventHandler IeDriveSetup.DeploymentFinished { add { _deploymentFinished += value; } remove { _deploymentFinished -= value; } }
        private event EventHandler _deploymentFinished;

        private void FireDeploymentStarted(object sender, EventArgs e)
        {
            _deploymentStarted?.Invoke(sender, e);
        }

        private void FireDeploymentFinished(object sender, EventArgs e)
        {
            _deploymentFinished?.Invoke(sender, e);
        }

        /// <summary>
        /// Forwarding pattern used by the members below. The out lists start empty, so a caller
        /// gets non-null lists even when Error is returned for a missing control. With a control,
        /// its own call overwrites them.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetValues(out List<eDriveKeys> keys, out List<object> values)
        {
            keys = new List<eDriveKeys>();
            values = new List<object>();
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.GetValues(out keys, out values);
        }

        eDriveCallBackResult IeDriveSetup.GetConfiguration(out List<eDriveConfigKey> keys, out List<double> values)
        {
            keys = new List<eDriveConfigKey>();
            values = new List<double>();
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.GetConfiguration(out keys, out values);
        }

        /// <summary>
        /// Set members return Error without using the arguments when no control exists. Otherwise
        /// the control's result is returned unchanged.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.SetConfiguration(List<eDriveConfigKey> keys, List<double> values)
        {
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.SetConfiguration(keys, values);
        }

        eDriveCallBackResult IeDriveSetup.GetConfigurationStrings(out List<eDriveConfigStringKey> keys, out List<string> values)
        {
            keys = new List<eDriveConfigStringKey>();
            values = new List<string>();
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.GetConfigurationStrings(out keys, out values);
        }

        eDriveCallBackResult IeDriveSetup.SetConfigurationStrings(List<eDriveConfigStringKey> keys, List<string> values)
        {
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.SetConfigurationStrings(keys, values);
        }

        eDriveCallBackResult IeDriveSetup.GetComment(out string comment)
        {
            // Defaults to an empty string, so the Error path never leaves the out value null.
            comment = string.Empty;
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.GetComment(out comment);
        }

        eDriveCallBackResult IeDriveSetup.SetComment(string comment)
        {
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }

            return eDriveSetup.SetComment(comment);
        }

        eDriveCallBackResult IeDriveSetup.PerformAction(eDriveActions action, ref object value)
        {
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.PerformAction(action, ref value);
        }

        eDriveCallBackResult IeDriveSetup.GetCreatorValues(out List<string> keys, out List<double> values)
        {
            keys = new List<string>();
            values = new List<double>();
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.GetCreatorValues(out keys, out values);
        }

        eDriveCallBackResult IeDriveSetup.GetCreatorConfigurationStrings(out List<string> keys, out List<string> values)
        {
            keys = new List<string>();
            values = new List<string>();
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.GetCreatorConfigurationStrings(out keys, out values);
        }

        eDriveCallBackResult IeDriveSetup.SetCreatorConfigurationStrings(List<string> keys, List<string> values)
        {
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveSetup.SetCreatorConfigurationStrings(keys, values);
        }


        /// <summary>
        /// Only writes the settings. The value is not checked here and takes effect the next time
        /// CreatePowerWizardSetupUserControl reads it, where an undefined value becomes
        /// ePowerMeter. Any exception while saving is turned into Error.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.SaveDefaultePowerTemplate(int templateType)
        {
            try
            {
                Settings.Default.TemplateType = templateType;
                Settings.Default.Save();
            }
            catch
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveCallBackResult.Ok;
        }

        eDriveCallBackResult IeDriveSetup.GetCurrentePowerTemplate(out int templateType)
        {
            // Reads the persisted setting, not the template of the control currently hosted.
            // Always returns Ok.
            templateType = Settings.Default.TemplateType;
            return eDriveCallBackResult.Ok;
        }


        /// <summary>
        /// Any result from the control other than Ok is reported as Error, and a missing control
        /// gives Error too. CreateReviewFormulas below follows the same rule.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.CreateReviewFormulasFromActiveRecording()
        {
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup != null)
            {
                if (!eDriveSetup.CreateReviewFormulasFromActiveRecording().Equals(eDriveCallBackResult.Ok))
                {
                    return eDriveCallBackResult.Error;
                }
            }
            else
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveCallBackResult.Ok;
        }

        eDriveCallBackResult IeDriveSetup.CreateReviewFormulas()
        {
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup != null)
            {
                if (!eDriveSetup.CreateReviewFormulas().Equals(eDriveCallBackResult.Ok))
                {
                    return eDriveCallBackResult.Error;
                }
            }
            else
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveCallBackResult.Ok;
        }

        /// <summary>
        /// Sets the ePower averaging mode
        /// </summary>
        eDriveCallBackResult IeDriveSetup.SetAveragingMode(int averagingMode)
        {
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetup != null)
            {
                // The control's return value is ignored. Ok is reported whenever a control exists.
                eDriveSetup.SetAveragingMode(averagingMode);
                return eDriveCallBackResult.Ok;
            }
            return eDriveCallBackResult.Error;
        }

        /// <summary>
        /// Gets the ePower averaging mode
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetAveragingMode(out int averagingMode)
        {
            var eDriveSetup = _eDriveSetupControl as IeDriveSetup;
            // -1 is the value returned with Error when no control exists. If the control's call
            // fails, the value it wrote is kept even though Error is returned.
            averagingMode = -1;
            if (eDriveSetup == null)
            {
                return eDriveCallBackResult.Error;
            }
            if (!eDriveSetup.GetAveragingMode(out averagingMode).Equals(eDriveCallBackResult.Ok))
            {
                return eDriveCallBackResult.Error;
            }
            return eDriveCallBackResult.Ok;
        }

        eDriveCallBackResult IeDriveSetup.GetePowerChannels(out List<string> ePowerChannels)
        {
            var eDriveSetupControl = _eDriveSetupControl as IeDriveSetup;
            if (eDriveSetupControl != null)
            {
                // The result is judged by the list rather than the control's return value: any
                // non-null list, even an empty one, gives Ok. With no control, the list is null
                // and Error is returned.
                eDriveSetupControl.GetePowerChannels(out ePowerChannels);
                if (ePowerChannels != null)
                {
                    return eDriveCallBackResult.Ok;
                }
                return eDriveCallBackResult.Error;
            }

            ePowerChannels = null;
            return eDriveCallBackResult.Error;
        }

        #endregion IeDriveSheet Members

        #region IStartClient Members
        StartCondition IStartClient.PreStart(IWin32Window WindowHandle, out string StartConditionDetails)
        {
            StartConditionDetails = string.Empty;
            // With no control there is nothing to check, so the measurement is allowed to start.
            // Otherwise the control decides, and the details come from it.
            if (_eDriveSetupControl == null) // Setup sheet is not showing
                return StartCondition.Proceed; // Yes - don't disturb the measurement.
            return _eDriveSetupControl.PreStart(WindowHandle, out StartConditionDetails);
        }

        /// <summary>
        /// Text shown while the start manager waits on this client.
        /// </summary>
        string IStartClient.StatusDescription => Resources.IDS_EDRIVE_CHECKING_START_CONDITION;
        #endregion IStartClient Members

        #region IeDriveSetupSheet Members
        void IeDriveSetupSheet.FireOnRebuildDynamicMenuRequested()
        {
            OnRebuildDynamicMenuRequested(EventArgs.Empty);
        }

        void IeDriveSetupSheet.FireOnToolItemsUpdated()
        {
            OnToolItemsUpdated(EventArgs.Empty);
        }

        void IeDriveSetupSheet.PerformApplicationModeSelection()
        {
            // The basic power method is offered unless the restrictions are Basic. The dialog
            // starts from the stored template, and cancelling returns with settings and control
            // unchanged.
            bool showBasicPowerMethod = Restrictions != RestrictionsType.Basic;
            PWTemplateType templateType = (PWTemplateType)Settings.Default.TemplateType;
            using (var dialog = new ApplicationModeForm(showBasicPowerMethod, templateType))
            {
                if (dialog.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                    return;

                templateType = dialog.GetTemplateType();
            }

            // Saved before the rebuild, because CreatePowerWizardSetupUserControl reads the
            // template from settings.
            Settings.Default.TemplateType = (int)templateType;
            Settings.Default.Save();

            _eDriveApplicationMode = eDriveApplicationMode.PowerWizard;

            // Runs on the old control before CreateApplicationUserControl disposes it, so the
            // formulas it added are removed first.
            _eDriveSetupControl?.RemoveRTFBDFormulas();

            CreateApplicationUserControl(_eDriveApplicationMode);

            // Disable RMS Formulas Options
            ResetAllScalarInFieldbus();
        }

        /// <summary>
        /// For each mainframe, resets the scalar fieldbus entries of its RT formulas. A mainframe
        /// without RT formulas yields null and is skipped.
        /// </summary>
        private void ResetAllScalarInFieldbus()
        {
            RTFormulasManager rtFormulasManager = RTFormulasManager.Instance;
            List<CtrlMainFrame> mainframes = rtFormulasManager.GetMainframes();
            foreach (var mainframe in mainframes)
            {
                RTFormulas rtFormulas = rtFormulasManager.GetRTFormulasFromMainframe(mainframe);
                rtFormulas?.MainFrame.ResetAllScalarInFieldbus();

            }
        }

        /// <summary>
        /// Null when no control exists or the control is not a PowerWizardUserControl.
        /// </summary>
        object IeDriveSetupSheet.PowerWizardSetup
        {
            get
            {
                var powerWizardUserControl = _eDriveSetupControl as PowerWizardUserControl;
                return powerWizardUserControl == null ? null : powerWizardUserControl.PowerWizardSetup;
            }
        }
        #endregion IeDriveSetupSheet Members

        #region Helper methods

        /// <summary>
        /// Register the external object manager - invoked when program (eDriveSetup) is started
        /// </summary>
        private void RegisterExternalObjectManager()
        {
            // Does nothing when IProgram is null. It is called only from Initialize after the
            // security check has passed.
            if (IProgram != null)
                IProgram.ExternalObjectManager = eDriveObjectManager.Instance;
        }

        /// <summary>
        /// Unregister the external object manager - invoked when program (eDriveSetup) is closed.
        /// </summary>
        private void UnregisterExternalObjectManager()
        {
            // Clears the program's external object manager only when it is still this singleton,
            // so a manager set by another component is left in place.
            if (IProgram != null && IProgram.ExternalObjectManager == eDriveObjectManager.Instance)
            {
                IProgram.ExternalObjectManager = null;
            }
        }

        /// <summary>
        /// Disposes all the resources for the sheet
        /// </summary>
        /// <param name="disposing">Indicates whther the resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // With disposing true, the sheet unregisters from StartManager, removes its external
            // object manager and disposes the designer components. base.Dispose raises Disposed,
            // which then runs OnDisposed to tear down the control.
            if (disposing)
            {
                StartManager.Instance.UnregisterClient(this);

                UnregisterExternalObjectManager();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(eDriveSetupSheet));
            this.SuspendLayout();
            // 
            // eDriveSetupSheet
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "eDriveSetupSheet";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion Designer generated code

        #endregion Helper methods
    }
}
