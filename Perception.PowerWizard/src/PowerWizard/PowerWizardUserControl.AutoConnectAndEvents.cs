/*
 * Auto-connects the acquisition system to one signal-based mainframe, then reacts to hardware
 * manager, live layout, preference and cycle-setup changes, and handles the menu commands for
 * setups, setpoint collections and formulas. The auto-connect path runs through
 * UpdatePerformanceManager_EndDeferUpdates: a TimeSessionUI flag calls PerformAutoConnect, which
 * may call ConnectMainframe, and stores the result in _autoConnectCalled. A later ControlUpdate
 * flag consumes that result once, regenerating formulas and queueing a switch from Idle to
 * Recording. Formula regeneration is deferred through _formulasDirty until the hardware manager is
 * Idle with its database initialized. Each Hook method must be paired with its Unhook method on
 * the same instance, or handlers pile up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Perception.Addins;
using Perception.Addins.PowerWizard;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Core;
using Perception.Core.Binding;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.DataSrc;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Interfaces;
using Perception.MU.Interfaces;
using Perception.Phasor.Data;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Sheets;
using Perception.Sheets.PowerWizard;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Perception.Win32;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
	public partial class PowerWizardUserControl : INotifyPropertyChanged
	{
#region autoconnect

		/// <summary>
		/// Returns true only when a connection attempt was started; replay mode, an unknown system
		/// name, or a mainframe that already carries that name all return false.
		/// </summary>
		internal bool PerformAutoConnect()
		{
			// Replay mode plays back stored data, so no hardware connection is attempted.
			if (ProgramProvider.Program.UserMode == UserMode.ReplayMode)
				return false;

			// Stays empty unless one of the cases below finds a name, and an empty name skips all
			// connect and disconnect work.
			string sysName = string.Empty;
			CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
			switch (system.IntegratedSystemType)
			{
				case CtrlIntegratedSystemType.Gen3i:
					sysName = "GEN3i";
					break;
				case CtrlIntegratedSystemType.Gen7i:
					sysName = "GEN7i";
					break;
				case CtrlIntegratedSystemType.Emb500:
				case CtrlIntegratedSystemType.None:
				default: //connect to an already integrated system
					// Only a configuration with exactly one entry is considered, and that entry is
					// read at index 1; its type must start with "gen" in any case, e.g. "Gen..."
					// or "GEN...".
					if (system.Configuration.Count == 1)
					{
						string type = system.Configuration[1].Type;
						if (!string.IsNullOrEmpty(type) && type.ToLower().StartsWith("gen"))
						{
							sysName = system.Configuration[1].Name;
						}
					}
					break;
			}
			if (!string.IsNullOrEmpty(sysName))
			{
				//force to remain connected to the current signal based engine & connect if not connected
				List<CtrlMainFrame> mfsToDisconnect = new List<CtrlMainFrame>();
				bool bConnect = false;
				// Mainframes are split by exact, case-sensitive name match: every one not named
				// sysName is disconnected, and a match means the target is already connected.
				foreach (var item in system.MainFrames)
				{
					if (String.Compare(item.Name, sysName) != 0)
					{
						mfsToDisconnect.Add(item);
					}
					else
					{
						bConnect = true;
					}
				}
				//Disconnect the others
				foreach (var mf in mfsToDisconnect)
				{
					mf.Disconnect();
				}
				// Connecting happens only after the others are disconnected, and only when no
				// mainframe with the target name was found.
				if (!bConnect)
					return ConnectMainframe(system, sysName);
			}
			return false;
		}

		/// <summary>
		/// Opens an auto-closing connection dialog for the named configuration on the UI thread,
		/// with update deferral fired before and after it; returns false only when an exception
		/// reaches the catch, which logs it.
		/// </summary>
		private bool ConnectMainframe(CtrlAcquisitionSystem objAcqSys, string strSystemName)
		{
			try
			{
				// The owner stays null when there is no program or the primary workbook is not a
				// Form.
				Form owner = null;
				if (ProgramProvider.Program != null)
					owner = ProgramProvider.Program.Workbench.PrimaryWorkbook as Form;
				this.InvokeOnUI(() =>
				{
					var cfgMF = objAcqSys.Configuration[strSystemName];
					// A missing configuration only ends the UI delegate; it does not change the
					// method's return value.
					if (cfgMF == null) return;

					//Immediate update - don't wait until timer's picks up the event
					UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.MainframeConnection);
					using (Perception.Dialogs.MainframeConnectionDialog objDlg = new Perception.Dialogs.MainframeConnectionDialog())
					{
						objDlg.AutoClose = true;
						Perception.EngineCommon.ConnectionInfo objConnInfo = new Perception.EngineCommon.ConnectionInfo();
						//no error message because if no CM, which is ok
						objDlg.Connect(owner, new CfgMainFrame[] { objAcqSys.Configuration[strSystemName] }, objConnInfo);
					}
					UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.MainframeConnection);
				});
				return true;
			}
			catch (Exception exc)
			{
				DiagnosticsLogger.ReportException(exc);
				return false;
			}
		}

		/// <summary>
		/// True as soon as any connector of any block has a measurement point that is both enabled
		/// and valid; a null diagram or one without such a point gives false.
		/// </summary>
		private bool IsValidSetup(IPWDiagram diagram)
		{
			if (diagram == null)
				return false;

			foreach (IPWBlock block in diagram.Blocks)
			{
				foreach (IPWBlockConnector connector in block.InAndOutputs)
				{
					// Null connectors are tolerated by the conditional access and simply skipped.
					IPWMeasurementPoint measurementPoint = connector?.MeasurementPoint;
					if (measurementPoint != null && measurementPoint.Enabled && measurementPoint.Valid)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Set the default storage location for setpoint collections
		/// </summary>
		/// <param name="recordingManager"></param>
		private void SetStorageLocation(RecordingManager recordingManager, string folder)
		{
			// Database storage folder removed from UI so drivers have to auto set it.  Using share drive instead of database storage folder.
			SetpointManager.Instance.SetpointsFileFolder = GetStorageLocation(recordingManager, folder);
		}
#endregion

		/// <summary>
		/// Uses the file name without its extension as the collection name, so "Motor.xml" opens as
		/// "Motor"; a null result from Open is treated as failure and reported in an error box.
		/// </summary>
		private void LoadSetpointMapping(string fileName)
		{
			string name = Path.GetFileNameWithoutExtension(fileName);

			// Open setpoints file
			if (null == SetpointsCollectionManager.Instance.Open(fileName, name, false))
			{
				string message = string.Format(Resources.IDS_ERROR_LOADING_SETPOINT_FILE, fileName);
				string caption = System.Windows.Forms.Application.ProductName;
				PerceptionMessageBox.Show(this, message, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Loads a setup and its formula inputs from the file, shows the formula sheet, then
		/// generates formulas from the loaded setup using this control's current cycle-setup flag.
		/// </summary>
		private bool LoadFormulasFromFile(string fileName)
		{
			bool success = false;

			IPWSetup powerWizardSetup = null;

			try
			{
				// The loaded setup comes back through the out parameter, so the finally block can
				// dispose it even when generation throws.
				Dictionary<String, IPWChannelFormulaInput> inputDic = LoadFormulaPropertiesFile(fileName, out powerWizardSetup);

				if (powerWizardSetup != null)
				{
					ShowFormulaSheet();
					// The cycle flag comes from this control's own setup, not from the setup just
					// loaded.
					powerWizardSetup.GenerateFormulas(false, _powerWizardSetup.UseAcquisitionCycleSetup, inputDic);
					success = true;
				}
			}
			catch (Exception ex)
			{
				DiagnosticsLogger.ReportException(ex);
				success = false;
			}
			finally
			{
				if (powerWizardSetup != null)
				{
					powerWizardSetup.Dispose();
				}
				powerWizardSetup = null;
			}
			return success;
		}

		/// <summary>
		/// Finds or creates the formula sheet and asks the sheet manager to show it; nothing
		/// happens when no sheet can be obtained.
		/// </summary>
		internal static void ShowFormulaSheet()
		{
			IProgram program = ProgramProvider.Program;

			IFormulaSheet sheet = GetFormulaSheet(program);
			if (sheet != null && program != null)
			{
				program.SheetManager?.Show(sheet);
			}
		}

		/// <summary>
		/// Returns the first existing formula sheet; when none exists, creates one from the first
		/// loaded formula-sheet type and queries again, returning null if there is still none.
		/// </summary>
		private static IFormulaSheet GetFormulaSheet(IProgram program)
		{
			var sheets = ((IManager<ISheet>)program.SheetManager).GetAllOfType<IFormulaSheet>();
			if (sheets.Count > 0)
			{
				return sheets[0];
			}
			var types = program.SheetManager.GetAllLoadedTypes<IFormulaSheet>();
			if (types.Count > 0)
			{
				program.SheetManager.Create(types[0]);
				sheets = ((IManager<ISheet>)program.SheetManager).GetAllOfType<IFormulaSheet>();
				if (sheets.Count > 0)
				{
					return sheets[0];
				}
			}
			return null;
		}

		/// <summary>
		/// A null collection is treated the same as a failed save, and either case shows an error
		/// naming the file.
		/// </summary>
		private void SaveSetpointMapping(ISetpoints setpoints, string fileName)
		{
			bool success = false;
			if (null != setpoints)
			{
				success = setpoints.SaveToFile(fileName);
			}

			if (false == success)
			{
				string message = string.Format(Resources.IDS_ERROR_SAVING_SETPOINT_FILE, fileName);
				string caption = System.Windows.Forms.Application.ProductName;
				PerceptionMessageBox.Show(this, message, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Subscribes to property changes, disposal and channel collection changes, each only when
		/// the object supports it; the Disposing handler unhooks again so a disposed manager
		/// releases this control's handlers.
		/// </summary>
		private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			INotifyPropertyChanged notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
			if (notifyPropertyChanged != null)
			{
				notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
			}
			IPWDisposing disposing = powerWizardHardwareManager as IPWDisposing;
			if (disposing != null)
			{
				disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
			}
			System.Collections.Specialized.INotifyCollectionChanged channels = powerWizardHardwareManager?.Channels;
			if (channels != null)
			{
				channels.CollectionChanged += OnHardwareManagerChannelCollectionChanged;
			}
		}

		/// <summary>
		/// Mirrors HookPowerWizardHardwareManager handler for handler; it must be given the same
		/// instance that was hooked.
		/// </summary>
		private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			INotifyPropertyChanged notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
			if (notifyPropertyChanged != null)
			{
				notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
			}
			IPWDisposing disposing = powerWizardHardwareManager as IPWDisposing;
			if (disposing != null)
			{
				disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
			}
			System.Collections.Specialized.INotifyCollectionChanged channels = powerWizardHardwareManager?.Channels;
			if (channels != null)
			{
				channels.CollectionChanged -= OnHardwareManagerChannelCollectionChanged;
			}
		}

		/// <summary>
		/// Subscribes to property changes and disposal; disposal triggers
		/// UnhookPowerWizardLiveLayoutSetup through OnPowerWizardLiveLayoutDisposing.
		/// </summary>
		private void HookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
		{
			INotifyPropertyChanged notifyPropertyChanged = powerWizardLiveLayoutSetup as INotifyPropertyChanged;
			if (notifyPropertyChanged != null)
			{
				notifyPropertyChanged.PropertyChanged += OnPowerWizardLiveLayoutSetupPropertyChanged;
			}
			IPWDisposing disposing = powerWizardLiveLayoutSetup as IPWDisposing;
			if (disposing != null)
			{
				disposing.Disposing += OnPowerWizardLiveLayoutDisposing;
			}
		}

		/// <summary>
		/// Mirrors HookPowerWizardLiveLayoutSetup; both subscriptions are removed only when the
		/// instance implements the matching interface.
		/// </summary>
		private void UnhookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
		{
			INotifyPropertyChanged notifyPropertyChanged = powerWizardLiveLayoutSetup as INotifyPropertyChanged;
			if (notifyPropertyChanged != null)
			{
				notifyPropertyChanged.PropertyChanged -= OnPowerWizardLiveLayoutSetupPropertyChanged;
			}
			IPWDisposing disposing = powerWizardLiveLayoutSetup as IPWDisposing;
			if (disposing != null)
			{
				disposing.Disposing -= OnPowerWizardLiveLayoutDisposing;
			}
		}

		private void HookSplitContainer()
		{
			// Note: Use SplitterMoved event (not SplitterDistanceChanged event) because SplitterDistanceChanged does not respond to dragging splitter
			splitContainer.SplitterMoved += SplitContainer_SplitterMoved; /* handle splitter changes */
		}

		private void UnhookSplitContainer()
		{
			// Note: See comment above
			splitContainer.SplitterMoved -= SplitContainer_SplitterMoved; /* handle splitter changes */
		}

		/// <summary>
		/// Applies the new object to the properties UI with the control's current Enabled state,
		/// then shows the properties UI for the canvas's active object with false, whereas a double
		/// click passes true.
		/// </summary>
		private void Canvas_ActiveObjectChanged(object oldActiveObject, object newActiveObject)
		{
			SetActiveObjectPropertiesUI(newActiveObject, Enabled);
			ShowPropertiesUI(canvas?.ActiveObject, false);
		}

		private void Canvas_ActiveObjectDoubleClicked(object sender, EventArgs e)
		{
			// P9:106533 - Bring up properties UI when double clicking an object on canvas
			ShowPropertiesUI(canvas?.ActiveObject, true);
		}

		/// <summary>
		/// A cancelled dialog does nothing; after a load the fieldbus scalars are reset.
		/// </summary>
		private void tsmiLoadSetup_Click(object sender, EventArgs e)
		{
			if (DialogResult.OK == _openSetupFileDialog.ShowDialog(this))
			{
				LoadFromFileWithWaitDialog(_openSetupFileDialog.FileName);
				ResetAllScalarInFieldbus();
			}
		}

		/// <summary>
		/// The command is looked up by its URI string and executed with this control as its
		/// parameter.
		/// </summary>
		private void tsmiGettingStarted_Click(object sender, EventArgs e)
		{
			System.Windows.Input.ICommand command = CommandProvider.GetCommand("ePower://GettingStarted");
			command.Execute(this);
		}

		private void tsmiSaveSetupAs_Click(object sender, EventArgs e)
		{
			if (DialogResult.OK == _saveSetupFileDialog.ShowDialog(this))
			{
				SaveToFile(_saveSetupFileDialog.FileName);
			}
		}

		/// <summary>
		/// If the flag stayed true, the next non-empty channel collection change would assign
		/// template channels onto the cleared setup.
		/// </summary>
		private void tsmiClearSetup_Click(object sender, EventArgs e)
		{
			ClearSetup();
			// P9:114091 - This flag must be set to false.  Otherwise it will break autoconnects.
			_applyTemplateChannels = false;
		}

		/// <summary>
		/// A new modal form is built for each click and disposed when it closes.
		/// </summary>
		private void tsmiChannelAssignment_Click(object sender, EventArgs e)
		{
			using (ChannelAssignmentForm form = new ChannelAssignmentForm(_powerWizardSetup))
			{
				form.ShowDialog();
			}
		}

		/// <summary>
		/// The naming form is created once, bound to the setup current at that first click, and
		/// reused for later clicks.
		/// </summary>
		private void tsmiUserDefinedNaming_Click(object sender, EventArgs e)
		{
			if (_userDefinedVariableNamingForm == null)
			{
				_userDefinedVariableNamingForm = new UserDefinedVariableNamingForm(_powerWizardSetup);
			}
			_userDefinedVariableNamingForm.ShowDialog();
		}

		/// <summary>
		/// Asks before overwriting an existing file; setting Cancel keeps the save dialog open, so
		/// only Yes lets the save go ahead.
		/// </summary>
		private void SaveSetupFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SaveFileDialog objSaveFileDialog = sender as SaveFileDialog;
			if (objSaveFileDialog == null)
				return;

			if (!File.Exists(objSaveFileDialog.FileName))
				return;

			string message = string.Format(Resources.IDS_SAVE_REPLACE_MSG,
				objSaveFileDialog.FileName, Environment.NewLine);

			DialogResult result = PerceptionMessageBox.Show(message, objSaveFileDialog.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			e.Cancel = !(result == DialogResult.Yes);
		}
		/// <summary>
		/// An acquisition state change refreshes menus and toolbars, notifies channels, unfreezes
		/// when Idle and checks formula regeneration; a database initialization change only checks
		/// regeneration.
		/// </summary>
		private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IPWHardwareManager.AcquisitionState):
					{
						((IeDriveSetupControl)this).UpdateMenuItems();
						((IeDriveSetupControl)this).UpdateToolBarItems();
						_eDriveSetupSheet?.FireOnRebuildDynamicMenuRequested();
						_eDriveSetupSheet?.FireOnToolItemsUpdated();
						NotifyNonCompanionChannels();

						// Frozen is cleared only once acquisition has returned to Idle.
						if (_frozen)
						{
							if (_powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle)
							{
								((IPWFrozen)this).Frozen = false;
							}
						}
						GenerateRTFDBFormulasIfNeeded();
					}
					break;

				case nameof(IPWHardwareManager.RealTimeFormulaDatabaseInitialized):
					{
						GenerateRTFDBFormulasIfNeeded();
					}
					break;
			}
		}

		/// <summary>
		/// Runs only while Recording or TriggerArmed, and notifies each electrical measurement
		/// method on any block input or output that has a config setup.
		/// </summary>
		private void NotifyNonCompanionChannels()
		{
			if (_powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Recording ||
				_powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.TriggerArmed)
			{
				foreach (IPWBlock block in _powerWizardSetup?.Diagram?.Blocks)
				{
					// Inputs and outputs are merged into one list so both sides are handled in the
					// same loop.
					List<IPWBlockConnector> connectors = new List<IPWBlockConnector>(block.Inputs);
					connectors.AddRange(block.Outputs);
					foreach (IPWBlockConnector connector in connectors)
					{
						IPWMeasurementMethod method = connector?.MeasurementPoint?.MeasurementMethod;
						if (method != null && method is IPWElectricalMeasurementMethod)
						{
							IPWConfigSetup configSetup = method.ConfigSetup;
							if (configSetup != null)
							{
								method.NotifyNonCompanionChannels(configSetup);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Regenerates only when formulas are dirty, the state is Idle, the real-time formula
		/// database is initialized and no forced idle is under way; called from both property
		/// changes, so whichever condition is met last triggers it.
		/// </summary>
		private void GenerateRTFDBFormulasIfNeeded()
		{
			if (_formulasDirty)
			{
				if (_powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle)
				{
					if ((_powerWizardHardwareManager?.RealTimeFormulaDatabaseInitialized ?? false) && !_forcingIdle)
					{
						// Row 5982 - Regenerate formulas
						GenerateRTFDBFormulas(true);
					}
				}
			}
		}

		private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
		{
			UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
		}

		/// <summary>
		/// A null or empty channel collection disables the setup, because the lifted comparison
		/// with 0 then yields false.
		/// </summary>
		private void OnHardwareManagerChannelCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// If channel collection is not empty then Setup is enabled
			SetEnabled(_powerWizardHardwareManager?.Channels?.Count > 0);

			// The converter is kept until AttachChannels reports success, then disposed and
			// cleared so later collection changes skip this step.
			if (_classicConverter != null)
			{
				// WARNING: Channels collection is null when Classic Converter performs setup updates and causes infinite loop.
				// Do not call updates if not needed.
				Deployer.Instance.BeginDeferDeploy();
				bool attached = _classicConverter.AttachChannels();
				Deployer.Instance.EndDeferDeploy(true);
				if (attached)
				{
					_classicConverter.Dispose();
					_classicConverter = null;
				}
			}

			// There is a chance for a classic converter current measurement channel not to be ready until an acquisition cycle has completed and data handling for the current measurement is performed in live mode. 
			// This can cause ApplyTemplateChannels() to be called before Converter.AttachChannels(). To prevent channels from prematurely being removed flags for ATE/classic file go here.
			if (_applyTemplateChannels)
			{
				// Template channels are assigned once, on the first non-empty collection, and the
				// flag is cleared inside the deferred deploy.
				if (_powerWizardHardwareManager?.Channels?.Count > 0)
				{
					Deployer.Instance.BeginDeferDeploy();
					TemplateHelper.AssignChannels(_templateType, _powerWizardSetup);

					_applyTemplateChannels = false;
					Deployer.Instance.EndDeferDeploy(true);
				}
			}
		}

		private void tsmiSelectApplication_Click(object sender, EventArgs e)
		{
			_eDriveSetupSheet?.PerformApplicationModeSelection();
		}

		/// <summary>
		/// Only a LiveLayoutSetup change refreshes the UI; other property names are ignored.
		/// </summary>
		private void OnPowerWizardLiveLayoutSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IPWLiveLayoutSetup.LiveLayoutSetup):
					{
						SetLiveLayoutSetupUI(_powerWizardLiveLayoutSetup);
					}
					break;

				default:
					break;
			}
		}

		private void OnPowerWizardLiveLayoutDisposing(object sender, EventArgs e)
		{
			UnhookPowerWizardLiveLayoutSetup(sender as IPWLiveLayoutSetup);
		}

		/// <summary>
		/// Action is a flag set; when both TimeSessionUI and ControlUpdate are set, auto-connect
		/// runs and its result is consumed in the same call.
		/// </summary>
		private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
		{
			if ((action & UpdatePerformanceManager.Action.TimeSessionUI) == UpdatePerformanceManager.Action.TimeSessionUI)
			{
				_autoConnectCalled = PerformAutoConnect();
			}
			if ((action & UpdatePerformanceManager.Action.ControlUpdate) == UpdatePerformanceManager.Action.ControlUpdate)
			{
				// _autoConnectCalled links the two phases: a false auto-connect result means no
				// formula generation and no switch to Recording.
				if (!_autoConnectCalled)
					return;

				_autoConnectCalled = false;
				if (IsValidSetup(_powerWizardSetup?.Diagram))
				{
					this.InvokeOnUI(() =>
					{
						// row 2132
						GenerateRTFDBFormulas(true);

						// Queued rather than run at once, so the switch to Recording happens after
						// formula generation; it is skipped unless the state is still Idle when
						// the queued call runs.
						this.QueueOnUI(() =>
						{
							if (_powerWizardHardwareManager != null && _powerWizardHardwareManager.AcquisitionState == PWAcquisitionState.Idle)
							{
								_powerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Recording;
							}
						});

					});
				}
			}
		}

		/// <summary>
		/// A special-character change only marks formulas dirty; an averager change copies its
		/// sample count into the setup only in Cycle mode.
		/// </summary>
		private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(Preferences.UseSpecialCharacters):
					{
						FormulasDirty = true;
					}
					break;

				case nameof(Preferences.AveragerSettings):
					{
						if (PowerWizardSetup != null &&
							Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Cycle)
						{
							PowerWizardSetup.AcquisitionNrOfCycles = Preferences.Instance.AveragerSettings.Samples;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Turning cycle setup on clears trigger times, disables post-trigger, arms the trigger and
		/// selects cycle averaging with the setup's cycle count; turning it off restores a 1 second
		/// pre-trigger when both times are 0.
		/// </summary>
		private void OnCycleModeDataChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_powerWizardSetup == null || _pwCycleSetup == null)
				return;

			// Stays null when there is no engine, in which case only the setup flag and
			// preferences change.
			IAcquisitionSetup acquisitionSetup;
			switch (e.PropertyName)
			{
				case nameof(_pwCycleSetup.UseAcquisitionCycleSetup):
					{
						// All acquisition changes for this case sit inside one deferred deploy,
						// ended with true.
						Deployer.Instance.BeginDeferDeploy();
						acquisitionSetup = Perception.EngineCommon.EngineHelper.Engine?.AcquisitionSetup;
						_powerWizardSetup.UseAcquisitionCycleSetup = _cycleSetup.UseAcquisitionCycleSetup;
						if (_powerWizardSetup.UseAcquisitionCycleSetup && acquisitionSetup != null)
						{
							acquisitionSetup.PostTriggerMode = CtrlPostTriggerMode.NoTrigger;
							acquisitionSetup.PreTriggerInSeconds = 0;
							acquisitionSetup.PostTriggerInSeconds = 0;
							acquisitionSetup.TriggerSetup.TriggerArmEnabled = true;

							Preferences.Instance.UseCycleAveraging = true;
							Preferences.Instance.AveragerSettings = new AveragerSettings(PWAveragingMode.Cycle, 0.2, _powerWizardSetup.AcquisitionNrOfCycles);
						}
						else
						{
							if (acquisitionSetup != null && acquisitionSetup.PreTriggerInSeconds == 0 && acquisitionSetup.PostTriggerInSeconds == 0)
							{
								// Override HWM GetDefaults
								acquisitionSetup.PreTriggerInSeconds = 1;
								acquisitionSetup.PostTriggerInSeconds = 0;
							}
							Preferences.Instance.UseCycleAveraging = false;
						}
						Deployer.Instance.EndDeferDeploy(true);
					}
					break;

				case nameof(_pwCycleSetup.AcquisitionNrOfCycles):
					{
						// The cycle count goes to the setup first, so the new averager settings
						// use the updated value.
						_powerWizardSetup.AcquisitionNrOfCycles = _cycleSetup.AcquisitionNrOfCycles;

						// Update setup
						Preferences.Instance.AveragerSettings = new AveragerSettings(PWAveragingMode.Cycle, 0.2, _powerWizardSetup.AcquisitionNrOfCycles);
					}
					break;
			}
		}

		/// <summary>
		/// The old and new locations are ignored; the folder is derived again from the recording
		/// manager.
		/// </summary>
		private void recordingManager_RemoteStorageLocationChanged(object sender, string OldLocation, string NewLocation)
		{
			SetStorageLocation(_recordingManager, SETPOINT_MAPPING_FOLDER);
		}

		/// <summary>
		/// Invalidate(true) also invalidates every child control, so hosted layouts repaint after a
		/// resize.
		/// </summary>
		private void TaskpanelControlSizeChanged(object sender, EventArgs e)
		{
			// P9:108481 - Refresh WindowsFormHost GL layout(s) when dragging out/in
			Invalidate(true);
		}

		private void tsmiLoadSetpointCollections_Click(object sender, EventArgs e)
		{
			if (DialogResult.OK == _openSetpointMappingFileDialog.ShowDialog(this))
			{
				LoadSetpointMapping(_openSetpointMappingFileDialog.FileName);
			}
		}

		/// <summary>
		/// Formulas are generated only when the user confirms with OK; the active recording's file
		/// name is used as the source.
		/// </summary>
		private void tsmiLoadFormulasFromActiveRecording_Click(object sender, EventArgs e)
		{
			string recording = RecordingHelper.GetActiveRecording()?.Filename;

			string message = string.Format(Perception.PowerWizard.Properties.Resources.IDS_CREATEFORMULAS_MESSAGE, Environment.NewLine);
			string title = Perception.PowerWizard.Properties.Resources.IDS_SHEETNAME_POWER_WIZARD;
			if (DialogResult.OK == PerceptionMessageBox.Show(this, message, title, MessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1))
			{
				LoadFormulasFromFile(recording);
			}
		}

		/// <summary>
		/// The user picks a collection first, then a target file; cancelling either step, an empty
		/// list or no selection saves nothing.
		/// </summary>
		private void tsmiSaveSetpointCollections_Click(object sender, EventArgs e)
		{
			IReadOnlyList<ISetpoints> setpointCollection = SetpointsCollectionManager.Instance.Setpoints;
			if (setpointCollection != null && setpointCollection.Count > 0)
			{
				SetpointsSelectionForm form = new SetpointsSelectionForm(Resources.IDS_SETPOINTS_SELECT_SAVE, setpointCollection);
				if (DialogResult.Cancel == form.ShowDialog(this))
				{
					return;
				}

				ISetpoints setpoints = form.SelectedItem;
				if (setpoints == null)
					return;

				if (DialogResult.OK == _saveSetpointMappingFileDialog.ShowDialog(this))
				{
					SaveSetpointMapping(setpoints, _saveSetpointMappingFileDialog.FileName);
				}
			}
		}

		/// <summary>
		/// Closes one chosen collection; cancelling or choosing nothing leaves all of them open.
		/// </summary>
		private void tsmiCloseSetpointCollections_Click(object sender, EventArgs e)
		{
			IReadOnlyList<ISetpoints> setpointCollection = SetpointsCollectionManager.Instance.Setpoints;
			if (setpointCollection != null && setpointCollection.Count > 0)
			{
				SetpointsSelectionForm form = new SetpointsSelectionForm(Resources.IDS_SETPOINTS_SELECT_CLOSE, setpointCollection);
				if (DialogResult.Cancel == form.ShowDialog(this))
				{
					return;
				}

				ISetpoints setpoints = form.SelectedItem;
				if (setpoints == null)
					return;

				setpoints.Close();
			}
		}

		/// <summary>
		/// Stores the splitter position as a percentage of the container height, e.g. 300 of 600
		/// pixels gives 50.0; the double cast keeps the division from truncating to 0.
		/// </summary>
		private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (_powerWizardSetup != null)
			{
				_powerWizardSetup.CanvasLiveControlSplitterDistance = (double)splitContainer.SplitterDistance / splitContainer.Height * 100;
			}
		}

		/// <summary>
		/// The manager form is created once and reused for later clicks.
		/// </summary>
		private void tsmiEditSetpointCollections_Click(object sender, EventArgs e)
		{
			if (_setpointsCollectionManagerForm == null)
			{
				_setpointsCollectionManagerForm = new SetpointCollectionManagerForm();
			}
			DialogResult result = _setpointsCollectionManagerForm.ShowDialog();
		}

		/// <summary>
		/// Only marks formulas dirty, forwarding createResultSheets; GenerateRTFDBFormulasIfNeeded
		/// does the work once conditions allow.
		/// </summary>
		private void OnDeployRequested(object sender, bool createResultSheets)
		{
			// Generate formulas the next time we go to idle
			SetFormulasDirty(true, createResultSheets);
		}

		/// <summary>
		/// Setting this property always passes true as the second argument, unlike
		/// OnDeployRequested, which forwards the event's flag.
		/// </summary>
		internal bool FormulasDirty
		{
			get => _formulasDirty;
			set
			{
				SetFormulasDirty(value, true);
			}
		}
	}
}
