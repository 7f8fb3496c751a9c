/*
 * Maps a user key to a search to the left for the previous voice mark. It carries no settings. The
 * constructors and GetObjectData store nothing of their own, and the overrides supply a fixed
 * navigation request with the icon, caption and help text for the action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace Perception.UserKeys.Scripting
{
    public class GoToPrevVoiceMarkScriptAction : CursorKeyBaseScriptAction
    {
       #region constructor

       public GoToPrevVoiceMarkScriptAction()
           : base()
       { }

       public GoToPrevVoiceMarkScriptAction(SerializationInfo info, StreamingContext context)
           : base(info, context) 
       { }
       #endregion

        #region base overrides

        /// <summary>
        /// The owner window is not used. The request is the next-voice-mark request with its
        /// direction reversed.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationAction = navigationSearchAction.VoiceMark,
                NavigationKey = navigationKey.SearchLeft
            };
        }

        /// <summary>
        /// There is nothing of its own to store.
        /// </summary>
        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        { }

        internal override Image Image
        {
            get { return Properties.Resources.curs_ctrl_voicemark_bck_icon_32x32; }
        }

        internal override String Text
        {
            get { return Properties.Resources.IDS_ACTION_PREV_VOICEMARK; }
        }

        internal override String HelpText
        {
            get { return Properties.Resources.IDS_ACTION_PREV_VOICEMARK_HELP; }
        }

        #endregion
    }
}
