/*
 * Maps a user key to a search to the right for the next local maximum. It has no settings of its
 * own. Besides the two constructors used for creation and serialization, it overrides the base
 * members that build the navigation request and supply the icon, caption and help text for the
 * action.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripting
{
    public class GoToNextLocalMaxScriptAction : CursorKeyBaseScriptAction
    {
       #region constructor

       public GoToNextLocalMaxScriptAction()
           : base()
       { }

       public GoToNextLocalMaxScriptAction(SerializationInfo info, StreamingContext context)
           : base(info, context) 
       { }
       #endregion

        #region base overrides

        /// <summary>
        /// The owner window is not used. Every call returns the same fixed pair of search kind and
        /// direction.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationAction = navigationSearchAction.FindLocalMax,
                NavigationKey = navigationKey.SearchRight
            };
        }

        /// <summary>
        /// The action has nothing of its own to persist, so no values are added to info.
        /// </summary>
        internal override void GetObjectData (SerializationInfo info, StreamingContext context)
        { }

        internal override Image Image
        {
            get { return Properties.Resources.curs_ctrl_relmax_fwd_icon_32x32; }
        }

        internal override String Text
        {
            get { return Properties.Resources.IDS_ACTION_NEXT_LOCAL_MAX; }
        }

        internal override String HelpText
        {
            get { return Properties.Resources.IDS_ACTION_NEXT_LOCAL_MAX_HELP; }
        }

        #endregion
    }
}
