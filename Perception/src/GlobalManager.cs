/*
 * Builds and holds the application-wide objects in a lazily created singleton: workbench,
 * acquisition system, data manager, recording manager, copy jobs, setpoint and RT formula
 * managers, and the RPC server. The constructor runs Init and then subscribes to settings,
 * recording-manager, storage-group and storage-device events. Those handlers keep the active
 * experiment info, the recovery file, the measured disk speed and the recording option flags up to
 * date. ReInitMembers tears down and re-runs Init, and Dispose unwinds everything in a fixed
 * order. User mode, definer mode and reset callbacks are also held here, each with its own change
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;


using RecordingInterface;

using Perception.Interfaces;
using Perception.Win32;
using Perception.RPC_Callback;

using PerceptionCommon;

using DataSrcManager;
using Perception.RTFormulaDatabase;
using Perception.ILO.Engine;
using Perception.SetpointData.Interfaces;
using Perception.Common;
using Perception.Core.Extensions;
using Perception.Remoting;
using Perception.NSS.Connection;
using Perception.AutoMerge;



namespace Perception
{
	internal class GlobalManager : IProgram, IDisposable, ISettings
	{

		/// <summary>
		/// Set only at the end of Dispose(bool); later calls to Dispose(bool) return right after
		/// detaching the settings handler.
		/// </summary>
		private bool m_bAlreadyDisposed = false;

		private ComponentManager m_ComponentManager = null;
		private SheetManager m_SheetManager = null;
		private Workbench m_Workbench = null;
		private RPC_CallbackManager m_RPCCallbackManager = null;
		/// <summary>
		/// Created on first read of Instance and never replaced afterwards.
		/// </summary>
		private static GlobalManager m_Instance = null;
		private static object m_sLock = new object();
		private RTFormulasManager m_RTFormulasManager;


		//Globals
		private CtrlAcquisitionSystem m_AcqSystem = null;
		/// <summary>
		/// Created as a DataManagerClass in Init; Dispose tears it down and releases it as a COM
		/// object.
		/// </summary>
		private IDataManager m_DataManager = null;

		private RecordingManager m_RecordingManager = null;
		/// <summary>
		/// Taken once in the constructor from the recording manager, so the same object's
		/// RecordingClosed handler can be detached again in Dispose.
		/// </summary>
		private RmOpenRecordings m_OpenRecordings;
		private CtrlGroup m_GroupAll = null;

		private UserMode m_UserMode = UserMode.Onboard;
		private ISetpointsCollectionManager _setpointsCollectionManager;
		private Perception.Dialogs.CopyJobsClass m_CopyJobs = null;
		private RpcServer m_RpcServer = null;

		/// <summary>
		/// Replaced by ExperimentLoaded and SaveVwbIntoRecording, and cleared by
		/// CloseActiveOpenExperiment. Readers copy it to a local first, because the save path runs
		/// on its own thread.
		/// </summary>
		private ActiveExperimentInfo m_ActiveOpenExperiment = null;
		private Controls.Disk_Performance.StorageDeviceProvider m_StorageDeviceProvider;
		private Controls.ProblemProviderStartClient _problemProviderStartClient;
		private bool m_bDefinerMode = false;
		/// <summary>
		/// Readonly and created in the constructor before Init, because Init assigns its
		/// CopyJobsClass.
		/// </summary>
		private readonly AutoMergeHandler m_AutoMergeHandler;
		private readonly Perception.RPC_Callback.GenericRPCController _genericRPCController;

		public static GlobalManager Instance
		{
			get
			{
				// The lock makes concurrent first reads create only one instance; the whole
				// constructor, including Init, runs while the lock is held.
				lock (m_sLock)
				{
					if (m_Instance == null)
					{
						m_Instance = new GlobalManager();
					}
				}
				return m_Instance;
			}
		}

		#region User Mode

		/// <summary>
		/// Registration and removal take m_LockResetCallbackList; duplicates are ignored on
		/// registration.
		/// </summary>
		List<IResetCallback> m_lstResetCallback = new List<IResetCallback>();
		Object m_LockResetCallbackList = new Object();

		/// <summary>
		/// Hauptanwendungsmodus schalten
		/// </summary>
		/// <param name="newMode">Der auf zu schaltende Modus</param>
		internal void SetUserModeAndShowWaitDialog(UserMode newMode)
		{
			// No wait dialog is shown and no event is raised when the mode is unchanged.
			if (newMode == UserMode)
			{
				return;
			}

			string statusMessage = Perception.Properties.Resources.IDS_SWITCH_USER_MODE_MESSAGE;

#pragma warning disable CS0618 // Type or member is obsolete
			IProgram program = Common.ProgramProvider.Program;
#pragma warning restore CS0618 // Type or member is obsolete

			// Show a message
			Dialogs.ProgressWaitDialog progressForm = null;
			try
			{
				var progressInfo = new Dialogs.Threads.ProgressInfo(false) { Message = statusMessage };
				// The image's owner is the dialog thread, which disposes it in its finally block
				// whether ShowDialog returns or throws.
				var messageImage = Common.ImageHelper.GetResizedImageFromIcon(Common.StandardIcons.Perception, 32, 32); // will be disposed when thread exits
				progressForm = new Dialogs.ProgressWaitDialog(null, progressInfo, true, messageImage);
				progressForm.Text = Application.ProductName;

				// The wait dialog runs modally on its own UI thread, so this thread stays free to
				// run the synchronous SetUserMode while the dialog keeps pumping its own messages.
				System.Threading.ThreadStart threadEntry = () =>
				{
					try
					{
						progressForm.ShowDialog();
					}
					catch (Exception ex)
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
					}
					finally
					{
						messageImage.Dispose();
						messageImage = null;
					}
				};

				Thread progressDialogThread = Common.PerceptionThread.CreateUIThread(threadEntry, "progressForm.ShowDialog");
				progressDialogThread.Start();

				// Runs on the calling thread after the dialog thread has been started.
				SetUserMode(newMode);   // This is synchronous and returns after a complete VWB reload and such

			}
			catch (Exception ex)
			{
				// Failures are reported through the assertion helper and swallowed; the mode then
				// stays at whatever SetUserMode had set before the exception.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				return;
			}
			finally
			{
				// The dialog is disposed here once SetUserMode has returned or thrown, and this
				// happens even on the early return from the catch block.
				if (progressForm != null)
				{
					progressForm.SafeDispose();
					progressForm = null;
				}
			}
		}


		// Verwendung 2010-09-19: Verbergen/Anzeige einiger Dateinamen in der Herunterladen-in-VWB-Ansicht
		/// <summary>
		/// Hauptanwendungsmodus abfragen.
		/// </summary>
		public UserMode UserMode
		{
			get
			{
				return m_UserMode;
			}
			set
			{
				SetUserMode(UserMode.Onboard); // What would be the correct user mode? - i don't know, maybe a "DontKnowHowToConvert"Mode ;-)
			}
		}

		/// <summary>
		/// Raises UserModeChanged with the previous and the new mode; nothing happens when there
		/// are no subscribers.
		/// </summary>
		public void FireUserModeChanged(UserMode oldMode, UserMode newMode)
		{
			if (UserModeChanged != null)
			{
				UserModeChanged(oldMode, newMode);
			}
		}

		/// <summary>
		/// Explicit interface implementation that forwards to the static,
		/// environment-variable-backed ApplicationMode.
		/// </summary>
		ApplicationMode IProgram.ApplicationMode
		{
			get
			{
				return ApplicationMode;
			}
		}
		#endregion

		public Workbench InternalWorkbench
		{
			get { return m_Workbench; }
		}

		public RecordingManager RecordingManager
		{
			get { return m_RecordingManager; }
		}

		public RpcServer RemotingRpcServer
		{
			get { return m_RpcServer; }
		}

		public CtrlAcquisitionSystem AcquisitionSystem
		{
			get { return m_AcqSystem; }
		}

		public IDataManager DataManager
		{
			get { return m_DataManager; }
		}

		private GlobalManager()
		{
			// In the designer the constructor stops here, so every field, including the readonly
			// AutoMerge handler and RPC controller, stays null.
			if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
				return; // nur zum Zeit des Programmdesignens verwenden; ohne InitializeComponent()

			// The workbench must exist before Init, because Init reads Workbench.PrimaryWorkbook
			// as the window for the copy jobs.
			m_Workbench = new Workbench();
			m_RpcServer = RpcServer.Instance;

			MainframeConnectionHelper.Instance.Start();
			// The handler must exist before Init runs, because Init sets the handler's
			// CopyJobsClass.
			m_AutoMergeHandler = new AutoMergeHandler(Perception.RPC_CallbackManager.Instance);
			Init();

			Properties.Settings.Default.PropertyChanged += Settings_PropertyChanged;

			// Recording events are wired only if the factory in Init produced a recording manager.
			if (m_RecordingManager != null)
			{
				m_OpenRecordings = m_RecordingManager.OpenRecordings;
				m_OpenRecordings.RecordingClosed += OpenRecordings_RecordingClosed;
				m_RecordingManager.RecordingClosed += m_RecordingManager_RecordingClosed;
				m_RecordingManager.RecordingStarted += RecordingManager_RecordingStarted;
				m_RecordingManager.RemoteStorageLocationChanged += RecordingManager_RemoteStorageLocationChanged;
				Trace.TraceInformation("Initial recording location: '" + m_RecordingManager.RemoteStorageLocation + "'");
				//
				UpdateStorageFlags();
			}

			if (m_GroupAll != null)
			{
				m_GroupAll.StorageActiveChanged += GroupAll_StorageActiveChangedEx;
			}

			m_StorageDeviceProvider = Controls.Disk_Performance.StorageDeviceProvider.Instance;
			if (m_StorageDeviceProvider != null)
			{
				m_StorageDeviceProvider.StorageDevicePerformanceChanged += m_StorageDeviceProvider_StorageDevicePerformanceChanged;
			}

			if (_problemProviderStartClient == null)
				_problemProviderStartClient = new Controls.ProblemProviderStartClient(this);

			// The client is registered with StartManager here and unregistered in Dispose.
			StartManager.Instance.RegisterClient(_problemProviderStartClient);

			_genericRPCController = new GenericRPCController(Perception.RPC_CallbackManager.Instance);
		}

		/// <summary>
		/// Only AutoMergeStorageEnabled and RecordingBlockSize are handled. Changes to the other
		/// recording settings are not pushed to the recording manager until UpdateStorageFlags runs
		/// again.
		/// </summary>
		private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(Properties.Settings.AutoMergeStorageEnabled):
					SetAutoMerge(Properties.Settings.Default.AutoMergeStorageEnabled);
					break;

				case nameof(Properties.Settings.RecordingBlockSize):
					UpdateStorageFlags();
					break;
			}
		}

		private void m_StorageDeviceProvider_StorageDevicePerformanceChanged()
		{
			DiskSpeedOrDriveChanged();
		}

		/// <summary>
		/// Looks up the storage device behind the recording manager's current remote location and
		/// copies its Performance value to the acquisition system's PCDiskSpeed. If no device is
		/// found, the disk speed is left unchanged.
		/// </summary>
		private void DiskSpeedOrDriveChanged()
		{
			if (m_RecordingManager != null)
			{
				var remoteLocation = m_RecordingManager.RemoteStorageLocation;

				var storageDevice = Controls.Disk_Performance.StorageDeviceProvider.Instance.GetStorageDevice(remoteLocation);
				if (storageDevice != null)
					Instance.AcquisitionSystem.PCDiskSpeed = storageDevice.Performance;
			}
		}

		/// <summary>
		/// Disposal comes first, so the old copy jobs and setpoint manager are released before Init
		/// creates new ones. The workbench object is cleared and kept, not replaced.
		/// </summary>
		public void ReInitMembers()
		{
			DisposeMembersInternal();

			m_Workbench.Clear();

			Init();
		}

		/// <summary>
		/// Assigning the field first matters: the Workbench property returns m_Workbench, so
		/// PrimaryWorkbook below already refers to the new workbench.
		/// </summary>
		public void ReInitWorkbench(Workbench NewWorkbench)
		{
			m_Workbench.Dispose();
			m_Workbench = NewWorkbench;

			// Make sure the AutoMerge remains active after the VWB change
			if (m_CopyJobs != null)
				m_CopyJobs.ParentForm = Workbench.PrimaryWorkbook as Form;
			else
			{
				m_CopyJobs = new Perception.Dialogs.CopyJobsClass(Workbench.PrimaryWorkbook as Form, m_RecordingManager.CopyJobs);
				m_AutoMergeHandler.CopyJobsClass = m_CopyJobs;
			}
		}

		/// <summary>
		/// Reads the field once into a local so both checks see the same object, even if another
		/// thread replaces or clears the field meanwhile. An info object counts only when it is
		/// present and reports IsValidInfo.
		/// </summary>
		internal bool ActiveOpenExperimentAvailable()
		{
			var acitveOpenExperiment = m_ActiveOpenExperiment;
			if (acitveOpenExperiment == null)
				return false;

			if (!acitveOpenExperiment.IsValidInfo)
				return false;

			return true;
		}

		/// <summary>
		/// False when there is no active experiment.
		/// </summary>
		internal bool CanSaveExperiment => m_ActiveOpenExperiment?.CanSave ?? false;

		internal bool CanCloseExperiment => ActiveOpenExperimentAvailable();

		/// <summary>
		/// Saves the active opened workbench and changes the hasChangedSinceLastSave property of wb.
		/// </summary>
		public bool SaveActiveOpenExperiment()
		{
			var ao = m_ActiveOpenExperiment;
			if (ao == null)
				return false;

			// Returns false when there is no active experiment; otherwise the result of the
			// overload.
			return SaveActiveOpenExperiment(ao);
		}

		/// <summary>
		/// Saves the active opened workbench under specified ExperimentInfo
		/// </summary>
		internal bool SaveActiveOpenExperiment(ActiveExperimentInfo ActiveOpenExperiment)
		{
			// Returns false when the info is null, when the primary workbook is not a Workbook, or
			// when the info is invalid. It also returns false when SaveInto throws; the exception
			// is reported and swallowed. The workbook is only checked here, and the save itself
			// goes through m_Workbench.
			if (ActiveOpenExperiment == null)
				return false;

			bool bSuccess = false;
			Workbook wb = Workbench.PrimaryWorkbook as Workbook;
			if (wb == null)
				return bSuccess;

			try
			{
				// Daten für das speichern holen
				// Recording soll geschrieben werden ?
				if (!ActiveOpenExperiment.IsValidInfo)
					return bSuccess;

				// Speichern des geladenen Workbenches
				m_Workbench.SaveInto(
					ActiveOpenExperiment.Recording,
					ActiveOpenExperiment.StoreRoot,
					ActiveOpenExperiment.StoreSystem);

				// Workbench erfolgreich gespeichert, flags zurücksetzen
				bSuccess = true;
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}

			return bSuccess;
		}


		/// <summary>
		/// Close active VWB (Experiment)
		/// </summary>
		public void CloseActiveRecording()
		{
			try
			{
				var ao = m_ActiveOpenExperiment;
				if (ao == null)
					return;

				if (!ao.IsValidInfo)
					return;

				// If closing raises RecordingClosed with the reference "Active", the handler
				// clears the info first. CloseActiveOpenExperiment below then finds null and does
				// nothing.
				m_OpenRecordings.CloseRecording(ao.Recording.Filename, "Active");
				CloseActiveOpenExperiment();
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
		}

		public bool BlockedOnPendingAutoMerge()
		{
			return m_AutoMergeHandler.BlockedOnPendingAutoMerge();
		}

		/// <summary>
		/// The field is cleared before the old info is disposed, so no reader can pick up a
		/// disposed object through the field.
		/// </summary>
		private void CloseActiveOpenExperiment()
		{
			var ao = m_ActiveOpenExperiment;
			m_ActiveOpenExperiment = null;

			if (ao != null)
				ao.Dispose();
		}

		/// <summary>
		/// The order matters: the RT formula manager receives the callback manager, and the
		/// recording manager is created before the copy jobs that wrap its CopyJobs. The AutoMerge
		/// handler is linked to the copy jobs last.
		/// </summary>
		private void Init()
		{
			m_ComponentManager = Perception.ComponentManager.Instance;
			m_SheetManager = Perception.SheetManager.Instance;
			m_RPCCallbackManager = Perception.RPC_CallbackManager.Instance;

			m_RTFormulasManager = RTFormulasManager.Instance;
			if (m_RTFormulasManager != null)
			{
				m_RTFormulasManager.SetRPCCallBackManager(m_RPCCallbackManager as IRPC_CallbackManager);
			}

			//Globals initialisieren
			m_AcqSystem = CtrlAcquisitionSystemFactory.Create();
			// When the factory returns null, m_GroupAll keeps its previous value.
			if (m_AcqSystem != null)
			{
				m_GroupAll = m_AcqSystem.Groups.GroupAll;
			}

			m_DataManager = new DataManagerClass();

			m_RecordingManager = RecordingManagerFactory.Create();

			var window = Workbench.PrimaryWorkbook as Form; // Internal AutomationProxy needs a window to synchronize with
			m_CopyJobs = new Perception.Dialogs.CopyJobsClass(window, m_RecordingManager.CopyJobs);

			_setpointsCollectionManager = SetpointData.SetpointsCollectionManager.Instance;
			// The setpoint manager may be missing; Init is called on it only when it exists.
			_setpointsCollectionManager?.Init();

			m_AutoMergeHandler.CopyJobsClass = m_CopyJobs;
		}

		/// <summary>
		/// The sheet and component managers are disposed but their fields are left as they are;
		/// Init assigns them again from their Instance properties. The copy jobs and setpoint
		/// manager are released and set to null.
		/// </summary>
		private void DisposeMembersInternal()
		{
			if (m_SheetManager != null)
				m_SheetManager.Dispose();
			if (m_ComponentManager != null)
				m_ComponentManager.Dispose();
			if (m_CopyJobs != null)
				m_CopyJobs.Dispose();
			m_CopyJobs = null;

			_setpointsCollectionManager?.Cleanup();
			_setpointsCollectionManager = null;
		}

		/// <summary>
		/// Hauptanwendungsmodus schalten
		/// </summary>
		/// <param name="Mode">Der auf zu schaltende Modus</param>
		private void SetUserMode(UserMode Mode)
		{
			var oldMode = m_UserMode;
			m_UserMode = Mode;

			Instance.AcquisitionSystem.UserMode = ConvertUserMode(Mode);

			if (oldMode != m_UserMode)
				FireUserModeChanged(oldMode, m_UserMode);
		}

		/// <summary>
		/// Set the new definer mode, checking if it is allowed
		/// by the security key
		/// </summary>
		/// <param name="definerMode"></param>
		private void SetDefinerMode(bool definerMode)
		{
			// Enabling is only a request: it is replaced by DefinerModeAllowed. For example, with
			// the mode currently off, a request for on and no license: definerMode becomes false,
			// which equals the current value, so the method returns without an event. Turning the
			// mode off always applies and fires the event.
			if (m_bDefinerMode != definerMode)
			{
				if (definerMode)
				{
					definerMode = DefinerModeAllowed;
					if (m_bDefinerMode == definerMode)
						return;
				}
				m_bDefinerMode = definerMode;
				FireDefinerModeChanged();
			}
		}

		/// <summary>
		/// Modus Umwandeln in echte Benutzerlevel
		/// </summary>
		/// <param name="Mode"></param>
		/// <returns></returns>
		private CtrlAcquisitionSystemUserMode ConvertUserMode(UserMode Mode)
		{
			// Normal and Onboard both map to Kiosk; any other UserMode value keeps the Operator
			// default.
			CtrlAcquisitionSystemUserMode nMode = CtrlAcquisitionSystemUserMode.CtrlAcquisitionSystemUserModeOperator;

			switch (Mode)
			{

				case UserMode.Normal: nMode = CtrlAcquisitionSystemUserMode.CtrlAcquisitionSystemUserModeKiosk; break;
				case UserMode.Onboard: nMode = CtrlAcquisitionSystemUserMode.CtrlAcquisitionSystemUserModeKiosk; break;

			}

			return nMode;
		}

		/// <summary>
		/// Update PerformanceProperties if location changed
		/// "c:\x" to "c:\y" or "c:\x" to "\\foo\bar"
		/// but not "c:\x" to "c:\x" or "c:\x\x" to "c:\x"
		/// </summary>
		internal void UpdateStorageLocationPerformanceIfRequired()
		{
			var recordingDirectory = m_RecordingManager.RemoteStorageLocation;
			UpdateStorageLocationPerformanceIfRequired(recordingDirectory);
		}

		/// <summary>
		/// Does nothing if there is no storage device provider or no device for the location. A
		/// device whose Performance is still NaN, meaning not yet measured, is tested first, and
		/// its value is then copied to the acquisition system. The location itself is not compared
		/// with the previous one.
		/// </summary>
		private void UpdateStorageLocationPerformanceIfRequired(string Location)
		{
			if (Controls.Disk_Performance.StorageDeviceProvider.Instance == null)
				return;

			var storageDevice = Controls.Disk_Performance.StorageDeviceProvider.Instance.GetStorageDevice(Location);
			if (storageDevice == null)
				return;

			if (double.IsNaN(storageDevice.Performance))
				storageDevice.DoPerformanceTest(Location);

			DiskSpeedOrDriveChanged();
		}

		private void GroupAll_StorageActiveChangedEx(object sender, bool newVal)
		{
			// When storage becomes active, a recovery file is written, unless a pending recovery
			// already exists. When storage becomes inactive, the recovery file is removed.
			if (newVal)
			{
				if (Instance.InternalWorkbench.Recoverer.RecoveryRequired)
					return; // not empty, maybe another (old) recording was the last recording
				Instance.InternalWorkbench.Recoverer.MakeRecoveryFile();
			}
			else
			{
				Instance.InternalWorkbench.Recoverer.RemoveRecoveryFile();
			}
		}

		private void OpenRecordings_RecordingClosed(object sender, string Name, string ReferenceName)
		{
			// Closures reported by the open-recordings list and by the recording manager go
			// through the same handler.
			m_RecordingManager_RecordingClosed(sender, Name, ReferenceName);
		}

		/// <summary>
		/// The comparison ignores case, so the reference "Active" used in CloseActiveRecording
		/// matches. Any other reference name leaves the active experiment untouched.
		/// </summary>
		private void m_RecordingManager_RecordingClosed(object sender, String Name, String ReferenceName)
		{
			// Umsetzen das nur wenn Active Recording geschlossen wird
			if (String.Compare(ReferenceName, "active", true) != 0)
				return;

			CloseActiveOpenExperiment();
		}

		internal void ExperimentLoaded()
		{
			RmOpenRecording oor = null;
			if (m_OpenRecordings != null)
				oor = m_OpenRecordings.ActiveRecording;

			// Without an active recording, the previous experiment info is kept as it is.
			if (oor == null)
				return;

			// Actve Experiment infos anpassen
			var ao = m_ActiveOpenExperiment;
			m_ActiveOpenExperiment = null;
			if (ao != null)
				ao.Dispose();
			// The old info is disposed and the field is cleared before the new info is built from
			// the active recording's interface.
			m_ActiveOpenExperiment = new ActiveExperimentInfo(oor.RecordingInterface as IRecording);
		}

		private void RecordingManager_RemoteStorageLocationChanged(object sender, String OldLocation, String NewLocation)
		{
			var ACMode = AcquisitionSystem.IntegratedSystemType;
			// An integrated node system skips the update when the old location is null or empty.
			// Every other change re-measures the new location if needed and updates the disk
			// speed.
			if (ACMode == CtrlIntegratedSystemType.CtrlIntegratedSystemNode && String.IsNullOrEmpty(OldLocation))
				return;

			UpdateStorageLocationPerformanceIfRequired(NewLocation);
		}

		private void SaveVwbIntoRecording(object Recording, object RootStorage, object SystemStorage)
		{
			// Any previous experiment info is closed before the new one is built from the started
			// recording and its root and system storages and then saved into them.
			CloseActiveOpenExperiment();

			ActiveExperimentInfo aei; m_ActiveOpenExperiment = aei = new ActiveExperimentInfo(
				Recording as IRecording, RootStorage as Perception.NSS.INSSStorage, SystemStorage as Perception.NSS.INSSStorage);
			SaveActiveOpenExperiment(aei);
		}


		private void RecordingManager_RecordingStarted(object sender, object Recording, object RootStorage,
			object SystemStorage)
		{
			// Block gestartet, umsetzen wird unterbunden
			object objID = new object();
			Common.ProgramProvider.UpdateThreadCulture();
			Common.StartManager.Instance.Block(objID, Perception.Properties.Resources.IDS_SAVING_WORKBENCH);

			// The save runs on its own UI thread, and StartManager stays blocked until the save
			// has finished.
			var thread = Common.PerceptionThread.CreateUIThread(
				() =>
				{
					SaveVwbIntoRecording(Recording, RootStorage, SystemStorage);

					// Block entfernen
					Common.StartManager.Instance.Unblock(objID);
				}, "Thread_SavingVWB");

			// As a background thread it does not keep the process alive, and it runs at
			// above-normal priority.
			thread.IsBackground = true;
			thread.Priority = ThreadPriority.AboveNormal;
			thread.Start();
		}

		#region IPerceptionKernel Members

		public IComponentManager ComponentManager
		{
			get { return m_ComponentManager; }
		}

		public ISheetManager SheetManager
		{
			get { return m_SheetManager; }
		}

		public IWorkbench Workbench
		{
			get { return m_Workbench; }
		}

		public IExperiment Experiment
		{
			get { return Perception.Experiment.Instance; }
		}

		/// <summary>
		/// Settings are served by this object itself through ISettings.
		/// </summary>
		public ISettings ApplicationSettings
		{
			get { return this; }
		}

		public CultureInfo UICulture => ProgramCulture.UICulture;

		#endregion

		#region IResetPerceptionKernel

		/// <summary>
		/// Registrieren eines Objektes das auf Resetsignale reagiert
		/// </summary>
		/// <param name="resetCallback"></param>
		public void RegisterResetCallback(IResetCallback resetCallback)
		{
			lock (m_LockResetCallbackList)
			{
				if (m_lstResetCallback.Contains(resetCallback))
					return;

				m_lstResetCallback.Add(resetCallback);
			}
		}

		/// <summary>
		/// Entfernen eines Objektes das auf Resetsignale reagiert
		/// </summary>
		/// <param name="resetCallback"></param>
		/// <returns></returns>
		public bool UnregisterResetCallback(IResetCallback resetCallback)
		{
			lock (m_LockResetCallbackList)
			{
				return m_lstResetCallback.Remove(resetCallback);
			}
		}

		/// <summary>
		/// Works on a copy of the list, so callbacks may register or unregister during the loop. A
		/// callback that throws is collected, its exception is swallowed, and the remaining
		/// callbacks are still called. Collected callbacks are unregistered after the loop, so they
		/// get no later reset signals.
		/// </summary>
		private void CallResetCallbacks(Action<IResetCallback> methodToCall)
		{
			ReadOnlyCollection<IResetCallback> rLst =
				new ReadOnlyCollection<IResetCallback>(
				new List<IResetCallback>(m_lstResetCallback));

			List<IResetCallback> removeList = new List<IResetCallback>();
			foreach (IResetCallback reset in rLst)
			{
				try
				{
					methodToCall(reset);
					continue;
				}
				catch
				{
					// in case of a problem, stop the reload until we have no reset callbacks
					removeList.Add(reset);
				}
			}

			foreach (IResetCallback reset in removeList)
			{
				UnregisterResetCallback(reset);
			}
		}

		#region IResetPerceptionKernel Members

		internal void PreReset()
		{
			// Calls PreReset on each registered callback through CallResetCallbacks.
			Action<IResetCallback> prere = x => x.PreReset();
			CallResetCallbacks(prere);
		}

		internal void PostReset()
		{
			Action<IResetCallback> postre = x => x.PostReset();
			CallResetCallbacks(postre);
		}
		#endregion

		#endregion


		/// <summary>
		/// destructor called by finalizer only... new C# syntax
		/// </summary>
		~GlobalManager()
		{
			Dispose(false);
		}

		/// <summary>
		/// Release all managed resources.
		/// </summary>
		public void Dispose()
		{
			// public dispose, e.g. from MPMonitor Restart server
			Dispose(true /* IsDisposing*/ );
			// Suppresses finalization because Dispose(true) has already released everything.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Release all managed resources and unmanaged resources.
		/// </summary>
		/// <param name="IsDisposing">Set to true if Dispose is called explicitly and all managed
		/// and unmanaged resources have to be released. Set to false if called from
		/// the finalizer and all unmanaged resources have to be released.</param>
		protected virtual void Dispose(bool IsDisposing)
		{
			// The handler is removed before the disposed check, so it is detached on every call,
			// including the finalizer call.
			Properties.Settings.Default.PropertyChanged -= Settings_PropertyChanged;

			if (m_bAlreadyDisposed)
				return;

			if (IsDisposing)
			{
				// The active recording and the other recordings are closed first, and the hardware
				// is then disconnected, waiting until storage stops. Failures in the disconnect
				// are reported, and shutdown continues.
				CloseActiveRecording();
				Misc.CloseRecordings();

				// Disconnect hardware before closing workbench, because workbench may still access RPC_Callbacks
				try
				{
					bool bWaitForDataUntilStorageStops = true;
					Misc.DisconnectHardware(bWaitForDataUntilStorageStops, Perception.Properties.Resources.IDS_MSG_SHUTDOWN_DISCONNECT_HARDWARE);
				}
				catch (Exception ex)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				}


				if (m_AutoMergeHandler != null)
					m_AutoMergeHandler.Dispose();

				if (m_Workbench != null)
					m_Workbench.Dispose();
				m_Workbench = null;

				_genericRPCController?.Dispose();

				m_RpcServer.Dispose();
				m_CopyJobs.Dispose();
				m_RpcServer = null;
				m_CopyJobs = null;

				StartManager.Instance.UnregisterClient(_problemProviderStartClient);

				// Removes entries one at a time; each removal takes the list lock.
				while (m_lstResetCallback.Count > 0)
					UnregisterResetCallback(m_lstResetCallback[0]);

				m_OpenRecordings.RecordingClosed -= OpenRecordings_RecordingClosed;

				m_RecordingManager.RecordingClosed -= m_RecordingManager_RecordingClosed;
				m_RecordingManager.RecordingStarted -= RecordingManager_RecordingStarted;
				m_RecordingManager.RemoteStorageLocationChanged -= RecordingManager_RemoteStorageLocationChanged;

				if (m_GroupAll != null)
				{
					m_GroupAll.StorageActiveChanged -= GroupAll_StorageActiveChangedEx;
				}

				if (m_StorageDeviceProvider != null)
				{
					m_StorageDeviceProvider.StorageDevicePerformanceChanged -= m_StorageDeviceProvider_StorageDevicePerformanceChanged;
				}
			}

			// From here on, the steps run for both explicit disposal and finalization.
			if (m_AcqSystem != null)
			{
				m_AcqSystem.Dispose();
			}

			if (m_RecordingManager != null)
			{
				m_RecordingManager.Dispose();
			}

			_setpointsCollectionManager?.Dispose();
			_setpointsCollectionManager = null;

			// Teardown runs, when the data manager supports it, before the COM object is released.
			ITearDown td = m_DataManager as ITearDown;
			if (td != null)
				td.TearDown();
			Misc.ReleaseComObject(m_DataManager);

			// Mark unmanaged object for GC deferred on main thread
			m_AcqSystem = null;
			m_GroupAll = null;
			m_DataManager = null;

			m_RecordingManager = null;
			m_RPCCallbackManager = null;

			if (m_RTFormulasManager != null)
			{
				m_RTFormulasManager.Dispose();
				m_RTFormulasManager = null;
			}

			// Set last, so a second call returns early after detaching the settings handler again.
			m_bAlreadyDisposed = true;
		}


		#region IManagement Members
		/// <summary>
		/// Gibt einen Typgebundenen Manager zurück. Über den Typ entscheidet der konkrete Manager.
		/// </summary>
		/// <typeparam name="T">Interface des Managers</typeparam>
		/// <param name="eManager">Managertyp</param>
		/// <returns></returns>
		public T GetManager<T>(ManagerInterfaceType eManager)
			where T : class
		{
			// Returns the manager for the given type cast with "as". An unmatched enum value or a
			// T the manager does not implement yields null.
			switch (eManager)
			{
				case ManagerInterfaceType.AutomationInterface:

					return Perception.Processing.AutomationProcess.Instance as T;
				case ManagerInterfaceType.ComponentInterface:

					return m_ComponentManager as T;

				case ManagerInterfaceType.SheetInterface:

					return m_SheetManager as T;
				default:
					break;
			}

			return null;
		}
		#endregion

		#region globaldata.code.cs

		/// <summary>
		/// Each getter below reads one application setting by name and supplies the value shown as
		/// a default.
		/// </summary>
		internal bool GetSingleFileRecording()
			=> Properties.Settings.Default.TryGetSetting(nameof(Properties.Settings.SingleFileRecording), true);
		internal bool GetSplitRecording()
			=> Properties.Settings.Default.TryGetSetting(nameof(Properties.Settings.SplitRecording), false);

		internal bool GetUseRollover()
		=> Properties.Settings.Default.TryGetSetting(nameof(Properties.Settings.UseContinuousRollover), false);

		internal bool GetSuspendAtStart()
		=> Properties.Settings.Default.TryGetSetting(nameof(Properties.Settings.SuspendStorageAtStart), false);

		internal bool GetStoreSettings()
		=> Properties.Settings.Default.TryGetSetting(nameof(Properties.Settings.StoreSettings), false);

		internal int GetContinuousRollover()
		=> Properties.Settings.Default.TryGetSetting(nameof(Properties.Settings.RolloverInSeconds), 10);

		/// <summary>
		/// 65536 bytes is the default block size; UpdateStorageFlags encodes it as cleared
		/// block-size bits.
		/// </summary>
		internal int GetRecordingBlockSize()
		=> Properties.Settings.Default.TryGetSetting(nameof(Properties.Settings.RecordingBlockSize), 65536);

		/// <summary>
		/// Update storage flags for global recording manager.
		/// </summary>
		internal void UpdateStorageFlags()
		{
			if (RecordingManager == null)
				return;

			// Starts from the recording manager's current options and sets or clears each managed
			// flag, so unmanaged bits are kept.
			RMRecordingOptionFlags fStorage = RecordingManager.CreateRecordingOptions;

			if (GetSingleFileRecording())
			{
				fStorage |= RMRecordingOptionFlags.CreateSingleFile;
			}
			else
			{
				fStorage &= ~RMRecordingOptionFlags.CreateSingleFile;
			}

			if (GetSplitRecording())
			{
				// With split recording, rollover sets both continuous flags and no rollover clears
				// them, and CreateCont is set in either case. Without split recording, both
				// continuous flags are cleared and CreateCont is left as it was.
				if (GetUseRollover())
				{
					fStorage |= RMRecordingOptionFlags.ContSingle
						| RMRecordingOptionFlags.ContContinuous;
				}
				else
				{
					fStorage &= ~(RMRecordingOptionFlags.ContContinuous |
						RMRecordingOptionFlags.ContSingle);
				}

				fStorage |= RMRecordingOptionFlags.CreateCont;
			}
			else
			{
				// Not supported any more
				fStorage &= ~(RMRecordingOptionFlags.ContContinuous |
							  RMRecordingOptionFlags.ContSingle);
			}

			if (GetSuspendAtStart())
			{
				fStorage |= RMRecordingOptionFlags.StartSuspended;
			}
			else
			{
				fStorage &= ~RMRecordingOptionFlags.StartSuspended;
			}

			if (GetStoreSettings())
			{
				fStorage |= RMRecordingOptionFlags.SaveSettings;
			}
			else
			{
				fStorage &= ~RMRecordingOptionFlags.SaveSettings;
			}

			// Inverse Get/Setting because of blockSize handling...
			Int32 blockSizeInBytes = GetRecordingBlockSize();

			// The mask covers bits 10 to 15, so only multiples of 1024 up to 64512 fit. For
			// example, 16384 (0x4000) is stored as it is, and 1500 (0x5DC) masks down to 1024.
			// 65536 and 131072 both leave the bits clear, the same as the default.
			const int blockSizeMask = 0x0000FC00;// 1111 1100  0000 0000
			fStorage &= (RMRecordingOptionFlags)~blockSizeMask; // clear up the bits we want to set.

			if (blockSizeInBytes != 65536)
			{
				fStorage |= (RMRecordingOptionFlags)(blockSizeInBytes & blockSizeMask);
			}

			RecordingManager.CreateRecordingOptions = fStorage;
			// The rollover time in seconds is written separately from the option flags, with a
			// default of 10.
			RecordingManager.ContinuousRollover = GetContinuousRollover();
		}

		internal void SetAutoMerge(bool autoMerge)
		{
			// Called when the AutoMergeStorageEnabled setting changes: the handler checks its
			// mainframe folders and then subscribers receive the new value.
			m_AutoMergeHandler.CheckForMainframeFolders();
			AutoMergeSettingChanged?.Invoke(this, autoMerge);
		}

		#endregion

		#region NEW ISettings Session

		public ApplicationSettingsBase Settings
		{
			get
			{
				return Properties.Settings.Default;
			}
		}
		/// <summary>
		/// Always null, so callers of this property must handle a missing control map.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, ISettingsControl> SettingControls
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region ApplicationMode

		internal static ApplicationMode ApplicationMode
		{
			get
			{
				// Stored per process as an environment variable. A missing or non-numeric value
				// makes TryParse leave 0, which gives (ApplicationMode)0; the setter writes the
				// enum's integer value as text.
				string lEnvVal = Environment.GetEnvironmentVariable("PERCEPTION_APPLICATION_MODE", EnvironmentVariableTarget.Process);
				int nVal = 0;
				int.TryParse(lEnvVal, out nVal);
				return (ApplicationMode)nVal;
			}
			set
			{
				Environment.SetEnvironmentVariable("PERCEPTION_APPLICATION_MODE", ((Int32)value).ToString(), EnvironmentVariableTarget.Process);
			}
		}
		#endregion

		#region ExternalObjectMngr
		private IPerceptionObjectManager m_ExternalObjectManager;

		public IPerceptionObjectManager ExternalObjectManager
		{
			get
			{
				return m_ExternalObjectManager;
			}
			set
			{
				// The change event fires only when a different reference is assigned.
				if (m_ExternalObjectManager == value)
					return;

				m_ExternalObjectManager = value;
				if (ExternalObjectManagerChanged != null) ExternalObjectManagerChanged(this, EventArgs.Empty);
			}
		}
		#endregion

		#region IRPC_CallbackManager

		public IRPC_CallbackManager RPC_CallbackManager => m_RPCCallbackManager;

		/// <summary>
		/// Resolved once on first read from the security key: true if either enterprise package
		/// option is allowed. Later key changes are not seen.
		/// </summary>
		private bool? m_bMacrosAllowed;
		public bool MacrosAllowed
		{
			get
			{
				if (!m_bMacrosAllowed.HasValue)
				{
					bool bIsOptionAllowed = SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageEnterprise);

					bIsOptionAllowed |=
						SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageViewerEnterprise);

					m_bMacrosAllowed = bIsOptionAllowed;
				}

				return m_bMacrosAllowed.Value;
			}
		}

		/// <summary>
		/// Cached in the same way as m_bMacrosAllowed and used by SetDefinerMode to limit enabling.
		/// </summary>
		private bool? m_bDefinerModeAllowed;
		public bool DefinerModeAllowed
		{
			get
			{
				if (!m_bDefinerModeAllowed.HasValue)
				{
					bool bIsOptionAllowed = SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageEnterprise);

					bIsOptionAllowed |=
						SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageViewerEnterprise);

					m_bDefinerModeAllowed = bIsOptionAllowed;
				}

				return m_bDefinerModeAllowed.Value;
			}
		}

		#endregion

		#region IRestrictionsManager

		public IRestrictionsManager RestrictionsManager => PerceptionObjectManager.Instance.RestrictionsObjectManager;

		public bool DefinerMode
		{
			get => m_bDefinerMode;
			// Writes go through SetDefinerMode, so enabling is checked against DefinerModeAllowed
			// and the change event is raised only on an actual change.
			internal set => SetDefinerMode(value);
		}

		/// <summary>
		/// Fire the DefinerMode changed event. Simple but necessary because the event cannot be publicly raised
		/// other than by calling FireDefinerModeChanged().
		/// </summary>
		public void FireDefinerModeChanged()
		{
			DefinerModeChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		public AutoMergeHandler AutoMergeHandler => m_AutoMergeHandler;


		public event UserModeChangeDelegate UserModeChanged;
		public event EventHandler ExternalObjectManagerChanged;
		public event EventHandler DefinerModeChanged;
		public event EventHandler<bool> AutoMergeSettingChanged;
	}

}
