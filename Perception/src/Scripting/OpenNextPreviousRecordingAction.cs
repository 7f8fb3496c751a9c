using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Perception.Interfaces;

using Perception.ILO.Engine;
using System.CodeDom;
using Perception.Win32;

using Perception.Common;



namespace Perception.Scripting
{
    /// <summary>
    /// Script action for opening the next recording file.
    /// </summary>
    public class OpenNextRecordingAction : OpenNextPreviousRecordingAction
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenNextRecordingAction"></see> class.
        /// </summary>
        public OpenNextRecordingAction()
        {          
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenNextRecordingAction"></see> class with the specified serialized data.
        /// </summary>
        /// <param name="info">The serialized data required to populate the fields of a new <see cref="OpenNextRecordingAction"></see> object.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        public OpenNextRecordingAction(SerializationInfo info, StreamingContext context)
        {           
            // The base serialization constructor is not chained, so the settings are read here by
            // calling the shared helper directly.
            OpenNextPrevSerializer(info, context);
        }

        #endregion

        #region OpenNextPreviousRecordingAction Members

        /// <summary>
        /// Gets a value indicating whether next or previous recording should be opened.
        /// </summary>
        /// <value>true for next, false for previous.</value>
        internal override bool Next
        {
            // True selects the next file in RunAction; with Shift held it instead selects the last
            // file, since the flag is inverted there.
            get { return true; }
        }

        internal override string PropertiesHelpText
        {
            get
            {
                return string.Format(
                    Perception.Properties.Resources.IDS_ACTION_NEXTRECORDING_PROPERTIES_DESCRIPTION,
                    Environment.NewLine);
            }
        }

        #endregion

        #region IScriptActionInfo Members

        /// <summary>
        /// Gets the help text for the selected file sorting.
        /// </summary>
        public override string HelpText
        {
            get
            {
                // Any sorting value other than size or date, including an out-of-range value from
                // a stored script, gets the by-name help text.
                switch (_fileSorting)
                {
                    case FileSorting.BySize:
                        return Perception.Properties.Resources.IDS_ACTION_NEXTRECORDING_HELP_SIZE;
                    case FileSorting.ByDateCreated:
                        return Perception.Properties.Resources.IDS_ACTION_NEXTRECORDING_HELP_DATE;
                    default:
                        return Perception.Properties.Resources.IDS_ACTION_NEXTRECORDING_HELP_NAME;
                }
            }
        }

        public override Image Image
        {
            get { return Perception.Properties.Resources.userkey_opennextrec_icon_32x32; }
        }

        public override string Text
        {
            get { return Perception.Properties.Resources.IDS_ACTION_NEXTRECORDING_NAME; }
        }
        #endregion
    }

    /// <summary>
    /// Script action for opening the previous recording file.
    /// </summary>
    public class OpenPreviousRecordingAction : OpenNextPreviousRecordingAction
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenPreviousRecordingAction"></see> class.
        /// </summary>
        public OpenPreviousRecordingAction()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenPreviousRecordingAction"></see> class with the specified serialized data.
        /// </summary>
        /// <param name="info">The serialized data required to populate the fields of a new <see cref="OpenPreviousRecordingAction"></see> object.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        public OpenPreviousRecordingAction(SerializationInfo info, StreamingContext context)
        {
            // Reads the stored sorting through the shared helper, as the next-recording action
            // does.
            OpenNextPrevSerializer(info, context);
        }

        #endregion

        #region OpenNextPreviousRecordingAction Members

        /// <summary>
        /// Gets a value indicating whether next or previous recording should be opened.
        /// </summary>
        /// <value>true for next, false for previous.</value>
        internal override bool Next
        {
            // False selects the previous file; with Shift held the first file is opened.
            get { return false; }
        }

        #region Overrides of OpenNextPreviousRecordingAction

        internal override string PropertiesHelpText
        {
            get
            {
                return string.Format(
                    Perception.Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_PROPERTIES_DESCRIPTION,
                    Environment.NewLine);
            }
        }

        #endregion

        #endregion

        #region IScriptActionInfo Members

        /// <summary>
        /// Gets the help text for the selected file sorting.
        /// </summary>
        public override string HelpText
        {
            get
            {
                // Unknown sorting values fall back to the by-name help text, matching the
                // next-recording action.
                switch (_fileSorting)
                {
                    case FileSorting.BySize:
                        return Perception.Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_HELP_SIZE;
                    case FileSorting.ByDateCreated:
                        return Perception.Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_HELP_DATE;
                    default:
                        return Perception.Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_HELP_NAME;
                }
            }
        }

        public override Image Image
        {
            get { return Perception.Properties.Resources.userkey_openprevrec_icon_32x32; }
        }

        public override string Text
        {
            get { return Perception.Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_NAME; }
        }

