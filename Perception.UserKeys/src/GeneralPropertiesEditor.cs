/*
 * Edits a key container's grid layout and help-info settings through five number boxes and a
 * checkbox. Assigning KeyContainer runs UpdateUI, which copies the container's values into the
 * controls while m_bBusy is set, so the change events raised by that loading are ignored. After
 * that, each control's handler writes its one value straight into the container, so edits apply
 * immediately with no separate save step. Every handler does nothing while the flag is set or when
 * no container is assigned.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Controls;
using Perception.WavCalc;

#endregion

namespace Perception.UserKeys
{
    /// <summary>
    /// Provides the editor associated with a key container.
    /// </summary>
    public class GeneralPropertiesEditor : UserControl
    {
        /// <summary>
        /// The container being edited; it stays null until KeyContainer is assigned, and every
        /// handler checks for that.
        /// </summary>
        private BaseKeyContainer m_KeyContainer;
        /// <summary>
        /// While true, the ValueChanged handlers ignore changes so that loading values into the
        /// controls in UpdateUI does not write them back to the container.
        /// </summary>
        private bool m_bBusy;
        private IContainer components;
        private NumericUpDown nupButtonHeight;
        private Label label4;
        private NumericUpDown numButtonWidth;
        private Label label3;
        private NumericUpDown nupNumberOfColumns;
        private Label label2;
        private NumericUpDown nupNumberOfRows;
        private Label label1;
        private NumericUpDown nupHelpInfoHeight;
        private Label label5;
        private CheckBox chkShowHelpInfo;

        public GeneralPropertiesEditor()
        {
            InitializeComponent();
        }

        public BaseKeyContainer KeyContainer
        {
            get { return m_KeyContainer; }
            // Assigning a container refreshes every control from it; null leaves the controls
            // showing their previous values.
            set
            {
                m_KeyContainer = value;
                UpdateUI();
            }
        }

        private void nupNumberOfRows_ValueChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_KeyContainer != null)
            {
                // The current row count comes from the container rather than from the box, because
                // the box already holds the new value by the time this handler runs.
                int prevRows = m_KeyContainer.MaxButtonsVertical;
                int newRows = (int) nupNumberOfRows.Value;

                // Rows are added one at a time at positions prevRows+1 through newRows, so going
                // from 3 to 5 rows inserts rows 4 and then 5.
                if (newRows > prevRows)
                {
                    for (int i = prevRows + 1; i <= newRows; i++)
                    {
                        m_KeyContainer.InsertButtonRow(i);
                    }
                }

                if (newRows < prevRows)
                {
                    // Rows are removed from the bottom upward, so going from 5 to 3 removes row 5
                    // and then row 4, and the lower indices stay valid while the loop runs.
                    for (int i = prevRows; i > newRows; i--)
                    {
                        m_KeyContainer.RemoveButtonRow(i);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the row handler, this one does not add or remove columns one by one; it sets the
        /// total button count and the row count directly.
        /// </summary>
        private void nupNumberOfColumns_ValueChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_KeyContainer != null)
            {
                // The total button count is rows times columns, so 4 rows by 10 columns gives 40
                // buttons; the row count is set again afterwards to keep the grid shape.
                m_KeyContainer.NumberOfButtons = (int) nupNumberOfRows.Value*(int) nupNumberOfColumns.Value;
                m_KeyContainer.MaxButtonsVertical = (int) nupNumberOfRows.Value;
            }
        }

        private void numButtonWidth_ValueChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_KeyContainer != null)
            {
                // The designer gives this box a minimum of 25, so widths below 25 never reach the
                // container; the height box has the same minimum.
                m_KeyContainer.ButtonWidth = (int) numButtonWidth.Value;
            }
        }

        private void nupButtonHeight_ValueChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_KeyContainer != null)
            {
                m_KeyContainer.ButtonHeight = (int) nupButtonHeight.Value;
            }
        }

        private void UpdateUI()
        {
            try
            {
                // The busy flag is set before the null check, and the finally block clears it on
                // every path, including the early return.
                m_bBusy = true;

                if (m_KeyContainer == null)
                {
                    return;
                }

                // NumericUpDown throws when a container value lies outside the box's Minimum and
                // Maximum, such as a width or height below 25; controls assigned before the throw
                // keep their new values, and the rest keep their old ones.
                nupNumberOfRows.Value = m_KeyContainer.MaxButtonsVertical;
                // The column count is derived by integer division, so 40 buttons over 4 rows shows
                // 10 columns, while 41 buttons would also show 10; MaxButtonsVertical must be
                // nonzero here.
                nupNumberOfColumns.Value = m_KeyContainer.NumberOfButtons/m_KeyContainer.MaxButtonsVertical;
                numButtonWidth.Value = m_KeyContainer.ButtonWidth;
                nupButtonHeight.Value = m_KeyContainer.ButtonHeight;
                nupHelpInfoHeight.Value = m_KeyContainer.HelpInfoHeight;
                // Setting Checked raises CheckedChanged only when the state changes, and the busy
                // flag keeps that event from writing back to the container.
                chkShowHelpInfo.Checked = m_KeyContainer.HelpInfoShow;
            }
            finally
            {
                m_bBusy = false;
            }
        }

        private void nupHelpInfoHeight_ValueChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_KeyContainer != null)
            {
                m_KeyContainer.HelpInfoHeight = (int) nupHelpInfoHeight.Value;
            }
        }

        private void chkShowHelpInfo_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_KeyContainer != null)
            {
                m_KeyContainer.HelpInfoShow = chkShowHelpInfo.Checked;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Starting values set here, such as 100 rows and 10 columns, show only until UpdateUI
        /// replaces them with the container's values.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (GeneralPropertiesEditor));
            nupButtonHeight = new NumericUpDown();
            label4 = new Label();
            numButtonWidth = new NumericUpDown();
            label3 = new Label();
            nupNumberOfColumns = new NumericUpDown();
            label2 = new Label();
            nupNumberOfRows = new NumericUpDown();
            label1 = new Label();
            nupHelpInfoHeight = new NumericUpDown();
            label5 = new Label();
            chkShowHelpInfo = new CheckBox();
            ((ISupportInitialize) nupButtonHeight).BeginInit();
            ((ISupportInitialize) numButtonWidth).BeginInit();
            ((ISupportInitialize) nupNumberOfColumns).BeginInit();
            ((ISupportInitialize) nupNumberOfRows).BeginInit();
            ((ISupportInitialize) nupHelpInfoHeight).BeginInit();
            SuspendLayout();
            // 
            // nupButtonHeight
            // 
            resources.ApplyResources(nupButtonHeight, "nupButtonHeight");
            nupButtonHeight.Minimum = new decimal(new int[] {25, 0, 0, 0});
            nupButtonHeight.Name = "nupButtonHeight";
            nupButtonHeight.Value = new decimal(new int[] {37, 0, 0, 0});
            nupButtonHeight.ValueChanged += nupButtonHeight_ValueChanged;
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // numButtonWidth
            // 
            resources.ApplyResources(numButtonWidth, "numButtonWidth");
            numButtonWidth.Minimum = new decimal(new int[] {25, 0, 0, 0});
            numButtonWidth.Name = "numButtonWidth";
            numButtonWidth.Value = new decimal(new int[] {50, 0, 0, 0});
            numButtonWidth.ValueChanged += numButtonWidth_ValueChanged;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // nupNumberOfColumns
            // 
            resources.ApplyResources(nupNumberOfColumns, "nupNumberOfColumns");
            nupNumberOfColumns.Minimum = new decimal(new int[] {1, 0, 0, 0});
            nupNumberOfColumns.Name = "nupNumberOfColumns";
            nupNumberOfColumns.Value = new decimal(new int[] {10, 0, 0, 0});
            nupNumberOfColumns.ValueChanged += nupNumberOfColumns_ValueChanged;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // nupNumberOfRows
            // 
            resources.ApplyResources(nupNumberOfRows, "nupNumberOfRows");
            nupNumberOfRows.Minimum = new decimal(new int[] {1, 0, 0, 0});
            nupNumberOfRows.Name = "nupNumberOfRows";
            nupNumberOfRows.Value = new decimal(new int[] {100, 0, 0, 0});
            nupNumberOfRows.ValueChanged += nupNumberOfRows_ValueChanged;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // nupHelpInfoHeight
            // 
            resources.ApplyResources(nupHelpInfoHeight, "nupHelpInfoHeight");
            nupHelpInfoHeight.Name = "nupHelpInfoHeight";
            nupHelpInfoHeight.Value = new decimal(new int[] {41, 0, 0, 0});
            nupHelpInfoHeight.ValueChanged += nupHelpInfoHeight_ValueChanged;
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // chkShowHelpInfo
            // 
            resources.ApplyResources(chkShowHelpInfo, "chkShowHelpInfo");
            chkShowHelpInfo.Name = "chkShowHelpInfo";
            chkShowHelpInfo.UseVisualStyleBackColor = true;
            chkShowHelpInfo.CheckedChanged += chkShowHelpInfo_CheckedChanged;
            // 
            // GeneralPropertiesEditor
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(chkShowHelpInfo);
            Controls.Add(nupHelpInfoHeight);
            Controls.Add(label5);
            Controls.Add(nupButtonHeight);
            Controls.Add(label4);
            Controls.Add(numButtonWidth);
            Controls.Add(label3);
            Controls.Add(nupNumberOfColumns);
            Controls.Add(label2);
            Controls.Add(nupNumberOfRows);
            Controls.Add(label1);
            Name = "GeneralPropertiesEditor";
            ((ISupportInitialize) nupButtonHeight).EndInit();
            ((ISupportInitialize) numButtonWidth).EndInit();
            ((ISupportInitialize) nupNumberOfColumns).EndInit();
            ((ISupportInitialize) nupNumberOfRows).EndInit();
            ((ISupportInitialize) nupHelpInfoHeight).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
