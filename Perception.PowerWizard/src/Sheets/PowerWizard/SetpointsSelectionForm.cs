/*
 * Shows a small modal picker that lists setpoints groups in a sorted drop-down and returns the
 * chosen group. The constructor sets the prompt text, wraps each group in a
 * ComboBoxSetpointsFormatter and selects the first entry after sorting. SelectedItem unwraps the
 * chosen entry. The OK and Cancel buttons set DialogResult, and Escape also cancels.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.DXperience;
using Perception.PowerWizard;
using Perception.SetpointData.Interfaces;

namespace Perception.Sheets.PowerWizard
{
    public class SetpointsSelectionForm : PerceptionForm
    {
        /// <summary>
        /// An empty list leaves the combo box with nothing selected, so SelectedItem then returns
        /// null.
        /// </summary>
        public SetpointsSelectionForm(string text, IReadOnlyList<ISetpoints> setpointsList)
        {
            this.InitializeComponent();

            this.lblSelect.Text = text;

            // Sorting is turned on before items are added, so index 0 is the first entry in sorted
            // order, not the first element of setpointsList.
            this.cmbSetpoints.Sorted = true;
            this.cmbSetpoints.Items.Clear();

            foreach (var setpoints in setpointsList)
            {
                this.cmbSetpoints.Items.Add(new ComboBoxSetpointsFormatter(setpoints));
            }

            if (this.cmbSetpoints.Items.Count > 0)
            {
                this.cmbSetpoints.SelectedIndex = 0;
            }
        }

        public ISetpoints SelectedItem
        {
            get
            {
                // Returns null when nothing is selected or when the selected entry is not a
                // formatter.
                var item = this.cmbSetpoints.SelectedItem as ComboBoxSetpointsFormatter;
                return item?.Value;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Masking off the modifier bits means Escape held with Shift or Ctrl also cancels.
            Keys key = keyData & Keys.KeyCode;

            if (key == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                // Close is posted through BeginInvoke rather than called here. Returning true
                // marks the key as handled, so the base class does not process it.
                this.BeginInvoke(new MethodInvoker(Close));
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetpointsSelectionForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmbSetpoints = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lblSelect = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cmbSetpoints
            // 
            resources.ApplyResources(this.cmbSetpoints, "cmbSetpoints");
            this.cmbSetpoints.BorderColor = System.Drawing.Color.Transparent;
            this.cmbSetpoints.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSetpoints.FormattingEnabled = true;
            this.cmbSetpoints.Name = "cmbSetpoints";
            // 
            // lblSelect
            // 
            resources.ApplyResources(this.lblSelect, "lblSelect");
            this.lblSelect.Name = "lblSelect";
            // 
            // SetpointsSelectionForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblSelect);
            this.Controls.Add(this.cmbSetpoints);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetpointsSelectionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmbSetpoints;
        private System.Windows.Forms.Label lblSelect;
    }
}
