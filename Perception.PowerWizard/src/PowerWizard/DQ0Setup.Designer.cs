namespace Perception.PowerWizard
{
    partial class DQ0Setup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DQ0Setup));
            this.cbbMechAngles = new System.Windows.Forms.ComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblRefAngle = new System.Windows.Forms.Label();
            this.rbMechAngle = new System.Windows.Forms.RadioButton();
            this.rbOther = new System.Windows.Forms.RadioButton();
            this.cbbOtherAngles = new System.Windows.Forms.ComboBox();
            this.lblPolePairs = new System.Windows.Forms.Label();
            this.lblOffAngle = new System.Windows.Forms.Label();
            this.nudPolePairs = new System.Windows.Forms.NumericUpDown();
            this.lblOutputSettings = new System.Windows.Forms.Label();
            this.cbAlignAxis = new System.Windows.Forms.CheckBox();
            this.nudOffset = new System.Windows.Forms.NumericUpDown();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.pbOther = new System.Windows.Forms.PictureBox();
            this.pbMech = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider2 = new System.Windows.Forms.ErrorProvider(this.components);
            this.cbComputeDqCurrent = new System.Windows.Forms.CheckBox();
            this.cbComputeZeroCurrent = new System.Windows.Forms.CheckBox();
            this.cbComputeDqVoltage = new System.Windows.Forms.CheckBox();
            this.cbComputeZeroVoltage = new System.Windows.Forms.CheckBox();
            this.cbComputeMean = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.errorProvider3 = new System.Windows.Forms.ErrorProvider(this.components);
            this.lblOffsetAngleUnit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudPolePairs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbOther)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMech)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider3)).BeginInit();
            this.SuspendLayout();
            // 
            // cbbMechAngles
            // 
            this.cbbMechAngles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbMechAngles.FormattingEnabled = true;
            resources.ApplyResources(this.cbbMechAngles, "cbbMechAngles");
            this.cbbMechAngles.Name = "cbbMechAngles";
            this.cbbMechAngles.SelectionChangeCommitted += new System.EventHandler(this.cbbMechAngles_SelectionChangeCommitted);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblRefAngle
            // 
            resources.ApplyResources(this.lblRefAngle, "lblRefAngle");
            this.lblRefAngle.Name = "lblRefAngle";
            // 
            // rbMechAngle
            // 
            resources.ApplyResources(this.rbMechAngle, "rbMechAngle");
            this.rbMechAngle.Name = "rbMechAngle";
            this.rbMechAngle.TabStop = true;
            this.rbMechAngle.UseVisualStyleBackColor = true;
            this.rbMechAngle.CheckedChanged += new System.EventHandler(this.rbMechAngle_CheckedChanged);
            // 
            // rbOther
            // 
            resources.ApplyResources(this.rbOther, "rbOther");
            this.rbOther.Name = "rbOther";
            this.rbOther.TabStop = true;
            this.rbOther.UseVisualStyleBackColor = true;
            // 
            // cbbOtherAngles
            // 
            this.cbbOtherAngles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbOtherAngles.FormattingEnabled = true;
            resources.ApplyResources(this.cbbOtherAngles, "cbbOtherAngles");
            this.cbbOtherAngles.Name = "cbbOtherAngles";
            this.cbbOtherAngles.SelectionChangeCommitted += new System.EventHandler(this.cbbOtherAngles_SelectionChangeCommitted);
            // 
            // lblPolePairs
            // 
            resources.ApplyResources(this.lblPolePairs, "lblPolePairs");
            this.lblPolePairs.Name = "lblPolePairs";
            // 
            // lblOffAngle
            // 
            resources.ApplyResources(this.lblOffAngle, "lblOffAngle");
            this.lblOffAngle.Name = "lblOffAngle";
            // 
            // nudPolePairs
            // 
            resources.ApplyResources(this.nudPolePairs, "nudPolePairs");
            this.nudPolePairs.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudPolePairs.Name = "nudPolePairs";
            this.nudPolePairs.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblOutputSettings
            // 
            resources.ApplyResources(this.lblOutputSettings, "lblOutputSettings");
            this.lblOutputSettings.Name = "lblOutputSettings";
            // 
            // cbAlignAxis
            // 
            resources.ApplyResources(this.cbAlignAxis, "cbAlignAxis");
            this.cbAlignAxis.Name = "cbAlignAxis";
            this.cbAlignAxis.UseVisualStyleBackColor = true;
            // 
            // nudOffset
            // 
            this.nudOffset.DecimalPlaces = 3;
            resources.ApplyResources(this.nudOffset, "nudOffset");
            this.nudOffset.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.nudOffset.Name = "nudOffset";
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // pbOther
            // 
            resources.ApplyResources(this.pbOther, "pbOther");
            this.pbOther.BackColor = System.Drawing.Color.Transparent;
            this.pbOther.Name = "pbOther";
            this.pbOther.TabStop = false;
            // 
            // pbMech
            // 
            resources.ApplyResources(this.pbMech, "pbMech");
            this.pbMech.BackColor = System.Drawing.Color.Transparent;
            this.pbMech.Name = "pbMech";
            this.pbMech.TabStop = false;
            // 
            // errorProvider2
            // 
            this.errorProvider2.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider2.ContainerControl = this;
            // 
            // cbComputeDqCurrent
            // 
            resources.ApplyResources(this.cbComputeDqCurrent, "cbComputeDqCurrent");
            this.cbComputeDqCurrent.Name = "cbComputeDqCurrent";
            this.cbComputeDqCurrent.UseVisualStyleBackColor = true;
            this.cbComputeDqCurrent.CheckedChanged += new System.EventHandler(this.cbComputeDqCurrent_CheckedChanged);
            // 
            // cbComputeZeroCurrent
            // 
            resources.ApplyResources(this.cbComputeZeroCurrent, "cbComputeZeroCurrent");
            this.cbComputeZeroCurrent.Name = "cbComputeZeroCurrent";
            this.cbComputeZeroCurrent.UseVisualStyleBackColor = true;
            this.cbComputeZeroCurrent.CheckedChanged += new System.EventHandler(this.cbComputeZeroCurrent_CheckedChanged);
            // 
            // cbComputeDqVoltage
            // 
            resources.ApplyResources(this.cbComputeDqVoltage, "cbComputeDqVoltage");
            this.cbComputeDqVoltage.Name = "cbComputeDqVoltage";
            this.cbComputeDqVoltage.UseVisualStyleBackColor = true;
            this.cbComputeDqVoltage.CheckedChanged += new System.EventHandler(this.cbComputeDqVoltage_CheckedChanged);
            // 
            // cbComputeZeroVoltage
            // 
            resources.ApplyResources(this.cbComputeZeroVoltage, "cbComputeZeroVoltage");
            this.cbComputeZeroVoltage.Name = "cbComputeZeroVoltage";
            this.cbComputeZeroVoltage.UseVisualStyleBackColor = true;
            this.cbComputeZeroVoltage.CheckedChanged += new System.EventHandler(this.cbComputeZeroVoltage_CheckedChanged);
            // 
            // cbComputeMean
            // 
            resources.ApplyResources(this.cbComputeMean, "cbComputeMean");
            this.cbComputeMean.Name = "cbComputeMean";
            this.cbComputeMean.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.cbComputeDqCurrent, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cbComputeMean, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.cbComputeZeroCurrent, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cbComputeZeroVoltage, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.cbComputeDqVoltage, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbAlignAxis, 0, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // errorProvider3
            // 
            this.errorProvider3.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider3.ContainerControl = this;
            // 
            // lblOffsetAngleUnit
            // 
            resources.ApplyResources(this.lblOffsetAngleUnit, "lblOffsetAngleUnit");
            this.lblOffsetAngleUnit.Name = "lblOffsetAngleUnit";
            // 
            // DQ0Setup
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.lblOffsetAngleUnit);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.pbMech);
            this.Controls.Add(this.pbOther);
            this.Controls.Add(this.nudOffset);
            this.Controls.Add(this.lblOutputSettings);
            this.Controls.Add(this.nudPolePairs);
            this.Controls.Add(this.lblOffAngle);
            this.Controls.Add(this.lblPolePairs);
            this.Controls.Add(this.cbbOtherAngles);
            this.Controls.Add(this.rbOther);
            this.Controls.Add(this.rbMechAngle);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblRefAngle);
            this.Controls.Add(this.cbbMechAngles);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DQ0Setup";
            this.ShowIcon = false;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DQ0Setup_HelpButtonClicked);
            ((System.ComponentModel.ISupportInitialize)(this.nudPolePairs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbOther)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMech)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbbMechAngles;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblRefAngle;
        private System.Windows.Forms.RadioButton rbMechAngle;
        private System.Windows.Forms.RadioButton rbOther;
        private System.Windows.Forms.ComboBox cbbOtherAngles;
        private System.Windows.Forms.Label lblPolePairs;
        private System.Windows.Forms.Label lblOffAngle;
        private System.Windows.Forms.NumericUpDown nudPolePairs;
        private System.Windows.Forms.Label lblOutputSettings;
        private System.Windows.Forms.CheckBox cbAlignAxis;
        private System.Windows.Forms.NumericUpDown nudOffset;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.PictureBox pbMech;
        private System.Windows.Forms.PictureBox pbOther;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ErrorProvider errorProvider2;
        private System.Windows.Forms.CheckBox cbComputeZeroCurrent;
        private System.Windows.Forms.CheckBox cbComputeDqCurrent;
        private System.Windows.Forms.CheckBox cbComputeZeroVoltage;
        private System.Windows.Forms.CheckBox cbComputeDqVoltage;
        private System.Windows.Forms.CheckBox cbComputeMean;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ErrorProvider errorProvider3;
        private System.Windows.Forms.Label lblOffsetAngleUnit;
    }
}
