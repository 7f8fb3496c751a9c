/*
 * Handles command lines reaching the application, either at start-up or forwarded from another
 * instance through a named pipe. Parameters classifies each argument. Existing file paths are
 * opened as workbench or experiment files on the primary workbook's UI thread. Switches are stored
 * in the shared Parameters.Items table, with mode and appmode values normalised. After any pass
 * that accepts file names, the stored closeactive, loadactive and setforeground requests are acted
 * on in that order, then cleared so each fires once. A static flag makes the first loadactive load
 * the file normally and later ones open it as the active recording.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core.Helpers;
using Perception.ILO.Engine;
using Perception.Interfaces;

namespace Perception.Ipc
{
    internal class IPCHandler : IpcPipe, IRemotableIPC
    {
        delegate void ParseCommandLineDelegate(string Arg);
        /// <summary>
        /// Static, so it is shared across instances. It turns true after the first
        /// HandleLoadAsActive call, whether or not a file was given.
        /// </summary>
        private static bool s_bLoadActiveProcessed = false;

        private const string g_sLoadAsActive = "loadactive";
        private const string g_sForeground = "setforeground";
        private const string g_sMode = "mode";
        private const string g_sAppMode = "appmode";
        private const string g_sReview = "review";
        private const string g_sCloseActive = "closeactive";

        // Create the server IPC object
        public IPCHandler(bool client) : base("PerceptionInstance", !client) { }
           
        /// <summary>
        /// Each pipe message is one argument, and both file names and switches are accepted; null
        /// is returned as the reply.
        /// </summary>
        protected override string ProcessCommand(string command)
        {
            ParseCommandLine(new[] { command }, ParameterType.FileName | ParameterType.Parameter);
            return null;
        }

        private void HandleFile(string FileName)
        {
            Workbook PwbWorkBook = GlobalManager.Instance.Workbench.PrimaryWorkbook as Workbook;
            if (PwbWorkBook == null) { return; }

            // Pipe commands can arrive off the UI thread. The call is re-posted to the workbook's
            // thread and returns at once; there, InvokeRequired is false and the file is handled.
            if (PwbWorkBook.InvokeRequired)
            {
                PwbWorkBook.BeginInvoke(new ParseCommandLineDelegate(HandleFile), FileName);
                return;
            }

            HandleFile(FileName, PwbWorkBook);
        }
        
        private void HandleFile(string FileName, Workbook PrimaryWorkbook)
        {
            FileInfo FiInfo = new FileInfo(FileName);
            if (!FiInfo.Exists) { return; }

            string stDocumentName = FiInfo.Name.Remove(FiInfo.Name.Length - FiInfo.Extension.Length);

            LoadExperimentResult Result;

            // File types other than workbench and experiment are ignored.
            switch (DDEHandler.GetFileType(FiInfo.Extension))
            {
                case FileType.Workbench:
                    GlobalManager.Instance.InternalWorkbench.Open(FiInfo.FullName);
                    break;

                case FileType.Experiment:
                    Result = Experiment.Instance.Load(FiInfo.FullName);
                    // The result is a set of flags. The error bit is tested first, then the cause
                    // in the order MeasureBusy, SavingData, UnknownMeasure; any other error gets
                    // the generic message.
                    if ((Result & LoadExperimentResult.Error) == LoadExperimentResult.Error)
                    {
                        if ((Result & LoadExperimentResult.MeasureBusy) == LoadExperimentResult.MeasureBusy)
                        {
                            PerceptionMessageBox.Show(Perception.Properties.Resources.IDS_EXPERIMENT_LOAD_NOT_IDLE, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else if ((Result & LoadExperimentResult.SavingData) == LoadExperimentResult.SavingData)
                        {
                            PerceptionMessageBox.Show(Perception.Properties.Resources.IDS_EXPERIMENT_LOAD_SAVING_DATA, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else if ((Result & LoadExperimentResult.UnknownMeasure) == LoadExperimentResult.UnknownMeasure)
                        {
                            PerceptionMessageBox.Show(Perception.Properties.Resources.IDS_EXPERIMENT_LOAD_OFFLINE, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            PerceptionMessageBox.Show(Perception.Properties.Resources.IDS_LOAD_EXPERIMENT_ERROR, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        // On success the result goes to the workbook's shared handler with no
                        // sender.
                        Workbook.HandleLoadExperimentResult(null, Result);
                    }
                    break;
            }
        }

        private void HandleParameter(string Parameter)
        {
            string Key = null;
            string KeyValue = null;
            // A switch is a prefix character, a name and an optional ":value". Example: "/mode:s"
            // has its colon at 5, giving Key "mode" and value "s". Because the test is Delimiter >
            // 2, a colon at index 1 or 2 stays in the key: "/a:x" gives Key "a:x".
            int Delimiter = Parameter.IndexOf(':');

            if (Delimiter > 2)
            {
                Key = Parameter.Substring(1, Delimiter - 1);
                KeyValue = Parameter.Substring(Delimiter + 1);
            }
            else
            {
                Key = Parameter.Substring(1);
            }
            
            // Unknown names are dropped; only switches seeded in Parameters are stored.
            if (!Parameters.Items.ContainsKey(Key)) { return; }

            // A bare switch such as "/nosplash" is stored as "True".
            if (KeyValue == null)
            {
                Parameters.Items[Key] = bool.TrueString;
                return;
            }

            switch (Key)
            {
                case g_sMode:
                    Parameters.Items[Key] = GetModeValue(KeyValue);
                    return;
                case g_sLoadAsActive:
                    Parameters.Items[Key] = KeyValue;
                    // The "mode" key is always present from the static seeding, so this lookup
                    // cannot throw. A loadactive with no mode set yet defaults mode to review,
                    // "r"; a later /mode still overrides it.
                    if (Parameters.Items[g_sMode] == null) { Parameters.Items[g_sMode] = GetModeValue(g_sReview); }
                    return;
                case g_sAppMode:
                    Parameters.Items[Key] = GetAppModeValue(KeyValue);
                    return;
                default:
                    Parameters.Items[Key] = KeyValue;
                    return;
            }
        }

        private string GetAppModeValue(string value)
        {
            switch (value)
            {
                case "full":
                    return "full";

                case "free":
                    return "free";

                case "offline":
                    return "offline";

                default:
                    // Unrecognised values store an empty string rather than null, so the switch
                    // still reads as given.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Long names and their one-letter aliases map to a single letter; "aba" is a further alias
        /// for fast/slow. Example: "multishot" and "m" both give "m".
        /// </summary>
        private string GetModeValue(string value)
        {
            switch (value)
            {
                case g_sReview:
                case "r":
                    return "r";

                case "singleshot":
                case "s":
                    return "s";

                case "multishot":
                case "m":
                    return "m";

                case "continuous":
                case "c":
                    return "c";

                case "advanced":
                case "a":
                    return "a";

                case "query":
                case "q":
                    return "q";

                case "fastslow":
                case "aba":
                case "f":
                    return "f";

                case "dual":
                case "d":
                    return "d";

                default:
                    // Unknown mode values fall back to query, "q".
                    return "q";
            }
        }

        public void ParseCommandLine(string[] Args, ParameterType HandleType)
        {
            if (Args == null || Args.Length == 0) { return; }

            foreach (string Parameter in Args)
            {
                if (string.IsNullOrEmpty(Parameter)) { continue; }

                // The lower-cased copy is used only for switches, so file paths keep their
                // original casing.
                string parameter = Parameter.ToLower();
                ParameterType ParameterType;
                // Classification uses the original string and fails only for null or empty input.
                // Text that is neither a switch nor an existing file comes back as None.
                if( !Parameters.TryGetParameterType(Parameter,out ParameterType) ) { continue; }
                // The type must be within the requested mask. Example: with HandleType FileName
                // only, a switch of type Parameter gives FileName & Parameter != Parameter and is
                // skipped.
                if ((HandleType & ParameterType) != ParameterType) { continue; }

                switch (ParameterType)
                {
                    case ParameterType.FileName:
                        HandleFile(Parameter);
                        break;
                    case ParameterType.Parameter:
                        HandleParameter(parameter);
                        break;
                }
            }

            // Deferred requests run for every pass that accepts file names, even one in which no
            // argument was a file.
            if ((HandleType & ParameterType.FileName) == ParameterType.FileName)
                HandleFileCommands(); 
        }

        private void HandleFileCommands()
        {
            // The current active recording is closed before a new one loads, and the window is
            // brought forward last.
            HandleCloseActive();
            HandleLoadAsActive();
            HandleSetForeground();
        }

        private void HandleSetForeground()
        {
            string key = g_sForeground;
            if (Parameters.Items.ContainsKey(key))
            {
                object oValue = Parameters.Items[key];
                // Cleared before acting, so each request is consumed once and later passes find
                // null.
                Parameters.Items[key] = null;
                if (oValue != null)
                    SetForeground();
            }
        }

        private void SetForeground()
        {
            Form foreground = GlobalManager.Instance.Workbench.PrimaryWorkbook as Form;
            if (foreground != null)
            {
                if (foreground.InvokeRequired)
                {
                    // Re-posts itself to the form's UI thread and returns; the re-posted call
                    // activates the form.
                    foreground.BeginInvoke(new MethodInvoker(SetForeground));
                    return;
                }

                foreground.Activate();
            }
        }

        private void HandleLoadAsActive()
        {
            string key = g_sLoadAsActive;
            if (Parameters.Items.ContainsKey(key))
            {
                string sFile = Parameters.Items[key];
                Parameters.Items[key] = null;
                if (!string.IsNullOrEmpty(sFile))
                    LoadAsActive(sFile);
            }

            // Set after the first pass, so a start-up loadactive file goes through HandleFile,
            // while later ones go through the recording manager under the "Active" name.
            s_bLoadActiveProcessed = true;
        }

        private void LoadAsActive(string strFile)
        {
            if (!File.Exists(strFile)) { return; }

            if (!s_bLoadActiveProcessed)
            {
                HandleFile(strFile);
                return;
            }

            RmOpenRecording Opened;
            var oRecMgr = GlobalManager.Instance.RecordingManager;
            // The returned recording is not kept; opening it is the only effect.
            oRecMgr.OpenRecordings.OpenRecording(strFile, "Active", out Opened);
            Opened = null;
        }


        private void HandleCloseActive()
        {
            string key = g_sCloseActive;
            if (Parameters.Items.ContainsKey(key))
            {
                object oValue = Parameters.Items[key];
                Parameters.Items[key] = null;
                if (oValue != null)
                    CloseActive();
            }
        }

        private void CloseActive()
        {
            var recMgr = GlobalManager.Instance.RecordingManager;

            RmOpenRecordings Recordings = recMgr.OpenRecordings;
            if (Recordings == null) { return; }

            RmOpenRecording Active = Recordings.ActiveRecording;
            if (Active == null) { return; }

            // Closed by full path under the same "Active" name LoadAsActive opens with.
            Recordings.CloseRecording(Active.FullPath, "Active");
            Active = null;

            GCSupport.CollectOnIdle();
        }
    }
}
