/*
 * Shows a setpoint editor in a dialog, then keeps or undoes setpoint check-box changes when the
 * dialog is closed. GetSetpoints walks every collection whose ReferenceName is "Active". It
 * collects the setpoints whose IsChecked differs from IsValid, plus each setpoints group it
 * visits. The close button puts IsChecked back to IsValid. Save copies IsChecked into IsValid,
 * then writes each collected group into the active recording's collection, stamped with a time
 * taken from the active recording or the current UTC time. Form-level mouse handlers show a
 * tooltip for the disabled map check box inside the editor, because a standard ToolTip does not
 * appear over a disabled control.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls.Generic.Help;
using Perception.DXperience;
using Perception.Sheets.PowerWizard.Controls;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using RecordingInterface;

namespace Perception.Sheets.PowerWizard
{
    public class SetpointCollectionManagerForm : PerceptionForm
    {
        /// <summary>
        /// The control whose tooltip is showing, or null. The mouse handlers use it to avoid
        /// showing the same tip again on every move, and to hide the previous tip before showing
        /// another.
        /// </summary>
        private Control _currentToolTipControl = null;

        public SetpointCollectionManagerForm()
        {
            this.InitializeComponent();
            // Disposed removes the two form mouse handlers added here, so they are not left
            // attached.
            this.Disposed += this.SetpointCollectionManagerForm_Disposed;
            this.MouseMove += this.SetpointCollectionManagerForm_MouseMove;
            this.MouseLeave += panel_MouseLeave;
        }

        /// <summary>
        /// Name of the editor's child control that gets the manually shown tooltip. It must match
        /// that control's Name exactly.
        /// </summary>
        string cbMapVisible = "cbMapVisible";
        string cbMapVisibleToolTip = "Show/Hide Setpoint Map";

        private void SetpointCollectionManagerForm_Disposed(object sender, EventArgs e)
        {
            this.MouseMove -= this.SetpointCollectionManagerForm_MouseMove;
            this.MouseLeave -= panel_MouseLeave;
        }

        /// <summary>
        /// When the pointer leaves the form, hides any tip the move handler showed and forgets the
        /// tracked control.
        /// </summary>
        private void panel_MouseLeave(object sender, EventArgs e)
        {
            if (this._currentToolTipControl != null)
            {
                this.toolTip.Hide(this._currentToolTipControl);
            }

            this._currentToolTipControl = null;
        }

        /// <summary>
        /// GetChildAtPoint only checks the editor's direct children, so only a direct child named
        /// cbMapVisible qualifies. An enabled control, or no control, hides and forgets any shown
        /// tip. A disabled control with another name leaves the current tip as it is.
        /// </summary>
        private void SetpointCollectionManagerForm_MouseMove(object sender, MouseEventArgs e)
        {
            Point clientPoint = setpointsEditorControl.PointToClient(Cursor.Position);
            Control control = setpointsEditorControl.GetChildAtPoint(clientPoint);

            if (control != null && !control.Enabled)
            {
                if (control.Name == cbMapVisible)
                {
                    // Shows the tip only when the pointer first reaches the control, so repeated
                    // MouseMove events do not restart it.
                    if (this._currentToolTipControl != control)
                    {
                        if (this._currentToolTipControl != null)
                        {
                            this.toolTip.Hide(this._currentToolTipControl);
                        }

                        // Places the tip horizontally centred just below the control, shown for
                        // AutoPopDelay milliseconds.
                        this.toolTip.Show(this.cbMapVisibleToolTip, control, control.Width / 2, control.Height,
                            toolTip.AutoPopDelay);

                        this._currentToolTipControl = control;
                    }
                }
            }
            else
            {
                if (this._currentToolTipControl != null)
                {
                    this.toolTip.Hide(this._currentToolTipControl);
                }

                this._currentToolTipControl = null;
            }
        }

        /// <summary>
        /// Both lists are rebuilt on each call from the shared SetpointsCollectionManager
        /// singleton, so they reflect the check boxes at the moment of the call. With no
        /// collections both lists come back empty. Every group under an "Active" collection goes
        /// into the second list, whether or not any of its setpoints changed.
        /// </summary>
        private void GetSetpoints(out List<ISetpoint> _setpointsToUpdate, out List<ISetpoints> _activeSetpointsCollections)
        {
            _setpointsToUpdate = new List<ISetpoint>();
            _activeSetpointsCollections = new List<ISetpoints>();

            ReadOnlyObservableCollection<ISetpointsCollection> setpointsCollections =
                SetpointsCollectionManager.Instance.SetpointsCollections;

            if (setpointsCollections != null)
            {
                foreach (var setpointsCollection in setpointsCollections)
                {
                    if (string.Equals(setpointsCollection.ReferenceName, "Active"))
                    {
                        foreach (var setpoints in setpointsCollection.Setpoints)
                        {
                            foreach (var setpoint in setpoints.Setpoints)
                            {
                                // A setpoint is pending only when its check box differs from its
                                // stored validity, for example IsChecked true while IsValid is
                                // false.
                                if (setpoint.IsChecked != setpoint.IsValid)
                                {
                                    _setpointsToUpdate.Add(setpoint);
                                }
                            }

                            _activeSetpointsCollections.Add(setpoints);
                        }                        
                    }
                }
            }

        }

        private void BtnFormClose_Click(object sender, EventArgs e)
        {
            Close();

            // The group list is discarded because undoing the check boxes does not need it.
            GetSetpoints(out List<ISetpoint> _setpointsToUpdate, out List<ISetpoints> _);

            // Reset IsChecked values back to original state.
            foreach (var setpoint in _setpointsToUpdate)
            {
                setpoint.IsChecked = setpoint.IsValid;
            }
        }

        /// <summary>
        /// First copies each changed check box into IsValid. Then, for every collected group, asks
        /// the active recording's collection for a new group with the same name and value-name
        /// provider. A group is skipped when CreateSetpoints returns null.
        /// </summary>
        private void ButtonFormSave_Click(object sender, EventArgs e)
        {
            Close();

            GetSetpoints(out List<ISetpoint> _setpointsToUpdate, out List<ISetpoints> _activeSetpointsCollections);

            // Update IsValid parameter with check-box status in specific rows.
            foreach (var setpoint in _setpointsToUpdate)
            {
                setpoint.IsValid = setpoint.IsChecked;
            }
            // Create new setpoint.
            foreach (var setpoints in _activeSetpointsCollections)
            {
                IWritableSetpointsCollection activeCollection =
                    SetpointsCollectionManager.Instance.ActiveRecordingSetpointsCollection;
                IWritableSetpoints newSetpoints = activeCollection.CreateSetpoints(setpoints.Name, setpoints.ValueNamesProvider);

                if (newSetpoints != null)
                {
                    newSetpoints.AddSetpoints(GetStartTimeUtc(), setpoints.Setpoints);
                }
            }
        }

        /// <summary>
        /// Builds the time from the active recording's UTC parts: the year, a 1-based day of the
        /// year, and an offset within the day. For example, day 32 adds 31 days to January 1 of
        /// that year. Day 0 or below is clamped to January 1 by Math.Max. With no active recording,
        /// the current UTC time is returned.
        /// </summary>
        private DateTime GetStartTimeUtc()
        {
            IRecording recording = RecordingHelper.GetActiveRecording();

            if (recording == null)
            {
                return DateTime.UtcNow;
            }

            // These starting values are replaced by GetUTCTime's out parameters.
            int year = 1;
            int day = 1;
            double msAfterMidnight = 0;

            recording.GetUTCTime(out year, out day, out msAfterMidnight);

            DateTime startTimeUtc = new DateTime(year, 1, 1, 0, 0, 0, 0);
            startTimeUtc = startTimeUtc.AddDays(Math.Max(day - 1, 0));
            startTimeUtc = startTimeUtc.AddSeconds(msAfterMidnight);

            return startTimeUtc;
        }

        /// <summary>
        /// The title-bar help button opens the help topic for this dialog.
        /// </summary>
        protected override void OnHelpButtonClicked(CancelEventArgs e)
        {
            PerceptionHelp.OpenPerceptionHelpFile(Perception.Interfaces.Help.ContextHelpTopicType.SetpointCollectionManager);
        }

        #region OnHandleCreated

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        #endregion OnHandleCreated

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the ToolTip created in InitializeComponent, so disposing components
            // also disposes the tooltip.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetpointCollectionManagerForm));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.buttonFormClose = new System.Windows.Forms.Button();
            this.setpointsEditorControl = new Perception.Sheets.PowerWizard.Controls.SetpointsEditorControl();
            this.buttonFormSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            // 
            // buttonFormClose
            // 
            resources.ApplyResources(this.buttonFormClose, "buttonFormClose");
            this.buttonFormClose.Name = "buttonFormClose";
            this.toolTip.SetToolTip(this.buttonFormClose, resources.GetString("buttonFormClose.ToolTip"));
            this.buttonFormClose.UseVisualStyleBackColor = true;
            this.buttonFormClose.Click += new System.EventHandler(this.BtnFormClose_Click);
            // 
            // buttonFormSave
            // 
            resources.ApplyResources(this.buttonFormSave, "buttonFormSave");
            this.buttonFormSave.Name = "buttonFormSave";
            this.toolTip.SetToolTip(this.buttonFormSave, resources.GetString("buttonFormSave.ToolTip"));
            this.buttonFormSave.UseVisualStyleBackColor = true;
            this.buttonFormSave.Click += new System.EventHandler(this.ButtonFormSave_Click);
            // 
            // setpointsEditorControl
            // 
            resources.ApplyResources(this.setpointsEditorControl, "setpointsEditorControl");
            this.setpointsEditorControl.Name = "setpointsEditorControl";
            this.setpointsEditorControl.Padding = new System.Windows.Forms.Padding(0, 0, 0, this.buttonFormClose.Height + 16);
            this.setpointsEditorControl.Padding = new System.Windows.Forms.Padding(0, 0, 0, this.buttonFormSave.Height + 16);
            // 
            // SetpointCollectionManagerForm
            // 
            this.AcceptButton = this.buttonFormSave;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.buttonFormSave);
            this.Controls.Add(this.buttonFormClose);
            this.Controls.Add(this.setpointsEditorControl);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetpointCollectionManagerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Perception.Sheets.PowerWizard.Controls.SetpointsEditorControl setpointsEditorControl;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button buttonFormClose;
        private System.Windows.Forms.Button buttonFormSave;
    }
}
