/*
 * Moves the cursor to an X position. The position is either stored with the key action or entered
 * by the user each time the key is pressed. A stored value of "IsNull" means there is no fixed
 * position: Configure writes it when the user leaves the field empty, and
 * GetNavigationKeyActionInfo then prompts for a position, if it has an owner window. GetObjectData
 * persists the position and the centering flag, and the serialization constructor reads them back.
 * The last prompted value is kept only in memory.
 */
using System;
using Perception.Interfaces;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;



namespace Perception.UserKeys.Scripting
{
    /// <summary>
    /// This CursorAction allows to navigate the cursor to a specified position in time
    /// </summary>
    public class GotoSpecifiedPositionScriptAction : CursorKeyBaseScriptAction, IConfigurable
    {
        #region members

        // Names to serialize/deserialize the class
        const String XPOSITION_KEY = "XPosition";
        const String CENTERDISPLAYATCURSOR_KEY = "CenterDisplayAtCursor";
        /// <summary>
        /// This is the marker for an unset position. It is saved as-is, and Configure shows it to
        /// the user as an empty field.
        /// </summary>
        const String XPOSITION_ISNULL = "IsNull";

        //holds the last manually entered (not the pool name) x position
        private String _lastUsedPosition = "";

        #endregion

        #region constructor

        public GotoSpecifiedPositionScriptAction()
            : base()
        {
            // A new action starts unset, so its first use prompts for a position.
            XPosition = XPOSITION_ISNULL;
            CenterDisplayAtCursor = false;
        }

        public GotoSpecifiedPositionScriptAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            String defaultXPosition = XPOSITION_ISNULL;
            // The default passed for the position is the unset marker, matching a new action.
            XPosition = Tools.GetValue (info, XPOSITION_KEY, defaultXPosition);
            CenterDisplayAtCursor = Tools.GetValue(info, CENTERDISPLAYATCURSOR_KEY, false); 
        }
        #endregion

        #region private properties

        private String XPosition { get; set; }
        private Boolean CenterDisplayAtCursor { get; set; }

        #endregion

        #region base overrides

        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
        {
            NavigationKeyActionInfo ret = new NavigationKeyActionInfo();

            ret.NavigationKey = navigationKey.GotoXPosition;
            ret.Xposition = XPosition;
            ret.CenterDisplayOnCursor = CenterDisplayAtCursor;

            // A prompt is shown only when there is a window to own it and no position is stored.
            // With a null owner, the stored value is returned unchanged.
            if ((ownerWindow != null) &&
                (String.IsNullOrEmpty (XPosition) || (XPosition == XPOSITION_ISNULL)))
            {
                // Passing a caption gives the form that title and switches its label to the
                // source-label text.
                using (GoToSpecifiedPositionPropertiesForm configDialog =
                       new GoToSpecifiedPositionPropertiesForm(Properties.Resources.IDS_ACTION_GOTO_X_POSITION_Title_X_Entry))
                {
                    // The form is prefilled with the last prompted value. That value is not
                    // serialized, so it starts empty for each new or loaded action.
                    configDialog.XPosition = _lastUsedPosition;
                    configDialog.CenterDisplayAtCursor = this.CenterDisplayAtCursor;

                    DialogResult dialogResult = configDialog.ShowDialog(ownerWindow);
                    if (dialogResult == DialogResult.OK)
                    {
                        _lastUsedPosition = configDialog.XPosition;
                        ret.Xposition = _lastUsedPosition;
                        ret.CenterDisplayOnCursor = configDialog.CenterDisplayAtCursor;
                    }
                    else
                    {
                        // On cancel or any other non-OK result, the request carries an empty
                        // position and _lastUsedPosition keeps its earlier value.
                        ret.Xposition = "";
                    }
                }
            }

            return ret;
        }
        

        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(XPOSITION_KEY, XPosition);
            info.AddValue(CENTERDISPLAYATCURSOR_KEY, CenterDisplayAtCursor); 
        }

        internal override Image Image
        {
            get { return Properties.Resources.curs_ctrl_goto_pos_icon_32x32; }
        }

        internal override String Text
        {
            get { return Properties.Resources.IDS_ACTION_GOTO_X_POSITION; }
        }

        internal override String HelpText
        {
            get 
            {
                if (String.IsNullOrEmpty(this.XPosition))
                {
                    return Properties.Resources.IDS_ACTION_GOTO_X_POSITION_HELP_NOTCONFIGURED;
                }
                else
                {
                    return String.Format(Properties.Resources.IDS_ACTION_GOTO_X_POSITION_HELP, XPosition);
                }
            }
        }
        #endregion

        #region IConfigurable
        DialogResult IConfigurable.Configure(IWin32Window owner)
        {
            // The empty caption makes the form build its default configure title.
            using (GoToSpecifiedPositionPropertiesForm propertiesForm = new GoToSpecifiedPositionPropertiesForm("" /* Send titlebar text through strings file*/))
            {
                if (XPosition == XPOSITION_ISNULL)
                {
                    propertiesForm.XPosition = "";
                }
                else
                {
                    propertiesForm.XPosition = XPosition;
                }

                propertiesForm.CenterDisplayAtCursor = CenterDisplayAtCursor;

                DialogResult result = propertiesForm.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    // Example: clearing the field and pressing OK stores "IsNull", so the next key
                    // press prompts again. Entering a pool name or a number stores that value, and
                    // no prompt appears.
                    if (String.IsNullOrEmpty(propertiesForm.XPosition))
                        this.XPosition = XPOSITION_ISNULL;
                    else
                        this.XPosition = propertiesForm.XPosition;

                    this.CenterDisplayAtCursor = propertiesForm.CenterDisplayAtCursor;
                }
                return result;      
            }
        }
        #endregion
    }
}
