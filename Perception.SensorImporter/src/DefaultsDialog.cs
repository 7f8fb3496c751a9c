/*
 * Edits the importer's stored default sensor settings through a form. The constructor fills the
 * sensor type, bridge factor, thermocouple and signal coupling lists. InitDialog then loads the
 * sensor group names and copies each value from Settings.Default into the controls.
 * SaveDefaultSettings reads the controls back into Settings.Default and persists them with Save; a
 * field whose control holds no usable value keeps its earlier stored value. Excitation is stored
 * in volts and is shown multiplied by 1000 when the second excitation type is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using PerceptionCommon;

using Perception.DXperience;
using Perception.SensorManagement;
using Perception.SensorImporter.Properties;
using Perception.Core.Conversion;
using Perception.XmlTools;

namespace Perception.SensorImporter {
    public class DefaultsDialog : global::Perception.DXperience.PerceptionForm {
        private IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private Label label2;
        private TextBox txtExcitation;
        private TextBox txtUnits;
        private Label label6;
        private Label label7;
        private ComboBox cbxRangePolarity;
        private ComboBox cbxExcitationType;
        private ComboBox cbxBridgeFactor;
        private Label label3;
        private Label label4;
        private Label label5;
        private ExComboBox cbxThermoCoupleType;
        private ExComboBox cbxSignalCoupling;
        private Label label1;
        private ComboBox cbxPreferedGroup;
        private Label label8;
        private ExComboBox cbxDefaultSensorType;
        private Label label9;
        private CheckBox chkRMSRange;

        /// <summary>
        /// Bridge factors offered in cbxBridgeFactor. They are added as boxed doubles, so
        /// SaveDefaultSettings can cast SelectedItem back to double and InitDialog can find the
        /// stored factor by its index here.
        /// </summary>
        double[] m_DefaultBridgeValues = new double[] { 1.0, 1.127, 1.3, 2.0, 2.54, 2.6, 4 };


        public DefaultsDialog() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            SensorTypeValueConvertor.FillDestinationSensorTypes(cbxDefaultSensorType);
            // Replaces the string items that InitializeComponent added from resources with the
            // double values from m_DefaultBridgeValues.
            cbxBridgeFactor.Items.Clear();
            for (int ind = 0; ind < m_DefaultBridgeValues.Length; ind++) {
                cbxBridgeFactor.Items.Add(m_DefaultBridgeValues[ind]);
            }
            ThermoCoupleConvertor.FillDestinationThermoCoupleTypes(cbxThermoCoupleType);
            SignalCouplingConvertor.FillSignalCouplings(cbxSignalCoupling);
            // Runs last because it selects entries in the lists filled above.
            InitDialog();
        }


        /// <summary>
        /// Copies Settings.Default into the controls. The group box is not a drop-down list, so a
        /// stored group name that is not among the current groups is still shown as text.
        /// </summary>
        private void InitDialog() {
            cbxPreferedGroup.Items.Clear();
            List<ISensorGroup> listGroups = new List<ISensorGroup>();
            SourceGrid.GetAllSensorGroups(ref listGroups);

            for (int ind = 0; ind < listGroups.Count; ind++) {
                cbxPreferedGroup.Items.Add(listGroups[ind].Name);
            }

            chkRMSRange.Checked = Settings.Default.DefaultRMSRange;
            cbxPreferedGroup.Text = Settings.Default.DefaultGroupName;
            cbxDefaultSensorType.SetSelectedObject(Settings.Default.DefaultSensorType);
            // If the stored sensor type is not in the list, the first entry is selected instead.
            if (cbxDefaultSensorType.SelectedIndex < 0) {
                cbxDefaultSensorType.SelectedIndex = 0;
            }

            double dExcitation = Settings.Default.DefaultExcitation;
            // Stored excitation is in volts. For the other type it is shown multiplied by 1000, so
            // a stored 0.005 appears as 5 with index 1 selected.
            if (Settings.Default.DefaultExcitationTypeIsVolt) {
                txtExcitation.Text = dExcitation.ToString();
                cbxExcitationType.SelectedIndex = 0;
            } else {
                dExcitation = dExcitation * 1000;
                txtExcitation.Text = dExcitation.ToString();
                cbxExcitationType.SelectedIndex = 1;
            }

            // Any positive stored polarity maps to index 1; zero or a negative value maps to index
            // 0.
            if (Settings.Default.DefaultRangePolarity > 0) {
                cbxRangePolarity.SelectedIndex = 1;
            } else {
                cbxRangePolarity.SelectedIndex = 0;
            }

            txtUnits.Text = Settings.Default.DefaultUnits;
            double dbridgeFactor = Settings.Default.DefaultBridgeFactor;
            // Uses exact equality against the table. A stored factor that is not in the table
            // leaves no selection, and saving then keeps the stored value.
            for (int ind = 0; ind < m_DefaultBridgeValues.Length; ind++) {
                if (m_DefaultBridgeValues[ind] == dbridgeFactor) {
                    cbxBridgeFactor.SelectedIndex = ind;
                    break;
                }
            }
            cbxThermoCoupleType.SetSelectedObject(Settings.Default.DefaultThermoCoupleType);
            Int32 iSignalCoupling = Settings.Default.DefaultSignalCoupling;
            cbxSignalCoupling.SetSelectedObject(iSignalCoupling);
        }

        /// <summary>
        /// Writes the control values back to Settings.Default and persists them. Text that fails to
        /// parse and lists with no selection are skipped, so those stored settings stay unchanged.
        /// </summary>
        public void SaveDefaultSettings() {

            Settings.Default.DefaultRMSRange = chkRMSRange.Checked;

            Settings.Default.DefaultGroupName = cbxPreferedGroup.Text;
            Object aSelObj = cbxDefaultSensorType.GetSelectedObject();
            if (aSelObj != null) {
                Settings.Default.DefaultSensorType = aSelObj.ToString();
            }

            if (cbxExcitationType.SelectedIndex == 0) {
                Settings.Default.DefaultExcitationTypeIsVolt = true;
            } else {
                Settings.Default.DefaultExcitationTypeIsVolt = false;
            }

            // Text that cannot be parsed gives NaN and leaves the stored excitation as it was.
            // With index 1 selected the entry is divided by 1000, so 5 is saved as 0.005 volts.
            double dVal = FloatingPoint.ConvertStringToDouble(txtExcitation.Text);
            if (!Double.IsNaN(dVal)) {
                if (cbxExcitationType.SelectedIndex > 0) {
                    dVal = dVal / 1000;
                }
                Settings.Default.DefaultExcitation = dVal;
            }
            Settings.Default.DefaultUnits = txtUnits.Text;
            // The index itself is stored, so a stored polarity of 2 is shown as index 1 and saved
            // back as 1.
            Settings.Default.DefaultRangePolarity = (Int16)cbxRangePolarity.SelectedIndex;

            if (cbxBridgeFactor.SelectedItem != null) {
                Settings.Default.DefaultBridgeFactor = (double)cbxBridgeFactor.SelectedItem;
            }

            Object aSelTCObj = cbxThermoCoupleType.GetSelectedObject();
            if (aSelTCObj != null) {
                Settings.Default.DefaultThermoCoupleType = (Int32)aSelTCObj;
            }

            // The selected object is round-tripped through its string form, and the setting is
            // written only when that text parses as an integer.
            Object aSelSCObj = cbxSignalCoupling.GetSelectedObject();
            if (aSelSCObj != null) {
                String strVal = aSelSCObj.ToString();
                int iVal = 1;
                if (Int32.TryParse(strVal, out iVal)) {
                    Settings.Default.DefaultSignalCoupling = iVal;
                }
            }

            Settings.Default.Save();
        }




        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components holds the ExComboBox instances that InitializeComponent creates with this
            // container.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);


        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultsDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtExcitation = new System.Windows.Forms.TextBox();
            this.txtUnits = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.cbxRangePolarity = new System.Windows.Forms.ComboBox();
            this.cbxExcitationType = new System.Windows.Forms.ComboBox();
            this.cbxBridgeFactor = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxPreferedGroup = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.chkRMSRange = new System.Windows.Forms.CheckBox();
            this.cbxDefaultSensorType = new Perception.SensorImporter.ExComboBox(this.components);
            this.cbxSignalCoupling = new Perception.SensorImporter.ExComboBox(this.components);
            this.cbxThermoCoupleType = new Perception.SensorImporter.ExComboBox(this.components);
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtExcitation
            // 
            resources.ApplyResources(this.txtExcitation, "txtExcitation");
            this.txtExcitation.Name = "txtExcitation";
            // 
            // txtUnits
            // 
            resources.ApplyResources(this.txtUnits, "txtUnits");
            this.txtUnits.Name = "txtUnits";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // cbxRangePolarity
            // 
            this.cbxRangePolarity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxRangePolarity.FormattingEnabled = true;
            this.cbxRangePolarity.Items.AddRange(new object[] {
            resources.GetString("cbxRangePolarity.Items"),
            resources.GetString("cbxRangePolarity.Items1")});
            resources.ApplyResources(this.cbxRangePolarity, "cbxRangePolarity");
            this.cbxRangePolarity.Name = "cbxRangePolarity";
            // 
            // cbxExcitationType
            // 
            this.cbxExcitationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxExcitationType.FormattingEnabled = true;
            this.cbxExcitationType.Items.AddRange(new object[] {
            resources.GetString("cbxExcitationType.Items"),
            resources.GetString("cbxExcitationType.Items1")});
            resources.ApplyResources(this.cbxExcitationType, "cbxExcitationType");
            this.cbxExcitationType.Name = "cbxExcitationType";
            // 
            // cbxBridgeFactor
            // 
            this.cbxBridgeFactor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxBridgeFactor.FormattingEnabled = true;
            this.cbxBridgeFactor.Items.AddRange(new object[] {
            resources.GetString("cbxBridgeFactor.Items"),
            resources.GetString("cbxBridgeFactor.Items1"),
            resources.GetString("cbxBridgeFactor.Items2"),
            resources.GetString("cbxBridgeFactor.Items3"),
            resources.GetString("cbxBridgeFactor.Items4"),
            resources.GetString("cbxBridgeFactor.Items5"),
            resources.GetString("cbxBridgeFactor.Items6")});
            resources.ApplyResources(this.cbxBridgeFactor, "cbxBridgeFactor");
            this.cbxBridgeFactor.Name = "cbxBridgeFactor";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbxPreferedGroup
            // 
            this.cbxPreferedGroup.FormattingEnabled = true;
            resources.ApplyResources(this.cbxPreferedGroup, "cbxPreferedGroup");
            this.cbxPreferedGroup.Name = "cbxPreferedGroup";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // chkRMSRange
            // 
            resources.ApplyResources(this.chkRMSRange, "chkRMSRange");
            this.chkRMSRange.Name = "chkRMSRange";
            // 
            // cbxDefaultSensorType
            // 
            this.cbxDefaultSensorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxDefaultSensorType.FormattingEnabled = true;
            resources.ApplyResources(this.cbxDefaultSensorType, "cbxDefaultSensorType");
            this.cbxDefaultSensorType.Name = "cbxDefaultSensorType";
            // 
            // cbxSignalCoupling
            // 
            this.cbxSignalCoupling.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSignalCoupling.FormattingEnabled = true;
            resources.ApplyResources(this.cbxSignalCoupling, "cbxSignalCoupling");
            this.cbxSignalCoupling.Name = "cbxSignalCoupling";
            // 
            // cbxThermoCoupleType
            // 
            this.cbxThermoCoupleType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxThermoCoupleType.FormattingEnabled = true;
            resources.ApplyResources(this.cbxThermoCoupleType, "cbxThermoCoupleType");
            this.cbxThermoCoupleType.Name = "cbxThermoCoupleType";
            // 
            // DefaultsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.chkRMSRange);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbxDefaultSensorType);
            this.Controls.Add(this.cbxPreferedGroup);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cbxSignalCoupling);
            this.Controls.Add(this.cbxThermoCoupleType);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbxBridgeFactor);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbxExcitationType);
            this.Controls.Add(this.cbxRangePolarity);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtUnits);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtExcitation);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DefaultsDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
    }
}
