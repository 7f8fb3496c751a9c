/*
 * Shows a dialog where the user enters a data source name or a fixed value as the copy source and
 * picks a destination from a combo box of scalar formulas. The combo box is filled once, when the
 * dialog is built. When OK is clicked, the source is classified: a match in the data source pool
 * gives that source's type, and anything else is parsed as a number. A non-numeric result shows a
 * Continue/Cancel warning. Choosing Cancel turns the dialog's result into Cancel. Callers read the
 * chosen values back through Source and Destination.
 */
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Core.Conversion;
using Perception.DXperience;
using Perception.Interfaces;
using Perception.NavigatorTrees;
using Perception.Processing;
using Perception.Properties;
using Perception.RecordingInterface;
using System;
using System.Collections.Generic;

using System.Windows.Forms;


namespace Perception.Scripting
{
    /// <summary>
    /// form to view, edit and validate CopyValueToRTFormula properties
    /// </summary>
    public partial class CopyValueToRTFormulaActionPropertiesForm : PerceptionForm
    {
        /// <summary>
        /// CopyValueToRTFormulaActionPropertiesForm c'tor
        /// </summary>
        /// <param name="actionName"></param>
        public CopyValueToRTFormulaActionPropertiesForm(string actionName)
        {
            InitializeComponent();
            lblActionDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
            this.lblActionDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
            // The destination list exists only from this point on, so a Destination value assigned
            // later is set against a populated combo box.
            FillDestinationComboBox();
        }

        private void FillDestinationComboBox()
        {
            // A null list is tolerated and leaves the combo box empty.
            List<string> RTformulaVars = CopyValueToRTFormulaAction.GetRTF_ScalarFormulas();
            if (RTformulaVars != null)
            {
                for (int i = 0; i < RTformulaVars.Count; i++)
                {
                    this.cbxDestination.Items.Add(RTformulaVars[i]);
                }
            }
        }

        internal string Source
        {
            get { return dssSource.DataSourceName; }
            set { dssSource.DataSourceName = value; }
        }

        internal string Destination
        {
            get { return cbxDestination.Text; }
            set { cbxDestination.Text = value; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // STRING here means the name is not in the pool and does not parse as a number, or is
            // empty.
            DataSourceDataType srctype = GetSourceType(Source);
            if (srctype == DataSourceDataType.STRING)
            {
                string sMessage = string.Format(Resources.Userkey_CopyValToRT_Formula_NotPartOffConfiguration, Source);
                string sCaption = Resources.Userkey_CopyValToRT_Formula_DataSourceUnknown;

                DialogResult res = PerceptionMessageBox.Show(this, sMessage, sCaption,
                    PerceptionMessageBoxButtons.ContinueCancel,
                    PerceptionMessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);

                // Continue leaves DialogResult untouched, so the OK result assigned to btnOK
                // stands.
                if (res == DialogResult.Cancel)
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
            else if (srctype != DataSourceDataType.FLOATING &&
                srctype != DataSourceDataType.INTEGER &&
                srctype != DataSourceDataType.Undefined)
            {
                string sMessage = Properties.Resources.Userkey_CopyValToRT_Formula_NotNumerical;
                string sCaption = Properties.Resources.Userkey_CopyValToRT_Formula_DatasourceTypeConflict;

                DialogResult res = PerceptionMessageBox.Show(this, sMessage, sCaption,
                    PerceptionMessageBoxButtons.ContinueCancel,
                    PerceptionMessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);

                if (res == DialogResult.Cancel)
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
            Close();
        }

        /// <summary>
        /// Looks in the pool first and falls back to parsing the text. For example, "3.5" with no
        /// pool match gives FLOATING, "abc" gives STRING if the parse yields NaN, and an empty or
        /// null name gives STRING.
        /// </summary>
        private DataSourceDataType GetSourceType(string datasource)
        {
            Object localsource = datasource;
            DataSourceDataType retType = DataSourceDataType.INTEGER;

            IDataSrc src = CopyValueToRTFormulaAction.GetDataSourceFromPool(datasource);

            if (src != null) retType = src.DataType;
            else if (localsource is string)
            {
                if (string.IsNullOrEmpty(localsource as string))
                    retType = DataSourceDataType.STRING;
                else
                {
                    double num = FloatingPoint.ConvertStringToDouble(localsource as string);
                    if (!double.IsNaN(num)) retType = DataSourceDataType.FLOATING;
                    else retType = DataSourceDataType.STRING;
                }
            }
            else if (localsource == null) retType = DataSourceDataType.STRING;

            return retType;

        }

        /// <summary>
        /// The button's DialogResult is Cancel, so closing here returns Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

    }
}
