/*
 * Generates the wizard's formulas, builds review sheets and answers the eDrive host's callbacks
 * for the power wizard control. Real-time formula generation runs on the UI thread only while
 * acquisition is idle, or after forcing it idle. It runs the generation on a background task,
 * clears the dirty flag, and blocks on a progress dialog until the task and the optional
 * result-sheet step finish. The sheet builders create a new user sheet, switch it to design mode,
 * clear it, add and configure components, then restore the old UI state. The creator configuration
 * callbacks read and write block settings as flat strings keyed "Block.Connector!Key".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.Dialogs;
using Perception.Dialogs.Threads;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Serialization;
using Perception.Sheets;
using Perception.Sheets.eDrive;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    public partial class PowerWizardUserControl : UserControl, IeDriveSetup, IeDriveSetupControl, INotifyPropertyChanged, IPWFrozen, IDeserializationCallback
    {
        #region Internal Functions

        /// <summary>
        /// Raises FormulasDirtyChanged only when the flag actually changes. Regeneration is checked
        /// on every call, so calling again with true while already dirty still retries it.
        /// </summary>
        private void SetFormulasDirty(bool formulasDirty, bool createResultSheets)
        {
            if (_formulasDirty != formulasDirty)
            {
                _formulasDirty = formulasDirty;
                if (FormulasDirtyChanged != null)
                {
                    FormulasDirtyChanged(this, EventArgs.Empty);
                }
            }
            // Regeneration needs a created window handle, because the generation path marshals
            // onto the UI thread and shows a modal dialog.
            if (_formulasDirty && IsHandleCreated == true)
            {
                // Once the auto-connect flag is set, the formulas stay dirty here and nothing is
                // generated.
                if (_autoConnectCalled == true)
                {
                    return;
                }
                // With no hardware channels there is nothing to build formulas from, so the flag
                // stays dirty.
                if (_powerWizardSetup?.PowerWizardHardwareManager?.Channels?.Count > 0)
                {
                    GenerateRTFDBFormulas(createResultSheets);
                }
            }
        }

        /// <summary>
        /// Fire-and-forget: the task is started and not awaited, so callers return before
        /// generation finishes. It passes false as the first GenerateFormulas argument, where the
        /// real-time path passes true.
        /// </summary>
        internal void GeneratePostProcessingFormulas()
        {
            Task task = new Task(() =>
                {
                    _powerWizardSetup?.GenerateFormulas(false, _powerWizardSetup.UseAcquisitionCycleSetup);
                }
                );
            task.Start();
        }
        /// <summary>
        /// Unlike GenerateRTFDBFormulas, this does not give up when acquisition is running. It sets
        /// acquisition to Idle first and still requires the formulas to be dirty.
        /// </summary>
        private void ForceIdleAndGenerateRTFDBFormulas(bool createResultSheets)
        {
            //All these belong in the UI thread so aquisition control is handled properly.
            UIInvokers.InvokeOnUI(this, () =>
                {
                    if (_formulasDirty)
                    {
                        if (_powerWizardHardwareManager != null && _powerWizardHardwareManager.AcquisitionState != PWAcquisitionState.Idle)
                        {
                            // _forcingIdle is set only around the forced state change and the
                            // generation. It is cleared after GenerateRTFDBFormulasInternal
                            // returns, which is after its modal wait dialog closes.
                            _forcingIdle = true;
                            _powerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Idle;
                        }
                        GenerateRTFDBFormulasInternal(createResultSheets);
                        _forcingIdle = false;
                    }
                }
            );
        }
        /// <summary>
        /// Silently does nothing when the formulas are clean, there is no hardware manager,
        /// acquisition is not Idle, or the real-time formula database is not initialized. The dirty
        /// flag then stays set for a later attempt.
        /// </summary>
        internal void GenerateRTFDBFormulas(bool createResultSheets)
        {
            //All these belong in the UI thread so aquisition control is handled properly.
            UIInvokers.InvokeOnUI(this, () =>
                {
                    if (_formulasDirty)
                    {
                        if (_powerWizardHardwareManager == null)
                        {
                            return;
                        }
                        if (_powerWizardHardwareManager.AcquisitionState != PWAcquisitionState.Idle)
                        {
                            return;
                        }
                        if (_powerWizardHardwareManager.RealTimeFormulaDatabaseInitialized == false)
                        {
                            return;
                        }

                        GenerateRTFDBFormulasInternal(createResultSheets);
                    }
                }
            );
        }

        /// <summary>
        /// The continuation is attached before the generation task starts, and the wait dialog is
        /// given the continuation. The dialog therefore covers both the generation and the
        /// scheduling of the result-sheet step.
        /// </summary>
        internal void GenerateRTFDBFormulasInternal(bool createResultSheets)
        {
            Task generateRTFDBFormulasTask = new Task(() =>
                {
                    _powerWizardSetup?.GenerateFormulas(true, _powerWizardSetup.UseAcquisitionCycleSetup);
                }
                );
            // The continuation runs whether the generation task succeeded or faulted. No result is
            // checked before result sheets are requested.
            Task continuationTask = generateRTFDBFormulasTask.ContinueWith(t =>
                {
                    //Need to guarantee this is run in the UI thread, but don't want to block
                    //anything in case we're in the UI thread.
                    if (createResultSheets == true)
                    {
                        UIInvokers.InvokeOnUI(this, () =>
                            {
                                CreateResultSheets();
                            }
                        );
                    }
                }
            );
            generateRTFDBFormulasTask.Start();
            // The dirty flag is cleared right after the background work starts, not when it
            // finishes.
            FormulasDirty = false;
            ProgressInfo progressInfo = new ProgressInfo(false) { Message = Resources.IDS_PLEASE_WAIT_MESSAGE_APPLYING };
            using (System.Drawing.Image waitImage = ImageHelper.GetResizedImageFromIcon(
                Resources.SheetIcon, 32, 32))
            using (ProgressWaitDialog progressWaitDialog = new
                ProgressWaitDialog(continuationTask, progressInfo, true, waitImage))
            {
                try
                {
                    // The dialog is owned by this control only while it has a live handle.
                    // Otherwise it is shown without an owner.
                    if (IsHandleCreated == true && IsDisposed == false)
                    {
                        progressWaitDialog.ShowDialog(this);
                    }
                    else
                    {
                        progressWaitDialog.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from showing the dialog are logged and swallowed, so callers see
                    // no failure.
                    DiagnosticsLogger.ReportException(ex);
                }
            }
        }
        /// <summary>
        /// Builds a sheet holding one setpoint map and one setpoint table. The preferred setpoint
        /// setup supplies the map's X/Y/Z providers and the table's provider list. When it is null,
        /// the components are only named and set up against the eDrive setup sheet.
        /// </summary>
        internal void CreateMappingSheet(string sheetNamePrefix, string namePostFix, IPWPreferredSetpointSetup powerWizardPreferredSetpointSetup)
        {
            IUserSheet userSheet = CreateUserSheet(_program, _eDriveSetupSheet, sheetNamePrefix, namePostFix);
            if (userSheet == null) return;
            // The sheet is put into Design mode while components are added. Its previous state is
            // restored in the finally block, even if setup throws.
            UIState oldUIState = (userSheet as ISheet).UIState;
            (userSheet as ISheet).UIState = UIState.Design;
            userSheet.ClearSheet();
            try
            {
                if (userSheet.AddComponent<ISetpointMap>() is SetpointMapControl setpointMapControl)
                {
                    if (setpointMapControl is ISheetComponent sheetComponent)
                    {
                        sheetComponent.UserName = CreateUniqueComponentName(_program,
                            Perception.PowerWizard.Properties.Resources.IDS_EFFICIENCY_SETPOINTMAP_NAME_PREFIX, namePostFix);
                    }
                    if (setpointMapControl is IPWSetpointMapSetup powerWizardSetpointMapSetup
                        && powerWizardPreferredSetpointSetup != null)
                    {
                        powerWizardSetpointMapSetup.XDataProvider = powerWizardPreferredSetpointSetup.MapXDataProvider;
                        powerWizardSetpointMapSetup.YDataProvider = powerWizardPreferredSetpointSetup.MapYDataProvider;
                        powerWizardSetpointMapSetup.ZDataProvider = powerWizardPreferredSetpointSetup.MapZDataProvider;
                    }
                    if (setpointMapControl is ISetpointMap setpointMap)
                    {
                        setpointMap.SetupControl(_eDriveSetupSheet);
                    }
                }
                if (userSheet.AddComponent<ISetpointTable>() is SetpointTableControl setpointTableControl)
                {
                    if (setpointTableControl is ISheetComponent sheetComponent)
                    {
                        sheetComponent.UserName = CreateUniqueComponentName(_program,
                            Perception.PowerWizard.Properties.Resources.IDS_EFFICIENCY_SETPOINTTABLE_NAME_PREFIX, namePostFix);
                    }
                    if (setpointTableControl is IPWDataProvidersSetup powerWizardDataProvidersSetup
                        && powerWizardPreferredSetpointSetup != null)
                    {
                        RangeObservableCollection<IPWDataProvider> selectedDataProviders =
                            powerWizardDataProvidersSetup.SelectedDataProviders;
                        if (selectedDataProviders != null)
                        {
                            // The provider list is synced in one range operation with
                            // notifications suspended and then resumed around it.
                            selectedDataProviders.SuspendNotifications();
                            selectedDataProviders.SyncRange(powerWizardPreferredSetpointSetup.TableDataProviders);
                            selectedDataProviders.ResumeNotifications();
                        }
                    }
                    if (setpointTableControl is ISetpointTable setpointTable)
                    {
                        setpointTable.SetupControl(_eDriveSetupSheet);
                    }
                }
            }
            finally
            {
                (userSheet as ISheet).UIState = oldUIState;
                // SetpointManager is enabled whenever this method gets past sheet creation,
                // including when component setup fails.
                SetpointManager.Instance.Enabled = true;
            }
        }
        /// <summary>
        /// Static counterpart of CreateMappingSheet that builds a display and a power meter on a
        /// new sheet. Each component gets a new setup object built from the caller's one rather
        /// than the caller's object itself.
        /// </summary>
        internal static void CreatePowerResultsSheet(IProgram program, IeDriveSetupSheet eDriveSetupSheet,
            string sheetNamePrefix, string namePostFix, IPWDisplaySetup powerWizardDisplaySetup, IPWMeterSetup powerWizardMeterSetup)
        {
            IUserSheet userSheet = CreateUserSheet(program, eDriveSetupSheet, sheetNamePrefix, namePostFix);
            if (userSheet == null) return;
            UIState oldUIState = (userSheet as ISheet).UIState;
            (userSheet as ISheet).UIState = UIState.Design;
            userSheet.ClearSheet();

            try
            {
                Components.Display displayControl = userSheet.AddComponent<Perception.Interfaces.IDisplay>() as Components.Display;
                if (displayControl != null)
                {
                    PowerWizardDisplaySetup powerWizardDisplaySetupCopy = new PowerWizardDisplaySetup(powerWizardDisplaySetup);
                    InitDisplayLayoutProperties(displayControl, powerWizardDisplaySetupCopy);
                    // The display is named before the meter is set up, because the meter's
                    // LinkedDisplayName is read from this name below.
                    displayControl.UserName = CreateUniqueComponentName(program,
                        Perception.PowerWizard.Properties.Resources.IDS_POWERWIZARDDISPLAY_CAPTION_REVIEW, namePostFix);
                }
                if (userSheet.AddComponent<IPWMeter>() is PowerWizardMeterControl distortionPowerControl)
                {
                    PowerWizardMeterSetup powerWizardMeterSetupCopy = new PowerWizardMeterSetup(powerWizardMeterSetup);
                    if (distortionPowerControl is IPWMeter distortionPowerMeter)
                    {
                        // If no display could be added, the meter is set up without a linked
                        // display name.
                        if (displayControl != null)
                        {
                            powerWizardMeterSetupCopy.LinkedDisplayName = displayControl.UserName;
                        }
                        distortionPowerMeter.SetupControl(eDriveSetupSheet, powerWizardMeterSetupCopy);
                    }
                    if (distortionPowerControl is ISheetComponent sheetComponent)
                    {
                        sheetComponent.UserName = CreateUniqueComponentName(program,
                            Perception.PowerWizard.Properties.Resources.IDS_POWERWIZARDMETER_CAPTION_EMPTY, namePostFix);
                    }
                }
            }
            finally
            {
                // The sheet icon and UI state are restored in finally, so they are set even when
                // component setup throws.
                userSheet.Icon = Resources.SheetIcon;
                (userSheet as ISheet).UIState = oldUIState;
            }
        }

        /// <summary>
        /// Puts the display in the 2Dx acquisition view with overwrite live mode, free-running
        /// trigger and the wizard colors. When a display setup is given, it also applies the grid
        /// flag and builds trace panes from the overlapped flag and the selected data providers.
        /// </summary>
        private static void InitDisplayLayoutProperties(Components.Display displayControl, IPWDisplaySetup powerWizardDisplaySetup)
        {
            if (displayControl == null) return;

            displayControl.AcquisitionView = TimeView.AcquisitionView.View_2Dx;
            TimeDisplayLib.ITimeDisplay iDisplay = displayControl.ComInterface as TimeDisplayLib.ITimeDisplay;
            if (iDisplay != null)
            {
                TimeView.DLayout layout = iDisplay.Layout as TimeView.DLayout;
                if (layout != null)
                {
                    layout.LiveDisplayMode = TimeView.LiveDisplayMode.Ldm_OverWrite;
                    layout.LiveTriggerMode = TimeView.LiveTriggerModeType.Ltm_Free;
                    PowerWizardDisplay.SetColors(layout);

                    if (powerWizardDisplaySetup != null)
                    {
                        layout.LayoutProp.PaneProp.GridShow = powerWizardDisplaySetup.ShowGrid;
                        // GetPanes groups the selected providers into panes. A null provider list
                        // reaches it as null through the null-conditional chain.
                        List<List<string>> panes = PowerWizardDisplayControl.GetPanes(
                                    new PowerWizardDisplayControl.DisplayTracesSetup(powerWizardDisplaySetup.Overlapped,
                                    powerWizardDisplaySetup?.DataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection));
                        iDisplay.GetView(TimeView.DisplayModeType.Dmt_2DxView, out TimeView.IDView view);
                        PowerWizardDisplay.SetupDisplayTraces(layout, panes, view);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no program or no component manager.
        /// </summary>
        private static string CreateUniqueComponentName(IProgram program, string componentNamePrefix, string componentNamePostFix)
        {
            if (program == null) return null;
            return program.ComponentManager?.CreateUniqueName(componentNamePrefix, componentNamePostFix);
        }

        /// <summary>
        /// Returns null only when program is null. Otherwise the sheet is created under the eDrive
        /// setup sheet and given a name made unique from the prefix and postfix.
        /// </summary>
        private static IUserSheet CreateUserSheet(IProgram program, IeDriveSetupSheet eDriveSetupSheet, string sheetNamePrefix, string sheetNamePostFix)
        {
            if (program == null) return null;
            List<Type> sheetTypeList = program.SheetManager?.GetAllLoadedTypes<ISheet>();
            Type sheetType = null;
            // Takes the first loaded sheet type that is a user sheet but not an active sheet. If
            // none matches, sheetType stays null and is passed to NewSheet as is.
            foreach (Type type in sheetTypeList)
            {
                if (typeof(IUserSheet).IsAssignableFrom(type) && !typeof(IActiveSheet).IsAssignableFrom(type))
                {
                    sheetType = type;
                    break;
                }
            }
            string name = program.SheetManager.CreateUniqueName(sheetNamePrefix, sheetNamePostFix);
            ISheet userSheet = program.Workbench.NewSheet((ISheet)eDriveSetupSheet, sheetType);
            userSheet.UserName = name;
            return userSheet as IUserSheet;
        }
        #endregion Internal Functions

        #region Methods
       /// <summary>
       /// Copies only the area right of the task panel, at full control height. For example, with a
       /// client width of 1000 and taskPanel.Right at 200, an 800-pixel-wide strip starting at x =
       /// 200 is captured.
       /// </summary>
       internal void CopyAsImageToClipboard()
        {
            Rectangle controlRectangle = ClientRectangle;
            Rectangle captureRectangle = new
                Rectangle(taskPanel.Right, controlRectangle.Top, controlRectangle.Width - taskPanel.Right, controlRectangle.Height);
            using (Bitmap outPutImageBitmap = new Bitmap(captureRectangle.Width, captureRectangle.Height))
            {
                using (Graphics outputGraphics = Graphics.FromImage(outPutImageBitmap))
                {
                    using (Graphics controlGraphics = CreateGraphics())
                    {
                        // Both device contexts are acquired together for the BitBlt and released
                        // before their Graphics objects are disposed by the using blocks.
                        IntPtr controlDC = controlGraphics.GetHdc();
                        IntPtr outputDC = outputGraphics.GetHdc();

                        // SRCCOPY
                        Win32.Gdi.BitBlt(outputDC, 0, 0,captureRectangle.Width,captureRectangle.Height, controlDC, captureRectangle.X,
                            captureRectangle.Y, 0x00CC0020u);

                        controlGraphics.ReleaseHdc(controlDC);
                        outputGraphics.ReleaseHdc(outputDC);
                    }
                }
                // The bitmap goes to the clipboard only after the output Graphics is disposed, so
                // drawing is complete.
                Clipboard.SetImage(outPutImageBitmap);
            }
        }
        #endregion Methods

        #region Events

        /// <summary>
        /// Both events have empty accessors, so subscriptions from the host are accepted and
        /// ignored.
        /// </summary>
        event EventHandler IeDriveSetup.DeploymentStarted { add { } remove { } }
        event EventHandler IeDriveSetup.DeploymentFinished { add { } remove { } }

        /// <summary>
        /// Not supported here: both out lists are null and the result is NotImplemented.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetValues(out List<eDriveKeys> keys, out List<object> values)
        {
            keys = null; values = null;
            return eDriveCallBackResult.NotImplemented;
        }

        eDriveCallBackResult IeDriveSetup.GetConfiguration(out List<eDriveConfigKey> keys, out List<double> values)
        {
            keys = null; values = null;
            return eDriveCallBackResult.NotImplemented;
        }

        eDriveCallBackResult IeDriveSetup.SaveDefaultePowerTemplate(int templateType)
        {
            return eDriveCallBackResult.NotImplemented;
        }

        eDriveCallBackResult IeDriveSetup.GetCurrentePowerTemplate(out int templateType)
        {
            // -1 is the out value whenever NotImplemented is returned.
            templateType = -1;
            return eDriveCallBackResult.NotImplemented;
        }
        /// <summary>
        /// With no active recording, a null file name is passed on. The result is Success exactly
        /// when LoadFormulasFromFile returns true.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.CreateReviewFormulasFromActiveRecording()
        {
            string activeRecordingName = Perception.Common.RecordingHelper.GetActiveRecording()?.Filename;
            if (LoadFormulasFromFile(activeRecordingName))
            {
                return eDriveCallBackResult.Success;
            }
            return eDriveCallBackResult.Failed;
        }
        /// <summary>
        /// Returns Success as soon as the background generation is started, without waiting for it.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.CreateReviewFormulas()
        {
            GeneratePostProcessingFormulas();
            return eDriveCallBackResult.Success;
        }
        eDriveCallBackResult IeDriveSetup.SetAveragingMode(int averagingMode)
        {
            // The host's integer is cast directly to PWAveragingMode. The other averager arguments
            // are fixed and not taken from the host.
            Preferences.Instance.AveragerSettings =
                new Perception.PowerWizard.Data.DataHandling.AveragerSettings((PWAveragingMode)averagingMode, .2, 1);
            return eDriveCallBackResult.Success;
        }
        eDriveCallBackResult IeDriveSetup.GetAveragingMode(out int averagingMode)
        {
            averagingMode = (int)Preferences.Instance.AveragerSettings.Mode;
            return eDriveCallBackResult.Success;
        }

        /// <summary>
        /// Walks every block and gathers channels from each connected measurement point, outputs
        /// before inputs within a block. A channel used by several points is listed once per use,
        /// and a null link anywhere in the chain skips that connector.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetePowerChannels(out List<string> ePowerChannels)
        {
            // returns names of all channels used in MPs
            List<IPWChannel> channels = new List<IPWChannel>();

            foreach( var block in _powerWizardSetup.Diagram.Blocks)
            {
                if (block.Outputs.Count > 0)
                {
                    foreach (var output in block.Outputs)
                    {
                        var outputChannels = output?.MeasurementPoint?.MeasurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
                        if (outputChannels != null)
                        {
                            channels.AddRange(outputChannels);
                        }
                    }
                }
                if (block.Inputs.Count > 0)
                {
                    foreach (var input in block.Inputs)
                    {
                        var inputChannels = input?.MeasurementPoint?.MeasurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
                        if (inputChannels != null)
                        {
                            channels.AddRange(inputChannels);
                        }
                    }
                }
            }
            if(channels != null)
            {
                ePowerChannels = new List<string>();
                for(int i = 0; i < channels.Count; i++)
                {
                    ePowerChannels.Add(channels[i].UserName);
                }
            }
            else
            {
                ePowerChannels = null;
                return eDriveCallBackResult.Failed;
            }
            return eDriveCallBackResult.Success;
        }

        eDriveCallBackResult IeDriveSetup.SetConfiguration(List<eDriveConfigKey> keys, List<double> values)
        {
            return eDriveCallBackResult.NotImplemented;
        }

        /// <summary>
        /// On failure the out comment is an empty string, not null.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetComment(out string comment)
        {
            comment = string.Empty;
            if (PowerWizardSetup?.PowerWizardCommentHandler == null) return eDriveCallBackResult.Failed;

            comment = PowerWizardSetup.PowerWizardCommentHandler.Comment;
            return eDriveCallBackResult.Success;
        }

        eDriveCallBackResult IeDriveSetup.SetComment(string comment)
        {
            if (PowerWizardSetup?.PowerWizardCommentHandler == null) return eDriveCallBackResult.Failed;

            PowerWizardSetup.PowerWizardCommentHandler.Comment = comment;
            return eDriveCallBackResult.Success;
        }

        eDriveCallBackResult IeDriveSetup.PerformAction(eDriveActions action, ref object value)
        {
            switch (action)
            {
                // Fails when there is no setup or hardware manager. Otherwise a trigger is
                // generated and Success is returned without waiting on its effect.
                case eDriveActions.StartController:
                    {
                        if (PowerWizardSetup != null && PowerWizardSetup.PowerWizardHardwareManager != null)
                        {
                            PowerWizardSetup.PowerWizardHardwareManager?.GenerateTrigger();
                            return eDriveCallBackResult.Success;
                        }
                        return eDriveCallBackResult.Failed;
                    }
                case eDriveActions.FreezeAnalysis:
                    {

                        (this as IPWFrozen).Frozen = true;// frozon setter already checks if( frozen != _frozen) -> notify changes
                        return eDriveCallBackResult.Success;
                    }
                case eDriveActions.UnfreezeAnalysis:
                    {
                        (this as IPWFrozen).Frozen = false;

                        return eDriveCallBackResult.Success;
                    }
                default:
                    return eDriveCallBackResult.NotImplemented;
            }
        }

        eDriveCallBackResult IeDriveSetup.GetConfigurationStrings(out List<eDriveConfigStringKey> keys, out List<string> values)
        {
            keys = null;
            values = null;
            return eDriveCallBackResult.NotImplemented;
        }

        eDriveCallBackResult IeDriveSetup.SetConfigurationStrings(List<eDriveConfigStringKey> keys, List<string> values)
        {
            return eDriveCallBackResult.NotImplemented;
        }

        /// <summary>
        /// Returns one key per asynchronous data provider, with the name passed through
        /// special-character replacement, plus a final "RecordingTime" key.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetCreatorValues(out List<string> keys, out List<double> values)
        {
            keys = new List<string>();
            values = new List<double>();

            double recordingTime = double.MinValue;
            var availableAsyncDataProviders = (_powerWizardSetup.Diagram as IPWDataProvidersSource)?.AvailableAsyncDataProviders;
            if (availableAsyncDataProviders != null)
            {
                foreach (var dataProvider in availableAsyncDataProviders)
                {
                    // Reads each provider's full range and keeps only its last value. A provider
                    // with no time or x data reports NaN.
                    dataProvider.GetData(double.MinValue, double.MaxValue, out double[] xValues, out double[] timeValues,
                        out double[] sampleIndexValues);
                    keys.Add(Perception.PowerWizard.Data.SpecialCharactersAndNames.ReplaceSpecialCharacters(dataProvider.Name));
                    if (timeValues == null || timeValues.Count() == 0 || xValues == null || xValues.Count() == 0)
                    {
                        values.Add(double.NaN);
                    }
                    else
                    {
                        // RecordingTime is the largest last timestamp across providers. For
                        // example, providers ending at 4.5 and 6.0 give 6.0. With no data at all
                        // it stays double.MinValue.
                        if (timeValues.Last() > recordingTime)
                        {
                            recordingTime = timeValues.Last();
                        }
                        values.Add(xValues.Last());
                    }
                }
            }
            keys.Add("RecordingTime");
            values.Add(recordingTime);

            return eDriveCallBackResult.Success;
        }

        /// <summary>
        /// Lists the hardware manager's settings first, under their own keys. Then it lists every
        /// enabled measurement point's settings as "Block.Connector!Key". For example, key "Gain"
        /// on connector "In1" of block "Drive" becomes "Drive.In1!Gain".
        /// SetCreatorConfigurationStrings parses these same keys.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetCreatorConfigurationStrings(out List<string> keys, out List<string> values)
        {
            keys = new List<string>();
            values = new List<string>();
            if (_powerWizardSetup == null)
            {
                return eDriveCallBackResult.NotSupported;
            }
            var hardwariManagerConfig = new Dictionary<string, string>();
            _powerWizardSetup.PowerWizardHardwareManager.GetConfig(ref hardwariManagerConfig);
            foreach (var key in hardwariManagerConfig?.Keys)
            {
                keys.Add(key);
            }
            // Keys and values are appended from the same dictionary, so the two lists stay
            // index-aligned.
            values.AddRange(hardwariManagerConfig?.Values);

            foreach (var block in _powerWizardSetup.Diagram.Blocks)
            {
                // Inputs are visited before outputs, matching the order used when settings are
                // written back.
                List<IPWBlockConnector> blockConnectors = new List<IPWBlockConnector>(block.Inputs);
                blockConnectors.AddRange(block.Outputs);
                foreach (var blockConnector in blockConnectors)
                {
                    if (blockConnector?.MeasurementPoint?.MeasurementMethod != null && blockConnector.MeasurementPoint.Enabled == true)
                    {
                        // One dictionary is shared by the method config and the cycle provider, so
                        // both contribute keys under the same connector prefix.
                        Dictionary<string, string> config = null;
                        (blockConnector.MeasurementPoint.MeasurementMethod.ConfigSetup as IPWConfigViaKeyValuePairs)?.GetConfig(ref config);
                        (blockConnector.MeasurementPoint.CycleProvider as IPWConfigViaKeyValuePairs)?.GetConfig(ref config);
                        foreach (var key in config?.Keys)
                        {
                            keys.Add(block.Name + "." + blockConnector.Name + "!" + key);
                        }
                        values.AddRange(config?.Values);
                    }
                }
            }

            return eDriveCallBackResult.Success;
        }

        /// <summary>
        /// Applies settings in the format produced by GetCreatorConfigurationStrings. It rejects
        /// mismatched list lengths and refuses while acquisition is not Idle. It mutates the
        /// caller's key and value lists as entries are consumed.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.SetCreatorConfigurationStrings(List<string> keys, List<string> values)
        {
            if (keys.Count != values.Count)
            {
                return eDriveCallBackResult.ArgumentError;
            }
            if (_powerWizardSetup == null)
            {
                return eDriveCallBackResult.NotSupported;
            }
            if (keys.Count <= 0)
            {
                // An empty request succeeds without touching the hardware or regenerating
                // formulas.
                return eDriveCallBackResult.Success;
            }
            var state = GetAcquisitionState(_powerWizardSetup?.PowerWizardHardwareManager);
            if (state != PWAcquisitionState.Idle)
            {
                return eDriveCallBackResult.Failed;
            }
            var managerConfig = new Dictionary<string, string>();
            for (int i = 0; i < keys.Count; i++)
            {
                managerConfig[keys[i]] = values[i];
            }
            _powerWizardSetup.PowerWizardHardwareManager.SetConfig(ref managerConfig);
            // Keys the hardware manager took out of the dictionary were applied, so they are
            // dropped from both lists before the blocks are visited.
            for (int i = keys.Count - 1; i >= 0; i--)
            {
                if (!managerConfig.ContainsKey(keys[i]))
                {
                    keys.RemoveAt(i);
                    values.RemoveAt(i);
                }
            }

            int parameterCounter = 0;
            foreach (var block in _powerWizardSetup.Diagram.Blocks)
            {
                Dictionary<string, string> blockConfig = new Dictionary<string, string>();

                var prefix = block.Name + ".";
                // Each key starting with this block's name and a dot is moved into blockConfig
                // with the prefix stripped, and removed from both lists. A key is claimed by the
                // first block that matches it. The index advances only when nothing was removed.
                for (int i = 0; i < keys.Count;)
                {
                    if (keys[i].StartsWith(prefix))
                    {
                        blockConfig.Add(keys[i].Remove(0, prefix.Length), values[i]);
                        keys.RemoveAt(i);
                        values.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                List<IPWBlockConnector> blockConnectors = new List<IPWBlockConnector>(block.Inputs);
                blockConnectors.AddRange(block.Outputs);
                foreach (var blockConnector in blockConnectors)
                {
                    Dictionary<string, string> config = new Dictionary<string, string>();
                    var innerPrefix = string.Empty;
                    innerPrefix = blockConnector.Name + "!";
                    foreach (var blockConfigKeyValue in blockConfig)
                    {
                        // After stripping "Connector!", a key equal to the IPWCycleProvider
                        // interface name selects the cycle provider type by name instead of being
                        // passed on as a setting.
                        if (blockConfigKeyValue.Key.StartsWith(innerPrefix))
                        {
                            var configKey = blockConfigKeyValue.Key.Remove(0, innerPrefix.Length);
                            if (configKey == nameof(IPWCycleProvider))
                            {
                                SetCycleProviderType(blockConnector, blockConfigKeyValue.Value);
                            }
                            else
                            {
                                config.Add(configKey, blockConfigKeyValue.Value);
                            }
                        }
                    }
                    (blockConnector?.MeasurementPoint?.MeasurementMethod?.ConfigSetup as IPWConfigViaKeyValuePairs)?.SetConfig(ref config);
                    (blockConnector?.MeasurementPoint?.CycleProvider as IPWConfigViaKeyValuePairs)?.SetConfig(ref config);
                    // Entries still in the dictionary after both SetConfig calls are counted as
                    // unapplied.
                    parameterCounter += config.Count();
                }
            }
            // Formulas are regenerated even when some settings were not applied.
            _powerWizardSetup?.GenerateFormulas(true, _powerWizardSetup.UseAcquisitionCycleSetup);
            // Any key that matched no block, or any setting left unapplied, makes the result
            // NotImplemented rather than Success.
            if (keys.Count != 0 || parameterCounter != 0)
            {
                return eDriveCallBackResult.NotImplemented;
            }
            return eDriveCallBackResult.Success;
        }

        /// <summary>
        /// Replaces the connector's cycle provider with a new instance of the provider whose name
        /// matches. An unknown name clears the cycle provider to null.
        /// </summary>
        private void SetCycleProviderType(IPWBlockConnector blockConnector, string value)
        {
            var cycleProviderManager = PowerWizardSetup.CycleDetectorManager;
            foreach (var info in cycleProviderManager.AvailableProviders)
            {
                if (info.Name == value)
                {
                    blockConnector.MeasurementPoint.CycleProvider = cycleProviderManager.CreateCycleProvider(info);
                    return;
                }
            }
            blockConnector.MeasurementPoint.CycleProvider = null;
        }

        /// <summary>
        /// PropertyChanged is raised only when the frozen state actually changes.
        /// </summary>
        bool IPWFrozen.Frozen { get => _frozen; set { if (_frozen != value) { _frozen = value; NotifyPropertyChanged(nameof(IPWFrozen.Frozen)); } } }

        string IeDriveSetupControl.MenuName => Perception.PowerWizard.Properties.Resources.IDS_MENUNAME_POWER_WIZARD;
        string IeDriveSetupControl.UserName => Perception.PowerWizard.Properties.Resources.IDS_SHEETNAME_POWER_WIZARD;

        #endregion Events
    }
}
