/*
 * Holds the settings for a display-cursor key action: the cursor quantity, the target Display, a
 * data source name and a relative-time flag. Each property is a plain get/set with no validation.
 * The attributes on UseRelativeTimeToTrigger let a PropertyGrid list it under "Key-Behaviour", and
 * DefaultValue(false) matches the field's initial value.
 */
using System;
using Microsoft.Win32;
using System.ComponentModel;
using Perception.Components;

namespace Perception.UserKeys
{
    /// <summary>
    /// DisplayCursorKeyActionInfo.
    /// </summary>
    public class DisplayCursorKeyActionInfo : BaseKeyActionInfo, IDisplayCursorKeyActionInfo
    {
        #region Constructor

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public DisplayCursorKeyActionInfo()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// CursorKeyType.
        /// </summary>
        public DisplayCursorKeyType CursorKeyType
        {
            get { return m_CursorKeyType; }
            set { m_CursorKeyType = value; }
        }

        /// <summary>
        /// Display.
        /// </summary>
        public Display Display
        {
            get { return m_Display; }
            set { m_Display = value; }
        }

        /// <summary>
        /// DatasourceName.
        /// </summary>
        public string DatasourceName
        {
            get { return m_strDatasourceName; }
            set { m_strDatasourceName = value; }
        }

        /// <summary>
        /// UseRelativeTimeToTrigger.
        /// </summary>
        [Description("Use Relative Time To Trigger")]
        [Category("Key-Behaviour")]
        [DefaultValue(false)]
        public bool UseRelativeTimeToTrigger
        {
            get { return m_bUseRelativeTimeToTrigger; }
            set { m_bUseRelativeTimeToTrigger = value; }
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// The defaults are the first cursor's X position, an empty name, no display and the flag
        /// off.
        /// </summary>
        private DisplayCursorKeyType m_CursorKeyType = DisplayCursorKeyType.X_Pos_Cursor1;
        private string m_strDatasourceName = String.Empty;
        /// <summary>
        /// Stays null until a Display is assigned.
        /// </summary>
        private Display m_Display = null;
        private bool m_bUseRelativeTimeToTrigger = false;

        #endregion
    }
}
