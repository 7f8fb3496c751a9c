/*
 * Implements the main MDI window that hosts sheets as tabbed child forms, with dockable panes, a
 * main menu bar and a status bar, and routes each menu command to a global manager, the active
 * sheet or a dialog. Construction builds the designer components, and Hook subscribes to
 * acquisition, sheet, recording, restriction, notification and help events; Unhook removes each of
 * those subscriptions before disposal, because most of the sources are static or shared managers.
 * Sheet activation puts the active sheet in the Active state, sets the other live sheets back to
 * Default, and copies the active sheet's menus into the bars. Saving writes the name, bounds, pane
 * list, user key panes, dock and bar layouts, and the tab-ordered sheets with their UI states.
 * Loading runs in order: SetObjectData reads that data, OnDeserialization re-adds the sheets
 * through AddSheets, and PostLoad restores tab order and the selected sheet before clearing the
 * pending lists.
 */
namespace Perception
{
    using DevExpress.Utils;
    using DevExpress.Utils.Menu;
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Docking;
    using DevExpress.XtraEditors;
    using DevExpress.XtraTab;
    using DevExpress.XtraTabbedMdi;
    using ExportFormatsLib;
    using LegacyRecording;
    using ManagedExport.ExportFramework.Interfaces;
    using ManagedExport.ExportFramework.Models.Settings;
    using ManagedExport.ExportFramework.ViewModel;
    using ManagedExport.ExportFramework.Views;
    using Perception.Common;
    using Perception.Components;
    using Perception.Controls;
    using Perception.Controls.Dialogs;
    using Perception.Controls.Dialogs.PrintSettings;
    using Perception.Controls.Generic.Help;
    using Perception.Controls.Network;
    using Perception.Controls.Reboot_System;
    using Perception.Controls.ValueLogger;
    using Perception.Controls.VoiceMarkRecorder;
    using Perception.Core;
    using Perception.Core.ExtensionMethods;
    using Perception.Core.Serialization;
    using Perception.Diagnostics;
    using Perception.Dialogs;
    using Perception.DXperience;
    using Perception.EngineCommon;
    using Perception.Helpers;
    using Perception.ILO.Engine;
    using Perception.ILO.Engine.Interfaces;
    using Perception.Interfaces;
    using Perception.Interfaces.Help;
    using Perception.Managers;
    using Perception.PluginManager;
    using Perception.Processing;
    using Perception.Processing.Actions;
    using Perception.Properties;
    using Perception.Restrictions;
    using Perception.UserKeys;
    using Perception.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Xml;
    using TimeDisplayLib;

    /// <summary>
    /// Workbook Window Form
    /// </summary>
    internal class Workbook : PerceptionForm, IWorkbook, ISerializable, IDeserializationCallback
    {
        #region [ Fields ]

        /// <summary>
        /// Display name of the workbook, set through UserName, which raises UserNameChanged only
        /// when the value changes; it is saved and read back under the key UserName.
        /// </summary>
        protected string m_strUserName;
        protected IProgram m_IProgram;
        /// <summary>
        /// Set only by the deserializing constructor; the default constructor leaves it false.
        /// </summary>
        protected bool m_bDeserializing;
        /// <summary>
        /// True when the saved data held a dock layout or a bar layout; SetObjectData passes it to
        /// InitDXperience so the managers are initialized knowing that a saved layout will be
        /// restored over them.
        /// </summary>
        protected bool m_bDeserializingDXperience;
        /// <summary>
        /// Pane list written by GetObjectData and read back by SetObjectData; each user key pane
        /// entry also carries the pane number that keys the saved UserKeys dictionary, which
        /// AddUserKeyPanes uses to rebuild the pane.
        /// </summary>
        protected List<PaneSerializeData> m_lstSerializedPanes;
        private Perception.DXperience.DXperience m_DXperience;
        /// <summary>
        /// Carries the Control menu's run, pause and stop commands for GroupAll; created in
        /// InitWorkbook only outside the designer, so every Control handler checks it for null, and
        /// disposed in Finish.
        /// </summary>
        protected AsynchCommandHandler m_AsynchCommandHandler;
        /// <summary>
        /// Source of the recording opened and closed events; its active recording's file name goes
        /// to the status bar and its full path to the recent experiments list.
        /// </summary>
        private RmOpenRecordings m_OpenRecordings;
        /// <summary>
        /// Kept so Unhook detaches from the same group instance that Hook attached to; Unhook
        /// clears it afterwards.
        /// </summary>
        private CtrlGroup m_GroupAll;
        /// <summary>
        /// The sheet manager and workbench are held for the same reason: Unhook must remove
        /// handlers from the instances Hook subscribed to.
        /// </summary>
        private SheetManager m_Sheetmgr;
        private Workbench m_wbLocal;
        /// <summary>
        /// Table selections made in the print settings dialog, fed into the next dialog so choices
        /// carry over between openings within this workbook; null until the first dialog closes.
        /// </summary>
        private Dictionary<string, EngineCommon.Settings.TableSelectionItem> m_dctPrintSettingsSelectionItems;
        /// <summary>
        /// These four options round-trip through ShowPrintSettingsDialog in the same way: passed
        /// into the dialog before it opens and copied back after it closes.
        /// </summary>
        private bool m_bRemoveEmptyColumns;
        private bool m_bUseRangeFromToInsteadOfSpanOffset;
        private bool m_bUseTUPerVolt;
        private bool m_bUseClockPulsesPerUnit;
        /// <summary>
        /// The print settings dialog currently shown by ShowPrintSettingsDialog;
        /// PrintSettings_Shown reads it to load data once the dialog is visible.
        /// </summary>
        private PrintSettings m_printSettings;
        /// <summary>
        /// Recording whose file PrintSettings_Shown loads when m_bPrintActiveRecording is true.
        /// </summary>
        private RecordingInterface.IRecording m_activeRecording;
        /// <summary>
        /// Selects the data source for PrintSettings_Shown: true loads the active recording's file,
        /// false saves the engine's current settings into a stream for the dialog.
        /// </summary>
        private bool m_bPrintActiveRecording;
        /// <summary>
        /// Sheets read by SetObjectData in saved tab order and index-aligned with m_tdmLstUIStates,
        /// so every removal must remove the same index from both lists; AddSheets consumes them and
        /// PostLoad clears them.
        /// </summary>
        protected List<ISheet> m_tdmLstSheets;
        /// <summary>
        /// UI state saved for the sheet at the same index in m_tdmLstSheets.
        /// </summary>
        protected List<UIState> m_tdmLstUIStates;
        /// <summary>
        /// Created on first use by its Definer menu handler and then reused for later openings;
        /// Finish disposes it.
        /// </summary>
        private MenuRestrictionsSetupForm m_MenuRestrictionsSetupForm;
        private ControlRestrictionsSetupForm m_ControlRestrictionsSetupForm;
        /// <summary>
        /// Maximum length of the recent experiments list; StoreLUExperiment trims the list to this
        /// many entries after each insert.
        /// </summary>
        private const int LU_SIZE = 10;
        private DockManagerPlus dockManager;
        private IContainer components;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlTop;
        private BarManagerPlus barManager;
        private BarPlus barMainMenu;
        private BarPlus barStatus;
        private XtraTabbedMdiManager tabManager;
        private BarAndDockingController barAndDockingController;
        /// <summary>
        /// Read by OnFormClosing to decide whether to ask before closing; Close(false) clears it
        /// for one close, and OnFormClosing sets it back to true after every attempt.
        /// </summary>
        protected bool m_bShowCloseConfirmation = true;
        /// <summary>
        /// Index into m_tdmLstSheets of the sheet that was active when saved; -1 means none, in
        /// which case FindVisibleSelectedForm falls back to the globally active sheet.
        /// </summary>
        protected int m_tdmiActiveIndex = -1;

        #endregion [ Fields ]

        /// <summary>
        /// Constructor
        /// </summary>
        public Workbook()
        {
            // Names the GUI thread only when it has no name yet, so a name given elsewhere is
            // kept.
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = "GUI (Workbook)";
            }

            // InitWorkbook must run first, because InitDXperience uses the bar, dock and tab
            // managers that InitializeComponent creates inside it.
            InitWorkbook();
            InitDXperience(false);
        }

        /// <summary>
        /// Disposes all child form data.
        /// </summary>
        private void Finish()
        {
            if (DesignMode)
            {
                return; // Skip doing disposal at design time.
            }

            // The UpdatePerformanceManager events are static, so a handler left attached would
            // keep this form reachable after disposal; removing a handler that was never added has
            // no effect.
            UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;
            UpdatePerformanceManager.BeginDeferUpdates -= UpdatePerformanceManager_BeginDeferUpdates;

            if (m_AsynchCommandHandler != null)
            {
                m_AsynchCommandHandler.Dispose();
            }

            if (m_DXperience != null)
            {
                m_DXperience.Dispose();
                m_DXperience = null;
            }

            // Drops the references to the shared managers; Dispose has already run Unhook, which
            // detached the handlers from these same instances, before it calls Finish.
            m_IProgram = null;
            m_OpenRecordings = null;
            m_wbLocal = null;
            m_Sheetmgr = null;

            // These need to be off the "main" disposable list (see InitializeComponent()), 
            // because disposing them here after disposing the instance they are owned by was causing problems.

            if (barAndDockingController != null)
            {
                barAndDockingController.Dispose();
                barAndDockingController = null;
            }

            if (barDockControlLeft != null)
            {
                barDockControlLeft.Dispose();
                barDockControlLeft = null;
            }

            if (barDockControlRight != null)
            {
                barDockControlRight.Dispose();
                barDockControlRight = null;
            }

            if (barDockControlBottom != null)
            {
                barDockControlBottom.Dispose();
                barDockControlBottom = null;
            }

            if (barDockControlTop != null)
            {
                barDockControlTop.Dispose();
                barDockControlTop = null;
            }

            if (barMainMenu != null)
            {
                barMainMenu.Dispose();
                barMainMenu = null;
            }

            if (barStatus != null)
            {
                barStatus.Dispose();
                barStatus = null;
            }

            if (dockManager != null)
            {
                dockManager.Dispose();
                dockManager = null;
            }

            if (barManager != null)
            {
                barManager.Dispose();
                barManager = null;
            }

            if (tabManager != null)
            {
                tabManager.Dispose();
                tabManager = null;
            }

            if (m_MenuRestrictionsSetupForm != null)
            {
                m_MenuRestrictionsSetupForm.Dispose();
                m_MenuRestrictionsSetupForm = null;
            }

            if (m_ControlRestrictionsSetupForm != null)
            {
                m_ControlRestrictionsSetupForm.Dispose();
                m_ControlRestrictionsSetupForm = null;
            }
        }

        /// <summary>
        /// Init Workbook
        /// </summary>
        protected void InitWorkbook()
        {
            // The DXperience wrapper is created and its license set up before InitializeComponent
            // builds the designer components.
            this.DXperience = new Perception.DXperience.DXperience(this);
            this.DXperience.InitLicense();

            InitializeComponent();

            // Keeps the controller's skin in step with the skin selected for the application,
            // assigning only when the two differ.
            if (barAndDockingController.LookAndFeel.SkinName != BELROFENSkin.SelectedSkin)
            {
                barAndDockingController.LookAndFeel.SkinName = BELROFENSkin.SelectedSkin;
            }

            dockManager.DockingOptions.ShowAutoHideButton = true;

            // The resource icon replaces the designer icon only when the resource returns one.
            Icon icon = Resources.mainicon;
            if (icon != null)
            {
                Icon = icon;
            }

            // Everything below reaches into global managers and singletons, so it runs only
            // outside the designer.
            if (!DesignMode)
            {
                // Binds the Control menu's run, pause and stop commands to GroupAll as it exists
                // at construction time.
                m_AsynchCommandHandler = new AsynchCommandHandler(this, GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll);

                // Initialize open recordings manager
                RecordingManager recordingManager = RecordingManagerFactory.Create();
                // Only the OpenRecordings collection is kept from the factory-made recording
                // manager; Hook then subscribes to its opened and closed events.
                m_OpenRecordings = recordingManager.OpenRecordings;

                // Hook runs here, inside InitWorkbook, so both constructors attach the event
                // sources before InitDXperience sets up the bars.
                Hook();
                // All three managers share the one application image list, so an image index means
                // the same picture in tabs, panes and bar items.
                tabManager.Images = ImageManager.Instance.ImageList;
                dockManager.Images = ImageManager.Instance.ImageList;
                barManager.Images = ImageManager.Instance.ImageList;
            }
        }

