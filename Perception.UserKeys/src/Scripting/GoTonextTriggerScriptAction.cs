/*
 * Maps a user key to a search to the right for the next trigger. It carries no settings, so
 * serialization adds nothing of its own. The overrides return a fixed navigation request plus the
 * icon, caption and help text for the action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace Perception.UserKeys.Scripting
{
    public class GoToNextTriggerScriptAction : CursorKeyBaseScriptAction
    {
       #region constructor

       public GoToNextTriggerScriptAction()
           : base()
       { }

       public GoToNextTriggerScriptAction(SerializationInfo info, StreamingContext context)
           : base(info, context) 
       { }
       #endregion

        #region base overrides

        /// <summary>
        /// The owner window is unused. The request pairs the trigger search with the rightward
        /// direction.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationAction = navigationSearchAction.Trigger,
                NavigationKey = navigationKey.SearchRight
            };
        }

        /// <summary>
        /// There are no values of its own to persist.
        /// </summary>
        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        { }

        internal override Image Image
        {
            get { return Properties.Resources.curs_ctrl_trig_fwd_icon_32x32; }
        }

        internal override String Text
        {
            get { return Properties.Resources.IDS_ACTION_NEXT_TRIGGER; }
        }

        internal override String HelpText
        {
            get { return Properties.Resources.IDS_ACTION_NEXT_TRIGGER_HELP; }
        }

        #endregion
    }
}
