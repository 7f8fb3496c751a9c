/*
 * Runs a three-page dialog (info, setup, display) that measures and sets the reference pulse angle
 * offset of a digital speed channel. Next and Back move between pages through _currentView and
 * ShowPanelControl. Leaving Setup copies the chosen phase voltage signals, mechanical angle signal
 * and pole pairs into the shared SetupManager, builds temporary formulas from it and checks the
 * speed channel's timer/counter mode. On the display page a separate modal wizard form does the
 * measurement; its angle is written to the channel only by the final Next button, which closes
 * with OK. Construction saves and replaces the recording, archive and acquisition settings, and
 * closing restores them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Properties;
using DataSrcManager;
using Perception.Common;
using Perception.Controls.Generic.Help;
using Perception.FormulaDatabase;
using Perception.Interfaces.Help;
using Perception.Sheets;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    public partial class OffsetAngleForm : Form
    {
        #region Fields

        /// <summary>
        /// Shared with the temporary formulas, the display control and the wizard form;
        /// SaveToManager fills it from the setup page before any of them use it.
        /// </summary>
        private readonly SetupManager _setupManager = new SetupManager();

        /// <summary>
        /// Tracks the visible page; btnNext_Click and btnBack_Click switch on it, and OnFormClosing
        /// checks it before asking to confirm a cancel.
        /// </summary>
        private CurrentView _currentView;
        private readonly IPWSetup _powerWizardSetup;
        private readonly IPWMechanicalConfigSetup _configSetup;
        private readonly IPWDigitalSpeedChannel _speedChannel;
        private readonly MeasurementManager _measurementManager;
        /// <summary>
        /// Non-null only while DoStartMeasurementWizard runs, since that method disposes and clears
        /// it at the end.
        /// </summary>
        private OffsetAngleWizardMainForm _wizardForm;

        private IProgram _iProgram;
        private CtrlGroup _groupAll;
        private string _nextRecName;
        /// <summary>
        /// Recording name and number in effect before this form switched to the 'OffsetAngle'
        /// naming; DoClosingActions puts them back.
        /// </summary>
        private int _nextNumber;

        /// <summary>
        /// Full signal names of the three phase voltages, the mechanical angle and the pole pair
        /// count, set by ReadSetupSettings and copied to _setupManager by SaveToManager.
        /// </summary>
        private string _up1;
        private string _up2;
        private string _up3;
        private string _yMech;
        private int _polePairs;

        /// <summary>
        /// Static, so the info page checkbox carries over to later instances of this form in the
        /// same process; it is saved in OnFormClosing.
        /// </summary>
        private static bool _doNotShowInfo;
        /// <summary>
        /// Passed by ref to SetCorrectAcqSettings, so after construction these hold whatever the
        /// measurement manager writes back; RestoreAcqSettings later passes the first three back to
        /// it.
        /// </summary>
        private CtrlDataStorageMode _dataStorageMode = CtrlDataStorageMode.CDSMTriggered;
        private long _durationInSeconds = 2;
        private CtrlDiskLocation _diskLocation = CtrlDiskLocation.CDLDefault;
        private CtrlRecordingStopMode _stopFlags = CtrlRecordingStopMode.CRSMClearFIFOsOnStop;

        /// <summary>
        /// Empty until Initialize finds an active recording or archive; DoClosingActions restores
        /// only the values that are non-empty.
        /// </summary>
        private string _oldRecordingName = string.Empty;
        private string _oldRefName = string.Empty;
        private string _oldArchive = string.Empty;
        /// <summary>
        /// NaN until a measurement run reports a valid angle; a non-NaN value is what makes
        /// cancelling on the display page ask for confirmation.
        /// </summary>
        private double _angleAtReference = double.NaN;
        /// <summary>
        /// NaN until the first measurement run saves the channel's offset; later runs keep this
        /// first value so cancelling always returns to the offset the channel had before any run.
        /// </summary>
        private double _originalOffsetAngle = double.NaN;

        #endregion

        #region Initialization

        public OffsetAngleForm(IPWSetup powerWizardSetup, IPWMechanicalConfigSetup configSetup, IPWDigitalSpeedChannel channel)
        {
            // When the static flag is set, the info page is skipped by running the Next handler
            // directly; this happens before Initialize has run.
            InitializeComponent();
            _powerWizardSetup = powerWizardSetup;
            _configSetup = configSetup;
            _speedChannel = channel;
            if(_doNotShowInfo)
                btnNext_Click(null, EventArgs.Empty);
            else
                ShowPanelControl(CurrentView.Info);

            offsetAngleInfoControl.DoNotShowInfo = _doNotShowInfo;
            // The manager is created before SetCorrectAcqSettings, which uses it, and is reused by
            // RestoreAcqSettings on closing.
            _measurementManager = new MeasurementManager(this);
            Initialize(ProgramProvider.Program);
            SetCorrectAcqSettings();

            offsetAngleDisplayControl.OnStartRoutineClick += OffsetAngleDisplayControl_OnStartRoutineClick;
            // Unsubscribes the display control event when the form is disposed.
            Disposed += OffsetAngleForm_Disposed;
        }

        private void OffsetAngleForm_Disposed(object sender, EventArgs e)
        {
            offsetAngleDisplayControl.OnStartRoutineClick -= OffsetAngleDisplayControl_OnStartRoutineClick;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // If the user cancels on the display page after a valid measurement, they are asked to
            // confirm; answering No keeps the form open and skips all the restore steps below.
            base.OnFormClosing(e);
            if((DialogResult == DialogResult.Cancel) && (_currentView == CurrentView.Display) && (!double.IsNaN(_angleAtReference)))
            {
                DialogResult dr = PerceptionMessageBox.Show(this, Resources.IDS_OFFSET_ANGLE_CANCEL_MESSAGE, Resources.IDS_OFFSET_ANGLE_WARNING_CANCEL, MessageBoxButtons.YesNo,
                                                       MessageBoxIcon.Warning);
                if(dr == DialogResult.No) // Then cancel closing form
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Any close other than OK, including the window close box, puts back the offset saved
            // before the first measurement run zeroed it.
            if(DialogResult != DialogResult.OK && !double.IsNaN(_originalOffsetAngle))
                _speedChannel.ReferencePulseAngleOffset = _originalOffsetAngle;
            _doNotShowInfo = offsetAngleInfoControl.DoNotShowInfo;
            // Formulas saved to the formula sheet by CanSetOffsetAngle are reloaded so that
            // temporary changes made here do not stay.
            if(!offsetAngleSetupControl.ReplaceFormulas)
            { // If we are using formuals from the DB then reload to reset any changes
                FormulaHelper.LoadFormulas();
            }
            // Order: archive and recording first, then acquisition settings, then unregistering
            // the display and unhooking acquisition state events.
            DoClosingActions();
            RestoreAcqSettings();
            UnRegister();
        }

        #endregion

        #region Buttons

        private void OffsetAngleForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            PerceptionHelp.OpenPerceptionHelpFile(ContextHelpTopicType.OffsetAngleCorrectionUserCalibration);
        }

        void OffsetAngleDisplayControl_OnStartRoutineClick(object sender, EventArgs e)
        {
            DoStartMeasurementWizard();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            switch (_currentView)
            {
                case CurrentView.Info:
                    string message;
                    // CanSetOffsetAngle checks the formula sheet, saves the formulas and checks
                    // for hardware; on failure the form stays on the info page.
                    if(!CanSetOffsetAngle(out message))
                    {
                        PerceptionMessageBox.Show(this, message, Resources.IDS_SHEETNAME_POWER_WIZARD, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    _currentView = CurrentView.Setup;
                    ShowPanelControl(CurrentView.Setup);
                    // Example: for a group named G1 that is already valid and a measurement point
                    // with identifier M1, the suggested mechanical angle signal is
                    // "Active.ePowerGroup.G1.M1.y".
                    string group = ((CtrlRecorder)_speedChannel.ChannelGroup).Name;
                    DataManager _dataManager = new DataManagerClass();
                    _dataManager.MakeValidName(ref group, DataManagerValidateName.DataMan_Valid_PartialName);
                    string defaultYMech = string.Format("Active.ePowerGroup.{0}.{1}.y", group, _configSetup.MeasurementMethod.MeasurementPoint.Identifier);
                    offsetAngleSetupControl.SetupControl(GetElectricalConnectors(), _configSetup.NrPolePairs, defaultYMech);
                    break;
                case CurrentView.Setup:
                    // Order matters: ReadSetupSettings fills the fields, SaveToManager copies them
                    // into _setupManager, and CreateFormulas reads from that manager;
                    // TimerCounterModeIsOK also uses _yMech.
                    ReadSetupSettings();
                    SaveToManager();
                    string error;
                    if(!FormulaHelper.CreateFormulas(_setupManager, FormulaDB.Instance, out error))
                    {
                        PerceptionMessageBox.Show(this, Resources.IDS_OFFSET_ANGLE_CREATE_TEMP_FAILED, Resources.IDS_OFFSET_ANGLE_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if(!ThreePhaseSignalsPresent())
                    {
                        PerceptionMessageBox.Show(this, Resources.IDS_OFFSET_ANGLE_NO_THREE_PHASE_SIGNALS, Resources.IDS_OFFSET_ANGLE_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if(!TimerCounterModeIsOK())
                    {
                        string timerCounterModeMessage = Resources.IDS_OFFSET_ANGLE_WRONG_TIMERCOUNTER_MODE_1 + Environment.NewLine +
                                          Resources.IDS_OFFSET_ANGLE_WRONG_TIMERCOUNTER_MODE_2;
                        PerceptionMessageBox.Show(this, timerCounterModeMessage, Resources.IDS_OFFSET_ANGLE_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // Asks the user whether to write a changed pole pair count back to the
                    // mechanical configuration.
                    NotifyPolePairsChange(offsetAngleSetupControl.PolePairs);

                    _currentView = CurrentView.Display;
                    ShowPanelControl(CurrentView.Display);
                    offsetAngleDisplayControl.SetComponentName(_configSetup.MeasurementMethod?.MeasurementPoint?.Identifier);
                    offsetAngleDisplayControl.ConfigureDisplay(_setupManager);
                    // Shows the channel's current offset until a measurement provides a new one.
                    offsetAngleDisplayControl.SetOffsetAngleValue(_speedChannel.ReferencePulseAngleOffset);
                    break;
                case CurrentView.Display: // This is the final stage, set the offset angle to the channel
                    // We just do that when the OK button has been pressed
                    _speedChannel.ReferencePulseAngleOffset = _angleAtReference;
                    break;
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Info has no case because Back is hidden there; going back from Display keeps any
            // measured angle.
            switch(_currentView)
            {
                case CurrentView.Setup:
                    ShowPanelControl(CurrentView.Info);
                    _currentView = CurrentView.Info;
                    break;
                case CurrentView.Display:
                    ShowPanelControl(CurrentView.Setup);
                    _currentView = CurrentView.Setup;
                    break;
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Called once from the constructor; it switches recording to a temporary 'OffsetAngle'
        /// archive and name after remembering the current ones for DoClosingActions.
        /// </summary>
        public void Initialize(IProgram iProgram)
        {
            _iProgram = iProgram;
            Register();

            CtrlAcquisitionSystem _data = CtrlAcquisitionSystemFactory.Create();
            _groupAll = _data.Groups.GroupAll;
            HookToGroupAll();

            string rec;
            string refName;
            // Only an active recording is remembered; otherwise the old names stay empty and no
            // recording is reopened on closing.
            if(OffsetAngleRecordingHelper.GetActiveRecording(out rec, out refName))
            {
                _oldRecordingName = rec;
                _oldRefName = refName;
            }
            _oldArchive = OffsetAngleRecordingHelper.GetCurrentArchive();

            // The next recording name and number are read before SetNextRecordingName overrides
            // them for the measurement runs.
            OffsetAngleRecordingHelper.GetNextRecordingName(out _nextRecName, out _nextNumber);
            OffsetAngleRecordingHelper.SetTempArchive();
            OffsetAngleRecordingHelper.ClearTempArchive();
            OffsetAngleRecordingHelper.CloseActiveRecording();
            OffsetAngleRecordingHelper.SetNextRecordingName("OffsetAngle", 1);
        }

        /// <summary>
        /// Do all needed tasks upon form closing.
        /// </summary>
        private void DoClosingActions()
        {
            // Reverses Initialize: restores the archive, reopens the earlier recording, clears the
            // temporary archive and restores the earlier naming.
            if(!String.IsNullOrEmpty(_oldArchive))
                OffsetAngleRecordingHelper.SetCurrentArchive(_oldArchive);

            OffsetAngleRecordingHelper.CloseActiveRecording();
            if(!String.IsNullOrEmpty(_oldRecordingName))
                OffsetAngleRecordingHelper.OpenRecording(_oldRecordingName, _oldRefName);

            // Remove 'OffsetAngle' from control window
            OffsetAngleRecordingHelper.ClearTempArchive();
            if(!String.IsNullOrEmpty(_nextRecName))
                OffsetAngleRecordingHelper.SetNextRecordingName(_nextRecName, _nextNumber);
        }

        /// <summary>
        /// Adds the display control's display to the program's component manager; nothing happens
        /// if no program was passed.
        /// </summary>
        private void Register()
        {
            if(_iProgram == null)
                return;
            _iProgram.ComponentManager.Add(offsetAngleDisplayControl.Display);
        }

        private void UnRegister()
        {
            // Unhooks acquisition events even when there is no program, so the form stops getting
            // state changes after closing.
            UnHookFromGroupAll();
            _groupAll = null;

            if(_iProgram == null)
                return;
            _iProgram.ComponentManager.Remove(offsetAngleDisplayControl.Display);
        }
        #endregion

        #region Handlers

        /// <summary>
        /// The acquisition state event may be raised off the UI thread or while the form is
        /// closing, so it is ignored once disposal starts and otherwise passed to the UI thread.
        /// </summary>
        private void GroupAll_AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            if (IsDisposed || Disposing)
                return;
            this.InvokeOnUI(() => { DoGroupAllAcquisitionStateChanged(sender, Running, OneShot, Stopping, Paused, Idle); });
        }

        private void DoGroupAllAcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            offsetAngleDisplayControl.Display.SetAcquisitionState(Running, OneShot, Stopping, Paused, Idle);
        }
        #endregion

        #region Actions
        /// <summary>
        /// Unhooking first means a repeated call leaves only one subscription, as removing a
        /// handler that was never added has no effect.
        /// </summary>
        private void HookToGroupAll()
        {
            if(_groupAll == null)
                return;
            UnHookFromGroupAll();
            _groupAll.AcquisitionStateChanged += GroupAll_AcquisitionStateChanged;
        }

        private void UnHookFromGroupAll()
        {
            if(_groupAll == null)
                return;
            _groupAll.AcquisitionStateChanged -= GroupAll_AcquisitionStateChanged;
        }

        /// <summary>
        /// Each page sets the size, which child control is visible and the button texts; only
        /// Display gives Next DialogResult.OK so that it closes the form.
        /// </summary>
        private void ShowPanelControl(CurrentView view)
        {
            switch (view)
            {
                case CurrentView.Info:
                    ResizeAndCenterForm(670, 530);
                    offsetAngleInfoControl.Visible = true;
                    offsetAngleSetupControl.Visible = false;
                    offsetAngleDisplayControl.Visible = false;
                    btnBack.Visible = false;
                    btnNext.Text = Resources.IDS_OFFSET_ANGLE_NEXT;
                    btnNext.DialogResult = DialogResult.None;
                    btnNext.Enabled = true;
                    break;
                case CurrentView.Setup:
                    ResizeAndCenterForm(670, 530);
                    offsetAngleInfoControl.Visible = false;
                    offsetAngleSetupControl.Visible = true;
                    offsetAngleDisplayControl.Visible = false;
                    btnBack.Visible = true;
                    btnBack.Text = Resources.IDS_OFFSET_ANGLE_BACK;
                    btnNext.Text = Resources.IDS_OFFSET_ANGLE_NEXT;
                    btnNext.DialogResult = DialogResult.None;
                    btnNext.Enabled = true;
                    break;
                case CurrentView.Display:
                    ResizeAndCenterForm(850, 745);
                    offsetAngleInfoControl.Visible = false;
                    offsetAngleSetupControl.Visible = false;
                    offsetAngleDisplayControl.Visible = true;
                    btnBack.Visible = true;
                    btnBack.Text = Resources.IDS_OFFSET_ANGLE_BACKTOSETUP;
                    btnNext.Text = Resources.IDS_OFFSET_ANGLE_ACCEPTCLOSE;
                    btnNext.DialogResult = DialogResult.OK;
                    // The 'Set' button should only be enabled after the measurement has been done 
                    // (yields a valid angleAtReference value)
                    btnNext.Enabled = _wizardForm != null && _wizardForm.OffsetAngleValid;
                    break;
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, whose text is returned in message;
        /// the formulas are saved before the hardware check.
        /// </summary>
        private bool CanSetOffsetAngle(out string message)
        {
            message = string.Empty;
            if(!FormulaHelper.IsFormulaSheetLoaded())
            {
                message = Resources.IDS_OFFSET_ANGLE_NO_FORMULA_SHEET;
                return false;
            }
            if(!FormulaHelper.SaveFormulas(_iProgram))
            {
                message = Resources.IDS_OFFSET_ANGLE_SAVE_TEMP_FAILED;
                return false;
            }

            // The wait cursor is set before the hardware query and is not reset in this method.
            Cursor.Current = Cursors.WaitCursor;
            if(!IsHardwareConnected())
            {
                message = Resources.IDS_OFFSET_ANGLE_NO_HARDWARE;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hardware counts as connected when the acquisition system's all-group exists and has at
        /// least one recorder.
        /// </summary>
        private bool IsHardwareConnected()
        {
            CtrlAcquisitionSystem _data = CtrlAcquisitionSystemFactory.Create();
            CtrlGroup groupAll = _data.Groups.GroupAll;
            if(groupAll == null)
                return false;
            if(groupAll.Recorders.Count < 1)
                return false;
            return true;
        }

        /// <summary>
        /// With a connector selected, the first three voltage channels of its configuration give
        /// the phase signals; if the connector is null or has fewer than three, the previous _up
        /// values are left unchanged.
        /// </summary>
        private void ReadSetupSettings()
        {
            bool isPPElectricalConnectorSelected = offsetAngleSetupControl.IsConnectorSelected;
            if(isPPElectricalConnectorSelected)
            {
                IPWMeasurementPoint connector = offsetAngleSetupControl.SelectedConnector;
                if(connector != null)
                {
                    IReadOnlyList<IPWChannel> channelList = connector.MeasurementMethod?.ConfigSetup?.ConfigSetupInfo?.GetChannels(PWChannelType.PWVoltageChannel);
                    if(channelList != null && channelList.Count >= 3)
                    {
                        var group = ((CtrlRecorder)channelList[0].ChannelGroup)?.Name;
                        DataManager _dataManager = new DataManagerClass();
                        _dataManager.MakeValidName(ref group, DataManagerValidateName.DataMan_Valid_PartialName);
                        // Example: group G1 with channel user names UA, UB and UC gives
                        // "Active.ePowerGroup.G1.UA" and so on.
                        _up1 = "Active.ePowerGroup." + group + "." + channelList[0]?.UserName;
                        _up2 = "Active.ePowerGroup." + group + "." + channelList[1]?.UserName;
                        _up3 = "Active.ePowerGroup." + group + "." + channelList[2]?.UserName;
                    }
                }
            }
            else
            {
                // Without a connector, the three names typed or picked on the setup page are used
                // as given.
                _up1 = offsetAngleSetupControl.U1;
                _up2 = offsetAngleSetupControl.U2;
                _up3 = offsetAngleSetupControl.U3;
            }
            _yMech = offsetAngleSetupControl.YMech;
            _polePairs = offsetAngleSetupControl.PolePairs;
        }

        private void SaveToManager()
        {
            _setupManager.Up1 = _up1;
            _setupManager.Up2 = _up2;
            _setupManager.Up3 = _up3;
            _setupManager.Y_Mech = _yMech;
            _setupManager.PolePairs = _polePairs;
        }

        private bool TimerCounterModeIsOK()
        {
            // A new MeasurementManager is made for this check only; _yMech must already be set by
            // ReadSetupSettings.
            MeasurementManager measuringManger = new MeasurementManager(this);
            string timerCounterMode;
            // The speed channel's timer/counter mode must be one with its reference position (the engine's
            // "..._Referenced" modes). A failed lookup is treated the same as a wrong mode.
            if(measuringManger.GetTimerCounterMode(_yMech, out timerCounterMode) && timerCounterMode.Contains("_Referenced"))
                return true;

            return false;
        }

        /// <summary>
        /// Reads the setup control directly rather than the _up fields: a selected connector must
        /// be non-null, otherwise all three voltage names must be non-empty.
        /// </summary>
        private bool ThreePhaseSignalsPresent()
        {
            if(offsetAngleSetupControl.IsConnectorSelected)
            {
                if(offsetAngleSetupControl.SelectedConnector == null)
                    return false;
            }
            else if(string.IsNullOrEmpty(offsetAngleSetupControl.U1) || string.IsNullOrEmpty(offsetAngleSetupControl.U2) ||
                    string.IsNullOrEmpty(offsetAngleSetupControl.U3))
                return false;
            return true;
        }

        /// <summary>
        /// Lists only non-null measurement points with an electrical method whose requirements
        /// report exactly three voltage channels, in the diagram's sorted order.
        /// </summary>
        private List<IPWMeasurementPoint> GetElectricalConnectors()
        {
            List<IPWMeasurementPoint> ccList = new List<IPWMeasurementPoint>();
            foreach (IPWMeasurementPoint point in  _powerWizardSetup.Diagram.SortedMeasurementPoints)
            {
                if (point == null) continue;
                var method = point.MeasurementMethod;
                if (!(method is IPWElectricalMeasurementMethod)) continue;
                IPWConfigSetup configSetup = method.ConfigSetup;
                int caps = configSetup.ConfigSetupInfo.Requirements.GetCapability(PWCapsInt.PWVoltageChannelCount);
                if(caps == 3)
                    ccList.Add(point);
            }
            return ccList;
        }

        private void RestoreAcqSettings()
        {
            _measurementManager.RestoreAcqSettings(_dataStorageMode, _durationInSeconds, _diskLocation);
        }

        private void SetCorrectAcqSettings()
        {
            _measurementManager.SetCorrectAcqSettings(ref _dataStorageMode, ref _durationInSeconds, ref _diskLocation, ref _stopFlags);
        }

        /// <summary>
        /// Matches open forms by caption text only.
        /// </summary>
        private bool CheckFormOpened(string name)
        {
            FormCollection fc = Application.OpenForms;
            foreach (Form frm in fc)
            {
                if (frm.Text == name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Activates the hosting form of each IActiveSheet, but stops the whole loop at the first
        /// such sheet that is not a UserControl or has no parent Form.
        /// </summary>
        private void SetSheetActive()
        {
            for (int i = 0; i < _iProgram.SheetManager.Count; i++)
            {
                var sheet = _iProgram.SheetManager[i];
                if (!(sheet is IActiveSheet)) continue;
                UserControl uControl = sheet as UserControl;
                if (uControl == null) return;
                Form sheetForm = uControl.Parent as Form;
                if (sheetForm == null) return;
                sheetForm.Activate();
            }
        }
        #endregion

        #region User interaction
        /// <summary>
        /// Returns early when the wizard's form is already open; otherwise each call builds, shows
        /// modally and then disposes the wizard form.
        /// </summary>
        private void DoStartMeasurementWizard()
        {
            if(_wizardForm != null && CheckFormOpened(_wizardForm.Text))
                return;

            // Set the sheet's form to active
            SetSheetActive();
            CreateWizardMainForm();

            // Check critical issues before maximizing
            if(_wizardForm.MeasurementManager.HasCriticalError())
            {
                string message = Resources.IDS_OFFSET_ANGLE_CANNOTSTART_ERROR + Environment.NewLine + Resources.IDS_OFFSET_ANGLE_PLEASESOLVE;
                PerceptionMessageBox.Show(this, message, Resources.IDS_OFFSET_ANGLE_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // The current expression of the manual mean offset formula is saved so a cancelled
                // run can put it back.
                bool isOffsetAngleFormulaUsed = FormulaHelper.GetFormulaExpression("tmpx_γ_off_mean_Manual", out string oldOffsetFormulaExpression);
                // This triggers temporary redirect using the formula, so detailed views (froma wizardform) uses Mean_Off_Manual.
                if(double.IsNaN(_originalOffsetAngle))
                    _originalOffsetAngle = _speedChannel.ReferencePulseAngleOffset;
                // The channel offset is set to zero for the run; if the run ends neither cancelled
                // nor valid it stays zero until closing without OK restores the original.
                _speedChannel.ReferencePulseAngleOffset = 0.0;
                _wizardForm.ShowDialog(this);
                if(_wizardForm.CancelRequest) // If the measurement is cancelled, restore the original formula
                {
                    _speedChannel.ReferencePulseAngleOffset = _originalOffsetAngle;
                    if(isOffsetAngleFormulaUsed) // restore the original formula that was used, we did not save the channel name we used, just keep that
                        FormulaHelper.ReplaceFormula("tmpx_γ_off_mean_Manual", oldOffsetFormulaExpression, "");
                }
                else if(_wizardForm.OffsetAngleValid)
                {
                    btnNext.Enabled = true;
                    // A valid run stores the angle, enables Accept, sets the manual formula to the
                    // literal text "Not used" and shows the new angle.
                    _angleAtReference = _wizardForm.AngleAtReference;
                    FormulaHelper.ReplaceFormula("tmpx_γ_off_mean_Manual", "\"Not used\"", "");
                    offsetAngleDisplayControl.SetOffsetAngleValue(_angleAtReference);
                }
            }
            _wizardForm.Dispose();
            _wizardForm = null;
        }
        
        /// <summary>
        /// Does nothing when the count is unchanged; answering No keeps the configured count and
        /// the setup page value is still used for the formulas.
        /// </summary>
        internal void NotifyPolePairsChange(int polePairs)
        {
            if(_configSetup.NrPolePairs == polePairs)
                return;
            DialogResult dr = PerceptionMessageBox.Show(this, Resources.IDS_OFFSET_ANGLE_SETUPCHANGE, Resources.IDS_OFFSET_ANGLE_WARNING_SETUPCHANGE, MessageBoxButtons.YesNo,
                                                   MessageBoxIcon.Warning);
            if(dr == DialogResult.Yes)
                _configSetup.NrPolePairs = polePairs;           
        }
        
        /// <summary>
        /// Creates a borderless wizard sized to its first page only when none exists; the setup
        /// manager and pages are set again on every call.
        /// </summary>
        private void CreateWizardMainForm()
        {
            if(_wizardForm == null)
            {
                _wizardForm = new OffsetAngleWizardMainForm(_setupManager, this) { FormBorderStyle = FormBorderStyle.None };
                _wizardForm.Width = _wizardForm.startPage1.Width;
                _wizardForm.Height = _wizardForm.startPage1.Height;
                _wizardForm.WindowState = FormWindowState.Normal;
            }
            _wizardForm.SetupManager = _setupManager;
            _wizardForm.SetUpPages();
        }

        /// <summary>
        /// Example: a 1920 by 1080 working area and the 850 by 745 display page give Top 167 and
        /// Left 535, using integer division.
        /// </summary>
        private void ResizeAndCenterForm(int width, int height)
        {
            Size = new Size(width, height);
            Screen sc = Screen.FromControl(this);
            Rectangle sr = sc.WorkingArea;
            Top = (sr.Height - Height) / 2;
            Left = (sr.Width - Width) / 2;
        }
        #endregion
    }
}
