using System;
using Perception.NavigatorTrees;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripting
{
    /// <summary>
    /// This dialog can be used to configure the going to the next or the 
    /// previous trigger. 
    /// </summary>
    internal partial class GoToTriggerConfigurationDialog : Perception.DXperience.PerceptionForm
    {
        #region constructor

        /// <summary>
        /// Constructor of the GoToTriggerConfigurationDialog class
        /// </summary>
        internal GoToTriggerConfigurationDialog()
        {
            InitializeComponent();
            // The designer checks radioUseDialog before attaching CheckedChanged, so the initial
            // enabled state must be set explicitly here.
            UpDateUI();
        }
        #endregion

        #region internal properties

        /// <summary>
        /// Trigger Number to which should be jumped
        /// </summary>
        internal String TriggerNumber
        {
            get { return dssTrigger.DataSourceName; }
            set { dssTrigger.DataSourceName = value; }
        }

        /// <summary>
        /// In case the cursor should be moved to the next or previous trigger, 
        /// this bool can be used to determine if the display should be 
        /// centered by the cursor or not
        /// </summary>
        internal Boolean CenterDisplayAtCursor
        {
            get { return chkCenterDisplayOnCursor.Checked; }
            set { chkCenterDisplayOnCursor.Checked = value; }
        }

        /// <summary>
        /// If this is true, the new trigger number should be determined 
        /// via popping up a dialog. Otherwise the value given 
        /// TriggerNumber should be used.
        /// </summary>
        internal Boolean UseDialog
        {
            get { return radioUseDialog.Checked; }
            set 
            {
                // Unchecking a radio button does not check its sibling, so both buttons are set to
                // keep exactly one checked.
                radioUseDialog.Checked = value;
                radioUseFixedTrigger.Checked = !value;
            }
        }

        #endregion

        #region event handler

        /// <summary>
        /// This handler is wired to both radio buttons, so one switch calls it twice. UpDateUI only
        /// sets Enabled flags, so the repeat call is harmless.
        /// </summary>
        private void radioUseDialog_CheckedChanged(object sender, EventArgs e)
        {
            UpDateUI();
        }
        #endregion

        #region private methods

        private void UpDateUI()
        {
            // In dialog mode the trigger is asked for at run time, so the fixed trigger source and
            // the centering option are disabled.
            if (radioUseDialog.Checked)
            {
                lblTrigger.Enabled = false;
                dssTrigger.Enabled = false;
                chkCenterDisplayOnCursor.Enabled = false;
            }
            else
            {
                lblTrigger.Enabled = true;
                dssTrigger.Enabled = true;
                chkCenterDisplayOnCursor.Enabled = true;
            }
        }

        #endregion
    }
}
