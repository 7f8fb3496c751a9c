/*
 * Lets the user tick which calculations, one per CalcType value, a calculation key uses. The
 * constructor replaces the designer's resource-loaded items with CalcType display strings in enum
 * order, so item i stands for the i-th enum value. Assigning CalcKeyButton copies the key's
 * Calculations flags onto the boxes by that same index. Two buttons check or clear every item, and
 * OK and Cancel close the dialog with the matching result.
 */
using System;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public partial class CalculationSelector : Form
    {
        private CalcKeyButton m_CalcKeyButton = null;

        public CalculationSelector()
        {
            InitializeComponent();
            // Must follow InitializeComponent, whose item list it discards.
            InitCheckedListBox();
        }

        private void InitCheckedListBox()
        {
            checkedListBoxCalculations.Items.Clear();
            CalcType[] enums = (CalcType[])Enum.GetValues(typeof(CalcType));
            for (int i = 0; i < enums.Length; i++)
            {
                checkedListBoxCalculations.Items.Add(DisplayCalculatorKeyAction.CalcTypeToString(enums[i]));
            }
        }

        public CalcKeyButton CalcKeyButton
        {
            get 
            {
                return m_CalcKeyButton;
            }
            set 
            { 
                m_CalcKeyButton = value;

                UdateUI();
            }
        }

        private void UdateUI()
        {
            if (m_CalcKeyButton == null)
            {
                return;
            }
            for (int i = 0; i < checkedListBoxCalculations.Items.Count; i++)
            {
                // Calculations is read by list position, so it needs at least as many entries as
                // CalcType has values.
                checkedListBoxCalculations.SetItemChecked(i, m_CalcKeyButton.Calculations[i]);
            }
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < checkedListBoxCalculations.Items.Count; i++)
            {
                checkedListBoxCalculations.SetItemChecked(i, true);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < checkedListBoxCalculations.Items.Count; i++)
            {
                checkedListBoxCalculations.SetItemChecked(i, false);
            }
        }
    }
}
