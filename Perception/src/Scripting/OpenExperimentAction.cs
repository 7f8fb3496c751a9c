/*
 * Implements a script action that opens an experiment file, either the one named in its stored
 * setting or, when that setting is empty, one picked in a dialog at run time. RunAction decides
 * where the path comes from and hands it to OpenExperimentFile. OpenExperimentFile checks that the
 * file exists and that a program is loaded before asking the program's experiment to load it. The
 * single setting, the experiment path, is written by Configure, saved by GetObjectData and
 * restored by the serialization constructor under one shared key. HelpText changes depending on
 * whether that path is set.
 */
using Perception.Common;
using Perception.Dialogs;
using Perception.Interfaces;
using Perception.Win32;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.Scripting
{
    /// <summary>
    /// Script action to manage the experiment files opening
    /// </summary>
    public class OpenExperimentAction :
        IScriptAction,
        ISerializable,
        IScriptActionInfo,
        IConfigurable
    {
        
        /// <summary>
        /// Key under which the experiment path is saved and restored; GetObjectData and the
        /// serialization constructor both use it, so both sides must agree on it.
        /// </summary>
        private const string FieldExperimentName = "ExperimentName";

        /// <summary>
        /// Full path of the experiment to open; an empty string means a file is picked in a dialog
        /// when the action runs.
        /// </summary>
        private string _experimentName = string.Empty;

        public OpenExperimentAction()
        {
          _experimentName = string.Empty;
        }
       
        public OpenExperimentAction(SerializationInfo info, StreamingContext context)
        {
            // Restores the path stored under FieldExperimentName, passing string.Empty as the
            // fallback, which leaves the action in its pick-at-run-time mode.
            _experimentName = Tools.GetValue(info, FieldExperimentName, string.Empty);
        }
        
        #region IScriptAction Members

        public ScriptActionResult RunAction(IScriptContext context)
        {
            if (string.IsNullOrEmpty(_experimentName))
            {
                // A null context is only rejected on the dialog path, where OwnerWindow and
                // NotifyUser are needed.
                if (context == null)
                {
                    percLib32.PERC_ASSERT(false, "Error Open Experiment script", percLib32.PercSeverity.ALERT);
                    return ScriptActionResult.Failed;
                }

                // The picker is only shown when the context has an owner window; without one,
                // NotifyUser is given Failed as the proposed result and its answer is returned.
                if (context.OwnerWindow != null)
                {
                    using (OpenExperimentActionDialog experimentDialog = new OpenExperimentActionDialog())
                    {
                        // The picker starts blank, and the chosen path is used for this run only;
                        // it is not written back to _experimentName.
                        experimentDialog.RecordingName = "";
                        DialogResult result = experimentDialog.ShowDialog();

                        if (result == DialogResult.OK)
                        {
                            string recordingName = experimentDialog.RecordingName;
                            return OpenExperimentFile(context, recordingName);

                        }
                        // Cancelling the picker is not treated as an error: the action reports
                        // Success without opening anything.
                        return ScriptActionResult.Success;
                    }
                }
                else  // Could not find owner
                {
                    return context.NotifyUser(this,
                       Properties.Resources.IDS_ACTION_OPEN_EXPERIMENT_NO_NAME,
                        ScriptActionResult.Failed);
                    
                }
            }
            else
            {
              return OpenExperimentFile(context, _experimentName);
            }
             
        }
        /// <summary>
        /// Loads the experiment file.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="recordingName">Name of the recording.</param>
        /// <returns></returns>
        private ScriptActionResult OpenExperimentFile(IScriptContext context, string recordingName)
        {

            // A missing file is passed to CustomRecordingManager.HandleError with Retry as the
            // proposed result, and whatever it returns is what the action reports.
            if (!File.Exists(recordingName))
            {
                return
                    CustomRecordingManager.HandleError(
                        this,
                        context,
                        string.Format(
                            Properties.Resources.IDS_ACTION_OPEN_EXPERIMENT_NOT_FOUND,
                            recordingName),
                            ScriptActionResult.Retry);
            }

            try
            {

                // Without a loaded program there is no experiment object to load into, so the
                // action asserts and proposes Failed.
                if (ProgramProvider.Program == null)
                {
                    percLib32.PERC_ASSERT(false, "Program.Provider.Program is null ", percLib32.PercSeverity.ALERT);

                    return CustomRecordingManager.HandleError(
                  this,
                  context,
                   string.Format("The experiment file '{0}' can not be opened due to an internal problem; ProgramProvider.Program is null", recordingName),
                   ScriptActionResult.Failed);

                }


                var experiment = Common.ProgramProvider.Program.Experiment;
                
                // Any exception thrown while loading ends in Failed without a message to the user;
                // only the missing-file and no-program cases go through HandleError.
                experiment.Load(recordingName, true, true, true);
            }
            catch (Exception)
            {
                return ScriptActionResult.Failed;
            }
            return ScriptActionResult.Success;
        }

        /// <summary>
        /// Deletes "old" pnrf files from the specified folder.
        /// </summary>
        /// <param name="folderPath"></param>
        private void SmartCleanUpTempFolder(string folderPath)
        {

            // Only the folder itself is scanned, not its subfolders, because GetFiles is called
            // without a search option.
            DirectoryInfo di = new DirectoryInfo(folderPath);
            FileInfo[] rgFiles = di.GetFiles();
            foreach (FileInfo fi in rgFiles)
            {
                // Example: a .pnrf file created three days ago is deleted and one created
                // yesterday is kept; files with other extensions are never touched, and the
                // extension test ignores case, so .PNRF also matches.
                DateTime date = fi.CreationTime;

                // A very smart function to delete the pnrf files (that ma be altready opened). The
                // pnrf files that were created more than two days ago will be deleted. This way we
                // don't get a huge number of files in temp, but can be sure to not have deleted the
                // pnrf file that is open with a new recording loaded with the error message "could
                // not open the file ... as a corrupt file).
                if (fi.Extension.Equals(".pnrf", StringComparison.CurrentCultureIgnoreCase) &&
                    date < DateTime.Now - new TimeSpan(2, 0, 0, 0))
                {
                    fi.Delete();
                }
            }
        }
        #endregion

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the path, empty or not, under the same key the serialization constructor
            // reads.
            info.AddValue(FieldExperimentName, _experimentName);
        }

        #region IScriptActionInfo Members

        public string Category
        {
            get { return Perception.Properties.Resources.IDS_ACTION_RECORDING_CATEGORY; }

        }

        public string HelpText
        {
            get
            {
                // With no stored path a fixed text is returned; otherwise only the file name is
                // shown, e.g. C:\Data\test1.pnrf appears as test1.pnrf.
                if (String.IsNullOrEmpty(_experimentName))
                {
                    return Perception.Properties.Resources.IDS_ACTION_OPEN_EXPERIMENT_HELP1;
                }
                string fileName = System.IO.Path.GetFileName(_experimentName);
                return string.Format(Perception.Properties.Resources.IDS_ACTION_OPEN_EXPERIMENT_HELP2, fileName);
            }
        }

        public Image Image
        {
            get { return Perception.Properties.Resources.userkey_openfile_icon_32x32; }
        }

        public string Text
        {
            get { return Perception.Properties.Resources.IDS_ACTION_OPEN_EXPERIMENT_TEXT; }
        }
        #endregion

        #region IConfigurable Members

        /// <summary>
        /// Calls modal dialog to get/set configuration options.
        /// </summary>
        /// <returns>Always OK</returns>
        public DialogResult Configure(IWin32Window owner)
        {
            using (
                OpenExperimentActionDialog
                    experimentDialog =
                       new OpenExperimentActionDialog())
            {
                // The dialog is pre-filled with the stored path, which is replaced only when the
                // user confirms with OK; cancelling keeps the old value, yet the method still
                // returns OK.
                experimentDialog.RecordingName = _experimentName;
                DialogResult result = experimentDialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    _experimentName = experimentDialog.RecordingName;
                }
            }
            return DialogResult.OK;
        }

        #endregion
    }
}