        #endregion
    }

    /// <summary>
    /// Script action to manage the next, previous recording operations
    /// </summary>
    public abstract class OpenNextPreviousRecordingAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        #region Constants

        /// <summary>
        /// Serialization key for the sorting mode; renaming it makes stored scripts fall back to
        /// the default.
        /// </summary>
        private const string FILESORTING = "FileSorting";

        #endregion

        #region Class Memebers

        internal abstract bool Next { get; }
        internal FileSorting _fileSorting = FileSorting.ByName;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenNextPreviousRecordingAction"></see> class.
        /// </summary>
        public OpenNextPreviousRecordingAction()
        {
            _fileSorting = FileSorting.ByName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenNextPreviousRecordingAction"></see> class with the specified serialized data.
        /// </summary>
        /// <param name="info">The serialized data required to populate the fields of a new <see cref="OpenNextPreviousRecordingAction"></see> object.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        public OpenNextPreviousRecordingAction(SerializationInfo info, StreamingContext context)
        {
            OpenNextPrevSerializer(info, context);
        }

        internal void OpenNextPrevSerializer(SerializationInfo info, StreamingContext context)
        {
            // A missing key yields 1 and the cast is unchecked, so a stored value outside the enum
            // is kept as it is.
            var val = Tools.GetValue(info, FILESORTING, 1);
            _fileSorting = (FileSorting)val;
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

            string val = string.Empty;
            
            // GetKeyState reports the Shift state when the action runs; the masked bit decides
            // between a first/last and a next/previous lookup.
            bool keyDown = Convert.ToBoolean(User32.GetKeyState(VK.VK_SHIFT) & 0x8000);

            // If shift was pressed while running the script, we look for the last (if next is true) or first
            // (if next is false) file in the custom folder.
            if(keyDown)
            {
                // The direction is inverted: next with Shift goes to the last file, previous with
                // Shift goes to the first.
                val = CustomRecordingManager.GetFirstOrLastRecordingFile(!Next, _fileSorting);
            }
            else // Otherwise we look for the next or previous file.
            {
                val = CustomRecordingManager.GetNextOrPreviousRecordingFile(Next, _fileSorting);
            }
            
            // This exact returned string is a sentinel meaning the file source is not supported;
            // it must match the text the manager returns.
            if (val == "File is recorded at local storage, is not supported")
            {
                string message = Perception.Properties.Resources.IDS_ACTION_NEXTRECORDING_ERROR_NO_SUPPORT;

                // Without an owner window the message goes through HandleError with Retry; with a
                // window it is only shown and counts as Success.
                if(context == null || context.OwnerWindow == null)
                {
                    return CustomRecordingManager.HandleError(this, context, message, ScriptActionResult.Retry);
                }

                Perception.Common.PerceptionMessageBox.Show(
                            context.OwnerWindow,
                              message, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

                return ScriptActionResult.Success;
            }

            // An empty or null result means there is no further file in that direction.
            if (String.IsNullOrEmpty(val))  //File not found
            {
                string message = Next ? 
                    Perception.Properties.Resources.IDS_ACTION_NEXTRECORDING_ERROR_NOFILE :
                    Perception.Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_ERROR_NOFILE;

                if (context == null || context.OwnerWindow == null)
                {
                    
                    return CustomRecordingManager.HandleError(this, context, message, ScriptActionResult.Retry);
                }

                // The extra text is only added when a message box can be shown; the no-window path
                // reports the short message.
                message += Environment.NewLine;
                message += Environment.NewLine;
                message += Perception.Properties.Resources.IDS_ACTION_RECORDING_ERROR_NOFILE;
                message += Environment.NewLine;
                message += Environment.NewLine + " ";
                
                DialogResult result = Perception.Common.PerceptionMessageBox.Show(
                            context.OwnerWindow,
                              message,
                                Text,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Information);
                
                // Any answer other than Yes ends the action with Success.
                if(result != DialogResult.Yes)
                {
                    return ScriptActionResult.Success;
                }

                try
                {

                    var loadDialog = new Perception.Dialogs.LoadRecording();
                    // The owner is null if the primary workbook is not a Workbook; the call is
                    // still made inside the try.
                    Workbook owner = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;

                    loadDialog.ShowDialog(owner, GlobalManager.Instance);
                    // Dispose is skipped if ShowDialog throws, because it is not in a finally
                    // block.
                    loadDialog.Dispose();
                }
                catch (Exception ex)
                {
                    // Failures in the load dialog are asserted but the action still returns
                    // Success.
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                }

                return ScriptActionResult.Success;
            }
            else
            {
                // A file was found, so it is opened as the active recording.
                return CustomRecordingManager.OpenRecordingFileAsActive(this, context, val);
            }
        }

        #endregion

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Stored as an int so the constructor can read it back with an int default and cast
            // it.
            var val = (int)_fileSorting;
            info.AddValue(FILESORTING, val);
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
            using (var dialog = new OpenNextPreviousRecordingPropertiesForm(Text))
            {
                dialog.Sorting = _fileSorting;
                dialog.HelpText = PropertiesHelpText;
                DialogResult result = dialog.ShowDialog(owner);


                if (result == DialogResult.OK)
                {
                    _fileSorting = dialog.Sorting;
                }
            }

            return DialogResult.OK;
        }

        #endregion
        #region Abstract members
        /// <summary>
        /// Gets the help text shown in the properties dialog.
        /// </summary>
        internal abstract string PropertiesHelpText { get; }

        /// <summary>
        /// Gets the image for this instance.
        /// </summary>
        /// <value>An image that is associated with this instance.</value>
        public abstract Image Image { get; }

        /// <summary>
        /// Gets the text for this instance.
        /// </summary>
        /// <value>The text value to be displayed on a (dock) window tab, script action, etc.</value>
        public abstract string Text { get; }
        public abstract string HelpText { get; }


        #endregion

    }
}
