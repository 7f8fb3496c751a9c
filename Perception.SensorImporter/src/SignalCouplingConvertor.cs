/*
 * A value convertor for signal coupling that relabels the add/modify dialog and fills the
 * destination list with two fixed entries, DC paired with "1" and AC paired with "2".
 */
namespace Perception.SensorImporter
{
    public class SignalCouplingConvertor : ValueConvertor
    {
        public override void SetTitleAndInfoText(AddSensorTypeConvertor Dialog, bool bAdding)
        {
            // The base call runs first, so the title and info text assigned below replace whatever
            // it set.
            base.SetTitleAndInfoText(Dialog, bAdding);
            if (bAdding)
            {
                Dialog.Text = Properties.Resources.TITLE_AddNewSensorSignalCouplingPair;
            }
            else
            {
                Dialog.Text = Properties.Resources.TITLE_ModifySignalCouplingConversionpair;
            }

            Dialog.InfoLabel.Text = Properties.Resources.TXT_MapSourceSignalCoupling_to_Sensor;
        }

        public override void FillDestinationComboBox(ExComboBox cmbDestinationComboBox)
        {
            FillSignalCouplings(cmbDestinationComboBox);
        }

        public static void FillSignalCouplings(ExComboBox cmbDestinationComboBox)
        {
            // Clearing first keeps repeated calls from duplicating the two entries.
            cmbDestinationComboBox.ClearItems();

            cmbDestinationComboBox.AddItem(Properties.Resources.CBX_DC,"1");
            cmbDestinationComboBox.AddItem(Properties.Resources.CBX_AC, "2");

            // Index 0 selects DC, the first item added.
            cmbDestinationComboBox.SelectedIndex = 0;
        }
    }
}
