/*
 * Edits which calculations a calculator key performs. The edit button opens a CalculationSelector
 * and copies its checked states back into the key, and UpdateUI then lists the enabled
 * calculations in a read-only text box.
 */
using System;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public partial class CalcKeyPropertiesControl : BaseKeyPropertiesControl
    {
        public CalcKeyPropertiesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The key is passed as a CalcKeyButton, or as null for another key type, and then nothing
        /// is written back. Checkbox i is copied to Calculations[i], so the list must hold at least
        /// as many items as the array.
        /// </summary>
        private void btnEditFunctions_Click(object sender, EventArgs e)
        {
            CalculationSelector dlg = new CalculationSelector();
            dlg.CalcKeyButton = m_baseKeyButton as CalcKeyButton;
            if (dlg.ShowDialog(this) == DialogResult.OK && dlg.CalcKeyButton != null)
            {
                for (int i = 0; i < dlg.CalcKeyButton.Calculations.Length; i++)
                {
                    dlg.CalcKeyButton.Calculations[i] = dlg.checkedListBoxCalculations.GetItemChecked(i);
                }
                UpdateUI();
            }
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            try
            {
                // m_bBusy stays raised while the text is filled and is cleared in finally, even if
                // filling throws.
                m_bBusy = true;
                if (m_baseKeyButton != null && m_baseKeyButton is CalcKeyButton)
                {
                    CalcKeyButton theCalcKeyButton = m_baseKeyButton as CalcKeyButton;

                    this.InittxtFunctions(theCalcKeyButton);
                }
            }
            finally
            {
                m_bBusy = false;
            }
        }

        /// <summary>
        /// Joins the names of the enabled calculations with semicolons, in index order; with
        /// Calculations {false, true, true}, the text is the names for CalcType 1 and 2 separated
        /// by one ";".
        /// </summary>
        private void InittxtFunctions(CalcKeyButton aCalcKeyButton)
        {
            string strFunctions = String.Empty;
            for (int i = 0; i < aCalcKeyButton.Calculations.Length; i++)
            {
                if (aCalcKeyButton.Calculations[i] == true)
                {
                    if (String.IsNullOrEmpty(strFunctions))
                    {
                        strFunctions = Perception.UserKeys.DisplayCalculatorKeyAction.CalcTypeToString((CalcType)i);
                    }
                    else
                    {
                        strFunctions = strFunctions + ";" + Perception.UserKeys.DisplayCalculatorKeyAction.CalcTypeToString((CalcType)i);
                    }
                }
            }
            this.txtFunctions.Text = strFunctions;
        }
    }
}
