namespace Perception.Sheets.Sensors.Sections
{
    using PerceptionCommon;

    // Wrapped enum for representing linearization type in controller dropdown listboxes
    internal class SensorLinConversionTypeWrapper
    {
        /// <summary>
        /// Read back after a selection. Any code that can reach the item can change this field, and
        /// the label does not follow.
        /// </summary>
        internal SensorLinConversionType Type;
        
        private string Text;

        // Constructor
        public SensorLinConversionTypeWrapper(SensorLinConversionType eType, string strText)
        {
            Type = eType;
            Text = strText;		
        }

        // Returns the text representation of the linearization type - used for binding data
        public override string ToString()
        {
            // The list draws each item with this text, so two items with the same label look
            // identical even if their types differ.
            return Text;
        }
    }
}
