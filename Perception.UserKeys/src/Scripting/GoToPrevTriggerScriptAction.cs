/*
 * Maps a user key to a search to the left for the previous trigger. It holds no settings, so
 * serialization adds nothing of its own. The overrides return a fixed navigation request together
 * with the icon, caption and help text for the action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace Perception.UserKeys.Scripting
{
    public class GoToPrevTriggerScriptAction : CursorKeyBaseScriptAction
    {
       #region constructor

       public GoToPrevTriggerScriptAction()
           : base()
       { }

       public GoToPrevTriggerScriptAction(SerializationInfo info, StreamingContext context)
           : base(info, context) 
       { }
       #endregion

        #region base overrides

        /// <summary>
        /// The owner window is not used. The request pairs the trigger search with the leftward
        /// direction.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationAction = navigationSearchAction.Trigger,
                NavigationKey = navigationKey.SearchLeft
            };
        }

        /// <summary>
        /// No per-instance values need to be written.
        /// </summary>
        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        { }

        internal override Image Image
        {
            get { return Properties.Resources.curs_ctrl_trig_bck_icon_32x32; }
        }

        internal override String Text
        {
            get { return Properties.Resources.IDS_ACTION_PREV_TRIGGER; }
        }

        internal override String HelpText
        {
            get { return Properties.Resources.IDS_ACTION_PREV_TRIGGER_HELP; }
        }

        #endregion
    }
}
