/*
 * Hosts the power-analysis setup editor: a canvas of blocks and measurement points, a task panel
 * of acquisition controls, and a context menu and toolbar that the host can ask for. The
 * constructor first builds the UI through InitUserControl, then hooks preferences,
 * recording-manager and cycle-mode change events, and OnDisposed unhooks these and disposes the
 * owned forms and the RPC server. When an object on the canvas is selected or double-clicked, the
 * live-properties panel and a drop-down properties form are updated. The setup is serialized to
 * XML in memory, and a setup file is read as two streams: the setup itself and the acquisition
 * settings, which yield a map from physical channel keys to formula input names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using System.Xml.Serialization;
using DevExpress.Utils.Menu;
using Perception.Controls;
using Perception.Controls.Aquisition_Control;
using Perception.Controls.Aquisition_Control.Controls;
using Perception.Controls.Extended_Controls;
using Perception.Controls.Generic;
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.EngineCommon;
using Perception.FormulaDatabase;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Common;
using Perception.ILO.Engine.Common.Variable;
using Perception.ILO.Engine.Interfaces;
using Perception.Interfaces;
using Perception.NssRegionNS;
using Perception.Phasor.Data;
using Perception.PowerWizard.Classic;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.Serialization;
using Perception.Sheets.DataSource;
using Perception.SheetsUI.Interfaces;
using Perception.SpectralDisplay.Data;

using Zalrotor.UserVariables.Data;

using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.HarmonicAnalysis.Data;
using MessageBox = Perception.Common.PerceptionMessageBox;
using Perception.SheetsUI.UI.SensorManagement;
using Perception.Sheets.PowerWizard;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
   /// <summary>
   /// User Control that represents the PowerWizard Editor.
   /// This users control needs to implement IeDriveSetup as well.
   /// </summary>
   public partial class PowerWizardUserControl : UserControl, Sheets.IeDriveSetup, IeDriveSetupControl, INotifyPropertyChanged, IPWFrozen, IDeserializationCallback
   {
      /// <summary>
      /// One properties form is reused for every drop-down; OnDisposed disposes it and sets the
      /// field to null.
      /// </summary>
      private PropertiesForm _propertiesForm = new PropertiesForm();

      private IPWSetup _powerWizardSetup = null;

      private IPWHardwareManager _powerWizardHardwareManager = null;

      private OpenFileDialog _openSetupFileDialog = null;

      private SaveFileDialog _saveSetupFileDialog = null;

      private PWTemplateType _templateType = PWTemplateType.Power;

      /// <summary>
      /// DeployRequested on this shared deployer is hooked in InitUserControl and must be unhooked
      /// in OnDisposed, or the deployer would keep a disposed control alive.
      /// </summary>
      private Deployer _deployer = Deployer.Instance;

      private List<ISheet> _createdHarmonicsSheets = new List<ISheet>();

      private List<string> _loadedHarmonicsSheets = new List<string>();

      internal event EventHandler FormulasDirtyChanged;

      /// <summary>
      /// Starts true, so formulas count as needing generation until something clears the flag;
      /// LoadFromFileWithWaitDialog sets it to true again after every load.
      /// </summary>
      private bool _formulasDirty = true;

      private bool _deserialized = false;

      private bool _autoConnectCalled = false;

      private bool _frozen = false;

      private OpenFileDialog _openSetpointMappingFileDialog = null;

      private SaveFileDialog _saveSetpointMappingFileDialog = null;

      private IeDriveSetupSheet _eDriveSetupSheet;

      /// <summary>
      /// Name of the workbench data stream that holds the serialized setup;
      /// LoadFormulaPropertiesFile passes it to LoadData.
      /// </summary>
      private const string serPowerWizardSetup = "PowerWizardSetup";
      private const string serSetpointFileEnabled = "SetpointFileEnabled";
      private const string serCreatedHarmonicsSheets = "CreatedHarmonicsSheets";

      /// <summary>
      /// Only reached through null-conditional calls here; when it or its Workbench is null, a
      /// setup file load reports the setup stream as missing.
      /// </summary>
      private IProgram _program;

      /// <summary>
      /// Replaced only through SetPowerWizardLiveLayoutSetup, which keeps the hook and unhook calls
      /// paired.
      /// </summary>
      private IPWLiveLayoutSetup _powerWizardLiveLayoutSetup;
      private PowerWizardRPC m_RpcServer = null;

      private Type _eDriveClassicSetupType = null;
      private bool _applyTemplateChannels = false;
      private ClassicToCreatorConverter _classicConverter = null;

      private RecordingManager _recordingManager;
      /// <summary>
      /// Folder name that the constructor passes to SetStorageLocation together with the recording
      /// manager.
      /// </summary>
      private const string SETPOINT_MAPPING_FOLDER = @"Setpoint Mapping";

      /// <summary>
      /// Backing delegate for the explicitly implemented PropertyChanged event; only
      /// NotifyPropertyChanged raises it, and OnDisposed expects it to be empty.
      /// </summary>
      private event PropertyChangedEventHandler _propertyChanged;
      private UserDefinedVariableNamingForm _userDefinedVariableNamingForm;
      private ICycleModeSetup _cycleSetup;
      private IPWCycleSetup _pwCycleSetup;
      private SetpointCollectionManagerForm _setpointsCollectionManagerForm;
      private bool _forcingIdle;

      /// <summary>
      /// Grouped per sheet kind: the current sheet name, further names marked OLD, and the caption
      /// shown to the user.
      /// </summary>
      private const string SHEETNAME_INPUT_SIGNALS = "Input Signals";
      private const string SHEETNAME_INPUT_SIGNALS_OLD1 = "eDrive - Display";
      private const string SHEETNAME_INPUT_SIGNALS_OLD2 = "eDrive - Input Signals";
      private const string DISPLAYNAME_INPUT_SIGNALS = "Display - Input Signals";
      private const string SHEETNAME_CYCLE_CHECK = "CycleCheck";
      private const string SHEETNAME_CYCLE_CHECK_OLD = "eDrive - CycleCheck";
      private const string DISPLAYNAME_CYCLE_CHECK = "Display - CycleCheck";
      private const string SHEETNAME_POWER = "Power";
      private const string SHEETNAME_POWER_OLD = "eDrive - Power";
      private const string DISPLAYNAME_POWER = "Display - Power";
      private const string SHEETNAME_SPACEVECTOR = "SpaceVectors";
      private const string SHEETNAME_SPACEVECTOR_OLD1 = "SpaceVector";
      private const string SHEETNAME_SPACEVECTOR_OLD2 = "eDrive - SpaceVector";
      private const string DISPLAYNAME_SPACEVECTOR = "Display - SpaceVectors";
      private const string SHEETNAME_PHASOR = "Phasors";
      private const string SHEETNAME_PHASOR_OLD1 = "Phasor";
      private const string SHEETNAME_PHASOR_OLD2 = "eDrive - Phasor";
      private const string DISPLAYNAME_PHASOR = "Display - Phasors";
      private const string SHEETNAME_HARMONICS = "Harmonics";
      private const string DISPLAYNAME_HARMONICS = "Display - Harmonics";
      private const string DISPLAYNAME_HARMONICS_CURRENTS = "Harmonic Display - Currents";
      private const string DISPLAYNAME_HARMONICS_VOLTAGES = "Harmonic Display - Voltages";

      private IContainer components;
      private ContextMenuStrip cmsPowerWizard;
      private ToolStrip DynamicToolstrip;
      internal ToolStripButton tsbLoadSetup;
      internal ToolStripButton tsbSaveSetupAs;
      private ToolTip toolTip1;
      private DoubleBufferedThreeStateCollapsableSplitContainer splitContainer;
      private GradientPanel taskPanel;
      internal Canvas canvas;
      private ToolStripMenuItem tsmiLoadSetup;
      private ToolStripMenuItem tsmiSaveSetupAs;
      private ToolStripSeparator toolStripSeparator1;
      private AcquisitionControl taskpanelAcquisition;
      private AcquisitionSetupControl taskpanelAcquisitionSetup;
      private ExperimentNameControl taskpanelExperimentName;
      private DeployControl taskpanelDeploy;
      private ToolStripSeparator toolStripSeparator3;
      private ActiveItemControl taskPanelActiveItem;
      private SettingsControl taskPanelSettings;
      private ToolStripMenuItem tsmiSelectApplication;
      private SetpointFileControl taskpanelSetpointFile;
      private ToolStripMenuItem tsmiClearSetup;
      private ToolStripMenuItem tsmiChannelAssignment;
      private CommentControl taskpanelComment;
      private ScreenLayoutControl taskpanelScreenLayout;
      private LiveControl _liveProperties;
      private ToolStripSeparator toolStripSeparator2;
      private ToolStripMenuItem tsmiGettingStarted;
      private ToolStripMenuItem tsmiLoadFormulasFromActiveRecording;
      private ToolStripSeparator toolStripSeparator4;
      private ToolStripMenuItem tsmiUserDefinedNaming;
      private ToolStripSeparator toolStripSeparator5;
      private ToolStripMenuItem tsmiEditSetpointCollections;
      private ToolStripMenuItem tsmiLoadSetpointCollections;
      private ToolStripMenuItem tsmiCloseSetpointCollections;
      private ToolStripMenuItem tsmiSaveSetpointCollections;

      /// <summary>
      /// Explicit implementation, so subscribers can reach the event only through an
      /// INotifyPropertyChanged reference.
      /// </summary>
      event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
      {
         add { _propertyChanged += value; }
         remove { _propertyChanged -= value; }
      }

      /// <summary>
      /// Raises PropertyChanged with the given property name and does nothing when no handler is
      /// attached.
      /// </summary>
      private void NotifyPropertyChanged(string name)
      {
         if (_propertyChanged != null)
            _propertyChanged(this, new PropertyChangedEventArgs(name));
      }

      /// <summary>
      /// Runs from the Disposed event hooked at the end of InitUserControl and undoes the
      /// subscriptions made there and in the constructor, so that shared singletons and the engine
      /// stop calling into a disposed control.
      /// </summary>
      private void OnDisposed(object sender, EventArgs e)
      {
         taskpanelAcquisition.SizeChanged -= TaskpanelControlSizeChanged;
         taskpanelAcquisitionSetup.SizeChanged -= TaskpanelControlSizeChanged;

         if (_recordingManager != null)
         {
            _recordingManager.RemoteStorageLocationChanged -= recordingManager_RemoteStorageLocationChanged;
         }
         // Set to null only after its event is unhooked, so the handler is removed from the same
         // instance it was added to.
         _recordingManager = null;

         Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
         _cycleSetup.UnhookPropertyChanged(OnCycleModeDataChanged);
         UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;
         // Passing null unhooks the current live-layout setup and leaves the field empty.
         SetPowerWizardLiveLayoutSetup(null);
         _deployer.DeployRequested -= OnDeployRequested;
         if (canvas != null)
         {
            canvas.ActiveObjectChanged -= Canvas_ActiveObjectChanged;
            canvas.ActiveObjectDoubleClicked -= Canvas_ActiveObjectDoubleClicked;
         }

         UnhookSplitContainer();

         if (_saveSetupFileDialog != null)
         {
            _saveSetupFileDialog.FileOk -= SaveSetupFileDialog_FileOk;
         }

         // The assert logs when any subscriber is still attached; the delegate is then cleared
         // either way.
         if (_propertyChanged != null)
         {
            DiagnosticsLogger.Assert(_propertyChanged.GetInvocationList().Length == 0, "PowerWizardUserControl::OnDisposed -> Not all propertychanged subscribers have unhooked");
            _propertyChanged = null;
         }

         if (_propertiesForm != null)
         {
            _propertiesForm.Dispose();
            _propertiesForm = null;
         }
         if (_setpointsCollectionManagerForm != null)
         {
            _setpointsCollectionManagerForm.Dispose();
            _setpointsCollectionManagerForm = null;
         }

         if (_userDefinedVariableNamingForm != null)
         {
            _userDefinedVariableNamingForm.Dispose();
         }

         // Setup cleanup and result-sheet removal run after the owned forms are disposed and
         // before the RPC server is released.
         CleanUpPowerWizardSetup();
         RemoveResultSheets();
         if (m_RpcServer != null)
         {
            m_RpcServer.Dispose();
         }
         m_RpcServer = null;
      }

      /// <summary>
      /// The PowerWizard setup.
      /// </summary>
      public IPWSetup PowerWizardSetup
      {
         get
         {
            return _powerWizardSetup;
         }
      }

      internal IeDriveSetupSheet eDriveSetupSheet
      {
         get
         {
            return _eDriveSetupSheet;
         }
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      public PowerWizardUserControl(IeDriveSetupSheet eDriveSetupSheet, PWTemplateType templateType, Type eDriveClassicSetupType)
      {
         // InitUserControl runs first, so the designer controls, file dialogs and canvas hooks
         // exist before the sheet, template type and classic setup type are stored.
         InitUserControl();

         _eDriveSetupSheet = eDriveSetupSheet;
         _templateType = templateType;
         _eDriveClassicSetupType = eDriveClassicSetupType;

         Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);

         // The factory result may be null; only the event subscription is guarded, and
         // SetStorageLocation receives the value as it is.
         _recordingManager = RecordingManagerFactory.Create();
         if (_recordingManager != null)
         {
            _recordingManager.RemoteStorageLocationChanged += recordingManager_RemoteStorageLocationChanged;
         }

         SetStorageLocation(_recordingManager, SETPOINT_MAPPING_FOLDER);

         // With the null-conditional chain, _cycleSetup is null when there is no engine or no
         // acquisition setup; the cast to IPWCycleSetup gives null when the cycle setup does not
         // implement that interface.
         var acquisitionSetup = EngineHelper.Engine?.AcquisitionSetup;
         _cycleSetup = acquisitionSetup?.CycleModeSetup;
         _pwCycleSetup = _cycleSetup as IPWCycleSetup;
         _cycleSetup.HookPropertyChanged(OnCycleModeDataChanged);
      }

      private void InitUserControl()
      {
         InitializeComponent();

         // Painting is double-buffered and done entirely in WM_PAINT; with ResizeRedraw off,
         // resizing does not invalidate the whole control.
         SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
         SetStyle(ControlStyles.ResizeRedraw, false);

         // set the colors of the task panel
         this.taskPanel.GradientColor1 = ColorHelper.SELDAVIK_NAVY_BLUE;
         this.taskPanel.GradientColor2 = ColorHelper.SELDAVIK_MACHINE_BLUE;
         this.taskPanel.BorderColor = ColorHelper.SELDAVIK_DARK_BLUE;
         this.taskPanel.LinearGradientMode = LinearGradientMode.Vertical;

         // Each of the four file dialogs is created once here and reused, so a dialog keeps the
         // last folder and file chosen in it.
         _openSetupFileDialog = new OpenFileDialog();
         _openSetupFileDialog.Title = Properties.Resources.IDS_LOADSETUP_TITLE;
         _openSetupFileDialog.Filter = Properties.Resources.IDS_LOADSAVESETUP_FILTER_LOAD;
         _openSetupFileDialog.DefaultExt = Properties.Resources.IDS_LOADSAVESETUP_DEFAULTEXT;

         _saveSetupFileDialog = new SaveFileDialog();
         _saveSetupFileDialog.Title = Properties.Resources.IDS_SAVESETUP_TITLE;
         _saveSetupFileDialog.Filter = Properties.Resources.IDS_LOADSAVESETUP_FILTER_SAVE;
         _saveSetupFileDialog.DefaultExt = Properties.Resources.IDS_LOADSAVESETUP_DEFAULTEXT;
         // The overwrite prompt is turned off; SaveSetupFileDialog_FileOk receives the chosen file
         // when the user confirms, before the dialog closes.
         _saveSetupFileDialog.OverwritePrompt = false;
         _saveSetupFileDialog.FileOk += SaveSetupFileDialog_FileOk;

         _openSetpointMappingFileDialog = new OpenFileDialog();
         _openSetpointMappingFileDialog.Title = Properties.Resources.IDS_LOADMAPPING_TITLE;
         _openSetpointMappingFileDialog.Filter = Properties.Resources.IDS_LOADMAPPING_FILTER;
         _openSetpointMappingFileDialog.DefaultExt = Properties.Resources.IDS_LOADMAPPING_DEFAULT_EXT;

         _saveSetpointMappingFileDialog = new SaveFileDialog();
         _saveSetpointMappingFileDialog.Title = Properties.Resources.IDS_SAVEMAPPING_TITLE;
         _saveSetpointMappingFileDialog.Filter = Properties.Resources.IDS_SAVEMAPPING_FILTER;
         _saveSetpointMappingFileDialog.DefaultExt = Properties.Resources.IDS_SAVEMAPPING_DEFAULT_EXT;

         if (canvas != null)
         {
            canvas.ActiveObjectChanged += Canvas_ActiveObjectChanged;
            canvas.ActiveObjectDoubleClicked += Canvas_ActiveObjectDoubleClicked;
         }
         // Called once directly with the current active object, which is null when there is no
         // canvas or no selection, so the panels match the start state before any change event
         // fires.
         Canvas_ActiveObjectChanged(null, canvas?.ActiveObject);

         UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;

         _deployer.DeployRequested += OnDeployRequested;

         taskpanelAcquisition.SizeChanged += TaskpanelControlSizeChanged;
         taskpanelAcquisitionSetup.SizeChanged += TaskpanelControlSizeChanged;

         HookSplitContainer();
         // The split container gets its splitter positions from the canvas through this callback,
         // so canvas must exist at this point.
         splitContainer.SetSplitterPositionsCallback(canvas.SplitterVerticalPositions);

         // Hooked last, so OnDisposed only runs once every subscription above is in place.
         this.Disposed += OnDisposed;
      }


      /// <summary>
      /// Marshals to the UI thread. The interface checks are separate ifs, not else-if, so an
      /// object that implements several of them gets each set of live properties in turn. The
      /// live-layout setup is then swapped to the sender and the layout UI is refreshed.
      /// </summary>
      private void SetActiveObjectPropertiesUI(object sender, bool enabled)
      {
         this.InvokeOnUI(() =>
         {
            if (sender is IPWBlock)
            {
               _liveProperties.SetupBlockLiveProperties((IPWBlock)sender, this);
            }

            if (sender is IPWMeasurementPoint)
            {
               _liveProperties.SetupMeasurementPointLiveProperties((IPWMeasurementPoint)sender, this);
            }

            if (sender is IPWEfficiencyBlock)
            {
               _liveProperties.SetupEfficiencyBlockLiveProperties((IPWEfficiencyBlock)sender, this);
            }

            if (sender is IPWDiagram)
            {
               _liveProperties.SetupDiagramLiveProperties(sender as IPWDiagram, this);
            }

            // The as-cast gives null for senders that are not IPWLiveLayoutSetup, which unhooks
            // and clears the previous layout setup.
            SetPowerWizardLiveLayoutSetup(sender as IPWLiveLayoutSetup);

            SetLiveLayoutSetupUI(_powerWizardLiveLayoutSetup);
         });
      }

      /// <summary>
      /// For an object that has properties, the drop-down opens on a double click, or on any
      /// activation when ShowSetupOnDoubleClick is off. For example, with that preference on, a
      /// single click opens nothing and also does not hide an open form. For any other object the
      /// form is hidden by force.
      /// </summary>
      private void ShowPropertiesUI(object sender, bool doubleClick)
      {
         this.InvokeOnUI(() =>
         {
            if (ShowProperties(sender))
            {
               // Check whether the control should popup on a double click
               if (doubleClick
                  || !Preferences.Instance.ShowSetupOnDoubleClick)
               {
                  // The drop-down is placed at the task panel's location and locks this control;
                  // it asks PropertiesCloseAllowed before closing.
                  BaseDropDownControl.ShowDropDownControl(_propertiesForm,  // Drop down control
                                                          this,             // Current form to lock
                                                          taskPanel.Location, // Determine where to popup the control
                                                          PropertiesCloseAllowed); // Method to determine whether the drop down control can be closed
               }
            }
            else
            {
               BaseDropDownControl.HideDropDownControl(_propertiesForm,
                                                       forceClose: true);
            }
         });
      }

      /// <summary>
      /// Closing is allowed only once the canvas's current active object no longer has properties,
      /// so while a block stays selected the drop-down refuses to close.
      /// </summary>
      private bool PropertiesCloseAllowed()
      {
         return !ShowProperties(canvas?.ActiveObject);
      }

      /// <summary>
      /// True for blocks, measurement points and efficiency blocks. Diagrams and null give false,
      /// so a diagram gets live properties but no properties form.
      /// </summary>
      private bool ShowProperties(object activeObject)
      {
         if (activeObject is IPWBlock)
         {
            return true;
         }

         if (activeObject is IPWMeasurementPoint)
         {
            return true;
         }

         if (activeObject is IPWEfficiencyBlock)
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// The old setup is unhooked before the field is replaced, so handlers are never left on a
      /// setup that is no longer shown.
      /// </summary>
      private void SetPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
      {
         UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
         _powerWizardLiveLayoutSetup = powerWizardLiveLayoutSetup;
         HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
      }


      /// <summary>
      /// Returns null when the control is disposed or has no context menu. SetRestrictionIDs runs
      /// before the items are read, and only items whose Available flag is set are returned.
      /// </summary>
      private ToolStripItem[] GetDynamicMenuInternal()
      {
         ContextMenuStrip contextMenu = cmsPowerWizard;
         if (this.IsDisposed
            || contextMenu == null)
         {
            return null;
         }

         SetRestrictionIDs();

         List<ToolStripItem> list = new List<ToolStripItem>();
         foreach (ToolStripItem item in contextMenu.Items)
         {
            if (item.Available)
            {
               list.Add(item);
            }
         }
         return list.ToArray();
      }

      /// <summary>
      /// Unlike the menu, the toolbar returns every item whatever its Available flag, in toolbar
      /// order, after SetRestrictionIDs has run.
      /// </summary>
      private ToolStripItem[] GetDynamicToolBarInternal()
      {
         ToolStrip toolstrip = DynamicToolstrip;
         if (this.IsDisposed
            || toolstrip == null)
         {
            return null;
         }

         SetRestrictionIDs();

         ToolStripItem[] items = new ToolStripItem[toolstrip.Items.Count];
         toolstrip.Items.CopyTo(items, 0);
         return items;
      }


      /// <summary>
      /// Serializes the current setup under a document element of PowerWizard and a root named
      /// setup, tagged with the application version. The memory stream starts at 1024 bytes and
      /// grows as needed. It is rewound so the caller reads from the start, and the caller owns it.
      /// Any exception is logged and gives null.
      /// </summary>
      private Stream GetPowerWizardSetup()
      {
         try
         {
            XmlFormatter formatter = new XmlFormatter();

            formatter.DocumentElementName = "PowerWizard";
            formatter.ObjectRootName = "setup";
            formatter.Version = Application.ProductVersion;

            MemoryStream stream = new MemoryStream(1024);
            formatter.Serialize(stream, _powerWizardSetup);
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
         }
         catch (Exception exc)
         {
            DiagnosticsLogger.ReportException(exc);
         }

         return null;
      }

      /// <summary>
      /// Shows a progress dialog on its own UI thread while the load runs on the calling thread,
      /// then marks the formulas dirty and regenerates them. Returns the load result, or false when
      /// an exception is logged. The dialog and the icon image are released in finally on every
      /// path.
      /// </summary>
      private bool LoadFromFileWithWaitDialog(string fileName)
      {
         Perception.Dialogs.ProgressWaitDialog progressForm = null;
         System.Drawing.Image image = null;
         try
         {
            Perception.Dialogs.Threads.ProgressInfo progressInfo = new Perception.Dialogs.Threads.ProgressInfo(false);
            progressInfo.Message = Perception.PowerWizard.Properties.Resources.IDS_PLEASE_WAIT_MESSAGE_LOADING;
            // The sheet icon is resized to 32 by 32 pixels for the dialog.
            image = Perception.Common.ImageHelper.GetResizedImageFromIcon(Perception.PowerWizard.Properties.Resources.SheetIcon, 32, 32);
            progressForm = new Perception.Dialogs.ProgressWaitDialog(null, progressInfo, true, image);

            // Use ThreadStart delegate to prevent dependency on synchronization context!
            ThreadStart threadStart = delegate ()
            {
               try
               {
                  // TopMost and KeepFocussed keep the dialog in front while the calling thread is
                  // busy loading.
                  progressForm.TopMost = true;
                  progressForm.KeepFocussed = true;
                  progressForm.ShowDialog();
               }
               catch (Exception exc)
               {
                  DiagnosticsLogger.ReportException(exc);
               }
            };

            // The thread is started before LoadFromFile, so the dialog is visible for the whole
            // load.
            Thread uiThread = PerceptionThread.CreateUIThread(threadStart, "LoadTemplate_ProgressDialog");
            uiThread.Start();

            bool retVal = LoadFromFile(fileName);

            // Once loaded, the formulas are dirty and need to be generated
            FormulasDirty = true;
            // Formula generation runs even when LoadFromFile returned false.
            GenerateRTFDBFormulas(true);

            return retVal;
         }
         catch (System.Exception exc)
         {
            DiagnosticsLogger.ReportException(exc);
            return false;
         }
         finally
         {
            // dispose of dialog in UIThread to prevent apparition of ExternalException 
            if (progressForm != null)
            {
               progressForm.SafeDispose();
               progressForm = null;
            }

            if (image != null)
            {
               image.Dispose();
               image = null;
            }
         }
      }

      /// <summary>
      /// A null or empty name returns false at once; any other name is passed to the overload with
      /// true.
      /// </summary>
      private bool LoadFromFile(string fileName)
      {
         if (string.IsNullOrEmpty(fileName))
         {
            return false;
         }
         return LoadFromFile(fileName, true);
      }

      /// <summary>
      /// Returns null, with the setup set to null, when the name is empty, when either stream
      /// cannot be loaded (an error box names the file), or when reading throws. Otherwise it
      /// returns the channel map, which may be empty, and the setup, which stays null if
      /// deserialization failed. The setup stream is requested first, so when it is missing the
      /// settings stream is never read.
      /// </summary>
      private Dictionary<string, IPWChannelFormulaInput> LoadFormulaPropertiesFile(string fileName, out IPWSetup powerWizardSetup)
      {
         if (string.IsNullOrEmpty(fileName))
         {
            powerWizardSetup = null;
            return null;
         }

         Stream modeSpecificStream = null;
         Stream programOptionalStream = null;

         Dictionary<string, IPWChannelFormulaInput> physicalToUserName = new Dictionary<string, IPWChannelFormulaInput>();
         powerWizardSetup = null;

         try
         {
            // Comparing with true turns the nullable result into false when _program or its
            // Workbench is null.
            bool modeSpecificFileRead = (_program?.Workbench?.LoadData(fileName, serPowerWizardSetup, out modeSpecificStream) == true);
            if (!modeSpecificFileRead)
            {
               MessageBox.Show(this,
                              string.Format(Properties.Resources.IDS_LOAD_NO_EPOWER_STREAM, fileName),
                              Application.ProductName,
                              PerceptionMessageBoxButtons.OK,
                              PerceptionMessageBoxIcon.Error,
                              MessageBoxDefaultButton.Button1);
               return null;
            }

            bool programOptionalFileRead = (_program?.Workbench?.LoadData(fileName, NssRegion.AcquisitionSetup, out programOptionalStream) == true);
            if (!programOptionalFileRead)
            {
               MessageBox.Show(this,
                              string.Format(Properties.Resources.IDS_LOAD_NO_SETTINGS_STREAM, fileName),
                              Application.ProductName,
                              PerceptionMessageBoxButtons.OK,
                              PerceptionMessageBoxIcon.Error,
                              MessageBoxDefaultButton.Button1);
               return null;
            }

            // Both files need to be read succesfully!
            if (!modeSpecificFileRead
               || !programOptionalFileRead)
            {
               return null;
            }
         }
         catch (System.Exception exc)
         {
            DiagnosticsLogger.ReportException(exc);
            return null;
         }

         // The settings stream is copied into memory before it is parsed. Only groups whose first
         // child reads ePowerGroup or ePowerGroupSlow are scanned. An exception is logged, and
         // entries already added stay in the shared map.
         if (programOptionalStream != null)
         {
            try
            {
               using (MemoryStream stream = new MemoryStream())
               {
                  programOptionalStream.CopyTo(stream);
                  XmlDocument document = GetEngineSettingsXML(stream);
                  // An absolute XPath; when there is no Groups node the loop throws, the catch
                  // below logs it, and the map stays as it is.
                  XmlNode groupsNode = document.DocumentElement.SelectSingleNode("/AcquisitionSystem/Groups");
                  foreach (XmlNode groupNode in groupsNode.ChildNodes)
                  {
                     string groupName = groupNode.FirstChild.InnerText;
                     if (groupName.Equals("ePowerGroup") || groupName.Equals("ePowerGroupSlow"))
                     {
                        XmlNode recordersNode = groupNode.SelectSingleNode("Recorders");
                        GetChannelsFromNode(groupName, recordersNode, physicalToUserName);
                     }
                  }
               }
            }
            catch (System.Exception exc)
            {
               DiagnosticsLogger.ReportException(exc);
            }
            finally
            {
               // The settings stream is closed whether parsing succeeded or not.
               programOptionalStream?.Close();
            }
         }

         if (modeSpecificStream != null)
         {
            try
            {
               // A result of another type, or null, is turned into an exception so it is logged;
               // the out setup then stays null.
               StreamingContext context = new StreamingContext(StreamingContextStates.All, false);
               XmlFormatter formatter = new XmlFormatter(null, context);
               powerWizardSetup = formatter.Deserialize(modeSpecificStream) as IPWSetup;
               if (powerWizardSetup == null)
               {
                  throw new NullReferenceException();
               }
            }
            catch (System.Exception exc)
            {
               DiagnosticsLogger.ReportException(exc);
            }
            finally
            {
               modeSpecificStream?.Close();
            }
         }

         // The map is returned even when the setup could not be deserialized.
         return physicalToUserName;
      }

      /// <summary>
      /// Adds one entry per analog channel, keyed mainframe~recorder physical~channel physical, to
      /// a name Active.group.recorder.channel. Spaces become underscores in the mainframe and
      /// recorder names only. For example, mainframe "Main 1", recorder physical "R1" named "Rec
      /// A", channel physical "C3" named "U1" in ePowerGroup gives key "Main_1~R1~C3" and name
      /// "Active.ePowerGroup.Rec_A.U1". A repeated key overwrites the earlier entry.
      /// </summary>
      private static void GetChannelsFromNode(string groupName, XmlNode ePowerGroupRecordersNode, Dictionary<string, IPWChannelFormulaInput> physicalToUserName)
      {
         string recorderPhysical = string.Empty;
         string recorderName = string.Empty;
         string channelPhysical = string.Empty;
         foreach (XmlNode recorder in ePowerGroupRecordersNode)
         {
            recorderPhysical = recorder.SelectSingleNode("RecorderSettings/RecorderInfoSettings/PhysicalName").InnerText;
            recorderName = recorder.SelectSingleNode("RecorderSettings/RecorderCommonSettings/Name").InnerText;
            recorderName = recorderName.Replace(" ", "_");
            string mainframeName = recorder.SelectSingleNode("MainframeData/Name").InnerText;
            mainframeName = mainframeName.Replace(" ", "_");
            // The Channels node is expected on every recorder; the timer-counter and event helpers
            // below accept a missing node.
            XmlNode channels = recorder.SelectSingleNode("Channels");
            foreach (XmlNode channel in channels)
            {
               channelPhysical = channel.SelectSingleNode("ChannelInfoSettings/PhysicalName").InnerText;
               string channelName = channel.SelectSingleNode("Common/Name").InnerText;
               string key = mainframeName + "~" + recorderPhysical + "~" + channelPhysical;
               string userName = "Active." + groupName + "." + recorderName + "." + channelName;
               IPWChannelFormulaInput formulaInput = new FormulaStringInput(userName);
               string spanStr = channel.SelectSingleNode("ModeSpecific/Range/Span").InnerText;
               // double.Parse uses the invariant culture. A span it cannot parse throws, which ends
               // the whole group scan. The caller's catch logs it and keeps the entries added so
               // far.
               formulaInput.Span = double.Parse(spanStr, CultureInfo.InvariantCulture);
               physicalToUserName[key] = formulaInput;
            }

            // Timer-counter and event channels use the same key and name scheme but get no span.
            channels = recorder.SelectSingleNode("TimerCounterChannels");
            GetTimerCounterChannelsFromNode(groupName, physicalToUserName, recorderPhysical, recorderName, mainframeName, channels);

            channels = recorder.SelectSingleNode("EventChannels");
            GetEventChannelsFromNode(groupName, physicalToUserName, recorderPhysical, recorderName, mainframeName, channels);
         }
      }

      /// <summary>
      /// Returns at once when the recorder has no TimerCounterChannels node.
      /// </summary>
      private static void GetTimerCounterChannelsFromNode(string groupName, Dictionary<string, IPWChannelFormulaInput> physicalToUserName, string recorderPhysical, string recorderName, string mainframeName, XmlNode channels)
      {
         if (channels == null)
         {
            return;
         }

         string channelName;
         foreach (XmlNode channel in channels)
         {
            string channelPhysical = channel.SelectSingleNode("ChannelInfoSettings/PhysicalName").InnerText;
            channelName = channel.SelectSingleNode("Common/Name").InnerText;
            string key = mainframeName + "~" + recorderPhysical + "~" + channelPhysical;
            string userName = "Active." + groupName + "." + recorderName + "." + channelName;
            IPWChannelFormulaInput formulaInput = new FormulaStringInput(userName);
            physicalToUserName[key] = formulaInput;
         }
      }

      /// <summary>
      /// Each event channel expands into its bits, and each bit gets its own key and name from its
      /// own physical name and name. The channel's own name is not used.
      /// </summary>
      private static void GetEventChannelsFromNode(string groupName, Dictionary<string, IPWChannelFormulaInput> physicalToUserName, string recorderPhysical, string recorderName, string mainframeName, XmlNode channels)
      {
         if (channels == null)
         {
            return;
         }

         string channelName;
         foreach (XmlNode channel in channels)
         {
            XmlNode eventBits = channel.SelectSingleNode("EventBits");

            foreach (XmlNode bit in eventBits)
            {
               string channelPhysical = bit.SelectSingleNode("ChannelInfoSettings/PhysicalName").InnerText;
               channelName = bit.SelectSingleNode("Common/Name").InnerText;
               string key = mainframeName + "~" + recorderPhysical + "~" + channelPhysical;
               string userName = "Active." + groupName + "." + recorderName + "." + channelName;
               IPWChannelFormulaInput formulaInput = new FormulaStringInput(userName);
               physicalToUserName[key] = formulaInput;
            }
         }
      }
   }
}
