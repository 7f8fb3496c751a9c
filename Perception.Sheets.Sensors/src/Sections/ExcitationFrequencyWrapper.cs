/*
 * Pairs an integer excitation frequency with display text, so a dropdown shows the text through
 * ToString while code reads the number through Value.
 */
namespace Perception.Sheets.Sensors.Sections
{
    // Wrapped int for representing excitation frequency in controller dropdown listboxes
    internal class ExcitationFrequencyWrapper
    {
        private int Val;
        private string Text;
  
        public ExcitationFrequencyWrapper(int iVal, string strText)
        {
            Val = iVal;
            Text = strText;
        }
        
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Has no setter, so the number cannot change after construction.
        /// </summary>
        public int Value
        {
            get
            {
                return Val;
            }
        }
    }
}
