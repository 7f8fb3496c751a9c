using System.Windows.Forms;
using Perception.Common.Formatters;
using Perception.Core.Conversion;

namespace Perception.Controls
{
    /// <summary>A combo box for a number no larger than its maximum; its list items are shown through the formatter.</summary>
    public class NumberLimitingComboBox : ComboBox
    {
        public DoubleUnitsFormatter Formatter { get; set; }

        public double Maximum { get; set; } = double.MaxValue;

        /// <summary>The number in the text; setting it keeps it to the maximum.</summary>
        public double Value
        {
            get { return FloatingPoint.ConvertStringToDouble(Text); }
            set
            {
                if (value > Maximum)
                    value = Maximum;
                Text = Formatter != null ? Formatter.Format(value) : value.ToString();
            }
        }

        protected override void OnFormat(ListControlConvertEventArgs e)
        {
            if (Formatter != null && e.ListItem is double)
                e.Value = Formatter.Format((double)e.ListItem);
            base.OnFormat(e);
        }
    }
}
