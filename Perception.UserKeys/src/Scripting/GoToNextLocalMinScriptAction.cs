/*
 * Maps a user key to a search to the right for the next local minimum. It carries no settings. The
 * serialization constructor and GetObjectData pass nothing of their own, and the remaining
 * overrides supply the fixed navigation request plus the icon, caption and help text for the
 * action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Perception.UserKeys.Scripting
{
    public class GoToNextLocalMinScriptAction : CursorKeyBaseScriptAction
    {
       #region constructor

       public GoToNextLocalMinScriptAction()
           : base()
       { }

       public GoToNextLocalMinScriptAction(SerializationInfo info, StreamingContext context)
           : base(info, context) 
       { }
       #endregion

        #region base overrides

        /// <summary>
        /// The owner window is ignored, so no prompt appears. The request differs from the
        /// previous-minimum action only in its direction.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationAction = navigationSearchAction.FindLocalMin,
                NavigationKey = navigationKey.SearchRight
            };
        }

        /// <summary>
        /// There is no per-instance state, so nothing is written.
        /// </summary>
        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        { }

        internal override Image Image
        {
            get { return Properties.Resources.curs_ctrl_relmin_fwd_icon_32x32; }
        }

        internal override String Text
        {
            get { return Properties.Resources.IDS_ACTION_NEXT_LOCAL_MIN; }
        }

        internal override String HelpText
        {
            get { return Properties.Resources.IDS_ACTION_NEXT_LOCAL_MIN_HELP; }
        }
     

        #endregion
    }
}
