/*
 * Loads, saves and resets the wizard's power setup and gates its menus, toolbar and panels on
 * read/write access, acquisition state and whether any channels exist. Loading first tries the
 * current setup format and then falls back to converting the classic format, and both paths end in
 * SetupControl attaching the setup to the canvas, deployer and task panels. The current setup is
 * held in _powerWizardSetup, and CleanUpPowerWizardSetup must run before a new one is attached,
 * since SetupControl ignores any call while a setup is present. Rebuilding the diagram is
 * bracketed by Deployer.Instance.BeginDeferDeploy/EndDeferDeploy, and the canvas is detached while
 * blocks are deleted and recreated.
 */
using DevExpress.Utils;
using Perception.Common;
using Perception.Common.Extensions;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Controls;
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Core.PerceptionService;
using Perception.Core.Property;
using Perception.EngineCommon;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Interfaces;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Classic;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.RTFormulaDatabase;
using Perception.Serialization;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Perception.Sheets;
using Perception.Sheets.eDrive;
using Perception.UserKeys;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    public partial class PowerWizardUserControl : IeDriveSetup
    {
        #region File methods

        /// <summary>
        /// Reads the whole stream as XML, returning null for a null stream or for any content that
        /// fails to parse.
        /// </summary>
        private XmlDocument GetEngineSettingsXML(MemoryStream stream)
        {
            if (stream == null)
            {
                return null;
            }

            // Rewinds first, because the caller may hand over a stream whose position is at its
            // end after writing.
            stream.Seek(0, SeekOrigin.Begin);

            var xmlDocument = new XmlDocument();

            try
            {
                xmlDocument.Load(stream);
            }
            catch
            {
                return null;
            }

            return xmlDocument;
        }

        /// <summary>
        /// Tries the current setup format first and falls back to converting the classic format
        /// whenever that returns false.
        /// </summary>
        private bool LoadFromFile(string fileName, bool showError)
        {
            bool loaded = LoadeDriveCreatorFromFile(fileName, showError);

            if (!loaded)
            {
                loaded = LoadAndConverteDriveClassicFromFile(fileName, showError);
            }

            return loaded;
        }

        /// <summary>
        /// Reads the "eDriveSetup" data entry of the file, deserializes it as a classic setup and
        /// converts it into the current setup. Returns false if the entry cannot be read or
        /// deserialization fails, and with showError it offers to reset to a default setup.
        /// </summary>
        private bool LoadAndConverteDriveClassicFromFile(string fileName, bool showError)
        {
            bool loaded = false;

            // The control is disabled here; after a successful conversion it is enabled from the
            // channel count, as SetupControl does.
            SetEnabled(false);

            Stream stream = null;

            try
            {

                // A missing program or workbench counts as a failed read, and the method returns
                // false before the finally block closes anything.
                if (!(_program?.Workbench?.LoadData(fileName, "eDriveSetup", out stream) ?? false))
                {
                    return loaded;
                }

                var selector = new SurrogateSelector();
                var streamingContext = new StreamingContext(StreamingContextStates.All);
                // Registers a new eDriveSetup as the serialization surrogate for
                // _eDriveClassicSetupType in every streaming context, so the formatter built on
                // this selector can turn classic data into eDriveSetup.
                selector.AddSurrogate(_eDriveClassicSetupType, streamingContext, new eDriveSetup());

                var formatter = new XmlFormatter(selector, streamingContext);

                // Any other result is turned into an exception so that it takes the same logged
                // failure path as a deserialization error.
                if (!(formatter.Deserialize(stream) is eDriveSetup eDriveSetup))
                {
                    throw new NullReferenceException();
                }

                InitializeFromClassicSetup(eDriveSetup);
                loaded = true;
                // Enabling depends on the hardware manager reporting at least one channel; with no
                // manager or no channels the control stays disabled.
                SetEnabled(_powerWizardHardwareManager?.Channels?.Count > 0);
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                loaded = false;
            }
            finally
            {
                // The finally block closes the stream and clears _deserialized on every path after
                // the stream was obtained, including failures.
                stream?.Close();
                _deserialized = false;

                // The prompt appears only when loading failed and showError was requested;
                // answering Yes discards whatever setup exists and builds the default one.
                if (!loaded & showError)
                {
                    var mbResult = PerceptionMessageBox.Show(
                        this, string.Format(Resources.IDS_ERROR_LOAD_RESET, fileName), Application.ProductName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                    if (mbResult == DialogResult.Yes)
                    {
                        CleanUpPowerWizardSetup();
                        InitializePowerWizardSetup();
                    }
                }
            }

            return loaded;
        }

        /// <summary>
        /// Converts into the existing setup when one is attached; otherwise a default setup is
        /// created and attached first, so the converter always has a target.
        /// </summary>
        private void InitializeFromClassicSetup(eDriveSetup eDriveSetup)
        {
            if (_powerWizardSetup == null)
            {
                CreatePowerWizardSetup();
            }

            _classicConverter = new ClassicToCreatorConverter(eDriveSetup, _powerWizardSetup);
            _classicConverter.Convert();
        }

        /// <summary>
        /// Reads the serPowerWizardSetup entry, replaces the current setup with the deserialized
        /// one and attaches it. A failed read returns false at once, with no prompt and no change
        /// notification.
        /// </summary>
        private bool LoadeDriveCreatorFromFile(string FileName, bool ShowError)
        {
            bool loaded = false;

            Stream stream = null;

            try
            {
                if (!(_program?.Workbench?.LoadData(FileName, serPowerWizardSetup, out stream) ??
                      false))
                {
                    return loaded;
                }
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                return loaded;
            }

            try
            {
                var formatter = new XmlFormatter();

                // The current setup is released before deserializing because SetupControl ignores
                // new setups while one is attached. If deserialization then fails and the reset
                // prompt is declined, no setup is left attached.
                CleanUpPowerWizardSetup();

                if (!(formatter.Deserialize(stream) is IPWSetup powerWizardSetup))
                {
                    throw new NullReferenceException();
                }

                // The hardware manager is taken from the deserialized setup itself, not from the
                // one previously in use.
                SetupControl(powerWizardSetup, powerWizardSetup.PowerWizardHardwareManager);
                loaded = true;
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                loaded = false;
            }
            finally
            {
                stream?.Close();
                _deserialized = false;

                if (!loaded & ShowError)
                {
                    var mbResult = PerceptionMessageBox.Show(
                        this, string.Format(Resources.IDS_ERROR_LOAD_RESET, FileName),
                        Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                    if (mbResult == DialogResult.Yes)
                    {
                        CleanUpPowerWizardSetup();
                        InitializePowerWizardSetup();
                    }
                }
            }

            // Raised after the finally block whether or not loading succeeded, but skipped by the
            // two early returns above.
            NotifyPropertyChanged(serPowerWizardSetup);

            return loaded;
        }

        /// <summary>
        /// Serializes the current setup through GetPowerWizardSetup and stores it under
        /// serPowerWizardSetup. An empty name returns false silently, a null stream or a refused
        /// save shows an error and returns false, and exceptions are only logged.
        /// </summary>
        private bool SaveToFile(string strFile)
        {
            if (string.IsNullOrEmpty(strFile))
            {
                return false;
            }

            Stream stream = null;

            try
            {
                stream = GetPowerWizardSetup();

                if (stream == null)
                {
                    MessageBox.Show(string.Format(Resources.IDS_ERROR_SAVING_FILE, strFile),
                        Application.ProductName);

                    return false;
                }

                if (!(_program?.Workbench?.SaveData(strFile, serPowerWizardSetup, stream) ?? false))
                {
                    MessageBox.Show(string.Format(Resources.IDS_ERROR_SAVING_FILE, strFile),
                        Application.ProductName);

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                return false;
            }
            finally
            {
                // Closes the stream on every path, including the early returns inside the try
                // block.
                stream?.Close();
            }
        }

        #endregion

        #region Restriction routines

        /// <summary>
        /// Without a setup sheet the control counts as read-only; otherwise only the ReadOnly
        /// restriction blocks writing.
        /// </summary>
        private bool IsReadWrite()
        {
            if (_eDriveSetupSheet == null)
            {
                return false;
            }

            return _eDriveSetupSheet.Restrictions != RestrictionsType.ReadOnly;
        }

        /// <summary>
        /// Links each menu item and toolbar button to its restriction ID through its Tag.
        /// </summary>
        private void SetRestrictionIDs()
        {
            tsmiLoadSetup.Tag = PowerWizardRestrictionID.LoadSetup;
            tsmiSaveSetupAs.Tag = PowerWizardRestrictionID.SaveSetup;
            tsmiClearSetup.Tag = PowerWizardRestrictionID.ClearSetup;

            tsmiSelectApplication.Tag = PowerWizardRestrictionID.ApplicationSelection;
            tsmiChannelAssignment.Tag = PowerWizardRestrictionID.ChannelAssignment;
            tsmiGettingStarted.Tag = PowerWizardRestrictionID.GettingStarted;

            tsmiLoadFormulasFromActiveRecording.Tag =
                PowerWizardRestrictionID.LoadFormulasFromActiveRecording;

            tsmiLoadSetpointCollections.Tag = PowerWizardRestrictionID.LoadSetpointSetpointCollection;
            tsmiSaveSetpointCollections.Tag = PowerWizardRestrictionID.SaveSetpointCollection;
            tsmiCloseSetpointCollections.Tag = PowerWizardRestrictionID.CloseSetpointCollection;
            tsmiEditSetpointCollections.Tag = PowerWizardRestrictionID.EditSetpointCollections;

            // Overlaps which no menu items.
            tsbLoadSetup.Tag = PowerWizardRestrictionID.LoadSetup;
            // The toolbar buttons reuse the Load and Save IDs of their menu items, so one
            // restriction applies to both.
            tsbSaveSetupAs.Tag = PowerWizardRestrictionID.SaveSetup;
        }

        /// <summary>
        /// Enables each menu item from three inputs: the control's own Enabled flag, readWrite, and
        /// the acquisition state. For example, with read/write access and Enabled set but
        /// acquisition Running, Load, Save and Clear are disabled while Channel Assignment stays
        /// enabled.
        /// </summary>
        private void SetMenuItemsRestrictions(bool readWrite)
        {
            // With no setup or hardware manager the state reads as Idle, so the Idle-gated items
            // depend only on the other conditions.
            var acquisitionState = GetAcquisitionState(_powerWizardSetup?.PowerWizardHardwareManager);

            var pwControlEnabled = Enabled;

            // Application selection ignores the control's Enabled flag, so it can be used while
            // the panels are disabled.
            var enableApplication = readWrite
                                    && acquisitionState == PWAcquisitionState.Idle;

            var enableLoadSetup = pwControlEnabled
                                  && readWrite
                                  && acquisitionState == PWAcquisitionState.Idle;

            var enableSave = pwControlEnabled
                             && readWrite
                             && acquisitionState == PWAcquisitionState.Idle;

            var enableClearSetup = pwControlEnabled
                                   && readWrite
                                   && acquisitionState == PWAcquisitionState.Idle;

            var enableSelectChannels = pwControlEnabled;

            var enableConfigureInputs = pwControlEnabled
                                        && readWrite
                                        && acquisitionState == PWAcquisitionState.Idle;

            var enableLoadSetpoints = pwControlEnabled
                                      && readWrite
                                      && acquisitionState == PWAcquisitionState.Idle;

            var enableSaveSetpoints = pwControlEnabled
                                      && readWrite
                                      && SetpointsPresent();

            var enableResetSetpoints = pwControlEnabled
                                       && readWrite
                                       && acquisitionState == PWAcquisitionState.Idle;

            var enableComSetpoints = pwControlEnabled
                                     && readWrite
                                     && acquisitionState == PWAcquisitionState.Idle
                                     && SetpointsPresent();

            var enableEdit = pwControlEnabled
                             && readWrite
                             && acquisitionState == PWAcquisitionState.Idle
                             && ActiveSetpointsPresent();

            tsmiSelectApplication.Enabled = enableApplication;
            tsmiLoadSetup.Enabled = enableLoadSetup;
            tsmiSaveSetupAs.Enabled = enableSave;
            tsmiClearSetup.Enabled = enableClearSetup;
            tsmiChannelAssignment.Enabled = enableSelectChannels;
            // Getting Started depends on the acquisition state alone.
            tsmiGettingStarted.Enabled = acquisitionState == PWAcquisitionState.Idle;

            // This item depends only on whether a recording is active, not on access or
            // acquisition state.
            tsmiLoadFormulasFromActiveRecording.Enabled = RecordingHelper.GetActiveRecording() != null;

            tsmiEditSetpointCollections.Enabled = enableEdit;
            tsmiCloseSetpointCollections.Enabled = enableComSetpoints;
            tsmiSaveSetpointCollections.Enabled = enableComSetpoints;

            tsmiUserDefinedNaming.Enabled = enableConfigureInputs;

            SetControlRestrictions();
        }

        /// <summary>
        /// Returns true as soon as any collection holds a setpoint name with at least one value; a
        /// null manager, collection list or name list counts as empty.
        /// </summary>
        private bool SetpointsPresent()
        {
            var setpoints = SetpointsCollectionManager.Instance?.Setpoints;

            if (setpoints != null)
            {
                foreach (var setpoint in setpoints)
                {
                    var names = setpoint?.Setpoints;

                    if (names != null)
                    {
                        foreach (var name in names)
                        {
                            if (name.Values?.Count > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Like SetpointsPresent, but only counts collections whose parent has the reference name
        /// "Active" and a non-empty file name.
        /// </summary>
        private bool ActiveSetpointsPresent()
        {
            var setpoints = SetpointsCollectionManager.Instance?.Setpoints;

            if (setpoints != null)
            {
                foreach (var setpoint in setpoints)
                {
                    var activeSetpointCollection = setpoint?.Parent;

                    if (activeSetpointCollection?.ReferenceName == "Active")
                    {
                        if (!string.IsNullOrEmpty(activeSetpointCollection?.FileName))
                        {
                            var names = setpoint?.Setpoints;

                            if (names != null)
                            {
                                foreach (var name in names)
                                {
                                    if (name.Values?.Count > 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Enables the Load and Save toolbar buttons under the same rule as the menu items: control
        /// enabled, read/write access and acquisition Idle.
        /// </summary>
        private void SetToolBarItemsRestrictions(bool readWrite)
        {
            var acquisitionState = GetAcquisitionState(_powerWizardSetup?.PowerWizardHardwareManager);

            var pwControlEnabled = Enabled;

            var enableLoad = pwControlEnabled
                             && readWrite
                             && acquisitionState == PWAcquisitionState.Idle;

            var enableSave = pwControlEnabled
                             && readWrite
                             && acquisitionState == PWAcquisitionState.Idle;

            var enableClear = pwControlEnabled;

            tsbLoadSetup.Enabled = enableLoad;
            tsbSaveSetupAs.Enabled = enableLoad;
        }

        private void SetControlRestrictions()
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
            }
            );
        }

        /// <summary>
        /// Treats a missing hardware manager as Idle.
        /// </summary>
        private PWAcquisitionState GetAcquisitionState(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager != null)
            {
                return powerWizardHardwareManager.AcquisitionState;
            }

            return PWAcquisitionState.Idle;
        }

        /// <summary>
        /// Enables or disables the split container and every task panel on the UI thread, then
        /// refreshes menus and toolbar and asks the sheet to rebuild its dynamic menu. This does
        /// not change the control's own Enabled property.
        /// </summary>
        private void SetEnabled(bool enabled)
        {
            // Always allow Powerwizard if the command line switch /PowerWizardAlwaysEnabled is set
            UIInvokers.InvokeOnUI(this, () =>
                                        {
                                            // The switch is matched case-insensitively anywhere in
                                            // the command line and overrides the requested value.
                                            if (Environment.CommandLine.ToUpper()
                                                .Contains("/POWERWIZARDALWAYSENABLED"))
                                            {
                                                enabled = true;
                                            }

                                            splitContainer.Enabled = enabled;

                                            taskpanelComment.Enabled = enabled;
                                            taskpanelSetpointFile.Enabled = enabled;
                                            taskpanelScreenLayout.Enabled = enabled;
                                            taskPanelActiveItem.Enabled = enabled;
                                            taskPanelSettings.Enabled = enabled;
                                            taskpanelDeploy.Enabled = enabled;
                                            taskpanelAcquisitionSetup.Enabled = enabled;

                                            ((IeDriveSetupControl) this).UpdateMenuItems();
                                            ((IeDriveSetupControl) this).UpdateToolBarItems();

                                            _eDriveSetupSheet?.FireOnRebuildDynamicMenuRequested();
                                            _eDriveSetupSheet?.FireOnToolItemsUpdated();

                                            // Only the disable path clears the canvas selection;
                                            // enabling leaves it unchanged.
                                            if (!enabled)
                                            {
                                                // disable active object
                                                canvas?.SetActiveObjects(_powerWizardSetup?.Diagram, null);
                                            }
                                        });
        }

        /// <summary>
        /// Passes the new Enabled state on to the properties UI of the canvas's active object.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            SetActiveObjectPropertiesUI(canvas?.ActiveObject, Enabled);
        }

        /// <summary>
        /// Cleans Up the current _powerWizardSetup
        /// </summary>
        private void CleanUpPowerWizardSetup()
        {
            if (_powerWizardSetup == null)
            {
                return;
            }

            // The setup is kept in a local so it can still be disposed after the field has been
            // cleared.
            var tmpPWSetup = _powerWizardSetup;

            // Ensure no further events of _powerWizardSetup are processed in the following methods
            SetPowerWizardSetup(null);
            SetPowerWizardHardwareManager(null);

            // Each consumer is detached before disposal, so none of them keeps working on a
            // disposed setup.
            _deployer.SetupControl(null, null);
            canvas.SetupControl(null, null);
            _propertiesForm?.SetupControl(null, null, null);
            taskpanelAcquisitionSetup.SetupControl(null);
            taskpanelAcquisition.SetupControl(null);
            taskpanelComment.SetupControl(null);
            taskpanelSetpointFile.SetupControl(null);
            taskPanelActiveItem.SetupControl(null, null);
            taskpanelScreenLayout.SetupControl(null);
            taskPanelSettings.SetupControl(null);

            // Reset here because a setup that is being discarded can no longer have template
            // channels applied.
            _applyTemplateChannels = false;

            // Disposed last, after every reference to it has been released.
            tmpPWSetup?.Dispose();
            tmpPWSetup = null;
        }

        /// <summary>
        /// Attaches a setup and its hardware manager to the deployer, canvas, properties form and
        /// task panels. This is a no-op while another setup is attached, so callers must run
        /// CleanUpPowerWizardSetup first.
        /// </summary>
        private void SetupControl(IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager)
        {
            if (_powerWizardSetup != null)
            {
                return;
            }

            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardHardwareManager(powerWizardHardwareManager);

            // The deployer also receives the engine's acquisition setup, which is read from
            // EngineHelper.Engine at this point.
            _deployer.SetupControl(_powerWizardSetup, EngineHelper.Engine.AcquisitionSetup);
            canvas.SetupControl(_powerWizardSetup, this);
            _propertiesForm?.SetupControl(_powerWizardSetup, this, canvas);
            taskpanelComment.SetupControl(_powerWizardSetup);
            taskpanelSetpointFile.SetupControl(_powerWizardSetup);
            taskpanelScreenLayout.SetupControl(canvas);
            taskPanelActiveItem.SetupControl(this, _powerWizardSetup);
            taskPanelSettings.SetupControl(_powerWizardSetup);
            taskpanelAcquisition.SetupControl(_powerWizardSetup);
            taskpanelAcquisitionSetup.SetupControl(_powerWizardSetup);

            // Panels are enabled only once the hardware manager reports channels; with zero
            // channels the setup is attached but disabled.
            SetEnabled(_powerWizardHardwareManager?.Channels?.Count > 0);
            SetSplitterUI(_powerWizardSetup);
        }

        /// <summary>
        /// Places the splitter at the setup's stored percentage of the container height; a null
        /// setup leaves it as it is.
        /// </summary>
        private void SetSplitterUI(IPWSetup powerWizardSetup)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                if (powerWizardSetup != null)
                {
                    // The splitter handlers are unhooked so that this programmatic move does not
                    // trigger them.
                    UnhookSplitContainer();

                    // The stored distance is a percentage: with a height of 600 and a stored value
                    // of 40 the splitter goes to 600 / 100.0 * 40 = 240 pixels.
                    splitContainer.SplitterDistance =
                        (int) (splitContainer.Height / 100.0 * powerWizardSetup.CanvasLiveControlSplitterDistance);

                    splitContainer.SetSplitterState(splitContainer.SplitterDistance);

                    HookSplitContainer();
                }
            });
        }

        /// <summary>
        /// Builds a path under the recording manager's current folder, or under its remote storage
        /// location when there is no current folder. An empty or missing base is returned unchanged
        /// instead of being combined with the folder.
        /// </summary>
        internal static string GetStorageLocation(RecordingManager recordingManager, string folder)
        {
            var storageLocation = string.Empty;

            if (recordingManager != null)
            {
                if (recordingManager.CurrentFolder != null)
                {
                    storageLocation = recordingManager.CurrentFolder.Path;
                }
                else
                {
                    storageLocation = recordingManager.RemoteStorageLocation;
                }
            }

            if (string.IsNullOrEmpty(storageLocation))
            {
                return storageLocation;
            }

            return Path.Combine(storageLocation, folder);
        }

        /// <summary>
        /// Stores the setup and moves the cycle-mode change handler from the old cycle setup to the
        /// new one, then copies the cycle setup into the engine and the averaging preferences.
        /// </summary>
        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;

            _userDefinedVariableNamingForm?.SetPowerWizardSetup(powerWizardSetup);

            // The handler is removed from the previous cycle setup before the field is
            // overwritten; after that line the old instance can no longer be reached to unhook it.
            _cycleSetup
                .UnhookPropertyChanged(OnCycleModeDataChanged);

            _pwCycleSetup = _powerWizardSetup?.CycleModeSetup;
            _cycleSetup = _pwCycleSetup as ICycleModeSetup;

            _cycleSetup
                .HookPropertyChanged(OnCycleModeDataChanged);

            var acquisitionSetup = EngineHelper.Engine?.AcquisitionSetup;

            if (acquisitionSetup != null)
            {
                // The engine's acquisition setup receives the new cycle setup, which is null when
                // the setup is cleared.
                acquisitionSetup.CycleModeSetup = _cycleSetup;

                // Cycle averaging is turned on by edge, with the acquisition's number of cycles,
                // only when the cycle setup asks for the acquisition cycle setup; a null cycle
                // setup turns averaging off.
                if (_cycleSetup?.UseAcquisitionCycleSetup ?? false)
                {
                    Preferences.Instance.UseCycleAveraging = true;
                    Preferences.Instance.AveragerSettings =
                        new PowerWizard.Data.DataHandling.AveragerSettings(PWAveragingMode.ByCycleEdge, 0.2,
                            _cycleSetup.AcquisitionNrOfCycles
                        );
                }
                else
                {
                    Preferences.Instance.UseCycleAveraging = false;
                }
            }
        }

        /// <summary>
        /// The old manager is unhooked before the field changes, so it no longer calls into this
        /// control.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// Creates the RPC server whenever a program is available, even if a setup already exists;
        /// a default setup with template blocks is built only when none is attached.
        /// </summary>
        private void InitializePowerWizardSetup()
        {
            var program = ProgramProvider.Program; 

            if (program != null)
            {
                m_RpcServer = new PowerWizardRPC(program.RPC_CallbackManager, this);
            }
            
            if (_powerWizardSetup != null)
            {
                return;
            }

            // Setup Control With No Outputs and Read from Input
            CreatePowerWizardSetup();

            // Fill blocks
            SetupInitialBlocks(_powerWizardSetup);
        }

        /// <summary>
        /// Creates a setup for the current template type and attaches it together with its own
        /// hardware manager. It has no effect if a setup is already attached.
        /// </summary>
        private void CreatePowerWizardSetup()
        {
            // Create default blocks
            var powerWizardSetup = new PowerWizardSetup(_templateType);

            SetupControl(powerWizardSetup, ((IPWSetup)powerWizardSetup).PowerWizardHardwareManager);
        }

        /// <summary>
        /// Rebuilds the diagram from the template and, when hardware channels exist, assigns them,
        /// regenerates formulas and starts acquisition. Deployment is deferred during each phase so
        /// intermediate states are not deployed.
        /// </summary>
        private void SetupInitialBlocks(IPWSetup powerWizardSetup)
        {
            if (powerWizardSetup == null)
            {
                return;
            }

            var diagram = powerWizardSetup.Diagram;

            if (diagram == null)
            {
                return;
            }

            // The canvas is detached while the diagram is cleared and rebuilt, so it does not
            // react to every intermediate change.
            Deployer.Instance.BeginDeferDeploy();

            // Disable Updates, delete everything and recreate
            canvas?.SetupControl(null, null);
            ClearSetup(powerWizardSetup);

            // Load Template input blocks from InputsSetup and create Output blocks based on Formulas setup
            TemplateHelper.CreateDiagram(_templateType, powerWizardSetup);

            // We need this here to respond to events in setting up .
            canvas?.SetupControl(_powerWizardSetup, this);
            Deployer.Instance.EndDeferDeploy();

            // Assign input channels
            _applyTemplateChannels = true;
            if (_powerWizardHardwareManager?.Channels?.Count > 0)
            {
                Deployer.Instance.BeginDeferDeploy();

                var pwHardwareManager = _powerWizardHardwareManager;

                // Acquisition is forced to Idle before channels are reassigned.
                if (pwHardwareManager != null &&
                    pwHardwareManager.AcquisitionState != PWAcquisitionState.Idle)
                {
                    pwHardwareManager.AcquisitionState = PWAcquisitionState.Idle;
                }

                TemplateHelper.AssignChannels(_templateType, powerWizardSetup);

                Deployer.Instance.EndDeferDeploy(true);
                _applyTemplateChannels = false;

                // Formulas are generated and acquisition restarted only for a diagram that
                // IsValidSetup accepts; otherwise acquisition remains Idle.
                if (IsValidSetup(_powerWizardSetup?.Diagram))
                {
                    UIInvokers.InvokeOnUI(this, () =>
                    {
                        GenerateRTFDBFormulas(true);

                        // Queued so that acquisition starts after formula generation has finished,
                        // and only if nothing has changed the state away from Idle in the
                        // meantime.
                        UIInvokers.QueueOnUI(this, () =>
                        {
                            if (pwHardwareManager != null &&
                                pwHardwareManager.AcquisitionState == PWAcquisitionState.Idle)
                            {
                                pwHardwareManager.AcquisitionState = PWAcquisitionState.Running;
                            }
                        });
                    });
                }
            }
            else
            {
                FormulasDirty = false;
            }
        }

        /// <summary>
        /// Clears the setup and leaves a single block at the origin with one "in" input and one
        /// "out" output connector, with the canvas detached during the rebuild.
        /// </summary>
        private void SetupEmptyCanvas(IPWSetup powerWizardSetup)
        {
            if (powerWizardSetup == null)
            {
                return;
            }

            var diagram = powerWizardSetup.Diagram;

            if (diagram == null)
            {
                return;
            }

            Deployer.Instance.BeginDeferDeploy();

            // Disable Updates, delete everything and recreate
            canvas?.SetupControl(null, null);
            ClearSetup(powerWizardSetup);

            var block = diagram.CreateBlock();

            block.Inputs.Add(new BlockConnector(block, "in"));
            block.Outputs.Add(new BlockConnector(block, "out"));
            block.Location = new Tuple<int, int>(0, 0);

            diagram.Blocks.Add(block);

            // We need this here to respond to events in setting up .
            canvas?.SetupControl(_powerWizardSetup, this);

            Deployer.Instance.EndDeferDeploy(true);
        }

        /// <summary>
        /// Removes the first provider on each pass until the list is empty. This relies on
        /// DeleteCycleProvider taking the provider out of ExistingCycleProviders; if it did not,
        /// the loop would not end.
        /// </summary>
        private void DeleteAllCycleProviders(IPWCycleProviderManager cycleDetectorManager)
        {
            var cycleProviders = cycleDetectorManager?.ExistingCycleProviders;

            while (cycleProviders != null && cycleProviders.Count > 0)
            {
                var cycleDetectorToDispose = cycleProviders[0];
                var cycleDetector = cycleDetectorToDispose;

                // Each provider is removed from the manager before it is disposed, so the manager
                // never holds a disposed provider.
                cycleDetectorManager.DeleteCycleProvider(cycleDetectorToDispose);

                cycleDetector?.Dispose();
            }
        }

        /// <summary>
        /// Deletes every block from the diagram.
        /// </summary>
        private static void DeleteAllBlocks(IPWDiagram diagram)
        {
            // The same take-first loop as for cycle providers: each block is removed from the live
            // collection and then disposed.
            var blocks = diagram?.Blocks;

            while (blocks != null && blocks.Count > 0)
            {
                var blockToDispose = blocks[0];
                var block = blockToDispose;

                blocks.Remove(blockToDispose);

                block?.Dispose();
            }
        }

        /// <summary>
        /// Deletes every efficiency block from the diagram.
        /// </summary>
        private static void DeleteAllEfficiencyblocks(IPWDiagram diagram)
        {
            // Efficiency blocks are emptied the same way, first removed from the collection and
            // then disposed.
            var efficiencyBlocks = diagram?.EfficiencyBlocks;

            while (efficiencyBlocks != null && efficiencyBlocks.Count > 0)
            {
                var blockToDispose = efficiencyBlocks[0];
                var block = blockToDispose;

                efficiencyBlocks?.Remove(blockToDispose);

                block?.Dispose();
            }
        }

        /// <summary>
        /// Reads the definer mode and the restriction data from the program when one is available.
        /// </summary>
        internal bool EditModeAllowed()
        {
            var editModeAllowed = false;

            IRestrictionsManager restrictionsManager = null;
            IRestrictionsID_Callback restrictionsCallbackManager = null;

            if (_program != null)
            {
                editModeAllowed = _program.DefinerMode;
                restrictionsManager = _program.RestrictionsManager;
                restrictionsCallbackManager = _program.SheetManager as IRestrictionsID_Callback;
            }

            bool hasRestrictions = false;
            int restrictionID = -1;

            if (restrictionsManager != null && restrictionsCallbackManager != null)
            {
                hasRestrictions = restrictionsManager.ContainsRestrictions;
                restrictionID = restrictionsCallbackManager.GetRestrictionsID(this);
            }

            // A negative restriction ID, including the -1 used when no manager is present, is
            // raised to 0.
            if (restrictionID < 0)
            {
                restrictionID = 0;
            }
            
            const bool readWrite = true;

            // readWrite is the constant true, so the OR yields true whatever DefinerMode holds.
            return readWrite | editModeAllowed;
        }

        /// <summary>
        /// After the user confirms with OK, rebuilds the current setup from its template, including
        /// channel assignment; Cancel leaves everything as it is.
        /// </summary>
        private void RevertToDefaultSetup()
        {
            string messageText = string.Format(Resources.IDS_REVERT_TO_SINGLE_DRIVE_LINE_MESSAGE, Environment.NewLine);
            string messageCaption = Resources.IDS_CONFIRM_REVERT_TO_SINGLE_DRIVE_LINE;

            var dialogResult = PerceptionMessageBox.Show(
                this, messageText,
                messageCaption, PerceptionMessageBoxButtons.OKCancel,
                PerceptionMessageBoxIcon.Question, MessageBoxDefaultButton.Button1
            );

            if (dialogResult != DialogResult.OK)
            {
                return;
            }

            SetupInitialBlocks(_powerWizardSetup);
        }

        /// <summary>
        /// After the user confirms with OK, resets the fieldbus scalars of every mainframe and then
        /// reduces the canvas to a single empty block.
        /// </summary>
        private void ClearSetup()
        {
            var messageText = string.Format(Resources.IDS_CLEAR_SETUP_MESSAGE, Environment.NewLine);
            var messageCaption = Resources.IDS_CONFIRM_CLEAR_SETUP;

            var dialogResult = PerceptionMessageBox.Show(
                this, messageText, messageCaption, PerceptionMessageBoxButtons.OKCancel,
                PerceptionMessageBoxIcon.Question, MessageBoxDefaultButton.Button1
            );

            if (dialogResult != DialogResult.OK)
            {
                return;
            }

            ResetAllScalarInFieldbus();
            SetupEmptyCanvas(_powerWizardSetup);
        }

        /// <summary>
        /// Mainframes without real-time formulas are skipped.
        /// </summary>
        private void ResetAllScalarInFieldbus()
        {
            var manager = RTFormulasManager.Instance;
            foreach (CtrlMainFrame mainFrame in manager.GetMainframes())
            {
                RTFormulas formulas = manager.GetRTFormulasFromMainframe(mainFrame);
                if (formulas != null)
                {
                    formulas.MainFrame.ResetAllScalarInFieldbus();
                }
            }
        }

        /// <summary>
        /// Empties the diagram within one deferred deployment: efficiency blocks first, then
        /// blocks, then cycle providers, and finally the selected data providers of meter and
        /// display setups. A null setup or diagram returns without changes.
        /// </summary>
        private void ClearSetup(IPWSetup powerWizardSetup, bool disposeChannels = false)
        {
            if (powerWizardSetup == null)
            {
                return;
            }

            var diagram = powerWizardSetup.Diagram;

            if (diagram == null)
            {
                return;
            }

            Deployer.Instance.BeginDeferDeploy();
            DeleteAllEfficiencyblocks(diagram);
            DeleteAllBlocks(diagram);
            DeleteAllCycleProviders(powerWizardSetup?.CycleDetectorManager);

            (diagram as IPWMeterSetup)?.DataProvidersSetup?.SelectedDataProviders?.Clear();
            (diagram as IPWDisplaySetup)?.DataProvidersSetup?.SelectedDataProviders?.Clear();

            // The setup takes the averaging settings currently stored in the preferences, such as
            // those set by SetPowerWizardSetup for cycle averaging.
            powerWizardSetup.AveragerSettings = Preferences.Instance.AveragerSettings;

            Preferences.Instance.LoadDefaultGenerics();

            Deployer.Instance.EndDeferDeploy(true);
        }

        #endregion

        #region LiveLayoutSetupUI

        /// <summary>
        /// Collapses the live panel only for the CanvasOnly layout; a null layout setup leaves both
        /// panels visible.
        /// </summary>
        private void SetLiveLayoutSetupUI(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                var canvasCollapsed = powerWizardLiveLayoutSetup?.LiveLayoutSetup ==
                                      PWLiveLayoutSetupType.CanvasOnly;

                splitContainer.Panel2Collapsed = canvasCollapsed;
            });
        }

        #endregion
    }
}
