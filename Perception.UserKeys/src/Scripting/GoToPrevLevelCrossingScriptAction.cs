/*
 * Maps a user key to a search to the left for the previous point where the signal crosses a level.
 * Each request carries a crossing type and a level. Both settings start as LtoU and "0".
 * GetObjectData writes them under two fixed keys and the serialization constructor reads them
 * back. The user can change them through IConfigurable.Configure. Each navigation request and the
 * help text are built from the current values.
 */
using System;
using Perception.Interfaces;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Perception.WavCalc;

namespace Perception.UserKeys.Scripting
{
    public class GoToPrevLevelCrossingScriptAction : CursorKeyBaseScriptAction, IConfigurable
    {
       #region members

        /// <summary>
        /// These key names link GetObjectData to the deserializing constructor. Renaming one breaks
        /// the match with values that are already stored.
        /// </summary>
        private const String LEVEL_CROSSING_TYPE_KEY = "LevelCrossingType";
        private const String LEVEL_CROSSING_LEVEL_KEY = "LevelCrossingLevel";

        #endregion

       #region constructor

        public GoToPrevLevelCrossingScriptAction()
       {
           LevelCrossingType = CrossingType.LtoU;
           LevelCrossingLevel = "0";
       }

       public GoToPrevLevelCrossingScriptAction(SerializationInfo info, StreamingContext context)
           : base(info, context) 
       {
           // The defaults passed to each read match those set by the parameterless constructor.
           CrossingType defaultCrossingType = CrossingType.LtoU;
           LevelCrossingType = Tools.GetValue(info, LEVEL_CROSSING_TYPE_KEY, defaultCrossingType);
           String defaultCrossingLevel = "0";
           LevelCrossingLevel = Tools.GetValue(info, LEVEL_CROSSING_LEVEL_KEY, defaultCrossingLevel);
       }
       #endregion

       #region private properties

       private CrossingType LevelCrossingType { get; set; }
       /// <summary>
       /// The level is kept as text, not as a number. It is passed unparsed to the navigation
       /// request, the help text and the form.
       /// </summary>
       private String LevelCrossingLevel { get; set; }

       #endregion

        #region base overrides

        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
        {
            // Unlike the fixed search actions, this request also carries the stored crossing type
            // and level.
            return new NavigationKeyActionInfo() { NavigationAction = navigationSearchAction.FindLevelCrossing, 
                                                   LevelCrossingType = LevelCrossingType, 
                                                   LevelCrossingLevel = LevelCrossingLevel,
                                                   NavigationKey = navigationKey.SearchLeft};
        }

        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(LEVEL_CROSSING_TYPE_KEY, LevelCrossingType);
            info.AddValue(LEVEL_CROSSING_LEVEL_KEY, LevelCrossingLevel);
        }

        internal override Image Image
        {
            get { return Properties.Resources.curs_ctrl_lvl_bck_icon_32x32; }
        }

        internal override String Text
        {
            get { return Properties.Resources.IDS_ACTION_PREV_LEVEL_CROSSING; }
        }

        internal override String HelpText
        {
            get
            {
                // Only a null or empty level counts as unconfigured. The default "0" is not empty,
                // so a new action already shows the formatted help with LtoU and 0.
                if (String.IsNullOrEmpty(LevelCrossingLevel))
                {
                    return Properties.Resources.IDS_ACTION_PREV_LEVEL_CROSSING_HELP_NOTCONFIGURED;
                }
                else
                {
                    return String.Format(Properties.Resources.IDS_ACTION_PREV_LEVEL_CROSSING_HELP, LevelCrossingType, LevelCrossingLevel);
                }
            }
        }
        #endregion

        #region IConfigurable
        DialogResult IConfigurable.Configure(IWin32Window owner)
        {
            // The form is disposed when the block ends. Its fields are filled from the current
            // settings first, so the user edits them in place.
            using (GoToLevelCrossingPropertiesForm propertiesForm = new GoToLevelCrossingPropertiesForm(Properties.Resources.IDS_ACTION_PREV_LEVEL_CROSSING_NAME))
            {
                propertiesForm.LevelCrossingLevel = this.LevelCrossingLevel;
                propertiesForm.LevelCrossingType = this.LevelCrossingType;

                DialogResult result = propertiesForm.ShowDialog(owner);
                // Settings change only on OK. Any other result leaves them unchanged and is still
                // returned to the caller.
                if (result == DialogResult.OK)
                {
                    LevelCrossingLevel = propertiesForm.LevelCrossingLevel;
                    LevelCrossingType = propertiesForm.LevelCrossingType;
                }
                return result;
            }
        }
        #endregion
    }
}
