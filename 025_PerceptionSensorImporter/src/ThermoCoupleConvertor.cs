namespace Perception.SensorImporter
{
    /// <summary>
    /// Maps source thermocouple type names onto the TEMPERATURE_TYPE values of the measurement
    /// system.
    /// </summary>
    public class ThermoCoupleConvertor : ValueConvertor
    {
        public override void FillDestinationComboBox(ExComboBox cmbDestinationComboBox)
        {
            FillDestinationThermoCoupleTypes(cmbDestinationComboBox);
        }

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
            cmbDestinationComboBox.ClearItems();
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_B), (int)Sensor.TEMPERATURE_TYPE.TEMPTC_TYPE_B);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_C), (int)Sensor.TEMPERATURE_TYPE.TEMPTC_TYPE_C);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_E ), (int)Sensor.TEMPERATURE_TYPE.TEMPTC_TYPE_E);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_J), (int)Sensor.TEMPERATURE_TYPE.TEMPTC_TYPE_J);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_K), (int)Sensor.TEMPERATURE_TYPE.TEMPTC_TYPE_K);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_N), (int)Sensor.TEMPERATURE_TYPE.TEMPTC_TYPE_N);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_R), (int)Sensor.TEMPERATURE_TYPE.TEMPTC_TYPE_R);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_S), (int)Sensor.TEMPERATURE_TYPE.TEMPTC_TYPE_S);
            cmbDestinationComboBox.AddItem(string.Format("{0}", Properties.Resources.THERMO_TYPE_T), (int)Sensor.TEMPERATURE_TYPE.TEMPTC_TYPE_T);
        }
    }
}
