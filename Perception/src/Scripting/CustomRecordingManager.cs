/*
 * Keeps a single process-wide history of opened recordings, stored as a semicolon-joined string in
 * application settings. It also offers static helpers that open recordings and step through the
 * .pnrf files in the active recording's folder. The first Instance access loads the history and
 * subscribes to RecordingOpened. From then on, each recording opened outside the temp folder goes
 * through Add, which moves it to the end of the history, trims the history and saves the settings.
 * The static helpers create a new RecordingManager on each call and read the active recording's
 * path. They then sort the folder's files by natural name, creation time or size, and return the
 * first, last, next or previous one. Dispose only detaches the event handler.
 */
using Perception.Common;
using Perception.Core.FileSystem;
using Perception.Interfaces;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.IO;

namespace Perception.Scripting
{
    /// <summary>
    /// Manages all logic regarding recording objects. Interacts closely with the recording objects in several actions
    /// for being the class having the full knowledge of the history of recordings.
    /// </summary>
    public class CustomRecordingManager : IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Reference name used whenever no reference name, or an empty one, is given.
        /// </summary>
        const string ACTIVERECORDING = "Active";
        private bool _disposed;
        /// <summary>
        /// Returned in place of a path by the first/last and next/previous helpers when the folder
        /// contains "::\", so callers can get this text instead of a file path.
        /// </summary>
        internal const string IS_AT_LOCAL_RECORDING = "File is recorded at local storage, is not supported";
        /// <summary>
        /// Marked volatile so the double-checked lock in Instance never exposes a partly built
        /// object.
        /// </summary>
        private static volatile CustomRecordingManager _instance;
        private static readonly Object _syncRoot = new Object();
        
        private ILO.Engine.RmOpenRecordings _openRecordings;
        /// <summary>
        /// Ordered oldest first and newest last. Add relies on this order when it trims from index
        /// 0.
        /// </summary>
        private List<string> _openHistoyRecordingsList;
        /// <summary>
        /// Historical list of opened recordings, persistent in <see cref="Perception.Properties.Settings"/>
        /// </summary>
        public List<string> OpenHistoyRecordingsList
        {
            get
            {
                if (_openHistoyRecordingsList == null)
                {
                    InitOpenRecordingsHistoryList();
                }
                return _openHistoyRecordingsList;
            }
        }
        #endregion

        /// <summary>
        /// The history is loaded before the handler is attached, because the handler calls Add,
        /// which uses the list directly.
        /// </summary>
        private CustomRecordingManager()
        {
            ILO.Engine.RecordingManager rm = ILO.Engine.RecordingManagerFactory.Create();
            InitOpenRecordingsHistoryList();
            _openRecordings = rm.OpenRecordings;
            HookToRecordingsOpenEvent();
        }

        /// <summary>
        /// Double-checked locking: the unlocked test avoids taking the lock after creation, and the
        /// second test stops two threads that both passed the first test from each building an
        /// instance.
        /// </summary>
        internal static CustomRecordingManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new CustomRecordingManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Add a just opened recording to the list of recordings and <see cref="Perception.Properties.Settings"/>
        /// </summary>
        /// <param name="recordingName"></param>
        internal void Add(string recordingName)
        {
            // If the name is already the newest entry, nothing changes and nothing is saved.
            // Otherwise the old copy is removed, the oldest entry is dropped when more than 30
            // remain, and the name is appended. Starting from 31 entries, one is dropped and one
            // is added, so the history tops out at 31.
            int i = _openHistoyRecordingsList.FindIndex(x => x == recordingName);
            // The Count guard matters for an empty list: there, i and Count - 1 are both -1, and
            // without the guard the first name would never be added.
            if (_openHistoyRecordingsList.Count > 0 && i == _openHistoyRecordingsList.Count - 1)
            {
                return;
            }
            if (i >= 0)
            {
                _openHistoyRecordingsList.RemoveAt(i);
            }
            if (_openHistoyRecordingsList.Count > 30)
            {
                _openHistoyRecordingsList.RemoveAt(0);
            }
            _openHistoyRecordingsList.Add(recordingName);
            UpdateSettings();
        }

        #region Private Methods

        void InitOpenRecordingsHistoryList()
        {
            // Splitting an empty setting yields one empty string, so the list then starts with a
            // single "" entry.
            string[] historyEntries = Perception.Properties.Settings.Default.RecordingOpenHistoryList.Split(';');
            _openHistoyRecordingsList = new List<string>(historyEntries);
        }

        private void HookToRecordingsOpenEvent()
        {
            if (_openRecordings == null) return;
            try
            {
                _openRecordings.RecordingOpened += RecordingManager_RecordingOpened;
            }
            catch { }
        }

        private void UnHookFromRecordingsOpenEvent()
        {
            if (_openRecordings == null) return;
            try
            {
                _openRecordings.RecordingOpened -= RecordingManager_RecordingOpened;
            }
            catch { }
        }