        /// <summary>
        /// Notify Updates Ended
        /// </summary>
        /// <param name="action">The action.</param>
        private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            // Marshals the end notification onto the UI thread before any layout or menu is
            // touched.
            this.InvokeOnUI(() => EndDeferUpdates(action));
        }

        /// <summary>
        /// Notify Updates Begun
        /// </summary>
        /// <param name="action">The action.</param>
        private void UpdatePerformanceManager_BeginDeferUpdates(UpdatePerformanceManager.Action action)
        {
            // Marshals the begin notification onto the UI thread in the same way.
            this.InvokeOnUI(() => BeginDeferUpdates(action));
        }

        /// <summary>
        /// Only a BatchTdmImport action suspends layout and DXperience updates; every other action
        /// leaves the window as it is.
        /// </summary>
        internal virtual void BeginDeferUpdates(UpdatePerformanceManager.Action action)
        {
            if (action == UpdatePerformanceManager.Action.BatchTdmImport)
            {
                // Layout is suspended before DXperience updates begin, and EndDeferUpdates undoes
                // the two in the opposite order.
                this.SuspendLayout();
                m_DXperience.BeginUpdate();
            }
        }

        /// <summary>
        /// Ends a BatchTdmImport suspension and then, for every action, runs sheet activation again
        /// for the current MDI child.
        /// </summary>
        internal virtual void EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            if (action == UpdatePerformanceManager.Action.BatchTdmImport)
            {
                m_DXperience.EndUpdate();
                this.ResumeLayout();
            }

            // Passing true routes the child through OnMdiChildActivate even when its sheet is
            // already Active, instead of the direct SheetActivated call used otherwise.
            ActivateCorrectSheet(ActiveMdiChild, true);
        }

        /// <summary>
        /// Init DXperience
        /// </summary>
        protected void InitDXperience(bool Deserializing)
        {
            // Index 0 of Environment.GetCommandLineArgs is the program path, so the scan starts at
            // 1; the first argument containing oldtheme in any letter case, such as -OldTheme or
            // /use-oldtheme, switches the controller to the Office2003 paint style and ends the
            // scan.
            string[] args = Environment.GetCommandLineArgs();

            for (int i = 1; i < args.Length; i++)
            {
                string argument = args[i];

                if (!String.IsNullOrEmpty(argument))
                {
                    argument = argument.ToLower();
                    if (argument.Contains("oldtheme"))
                    {
                        barAndDockingController.PaintStyleName = "Office2003";
                        break;
                    }
                }
            }

            // Hands the designer-built managers to DXperience before Initialize works on them; the
            // flag tells it whether a saved layout will be restored afterwards.
            this.DXperience.SetDXperience(this.barManager, this.dockManager, this.tabManager);
            this.DXperience.Initialize(Deserializing);
            // The status bar gets an id that BarPlus.GetUniqueId makes for the Statusbar tool bar
            // type within this DXperience.
            if (this.barStatus != null)
            {
                this.barStatus.Id = BarPlus.GetUniqueId(this.DXperience, ToolBarType.Statusbar);
            }
        }

        /// <summary>
        /// Hook
        /// </summary>
        public virtual void Hook()
        {
            // Each subscription made here has a matching removal in Unhook; calling Hook twice
            // without Unhook in between subscribes most handlers twice, except notifications and
            // help, whose hook methods unhook first.
            if (DesignMode)
            {
                return;
            }

            UpdatePerformanceManager.BeginDeferUpdates += UpdatePerformanceManager_BeginDeferUpdates;
            UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;

            if (this.DXperience != null)
            {
                this.DXperience.Hook();
            }

            // The sheet manager and workbench are stored in fields so Unhook detaches from these
            // exact instances.
            m_Sheetmgr = SheetManager.Instance;
            m_Sheetmgr.ItemRemoved += SheetManager_ItemRemoved;
            m_Sheetmgr.Cleared += SheetManager_Cleared;
            m_wbLocal = GlobalManager.Instance.InternalWorkbench;
            m_wbLocal.Cleared += InternalWorkbench_Cleared;

            if (m_OpenRecordings != null)
            {
                m_OpenRecordings.RecordingOpened += m_OpenRecordings_RecordingOpened;
                m_OpenRecordings.RecordingClosed += m_OpenRecordings_RecordingClosed;
            }

            // GroupAll may be null; then no acquisition, storage or trigger change reaches the
            // menus and toolbars.
            m_GroupAll = GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll;
            if (m_GroupAll != null)
            {
                m_GroupAll.AcquisitionStateChanged += m_GroupAll_AcquisitionStateChanged;
                m_GroupAll.StorageActiveChanged += m_GroupAll_StorageActiveChangedEx;
                m_GroupAll.TriggerStateChanged += GroupAll_TriggerStateChanged;
            }

            // The null-conditional chains pass null when there is no acquisition system or setup,
            // and the hook helpers receive that null as it is.
            HookSetup(GlobalManager.Instance.AcquisitionSystem?.AcquisitionSetup);
            HookTriggerSetup(GlobalManager.Instance.AcquisitionSystem?.AcquisitionSetup?.TriggerSetup);

            Activated += Workbook_Activated;
            GlobalManager.Instance.DefinerModeChanged += GlobalManager_DefinerModeChanged;
            PerceptionObjectManager.Instance.RestrictionsChanged +=
                PerceptionObjectManager_RestrictionsChanged;

            // Application.Idle is a static event, so Unhook must remove this handler or the form
            // stays referenced after it closes.
            Application.Idle += Application_Idle;

            // Both helpers unhook before hooking, so their second call from OnHandleCreated leaves
            // one subscription each.
            HookNotification();
            HookHelp();
        }

        /// <summary>
        /// Activates the form.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void Workbook_Activated(object sender, EventArgs e)
        {
            // Marks this workbook as the workbench's active one whenever its window is activated;
            // the sender is this form, which implements IWorkbook.
            if (GlobalManager.Instance.InternalWorkbench != null)
            {
                GlobalManager.Instance.InternalWorkbench.ActiveWorkbook = sender as IWorkbook;
            }
        }

        /// <summary>
        /// Perception objects restrictions have changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void PerceptionObjectManager_RestrictionsChanged(object sender, EventArgs e)
        {
            UpdateMenusAndToolbarRestrictions();
        }

        /// <summary>
        /// Perception mode changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void GlobalManager_DefinerModeChanged(object sender, EventArgs e)
        {
            UpdateMenusAndToolbarRestrictions();
        }

        /// <summary>
        /// Restriction changes and definer mode changes both end here, refreshing which menu and
        /// toolbar items are allowed, on the UI thread.
        /// </summary>
        private void UpdateMenusAndToolbarRestrictions()
        {
            this.InvokeOnUI(this.DXperience.MenuBars.UpdateMenusAndToolbarRestrictions);
        }

        /// <summary>
        /// Unhook
        /// </summary>
        public virtual void Unhook()
        {
            // Detaches every handler Hook attached; m_GroupAll is cleared so a second Unhook skips
            // it, while the sheet manager, workbench and recordings fields stay set until Finish.
            UnhookHelp();
            UnhookNotification();

            UpdatePerformanceManager.BeginDeferUpdates -= UpdatePerformanceManager_BeginDeferUpdates;
            UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;

            Application.Idle -= Application_Idle;

            if (this.DXperience != null)
            {
                this.DXperience.Unhook();
            }

            if (m_Sheetmgr != null)
            {
                m_Sheetmgr.ItemRemoved -= SheetManager_ItemRemoved;
                m_Sheetmgr.Cleared -= SheetManager_Cleared;
            }

            if (m_wbLocal != null)
            {
                m_wbLocal.Cleared -= InternalWorkbench_Cleared;
            }

            if (m_OpenRecordings != null)
            {
                m_OpenRecordings.RecordingOpened -= m_OpenRecordings_RecordingOpened;
                m_OpenRecordings.RecordingClosed -= m_OpenRecordings_RecordingClosed;
            }

            if (m_GroupAll != null)
            {
                m_GroupAll.AcquisitionStateChanged -= m_GroupAll_AcquisitionStateChanged;
                m_GroupAll.StorageActiveChanged -= m_GroupAll_StorageActiveChangedEx;
                m_GroupAll.TriggerStateChanged -= GroupAll_TriggerStateChanged;
                m_GroupAll = null;
            }

            // The setup and trigger setup are read again from the global acquisition system here
            // rather than stored when Hook ran.
            UnhookSetup(GlobalManager.Instance.AcquisitionSystem?.AcquisitionSetup);
            UnhookTriggerSetup(
                GlobalManager.Instance.AcquisitionSystem?.AcquisitionSetup?.TriggerSetup);

            Activated -= Workbook_Activated;
            GlobalManager.Instance.DefinerModeChanged -= GlobalManager_DefinerModeChanged;
            PerceptionObjectManager.Instance.RestrictionsChanged -=
                PerceptionObjectManager_RestrictionsChanged;
        }

        #region [ Properties ]

        /// <summary>
        /// Wrapper around the bar, dock and tab managers; Finish sets it to null, which is why many
        /// handlers check it before use.
        /// </summary>
        public Perception.DXperience.DXperience DXperience
        {
            get
            {
                return m_DXperience;
            }
            protected set
            {
                m_DXperience = value;
            }
        }

        /// <summary>
        /// Occurs when the user name is changed
        /// </summary>
        public event EventHandler UserNameChanged;

        /// <summary>
        /// Gets or sets the name of the workbook.
        /// </summary>
        /// <value>The name.</value>
        public string UserName
        {
            get
            {
                return m_strUserName;
            }

            set
            {
                // A null current name always takes the new value and raises the event; otherwise
                // the culture-sensitive CompareTo decides, and a null new value counts as
                // different. Example: setting "Workbook 1" again when it is already "Workbook 1"
                // raises nothing.
                if (m_strUserName == null || m_strUserName.CompareTo(value) != 0)
                {
                    m_strUserName = value;
                    if (UserNameChanged != null)
                    {
                        UserNameChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Active sheet
        /// </summary>
        public ISheet ActiveSheet
        {
            get
            {
                // Computed on every read from ActiveMdiChild through Misc.GetContainedSheet;
                // nothing is cached.
                return Misc.GetContainedSheet(this.ActiveMdiChild);
            }
        }

        #endregion [ Properties ]

        #region [ IWorkbook Implementation ]

        /// <summary>
        /// Initialize
        /// </summary>
        public virtual void Initialize(IProgram iProgram)
        {
            // WorkbookType.Normal.ToString() yields the enum member name, so the prefix handed to
            // CreateUniqueName is Normal.
            m_IProgram = iProgram;
            SetUserName(WorkbookType.Normal.ToString());
        }

        /// <summary>
        /// Gets a collection of all docking panes in the workbook.
        /// </summary>
        /// <returns>The collection of all docking panes in the workbook.</returns>
        public virtual ReadOnlyCollection<IDockingPane> GetAllDockingPanes()
        {
            // Returns a read-only snapshot list; panes added or removed later do not change the
            // returned collection.
            List<IDockingPane> dockingPaneList = DXperience.DockingPanes.Panels.ConvertAll(tmpPane => (IDockingPane)tmpPane);
            return new ReadOnlyCollection<IDockingPane>(dockingPaneList);
        }

        /// <summary>
        /// Gets all docking panes of a specific type.
        /// </summary>
        /// <param name="PaneType">The type of panes.</param>
        /// <returns>The collection of all docking panes of the specified type.</returns>
        public virtual ReadOnlyCollection<IDockingPane> GetAllDockingPanes(PaneType PaneType)
        {
            List<DockPanelPlus> dockingPaneList;
            // When FindPanelsByType finds no pane of the type, an empty collection is returned
            // instead of null, so callers can enumerate without a check.
            if (this.DXperience.DockingPanes.FindPanelsByType(PaneType, out dockingPaneList))
            {
                List<IDockingPane> newList = dockingPaneList.ConvertAll(tmpPane => (IDockingPane)tmpPane);
                return new ReadOnlyCollection<IDockingPane>(newList);
            }

            return new ReadOnlyCollection<IDockingPane>(new List<IDockingPane>(0));
        }

        #endregion [IWorkbook Implementation]

        #region [ Inherited Methods ]

        /// <summary>
        /// Closes the workbook, asking the user for confirmation.
        /// </summary>
        public virtual void Close()
        {
            // Always asks for confirmation; Close(false) is the way to close without the prompt.
            Close(true);
        }

        /// <summary>
        /// Closes the workbook.
        /// </summary>
        /// <param name="AskConfirmation">Whether the user is asked for confirmation.</param>
        public virtual void Close(bool AskConfirmation)
        {
            // OnFormClosing reads this flag during the Form.Close call below and resets it to
            // true, so the choice affects only this one close.
            m_bShowCloseConfirmation = AskConfirmation;
            ((Form)this).Close();
        }

        /// <summary>
        /// If possible, make all the workbook's sheets capable of being garbage collected.
        /// </summary>
        protected virtual void Cleanup()
        {
            // Disposes each child form's sheet and removes it from the sheet manager, then removes
            // this workbook from the internal workbench; it runs from InternalClose and from
            // Dispose.
            DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Cleanup of sheets");
            foreach (Form mdiChild in this.MdiChildren)
            {
                ISheet sheet = Misc.GetContainedSheet(mdiChild);
                // Sheet events are detached before disposal, so a disposing sheet does not call
                // back into this workbook's menu handlers.
                this.UnhookSheet(sheet);
                if (sheet != null)
                {
                    // A sheet whose Dispose throws is reported, and it is still removed from the
                    // sheet manager below.
                    try
                    {
                        IDisposable disposableSheet = sheet as IDisposable;
                        DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Dispose sheet " + sheet.UserName);
                        if (disposableSheet != null)
                        {
                            disposableSheet.Dispose();
                        }
                    }
                    catch (Exception exc)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                    }

                    DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Remove sheet " + sheet.UserName);
                    SheetManager.Instance.Remove(sheet);
                }
            }

            // Vsts 361443: Copied sheets can cause a crash on close if they are
            // still contained in one or more workbench objects, so let's scan all
            // workbench objects and remove this workbook from any.
            Workbench allWorkbenches = GlobalManager.Instance?.InternalWorkbench;
            // Removal happens only when the workbench contains this workbook, so one never added
            // is left alone.
            if (allWorkbenches != null && allWorkbenches.Contains(this))
            {
                allWorkbenches.Remove(this);
            }
        }

        /// <summary>
        /// Closes the workbook, either the primary or children ones.
        /// </summary>
        protected virtual void InternalClose()
        {
            // Unhook runs first, so no shared event reaches this workbook while its sheets are
            // moved away.
            Unhook();

            // Without a primary workbook nothing is moved and Cleanup is not run here; Dispose
            // still runs Cleanup later.
            IWorkbook primaryWorkbook = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook;
            if (primaryWorkbook == null)
            {
                return;
            }

            // Work on a copy of the children, so moving sheets does not disturb the enumeration.
            // Fix: closing a workbook while a graph is being dragged crashes Perception
            Form[] children = new Form[this.MdiChildren.Length];
            this.MdiChildren.CopyTo(children, 0);

            foreach (Form mdiChild in children)
            {
                ISheet sheet = Misc.GetContainedSheet(mdiChild);
                UnhookSheet(sheet);
                if (sheet != null)
                {
                    // Each sheet moves to the primary workbook rather than being destroyed;
                    // whatever children remain afterwards are disposed by Cleanup.
                    GlobalManager.Instance.InternalWorkbench.MoveSheetToParent(primaryWorkbook, sheet);
                }
            }

            // Future references may keep this from ever trying to Finalize, so let's help save memory
            // by breaking references within the workbook right away.
            Cleanup();
        }

        /// <summary>
        /// Sets the state for the active sheet
        /// State will be set to inactive if another window is active
        /// </summary>
        /// <param name="State">The UI State</param>
        protected void SetActiveUIState(UIState State)
        {
            // Values outside the UIState enum throw NotSupportedException; OnActivated and
            // OnDeactivate catch it.
            if (!Enum.IsDefined(typeof(UIState), State))
            {
                throw new NotSupportedException(string.Format("'{0}' is not a valid UIState value", (int)State));
            }

            ISheet activeSheet = ActiveSheet;

            // With no sheet in the active child there is nothing to update.
            if (activeSheet == null)
            {
                return;
            }

            // A sheet that throws while changing state is reported and traced; the exception does
            // not reach the caller.
            try
            {
                activeSheet.UIState = State;
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                System.Diagnostics.Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE, UIState.Inactive, exc.Message);
            }
        }

        /// <summary>
        /// Occurs when the form is closing
        /// </summary>
        /// <param name="e">A <see cref="FormClosingEventArgs"/> that contains the event data.</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The prompt names this workbook; answering No sets Cancel, and the sheets and hooks
            // then stay as they are.
            if (m_bShowCloseConfirmation)
            {
                string msg = string.Format(Resources.IDS_CONFIRM_DELETE_WORKBOOK, this.UserName);
                DialogResult rc = PerceptionMessageBox.Show(this, msg, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                e.Cancel = (rc == DialogResult.No);
            }

            // InternalClose runs only when the close is going ahead, so a cancelled close keeps
            // every hook and sheet in place.
            if (!e.Cancel)
            {
                InternalClose();
            }

            base.OnFormClosing(e);
            // Reset after every attempt, cancelled or not, so the next close asks again unless
            // Close(false) is used.
            m_bShowCloseConfirmation = true;
        }

        /// <summary>
        /// Raises the MdiChildActivated event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnMdiChildActivate(EventArgs e)
        {
            base.OnMdiChildActivate(e);

            // Can't rely on this code as the sheet might also call Activate, of one of its parents.
            // We must wait for the actual event Raised from GUISheet to do anything ...
            // However this step is a must Skipping it results in one single case to not be catered.
            // This is when a workbook just got loaded and its being shown to the user for the first time.
            // Thus, we skip it if NOT VisualMode
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
            {
                return;
            }

            // Outside any UpdatePerformanceManager action the newly active child's sheet is
            // activated at once.
            SheetActivated();
        }

        /// <summary>
        /// Sets the active sheet to Active and every other live sheet back to Default, copies the
        /// active sheet's menus into the bars, and hooks its events until its host form
        /// deactivates; returns at once when no sheet is active.
        /// </summary>
        private void SheetActivated()
        {
            ISheet activeSheet = this.ActiveSheet;
            if (activeSheet == null)
            {
                return;
            }

            //Let's put all other sheets back to the default state
            foreach (Form mdiChild in this.MdiChildren)
            {
                ISheet guiSheet = Misc.GetContainedSheet(mdiChild);

                try
                {
                    // Null sheets and sheets already in the Dispose state keep their state.
                    if (guiSheet == null || guiSheet.UIState == UIState.Dispose)
                    {
                        continue;
                    }

                    if (guiSheet == activeSheet)
                    {
                        continue;
                    }

                    // A failure on one sheet is traced, and the loop carries on with the rest.
                    guiSheet.UIState = UIState.Default;
                }
                catch (Exception exc)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                    System.Diagnostics.Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE, UIState.Inactive, exc.Message);
                }
            }

            // Only the active sheet gets the active state
            activeSheet.UIState = UIState.Active;

            // Get menus from MdiChild
            if (DXperience.MenuBars != null)
            {
                // The Edit menu is refreshed after the copy so its items reflect the newly active
                // sheet.
                DXperience.MenuBars.CopyMenus(activeSheet);
                DXperience.MenuBars.UpdateMenu(MenuType.Edit);
            }

            // One-shot handler: ActiveMdiChild_Deactivate removes itself and the sheet's handlers
            // when this child form loses activation.
            base.ActiveMdiChild.Deactivate += ActiveMdiChild_Deactivate;

            // HookSheet unhooks first, so activating the same sheet again never adds its handlers
            // twice.
            HookSheet(activeSheet);
        }

        /// <summary>
        /// Subscribes to the sheet's tool item and dynamic menu events; the leading UnhookSheet
        /// makes repeat calls for the same sheet leave exactly one subscription each.
        /// </summary>
        protected void HookSheet(ISheet activeSheet)
        {
            UnhookSheet(activeSheet);

            if (activeSheet == null)
            {
                return;
            }

            activeSheet.ToolItemsUpdated += ActiveSheet_ToolItemsUpdated;
            activeSheet.RebuildDynamicMenuRequested += activeSheet_RebuildDynamicMenuRequested;
        }

        /// <summary>
        /// Safe for a sheet that was never hooked, because removing an absent handler has no
        /// effect; a null sheet is ignored.
        /// </summary>
        protected void UnhookSheet(ISheet activeSheet)
        {
            if (activeSheet == null)
            {
                return;
            }

            activeSheet.ToolItemsUpdated -= ActiveSheet_ToolItemsUpdated;
            activeSheet.RebuildDynamicMenuRequested -= activeSheet_RebuildDynamicMenuRequested;
        }

        /// <summary>
        /// Sets the active sheet to the active state when the workbook is activated.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnActivated(EventArgs e)
        {
            // Marks the active sheet Active when the workbook window itself gains activation;
            // OnDeactivate makes it Inactive again.
            base.OnActivated(e);

            try
            {
                SetActiveUIState(UIState.Active);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                System.Diagnostics.Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE, UIState.Active, exc.Message);
            }
        }

        /// <summary>
        /// Only the active sheet changes to Inactive; the other sheets keep the state
        /// SheetActivated gave them.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);

            try
            {
                SetActiveUIState(UIState.Inactive);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                System.Diagnostics.Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE, UIState.Inactive, exc.Message);
            }
        }

        /// <summary>
        /// Catch the Shown event to do some updates
        /// </summary>
        /// <param name="e">IXtraEventArgs</param>
        protected override void OnShown(EventArgs e)
        {
            // The DXperience update is ended before the workbook's bars are set up and
            // restrictions applied, and all of that happens before the base Shown event runs.
            m_DXperience.EndUpdate();
            if (this.DXperience != null)
            {
                this.DXperience.SetupWorkbook();
                UpdateMenusAndToolbarRestrictions();
            }

            base.OnShown(e);

            if (this.DXperience != null)
            {
                // Notification popups are allowed only once a workbook with DXperience has been
                // shown.
                NotificationManager.Instance.IsPopupAllowed = true;
            }
        }

        /// <summary>
        /// Once the handle is created it is ok to invoke to update the menu status.
        /// </summary>
        /// <param name="e">IXtraEventArgs</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Refreshes the experiment file menu and the command, acquisition and log book
            // toolbars once the handle exists; without DXperience or its menu bars it stops before
            // hooking notifications and help.
            base.OnHandleCreated(e);

            if (this.DXperience == null || this.DXperience.MenuBars == null)
            {
                return;
            }

            this.DXperience.MenuBars.UpdateMenu(MenuType.ExperimentFile);
            this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Command);
            this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Acquisition);
            this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Logbook);

            // Both helpers unhook first, so repeating the calls made in Hook leaves one
            // subscription each.
            HookNotification();
            HookHelp();
        }

        #endregion [ Inherited Methods ]

        #region[Activate specific sheet]

        // Type based invocation of the right ActivateCorrectSheet overload for a Sheet.
        // Not Serializing. Just for Invoking methods not otherwise time-critical.
        internal void ActivateCorrectSheet(ISheet Sheet)
        {
            // A null sheet lets ActivateCorrectSheet(Form) pick the first tab whose sheet is not
            // being disposed; otherwise the sheet's host form is activated, all on the UI thread.
            this.InvokeOnUI(() =>
            {
                if (Sheet == null)
                {
                    ActivateCorrectSheet((Form)null);
                    return;
                }

                // Sheets are UserControls hosted on a form; a sheet that is not a UserControl
                // cannot be mapped to a form, so nothing is activated.
                UserControl control = Sheet as UserControl;

                if (control == null)
                {
                    return;    // should not happen
                }

                Form parentForm = control.ParentForm;

                ActivateCorrectSheet(parentForm);
            });
        }

        /// <summary>
        /// Picks the first visible tab after the given sheet or, when none follows, the last
        /// visible tab before it. Example with visible tabs A, B, C: for B, next becomes A, then C,
        /// and the loop breaks at C; for C, it ends as B. With no other visible tab, next stays
        /// null and a fallback tab is chosen.
        /// </summary>
        internal void ActivateNextSheet(ISheet sheet)
        {
            this.InvokeOnUI(() =>
            {
                ISheet next = null;
                bool foundOriginal = false;

                if (this.DXperience == null || this.DXperience.TabbedMdi == null || this.DXperience.TabbedMdi.TabManager == null) { return; }
                foreach (XtraMdiTabPage page in this.DXperience.TabbedMdi.TabManager.Pages)
                {
                    ISheet curSheet = Misc.GetContainedSheet(page.MdiChild);
                    // Hidden tabs are skipped, and the given sheet itself is never chosen.
                    if (this.DXperience.TabbedMdi.IsTabVisible(curSheet))
                    {
                        if (curSheet != sheet)
                        {
                            next = curSheet;
                        }

                        if (foundOriginal)
                        {
                            break;
                        }
                    }

                    // foundOriginal is set after the checks above, so the break happens at the
                    // first visible sheet after the given one.
                    if (curSheet == sheet) { foundOriginal = true; }
                }

                this.ActivateCorrectSheet(next);
            });
        }

        private void ActivateCorrectSheet(Form Form)
        {
            ActivateCorrectSheet(Form, false);
        }

        /// <summary>
        /// Activates the workbook, brings the form to the front and then runs activation for the
        /// sheet in ActiveMdiChild; a null form is replaced by the first tab page whose sheet is
        /// not in the Dispose state, and with none found nothing happens.
        /// </summary>
        internal void ActivateCorrectSheet(Form Form, bool AllowActiveSheet)
        {
            if (Form == null)
            {
                XtraTabbedMdiManager manager = null;
                if (this.DXperience != null && this.DXperience.TabbedMdi != null)
                {
                    manager = this.DXperience.TabbedMdi.TabManager;
                }

                if (manager == null || manager.Pages == null)
                {
                    return;
                }

                // Can't determine the form that was closed -- find one to activate
                // Stand by at the first page not set to active
                foreach (XtraMdiTabPage page in manager.Pages)
                {
                    if (page == null)
                    {
                        continue;
                    }

                    ISheet guiSheet = Misc.GetContainedSheet(page.MdiChild);
                    if (guiSheet != null)
                    {
                        if (guiSheet.UIState != UIState.Dispose)
                        {
                            Form = page.MdiChild;
                            break;
                        }
                    }
                }
            }

            if (Form == null)
            {
                return;
            }

            // ActiveMdiChild is read after these calls rather than the Form argument, so the sheet
            // handled below is whichever child ended up active.
            this.Activate();
            Form.BringToFront();

            ISheet activeSheet = Misc.GetContainedSheet(ActiveMdiChild);
            try
            {
                if (activeSheet != null)
                {
                    // A sheet not yet Active, or any sheet when AllowActiveSheet is true, goes
                    // through OnMdiChildActivate, which returns early while
                    // UpdatePerformanceManager.CurrentAction is not None; an already Active sheet
                    // goes straight to SheetActivated.
                    if (activeSheet.UIState != UIState.Active || AllowActiveSheet)
                    {
                        OnMdiChildActivate(EventArgs.Empty);
                    }
                    else
                    {
                        SheetActivated();
                    }
                }
                else
                {
                    // Empty MDI form:  try to recover main menu from a parent form
                    activeSheet_RebuildDynamicMenuRequested(Form, EventArgs.Empty);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Used after loading: activates the saved selected sheet when its tab is visible, else the
        /// globally active sheet when it belongs to this workbook.
        /// </summary>
        private void ActivateCorrectSheet()
        {
            Form form = FindVisibleSelectedForm();
            ActivateCorrectSheet(form);
        }

        /// <summary>
        /// Determines the selected visible form.
        /// </summary>
        /// <returns></returns>
        protected Form FindVisibleSelectedForm()
        {
            // Make the selected sheet visible if there is one.
            if ((m_tdmiActiveIndex >= 0) && (m_tdmiActiveIndex < m_tdmLstSheets.Count))
            {
                // m_tdmiActiveIndex defaults to -1, so the list is indexed only after a load set
                // an index; the range check also covers sheets dropped during load. Example: saved
                // index 3, and two CSI sheets removed leaving two sheets, fails the check and
                // falls back.
                UserControl control = m_tdmLstSheets[m_tdmiActiveIndex] as UserControl;
                // The saved sheet counts only when it already has a host form and that form's tab
                // is visible.
                if (control != null && control.ParentForm != null && (IsTabVisible(control.ParentForm)))
                {
                    return control.ParentForm;
                }
            }

            // Otherwise find the first visible form. 
            return FindVisibleActiveForm();
        }

        /// <summary>
        /// Determines the first visible form.
        /// </summary>
        /// <returns></returns>
        protected Form FindVisibleActiveForm()
        {
            // Takes the application-wide active sheet and accepts it only when its form is an MDI
            // child of this workbook with a visible tab; otherwise returns null.
            UserControl control = Perception.CSI.Support.Sheets.Active.Sheet as UserControl;

            if (control == null || control.ParentForm == null)
            {
                return null;
            }

            if ((control.ParentForm.MdiParent == this) && (IsTabVisible(control.ParentForm)))
            {
                return control.ParentForm;
            }

            return null;
        }

        /// <summary>
        /// Visibility is decided by the tab manager for the sheet contained in the form.
        /// </summary>
        protected bool IsTabVisible(Form Form)
        {
            return this.DXperience.TabbedMdi.IsTabVisible(Misc.GetContainedSheet(Form));
        }
        #endregion [Activate specific sheet]

        /// <summary>
        /// Sets a unique name for the Workbook using the specified prefix.
        /// </summary>
        /// <param name="Prefix">The name.</param>
        protected void SetUserName(string Prefix)
        {
            // The prefix goes to the workbench's CreateUniqueName, and the window title is updated
            // from the resulting name.
            this.UserName = GlobalManager.Instance.InternalWorkbench.CreateUniqueName(Prefix);
            Misc.SetWorkbookTitle(this);
        }

        #region [ Handle Menu ]

        #region ----- File Menu -----

        /// <summary>
        /// File New
        /// </summary>
        internal virtual void Menu_File_New(BarItem menuItem)
        {
            try
            {
                // Returns without action when BlockedOnPendingAutoMerge reports true.
                if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                {
                    return;
                }

                BusyReason reason;
                // When busy, the message defaults to the unknown-reason text; a set
                // RecordingActive flag wins over StorageActive when both are set.
                if (Misc.IsPerceptionBusy(out reason))
                {
                    string busyMessage = string.Format(Resources.IDS_WARNING_BUSY_UNKNOWN, Environment.NewLine);
                    if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.RecordingActive))
                    {
                        busyMessage = string.Format(Resources.IDS_WARNING_BUSY_RECORDING_NEW, Environment.NewLine);
                    }
                    else if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.StorageActive))
                    {
                        busyMessage = string.Format(Resources.IDS_WARNING_BUSY_STORING_NEW, Environment.NewLine);
                    }

                    PerceptionMessageBox.Show(this, busyMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    return;
                }

                PerceptionStart.PerformPerceptionStartDialog(this, false);
            }
            catch (Exception exc)
            {
                // Unexpected errors are reported through the assertion hook and shown to the user,
                // so the menu command never throws.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                PerceptionMessageBox.Show(this, exc.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// File Open
        /// </summary>
        internal virtual void Menu_File_Open(BarItem menuItem)
        {
            try
            {
                if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                {
                    return;
                }

                BusyReason reason;
                // Same busy check as File New, with load-specific wording.
                if (Misc.IsPerceptionBusy(out reason))
                {
                    string busyMessage = string.Format(Resources.IDS_WARNING_BUSY_UNKNOWN, Environment.NewLine);
                    if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.RecordingActive))
                    {
                        busyMessage = string.Format(Resources.IDS_WARNING_BUSY_RECORDING_LOAD, Environment.NewLine);
                    }
                    else if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.StorageActive))
                    {
                        busyMessage = string.Format(Resources.IDS_WARNING_BUSY_STORING_LOAD, Environment.NewLine);
                    }

                    PerceptionMessageBox.Show(this, busyMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    return;
                }

                // The workbench opens a file with this workbook as owner.
                GlobalManager.Instance.InternalWorkbench.Open(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                PerceptionMessageBox.Show(this, exc.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// File Save
        /// </summary>
        internal virtual void Menu_File_Save(BarItem menuItem)
        {
            try
            {
                // Saving is delegated to the workbench with this workbook; errors are shown in a
                // message box rather than rethrown.
                GlobalManager.Instance.InternalWorkbench.Save(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                PerceptionMessageBox.Show(this, exc.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// File SaveAs
        /// </summary>
        internal virtual void Menu_File_SaveAs(BarItem menuItem)
        {
            try
            {
                GlobalManager.Instance.InternalWorkbench.SaveAs(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                PerceptionMessageBox.Show(this, exc.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reverts the workbook's recording to its last saved state, discarding all changes made since then.
        /// </summary>
        internal virtual void Menu_File_Revert(BarItem menuItem)
        {
            try
            {
                // A pending automatic merge blocks revert, as it blocks New and Open; Save and
                // Save As are not checked for it.
                if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                {
                    return;
                }

                GlobalManager.Instance.InternalWorkbench.Revert(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                PerceptionMessageBox.Show(this, exc.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates a new workbook.
        /// </summary>
        internal virtual void Menu_File_Workbook_New(BarItem menuItem)
        {
            try
            {
                // Errors here are reported through the assertion hook only, with no message box.
                GlobalManager.Instance.InternalWorkbench.NewWorkbook();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Duplicates an existing workbook.
        /// </summary>
        internal virtual void Menu_File_Workbook_Duplicate(BarItem menuItem)
        {
            try
            {
                // Create a new workbook
                IWorkbook secondaryWorkbook = GlobalManager.Instance.InternalWorkbench.NewWorkbook();

                // Each child's sheet is duplicated into the new workbook in MdiChildren order.
                foreach (Form mdiChild in this.MdiChildren)
                {
                    ISheet sheet = Misc.GetContainedSheet(mdiChild);
                    GlobalManager.Instance.Workbench.DuplicateSheet(sheet, secondaryWorkbook);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Removes a particular workbook.
        /// </summary>
        internal virtual void Menu_File_Workbook_Delete(BarItem menuItem)
        {
            try
            {
                // Deleting closes this workbook with the confirmation prompt; answering No keeps
                // it.
                this.Close();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Add an archive
        /// </summary>
        internal virtual void Menu_File_Archives_Add(BarItem menuItem)
        {
            try
            {
                RecordingExplorerHelper.AddArchive(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Set current archive
        /// </summary>
        internal virtual void Menu_File_Archives_SetCurrent(BarItem menuItem)
        {
            try
            {
                RecordingExplorerHelper.SetCurrentArchive(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Load a recording.
        /// </summary>
        internal virtual void Menu_File_LoadRecording(BarItem menuItem)
        {
            try
            {
                if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                {
                    return;
                }

                Perception.Dialogs.LoadRecording LoadRecordingDialog = new Perception.Dialogs.LoadRecording();
                LoadRecordingDialog.ShowDialog(this, GlobalManager.Instance);
                LoadRecordingDialog.Dispose();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Exports Recording
        /// </summary>
        internal virtual void Menu_File_ExportRecording(BarItem menuItem)
        {
            try
            {
                // Export needs an active user sheet with an active display; either one missing
                // ends the command silently.
                IUserSheet sheet = SheetManager.Instance.GetActiveSheet() as IUserSheet;
                if (sheet == null)
                {
                    return;
                }

                // A display that is not an IComComponent makes this explicit cast throw, which the
                // outer catch reports before unblocking.
                IComComponent component = (IComComponent)sheet.ActiveDisplay;
                if (component == null)
                {
                    return;
                }

                // The start manager is blocked while the export dialog is open; Cancel unblocks
                // and returns before any settings are saved.
                StartManager.Instance.Block(this, Resources.IDS_EXPORT_ACTIVE);
                ExportDialog exportDialog = new ExportDialog();
                exportDialog.Setup((ITimeDisplay)component.ComInterface, new ExportSerializationCallback(), null, menuItem.Description);
                DialogResult result = exportDialog.ShowDialog(this);

                if (result == DialogResult.Cancel)
                {
                    StartManager.Instance.Unblock(this);
                    return;
                }

                // Settings are saved only after the user accepted the dialog.
                exportDialog.SaveSettings();

                // Placeholders the export can fill in: the recording storage location and the
                // export recording name, each computed once here on the UI thread.
                Dictionary<string, string> placeHolders = new Dictionary<string, string>
                {
                    { Core.FileSystem.PlaceHolders.RECORDING_STORAGE_LOCATION, RecordingHelper.GetRecordingStorageLocation() },
                    { Core.FileSystem.PlaceHolders.RECORDING_NAME, RecordingHelper.GetExportRecordingName() }
                };

                try
                {
                    // The export itself runs on an MTA task; when DoExport returns false, its
                    // result message is shown back on the UI thread.
                    Task.Factory.StartNewInMta(() =>
                    {
                        string resultMessage;
                        if (!exportDialog.DoExport(RecordingHelper.GetActiveRecording(), placeHolders, this, out resultMessage))
                        {
                            this.InvokeOnUI(() =>
                            {
                                PerceptionMessageBox.Show(this, resultMessage, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
                            });
                        }
                    });
                }
                catch (Exception exc) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc); }
                finally
                {
                    StartManager.Instance.Unblock(this);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                StartManager.Instance.Unblock(this);
            }
        }

        /// <summary>
        /// Accepts either progress interface; an object that is neither reaches
        /// WaitForExportProgress as null, which returns at once.
        /// </summary>
        private void WaitForProgress(object progress)
        {
            if (progress == null)
            {
                return;
            }

            IRecordingProgress oldExportProgress = progress as IRecordingProgress;
            IExportProgress itfExportProgressNew = progress as IExportProgress;

            if (oldExportProgress != null)
            {
                WaitForRecordingProgress(oldExportProgress);
            }
            else
            {
                WaitForExportProgress(itfExportProgressNew);
            }
        }

        private void WaitForExportProgress(IExportProgress itfExportProgressNew)
        {
            // Polls once a second until completion reaches 100 or the status turns to success,
            // cancelled or error. Example: completion 40 with a running status sleeps one second
            // and checks again.
            while (itfExportProgressNew != null && itfExportProgressNew.Completion < 100)
            {
                ExportProgressStatus enmCurrentProgressStatus = itfExportProgressNew.Status;

                if (enmCurrentProgressStatus == ExportProgressStatus.ExportProgressSuccess ||
                    enmCurrentProgressStatus == ExportProgressStatus.ExportProgressCanceled ||
                    enmCurrentProgressStatus == ExportProgressStatus.ExportProgressError)
                {
                    break;
                }

                Thread.Sleep(1000);
            }
        }

        private void WaitForRecordingProgress(IRecordingProgress itfProgressCOM)
        {
            // Same polling as WaitForExportProgress, for the recording progress interface and its
            // status values.
            while (itfProgressCOM != null && itfProgressCOM.Completion < 100)
            {
                nicRecordingProgressStatus curStatus = itfProgressCOM.Status;

                if (curStatus == nicRecordingProgressStatus.nicRecordingProgressSuccess ||
                    curStatus == nicRecordingProgressStatus.nicRecordingProgressCanceled ||
                    curStatus == nicRecordingProgressStatus.nicRecordingProgressError)
                {
                    break;
                }

                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Open an experiment
        /// </summary>
        internal virtual void Menu_File_LoadExperiment(BarItem menuItem)
        {
            try
            {
                if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                {
                    return;
                }

                // A recent experiment's item (File > LUExperiment) holds its file.
                string recent = menuItem == null ? null : menuItem.Tag as string;
                // With a path the experiment is loaded straight from it; without one, Load(this)
                // is called with this window as owner.
                LoadExperimentResult loadExperimentResult = recent != null ? Experiment.Instance.Load(recent) : Experiment.Instance.Load(this);

                HandleLoadExperimentResult(this, loadExperimentResult);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Static so other windows can report a load result with themselves as owner. The result is
        /// a set of flags: Cancelled is compared for equality, everything else is tested flag by
        /// flag.
        /// </summary>
        internal static void HandleLoadExperimentResult(IWin32Window owner, LoadExperimentResult result)
        {
            try
            {
                if (result == LoadExperimentResult.Cancelled)
                {
                    // User cancelled loading, 
                    // no need to give this any special attention.
                    return;
                }

                // For a Failed result one reason is shown, checked in the order analysis mode,
                // currently saving, offline mode, then the general load error.
                if ((result & LoadExperimentResult.Failed) == LoadExperimentResult.Failed)
                {
                    if ((result & LoadExperimentResult.NotAllowed_AnalysisMode) == LoadExperimentResult.NotAllowed_AnalysisMode)
                    {
                        PerceptionMessageBox.Show(
                            Resources.IDS_EXPERIMENT_LOAD_NOT_IDLE, 
                            Application.ProductName, 
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                    else if ((result & LoadExperimentResult.NotAllowed_CurrentlySaving) == LoadExperimentResult.NotAllowed_CurrentlySaving)
                    {
                        PerceptionMessageBox.Show(
                            Resources.IDS_EXPERIMENT_LOAD_SAVING_DATA,
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                    else if ((result & LoadExperimentResult.NotAllowed_OfflineMode) == LoadExperimentResult.NotAllowed_OfflineMode)
                    {
                        PerceptionMessageBox.Show(
                            Resources.IDS_EXPERIMENT_LOAD_OFFLINE,
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                    else
                    {
                        PerceptionMessageBox.Show(
                            Resources.IDS_LOAD_EXPERIMENT_ERROR,
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                }

                // A generated display file ends the reporting here, without the loaded or
                // no-display message.
                if ((result & LoadExperimentResult.DisplayFileGenerated) == LoadExperimentResult.DisplayFileGenerated)
                {
                    return;
                }

                // The Success flag shows the display-loaded message; any other result reaching
                // this point shows the no-display message.
                if ((result & LoadExperimentResult.Success) == LoadExperimentResult.Success)
                {
                    PerceptionMessageBox.Show(owner,
                        Resources.IDS_LOAD_EXPERIMENT_RESULT_DISPLAYLOADED,
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                else
                {
                    PerceptionMessageBox.Show(owner,
                        Resources.IDS_LOAD_EXPERIMENT_RESULT_NODISPLAY,
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Save an experiment
        /// </summary>
        internal virtual void Menu_File_SaveExperiment(BarItem menuItem)
        {
            try
            {
                // Asks first, and anything but Yes cancels; the success message appears only when
                // SaveActiveOpenExperiment returns true.
                string msg = string.Format(Resources.IDS_SAVE_EXPERIMENT_MESSAGE, Environment.NewLine);
                if (DialogResult.Yes != PerceptionMessageBox.Show(msg, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    return;
                }

                if (GlobalManager.Instance.SaveActiveOpenExperiment())
                {
                    PerceptionMessageBox.Show(Resources.IDS_SAVE_EXPERIMENT_SUCCES_MESSAGE, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                PerceptionMessageBox.Show(this, exc.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
            }
        }

        internal virtual void Menu_File_SaveExperimentAs(BarItem menuItem)
        {
            try
            {
                // The start manager stays blocked while the dialog is open; the finally unblocks
                // even if the dialog throws.
                StartManager.Instance.Block(this, Resources.IDS_SAVINGCOPYAS_ACTIVE);

                SaveCopyAs objDialog = new SaveCopyAs();
                objDialog.ShowDialog(this, GlobalManager.Instance);
                objDialog.Dispose();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
            finally
            {
                StartManager.Instance.Unblock(this);
            }
        }

        internal virtual void Menu_File_CloseExperiment(BarItem menuItem)
        {
            try
            {
                if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                {
                    return;
                }

                // Blocked by a pending automatic merge like the other load commands; otherwise
                // closes the active recording.
                GlobalManager.Instance.CloseActiveRecording();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                PerceptionMessageBox.Show(this, exc.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
            }
        }

        internal virtual void Menu_File_LUExperiment_Clear(BarItem menuItem)
        {
            try
            {
                // Setting the list to null empties it; StoreLUExperiment starts a new collection
                // when it finds null.
                Properties.Settings.Default.LUExperiments = null;
                Properties.Settings.Default.Save();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                PerceptionMessageBox.Show(this, exc.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
            }
        }

        internal virtual void Menu_File_LUWorkbenches_Clear(BarItem menuItem)
        {
            try
            {
                // Same clearing for the recent workbenches list.
                Properties.Settings.Default.LUWorkbenches = null;
                Properties.Settings.Default.Save();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                PerceptionMessageBox.Show(this, exc.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// File Print Preview
        /// </summary>
        internal virtual void Menu_File_PrintPreview(BarItem menuItem)
        {
            try
            {
                // The common print option must be executable in the current DXperience state, and
                // the active sheet must implement ICommon; otherwise the command does nothing.
                if (!UIControl.CanExecuteCommonOption(this.DXperience, CommonOption.PrintOption))
                {
                    return;
                }

                ICommon sheet = this.ActiveSheet as ICommon;

                if (sheet != null)
                {
                    sheet.Print(PrintOption.PrintPreview);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// File Print
        /// </summary>
        internal virtual void Menu_File_Print(BarItem menuItem)
        {
            try
            {
                if (!UIControl.CanExecuteCommonOption(this.DXperience, CommonOption.PrintOption))
                {
                    return;
                }

                ICommon sheet = this.ActiveSheet as ICommon;

                if (sheet != null)
                {
                    sheet.Print(PrintOption.Print);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_File_PrintSettingsFromFile(BarItem menuItem)
        {
            try
            {
                // Unlike the other two print settings commands, this dialog is not wired to
                // PrintSettings_Shown and keeps no options between openings.
                PrintSettings printSettingsDlg = new PrintSettings(true);
                printSettingsDlg.ShowDialog();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_File_PrintSettingsFromActiveRecording(BarItem menuItem)
        {
            try
            {
                // Stores the recording for PrintSettings_Shown and marks it as the data source;
                // nothing opens when no recording is active.
                this.m_activeRecording = RecordingHelper.GetActiveRecording();
                if (this.m_activeRecording == null)
                {
                    return;
                }

                this.m_bPrintActiveRecording = true;

                this.ShowPrintSettingsDialog();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_File_PrintSettingsFromActiveSettings(BarItem menuItem)
        {
            try
            {
                // Requires an engine with an acquisition setup; the dialog then shows the engine's
                // current settings.
                CtrlAcquisitionSystem engine = EngineCommon.EngineHelper.Engine;
                if (engine?.AcquisitionSetup == null)
                {
                    return;
                }

                this.m_bPrintActiveRecording = false;

                this.ShowPrintSettingsDialog();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        private void ShowPrintSettingsDialog()
        {
            // A new dialog is built each time, seeded with the options and table selections kept
            // from the previous opening in this workbook.
            this.m_printSettings = new PrintSettings(false);
            this.m_printSettings.Initialize(m_bRemoveEmptyColumns, m_bUseRangeFromToInsteadOfSpanOffset, m_bUseTUPerVolt, m_bUseClockPulsesPerUnit);
            this.m_printSettings.Populate(m_dctPrintSettingsSelectionItems);
            // Data is loaded from the Shown event, so the dialog is already visible while
            // PrintSettings_Shown fills it.
            this.m_printSettings.Shown += this.PrintSettings_Shown;
            this.m_printSettings.ShowDialog();
            // After the modal dialog closes, its choices are copied back whatever the dialog
            // result was.
            m_dctPrintSettingsSelectionItems = this.m_printSettings.SelectionItems;
            this.m_bRemoveEmptyColumns = this.m_printSettings.RemoveEmptyColumns;
            this.m_bUseRangeFromToInsteadOfSpanOffset = this.m_printSettings.UseRangeFromToInsteadOfSpanOffset;
            this.m_bUseTUPerVolt = this.m_printSettings.UseTUPerVolt;
            this.m_bUseClockPulsesPerUnit = this.m_printSettings.UseClockPulsesPerUnit;
        }

        private void PrintSettings_Shown(object sender, EventArgs e)
        {
            if (this.m_printSettings == null)
            {
                return;
            }

            // Runs the loading on a new thread from PerceptionThread.CreateUIThread;
            // m_bPrintActiveRecording chooses between the recording file and the engine's saved
            // settings.
            Thread thread = PerceptionThread.CreateUIThread(() =>
            {
                PersistStream persistStream = null;
                try
                {
                    if (this.m_bPrintActiveRecording)
                    {
                        this.m_printSettings.LoadRecording(this.m_activeRecording.Filename);
                    }
                    else
                    {
                        persistStream = new PersistStream();

                        ((IPersistStreamInit)EngineCommon.EngineHelper.Engine).Save(persistStream, false);
                        // Rewound so the dialog reads from the first byte the engine wrote; the
                        // finally disposes the stream after SetStream returns.
                        persistStream.Position = 0;
                        this.m_printSettings.SetStream(persistStream);
                    }
                }
                finally
                {
                    persistStream?.Dispose();
                }
            }, "SettingsSheetPrintSettings");
            thread.Start();
        }

        /// <summary>
        /// File Preferences
        /// </summary>
        internal virtual void Menu_File_Preferences(BarItem menuItem)
        {
            try
            {
                PreferencesDialog frm = new PreferencesDialog();

                // Capacity reserves one slot per child plus one; the sheet manager and the
                // recording loader then append their own settings after the general preferences.
                List<ISettings> settingsContainer = new List<ISettings>(this.MdiChildren.Length + 1);
                settingsContainer.Add(new Preferences()); // must be the first settings (is assumed to be so in PreferenceDialog)

                SheetManager.AddPreferences(settingsContainer);
                Perception.Managers.RecordingLoaderManager.AddPreferences(settingsContainer);

                frm.Init(settingsContainer.ToArray());
                DialogResult result = frm.ShowDialog(this);
                // Only OK saves, and then every collected setting is saved, changed or not.
                if (result == DialogResult.OK)
                {
                    foreach (ISettings setting in settingsContainer)
                    {
                        setting.Settings.Save();
                    }
                }

                frm.Dispose();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// File Exit
        /// </summary>
        internal virtual void Menu_File_Exit(BarItem menuItem)
        {
            try
            {
                if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                {
                    return;
                }

                // With a primary Workbook, exit goes through closing it, including its
                // confirmation prompt; only when there is none, or it is not a Workbook, does the
                // application exit directly.
                Workbook firstWorkbook = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
                if (firstWorkbook == null)
                {
                    Application.Exit();
                }
                else
                {
                    firstWorkbook.Close();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Enables/Disables Definer Mode
        /// </summary>
        internal virtual void Menu_File_Definer_Mode(BarItem menuItem)
        {
            try
            {
                // Turning definer mode on needs CheckDefinerModeAllowed; turning it off never
                // asks.
                if (!GlobalManager.Instance.DefinerMode)
                {
                    if (CheckDefinerModeAllowed())
                    {
                        GlobalManager.Instance.DefinerMode = true;
                    }
                }
                else
                {
                    GlobalManager.Instance.DefinerMode = false;
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Checks if definer mode is allowed
        /// Depends on password restrictions
        /// </summary>
        /// <returns>true if allowed</returns>
        private bool CheckDefinerModeAllowed()
        {
            // With no password required, definer mode is allowed at once and no password dialog is
            // shown.
            return !PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword.PasswordRequired || CheckRestrictionsPassword();
        }

        private bool SetRestrictionsPassword()
        {
            // True only when the set password dialog closes with OK.
            bool blnDlgResult = false;
            SetRestrictionsPasswordForm SetRestrictionsPasswordDlg = new SetRestrictionsPasswordForm();
            blnDlgResult = (SetRestrictionsPasswordDlg.ShowDialog(this) == DialogResult.OK);
            return blnDlgResult;
        }

        /// <summary>
        /// Allows to setup password or input a previously set one
        /// </summary>
        /// <returns>true if it was OK</returns>
        private bool CheckRestrictionsPassword()
        {
            // The enter password dialog returns OK for an accepted password and Yes to ask for a
            // new one; any other result denies definer mode.
            bool blnResult = false;

            // This workbench is used by the definition mode too, so allow to set a password
            EnterRestrictionsPasswordForm frm = new EnterRestrictionsPasswordForm();
            DialogResult dlgResult = frm.ShowDialog(this);
            if (dlgResult == DialogResult.OK)
            {
                blnResult = true;
            }
            else if (dlgResult == DialogResult.Yes)
            {
                // A newly set password can be saved to file on request; a failed save only warns
                // and still allows definer mode.
                blnResult = SetRestrictionsPassword();

                if (blnResult)
                {
                    if ((MessageBox.Show(this, Resources.IDS_MSG_SAVE_RESTRICTIONS_PASSWORD, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) && (PerceptionObjectManager.Instance.RestrictionsObjectManager.SaveRestrictionsPassword() == false))
                    {
                        MessageBox.Show(this, Resources.IDS_ERROR_SAVING_RESTRICTIONS_FILE, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }

            return blnResult;
        }
        #endregion ----- File Menu -----

        #region ----- Edit menu -----

        /// <summary>
        /// Edit Cut
        /// </summary>
        internal virtual void Menu_Edit_Cut(BarItem menuItem)
        {
            try
            {
                // Cut and Copy refresh the Edit menu afterwards; Paste, Copy To File and Paste
                // From File do not.
                if (!UIControl.CanExecuteCommonOption(this.DXperience, CommonOption.CutOption))
                {
                    return;
                }

                ICommon sheet = this.ActiveSheet as ICommon;
                if (sheet != null)
                {
                    sheet.Cut();
                    if (this.DXperience.MenuBars != null)
                    {
                        this.DXperience.MenuBars.UpdateMenu(MenuType.Edit);
                    }
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Edit Copy
        /// </summary>
        internal virtual void Menu_Edit_Copy(BarItem menuItem)
        {
            try
            {
                if (!UIControl.CanExecuteCommonOption(this.DXperience, CommonOption.CopyOption))
                {
                    return;
                }

                ICommon sheet = this.ActiveSheet as ICommon;
                if (sheet != null)
                {
                    sheet.Copy();
                    if (this.DXperience.MenuBars != null)
                    {
                        this.DXperience.MenuBars.UpdateMenu(MenuType.Edit);
                    }
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Edit Paste
        /// </summary>
        internal virtual void Menu_Edit_Paste(BarItem menuItem)
        {
            try
            {
                // Paste requires the active sheet to implement ICommon; any other sheet ignores
                // the command.
                if (!UIControl.CanExecuteCommonOption(this.DXperience, CommonOption.PasteOption))
                {
                    return;
                }

                ICommon sheet = this.ActiveSheet as ICommon;
                if (sheet != null)
                {
                    sheet.Paste();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Edit Copy To File
        /// </summary>
        internal virtual void Menu_Edit_Copy_To_File(BarItem menuItem)
        {
            try
            {
                // The file variants require the extended ICommonEx interface instead of ICommon.
                if (!UIControl.CanExecuteCommonOption(this.DXperience, CommonOption.CopyToOption))
                {
                    return;
                }

                ICommonEx sheet = this.ActiveSheet as ICommonEx;
                if (sheet != null)
                {
                    sheet.CopyToFile();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Edit Paste From File
        /// </summary>
        internal virtual void Menu_Edit_Paste_From_File(BarItem menuItem)
        {
            try
            {
                if (!UIControl.CanExecuteCommonOption(this.DXperience, CommonOption.PasteFromOption))
                {
                    return;
                }

                ICommonEx sheet = this.ActiveSheet as ICommonEx;
                if (sheet != null)
                {
                    sheet.PasteFromFile();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Edit Delete
        /// </summary>
        internal virtual void Menu_Edit_Delete(BarItem menuItem)
        {
            // Unlike the other Edit commands there is no common option check; the sheet deletes
            // its own active item.
            ISheet sheet = this.ActiveSheet;
            if (sheet == null)
            {
                return;
            }

            try
            {
                sheet.DeleteActiveItem();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        #endregion ----- Edit Menu -----

        #region ----- Control Menu -----

        /// <summary>
        /// Control Preview
        /// </summary>
        internal virtual void Menu_Control_Preview(BarItem menuItem)
        {
            try
            {
                // Preview and Pause both call Pause on the command handler.
                if (m_AsynchCommandHandler != null)
                {
                    m_AsynchCommandHandler.Pause();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Control Run
        /// </summary>
        internal virtual void Menu_Control_Run(BarItem menuItem)
        {
            try
            {
                // The top-level form's children are validated before Run; Resume calls Run without
                // that step.
                Form mdiParentForm = this.TopLevelControl as Form;
                if (mdiParentForm != null)
                {
                    // Make sure no dialog is on pending to validate
                    mdiParentForm.ValidateChildren();
                }

                if (m_AsynchCommandHandler != null)
                {
                    m_AsynchCommandHandler.Run();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Control Resume
        /// </summary>
        internal virtual void Menu_Control_Resume(BarItem menuItem)
        {
            try
            {
                if (m_AsynchCommandHandler != null)
                {
                    m_AsynchCommandHandler.Run();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Control Stop
        /// </summary>
        internal virtual void Menu_Control_Stop(BarItem menuItem)
        {
            try
            {
                if (m_AsynchCommandHandler != null)
                {
                    m_AsynchCommandHandler.Stop();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Control Pause
        /// </summary>
        internal virtual void Menu_Control_Pause(BarItem menuItem)
        {
            try
            {
                if (m_AsynchCommandHandler != null)
                {
                    m_AsynchCommandHandler.Pause();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Control Trigger
        /// </summary>
        internal virtual void Menu_Control_Trigger(BarItem menuItem)
        {
            try
            {
                // The manual trigger goes to GroupAll; a null group makes the command a no-op.
                CtrlGroup groupAll = GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll;
                if (groupAll != null)
                {
                    groupAll.ManualTrigger();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Trigger Arm
        /// </summary>
        internal virtual void Menu_Control_Trigger_Arm(BarItem menuItem)
        {
            try
            {
                // Arming goes through the acquisition system itself and is skipped when there is
                // none.
                GlobalManager.Instance.AcquisitionSystem?.ManualTriggerArm();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Control VoiceMark
        /// </summary>
        internal virtual void Menu_Control_VoiceMark(BarItem menuItem)
        {
            try
            {
                // Toggles voice mark recording, then refreshes the Command toolbar so its button
                // shows the new state.
                if (VoiceMarkRecorder.Instance.Recording)
                {
                    VoiceMarkRecorder.Instance.StopVoiceMark();
                }
                else
                {
                    VoiceMarkRecorder.Instance.RecordVoiceMark();
                }

                this.m_DXperience.MenuBars.UpdateToolBar(ToolBarType.Command);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Control_Balance_Balance_Verify_Bridge(BarItem menuItem)
        {
        }

        /// <summary>
        /// Control Balance
        /// </summary>
        internal virtual void Menu_Control_Balance_Balance(BarItem menuItem)
        {
            Perception.Controls.ZeroBalance.DoZeroBalance(this);
        }

        internal virtual void Menu_Control_Balance_Balance_Undo(BarItem menuItem)
        {
            Perception.Controls.ZeroBalance.UndoZeroBalance(this);
        }

        /// <summary>
        /// Control CSS
        /// </summary>
        internal virtual void Menu_Control_Css(BarItem menuItem)
        {
            try
            {
                CtrlGroup ctrlGroup = GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll;
                ConditionalStartStopForm dlg = new ConditionalStartStopForm(ctrlGroup);
                dlg.ShowDialog(this);
                dlg.Dispose();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Control Reboot
        /// </summary>
        internal virtual void Menu_Control_Reboot(BarItem menuItem)
        {
            try
            {
                RebootSystemsForm frm = new RebootSystemsForm();
                frm.ShowDialog(this);
                frm.Dispose();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Logfile Enable
        /// </summary>
        internal virtual void Menu_Logfile_Enable(BarItem menuItem)
        {
            try
            {
                // Flips whether manual log entries are allowed; if flipping throws, the method
                // returns before the Logbook toolbar refresh.
                bool fEnabled = ValueLogger.Instance.AllowManualEntries;
                ValueLogger.Instance.AllowManualEntries = !fEnabled;
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                return;
            }

            this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Logbook);
        }

        /// <summary>
        /// Logfile Configuration
        /// </summary>
        internal virtual void Menu_Logfile_Configuration(BarItem menuItem)
        {
            try
            {
                // The Logbook toolbar is refreshed after the configuration dialog closes.
                ValueLoggerDialog frm = new ValueLoggerDialog();
                frm.ShowDialog(this);
                this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Logbook);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Logfile Append
        /// </summary>
        internal virtual void Menu_Logfile_Append_to_log(BarItem menuItem)
        {
            PerformManualLogEntry(this);
        }

        /// <summary>
        /// Static so any owner window can make a manual log entry. The log write runs on a worker
        /// thread while the progress form is shown modally on the caller's thread; the worker
        /// closes the progress form in its finally, which ends ShowDialog even when logging fails.
        /// </summary>
        internal static void PerformManualLogEntry(IWin32Window owner)
        {
            PerceptionProgressForm ppf = null;
            try
            {
                // Block the owner while the manual log entry is being made.
                StartManager.Instance.Block(owner, Resources.IDS_LOGGING_ACTIVE);

                ppf = new PerceptionProgressForm(ValueLogger.Instance);
                ThreadStart ts = () =>
                {
                    try
                    {
                        ValueLogger.Instance.Log(LogEntryType.ManualEntry, ValueLogger.Instance.OverWriteEntry, owner);
                    }
                    catch (Exception inner)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(inner);
                    }
                    finally
                    {
                        if (ppf != null)
                        {
                            ppf.SafeClose();
                        }
                    }
                };

                // The thread is started before ShowDialog, and SafeClose from the worker is what
                // ends the modal wait.
                Thread workerThread = PerceptionThread.CreateUIThread(ts, "Workbook_PerformManualLogEntry");
                workerThread.Start();
                ppf.ShowDialog(owner);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
            finally
            {
                // The owner is unblocked and the progress form disposed whether or not logging
                // succeeded.
                StartManager.Instance.Unblock(owner);
                if (ppf != null)
                {
                    ppf.Dispose();
                }

                ppf = null;
            }
        }

        /// <summary>
        /// Logfile Clear
        /// </summary>
        internal virtual void Menu_Logfile_Clear_Log(BarItem menuItem)
        {
            try
            {
                ValueLogger.Instance.ClearLog();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// LogfileExcel
        /// </summary>
        internal virtual void Menu_Logfile_Open_In_Excel(BarItem menuItem)
        {
            try
            {
                ValueLogger.Instance.ShowInExcel();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        #endregion ----- Control Menu -----

        #region ----- Automation Menu -----

        internal virtual void Menu_Automation_Process_Display(BarItem menuItem)
        {
            try
            {
                // Both automation display commands need an active user sheet with an IComComponent
                // display; the COM interface is then passed as ITimeDisplay, which is null when it
                // is of another type.
                IUserSheet sheet = SheetManager.Instance.GetActiveSheet() as IUserSheet;
                if (sheet == null) return;

                IComComponent comComponent = sheet.ActiveDisplay as IComComponent;
                if (comComponent == null) return;

                ITimeDisplay display = comComponent.ComInterface as ITimeDisplay;

                AutomationProcess.HandleProcessDisplay(display, this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Automation_Display(BarItem menuItem)
        {
            try
            {
                IUserSheet sheet = SheetManager.Instance.GetActiveSheet() as IUserSheet;
                if (sheet == null) return;

                IComComponent comComponent = sheet.ActiveDisplay as IComComponent;
                if (comComponent == null) return;

                ITimeDisplay display = comComponent.ComInterface as ITimeDisplay;

                AutomationProcess.HandleDisplayPostProcessingSetup(display, this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Automation_Files(BarItem menuItem)
        {
            try
            {
                AutomationProcess.HandleFilePostProcessingSetup(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Automation_Acq(BarItem menuItem)
        {
            try
            {
                // The stored automation settings are handed to the setup and then reset to an
                // empty string in memory; Save is not called here.
                string settings = Properties.Settings.Default.DataAutomation_Settings;
                AutomationProcess.HandleRecordingAutomatedProcessingSetup(settings, this);
                Properties.Settings.Default.DataAutomation_Settings = string.Empty;
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        #endregion ----- Automation Menu -----

        #region ----- Merge Menu -----

        internal virtual void Menu_Merge_Files(BarItem menuItem)
        {
            try
            {
                // The merger is told the single-file recording before it opens and is disposed by
                // the using block.
                using (Merger merger = new Merger())
                {
                    merger.SingleFile = GlobalManager.Instance.GetSingleFileRecording();
                    merger.ShowDialog(this);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        #endregion ----- Merge Menu -----

        #region ----- Word Menu -----

        internal virtual void Menu_Word_Reporting(BarItem menuItem)
        {
            try
            {
                // Both Word reports open their dialogs through shared action instances with this
                // window as owner.
                GUIReportToWordAction.Instance.ExecuteDialog(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Word_Quick_Report(BarItem menuItem)
        {
            try
            {
                GUIQuickReportToWordAction.Instance.ExecuteDialog(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        #endregion ----- Word Menu -----

        #region ----- Script Menu -----

        internal virtual void Menu_Script_Manager(BarItem menuItem)
        {
            try
            {
                UserKeyManager.Instance.ScriptManager.ExecuteDialog(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        #endregion ----- Script Menu -----

        #region ----- Window menu -----

        internal virtual void Menu_Window_AutomationProgress(BarItem menuItem)
        {
            // Only a check item has a Checked value; the progress view is shown or hidden
            // according to the inverse of that value.
            BarCheckItem check = menuItem as BarCheckItem;
            if (check == null)
            {
                return;
            }

            try
            {
                AutomationProcess.Instance.ShowProgress(!check.Checked, this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Window_ContinuousWritingRateDetails(BarItem menuItem)
        {
            try
            {
                ContinuousStorageInformationProvider.Instance.ShowOrActivateDetails(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Window_NavigationKeysProperties(BarItem menuItem)
        {
            try
            {
                UserKeyManager keymgr = UserKeyManager.Instance;
                keymgr.EditCursorNavigationProperties(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Window_UserKeys_AddNew(BarItem menuItem)
        {
            try
            {
                // We are unable to reuse the CM_USERKEY1 or CM_USERKEY10, because
                // the disposable GUI components, contained by the docking pane, do 
                // not handle Re-initialization. Thus, we will just find another spot.
                int nextResourceSpot = menuItem.Id + 1;
                // Starting from the menu item's id plus one, the number is raised until no user
                // key pane uses it, with a fresh scan after every raise. Example: item id 100 with
                // panes 101 and 102 gives 103.
                List<DockPanelPlus> existingUserKeyDockings;
                if (m_DXperience.DockingPanes.FindPanelsByType(PaneType.UserKeyGroup, out existingUserKeyDockings))
                {
                    bool foundOccupied;
                    do
                    {
                        foundOccupied = false;
                        foreach (DockPanelPlus userKeyDockPanel in existingUserKeyDockings)
                        {
                            if (userKeyDockPanel.Id == nextResourceSpot)
                            {
                                nextResourceSpot++;
                                foundOccupied = true;
                                break;  // Keep going ...
                            }
                        }
                    }
                    while (foundOccupied);
                }

                // The display name counts from the menu item id, so 103 with id 100 gives the user
                // keys text followed by 3; the number as text becomes the group's key.
                string userGroupName = string.Format("{0} {1}", Resources.IDS_USERKEYS,
                    (nextResourceSpot - menuItem.Id).ToString());
                IUserKeyGroup userKeyGroup = UserKeyManager.Instance.CreateNewUserKeyGroup(
                    userGroupName, nextResourceSpot.ToString(), UserKeyManager.Instance.ScriptManager);
                // The pane is added to the docking panes before the group is registered with the
                // user key manager.
                m_DXperience.DockingPanes.AddUserKeyGroupControl(userKeyGroup);

                UserKeyManager.Instance.AddUserKeyGroup(userKeyGroup);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal void Menu_Sheets_ManageSheets(BarItem menuItem)
        {
            // A null menu item ends the command before the dialog opens.
            if (menuItem == null)
            {
                return;
            }

            try
            {
                ManageSheetsDialog frm = new ManageSheetsDialog();
                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        #endregion ----- Window menu -----

        #region ----- Help menu -----

        /// <summary>
        /// Help About
        /// </summary>
        internal virtual void Menu_Help_About(BarItem menuItem)
        {
            // A 64-bit process, detected by an 8-byte IntPtr, passes the second application id to
            // the native about dialog.
            string appID = "{77D72379-3232-005A-BBAA-2B6F0E8172EA}";

            if (IntPtr.Size == 8)
            {
                appID = "{77D72379-6464-005A-BBAA-2B6F0E8172EA}";
            }

            NicUI.nicAboutDlg(Handle, appID);
        }

        internal virtual void Menu_Help_ReleaseNotes(BarItem menuItem)
        {
            string ReleaseNotesLink = ReleaseNotesHelper.GetReleaseNotesFileLocation();

            // The release notes location must be an existing directory; otherwise its path is
            // reported and nothing opens.
            if (!Directory.Exists(ReleaseNotesLink))
            {
                string msg = string.Format(Resources.IDS_RELEASE_NOTES_NOTFOUND, ReleaseNotesLink);

                PerceptionMessageBox.Show(this, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Process.Start hands the folder to the shell, which opens it.
            System.Diagnostics.Process.Start(ReleaseNotesLink);
        }

        internal virtual void Menu_Help_UpdateSoftware(BarItem menuItem)
        {
            UpdateHelper.Update(RunType.Manual, this);
        }

        internal virtual void Menu_Help_UpdateKey(BarItem menuItem)
        {
            try
            {
                // Without the key helper there is nothing to update.
                if (SecurityKeyHelperWinforms.Instance == null)
                {
                    return;
                }

                string errorComment;
                // A failed update shows the helper's error text when it gives one, then stops.
                if (!SecurityKeyHelperWinforms.Instance.UpdateKey(this, out errorComment))
                {
                    if (errorComment != null)
                    {
                        PerceptionMessageBox.Show(this, errorComment, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    return;
                }

                // validity will raise security key changed, so do not have to do that here.
                SecurityKeyHelperWinforms.Instance.CheckValidity(true, out _, out _, out _);

                // After a successful update, validity is checked again with its results discarded,
                // then the demo state is checked.
                DemoHelper.Instance.CheckDemo();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Help_OpenCloudTool(BarItem menuItem)
        {
            try
            {
                CloudHelper.StartCloudUploadTool();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Help_OpenDiagnosticsFolder(BarItem menuItem)
        {
            try
            {
                // Opens the diagnostics folder through the shell.
                System.Diagnostics.Process.Start(Common.Folders.Diagnostics);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Help_PerformanceTests(BarItem menuItem)
        {
            try
            {
                SystemPerformanceTestHelper helper = new SystemPerformanceTestHelper();
                helper.PerformTests(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Help_Network_Connections(BarItem menuItem)
        {
            try
            {
                NetworkInformationProvider.Instance.ShowOrActivateDetails(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Help_ViewHelp(BarItem menuItem)
        {
            try
            {
                OpenHelpOnActiveControl(this);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Intercepts the message tested below before the base handler runs.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // For this message in the workbook itself, where the help menu item is restricted, no
            // help is opened. Help is opened for any other focused form.
            if (m.Msg == 83)
            {
                // Finds the focused form on this thread; when that is this workbook and the View
                // Help item is restricted, the message is swallowed without calling base.
                Form activeForm = GetActiveForm();
                if (activeForm == this)
                {
                    var helpTopicsRestricted = !PerceptionObjectManager.Instance.Allowed(MenuItemType.HelpViewHelp);
                    if (helpTopicsRestricted)
                    {
                        // this will be handled dedicated to the Help menu item
                        return;
                    }
                }

                // For any other focused form, or when help is allowed, help opens for its active
                // control and the message still reaches base.
                OpenHelpOnActiveControl(activeForm);
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Does nothing without a form or when no help is available; otherwise opens the manual at
        /// the topic found for the focused control, passing null when no topic was found.
        /// </summary>
        private void OpenHelpOnActiveControl(Form form)
        {
            if (form == null)
            {
                return;
            }

            if (!PerceptionHelp.IsHelpAvailable)
            {
                return;
            }

            PerceptionHelp.OpenPerceptionManual(GetHelpForActiveControlOnForm(form));
        }

        /// <summary>
        /// Finds the innermost active control and walks up its parents to the first that implements
        /// IPerceptionHelp.
        /// </summary>
        private IPerceptionHelp GetHelpForActiveControlOnForm(Form form)
        {
            if (form == null)
            {
                return null;
            }

            Control ctrl = GetActiveControl(form);
            return GetHelpTopicFromControl(ctrl);
        }

        /// <summary>
        /// Returns the first open form owned by the calling thread that contains focus; forms of
        /// other threads are skipped because InvokeRequired is true for them, and an error yields
        /// null.
        /// </summary>
        private Form GetActiveForm()
        {
            try
            {
                foreach (Form curForm in Application.OpenForms)
                {
                    if (!curForm.InvokeRequired && curForm.ContainsFocus)
                    {
                        return curForm;
                    }
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }

            return null;
        }

        /// <summary>
        /// Recursive: tries the control, then each parent, until Parent is null. Example: if only
        /// the enclosing sheet implements IPerceptionHelp, a text box in a panel on that sheet
        /// resolves to the sheet.
        /// </summary>
        private IPerceptionHelp GetHelpTopicFromControl(Control ctrl)
        {
            if (ctrl == null)
            {
                return null;
            }

            // try and find the help topic on the currently active control            
            IPerceptionHelp help = ctrl as IPerceptionHelp;

            // found help on the currently active control
            if (help != null)
            {
                return help;
            }

            // as we could not find a 'help topic' on the currently active control, check its parent...
            return GetHelpTopicFromControl(ctrl.Parent);
        }

        /// <summary>
        /// Descends through nested containers' ActiveControl to the innermost control; a container
        /// that has no active child is returned itself, and a container with no active control
        /// gives null.
        /// </summary>
        private Control GetActiveControl(ContainerControl containerControl)
        {
            if (containerControl == null)
            {
                return null;
            }

            Control activeControl = containerControl.ActiveControl;

            //it can happen that the containercontrol has the focus, but no active control yet
            if (activeControl == null)
            {
                return null;
            }

            if (activeControl is ContainerControl)
            {
                // see if the container control has an active child control
                Control tmpActiveControl = GetActiveControl((ContainerControl)activeControl);
                if (tmpActiveControl != null)
                {
                    // yes: return the active child control of the container control
                    return tmpActiveControl;
                }
            }

            // the container control does NOT have an active child control
            return activeControl; // return the container control
        }
        #endregion ----- Help menu -----

        #region ----- Definer Menu -----

        internal virtual void Menu_Definer_SetUpMenuRestrictions(BarItem menuItem)
        {
            try
            {
                // The setup form is built once with this DXperience and reused on later openings;
                // Finish disposes it.
                if (m_MenuRestrictionsSetupForm == null)
                {
                    m_MenuRestrictionsSetupForm = new MenuRestrictionsSetupForm(m_DXperience);
                }

                if (m_MenuRestrictionsSetupForm != null)
                {
                    this.m_MenuRestrictionsSetupForm.ShowDialog(this);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        internal virtual void Menu_Definer_SetUpControlRestrictions(BarItem menuItem)
        {
            try
            {
                if (m_ControlRestrictionsSetupForm == null)
                {
                    // Control restrictions are set up for the PowerWizardRestrictionID type; the
                    // form is kept and reused the same way.
                    m_ControlRestrictionsSetupForm = new ControlRestrictionsSetupForm(typeof(Perception.PowerWizard.PowerWizardRestrictionID));
                }

                if (m_ControlRestrictionsSetupForm != null)
                {
                    this.m_ControlRestrictionsSetupForm.ShowDialog(this);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Definer Menu Set Password
        /// </summary>
        internal virtual void Menu_Definer_SetPassword(BarItem menuItem)
        {
            try
            {
                // The password dialogs are disposed by their using blocks, and their results are
                // not used here.
                using (SetRestrictionsPasswordForm frm = new SetRestrictionsPasswordForm())
                {
                    frm.ShowDialog(this);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Definer Menu Change Password
        /// </summary>
        internal virtual void Menu_Definer_ChangePassword(BarItem menuItem)
        {
            try
            {
                using (ChangeRestrictionsPasswordForm frm = new ChangeRestrictionsPasswordForm())
                {
                    frm.ShowDialog(this);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Definer Menu Clear Password
        /// </summary>
        internal virtual void Menu_Definer_ClearPassword(BarItem menuItem)
        {
            try
            {
                using (ClearRestrictionsPasswordForm frm = new ClearRestrictionsPasswordForm())
                {
                    frm.ShowDialog(this);
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        #endregion ----- Definer Menu -----

        #endregion [ Handle Menu ]

        #region [ Notifications ]
        /// <summary>
        /// Updates the active recording name when a recording is closed
        /// </summary>
        private void m_OpenRecordings_RecordingClosed(object sender, string name, string referenceName)
        {
            // Opening and closing a recording both recompute the shown name from ActiveRecording
            // on the UI thread, rather than using the name passed in.
            this.InvokeOnUI(SetActiveRecordingName);
        }

        /// <summary>
        /// Updates the active recording name when a recording is opened
        /// </summary>
        private void m_OpenRecordings_RecordingOpened(object sender, string name, string referenceName)
        {
            this.InvokeOnUI(SetActiveRecordingName);
        }

        private void SetActiveRecordingName()
        {
            // With no recordings or no active one, the status bar shows the none text and no
            // recent entry is stored.
            RmOpenRecording activeRecording = null;
            if (m_OpenRecordings != null)
            {
                activeRecording = m_OpenRecordings.ActiveRecording;
            }

            string activeRecordingFileName = null;
            string path = null;

            if (activeRecording != null)
            {
                path = activeRecording.FullPath;
                activeRecordingFileName = Path.GetFileName(path);
            }

            if (string.IsNullOrEmpty(activeRecordingFileName))
            {
                activeRecordingFileName = DXperienceResources.IDS_NONE;
            }

            // The status bar pane at index 3 holds the active recording's file name.
            this.DXperience.StatusBar.SetPaneText(3, activeRecordingFileName, true);
            // The full path, not the file name, goes to the recent experiments list.
            StoreLUExperiment(path);
        }

        /// <summary>
        /// Keeps a most-recent-first list of at most LU_SIZE paths: an existing entry moves to the
        /// front, a new one is inserted there, and entries past LU_SIZE are dropped. Example: with
        /// ten entries a new path makes eleven and the one at index 10 goes; a path already at
        /// index 4 just moves to index 0.
        /// </summary>
        private static void StoreLUExperiment(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            System.Collections.Specialized.StringCollection MRUList = Properties.Settings.Default.LUExperiments;
            if (MRUList == null)
            {
                MRUList = new System.Collections.Specialized.StringCollection();
            }

            // StringCollection compares exactly, so the same path in a different letter case
            // counts as a separate entry.
            if (MRUList.Contains(path))
            {
                MRUList.Remove(path);
            }

            MRUList.Insert(0, path);
            while (MRUList.Count > LU_SIZE)
            {
                MRUList.RemoveAt(LU_SIZE);
            }

            // Saved at once, then also added to the taskbar's recent files.
            Properties.Settings.Default.LUExperiments = MRUList;
            Properties.Settings.Default.Save();

            TaskBar.AddRecentFile(path);
        }

        /// <summary>
        /// Update the menu and the control buttons when the status has been changed
        /// </summary>
        private void m_GroupAll_StorageActiveChangedEx(object sender, bool newVal)
        {
            // Storage changes refresh the status toolbar, the experiment file menu and the command
            // and acquisition toolbars, on the UI thread.
            this.InvokeOnUI(() => 
            {
                // StorageActiveChanged only fired on common for single group anyway.
                this.DXperience.MenuBars.UpdateToolBar(ToolBarType.ExperimentStatus);
                this.DXperience.MenuBars.UpdateMenu(MenuType.ExperimentFile);
                this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Command);
                this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Acquisition);
            });
        }

        private void GroupAll_TriggerStateChanged(object sender, int Idle, int Blocked, int WasBlocked, int WaitingForTrigger, int Triggered, int WaitingForArm, int Armed, int TriggerCount, bool AllTriggerCountsEqual)
        {
            // Trigger state changes refresh only the experiment file menu and Command toolbar; the
            // counts in the arguments are not used.
            this.InvokeOnUI(() =>
            {
                this.DXperience.MenuBars.UpdateMenu(MenuType.ExperimentFile);
                this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Command);
            });
        }

        /// <summary>
        /// Update the menu and the control buttons when the status has been changed
        /// Fixed defect 27370: Closing workbook while closing and reacquiring leaves Supervisor open.
        /// </summary>
        private void m_GroupAll_AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            this.InvokeOnUI(() =>
            {
                this.DXperience.MenuBars.UpdateToolBar(ToolBarType.ExperimentStatus);
                this.DXperience.MenuBars.UpdateMenu(MenuType.ExperimentFile);
                this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Command);
                this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Acquisition);

                // Running plus OneShot of 0 covers paused, stopping and idle alike; for example
                // Running 0, OneShot 0, Paused 2 stops the voice mark.
                if (Running + OneShot == 0)
                {
                    // We've either been paused or fully stopped. The voicemark must be stopped since
                    // we're about to store the new data.
                    VoiceMarkRecorder.Instance.StopVoiceMark();
                }
            });
        }

        /// <summary>
        /// Property change handlers on the setup and trigger setup are added in Hook and removed in
        /// Unhook through the shared PropertyChanged helper.
        /// </summary>
        private void HookSetup(IAcquisitionSetup setup)
        {
            Core.Property.PropertyChanged.HookPropertyChanged(setup, this.acquisitionSetup_PropertyChanged);
        }

        private void UnhookSetup(IAcquisitionSetup setup)
        {
            Core.Property.PropertyChanged.UnhookPropertyChanged(setup, this.acquisitionSetup_PropertyChanged);
        }

        private void HookTriggerSetup(IAcquisitionTriggerSetup triggerSetup)
        {
            Core.Property.PropertyChanged.HookPropertyChanged(triggerSetup, this.triggerSetup_PropertyChanged);
        }

        private void UnhookTriggerSetup(IAcquisitionTriggerSetup triggerSetup)
        {
            Core.Property.PropertyChanged.UnhookPropertyChanged(triggerSetup, this.triggerSetup_PropertyChanged);
        }

        private void acquisitionSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only DataStorageMode refreshes the menus; every other property change is ignored.
            switch (e.PropertyName)
            {
                case nameof(IAcquisitionSetup.DataStorageMode):
                    this.InvokeOnUI(() =>
                    {
                        this.DXperience.MenuBars.UpdateMenu(MenuType.ExperimentFile);
                        this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Command);
                    });
                    break;
            }
        }

        private void triggerSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only TriggerArmEnabled refreshes the menus; other trigger setup changes are ignored.
            switch (e.PropertyName)
            {
                case nameof(IAcquisitionTriggerSetup.TriggerArmEnabled):
                    this.InvokeOnUI(() =>
                    {
                        this.DXperience.MenuBars.UpdateMenu(MenuType.ExperimentFile);
                        this.DXperience.MenuBars.UpdateToolBar(ToolBarType.Command);
                    });
                    break;
            }
        }

        private void SheetManager_Cleared(object Sender, EventArgs E)
        {
            this.InvokeOnUI(SheetManager_Cleared_Internal);
        }

        /// <summary>
        /// Closes the first child until none remain; each Close removes that child from
        /// MdiChildren, so the array is read again on every pass. The copied menus are then
        /// cleared.
        /// </summary>
        private void SheetManager_Cleared_Internal()
        {
            // Close all children
            while (this.MdiChildren.Length != 0)
            {
                this.MdiChildren[0].Close();
            }

            if (this.DXperience != null)
            {
                this.DXperience.MenuBars.CopyMenus(null);
            }
        }

        private void SheetManager_ItemRemoved(object Sender, GenericEventArgs<ISheet> Item)
        {
            this.InvokeOnUI(() => SheetManager_ItemRemoved_Internal(Item));
        }

        /// <summary>
        /// Ignores sheets not hosted on a child form of this workbook; for its own, it disposes the
        /// sheet control, detaches its events, closes the host form and clears the copied menus.
        /// </summary>
        private void SheetManager_ItemRemoved_Internal(GenericEventArgs<ISheet> Item)
        {
            UserControl control = Item.Data as UserControl;
            if (control == null || control.ParentForm == null)
            {
                return;
            }

            Form form = control.ParentForm;
            if (form.MdiParent != this)
            {
                return;
            }

            try
            {
                if (!control.IsDisposed)
                {
                    control.Dispose();
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
            UnhookSheet(Item.Data);

            // An MdiForm host is closed through Close(false); any other form through the plain
            // Close.
            MdiForm mdiTmpForm = form as MdiForm;
            if (mdiTmpForm != null)
            {
                mdiTmpForm.Close(false);
            }
            else
            {
                form.Close();
            }

            if (this.DXperience != null)
            {
                this.DXperience.MenuBars.CopyMenus(null);
            }
        }

        protected virtual void InternalWorkbench_Cleared(object Sender, EventArgs E)
        {
            // When the workbench is cleared, this workbook closes without confirmation; the primary one, the main
            // window the program runs on, stays.
            if (this != m_wbLocal.PrimaryWorkbook)
                this.InvokeOnUI(() => this.Close(false));
        }

        /// <summary>
        /// Tool item changes from the hooked sheet rebuild only the dynamic toolbar, on the UI
        /// thread.
        /// </summary>
        private void ActiveSheet_ToolItemsUpdated(object sender, EventArgs e)
        {
            this.InvokeOnUI(this.ActiveSheet_ToolItemsUpdated_Internal);
        }

        private void ActiveSheet_ToolItemsUpdated_Internal()
        {
            if (this.DXperience != null)
            {
                this.DXperience.MenuBars.UpdateDynamicToolBar();
            }
        }

        /// <summary>
        /// The workbook may be disposed by the time the queued call runs, so that is checked inside
        /// the UI callback; menus are copied from the sheet active then, not from the sender.
        /// </summary>
        private void activeSheet_RebuildDynamicMenuRequested(object sender, EventArgs e)
        {
            this.InvokeOnUI(() =>
            {
                if (this.IsDisposed)
                {
                    return;
                }

                if (this.DXperience != null)
                {
                    this.DXperience.MenuBars.CopyMenus(this.ActiveSheet);
                }
            });
        }

        /// <summary>
        /// Removes itself from the form and unhooks the form's sheet, so a sheet's events reach the
        /// workbook only while its form is the active child.
        /// </summary>
        private void ActiveMdiChild_Deactivate(object sender, EventArgs e)
        {
            Form form = sender as Form;
            if (form == null)
            {
                return;
            }

            // Clear update ActionList event hook
            form.Deactivate -= ActiveMdiChild_Deactivate;
            ISheet activeMdiSheet = Misc.GetContainedSheet(form);
            UnhookSheet(activeMdiSheet);
        }

        #endregion [ Notifications ]

        #region ----- Workbook Deserialization -----

        /// <summary>
        /// Screen.FromRectangle returns the nearest screen even when the bounds touch none, so an
        /// intersection test follows. Example: a window at x 5000 on a single 1920-pixel-wide
        /// monitor moves to the primary working area's top left, keeping its size.
        /// </summary>
        protected void CheckScreenLocation()
        {
            // Getting workbench's screen
            Screen screen = Screen.FromRectangle(this.Bounds);
            if (!screen.Bounds.IntersectsWith(this.Bounds))
            {
                // Workbench was out of its screen: getting the primary screen and setting window to 0,0
                Screen primary = Screen.PrimaryScreen;
                this.Location = primary.WorkingArea.Location;
            }
        }

        /// <summary>
        /// Constructor used when deserializing a Workbook.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The serialization context.</param>
        protected Workbook(SerializationInfo info, StreamingContext context)
        {
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = "GUI (Workbook)";
            }

            // Marks this instance as created from saved data.
            m_bDeserializing = true;

            InitWorkbook();
            // A manual start position lets the saved location applied in SetObjectData take
            // effect.
            this.StartPosition = FormStartPosition.Manual;
            // A 1x1 pixel region leaves only one pixel of the window visible while the saved data
            // is applied.
            this.Region = new Region(new Rectangle(0, 0, 1, 1));

            // InitDXperience is not called here; SetObjectData calls it when the dock manager is
            // not set up yet, with the flag telling whether a layout will be restored.
            SetObjectData(info);
        }

        /// <summary>
        /// Reads a saved workbook (name, bounds, panes, bars, sheets to add) into this window: a new one, or the main
        /// window, which keeps its window when a workbench or an experiment is loaded.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        internal void SetObjectData(SerializationInfo info)
        {
            // The current name is passed as the default for a missing UserName entry.
            m_strUserName = Tools.GetValue(info, "UserName", m_strUserName);

            // The load is bracketed by progress notifications carrying the invariant and the
            // localized resource text.
            ProgressNotifier.Notify("LoadVwb", new ProgressNotifierEventArgs(0, string.Format(
                Tools.GetInvariantResourceString(VwbProgress.Resources.ResourceManager, "IDS_LOAD_WORKBOOK"),
                m_strUserName), string.Format(VwbProgress.Resources.IDS_LOAD_WORKBOOK, m_strUserName), "Workbook", EntryType.Start));

            // Defaults to maximized when no window state was saved.
            FormWindowState wState = Tools.GetValue(info, "WindowState", FormWindowState.Maximized);
            Rectangle rBounds = Tools.GetValue(info, "RestoreBounds", this.RestoreBounds);
            // The window is first set to Normal so Location and Size take the saved restore
            // bounds; maximizing waits for Shown.
            this.WindowState = FormWindowState.Normal;
            this.Location = rBounds.Location;
            this.Size = rBounds.Size;
            if (wState == FormWindowState.Maximized)
            {
                // Deferred maximize: the handler removes itself after one use.
                Shown += Workbook_ShownMaximize;
                if (this.Visible)
                {
                    // The main window, shown already, maximizes at once.
                    Workbook_ShownMaximize(this, EventArgs.Empty);
                }
            }

            // Check screen location before adjusting visibility based on license.
            CheckScreenLocation();

            // Missing entries leave these null, and an empty layout string counts as no layout.
            m_lstSerializedPanes = Tools.GetValue(info, "PaneTypes", (List<PaneSerializeData>)null);
            string dockInfo = Tools.GetValue(info, "DockManager", (string)null);
            string barInfo = Tools.GetValue(info, "BarManager", (string)null);

            bool bDockInfo = !string.IsNullOrEmpty(dockInfo);
            bool bBarInfo = !string.IsNullOrEmpty(barInfo);
            // Either layout being present makes InitDXperience treat this as a load from saved
            // data.
            m_bDeserializingDXperience = (bDockInfo || bBarInfo);
            // InitDXperience must run before the layouts are restored, because the restore calls
            // below write into the managers that it sets up. The main window has them already; its
            // panes give way to the saved ones.
            if (this.DXperience.DockManager == null)
            {
                InitDXperience(m_bDeserializingDXperience);
            }
            else
            {
                this.DXperience.DockingPanes.Clear();
            }
            // The user key panes come first, under their saved ids, so the dock layout below finds them.
            AddUserKeyPanes(Tools.GetValue(info, "UserKeys", new Dictionary<string, string[]>()));

            MemoryStream ms;
            if (bDockInfo)
            {
                // The dock layout is restored from the UTF-8 text GetObjectData stored, after the
                // user key panes already exist.
                using (ms = GetStreamFromUTF8String(dockInfo))
                {
                    this.dockManager.RestoreLayoutFromStream(ms);
                    ms.Close();
                }
            }

            if (bBarInfo)
            {
                using (ms = GetStreamFromUTF8String(barInfo))
                {
                    // The bar layout is restored the same way.
                    this.barManager.RestoreLayoutFromStream(ms);
                    ms.Close();
                }
            }

            // Missing sheets or states give empty lists, and a missing index keeps the current
            // value, -1 for a new instance.
            m_tdmLstSheets = Tools.GetValue(info, "Sheets", new List<ISheet>());
            m_tdmLstUIStates = Tools.GetValue(info, "UIStates", new List<UIState>());
            m_tdmiActiveIndex = Tools.GetValue(info, "SheetIndex", m_tdmiActiveIndex);

            // Without the option CSI_Allowed checks, CSI sheets are destroyed and dropped, walking
            // backwards so RemoveAt does not shift entries not yet visited; the state at the same
            // index goes too.
            if (!CSI_Allowed())
            {
                for (int i = m_tdmLstSheets.Count - 1; i >= 0; i--)
                {
                    ISheet sheet = m_tdmLstSheets[i];
                    if (sheet != null && SheetManager.Instance.IsCSISheet(sheet))
                    {
                        m_tdmLstSheets.RemoveAt(i);
                        m_tdmLstUIStates.RemoveAt(i);
                        SheetManager.Instance.Destroy(sheet);
                    }
                }
            }

            // If we're loading on a 'precision' run mode, derived workbooks should not create app sheets
            // Otherwise, possible SP violation with e.g. FeatureSheet looking for Firmware modifiers
            if (GlobalManager.ApplicationMode != ApplicationMode.Default)
            {
                // Outside the default application mode, application sheets are removed from both
                // lists and destroyed the same way.
                for (int i = m_tdmLstSheets.Count - 1; i >= 0; i--)
                {
                    IApplicationSheet sheet = m_tdmLstSheets[i] as IApplicationSheet;
                    if (sheet != null)
                    {
                        m_tdmLstSheets.RemoveAt(i);
                        m_tdmLstUIStates.RemoveAt(i);
                        SheetManager.Instance.Destroy(sheet);
                    }
                }
            }

            ProgressNotifier.Notify("LoadVwb", new ProgressNotifierEventArgs(0, string.Format(
                Tools.GetInvariantResourceString(VwbProgress.Resources.ResourceManager, "IDS_LOAD_WORKBOOK_END"),
                m_strUserName), string.Format(VwbProgress.Resources.IDS_LOAD_WORKBOOK_END, m_strUserName), "Workbook", EntryType.Start));
        }

        /// <summary>
        /// Makes the saved user key panes again: each gets its key group, number, pane id, name and keys back.
        /// </summary>
        private void AddUserKeyPanes(Dictionary<string, string[]> userKeys)
        {
            // Only user key pane entries whose number appears in the saved UserKeys dictionary are
            // rebuilt; the number is reused as the group key and the saved ID is put back so the
            // dock layout restored next matches the pane.
            foreach (PaneSerializeData pane in m_lstSerializedPanes ?? new List<PaneSerializeData>())
            {
                string[] nameAndKeys;
                if (pane.PaneType != PaneType.UserKeyGroup || !userKeys.TryGetValue(pane.Data, out nameAndKeys))
                {
                    continue;
                }

                IUserKeyGroup userKeyGroup = UserKeyManager.Instance.CreateNewUserKeyGroup(
                    nameAndKeys[0], pane.Data, UserKeyManager.Instance.ScriptManager);
                DockPanelPlus panel = m_DXperience.DockingPanes.AddUserKeyGroupControl(userKeyGroup);
                // Index 0 holds the pane text and index 1 the keys string, as GetObjectData wrote
                // them.
                panel.ID = pane.Id;
                ((UserKeysControl)panel.Control).Keys = nameAndKeys[1];
                UserKeyManager.Instance.AddUserKeyGroup(userKeyGroup);
            }
        }

        /// <summary>
        /// Check if security key will allow CSI products to be loaded at full visibility.
        /// </summary>
        private bool CSI_Allowed()
        {
            return SecurityKeyHelper.Instance.OptionAllowed(256);
        }

        private void Workbook_ShownMaximize(object sender, EventArgs e)
        {
            // Removes itself first so a later Shown does not maximize again.
            this.Shown -= Workbook_ShownMaximize;

            // Since deserialization is performed while the window is (virtually) invisible,
            // instruct the window manager to maximize the window only after it has been shown.
            this.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// A callback for Serialization.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The serialization context.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("UserName", m_strUserName);

            // RestoreBounds gives the normal-state rectangle while minimized or maximized; in
            // Normal state the current location and size are used directly.
            Rectangle rBounds = this.RestoreBounds;
            if (this.WindowState == FormWindowState.Normal)
            {
                rBounds = new Rectangle(this.Location, this.Size);
            }

            info.AddValue("RestoreBounds", rBounds);
            info.AddValue("WindowState", this.WindowState);

            // Every DockPanelPlus is listed with its ID and type; user key panes also carry their
            // number as text, which keys the UserKeys entry written next.
            m_lstSerializedPanes = new List<PaneSerializeData>(dockManager.Panels.Count);
            foreach (DockPanel curPane in dockManager.Panels)
            {
                DockPanelPlus panel = curPane as DockPanelPlus;
                if (panel != null)
                {
                    PaneType type = panel.PaneType;

                    // Could be PERC_CHAN1_16, DNSR1_32, all of them.. but we need to know
                    // exactly which one is it.
                    if (type == PaneType.UserKeyGroup)
                    {
                        m_lstSerializedPanes.Add(new PaneSerializeData(panel.ID, panel.PaneType, panel.Id.ToString()));
                    }
                    else
                    {
                        m_lstSerializedPanes.Add(new PaneSerializeData(panel.ID, panel.PaneType, string.Empty));
                    }
                }
            }

            info.AddValue("PaneTypes", m_lstSerializedPanes);

            // Each user key pane's name and keys (as the user keys' key controls write them), by its number.
            var userKeys = new Dictionary<string, string[]>();
            // Collects the name and keys of each user key pane, keyed by the pane number as text,
            // for AddUserKeyPanes to rebuild.
            foreach (DockPanelPlus panel in m_DXperience.DockingPanes.Panels)
            {
                UserKeysControl keys = panel.Control as UserKeysControl;
                if (panel.PaneType == PaneType.UserKeyGroup && keys != null)
                {
                    userKeys[panel.Id.ToString()] = new[] { panel.Text, keys.Keys };
                }
            }
            info.AddValue("UserKeys", userKeys);

            MemoryStream ms;
            string serialized;

            // Layouts are stored as the UTF-8 text of the saved streams; SetObjectData turns them
            // back into streams.
            using (ms = new MemoryStream())
            {
                this.dockManager.SaveLayoutToStream(ms);
                serialized = GetUTF8StringFromStream(ms);
                ms.Close();
            }

            info.AddValue("DockManager", serialized);

            using (ms = new MemoryStream())
            {
                barManager.SaveLayoutToStream(ms);
                serialized = GetUTF8StringFromStream(ms);
                ms.Close();

                // DevExpress serializes these tags but i dont see a way to use them.
                // Actually when trying to deserialize the <Items> these change automatically
                // and they dont work. In the scenario (2) from DevExpress documentation we used
                // this we need that those items are not serialized (which i cant control) so we have
                // to remove them from stream after closing the memory stream.
                StringReader reader = new StringReader(serialized.Substring(1));  // Remove XML redundancy character.
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);

                // Let's create an xml snippet so we can use xpath to remove parts.
                XmlNode elementSnippet = doc;

                // This is the seldom child node that appears, that corresponds to the addtional bars
                // we dont have. It must be removed.
                XmlNode itemsNode = elementSnippet.SelectSingleNode("descendant::*[attribute::name=\"Items\"]");
                // Only the first element with a name attribute of Items is removed.
                if (itemsNode != null)
                {
                    itemsNode.ParentNode.RemoveChild(itemsNode);
                }

                // This is the node that degenerates into the Items. In which we want to 
                // keep only the second ItemLink which is the status bar.
                XmlNodeList itemsLinksNode = elementSnippet.SelectNodes("descendant::*[attribute::name=\"ItemLinks\"]");
                // Every element with a name attribute of ItemLinks is removed from its parent.
                foreach (XmlNode itemsLinkNode in itemsLinksNode)
                {
                    itemsLinkNode.ParentNode.RemoveChild(itemsLinkNode);
                }

                using (MemoryStream newStream = new MemoryStream())
                {
                    // The cleaned document is saved back and read out as UTF-8, replacing the
                    // stored bar layout text.
                    doc.Save(newStream);
                    serialized = GetUTF8StringFromStream(newStream);
                    newStream.Close();
                }
            }

            info.AddValue("BarManager", serialized);

            // Tell the contained workbooks to serialize too.
            List<ISheet> sheets = new List<ISheet>(this.MdiChildren.Length);
            // Resize to default, since not all sheets in the list will get replaced (StartForm, etc.)
            sheets.AddRange(new ISheet[sheets.Capacity]);
            // Sheets are put at their tab index in a list pre-filled with nulls, and sheets
            // without a tab go after it. Example: children A, B, C with tabs C then A and no tab
            // for B give [C, A, null, B], and removing nulls leaves [C, A, B].
            foreach (Form mdiChild in this.MdiChildren)
            {
                ISheet sheet = Misc.GetContainedSheet(mdiChild);
                XtraMdiTabPage mdiTabPage = this.DXperience.TabbedMdi.FindTab(sheet);
                if (mdiTabPage == null)
                {
                    // Put them at the end.
                    sheets.Add(sheet);
                    continue;
                }

                // Otherwise we can keep track of this in the right position
                int index = this.DXperience.TabbedMdi.TabManager.Pages.IndexOf(mdiTabPage);
                sheets[index] = sheet;
            }

            // Remove those we're not currently keeping ...
            sheets.RemoveAll(Sheet => (Sheet == null));

            // States are taken in the same order, so they stay index-aligned with the sheets; the
            // saved index is -1 when the active sheet is not in the list.
            List<UIState> states = sheets.ConvertAll(tmpSheet => tmpSheet.UIState);
            int sheetIndex = sheets.FindIndex(Item => Item == this.ActiveSheet);

            info.AddValue("Sheets", sheets);
            info.AddValue("UIStates", states);

            info.AddValue("SheetIndex", sheetIndex);
        }

        /// <summary>
        /// Reads the whole stream from the start, whatever its current position, and decodes it as
        /// UTF-8.
        /// </summary>
        private string GetUTF8StringFromStream(Stream stream)
        {
            byte[] bytes = new byte[stream.Length];
            stream.Seek(0, SeekOrigin.Begin);
            stream.Read(bytes, 0, (int)stream.Length);
            return Encoding.UTF8.GetString(bytes);
        }

        private MemoryStream GetStreamFromUTF8String(string text)
        {
            // Callers pass only non-empty layout text.
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return new MemoryStream(bytes);  // this stream will allow you to perform the seek operations we need for deserialization.
        }

        private delegate void SheetDelegate(ISheet sheet);

        /// <summary>
        /// Adds the contained sheets after deserialization
        /// </summary>
        public virtual void OnDeserialization(object sender)
        {
            // Runs after the object graph is deserialized: sheets are added first, then the status
            // bar and menu bars are set up for the loaded workbook.
            AddSheets();

            this.DXperience.StatusBar.Init(true);
            this.DXperience.MenuBars.SetupWorkbook();
        }

        protected void AddSheets()
        {
            Cursor OldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The window is shown, if hidden, before any sheet is added.
                if (!this.Visible)
                {
                    this.Show();
                }

                if (m_tdmLstSheets == null)
                {
                    return;
                }

                List<ISheet> sheetsNotCreated = new List<ISheet>();
                foreach (ISheet tdmSheet in m_tdmLstSheets)
                {
                    if (tdmSheet != null)
                    {
                        try
                        {
                            DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Adding sheet: " + tdmSheet.UserName);
                            // A sheet the workbench does not add is set aside and removed from the
                            // lists after the loop, so the list being enumerated does not change.
                            if (GlobalManager.Instance.InternalWorkbench.AddSheetToParent(this, tdmSheet))
                            {
                                DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, "Restoring sheet: " + tdmSheet.UserName);
                                // PostLoad runs only for sheets that were added.
                                tdmSheet.PostLoad();
                            }
                            else
                            {
                                // We want to delete these sheets in a later moment.
                                sheetsNotCreated.Add(tdmSheet);
                            }
                        }
                        catch (Exception exc)
                        {
                            percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                        }
                    }
                }

                // Let them go by removing them...
                foreach (ISheet sheet in sheetsNotCreated)
                {
                    // The state is removed at the sheet's index, so the two lists stay aligned.
                    int index = m_tdmLstSheets.IndexOf(sheet);
                    if (index >= 0)
                    {
                        m_tdmLstSheets.Remove(sheet);
                        m_tdmLstUIStates.RemoveAt(index);        // These move in parallel.
                    }
                }

                // Wait until all the MdiChildren have been shown before setting the states.
                DateTime waitUntil = DateTime.Now.AddSeconds(20); // max time to wait ... we dont want to block forever.
                // The child count is taken once, and the loop compares the tab page count against
                // it until they match or the time limit passes.
                int childrenCount = this.MdiChildren.Length;
                while (this.DXperience.TabbedMdi.TabManager.Pages.Count < childrenCount)
                {
                    if ((DateTime.Now) >= waitUntil)
                    {
                        break; // its been over 20 seconds, continue with current trust level.
                    }
                }

                // set the UI States (Still on the UI thread callstack.)
                for (int i = 0; (i < this.m_tdmLstUIStates.Count) && (i < this.m_tdmLstSheets.Count); i++)
                {
                    // Each sheet gets its saved state; a sheet saved as Dispose also has its tab
                    // hidden, while any other state shows the tab.
                    ISheet sheet = this.m_tdmLstSheets[i];
                    try
                    {
                        DiagnosticLoadVwbProgress.NotifyExtendedProgress(VwbProgressCategory.Workbook, string.Format("Setting state of sheet {0} to {1}", sheet.UserName, this.m_tdmLstUIStates[i]));
                        sheet.UIState = m_tdmLstUIStates[i];
                        GlobalManager.Instance.Workbench.ToggleTabVisibility(sheet, sheet.UIState != UIState.Dispose);

                    }
                    catch (Exception exc)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                        System.Diagnostics.Trace.TraceError(Resources.IDS_MSG_SETACTIVEUISTATE, UIState.Inactive, exc.Message);
                    }
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
            finally
            {
                Cursor.Current = OldCursor;
            }
        }

        /// <summary>
        /// This method is called by the Workbench after the workbook is completely loaded.
        /// </summary>
        public virtual void PostLoad()
        {
            // Tab order is restored from the loaded list before the correct sheet is activated,
            // and the lists are cleared only afterwards, because activation reads m_tdmLstSheets
            // and m_tdmiActiveIndex.
            this.DXperience.TabbedMdi.SetTabOrder(m_tdmLstSheets.ToArray());
            ActivateCorrectSheet();

            // Clear them out.
            m_tdmLstSheets.Clear();
            m_tdmLstUIStates.Clear();
        }

        /// <summary>
        /// Cleans all panes of this workbench. It is typicall done before closing the workbench at
        /// workbench import.
        /// </summary>
        internal virtual void CleanEmptyDockingPanes()
        {
            // Clears every panel of the dock manager.
            if (this.dockManager != null)
            {
                this.dockManager.Clear();
            }
        }

        internal void SetTabOrder()
        {
            // Tab reordering is bracketed by the controller's BeginUpdate and EndUpdate so the
            // bars and tabs update once.
            this.barAndDockingController.BeginUpdate();
            this.DXperience.TabbedMdi.SetTabOrder();
            this.barAndDockingController.EndUpdate();
        }

        /// <summary>
        /// Disposes the workbook.
        /// </summary>
        /// <param name="fDisposing"></param>
        protected override void Dispose(bool fDisposing)
        {
            // Unhook and Cleanup run for both dispose paths; the designer components, hiding and
            // Finish run only when fDisposing is true.
            Unhook();

            Cleanup();

            if (fDisposing)
            {
                this.Hide();  // Don't show floating pieces any more

                if (components != null)
                {
                    components.Dispose();
                }

                // Finish runs after components.Dispose and disposes the bars, dock controls and
                // managers one by one.
                Finish();
            }

            base.Dispose(fDisposing);
        }
        #endregion ----- Workbook Deserialization -----

        #region [ Application_Idle ]

        private void Application_Idle(object sender, EventArgs e)
        {
            // Idle fires often and may arrive during or after disposal; a disposed form or one
            // without a handle is skipped.
            if (this.IsDisposed || this.Disposing)
            {
                return;
            }

            if (!this.IsHandleCreated)
            {
                return;
            }

            this.InvokeOnUI(this.Application_Idle_Internal);
        }

        private void Application_Idle_Internal()
        {
            // On each idle pass the help status item is enabled only when the focused form has a
            // help topic, and that form is kept in the item's Tag for the click handler.
            Form activeForm = GetActiveForm();

            // enable / disable help
            var statusBar = this.DXperience?.StatusBar;
            BarButtonItem helpBarItem = statusBar?.HelpStatusBarItem;
            if (helpBarItem != null)
            {
                var help = GetHelpForActiveControlOnForm(activeForm);
                helpBarItem.Enabled = help != null;
                if (helpBarItem.Enabled)
                {
                    // Tag is updated only while the item is enabled, so a disabled item keeps the
                    // last form stored.
                    helpBarItem.Tag = activeForm;
                }
            }
        }

        #endregion [ Application_Idle ]

        #region [ Help ]

        private void HookHelp()
        {
            // Unhooks first, so repeated calls keep one click handler; the item is visible only
            // when help is available.
            UnhookHelp();

            var statusBar = this.DXperience?.StatusBar;
            BarButtonItem helpBarItem = statusBar?.HelpStatusBarItem;
            if (helpBarItem != null)
            {
                helpBarItem.ItemClick += HelpStatusBarItem_ItemClick;
                helpBarItem.Visibility = PerceptionHelp.IsHelpAvailable
                    ? BarItemVisibility.Always
                    : BarItemVisibility.Never;
            }
        }

        private void HelpStatusBarItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens help for the form the idle handler last stored in the item's Tag.
            OpenHelpOnActiveControl(e?.Item?.Tag as Form);
        }

        private void UnhookHelp()
        {
            var statusBar = this.DXperience?.StatusBar;
            BarButtonItem helpBarItem = statusBar?.HelpStatusBarItem;
            if (helpBarItem != null)
            {
                helpBarItem.ItemClick -= HelpStatusBarItem_ItemClick;
            }
        }

        #endregion [ Help ]

        #region Notifications

        /// <summary>
        /// Returns the first direct child bar dock control docked at the bottom; a parent with no
        /// children gives null.
        /// </summary>
        internal static Control FindNotificationControl(Control parent)
        {
            BarDockControl dockControl = null;
            for (int i = 0; i < parent.Controls.Count; i++)
            {
                dockControl = parent.Controls[i] as BarDockControl;
                if (dockControl != null && (dockControl.DockStyle == BarDockStyle.Bottom))
                {
                    return dockControl;
                }
            }

            return dockControl;
        }

        private void NotificationAddedEvent(object sender, NotificationEventArgs e)
        {
            // Each new notification enables the item and replaces its super tip with one showing
            // the current count, disposing the old tip first.
            var statusBar = this.DXperience?.StatusBar;
            BarButtonItem notificationItem = statusBar?.NotificationStatusBarItem;
            if (notificationItem != null)
            {
                notificationItem.Enabled = true;
                if (notificationItem.SuperTip != null)
                {
                    notificationItem.SuperTip.Dispose();
                    notificationItem.SuperTip = null;
                }
                notificationItem.SuperTip = new SuperToolTip();
                string text = Resources.IDS_STATUSBAR_RECENTNOTIFICATIONS;
                notificationItem.SuperTip.Items.Add(string.Format(text, NotificationManager.Instance.Notifications.Count, Environment.NewLine));
            }
        }

        private void Notifications_CountChangedEvent(object sender, EventArgs e)
        {
            var statusBar = this.DXperience?.StatusBar;
            BarButtonItem notificationItem = statusBar?.NotificationStatusBarItem;
            if (notificationItem != null)
            {
                // Enabled only while at least one notification exists; the tip text is rebuilt
                // with the count.
                notificationItem.Enabled = NotificationManager.Instance.Notifications.Count > 0;
                if (notificationItem.SuperTip != null)
                {
                    notificationItem.SuperTip.Dispose();
                    notificationItem.SuperTip = null;
                }
                notificationItem.SuperTip = new SuperToolTip();
                string text = Resources.IDS_STATUSBAR_RECENTNOTIFICATIONS;
                notificationItem.SuperTip.Items.Add(string.Format(text, NotificationManager.Instance.Notifications.Count, Environment.NewLine));
            }
        }

        private void NotificationConsumer_ClosedEvent(object sender, EventArgs e)
        {
            if (this.DXperience == null)
            {
                return;
            }

            // Closing the notifications disables the item and leaves it with an empty super tip.
            this.DXperience.StatusBar.NotificationStatusBarItem.Enabled = false;
            if (this.DXperience.StatusBar.NotificationStatusBarItem.SuperTip != null)
            {
                this.DXperience.StatusBar.NotificationStatusBarItem.SuperTip.Dispose();
                this.DXperience.StatusBar.NotificationStatusBarItem.SuperTip = null;
            }

            this.DXperience.StatusBar.NotificationStatusBarItem.SuperTip = new SuperToolTip();
        }

        private void NotificationStatusBarItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The count is read before the dialog opens and passed to ClearNotifications after it
            // closes.
            int count = NotificationManager.Instance.Notifications.Count;

            RecentNotificationsDialog frm = new RecentNotificationsDialog();
            frm.ShowDialog(this);

            NotificationManager.Instance.ClearNotifications(count);
        }

        protected virtual void HookNotification()
        {
            // Unhooks first, so repeated calls keep one subscription per event, then brings the
            // item's state up to date with the current count.
            UnhookNotification();

            NotificationManager.Instance.NotificationAddedEvent += NotificationAddedEvent;
            NotificationManager.Instance.CountChangedEvent += Notifications_CountChangedEvent;
            NotificationManager.Instance.ClosedEvent += NotificationConsumer_ClosedEvent;

            var statusBar = this.DXperience?.StatusBar;
            BarButtonItem notificationItem = statusBar?.NotificationStatusBarItem;
            if (notificationItem != null)
            {
                notificationItem.ItemClick += NotificationStatusBarItem_ItemClick;
            }

            // make sure the status bar item is enabled
            Notifications_CountChangedEvent(NotificationManager.Instance, EventArgs.Empty);
        }

        protected virtual void UnhookNotification()
        {
            NotificationManager.Instance.NotificationAddedEvent -= NotificationAddedEvent;
            NotificationManager.Instance.CountChangedEvent -= Notifications_CountChangedEvent;
            NotificationManager.Instance.ClosedEvent -= NotificationConsumer_ClosedEvent;

            var statusBar = this.DXperience?.StatusBar;
            BarButtonItem notificationItem = statusBar?.NotificationStatusBarItem;
            if (notificationItem != null)
            {
                notificationItem.ItemClick -= NotificationStatusBarItem_ItemClick;
            }
        }

        #endregion 

        #region [ Designer ]

        /// <summary>
        /// Builds the designer components: the bar and docking controller, tab manager and bar
        /// manager join the components container, while the four bar dock controls, both bars and
        /// the dock manager do not and are disposed by Finish. The main menu and status bars are
        /// registered with the bar manager, and all managers share one controller for painting.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Workbook));
            this.barAndDockingController = new BarAndDockingController(this.components);
            this.tabManager = new XtraTabbedMdiManager(this.components);
            this.barDockControlLeft = new BarDockControl();
            this.barDockControlRight = new BarDockControl();
            this.barDockControlBottom = new BarDockControl();
            this.barDockControlTop = new BarDockControl();
            this.barMainMenu = new BarPlus();
            this.barStatus = new BarPlus();
            this.dockManager = new DockManagerPlus();
            this.barManager = new BarManagerPlus(this.components);
            ((ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((ISupportInitialize)(this.tabManager)).BeginInit();
            ((ISupportInitialize)(this.dockManager)).BeginInit();
            ((ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PaintStyleName = "Skin";
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.DefaultGlyphSize = new Size(16, 16);
            this.barAndDockingController.PropertiesBar.DefaultLargeGlyphSize = new Size(32, 32);
            // 
            // tabManager
            // 
            this.tabManager.Controller = this.barAndDockingController;
            this.tabManager.HeaderButtons = TabButtons.Prev | TabButtons.Next;
            this.tabManager.MdiParent = this;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            // 
            // barMainMenu
            // 
            this.barMainMenu.BarName = "Main Menu";
            this.barMainMenu.DockCol = 0;
            this.barMainMenu.DockRow = 0;
            this.barMainMenu.DockStyle = BarDockStyle.Top;
            this.barMainMenu.OptionsBar.MultiLine = true;
            this.barMainMenu.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.barMainMenu, "barMainMenu");
            // 
            // barStatus
            // 
            this.barStatus.BarName = "Status bar";
            this.barStatus.CanDockStyle = BarCanDockStyle.Bottom;
            this.barStatus.DockCol = 0;
            this.barStatus.DockRow = 0;
            this.barStatus.DockStyle = BarDockStyle.Bottom;
            this.barStatus.OptionsBar.AllowQuickCustomization = false;
            this.barStatus.OptionsBar.DrawDragBorder = false;
            this.barStatus.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.barStatus, "barStatus");
            // 
            // dockManager
            // 
            this.dockManager.Controller = this.barAndDockingController;
            this.dockManager.DockModeVS2005FadeSpeed = 10;
            this.dockManager.Form = this;
            this.dockManager.MenuManager = this.barManager;
            this.dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.Bars.AddRange(new Bar[] {
            this.barMainMenu,
            this.barStatus});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.DockManager = this.dockManager;
            this.barManager.Form = this;
            this.barManager.MainMenu = this.barMainMenu;
            this.barManager.MainMenuPlus = this.barMainMenu;
            this.barManager.MaxItemId = 7;
            this.barManager.ShowFullMenus = true;
            this.barManager.ShowFullMenusAfterDelay = false;
            this.barManager.StatusBar = this.barStatus;
            this.barManager.UseF10KeyForMenu = false;
            // 
            // Workbook
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IsMdiContainer = true;
            this.Name = "Workbook";
            ((ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((ISupportInitialize)(this.tabManager)).EndInit();
            ((ISupportInitialize)(this.dockManager)).EndInit();
            ((ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion [ Designer ]
    }
}
