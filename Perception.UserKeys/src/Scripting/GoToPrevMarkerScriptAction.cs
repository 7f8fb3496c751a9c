/*
 * Maps a user key to a search to the left for the previous marker. It has no settings, so
 * serialization adds nothing of its own. The overrides return a fixed navigation request and the
 * icon, caption and help text for the action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace Perception.UserKeys.Scripting
{
    public class GoToPrevMarkerScriptAction : CursorKeyBaseScriptAction
    {
       #region constructor

       public GoToPrevMarkerScriptAction()
           : base()
       { }

       public GoToPrevMarkerScriptAction(SerializationInfo info, StreamingContext context)
           : base(info, context) 
       { }
       #endregion

        #region base overrides

        /// <summary>
        /// The owner window is unused. The request pairs the marker search with the leftward
        /// direction.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationAction = navigationSearchAction.Marker,
                NavigationKey = navigationKey.SearchLeft
            };
        }

        /// <summary>
        /// The action has no state to persist.
        /// </summary>
        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        { }

        internal override Image Image
        {
            get { return Properties.Resources.curs_ctrl_marker_bck_icon_32x32; }
        }

        internal override String Text
        {
            get { return Properties.Resources.IDS_ACTION_PREV_MARKER; }
        }

        internal override String HelpText
        {
            get { return Properties.Resources.IDS_ACTION_PREV_MARKER_HELP; }
        }

        #endregion
    }
}