        private void RecordingManager_RecordingOpened(object sender, string recordingName, string referenceName)
        {
            string temp = System.IO.Path.GetTempPath();
            // Recordings under the user's temp path are kept out of the history.
            if (recordingName.StartsWith(temp)) return;

            Add(recordingName);
        }

        private void UpdateSettings()
        {
            // Builds the same text as joining with ';'. An empty list gives "", which splits back
            // into one empty entry.
            string s = "";
            if (_openHistoyRecordingsList.Count >= 1)
            {
                s = _openHistoyRecordingsList[0];
            }
            for (int i = 1; i < _openHistoyRecordingsList.Count; i++)
            {
                s = s + ";" + _openHistoyRecordingsList[i];
            }
            Perception.Properties.Settings.Default.RecordingOpenHistoryList = s;
            // Saves on every change, so the history survives a restart.
            Perception.Properties.Settings.Default.Save();
        }

        internal static ScriptActionResult OpenRecordingFileAsActive(IScriptAction scriptAction, IScriptContext context, string recordingName)
        {
            return OpenRecordingFile(scriptAction, context, recordingName, ACTIVERECORDING);
        }

        /// <summary>
        /// A missing file goes to HandleError with NotFound, and the context may replace that
        /// result. Any exception during the open returns Error.
        /// </summary>
        internal static ScriptActionResult OpenRecordingFile(IScriptAction scriptAction, IScriptContext context, string recordingName, string refName)
        {
            if (!System.IO.File.Exists(recordingName))
            {
                return HandleError(scriptAction, context,
                    String.Format(Properties.Resources.IDS_ACTION_RECORDING_ERROR_FILENOTFOUND, recordingName),
                    ScriptActionResult.NotFound);
            }
            try
            {
                // An empty reference name falls back to "Active".
                if (string.IsNullOrEmpty(refName))
                {
                    refName = ACTIVERECORDING;
                }
                ILO.Engine.RecordingManager rm = ILO.Engine.RecordingManagerFactory.Create();
                UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.OpenRecording);
                ILO.Engine.RmOpenRecording openedRecording;
                rm.OpenRecordings.OpenRecording(recordingName, refName, out openedRecording);
            }
            catch (Exception)
            {
                return ScriptActionResult.Error;
            }
            finally
            {
                // Runs in finally, so the end-defer event is raised even when opening throws.
                UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.OpenRecording);
            }

            return ScriptActionResult.Success;
        }
        /// <summary>
        /// Returns the path of the first or last file sorted alphabetically, by modified/created date or by size in the same directory as the currently opened recording.
        /// </summary>
        /// <param name="first"><code>true</code> returns the first file, <code>false</code> returns the last file sorted in the comparison.</param>
        /// <param name="sort">How to sort the files</param>
        /// <returns>if no file in the directory <code>string.Empty</code>, else path to the first/last file in the direcory as specified. </returns>
        internal static string GetFirstOrLastRecordingFile(bool first, FileSorting sort = FileSorting.ByName)
        {
            // Returns "" when there is no active recording or it has no path, and
            // IS_AT_LOCAL_RECORDING for "::\" folders. Otherwise it returns index 0 or the last
            // index of the sorted list.
            ILO.Engine.RecordingManager rm = ILO.Engine.RecordingManagerFactory.Create();
            ILO.Engine.RmOpenRecordings openRecordings = rm.OpenRecordings;
            if (openRecordings.ActiveRecording == null)
            {
                return string.Empty;
            }

            string s = openRecordings.ActiveRecording.FullPath;
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            string folder = System.IO.Path.GetDirectoryName(s);

            if (folder.Contains("::\\"))
            {
                return IS_AT_LOCAL_RECORDING;
            }

            var files = GetFileNames(folder, folder, sort);
            // An empty folder listing gives "" rather than an index error.
            if (files.Length < 1)
                return string.Empty;
            if (first)
            {
                return files[0];
            }
            else
            {
                return files[files.Length - 1];
            }
        }

        /// <summary>
        /// Specify next or previous to get the path to the next or previous file alphabetically, date created or modified, or by size from the current recording.
        /// Returns empty if none is found.
        /// </summary>
        /// <param name="next">specify next (<code>true</code>) or previous (<code>false</code>)</param>
        /// <param name="sort">how to sort the files</param>
        /// <returns>path to the next/previous file or <code>string.Empty</code> wheen not found</returns>
        internal static string GetNextOrPreviousRecordingFile(bool next, FileSorting sort = FileSorting.ByName)
        {
            ILO.Engine.RecordingManager rm = ILO.Engine.RecordingManagerFactory.Create();
            ILO.Engine.RmOpenRecordings openRecordings = rm.OpenRecordings;
            if (openRecordings.ActiveRecording == null)
            {
                return string.Empty;
            }

            string s = openRecordings.ActiveRecording.FullPath;
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            string folder = System.IO.Path.GetDirectoryName(s);

            if (folder.Contains("::\\"))
            {
                return IS_AT_LOCAL_RECORDING;
            }
            // The active recording's own full path is the anchor for the neighbour search.
            return CustomRecordingManager.GetNextFile(next, folder, s, "*.pnrf", sort);
        }

        /// <summary>
        /// With a context, the user notification decides the returned result. Without one, an
        /// Information-severity assertion carries the message and the given result is returned
        /// unchanged.
        /// </summary>
        internal static ScriptActionResult HandleError(IScriptAction scriptAction, IScriptContext context, string message, ScriptActionResult actionResult)
        {
            if (context != null)
            {
                actionResult = context.NotifyUser(scriptAction, message, actionResult);
            }
            else
            {
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.Information);
            }
            return actionResult;
        }

        internal static string GetNextFile(bool next, string folder, string recordingName, string mask, FileSorting sorting)
        {
            if (folder.Contains("::\\")) return string.Empty;
            var files = GetFileNames(folder, mask, sorting);
            // Matching is an exact, character-for-character comparison with FileInfo.FullName. If
            // there is no match, i is -1.
            int i = Array.FindIndex(files, w => w == recordingName);
            // For example, with sorted files [a, b, c] and current b, next gives c and previous
            // gives a. With current c, next gives "". With no match (i = -1), next gives a, and
            // previous gives "".
            if (next == true)
            {
                //find next
                if (i < files.Length - 1)
                {
                    return files[i + 1];
                }
            }
            else
            {//find previous
                if (i > 0)
                {
                    return files[i - 1];
                }
            }
            return string.Empty;
        }
        internal static void SortArrayDateTime(FileInfo[] fileInfos)
        {
            // Sorts ascending by creation time in UTC. Array.Sort is not stable, so files with
            // equal times may come out in any order.
            Array.Sort(fileInfos, (p1, p2) => CompareDateTime(p1, p2));
        }

        internal static void SortArrayLogical(FileInfo[] fileInfos)
        {
            Array.Sort(fileInfos, (p1, p2) => CompareLogical(p1.Name, p2.Name));
        }

        internal static void SortArrayBySize(FileInfo[] fileInfos)
        {
            Array.Sort(fileInfos, (p1, p2) => CompareBySize(p1, p2));
        }

        internal static string[] GetFileNames(string folder, string mask = "*.pnrf", FileSorting sort = FileSorting.ByName)
        {
            if (folder.Contains("::\\")) return new string[] { };
            DirectoryInfo d = new DirectoryInfo(folder);
            // Files are listed with the fixed pattern "*.pnrf".
            FileInfo[] Files = d.GetFiles("*.pnrf");
            switch (sort)
            {
                case FileSorting.BySize:
                    SortArrayBySize(Files);
                    break;
                case FileSorting.ByDateCreated:
                    SortArrayDateTime(Files);
                    break;
                // Any sorting value other than BySize and ByDateCreated falls back to natural name
                // order.
                default: // FileSorting.ByName:
                    SortArrayLogical(Files);
                    break;
            }

            // Only full paths are returned, in sorted order, for the index-based lookups by
            // callers.
            string[] filenames = new string[Files.Length];
            for (int i = 0; i < filenames.Length; i++)
                filenames[i] = Files[i].FullName;
            return filenames;
        }

        private static int CompareDateTime(FileInfo p1, FileInfo p2)
        {
            return p1.CreationTimeUtc.CompareTo(p2.CreationTimeUtc);
        }

        private static int CompareBySize(FileInfo p1, FileInfo p2)
        {
            // Files of equal size are ordered by natural name, so that ordering is deterministic.
            if (p1.Length == p2.Length)
                return CompareLogical(p1.Name, p2.Name);
            else
                return p1.Length.CompareTo(p2.Length);
        }

        // Logical (natural) string comparison through StrCmpLogicalW
        private static int CompareLogical(string x, string y)
        {
            // StrCmpLogicalW compares runs of digits as numbers, so "rec2" sorts before "rec10".
            return Shlwapi.StrCmpLogicalW(x, y);
        }

        #endregion

        #region IDisposable
        /// <summary>
        /// Implements the Dispose function of the IDisposable interface
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Releases the resources used by the recording manager and optionally releases the managed resources
        /// </summary>
        /// <param name="bDisposing"><b>true</b> to release both managed and unmanaged resources; 
        /// <b>false</b> to release only unmanaged resources.</param>
        protected virtual void Dispose(Boolean bDisposing)
        {
            // Repeated calls do nothing after the first. The handler is detached and the
            // recordings reference is dropped, so no more opens reach Add.
            if (_disposed) return;
            UnHookFromRecordingsOpenEvent();
            _openRecordings = null;
            _disposed = true;
        }

        #endregion

    }
}
