/*
 * Merges recordings from several acquisition mainframes into one file when auto-merge is on,
 * meaning the AutoMergeStorageEnabled setting is set and the recording disk location is a
 * mainframe server or client. When a recording starts, its local start-time stamp is stored under
 * its file name, and the destination folder is read from settings. Matching recordings that appear
 * in hooked mainframe archive folders are queued in _copyQueue. When the active recording closes,
 * they move into _recordingsToMerge and are copied in the background into a temporary folder, with
 * retries. When every file is copied, the local recording and the copies are merged. The user is
 * then told the outcome, and the pending state and temporary files are removed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Dialogs;
using Perception.Interfaces;
using Perception.ILO.Engine;
using Perception.RPC_Callback;
using Perception.Properties;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using PerceptionCommon;
using RecordingInterface;

namespace Perception.AutoMerge
{
    /// <summary>
    /// Registered as an RPC generic item and also registers itself with the callback manager it is
    /// given, so the last merge status can be read through the "AutoMerge" topic.
    /// </summary>
    [RPCGenericItem("AutoMerge", typeof(AutoMergeHandler))]
    internal class AutoMergeHandler: IDisposable, IRPC_GenericCallbackHandler
    {
        /// <summary>
        /// Raised on every status change with the recording name, the new status and the stored
        /// start-time stamp. It can be raised from the merge thread or from merger callbacks, so
        /// handlers should not assume they run on a particular thread.
        /// </summary>
        public event EventHandler<AutoMergeStatusEventArgs> AutoMergeStatusChanged;

        /// <summary>
        /// Recordings reported by a mainframe folder whose names did not match the active
        /// recording. They wait here until a later RecordingOpened event lets them be matched.
        /// Access is guarded by m_Lock.
        /// </summary>
        private readonly List<RmRecording> m_AddedRecordings = new List<RmRecording>();
        private readonly object m_Lock = new object();
        /// <summary>
        /// Outer key is (mainframe name, recording name); inner key is the copied file name. Each
        /// entry holds the source recording, its copy state and the number of retries used so far.
        /// All entries that share a recording name across mainframes make up one merge.
        /// </summary>
        private readonly ConcurrentDictionary<(string, string), ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)>> _recordingsToMerge = new ConcurrentDictionary<(string, string), ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)>>();
        /// <summary>
        /// Holds matched recordings until the active recording is closed. Nothing is copied while
        /// the acquisition still writes.
        /// </summary>
        private readonly ConcurrentQueue<KeyValuePair<(string, string), RmRecording>> _copyQueue = new ConcurrentQueue<KeyValuePair<(string, string), RmRecording>>();
        /// <summary>
        /// Maps a recording file name to its local start stamp. A key being present marks that
        /// recording as having a merge pending. The stamp also forms part of the temporary folder
        /// name and the merged file name.
        /// </summary>
        private readonly Dictionary<string, string> _recordingTimes = new Dictionary<string, string>();

        private IRPC_GenericCallbackManager _callbackManager = null;

        private RecordingManager m_RecordingManager = null;
        private RmOpenRecordings m_OpenRecordings;
        private CtrlAcquisitionSystem m_AcqSystem = null;
        private CtrlGroup m_GroupAll = null;
        private Perception.ILO.Engine.Interfaces.IAcquisitionRecordingSetup m_RecSetup = null;
        private CopyJobsClass m_CopyJobs = null;
        /// <summary>
        /// Set each time an auto-merge recording starts. Both the temporary merge folder and the
        /// merged output file are built under it.
        /// </summary>
        private string _autoMergeDestinationFolder = null;
        private List<RmArchiveFolder> _hookedArchiveFolders = new List<RmArchiveFolder>();
        private bool _disposedValue = false;
        private AutoMergeStatus _status = AutoMergeStatus.None;
        /// <summary>
        /// Subscribes only to sources that the factories return as non-null. RecordingClosed is
        /// hooked both on the open-recordings list and on the manager, so the close handler can run
        /// twice for one close. By the second call the queue is normally empty, so it does nothing.
        /// </summary>
        public AutoMergeHandler(IRPC_GenericCallbackManager callbackManager)
        {
            _callbackManager = callbackManager;
            _callbackManager?.RegisterHandler(this);

            m_RecordingManager = RecordingManagerFactory.Create();
            if(m_RecordingManager is not null)
            {
                m_OpenRecordings = m_RecordingManager.OpenRecordings;
                m_OpenRecordings.RecordingOpened += OpenRecordings_RecordingOpened;
                m_OpenRecordings.RecordingClosed += OpenRecordings_RecordingClosed;
                m_RecordingManager.RecordingClosed += OpenRecordings_RecordingClosed;
                m_RecordingManager.RecordingStarted += RecordingManager_RecordingStarted;
            }

            m_AcqSystem = CtrlAcquisitionSystemFactory.Create();
            if (m_AcqSystem is not null)
            {
                m_AcqSystem.MainFrames.MainFrameConnected += MainFrames_MainFrameConnectionChanged;
                m_AcqSystem.MainFrames.MainFrameDisconnected += MainFrames_MainFrameConnectionChanged;

                m_RecSetup = m_AcqSystem.AcquisitionSetup?.RecordingSetup;
                if(m_RecSetup is not null)
                    m_RecSetup.PropertyChanged += RecordingSetup_PropertyChanged;

                m_GroupAll = m_AcqSystem.Groups.GroupAll;
                if(m_GroupAll is not null)
                    m_GroupAll.StorageActiveChanged += GroupAll_StorageActiveChanged;

            }
        }

        /// <summary>
        /// Runs its body only once, guarded by _disposedValue. It detaches every handler attached
        /// in the constructor, the hooked archive folders and the copy-job handler, so this object
        /// no longer receives events.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if(m_OpenRecordings is not null)
                    {
                        m_OpenRecordings.RecordingOpened -= OpenRecordings_RecordingOpened;
                        m_OpenRecordings.RecordingClosed -= OpenRecordings_RecordingClosed;
                    }
                    m_OpenRecordings = null;
                    UnhookFolders();

                    if(m_RecordingManager is not null) {
                        m_RecordingManager.RecordingClosed -= OpenRecordings_RecordingClosed;
                        m_RecordingManager.RecordingStarted -= RecordingManager_RecordingStarted;
                    }
                    m_RecordingManager = null;

                    if(m_AcqSystem is not null)
                    {
                        m_AcqSystem.MainFrames.MainFrameConnected -= MainFrames_MainFrameConnectionChanged;
                        m_AcqSystem.MainFrames.MainFrameDisconnected -= MainFrames_MainFrameConnectionChanged;
                    }
                    m_AcqSystem = null;

                    if(m_RecSetup is not null)
                        m_RecSetup.PropertyChanged -= RecordingSetup_PropertyChanged;

                    m_RecSetup = null;

                    if(m_GroupAll is not null)
                        m_GroupAll.StorageActiveChanged -= GroupAll_StorageActiveChanged;

                    m_GroupAll = null;

                    if (m_CopyJobs is not null)
                        m_CopyJobs.CopyFinished -= CopyJobs_CopyFinished;
                    m_CopyJobs = null;

                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Explicit implementation, so disposal happens only through an IDisposable reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The setter moves the CopyFinished subscription from the old instance to the new one, so
        /// that only one copy-job source reports finished copies to this handler.
        /// </summary>
        internal CopyJobsClass CopyJobsClass
        {
            get { return m_CopyJobs; }
            set {
                if(m_CopyJobs is not null)
                {
                    m_CopyJobs.CopyFinished -= CopyJobs_CopyFinished;
                }
                m_CopyJobs = value;
                if (m_CopyJobs is not null)
                {
                    m_CopyJobs.CopyFinished += CopyJobs_CopyFinished;
                }
            }
        }

        /// <summary>
        /// True while the active recording's file name still has a start stamp. That means it was
        /// started with auto-merge enabled and has not yet been merged or released.
        /// </summary>
        internal bool AutoMergePending
        {
            get
            {
                IRecording recording = RecordingHelper.GetActiveRecording();
                if (recording is null)
                    return false;

                return _recordingTimes.ContainsKey(Path.GetFileName(recording.Filename));
            }
        }

        #region Command functions
        /// <summary>
        /// Returns the enum name of the last status set by FireAutoMergeStatusChanged, or None
        /// before any status has been set.
        /// </summary>
        [RPCGeneric(RPCMethodType.Get)]
        RPC_CallbackResult GetStatus(out string result)
        {
            result = _status.ToString();

            return RPC_CallbackResult.Succeeded;
        }
        #endregion
        #region IRPC_GenericCallbackHandler Members
        string IRPC_GenericCallbackHandler.Topic
        {
            get { return "AutoMerge"; }
        }

        /// <summary>
        /// Only the attribute-marked Get method is offered. Plain commands and requests throw
        /// NotSupportedException.
        /// </summary>
        PerceptionCommon.RPC_CallbackResult IRPC_GenericCallbackHandler.ExecuteCommand(string item, string command)
        {
            throw new NotSupportedException();
        }

        PerceptionCommon.RPC_CallbackResult IRPC_GenericCallbackHandler.ExecuteRequest(string item, string request, out string result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Every item name resolves to this same handler.
        /// </summary>
        IRPC_GenericCallbackHandler IRPC_GenericCallbackHandler.GetItem(string item)
        {
            return this;
        }
        #endregion

        /// <summary>
        /// Acts only when storage turns off (newVal false). It prepares the local part of the
        /// merge: it saves the workbench and the setpoints into the recording's file in the current
        /// recording folder. That same path is later added first to the merge file list.
        /// </summary>
        private void GroupAll_StorageActiveChanged(object sender, bool newVal)
        {
            if (newVal == false)
            {
                bool enabled = CanAutoMerge();
                bool immedClose = Properties.Settings.Default.TryGetSetting<bool>("AutoMergeImmediately", false);
                if (enabled)
                {
                    IRecording activeRecording = RecordingHelper.GetActiveRecording();
                    if (activeRecording == null)
                        return;
                    string recordingName = Path.GetFileName(activeRecording.Filename);
                    var prog = ProgramProvider.Program;
                    var outLocation = GetLocalRecordingName(recordingName);
                    if (!string.IsNullOrEmpty(outLocation))
                    {
                        prog.Workbench.SaveInto(outLocation);
                    }
                    // write the setpoints of the current recording
                    IReadOnlyList<ISetpoints> activeSetpoints = ((ISetpointsCollection)SetpointsCollectionManager.Instance.ActiveRecordingSetpointsCollection)?.Setpoints;
                    // The setpoints are copied into a new list before writing, because cloning
                    // during the write might change the collection being enumerated.
                    if (activeSetpoints != null)
                    {
                        // make a list because cloning might change the list!
                        IReadOnlyList<ISetpoints> setpoints = new List<ISetpoints>(activeSetpoints);
                        foreach (ISetpoints sp in setpoints)
                        {
                            SetpointsWriter.SaveToNSSFile(outLocation, sp.Name, sp.StartTimeUtc, sp.Setpoints);
                        }
                    }
                    if (immedClose && (activeRecording != null))
                    {

                        // With AutoMergeImmediately set, the active recording is closed after a
                        // 4-second delay on a task-pool thread. The close raises RecordingClosed,
                        // which starts the copying.
                        Task.Delay(4000).ContinueWith(t =>
                        {
                            m_OpenRecordings.CloseRecording(activeRecording.Filename, "Active");
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Ignored unless auto-merge is possible. Any old stamp for the same name is removed first,
        /// so a restarted recording gets a fresh one.
        /// </summary>
        private void RecordingManager_RecordingStarted(object sender, object Recording, object RootStorage, object SystemStorage)
        {
            if (!CanAutoMerge())
                return;

            IRecording recording = (IRecording)Recording;
            if (recording is null)
                return;

            string name = Path.GetFileName(recording.Filename);
            if (_recordingTimes.ContainsKey(name))
                _recordingTimes.Remove(name);

            // The recording time comes as year, 1-based day of year and seconds in the day. Day 1
            // with 90 seconds gives 00:01:30 on the first of January.
            recording.GetUTCTime(out int year, out int day, out double seconds);

            DateTime startTime = new DateTime(year, 1, 1);
            startTime = startTime.AddDays(day - 1);
            startTime = startTime.AddSeconds(seconds);

            // The DateTime is built with unspecified kind, which ToLocalTime treats as UTC. The
            // sortable "s" format has its colons replaced by dots, giving yyyy-MM-ddTHH.mm.ss, so
            // the stamp can be used in file and folder names.
            _recordingTimes[name] = startTime.ToLocalTime().ToString("s").Replace(":", ".");

            // UseCurrentPerceptionStorage picks CurrentPerceptionStorage; otherwise
            // UserSelectedStorage is used. Either falls back to an empty string.
            _autoMergeDestinationFolder = Properties.Settings.Default.TryGetSetting<bool>("UseCurrentPerceptionStorage", false) ? Properties.Settings.Default.TryGetSetting<string>("CurrentPerceptionStorage", "") : Properties.Settings.Default.TryGetSetting<string>("UserSelectedStorage", "");
        }

        /// <summary>
        /// Retries every parked recording, because a newly opened recording may now be the active
        /// one it matches. The loop walks a copy of the list, since matched items are removed
        /// inside it. HandleNewRecording takes m_Lock again when it re-parks a recording, which
        /// works because Monitor locks are re-entrant.
        /// </summary>
        private void OpenRecordings_RecordingOpened(object sender, string Name, string ReferenceName)
        {
            lock (m_Lock)
            {
                foreach (RmRecording recording in m_AddedRecordings.ToList())
                {
                    bool ret = HandleNewRecording(recording);
                    if (ret == true)
                        m_AddedRecordings.Remove(recording);
                }
            }
        }
        /// <summary>
        /// Only closing the recording with reference name "active" (any case) starts copying. It
        /// also needs a stored stamp for that file and at least one queued copy.
        /// </summary>
        private void OpenRecordings_RecordingClosed(object sender, string Name, string ReferenceName)
        {
            if (string.Compare(ReferenceName, "active", ignoreCase:true) != 0)
                return;

            bool inList = _recordingTimes.ContainsKey(Path.GetFileName(Name));

            if (inList && _copyQueue.Any())
            {
                // Copying is set up on a separate background thread, so the close event returns at
                // once.
                var thread = PerceptionThread.CreateUIThread(() => {
                    FireAutoMergeStatusChanged(AutoMergeStatus.Merging, Name);
                    List<KeyValuePair<(string, string), RmRecording>> dequeList = new List<KeyValuePair<(string, string), RmRecording>>();
                    while (_copyQueue.TryDequeue(out KeyValuePair<(string, string), RmRecording> copyJob ))
                    {
                        ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)> newConcurrentDictionary = new ConcurrentDictionary<string, (RmRecording, CopyStatus, int)>
                        {
                            [copyJob.Value.Name] = (copyJob.Value, CopyStatus.Unprocessed, 0)
                        };
                        // A new (mainframe, recording) key gets a fresh inner dictionary. An
                        // existing key gets the file added as Unprocessed, but a file name that is
                        // already present keeps its current entry with the same status and retry
                        // count.
                        _recordingsToMerge.AddOrUpdate(copyJob.Key, newConcurrentDictionary, (recordingName, existingList) =>
                        {
                            existingList.AddOrUpdate(copyJob.Value.Name, (copyJob.Value, CopyStatus.Unprocessed, 0), (string fileName, (RmRecording Recording, CopyStatus Status, int RetryCount) existingRecording) => 
                            {
                                // If the filename already exists, just return the existing recording
                                return existingRecording;
                            });

                            return existingList;
                        });

                        dequeList.Add(copyJob);
                    }

                    // Copies start only after the whole queue is registered. If one copy finished
                    // while others were not yet registered, CheckIfAllFilesCopied would find
                    // nothing unprocessed and start the merge with files missing.
                    foreach (KeyValuePair<(string, string), RmRecording> job in dequeList)
                    {
                        StartCopy(job.Key.Item1, job.Value.Name, job.Key.Item2, job.Value.GetArchiveFolder());
                    }
                }, "Thread_StartAutoMerge");
                thread.IsBackground = true;
                thread.Priority = ThreadPriority.Normal;
                thread.Start();
            }
        }

        /// <summary>
        /// The set of archive folders can change when a mainframe connects or disconnects, so the
        /// folder hooks are rebuilt.
        /// </summary>
        private void MainFrames_MainFrameConnectionChanged(object sender, CtrlMainFrame MainFrame)
        {
            CheckForMainframeFolders();
        }

        /// <summary>
        /// Only a change of DiskLocation matters, since it decides both CanAutoMerge and which
        /// folders are hooked.
        /// </summary>
        private void RecordingSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DiskLocation":
                    CheckForMainframeFolders();
                    break;
            }
        }

        /// <summary>
        /// Only background jobs are handled, which are the kind StartCopy creates. Passing retry
        /// true lets a missing file be copied again.
        /// </summary>
        private void CopyJobs_CopyFinished(object sender, RmCopyJob copyJob)
        {
            if (copyJob.Background == false)
                return;

            HandleCopyFinished(copyJob.SourceName, copyJob.RecordingName, copyJob.SourceLocation, copyJob.DestinationLocation, true);

            CopyJobClass.CheckAndWarnMultiFile(copyJob);
        }

        /// <summary>
        /// Raised by a hooked mainframe folder. The return value is not needed here, because a
        /// non-matching recording parks itself.
        /// </summary>
        private void Folder_RecordingAdded(object sender, RmRecording recording)
        {
            if (recording is null)
                return;

            HandleNewRecording(recording);
        }

        /// <summary>
        /// The merger is unsubscribed and disposed before cleanup, since each merge uses a fresh
        /// RecordingsMerger.
        /// </summary>
        private void RecordingsMerger_MergeFinished(object sender, AutoMergeProgressEventArgs e)
        {
            DiagnosticsLogger.LogInfo($"(AutoMerge) Merge finished for {e.RecordingName}, status = {e.MergeSucceeded}");
            RecordingsMerger recordingsMerger = (RecordingsMerger)sender;
            if (recordingsMerger is not null)
            {
                recordingsMerger.MergeFinished -= RecordingsMerger_MergeFinished;
                recordingsMerger.Dispose();
            }

            FireAutoMergeStatusChanged(e.MergeSucceeded ? AutoMergeStatus.MergeSucceeded : AutoMergeStatus.MergeFailed, e.RecordingName);

            MergeFinished(e.RecordingName, e.MergeSucceeded);
        }

        /// <summary>
        /// Unhooks every folder first, so repeated calls never subscribe a folder twice. If
        /// auto-merge is disabled, no folder stays hooked. Otherwise only mainframe-type archive
        /// folders are hooked.
        /// </summary>
        internal void CheckForMainframeFolders()
        {
            bool enabled = CanAutoMerge();

            RmArchiveFolders folders = m_RecordingManager.ArchiveFolders;
            UnhookFolders();

            foreach (RmArchiveFolder folder in folders)
            {
                if (folder.FolderType == RmArchiveFolderType.ftMainFrame)
                {
                    if (enabled)
                    {
                        DiagnosticsLogger.LogInfo($"(AutoMerge) Subscribe RecordingAdded: " + folder.Name);
                        folder.RecordingAdded += Folder_RecordingAdded;
                        _hookedArchiveFolders.Add(folder);
                    }

                }
            }
        }

        /// <summary>
        /// Clearing the list after detaching keeps it in step with the folders that are actually
        /// subscribed.
        /// </summary>
        private void UnhookFolders()
        {
            foreach (RmArchiveFolder archiveFolder in _hookedArchiveFolders)
            {
                DiagnosticsLogger.LogInfo($"(AutoMerge) Unsubscribe RecordingAdded: " + archiveFolder.Name);
                archiveFolder.RecordingAdded -= Folder_RecordingAdded;
            }
            _hookedArchiveFolders.Clear();
        }

        /// <summary>
        /// Returns true only when the recording was queued for copying. Returns false when it has
        /// no archive folder, or when it was parked because its name matched neither the active
        /// recording nor its split base name.
        /// </summary>
        private bool HandleNewRecording(RmRecording recording)
        {
            // Verify that the recording belongs to an archive folder
            RmArchiveFolder folder = recording.GetArchiveFolder();
            if (folder is null)
                return false;

            // It's possible that we're looking at the wrong recording, if we have split files enabled.
            IRecording activeRecording = RecordingHelper.GetActiveRecording();
            // With no active recording the name is null, which matches nothing, so the recording
            // is parked.
            string activeRecordingName = activeRecording?.Filename;
            activeRecordingName = Path.GetFileName(activeRecordingName);
            string fileName = Path.GetFileNameWithoutExtension(recording.Name);
            // Reducing the name to its split base lets each split part match the single active
            // file name. The base name plus the original extension is compared.
            fileName = m_RecordingManager.GetSplitRecordingBaseName(fileName);
            string fileExt = Path.GetExtension(recording.Name);
            // A recording that matches neither the active name nor its split base name is parked
            // in m_AddedRecordings, once. It is checked again when a recording is opened.
            if (activeRecordingName != recording.Name && activeRecordingName != fileName + fileExt)
            {
                // This is not what we're looking
                Trace.WriteLine("Recording added name doesn't match active recording " + recording.Name);
                // Parked at most once; a recording already in the list is not added again.
                lock (m_Lock)
                {
                    if (!m_AddedRecordings.Contains(recording))
                        m_AddedRecordings.Add(recording);
                }
                return false;
            }

            // The mainframe name is the folder name up to its last underscore. "MF1_Storage" gives
            // "MF1". That name becomes the first half of the merge key and the subfolder used in
            // the temporary merge folder.
            int lastIndex = folder.Name?.LastIndexOf('_') ?? 0;
            string mainFrameName = folder.Name?.Substring(0, lastIndex);

            // Every split part is keyed under the base name, so all parts from all mainframes fall
            // under one merge. If the base name is empty, the full name is used.
            string recordingName = string.IsNullOrEmpty(fileName) ? recording.Name : fileName+fileExt;

            Trace.WriteLine("Recording added to copy queue");
            _copyQueue.Enqueue(new KeyValuePair<(string, string), RmRecording>((mainFrameName, recordingName), recording));

            DiagnosticsLogger.LogInfo($"(AutoMerge) RecordingAdded: mainframe - " + mainFrameName + ", file - " + recording.Name);

            return true;
        }

        /// <summary>
        /// Returns true only when the user agrees to close the pending recording, which then starts
        /// the merge. Choosing No drops the active recording's stamp and empties the whole copy
        /// queue, so nothing from that recording is merged.
        /// </summary>
        internal bool BlockedOnPendingAutoMerge()
        {
            if (AutoMergePending)
            {
                var msg = Resources.IDS_AUTOMERGE_RECORDING_ACTIVE;
                var caption = Resources.IDS_AUTOMERGE_CAPTION;
                Form form = GlobalManager.Instance.Workbench.PrimaryWorkbook as Form;
                DialogResult result = PerceptionMessageBox.Show(form, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                IRecording recording = RecordingHelper.GetActiveRecording();
                if (recording is null)
                    return false;
                if (result == DialogResult.Yes)
                {
                    m_OpenRecordings.CloseRecording(recording.Filename, "Active");
                    return true;
                }
                else
                {
                    // Remove active recording from automerge queues
                    string recordingName = Path.GetFileName(recording.Filename);
                    if (_recordingTimes.ContainsKey(recordingName))
                        _recordingTimes.Remove(recordingName);

                    while (_copyQueue.TryDequeue(out _)){}
                }
            }

            return false;
        }

        /// <summary>
        /// Both the AutoMergeStorageEnabled setting and a mainframe server or client disk location
        /// are needed. Anything else turns auto-merge off.
        /// </summary>
        private bool CanAutoMerge()
        {
            bool enabled = Properties.Settings.Default.TryGetSetting<bool>("AutoMergeStorageEnabled", false);

            bool storeBasic = false;
            CtrlDiskLocation diskLocation = m_AcqSystem.AcquisitionSetup.RecordingSetup.DiskLocation;
            if (diskLocation == CtrlDiskLocation.ltMainFrameServer || diskLocation == CtrlDiskLocation.ltMainFrameClient)
                storeBasic = true;

            return enabled && storeBasic;
        }

        /// <summary>
        /// Does nothing when no copy manager exists. Files are copied into the temporary merge
        /// folder for the recording name.
        /// </summary>
        private void StartCopy(string mainframe, string fileName, string recordingName, RmArchiveFolder archiveFolder)
        {
            if (RecordingSupport.Manager is null || RecordingSupport.Manager.CopyJobs is null)
                return;

            DiagnosticsLogger.LogInfo($"(AutoMerge) Start copy: file - {fileName}, recording - {recordingName}, source - {archiveFolder?.Name ?? "Null ArchiveFolder"}");
            string copyDestination = GetTempMergeFolder(recordingName);

            // Without an archive folder the file cannot be copied, so its entry is marked Failed
            // at once. HandleCopyFinished then runs without retry, using the mainframe subfolder
            // path, so the overall outcome is still decided.
            if (archiveFolder is null)
            {
                if (_recordingsToMerge.TryGetValue((mainframe, recordingName), out ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)> dictionaryToMerge) && dictionaryToMerge.TryGetValue(fileName, out (RmRecording Recording, CopyStatus Status, int RetryCount) retrievedValue))
                {
                    (RmRecording Recording, CopyStatus Status, int RetryCount) newValue = (retrievedValue.Recording, CopyStatus.Failed, retrievedValue.RetryCount);
                    dictionaryToMerge.TryUpdate(fileName, newValue, retrievedValue);
                }
                HandleCopyFinished(fileName, recordingName, mainframe, copyDestination + "\\" + mainframe, false);
                return;
            }

            // Queued as a background job, so CopyJobs_CopyFinished will handle its completion.
            RecordingSupport.Manager.CopyJobs.AddCopyJob(fileName, archiveFolder, copyDestination, shareResults: false, background: true, recordingName: recordingName);
            RecordingSupport.Manager.CopyJobs.StartCopy();
        }

        /// <summary>
        /// Combines the states of every file from every mainframe that shares the recording name.
        /// Any Unprocessed wins over Failed, and Copied is returned only when neither is present,
        /// which includes when there are no entries at all.
        /// </summary>
        private CopyStatus CheckIfAllFilesCopied(string recordingName)
        {
            var list = _recordingsToMerge.Where(x => x.Key.Item2 == recordingName).ToList();

            int failedCount = 0;
            int unprocessedCount = 0;
            if (list is not null)
            {
                foreach (KeyValuePair<(string MainFrameName, string RecordingName), ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)>> entry in list)
                {
                    foreach (KeyValuePair<string, (RmRecording Recording, CopyStatus Status, int RetryCount)> internalEntry in entry.Value)
                    {
                        CopyStatus innerValue = internalEntry.Value.Status;
                        switch (innerValue)
                        {
                            case CopyStatus.Unprocessed:
                                unprocessedCount++;
                                break;
                            case CopyStatus.Failed:
                                failedCount++;
                                break;
                        }
                    }
                }
            }

            if (unprocessedCount > 0)
                return CopyStatus.Unprocessed;
            if (failedCount > 0)
                return CopyStatus.Failed;

            return CopyStatus.Copied;
        }

        private void HandleCopyFinished(string sourceName, string recordingName, string sourceLocation, string destinationLocation, bool retry)
        {
            // Verify that the copied job file is present
            if (File.Exists(destinationLocation + "\\" + sourceName))
            {
                // The file exists at the destination, so its entry is marked Copied. TryUpdate
                // only succeeds if the entry has not changed since it was read.
                if (_recordingsToMerge.TryGetValue((sourceLocation, recordingName), out ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)> dictionaryToMerge) && dictionaryToMerge.TryGetValue(sourceName, out (RmRecording Recording, CopyStatus Status, int RetryCount) retrievedValue))
                {
                    (RmRecording Recording, CopyStatus Status, int RetryCount) newValue = (retrievedValue.Recording, CopyStatus.Copied, retrievedValue.RetryCount);
                    dictionaryToMerge.TryUpdate(sourceName, newValue, retrievedValue);
                }
            }
            else
            {
                // A missing file retries only on the copy-job path. On the no-archive-folder path
                // the entry is already Failed.
                if (retry)
                {
                    DiagnosticsLogger.LogInfo($"(AutoMerge) Copy job failed: " + sourceName + " from " + sourceLocation);

                    if (_recordingsToMerge.TryGetValue((sourceLocation, recordingName), out ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)> dictionaryToMerge))
                        if (dictionaryToMerge.TryGetValue(sourceName, out (RmRecording Recording, CopyStatus Status, int RetryCount) currentValue))
                        {
                            (RmRecording Recording, CopyStatus Status, int RetryCount) newValue = (currentValue.Recording,  currentValue.Status, currentValue.RetryCount + 1);
                            // Retries are delayed by 1, 2 and 3 seconds for retry counts 0, 1 and
                            // 2. A fourth failure marks the file Failed. The method returns early
                            // during a retry, so no merge decision is made while a copy is still
                            // pending.
                            if (currentValue.RetryCount < 3)
                            {
                                //Copy failed, retry!
                                dictionaryToMerge.TryUpdate(sourceName, newValue, currentValue);
                                Task.Delay(1000 * newValue.RetryCount).ContinueWith(t =>
                                {
                                    StartCopy(sourceLocation, sourceName, recordingName, currentValue.Recording.GetArchiveFolder());
                                });

                                return;
                            }
                            else
                            {
                                newValue.Status = CopyStatus.Failed;
                                dictionaryToMerge.TryUpdate(sourceName, newValue, currentValue);
                            }
                        }
                }
            }

            // The decision covers all mainframes for this recording, so only the last file to
            // finish triggers the merge or the failure.
            var status = CheckIfAllFilesCopied(recordingName);

            switch(status)
            {
                case CopyStatus.Copied:
                    {
                        DiagnosticsLogger.LogInfo($"(AutoMerge) All files are copied: " + recordingName);
                        var mergePath = GetMergedFileName(recordingName);
                        // The local recording, if present, comes first in the list. It is followed
                        // by each copied file at temporary folder, mainframe subfolder and file
                        // name, which is where the copies are checked for.
                        List<string> fileList = new List<string>();
                        var activeRecording = GetLocalRecordingName(recordingName);
                        if (File.Exists(activeRecording))
                            fileList.Add(activeRecording);

                        List<KeyValuePair<(string MainFrameName, string RecordingName), ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)>>> list = _recordingsToMerge.Where(x => x.Key.Item2 == recordingName).ToList();
                        foreach (var listEntry in list)
                        {
                            var folder = GetTempMergeFolder(listEntry.Key.RecordingName);
                            foreach ( var internalEntry in listEntry.Value)
                            {
                                fileList.Add(folder + "\\" + listEntry.Key.MainFrameName + "\\" + internalEntry.Key);
                            }
                        }

                        // SingleFile defaults to true when the setting is missing. The result
                        // arrives later through MergeFinished.
                        RecordingsMerger recordingsMerger = new RecordingsMerger
                        {
                            SingleFile = Properties.Settings.Default.TryGetSetting<bool>("SingleFileRecording", true),
                            RecordingName = recordingName
                        };

                        recordingsMerger.MergeFinished += RecordingsMerger_MergeFinished;
                        recordingsMerger.Merge(fileList, mergePath);
                        break;
                    }
                // A single file that failed for good fails the whole merge. Cleanup runs without
                // any merge.
                case CopyStatus.Failed:
                    FireAutoMergeStatusChanged(AutoMergeStatus.MergeFailed, recordingName);
                    MergeFinished(recordingName, false);
                    break;
                // Other files are still being copied. Their completion will repeat this check.
                case CopyStatus.Unprocessed:
                    // Do nothing.
                    break;
            }
        }

        /// <summary>
        /// Called after both a failed and a finished merge. It informs the user, optionally deletes
        /// the source recordings on the mainframes, and then removes all pending state and
        /// temporary files for the recording.
        /// </summary>
        private void MergeFinished(string recordingName, bool mergeSucceeded)
        {
            Form form = GlobalManager.Instance.Workbench.PrimaryWorkbook as Form;
            if (!mergeSucceeded)
            {
                var msg = string.Format(Resources.IDS_AUTOMERGE_MERGE_FAILED, recordingName);
                var caption = string.Format(Resources.IDS_AUTOMERGE_CAPTION, recordingName);
                PerceptionMessageBox.Show(form, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            else if (Properties.Settings.Default.TryGetSetting<bool>("DeleteOriginalMergeFiles", false))
            {
                // Source recordings are deleted only when the merge succeeded,
                // DeleteOriginalMergeFiles is set and the user confirms with OK.
                var msg = string.Format(Resources.IDS_AUTOMERGE_DELETE_CONSENT, recordingName, Environment.NewLine);
                var caption = string.Format(Resources.IDS_AUTOMERGE_CAPTION, recordingName);
                DialogResult result = PerceptionMessageBox.Show(form, msg, caption, MessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.ExclamationYellow, MessageBoxDefaultButton.Button1, 10);
                if (result == DialogResult.OK)
                {
                    var list = _recordingsToMerge.Where(x => x.Key.Item2 == recordingName).ToList();
                    if (list is not null)
                    {
                        foreach (KeyValuePair<(string MainFrameName, string RecordingName), ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)>> entry in list)
                        {
                            foreach (KeyValuePair<string, (RmRecording Recording, CopyStatus Status, int RetryCount)> internalEntry in entry.Value)
                            {
                                internalEntry.Value.Recording.Delete();
                            }
                        }
                    }
                }
            }

            // Removing the keys lets a later recording with the same name start with an empty set.
            var entriesOfRecording = _recordingsToMerge.Where(x => x.Key.Item2 == recordingName).ToList();
            foreach (KeyValuePair<(string MainFrameName, string RecordingName), ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)>> entry in entriesOfRecording)
            {
                _recordingsToMerge.TryRemove(entry.Key, out ConcurrentDictionary<string, (RmRecording Recording, CopyStatus Status, int RetryCount)> removed);
            }

            // Errors are ignored here, since the folder may already be gone.
            try
            {
                // delete the temporary directory
                Directory.Delete(GetTempMergeFolder(recordingName), recursive: true);
            }
            catch
            {
                // don't worry, it's just the temp directory
            }

            // The local file was already merged into the output, so it is deleted. Any error is
            // ignored.
            var localRecording = GetLocalRecordingName(recordingName);
            try
            {
                File.Delete(localRecording);
            }
            catch
            {
                // no worries
            }
            // Removing the stamp clears AutoMergePending. This is also why the stamp must be read
            // before this point.
            _recordingTimes.Remove(recordingName);
        }

        /// <summary>
        /// The stamp is looked up by file name and is empty when none is stored. The status is kept
        /// for the RPC GetStatus request.
        /// </summary>
        private void FireAutoMergeStatusChanged(AutoMergeStatus status, string recording)
        {
            string time = "";
            string name = Path.GetFileName(recording);
            if (_recordingTimes.ContainsKey(name))
                time = _recordingTimes[name];

            _status = status;

            AutoMergeStatusChanged?.Invoke(this, new AutoMergeStatusEventArgs(recording, status, time));
        }

        /// <summary>
        /// Builds "&lt;destination&gt;\&lt;name&gt;_&lt;stamp&gt;_Merged&lt;ext&gt;". The stamp is
        /// empty when the recording has none.
        /// </summary>
        private string GetMergedFileName(string recordingName)
        {
            string activeRecording = Path.GetFileNameWithoutExtension(recordingName);

            string extension = Path.GetExtension(recordingName);

            _recordingTimes.TryGetValue(Path.GetFileName(recordingName), out string time);

            string outName = $"{activeRecording}_{time}_Merged{extension}";
            return $"{_autoMergeDestinationFolder}\\{outName}";
        }

        /// <summary>
        /// Places the recording's own file name in the recording manager's current folder. This is
        /// where the workbench and setpoints were saved when storage stopped.
        /// </summary>
        private string GetLocalRecordingName(string recordingName)
        {
            string activeRecording = Path.GetFileNameWithoutExtension(recordingName);

            string extension = Path.GetExtension(recordingName);

            var rootPath = m_RecordingManager.CurrentFolder.Path;

            return Path.Combine(rootPath, activeRecording + extension);
        }

        /// <summary>
        /// Builds "&lt;destination&gt;\&lt;name&gt;_&lt;stamp&gt;_Merge". Copies go into mainframe
        /// subfolders below it, and the whole folder is deleted after the merge.
        /// </summary>
        private string GetTempMergeFolder(string recordingName)
        {
            string activeRecording = Path.GetFileNameWithoutExtension(recordingName);

            _recordingTimes.TryGetValue(Path.GetFileName(recordingName), out string time);

            return $"{_autoMergeDestinationFolder}\\{activeRecording}_{time}_Merge";
        }
    }
}
