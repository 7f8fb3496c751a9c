namespace Perception.Sheets.Sensors.Sections
{
    using Perception.ILO.Engine;

    // Wrapped enum for representing signal types in controller dropdown listboxes
    internal struct CtrlChannelSignalCouplingWrapper
    {
        /// <summary>
        /// Read back after a selection to get the chosen coupling. As a struct, each copy carries
        /// its own value, so changes to a copy never reach the list item.
        /// </summary>
        internal CtrlChannelSignalCoupling Type;
        private string Text;
  
        // Constructor
        public CtrlChannelSignalCouplingWrapper(CtrlChannelSignalCoupling eType,
                                                string strText)
        {
            Type = eType;
            Text = strText;
        }

        // Returns the text representation of the signal type - used for binding data
        public override string ToString()
        {
            // The list draws each item with this text. A null label shows as an empty entry.
            return Text;
        }
    }
}
