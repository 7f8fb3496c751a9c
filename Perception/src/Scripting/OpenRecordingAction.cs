/*
 * Implements a script action that opens a recording file under a reference name chosen by one of
 * three load modes. When no file is configured, RunAction shows the interactive load dialog.
 * Otherwise it resolves the reference name through ReferenceName and passes both names to
 * OpenRecordingFile, which checks that the file exists and opens it through a recording manager
 * from RecordingManagerFactory. File path, reference name and load type are set together by
 * Configure, saved by GetObjectData and restored by the serialization constructor under the key
 * constants. HelpText and ReferenceName switch on the same load type, so the text shown matches
 * the name used when the action runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Perception.ILO.Engine;
using Perception.Win32;
using Perception.Interfaces;

namespace Perception.Scripting
{
    /// <summary>
    /// Script action to manage the recordings opening operation
    /// </summary>
    public class OpenRecordingAction :  IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        #region Constants

        /// <summary>
        /// Keys for the three saved settings; GetObjectData and the serialization constructor must
        /// use the same ones.
        /// </summary>
        private const string RECORDING_NAME = "Recording_Name";
        private const string REFERENCE_NAME = "Reference_Name";
        private const string LOADTYPE = "Load_Type";
        /// <summary>
        /// Default reference name, also returned by ReferenceName when the load type is neither
        /// AsReference nor UsingFilename.
        /// </summary>
        private const string ACTIVE = "Active";

        #endregion
        
        #region Class compnents

        private string m_Recording_Name = string.Empty;
        /// <summary>
        /// Only consulted when the load type is AsReference; in the other modes the reference name
        /// is derived instead.
        /// </summary>
        private string m_Reference_Name = ACTIVE;
        /// <summary>
        /// Holds the enum's zero value until Configure or deserialization sets it.
        /// </summary>
        private LoadRecordingType m_LoadType;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenRecordingAction"></see> class.
        /// </summary>
        public OpenRecordingAction()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenRecordingAction"></see> class with the specified serialized data.
        /// </summary>
        /// <param name="info">The serialized data required to populate the fields of a new <see cref="OpenRecordingAction"></see> object.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        public OpenRecordingAction(SerializationInfo info, StreamingContext context)
        {
            m_Recording_Name = Tools.GetValue(info, RECORDING_NAME, string.Empty);
            m_Reference_Name = Tools.GetValue(info, REFERENCE_NAME, ACTIVE);
            // The load type is saved as an int and cast back here with 0 as the fallback; any
            // stored number is cast without a range check, so an unknown value falls into the
            // default case of ReferenceName and HelpText.
            m_LoadType = (LoadRecordingType)Tools.GetValue(info, LOADTYPE, 0);
        }
        #endregion

        #region IScriptAction Members

        /// <summary>
        /// Run the script action
        /// </summary>
        /// <param name="context">The script context.</param>
        /// <returns></returns>
        public ScriptActionResult RunAction(IScriptContext context)
        {
            string recordingName = m_Recording_Name;
            // The reference name is resolved up front, although it is only used when a file path
            // is configured.
            string referenceName = ReferenceName;

            // With no configured file, the user picks one in the load recording dialog owned by
            // the primary workbook; the configured reference name and load type are not applied on
            // this path.
            if (string.IsNullOrEmpty(recordingName))
            {
                try
                {

                    var loadDialog = new Perception.Dialogs.LoadRecording();
                        Workbook owner = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;

                        loadDialog.ShowDialog(owner, GlobalManager.Instance);
                    loadDialog.Dispose();
                }
                catch (Exception ex)
                {
                    // Errors from the dialog are reported through the assertion helper and not
                    // propagated, so the action still returns Success.
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                }

                return ScriptActionResult.Success;

            }
            return OpenRecordingFile(this, context, recordingName, referenceName);
        }

        private string ReferenceName
        {
            get
            {
                // Example: for C:\Rec\run7.pnrf, AsReference yields the stored m_Reference_Name,
                // UsingFilename yields run7, and any other load type yields Active.
                switch (m_LoadType)
                {
                    case LoadRecordingType.AsReference:
                        return m_Reference_Name;
                    case LoadRecordingType.UsingFilename:
                        return Path.GetFileNameWithoutExtension(m_Recording_Name);
                    default:
                        return ACTIVE;
                }
            }
        }

        #endregion

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(RECORDING_NAME, m_Recording_Name);
            info.AddValue(REFERENCE_NAME, m_Reference_Name);
            // The enum is stored as its integer value, matching the cast in the serialization
            // constructor.
            info.AddValue(LOADTYPE, (int)m_LoadType);
        }

        #endregion

        #region IScriptActionInfo Members

        public Image Image
        {
            // Shares the icon resource used by the next-recording action.
            get { return Perception.Properties.Resources.userkey_opennextrec_icon_32x32; }
        }

        public string Text
        {
            get { return Perception.Properties.Resources.IDS_ACTION_OPENRECORDING_NAME; }
        }

        public string HelpText
        {
            get
            {
                // The format arguments differ per case: AsReference fills in both the file path
                // and the reference name, while the other cases fill in only the file path.
                switch (m_LoadType)
                {
                    case LoadRecordingType.AsReference:
                        return string.Format(
                            Perception.Properties.Resources.IDS_ACTION_OPENRECORDING_HELP_REFERENCE,
                            m_Recording_Name, m_Reference_Name);
                    case LoadRecordingType.UsingFilename:
                        return string.Format(Perception.Properties.Resources.IDS_ACTION_OPENRECORDING_HELP_FILENAME,
                                             m_Recording_Name);
                    default:
                        return string.Format(Perception.Properties.Resources.IDS_ACTION_OPENRECORDING_HELP_ACTIVE,
                                             m_Recording_Name);
                }
            }
        }

        #endregion

        #region IScriptActionInfo

        public string Category
        {
            get { return Perception.Properties.Resources.IDS_ACTION_RECORDING_CATEGORY; }

        }
        #endregion

        #region IConfigurable Members

        /// <summary>
        /// Calls modal dialog to get/set configuration options.
        /// </summary>
        /// <returns>Always OK</returns>
        public DialogResult Configure(IWin32Window owner)
        {
            using (OpenRecordingActionPropertiesForm dialog = new OpenRecordingActionPropertiesForm(Text))
            {
                // All three settings are pre-filled and written back together only when the user
                // confirms with OK; cancelling keeps the old values, and the method returns OK in
                // both cases.
                dialog.RecordingName = m_Recording_Name;
                dialog.ReferenceName = m_Reference_Name;
                dialog.LoadType = m_LoadType;
                DialogResult result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    m_Recording_Name = dialog.RecordingName;
                    m_Reference_Name = dialog.ReferenceName;
                    m_LoadType = dialog.LoadType;
                }
            }
            return DialogResult.OK;
        }

        #endregion

        private static ScriptActionResult OpenRecordingFile(IScriptAction sAction, IScriptContext context, string recordingName, string referenceName)
        {
            
            // A missing file becomes a Retry proposal passed through HandleError, where a context
            // can replace it.
            if(!File.Exists(recordingName))
            {
                return HandleError(sAction, context,
                    string.Format(Perception.Properties.Resources.IDS_ACTION_RECORDING_ERROR_FILENOTFOUND, recordingName),
                    ScriptActionResult.Retry);
            }

            try
            {
                // The recording manager is obtained from the factory on every run.
                var recordingManager = Perception.ILO.Engine.RecordingManagerFactory.Create();
                RmOpenRecording error;
                // Only an exception turns into Failed; the value written to error is not read, so
                // the result does not depend on it.
                recordingManager.OpenRecordings.OpenRecording(recordingName, referenceName, out error);
            }
            catch(Exception)
            {
                return ScriptActionResult.Failed;
            }
            return ScriptActionResult.Success;
        }

        private static ScriptActionResult HandleError(IScriptAction action, IScriptContext context, string message, ScriptActionResult actionResult)
        {
            // With a context, the user is notified and the context's return value replaces the
            // proposed result; without one, the message goes to the assertion helper and the
            // proposed result is returned unchanged.
            if (context != null)
            {
                actionResult = context.NotifyUser(action, message, actionResult);
            }
            else
            {
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.ALERT);
            }
            return actionResult;
        }
    }
}
