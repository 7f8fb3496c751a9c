/*
 * Fills the destination combo box with thermocouple types and sets the pair dialog's title and
 * info text for adding or modifying. Each of the nine entries pairs a localized caption with the
 * integer value of a CtrlThermoCoupleType member, and that number is what a saved pair keeps as
 * its destination.
 */
namespace Perception.SensorImporter
{
    /// <summary>
    /// Maps source thermocouple type names onto the TEMPERATURE_TYPE values of the measurement
    /// system.
    /// </summary>
    public class ThermoCoupleConvertor : ValueConvertor
    {
        /// <summary>
        /// Forwards to the static fill, so other callers can build the same thermocouple list
        /// without an instance.
        /// </summary>
        public override void FillDestinationComboBox(ExComboBox cmbDestinationComboBox)
        {
            FillDestinationThermoCoupleTypes(cmbDestinationComboBox);
        }

        /// <summary>
        /// Base setup runs first; the title and info label written afterwards are the values the
        /// dialog keeps.
        /// </summary>
        public override void SetTitleAndInfoText(AddSensorTypeConvertor Dialog, bool bAdding)
        {
            base.SetTitleAndInfoText(Dialog, bAdding);
            if (bAdding)
            {
                Dialog.Text = Properties.Resources.TITLE_AddNewThermoCoupleConversionPair;
            }
            else
            {
                Dialog.Text = Properties.Resources.TITLE_ModifyThermoCoupleConversionPair;
            }

            Dialog.InfoLabel.Text = Properties.Resources.TXT_MapSourceThermoCoupleType;
        }

        /// <summary>
        /// The stored value is the integer value of Sensor.TEMPERATURE_TYPE, so reordering or
        /// renumbering that enum changes what saved mappings mean. Unlike the other lists, no entry
        /// is preselected here.
        /// </summary>
        public static void FillDestinationThermoCoupleTypes(ExComboBox cmbDestinationComboBox)
        {
            // Clearing first lets the same box be filled again without keeping entries from an
            // earlier fill.
            cmbDestinationComboBox.ClearItems();
            // string.Format with "{0}" yields the caption text itself. The value is cast to int,
            // so the stored destination is a number, not a string key as in the sensor type list.
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_B), (int)Perception.ILO.Engine.CtrlThermoCoupleType.B);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_C), (int)Perception.ILO.Engine.CtrlThermoCoupleType.C);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_E ), (int)Perception.ILO.Engine.CtrlThermoCoupleType.E);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_J), (int)Perception.ILO.Engine.CtrlThermoCoupleType.J);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_K), (int)Perception.ILO.Engine.CtrlThermoCoupleType.K);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_N), (int)Perception.ILO.Engine.CtrlThermoCoupleType.N);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_R), (int)Perception.ILO.Engine.CtrlThermoCoupleType.R);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_S), (int)Perception.ILO.Engine.CtrlThermoCoupleType.S);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_T), (int)Perception.ILO.Engine.CtrlThermoCoupleType.T);
        }
    }
}
