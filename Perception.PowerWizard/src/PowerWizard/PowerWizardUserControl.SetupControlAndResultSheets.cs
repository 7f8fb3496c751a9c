/*
 * Connects the power wizard control to the host's eDrive setup interface and builds read-only
 * result sheets from the wizard's diagram. Serialization stores the setpoint-manager flag and the
 * names of the harmonics sheets. On load, Deserialize marks the control as restored,
 * OnDeserialization turns the stored names back into sheets, and PostLoad reads the wizard setup
 * from the serialization location. Once the window handle exists, InitializeAfterHandleCreated
 * either builds a fresh setup or, for a restored one, only starts the RPC server.
 * CreateResultSheets calls one builder per sheet kind; each builder gathers signal providers per
 * measurement point through GetSignalsPerPage and then creates its sheet or removes it, including
 * copies stored under older names.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Controls;
using Perception.Core.Diagnostics;
using Perception.HarmonicAnalysis.Data;
using Perception.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.Serialization;
using Perception.SetpointData;
using Perception.Sheets;
using Perception.SpectralDisplay.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    public partial class PowerWizardUserControl : UserControl, IeDriveSetup, IeDriveSetupControl, INotifyPropertyChanged, IPWFrozen, IDeserializationCallback
    {
        #region IeDriveSetupControl overrides

        /// <summary>
        /// Icon shown for this setup control, taken from the project's resources.
        /// </summary>
        System.Drawing.Icon Perception.Interfaces.IeDriveSetupControl.Icon => Perception.PowerWizard.Properties.Resources.SheetIcon;

        /// <summary>
        /// Enables or disables menu items according to whether the setup is currently read-write.
        /// </summary>
        void Perception.Interfaces.IeDriveSetupControl.UpdateMenuItems()
        {
            SetMenuItemsRestrictions(IsReadWrite());
        }
        void Perception.Interfaces.IeDriveSetupControl.UpdateToolBarItems()
        {
            SetToolBarItemsRestrictions(IsReadWrite());
        }
        /// <summary>
        /// Refreshes the read-write restrictions first, so the returned menu items reflect the
        /// current state rather than the last one applied.
        /// </summary>
        ToolStripItem[] Perception.Interfaces.IeDriveSetupControl.GetDynamicMenu()
        {
            (this as Perception.Interfaces.IeDriveSetupControl).UpdateMenuItems();
            return GetDynamicMenuInternal();
        }
        /// <summary>
        /// Uses the same refresh-then-return order as GetDynamicMenu, for toolbar items.
        /// </summary>
        ToolStripItem[] Perception.Interfaces.IeDriveSetupControl.GetDynamicToolBar()
        {
            (this as Perception.Interfaces.IeDriveSetupControl).UpdateToolBarItems();
            return GetDynamicToolBarInternal();
        }
        /// <summary>
        /// Restores what Serialize wrote: the setpoint manager flag and the user names of the
        /// harmonics sheets, each read with its current value passed as the default. The names are
        /// only kept here; OnDeserialization resolves them to sheets. Setting _deserialized makes
        /// InitializeAfterHandleCreated skip building a fresh setup.
        /// </summary>
        void Perception.Interfaces.IeDriveSetupControl.Deserialize(SerializationInfo info, StreamingContext context)
        {
            taskpanelSetpointFile.SetpointManagerEnabled = Tools.GetValue<bool>(info, serSetpointFileEnabled, taskpanelSetpointFile.SetpointManagerEnabled);
            _loadedHarmonicsSheets = Tools.GetValue<List<string>>(info, serCreatedHarmonicsSheets, _loadedHarmonicsSheets);
            _deserialized = true;
        }
        /// <summary>
        /// Stores the setpoint manager flag and the user name of each harmonics sheet in
        /// _createdHarmonicsSheets, so they can be found again by name after loading. The wizard
        /// setup itself is written only when a location is given and GetPowerWizardSetup returns a
        /// stream. It is saved through the workbench under the serPowerWizardSetup key, and nothing
        /// is saved when there is no program or workbench.
        /// </summary>
        void Perception.Interfaces.IeDriveSetupControl.Serialize(SerializationInfo info, StreamingContext context, string serializationLocation)
        {
            info.AddValue(serSetpointFileEnabled, taskpanelSetpointFile.SetpointManagerEnabled);
            List<string> list = new List<string>();
            foreach (ISheet sheet in _createdHarmonicsSheets)
                list.Add(sheet.UserName);
            info.AddValue(serCreatedHarmonicsSheets, list);
            if (string.IsNullOrEmpty(serializationLocation))
                return;
            // With a null stream, only the two values above are written.
            Stream wizardSetup = GetPowerWizardSetup();
            if (wizardSetup == null)
                return;
            _program?.Workbench?.SaveData(serializationLocation, serPowerWizardSetup, wizardSetup);
        }
        /// <summary>
        /// Reads the wizard setup from the serialization location after loading; an empty location
        /// does nothing. Any exception is logged instead of being passed on to the caller.
        /// </summary>
        void Perception.Interfaces.IeDriveSetupControl.PostLoad(string serializationLocation)
        {
            try
            {
                if (string.IsNullOrEmpty(serializationLocation))
                    return;
                LoadFromFile(serializationLocation, false);
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                // Clearing the flag means that if InitializeAfterHandleCreated runs after this, it
                // builds a fresh setup instead of treating the failed load as restored.
                _deserialized = false;
            }
        }
        /// <summary>
        /// Turns the names read by Deserialize into sheet references through the program's sheet
        /// manager, so it depends on Deserialize having filled _loadedHarmonicsSheets. Names the
        /// sheet manager does not resolve are dropped, so a sheet removed or renamed between save
        /// and load is no longer tracked.
        /// </summary>
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            // The created list is rebuilt from scratch, so it holds only sheets that resolve now.
            _createdHarmonicsSheets.Clear();
            for (int i = 0; i < _loadedHarmonicsSheets.Count; i++)
            {
                ISheet sheet = ProgramProvider.Program.SheetManager[_loadedHarmonicsSheets[i]];
                if (sheet != null)
                    _createdHarmonicsSheets.Add(sheet);
            }
            // The name list is emptied once resolved, so it is not carried into the next save.
            _loadedHarmonicsSheets.Clear();
        }

        /// <summary>
        /// Blocks a start while the generated formulas are marked dirty. It calls
        /// ForceIdleAndGenerateRTFDBFormulas and returns RejectedByUser, so the caller has to start
        /// again once the formulas are current. StartConditionDetails is always empty.
        /// </summary>
        Perception.Common.StartCondition Perception.Interfaces.IeDriveSetupControl.PreStart(System.Windows.Forms.IWin32Window WindowHandle, out string StartConditionDetails)
        {
            StartConditionDetails = string.Empty;
            if (FormulasDirty)
            {
                ForceIdleAndGenerateRTFDBFormulas(true);
                return StartCondition.RejectedByUser;
            }
            return StartCondition.Allow;
        }

        /// <summary>
        /// Re-applies menu and toolbar restrictions, then asks the hosting setup sheet to rebuild
        /// its dynamic menu and refresh its tool items. Without a hosting sheet, only the local
        /// restrictions change.
        /// </summary>
        void Perception.Interfaces.IeDriveSetupControl.SetRestrictions()
        {
            (this as IeDriveSetupControl).UpdateMenuItems();
            (this as IeDriveSetupControl).UpdateToolBarItems();
            _eDriveSetupSheet?.FireOnRebuildDynamicMenuRequested();
            _eDriveSetupSheet?.FireOnToolItemsUpdated();
        }
        void Perception.Interfaces.IeDriveSetupControl.SetDefaultStorageLocation()
        {
        }
        /// <summary>
        /// Must run before the methods here that go through _program; while it is null they do
        /// nothing or return null.
        /// </summary>
        void Perception.Interfaces.IeDriveSetupControl.Initialize(Perception.Common.IProgram IProgram)
        {
            _program = IProgram;
            taskpanelExperimentName.SetIProgram(_program);
        }

        /// <summary>
        /// Remove the formulas generated by the RT FormulaBuilder from all MeasurementPoints in the Setup and deploy changes.
        /// </summary>
        void Perception.Interfaces.IeDriveSetupControl.RemoveRTFBDFormulas()
        {
            // Returns without any change when there is no setup or no diagram.
            IPWSetup setup = _powerWizardSetup;
            if (setup == null)
                return;
            IPWDiagram diagram = setup.Diagram;
            if (diagram == null)
                return;

            // Deployment is deferred for the whole removal instead of happening after each change.
            // The canvas is detached while the channels are removed and the setup is cleared, then
            // attached to the setup again before deferral ends.
            Deployer.Instance.BeginDeferDeploy();
            canvas?.SetupControl(null, null);
            foreach (IPWBlock block in _powerWizardSetup.Diagram.Blocks)
            {
                // Removes the channels configured for each output's measurement point; a null link
                // anywhere in that chain skips the output.
                foreach (IPWBlockConnector output in block.Outputs)
                {
                    if (output != null)
                        output.MeasurementPoint?.MeasurementMethod?.ConfigSetup?.ConfigSetupInfo?.RemoveChannels();
                }
            }
            ClearSetup(setup, true); // Force deletion
            canvas?.SetupControl(_powerWizardSetup, this);
            Deployer.Instance.EndDeferDeploy(false);
            if (setup != null)
                setup.GenerateFormulas(true, _powerWizardSetup.UseAcquisitionCycleSetup, null); // Force global formula creation
        }
        #endregion

        /// <summary>
        /// Initialization is handed to QueueOnUI rather than run inside the handle-creation
        /// callback.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.QueueOnUI(this.InitializeAfterHandleCreated);
        }

        /// <summary>
        /// A control not restored from a stream gets a new setup and raises a property change under
        /// the serPowerWizardSetup name. A restored control keeps its loaded setup and only creates
        /// the RPC server here, and only when a program is available.
        /// </summary>
        private void InitializeAfterHandleCreated()
        {
            if (!_deserialized)
            {
                InitializePowerWizardSetup();
                NotifyPropertyChanged(serPowerWizardSetup);
            }
            else
            {
                // The RPC server is built from ProgramProvider.Program, not from _program.
                var program = ProgramProvider.Program;
                if (program != null)
                    m_RpcServer = new PowerWizardRPC(program.RPC_CallbackManager, this);
            }
        }


        #region CreateResults

        /// <summary>
        /// Rebuilds the result sheets in a fixed order: input signals, cycle check, power, space
        /// vector, phasor, then harmonics. Updates are deferred for the whole batch, and the end
        /// event is raised in finally, so the begin/end pair stays balanced on failure. An
        /// exception is logged and swallowed, so sheets after the failing one are not rebuilt and
        /// the earlier active sheet is not reselected.
        /// </summary>
        private void CreateResultSheets()
        {
            // get currently active sheet to set it as active again when everything's done
            ISheet activeSheet = GetActiveSheet();

            // Avoid all updates
            Perception.Common.UpdatePerformanceManager.FireBeginDeferUpdatesEvent(Perception.Common.UpdatePerformanceManager.Action.BatchMultipleProposalsForRulers);
            try
            {
                CreateRawChannelsSheet();
                IUserSheet cycleCheckSheet = CreateCycleCheckSheet();
                if (cycleCheckSheet != null)
                {
                    // The cycle-check sheet is created but kept out of view: it is hidden through
                    // the sheet manager and marked ShowInvisible.
                    _program?.SheetManager?.Hide((cycleCheckSheet as ISheet));
                    ((cycleCheckSheet) as ISheet).UIState = UIState.ShowInvisible;
                }
                CreatePowerSheet();
                CreateSpaceVectorSheet();
                CreatePhasorSheet();
                CreateHarmonicAnalysisSheets();
                // Creating sheets can change the active sheet; the one active before the rebuild
                // is shown again.
                SetAsActiveSheet(activeSheet);
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
            finally
            {
                Perception.Common.UpdatePerformanceManager.FireEndDeferUpdatesEvent(Perception.Common.UpdatePerformanceManager.Action.BatchMultipleProposalsForRulers);
            }
        }

        /// <summary>
        /// Delegates to CreateResultSheets. Each builder removes its sheet when the setup yields
        /// nothing for it, so on an emptied setup this removes the sheets.
        /// </summary>
        private void RemoveResultSheets()
        {
            CreateResultSheets();
        }

        private ISheet GetActiveSheet()
        {
            return _program?.SheetManager?.GetActiveSheet();
        }

        /// <summary>
        /// Does nothing for null or for the sheet already active, so the sheet manager is asked to
        /// show only a different sheet.
        /// </summary>
        private void SetAsActiveSheet(ISheet sheet)
        {
            if (sheet == null)
                return;
            ISheet activeSheet = GetActiveSheet();
            if (sheet == activeSheet)
                return;
            if (_program != null)
                _program.SheetManager.Show(sheet);
        }

        #region Legacy support code (change sheet from previous names)

        /// <summary>
        /// Looks up an existing sheet by each given name in turn and returns the first match as
        /// IUserSheet. If a name is not found, it also tries that name with every hyphen replaced
        /// by an en dash. A sheet found that way is renamed to the hyphen form. For example, a
        /// missing "A-B" leads to a lookup of "A–B", and a sheet found there becomes "A-B". A match
        /// that is not an IUserSheet returns null without trying later names.
        /// </summary>
        private IUserSheet GetReadOnlyUserSheet(params string[] oldSheetNames)
        {
            if (oldSheetNames == null)
                return null;

            foreach (string oldName in oldSheetNames)
            {
                ISheet oldSheet = _program?.SheetManager[oldName];
                if (oldSheet == null)
                {
                    // try again but with different [–]-
                    string oldNameVariation = oldName.Replace("-", "–");
                    oldSheet = _program?.SheetManager[oldNameVariation];
                    if (oldSheet != null)
                    {
                        // rename old sheet with the right name
                        oldSheet.UserName = oldName;
                    }
                }
                if (oldSheet != null)
                {
                    return oldSheet as IUserSheet;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a new sheet named sheetName under the hosting setup sheet. It uses the first
        /// loaded sheet type that is an IUserSheet but not an IActiveSheet, so the order of
        /// GetAllLoadedTypes decides which type is used when several qualify. Returns null when
        /// there is no program.
        /// </summary>
        private IUserSheet CreateReadOnlyUserSheet(string sheetName)
        {
            if (_program == null)
                return null;

            // choose a UserSheet type
            Type sheetType = null;
            List<Type> allTypes = _program.SheetManager?.GetAllLoadedTypes<ISheet>();
            foreach (Type type in allTypes)
            {
                // Return first found UserSheet which doesn't implement IActiveSheet for which (usually) there is only one available.
                if (typeof(IUserSheet).IsAssignableFrom(type) &&
                    !typeof(IActiveSheet).IsAssignableFrom(type))
                {
                    sheetType = type;
                    break;
                }
            }

            ISheet sheet = _program.Workbench.NewSheet(_eDriveSetupSheet, sheetType);
            sheet.UserName = sheetName;
            return sheet as IUserSheet;
        }

        #endregion

        /// <summary>
        /// Creates input signal sheet and adds signals to sheet
        /// </summary>
        private void CreateRawChannelsSheet()
        {
            // Per-page signals for the five input kinds. GetSignalsPerPage gives every enabled,
            // valid measurement point a key, even with an empty list. So, for a given setup, all
            // five dictionaries share the same keys, and indexing them with the basic input's keys
            // below finds each one.
            Dictionary<string, List<IPWDataProvider>> fourQSignalsPerPage = GetSignalsPerPage(PWSignalType.BasicInput);
            Dictionary<string, List<IPWDataProvider>> torqueSignalsPerPage = GetSignalsPerPage(PWSignalType.TorqueInput);
            Dictionary<string, List<IPWDataProvider>> speedSignalsPerPage = GetSignalsPerPage(PWSignalType.SpeedInput);
            Dictionary<string, List<IPWDataProvider>> outputOnlySignalsPerPage = GetSignalsPerPage(PWSignalType.OutputOnlyInput);
            Dictionary<string, List<IPWDataProvider>> auxiliarySignalsPerPage = GetSignalsPerPage(PWSignalType.AuxiliaryInput);

            // These dictionaries are never null and are empty only when the diagram has no
            // enabled, valid measurement points. So the sheet is removed in that case, not when
            // the points merely carry no input signals. Removal tries the current name and then
            // the two older names.
            if ((fourQSignalsPerPage == null || fourQSignalsPerPage.Count == 0) &&
                (torqueSignalsPerPage == null || torqueSignalsPerPage.Count == 0) &&
                (speedSignalsPerPage == null || speedSignalsPerPage.Count == 0) &&
                (outputOnlySignalsPerPage == null || outputOnlySignalsPerPage.Count == 0) &&
                (auxiliarySignalsPerPage == null || auxiliarySignalsPerPage.Count == 0))
            {
                RemoveReviewSheet(SHEETNAME_INPUT_SIGNALS, SHEETNAME_INPUT_SIGNALS_OLD1, SHEETNAME_INPUT_SIGNALS_OLD2);
                return;
            }
            // Each page maps to five lists in a fixed order: basic, torque, speed, output-only,
            // auxiliary.
            Dictionary<string, List<List<IPWDataProvider>>> signalsPerPage = new Dictionary<string, List<List<IPWDataProvider>>>();
            foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in fourQSignalsPerPage)
            {
                List<List<IPWDataProvider>> signals = new List<List<IPWDataProvider>>();
                signals.Add(fourQSignalsPerPage[kvp.Key]);
                signals.Add(torqueSignalsPerPage[kvp.Key]);
                signals.Add(speedSignalsPerPage[kvp.Key]);
                signals.Add(outputOnlySignalsPerPage[kvp.Key]);
                signals.Add(auxiliarySignalsPerPage[kvp.Key]);
                signalsPerPage.Add(kvp.Key, signals);
            }
            // The boolean passed here is false, as for the cycle-check and power sheets; only the
            // space vector sheet passes true.
            CreateReviewSheet(SHEETNAME_INPUT_SIGNALS, DISPLAYNAME_INPUT_SIGNALS, signalsPerPage,
                false,
                SHEETNAME_INPUT_SIGNALS_OLD1, SHEETNAME_INPUT_SIGNALS_OLD2);
        }

        /// <summary>
        /// Builds the cycle-check sheet with a single provider list per page and returns the result
        /// of CreateReviewSheet, so CreateResultSheets can hide it. When there are no enabled,
        /// valid measurement points, it removes the sheet and returns null.
        /// </summary>
        private IUserSheet CreateCycleCheckSheet()
        {
            Dictionary<string, List<IPWDataProvider>> signalsPerPage = GetSignalsPerPage(PWSignalType.CycleCheck);
            if (signalsPerPage == null || signalsPerPage.Count == 0)
            {
                RemoveReviewSheet(SHEETNAME_CYCLE_CHECK, SHEETNAME_CYCLE_CHECK_OLD);
                return null;
            }
            Dictionary<string, List<List<IPWDataProvider>>> signalsPerPage2 = new Dictionary<string, List<List<IPWDataProvider>>>();
            foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in signalsPerPage)
            {
                List<List<IPWDataProvider>> signals = new List<List<IPWDataProvider>>();
                signals.Add(signalsPerPage[kvp.Key]);
                signalsPerPage2.Add(kvp.Key, signals);
            }
            return CreateReviewSheet(SHEETNAME_CYCLE_CHECK, DISPLAYNAME_CYCLE_CHECK, signalsPerPage2,
                false,
                SHEETNAME_CYCLE_CHECK_OLD);
        }
#region Power Sheet
        private void CreatePowerSheet()
        {
            // Eleven per-page kinds plus the user efficiency signals. The user efficiency signals
            // come from the efficiency blocks as one flat list, not per measurement point.
            Dictionary<string, List<IPWDataProvider>> mechanicalPowerSignalsPerPage = GetSignalsPerPage(PWSignalType.MechanicalPower);
            Dictionary<string, List<IPWDataProvider>> electricalPowerSignalsPerPage = GetSignalsPerPage(PWSignalType.ElectricalPower);
            Dictionary<string, List<IPWDataProvider>> loadfrictionLossSignalsPerPage = GetSignalsPerPage(PWSignalType.FrictionLoss);
            Dictionary<string, List<IPWDataProvider>> loadheatLossSignalsPerPage = GetSignalsPerPage(PWSignalType.HeatLoss);
            Dictionary<string, List<IPWDataProvider>> loadelectricalLossSignalsPerPage = GetSignalsPerPage(PWSignalType.ElectricalLoss);
            Dictionary<string, List<IPWDataProvider>> speedSignalsPerPage = GetSignalsPerPage(PWSignalType.SpeedInput);
            Dictionary<string, List<IPWDataProvider>> outputOnlySignalsPerPage = GetSignalsPerPage(PWSignalType.OutputOnlyInput);
            Dictionary<string, List<IPWDataProvider>> driveMechLossPowerSignalsPerPage = GetSignalsPerPage(PWSignalType.DriveMechLoss);
            Dictionary<string, List<IPWDataProvider>> driveDissPowerSignalsPerPage = GetSignalsPerPage(PWSignalType.DriveDissipation);
            Dictionary<string, List<IPWDataProvider>> auxiliarySignalsPerPage = GetSignalsPerPage(PWSignalType.AuxiliaryInput);
            Dictionary<string, List<IPWDataProvider>> efficiencySignalsPerPage = GetSignalsPerPage(PWSignalType.MotorEfficiency);
            List<IPWDataProvider> efficiencySignals = GetEfficiencySignals(PWSignalType.UserEfficiency);

            // The sheet is removed only when every per-page dictionary is empty and there are no
            // user efficiency signals, so efficiency blocks alone keep the power sheet.
            if ((mechanicalPowerSignalsPerPage == null || mechanicalPowerSignalsPerPage.Count == 0) &&
                (electricalPowerSignalsPerPage == null || electricalPowerSignalsPerPage.Count == 0) &&
                (loadfrictionLossSignalsPerPage == null || loadfrictionLossSignalsPerPage.Count == 0) &&
                (loadheatLossSignalsPerPage == null || loadheatLossSignalsPerPage.Count == 0) &&
                (loadelectricalLossSignalsPerPage == null || loadelectricalLossSignalsPerPage.Count == 0) &&
                (speedSignalsPerPage == null || speedSignalsPerPage.Count == 0) &&
                (outputOnlySignalsPerPage == null || outputOnlySignalsPerPage.Count == 0) &&
                (auxiliarySignalsPerPage == null || auxiliarySignalsPerPage.Count == 0) &&
                (efficiencySignalsPerPage == null || efficiencySignalsPerPage.Count == 0) &&
                (driveMechLossPowerSignalsPerPage == null || driveMechLossPowerSignalsPerPage.Count == 0) &&
                (driveDissPowerSignalsPerPage == null || driveDissPowerSignalsPerPage.Count == 0) &&
                (efficiencySignals == null || efficiencySignals.Count == 0))
            {
                RemoveReviewSheet(SHEETNAME_POWER, SHEETNAME_POWER_OLD);
                return;
            }
            Dictionary<string, List<List<IPWDataProvider>>> signalsPerPage = new Dictionary<string, List<List<IPWDataProvider>>>();
            // Inner lists are appended in this order, which differs from the fetch order above:
            // mechanical, electrical, friction loss, heat loss, electrical loss, drive mechanical
            // loss, speed, drive dissipation, output-only, auxiliary, motor efficiency.
            foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in mechanicalPowerSignalsPerPage)
            {
                List<List<IPWDataProvider>> signals = new List<List<IPWDataProvider>>();
                signals.Add(mechanicalPowerSignalsPerPage[kvp.Key]);
                signals.Add(electricalPowerSignalsPerPage[kvp.Key]);
                signals.Add(loadfrictionLossSignalsPerPage[kvp.Key]);
                signals.Add(loadheatLossSignalsPerPage[kvp.Key]);
                signals.Add(loadelectricalLossSignalsPerPage[kvp.Key]);
                signals.Add(driveMechLossPowerSignalsPerPage[kvp.Key]);
                signals.Add(speedSignalsPerPage[kvp.Key]);
                signals.Add(driveDissPowerSignalsPerPage[kvp.Key]);
                signals.Add(outputOnlySignalsPerPage[kvp.Key]);
                signals.Add(auxiliarySignalsPerPage[kvp.Key]);
                signals.Add(efficiencySignalsPerPage[kvp.Key]);
                signalsPerPage.Add(kvp.Key, signals);
            }
            // User efficiency signals get a page of their own under the localized efficiencies
            // page name, holding a single list, added after all measurement-point pages.
            if (efficiencySignals != null && efficiencySignals.Count > 0)
            {
                List<List<IPWDataProvider>> signals = new List<List<IPWDataProvider>>();
                signals.Add(efficiencySignals);
                signalsPerPage.Add(Perception.PowerWizard.Properties.Resources.IDS_EFFICIENCIES_PAGE, signals);
            }
            CreateReviewSheet(SHEETNAME_POWER, DISPLAYNAME_POWER, signalsPerPage,
                false,
                SHEETNAME_POWER_OLD);
        }
        #endregion
        #region SpaceVectorSheet
        /// <summary>
        /// Unlike the input and power sheets, this one needs at least one space vector provider on
        /// some page. Measurement points without any leave the sheet removed.
        /// </summary>
        private void CreateSpaceVectorSheet()
        {
            Dictionary<string, List<IPWDataProvider>> spaceVectorSignalsPerPage = GetSignalsPerPage(PWSignalType.SpaceVector);

            bool showSpaceVectorSheet = false;
            if (spaceVectorSignalsPerPage != null && spaceVectorSignalsPerPage.Count > 0)
            {
                foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in spaceVectorSignalsPerPage)
                {
                    if (kvp.Value.Count > 0)
                    {
                        showSpaceVectorSheet = true;
                        break;
                    }
                }
            }
            if (!showSpaceVectorSheet)
            {
                RemoveReviewSheet(SHEETNAME_SPACEVECTOR, SHEETNAME_SPACEVECTOR_OLD1, SHEETNAME_SPACEVECTOR_OLD2);
                return;
            }
            {
                Dictionary<string, List<List<IPWDataProvider>>> signalsPerPage = new Dictionary<string, List<List<IPWDataProvider>>>();
                foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in spaceVectorSignalsPerPage)
                {
                    List<List<IPWDataProvider>> signals = new List<List<IPWDataProvider>>();
                    signals.Add(spaceVectorSignalsPerPage[kvp.Key]);
                    signalsPerPage.Add(kvp.Key, signals);
                }
                // True is passed here, unlike for the other review sheets.
                CreateReviewSheet(SHEETNAME_SPACEVECTOR, DISPLAYNAME_SPACEVECTOR, signalsPerPage,
                    true,
                    SHEETNAME_SPACEVECTOR_OLD1, SHEETNAME_SPACEVECTOR_OLD2);
            }
        }
        #endregion
        #region PhasorSheet

        /// <summary>
        /// The phasor sheet is shown only when all six dictionaries exist, have the same non-zero
        /// page count, and at least one page has phasor-display or detected signals. Speed and
        /// output-only use their phasor-specific kinds rather than those on the input sheet. The
        /// overload receives ProgramProvider.Program and the six dictionaries unchanged.
        /// </summary>
        private void CreatePhasorSheet()
        {
            Dictionary<string, List<IPWDataProvider>> fourQSignalsPerPage = GetSignalsPerPage(PWSignalType.BasicInput);
            Dictionary<string, List<IPWDataProvider>> torqueSignalsPerPage = GetSignalsPerPage(PWSignalType.TorqueInput);
            Dictionary<string, List<IPWDataProvider>> speedSignalsPerPage = GetSignalsPerPage(PWSignalType.SpeedPhasorInput);
            Dictionary<string, List<IPWDataProvider>> outputOnlySignalsPerPage = GetSignalsPerPage(PWSignalType.OutputOnlyPhasorInput);
            Dictionary<string, List<IPWDataProvider>> signalsPerPage = GetSignalsPerPage(PWSignalType.PhasorDisplay);
            Dictionary<string, List<IPWDataProvider>> detectedSignalsPerPage = GetSignalsPerPage(PWSignalType.DetectedSignals);

            bool showPhasorSheet = false;
            if (fourQSignalsPerPage != null &&
                torqueSignalsPerPage != null &&
                speedSignalsPerPage != null &&
                outputOnlySignalsPerPage != null &&
                signalsPerPage != null &&
                detectedSignalsPerPage != null &&
                fourQSignalsPerPage.Count > 0 &&
                torqueSignalsPerPage.Count == fourQSignalsPerPage.Count &&
                speedSignalsPerPage.Count == fourQSignalsPerPage.Count &&
                outputOnlySignalsPerPage.Count == fourQSignalsPerPage.Count &&
                signalsPerPage.Count == fourQSignalsPerPage.Count &&
                detectedSignalsPerPage.Count == fourQSignalsPerPage.Count)
            {
                // A non-empty page in either dictionary is enough; the second loop runs even when
                // the first has already set the flag.
                foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in signalsPerPage)
                {
                    if (kvp.Value.Count > 0)
                    {
                        showPhasorSheet = true;
                        break;
                    }
                }
                foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in detectedSignalsPerPage)
                {
                    if (kvp.Value.Count > 0)
                    {
                        showPhasorSheet = true;
                        break;
                    }
                }
            }
            if (!showPhasorSheet)
            {
                RemoveReviewSheet(SHEETNAME_PHASOR, SHEETNAME_PHASOR_OLD1, SHEETNAME_PHASOR_OLD2);
                return;
            }
            CreatePhasorSheet(ProgramProvider.Program,
                SHEETNAME_PHASOR, DISPLAYNAME_PHASOR, fourQSignalsPerPage, torqueSignalsPerPage, speedSignalsPerPage, outputOnlySignalsPerPage, signalsPerPage, detectedSignalsPerPage,
                SHEETNAME_PHASOR_OLD1, SHEETNAME_PHASOR_OLD2);
        }
        #endregion

        /// <summary>
        /// Harmonics sheets are always rebuilt from scratch: each sheet recorded in
        /// _createdHarmonicsSheets is removed by its user name and the list is cleared before any
        /// new ones are created.
        /// </summary>
        private void CreateHarmonicAnalysisSheets()
        {
            foreach (ISheet sheet in _createdHarmonicsSheets)
                RemoveReviewSheet(sheet?.UserName);
            _createdHarmonicsSheets.Clear();

            // Two kinds feed each harmonics sheet: all harmonic data providers and the efficiency
            // harmonic providers, both grouped by the same page keys.
            Dictionary<string, List<IPWDataProvider>> fourQHarmonicSignalsPerPage = GetSignalsPerPage(PWSignalType.AllHarmonicDataProviders);
            Dictionary<string, List<IPWDataProvider>> effHarmonicSignalsPerPage = GetSignalsPerPage(PWSignalType.EffHarmonicDataProviders);
            bool createHarmonicSheet = false;
            if (fourQHarmonicSignalsPerPage != null)
            {
                foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in fourQHarmonicSignalsPerPage)
                {
                    if (kvp.Value.Count > 0)
                    {
                        createHarmonicSheet = true;
                        break;
                    }
                }
            }
            if (!createHarmonicSheet && effHarmonicSignalsPerPage != null)
            {
                foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in effHarmonicSignalsPerPage)
                {
                    if (kvp.Value.Count > 0)
                    {
                        createHarmonicSheet = true;
                        break;
                    }
                }
            }
            // A sheet is created only if some page has harmonic providers of either kind and both
            // dictionaries have the same page count.
            if (fourQHarmonicSignalsPerPage.Count != effHarmonicSignalsPerPage.Count)
                createHarmonicSheet = false;
            if (createHarmonicSheet)
            {
                // Creates one sheet per page that holds at least one provider of either kind. The
                // page key in double quotes is appended to both names, so a page B.P gives
                // SHEETNAME_HARMONICS followed by a space and "B.P" in quotes.
                foreach (KeyValuePair<string, List<IPWDataProvider>> kvp in fourQHarmonicSignalsPerPage)
                {
                    if (effHarmonicSignalsPerPage.ContainsKey(kvp.Key))
                    {
                        var fourQHarmonicSignals = fourQHarmonicSignalsPerPage[kvp.Key];
                        var effHarmonicSignals = effHarmonicSignalsPerPage[kvp.Key];
                        string name_append = " \"" + kvp.Key + "\"";

                        if (fourQHarmonicSignals.Count + effHarmonicSignals.Count > 0)
                            CreateHarmonicAnalysisSheet(ProgramProvider.Program, SHEETNAME_HARMONICS + name_append, DISPLAYNAME_HARMONICS + name_append, kvp.Key, fourQHarmonicSignals, effHarmonicSignals);
                    }
                }
            }
        }

        /// <summary>
        /// Find all datasink signals which are enabled and have valid measurement points, group them by page
        /// </summary>
        private Dictionary<string, List<IPWDataProvider>> GetSignalsPerPage(PWSignalType signalType)
        {
            // Walks the diagram's measurement points in their sorted order and keeps only those
            // that are non-null, enabled and valid. Each kept point gets an entry even when it has
            // no provider of the requested kind, so the result is empty only when no point
            // qualifies, and it is never null.
            Dictionary<string, List<IPWDataProvider>> signalsPerPage = new Dictionary<string, List<IPWDataProvider>>();
            var mpls = _powerWizardSetup?.Diagram?.SortedMeasurementPoints;
            if (mpls != null)
            {
                foreach (IPWMeasurementPoint measurementPoint in mpls)
                {
                    if (measurementPoint != null && measurementPoint.Enabled && measurementPoint.Valid)
                    {
                        // Providers of the requested kind are deduplicated by Name, with the first
                        // one seen kept. They come out sorted by name through SortedDictionary's
                        // default string comparer.
                        var addedDataProviders = new SortedDictionary<string,IPWDataProvider>();
                        var sources = measurementPoint as IPWDataProvidersSource;
                        var dataProviders = sources?.AvailableSignalDataProviders;
                        if (dataProviders != null)
                        {
                            foreach (IPWDataProvider dataProvider in dataProviders)
                            {
                                if (signalType == dataProvider.SignalType)
                                {
                                    var dataName = dataProvider.Name;
                                    if (!addedDataProviders.ContainsKey(dataName))
                                        addedDataProviders.Add(dataName, dataProvider);
                                    // using ContainsKey and not inspecting the block which it first belongs to so to avoid adding a reference twice
                                }
                            }
                        }
                        // The page key is the block name, a dot, then the point name; a missing
                        // parent or block gives an empty prefix, as in ".P1". Two points producing
                        // the same key would make Add throw.
                        string pagekey = measurementPoint?.Parent?.Block?.Name + "." + measurementPoint?.Name;
                        signalsPerPage.Add(pagekey, new List<IPWDataProvider>(addedDataProviders.Values));
                    }
                }
            }
            return signalsPerPage;
        }

        /// <summary>
        /// Collects providers of the given kind from every valid efficiency block into one flat
        /// list. Unlike GetSignalsPerPage, there is no Enabled check and no grouping. Names are
        /// deduplicated and sorted within one block only, so two blocks can contribute providers
        /// with the same name.
        /// </summary>
        private List<IPWDataProvider> GetEfficiencySignals(PWSignalType signalType)
        {
            List<IPWDataProvider> signals = new List<IPWDataProvider>();
            var pelblk = _powerWizardSetup?.Diagram?.EfficiencyBlocks;
            if (pelblk != null)
            {
                foreach (IPWEfficiencyBlock measurementPoint in pelblk)
                {
                    if (measurementPoint != null && measurementPoint.Valid)
                    {
                        var addedDataProviders = new SortedDictionary<string, IPWDataProvider>();
                        var sources = measurementPoint as IPWDataProvidersSource;
                        var dataProviders = sources?.AvailableSignalDataProviders;
                        if (dataProviders != null)
                        {
                            foreach (IPWDataProvider dataProvider in dataProviders)
                            {
                                if (signalType == dataProvider.SignalType)
                                {
                                    var dataName = dataProvider.Name;
                                    if (!addedDataProviders.ContainsKey(dataName))
                                        addedDataProviders.Add(dataName, dataProvider);
                                    // using ContainsKey and not inspecting the block which it first belongs to so to avoid adding a reference twice
                                }
                            }
                        }
                        // Each block's providers are appended as a run sorted by name, in block
                        // order.
                        signals.AddRange(addedDataProviders.Values);
                    }
                }
            }
            // An empty list, never null, when the setup, diagram or efficiency blocks are missing.
            return signals;
        }

        /// <summary>
        /// For some reason the first storage we should remove might not be found, but others might.
        /// As a workaround try each of the given names.
        /// </summary>
        private void RemoveReviewSheet(params string[] sheetNames)
        {
            // Removes only the first sheet found among the names, tried in order and with the en
            // dash variant; copies stored under later names stay. Nothing is removed when the
            // match is not an IUserSheet.
            IUserSheet readOnlyWebSheet = GetReadOnlyUserSheet(sheetNames);
            if (readOnlyWebSheet != null)
                _program?.SheetManager?.Remove(readOnlyWebSheet);
        }

        #endregion        
    }
}
