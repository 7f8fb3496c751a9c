using Perception.NavigatorTrees;
using System;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripting
{
    /// <summary>
    /// Provides a UI to let the user configure the GotoSpecifiedPositionScriptAction
    /// </summary>
    internal partial class GoToSpecifiedPositionPropertiesForm : Perception.DXperience.PerceptionForm
    {
        #region constructor

        /// <summary>
        /// Constructor of the GoToSpecifiedPositionPropertiesForm class
        /// </summary>
        /// <param name="caption"> The window title appears on the windows title
        /// bar. If not given the default value resources:
        /// IDS_CONFIGURE_SCRIPTACTION_CAPTION is used.
        /// </param>
        public GoToSpecifiedPositionPropertiesForm(String caption = "")
        {
            InitializeComponent();

            // With no caption, the title names the go-to-position action. A caption from the
            // caller also replaces the source label text, so the label differs between the two
            // uses.
            if (String.IsNullOrEmpty(caption))
            {
                this.Text = String.Format(Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, Properties.Resources.IDS_ACTION_GOTO_X_POSITION_NAME);
            }
            else
            {
                this.Text = caption;
                lblSource.Text = Properties.Resources.IDS_CONFIGURE_SOURCE_LABEL_TEXT;
            }

            // Only values and curves can be chosen as the position source.
            dssXPosition.Filter = DataSrcManager.PoolEntryType.Value | DataSrcManager.PoolEntryType.Curve;
        }
        #endregion

        #region internal properties

        /// <summary>
        /// The x Position in time where the cursor should be positioned
        /// </summary>
        internal String XPosition
        {
            // The position is the selector's data source name. Per the cue banner, this is either
            // a data source or a typed fixed value.
            get { return dssXPosition.DataSourceName; }
            set { dssXPosition.DataSourceName = value; }
        }

        /// <summary>
        /// Bool to indicate if the display should be centered on the new cursor position.
        /// </summary>
        internal Boolean CenterDisplayAtCursor
        {
            get { return chkCenterDisplayOnCursor.Checked; }
            set { chkCenterDisplayOnCursor.Checked = value; }
        }

        #endregion
    }
}
