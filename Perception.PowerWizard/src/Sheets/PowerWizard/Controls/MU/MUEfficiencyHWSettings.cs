/*
 * Builds a dialog with one row per measurement uncertainty input, each row holding a name label, a
 * status picture and a "HW Settings" button. The three lists passed to the constructor are read by
 * the same row index. OnLoad creates the rows, and each button's Name holds its row index. A click
 * parses that index, OpenDialog shows the electrical or mechanical settings dialog, and the row's
 * status picture is then refreshed. When a dialog returns OK with ambient temperature shared, or
 * with its share flag changed, SetAmbTempForAllMethods pushes the temperature range and share flag
 * to every row and updates their validity flags and pictures.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Perception.PowerWizard.Properties;
using Perception.Controls.Generic.Help;
using Perception.Interfaces.Help;
using Perception.MU.Interfaces;
using Perception.Common.Helpers;
#endregion

namespace Perception.Sheets.PowerWizard.Controls.MU
{
    public class MUEfficiencyHWSettings : Form
    {
        #region Private variables 
        /// <summary>
        /// User settings per row, read by the same index as m_AllMUSettingsList and m_Names. Its
        /// Count drives the OnLoad loop and SetAmbTempForAllMethods, so the other two lists need at
        /// least as many entries.
        /// </summary>
        List<IMUCommonUserSettings> m_muSettingsList;
        List<IMUSettings> m_AllMUSettingsList;
        List<string> m_Names;

        /// <summary>
        /// Filled in OnLoad in row order, so entry i is the status picture of row i.
        /// </summary>
        List<PictureBox> m_MethodStatusImageList = new List<PictureBox>();
        ToolTip m_MethodStatusImageToolTip = new ToolTip();

        /// <summary>
        /// Any bit that is set in both this mask and ValidMUSettings marks the method as invalid.
        /// </summary>
        private const int MethodSettingsErrorMask = 0x1DFF0;
        /// <summary>
        /// Same test, applied to ValidMUUserSettings of the cached user settings.
        /// </summary>
        private const int UserSettingsErrorMask = 0x2000D;
        #endregion

        /// <summary>
        /// default constructor
        /// </summary>
        public MUEfficiencyHWSettings(List<IMUCommonUserSettings> MUSettingsList, List<string> Names, string CaptionName, List<IMUSettings> AllMUSettingsList)
        {
            // Must run first: it creates btnOk and transpLinedLabel_ReqPower, which the next lines
            // and HookUIControls use.
            InitializeComponent();
            transpLinedLabel_ReqPower.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            transpLinedLabel_ReqPower.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
            this.Text = "Measurement Uncertainty Settings of " + CaptionName;
            m_muSettingsList = MUSettingsList;
            m_AllMUSettingsList = AllMUSettingsList;
            m_Names = Names;
            HookUIControls();
            // Handlers are removed again once the form is disposed.
            this.Disposed += new System.EventHandler(OnDisposed);
        }

        #region Event handlers
        private void BtnHWSettings_Click(object sender, System.EventArgs e)
        {
            // The button Name is the row index written in OnLoad, so renaming the dynamic buttons
            // would break this parse.
            int nHWSettingsIdx = int.Parse((sender as Button).Name);
            OpenDialog(m_muSettingsList[nHWSettingsIdx], m_Names[nHWSettingsIdx], m_AllMUSettingsList[nHWSettingsIdx]);
            // Runs whether the dialog was accepted or cancelled, so the picture always matches the
            // current flags.
            SetMeasurementMethodStatusImage(m_AllMUSettingsList[nHWSettingsIdx], m_muSettingsList[nHWSettingsIdx], nHWSettingsIdx);
        }

        private void BtnOk_Click(object sender, System.EventArgs e)
        {
            // btnOk has DialogResult OK, so the form closes on its own. The owner is repainted so
            // it shows any changed settings.
            Owner.Invalidate();
        }

        private void MUEfficiencyHWSettings_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            PerceptionHelp.OpenPerceptionHelpFile(ContextHelpTopicType.PowerWizard_Setup_Page);
        }

        private void MUEfficiencyHWSettings_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is enabled in InitializeComponent, so Escape reaches the form even when a
            // child control has focus.
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }
        #endregion

        /// <summary>
        /// Add all controls (1 label, 1 button, 1 picture box) for every input
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Label lblInput;
            Button btninputHWSettings;
            PictureBox pictureValidMethod = new PictureBox();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MUEfficiencyHWSettings));

            // Base size for zero rows. Each row adds 30 to the height while rows are spaced 26
            // apart.
            this.Height = 115;
            this.Width = 350;
            for (int i = 0; i < m_muSettingsList.Count; i++)
            {
                lblInput = new Label();
                // The resource entries for "lblInput" supply the row 0 position and style. Each
                // row then shifts that position down.
                resources.ApplyResources(lblInput, "lblInput");
                lblInput.Name = "lblPower" + i.ToString();
                lblInput.Text = m_Names[i];
                // Row i sits i*26 below the template. For example, row 2 is 52 pixels lower than
                // row 0.
                lblInput.Location = new System.Drawing.Point(lblInput.Location.X, lblInput.Location.Y + i * 26);
                lblInput.Visible = true;
                Controls.Add(lblInput);

                pictureValidMethod = new PictureBox();
                resources.ApplyResources(pictureValidMethod, "pictureValidMethod");
                // Added before SetMeasurementMethodStatusImage, which looks the picture up by
                // index i in this list.
                m_MethodStatusImageList.Add(pictureValidMethod);
                SetMeasurementMethodStatusImage(m_AllMUSettingsList[i], m_muSettingsList[i], i);
                pictureValidMethod.Visible = true;
                this.Controls.Add(pictureValidMethod);

                btninputHWSettings = new Button();
                resources.ApplyResources(btninputHWSettings, "btnInputHWSettings");
                // Carries the row index that BtnHWSettings_Click parses.
                btninputHWSettings.Name = i.ToString();
                btninputHWSettings.Text = "HW Settings";
                // Right-aligns the button 42 pixels in from the form's right edge, using the
                // current form width.
                btninputHWSettings.Location = new System.Drawing.Point(Size.Width - btninputHWSettings.Size.Width - 42, btninputHWSettings.Location.Y + i * 26);
                btninputHWSettings.Click += new System.EventHandler(BtnHWSettings_Click);
                btninputHWSettings.UseVisualStyleBackColor = true;
                btninputHWSettings.Visible = true;
                Controls.Add(btninputHWSettings);

                // Placed after the button exists because its x position is the button's left edge
                // minus the picture width, so the picture sits just left of it.
                pictureValidMethod.Location = new System.Drawing.Point(Size.Width - btninputHWSettings.Size.Width - 42 - pictureValidMethod.Size.Width, pictureValidMethod.Location.Y + i * 26);

                // Grows the form by one row.
                this.Height += 30;
            }


        }

        /// <summary>
        /// This method set a picture box next the MU method button if this MU isn't set properpy (if need some information from the user)
        /// </summary>
        /// <param name="methodSettings"></param>
        /// <param name="methodCachedSettings"></param>
        /// <param name="imageIdx">Index of the picture in the list</param>
        private void SetMeasurementMethodStatusImage(IMUSettings methodSettings, IMUCommonUserSettings methodCachedSettings, int imageIdx)
        {
            //Check if this MU have an error preserve to shared parameters or to user input
            if (((int)methodSettings.ValidMUSettings & MethodSettingsErrorMask) > 0 || ((int)methodCachedSettings.ValidMUUserSettings & UserSettingsErrorMask) > 0)
            {
                //Set warning image and tooltip
                m_MethodStatusImageList[imageIdx].Image = Perception.PowerWizard.Properties.Resources.SPREADSHEET_MISC_WARNING;
                // Attaches the invalid-settings warning text to this row's picture.
                m_MethodStatusImageToolTip.SetToolTip(m_MethodStatusImageList[imageIdx], Resources.IDS_MU_WARNING_TOOLTIP_INVALIDSETTINGS);
            }
            else
            {
                //Set green image and without tooltip
                m_MethodStatusImageList[imageIdx].Image = Perception.PowerWizard.Properties.Resources.SPREADSHEET_MISC_SET;
                // Replaces any earlier warning tooltip, so a row that becomes valid keeps no stale
                // text.
                m_MethodStatusImageToolTip.SetToolTip(m_MethodStatusImageList[imageIdx], string.Empty);
            }
        }

        /// <summary>
        /// Open electrical setting or mehanical settings dialog, depend on the type of MU
        /// </summary>
        /// <param name="muSettings"></param>
        /// <param name="captionName"></param>
        /// <param name="allSettings"></param>
        private void OpenDialog(IMUCommonUserSettings muSettings, string captionName, IMUSettings allSettings)
        {
            //The muSetings is electrical
            if (muSettings is IMUUserSettingsElectrical) 
            {
                // The dialog edits the electrical user settings and also gets the method's shared
                // settings. Nothing is copied back unless it returns OK.
                MUElectricalSettingsAll MUElecSettingDlg = new MUElectricalSettingsAll(muSettings as IMUUserSettingsElectrical, captionName, allSettings as IMUSettingsElectrical);
                if (MUElecSettingDlg.ShowDialog(this) == DialogResult.OK)
                {
                    // True when the dialog shares the temperature, or when sharing changed. For
                    // example, stored true and dialog false gives a change, and every row is
                    // unshared.
                    if (MUElecSettingDlg.ShareAmbientTemp || muSettings.ShareAmbientTemp != MUElecSettingDlg.ShareAmbientTemp) //  Share changed from false to true, update ambient temps of other MU methods
                    {
                        SetAmbTempForAllMethods(MUElecSettingDlg.ShareAmbientTemp, MUElecSettingDlg.MinAmbientTemp, MUElecSettingDlg.MaxAmbientTemp);
                    }
                    // Copied for this row even when sharing is off, so a private range still
                    // reaches this method.
                    muSettings.MinAmbientTemp = MUElecSettingDlg.MinAmbientTemp;
                    muSettings.MaxAmbientTemp = MUElecSettingDlg.MaxAmbientTemp;
                    (muSettings as IMUUserSettingsElectrical).CTCalibrationTimes = MUElecSettingDlg.CTCalibrationTimes;
                    (muSettings as IMUUserSettingsElectrical).ShareCalibrationTime = MUElecSettingDlg.ShareCalibrationTime;
                    (muSettings as IMUUserSettingsElectrical).ValidMUUserSettings = MUElecSettingDlg.ValidMUUserSettings;
                }
            }
            //The muSettings is mehanical
            else if (muSettings is IMUUserSettingsMechanical)
            {
                // Mechanical counterpart of the electrical branch. The same OK-only copy-back rule
                // applies.
                MUMechanicalHWSettings MuMecSettingsDlg = new MUMechanicalHWSettings(muSettings as IMUUserSettingsMechanical, captionName, allSettings as IMUSettingsMechanical);
                if (MuMecSettingsDlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Same rule as the electrical branch: share on, or share flag changed,
                    // triggers the update of all rows.
                    if (MuMecSettingsDlg.ShareAmbientTemp || muSettings.ShareAmbientTemp != MuMecSettingsDlg.ShareAmbientTemp) //  Share changed from false to true, update ambient temps of other MU methods
                    {
                        SetAmbTempForAllMethods(MuMecSettingsDlg.ShareAmbientTemp, MuMecSettingsDlg.MinAmbientTemp, MuMecSettingsDlg.MaxAmbientTemp);
                    }
                    // The row's own range is kept whatever the share state.
                    muSettings.MinAmbientTemp = MuMecSettingsDlg.MinAmbientTemp;
                    muSettings.MaxAmbientTemp = MuMecSettingsDlg.MaxAmbientTemp;
                    (muSettings as IMUUserSettingsMechanical).MinTorqueRange = MuMecSettingsDlg.MinTorqueRange;
                    (muSettings as IMUUserSettingsMechanical).MaxTorqueRange = MuMecSettingsDlg.MaxTorqueRange;
                    (muSettings as IMUUserSettingsMechanical).ShareWorkingRange = MuMecSettingsDlg.ShareWorkingRange;
                    (muSettings as IMUUserSettingsMechanical).LongitudinalForceMaxLoad = MuMecSettingsDlg.LongitudinalForceMaxLoad;
                    (muSettings as IMUUserSettingsMechanical).LateralForceMaxLoad = MuMecSettingsDlg.LateralForceMaxLoad;
                    (muSettings as IMUUserSettingsMechanical).BendingTorqueMaxLoad = MuMecSettingsDlg.BendingTorqueMaxLoad;
                    (muSettings as IMUUserSettingsMechanical).IrregularStress = MuMecSettingsDlg.IrregularStress;
                    (muSettings as IMUUserSettingsMechanical).UseDefaultValue = MuMecSettingsDlg.UseDefaultValue;
                    (muSettings as IMUUserSettingsMechanical).ShareParasiticLoad = MuMecSettingsDlg.ShareParasiticLoad;
                    (muSettings as IMUUserSettingsMechanical).SensorAccuracy = MuMecSettingsDlg.SensorAccuracy;
                    (muSettings as IMUUserSettingsMechanical).ValidMUUserSettings = MuMecSettingsDlg.ValidMUUserSettings;
                }
            }
        }

        /// <summary>
        /// Set ambient temperature parameters to all MU methods in a list
        /// </summary>
        /// <param name="ShareTemp"></param>
        /// <param name="MinTemp"></param>
        /// <param name="MaxTemp"></param>
        private void SetAmbTempForAllMethods(bool ShareTemp, double MinTemp, double MaxTemp)
        {
            // Includes the row whose dialog was just accepted. Its temperatures are then written
            // again by the caller.
            for (int i = 0; i < m_muSettingsList.Count; i++)
            {
                IMUCommonUserSettings muSettings = m_muSettingsList[i];
                // With sharing on, every row gets the same range and its temperature error bit is
                // recomputed.
                if (ShareTemp)
                {
                    muSettings.ShareAmbientTemp = true;
                    muSettings.MinAmbientTemp = MinTemp;
                    muSettings.MaxAmbientTemp = MaxTemp;
                    // The range is valid only when strictly ascending. For example, Min 20 and Max
                    // 20 sets the error bit, while Min 10 and Max 40 clears it.
                    if (MinTemp < MaxTemp)
                    {
                        muSettings.ValidMUUserSettings &= ~MUErrors.ambientTemperatureParamsErr;
                        SetMeasurementMethodStatusImage(m_AllMUSettingsList[i], muSettings, i);
                    }
                    else
                    {
                        // Marks the row invalid, so SetMeasurementMethodStatusImage shows the
                        // warning, provided that bit is in UserSettingsErrorMask.
                        muSettings.ValidMUUserSettings |= MUErrors.ambientTemperatureParamsErr;
                        SetMeasurementMethodStatusImage(m_AllMUSettingsList[i], muSettings, i);
                    }
                }
                else
                {
                    // Unsharing only drops the flag. Each row keeps its temperatures and error
                    // bits.
                    muSettings.ShareAmbientTemp = false;
                }
            }
        }

        #region Plumbing
        private void OnDisposed(object sender, System.EventArgs e)
        {
            // Mirrors HookUIControls so the form's handlers are detached on disposal.
            UnhookUIControls();
        }

        private void HookUIControls()
        {
            // btnOk is created by InitializeComponent, so this must be called after it.
            this.btnOk.Click += new System.EventHandler(BtnOk_Click);
            this.KeyDown += new KeyEventHandler(MUEfficiencyHWSettings_KeyDown);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.MUEfficiencyHWSettings_HelpButtonClicked);
        }

        private void UnhookUIControls()
        {
            // Removal works with a new delegate because delegates compare equal when they have the
            // same target and method.
            this.btnOk.Click -= new System.EventHandler(BtnOk_Click);
            this.KeyDown -= new KeyEventHandler(MUEfficiencyHWSettings_KeyDown);
            this.HelpButtonClicked -= new System.ComponentModel.CancelEventHandler(this.MUEfficiencyHWSettings_HelpButtonClicked);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when Dispose is called from code, not from a finalizer.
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
            System.Windows.Forms.Label lblInput;
            System.Windows.Forms.Button btnInputHWSettings;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MUEfficiencyHWSettings));
            this.transpLinedLabel_ReqPower = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.btnOk = new System.Windows.Forms.Button();
            this.pictureValidMethod = new System.Windows.Forms.PictureBox();
            lblInput = new System.Windows.Forms.Label();
            btnInputHWSettings = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureValidMethod)).BeginInit();
            this.SuspendLayout();
            // 
            // lblInput
            // 
            resources.ApplyResources(lblInput, "lblInput");
            lblInput.Name = "lblInput";
            // 
            // btnInputHWSettings
            // 
            resources.ApplyResources(btnInputHWSettings, "btnInputHWSettings");
            btnInputHWSettings.Name = "btnInputHWSettings";
            // 
            // transpLinedLabel_ReqPower
            // 
            resources.ApplyResources(this.transpLinedLabel_ReqPower, "transpLinedLabel_ReqPower");
            this.transpLinedLabel_ReqPower.Name = "transpLinedLabel_ReqPower";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // pictureValidMethod
            // 
            resources.ApplyResources(this.pictureValidMethod, "pictureValidMethod");
            this.pictureValidMethod.Name = "pictureValidMethod";
            this.pictureValidMethod.TabStop = false;
            // 
            // MUEfficiencyHWSettings
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pictureValidMethod);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(btnInputHWSettings);
            this.Controls.Add(lblInput);
            this.Controls.Add(this.transpLinedLabel_ReqPower);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MUEfficiencyHWSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureValidMethod)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// private variables
        /// </summary>
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transpLinedLabel_ReqPower;
        /// <summary>
        /// Container for designer-created components, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button btnOk;
        private PictureBox pictureValidMethod;
    }
}
