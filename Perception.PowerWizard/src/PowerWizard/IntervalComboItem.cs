/*
 * Offers fixed interval choices of 0.2, 1 and 5 seconds in a combo box and selects the entry that
 * equals a given value. Entries show one decimal place with a seconds suffix and compare by exact
 * double value, with NaN treated as equal to NaN.
 */
using System;
using System.Windows.Forms;

using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    internal class IntervalComboItem
    {
        internal static void FillAveragingIntervalCombo(ComboBox cmbAveraging, double? value)
        {
            cmbAveraging.Items.Clear();

            cmbAveraging.Items.Add(new IntervalComboItem(0.2));
            cmbAveraging.Items.Add(new IntervalComboItem(1));
            cmbAveraging.Items.Add(new IntervalComboItem(5));

            SetSelectedAveragingInterval(cmbAveraging, value);
        }

        /// <summary>
        /// A null value leaves the selection alone. A value outside the three choices, such as 2,
        /// has no equal entry in the list.
        /// </summary>
        internal static void SetSelectedAveragingInterval(ComboBox cmbAveraging, double? value)
        {
            if (value != null)
            {
                // Select the Averaging item that matches the Setting
                cmbAveraging.SelectedItem = new IntervalComboItem(value.Value);
            }
        }

        #region Class Properties

        internal double Value
        {
            get; set;
        }

        #endregion Class Properties

        public IntervalComboItem(double value)
        {
            Value = value;
        }

        public override string ToString()
        {
            // Example: 0.2 shows as "0.2 s" and 5 as "5.0 s"; the decimal separator follows the
            // current culture.
            return Value.ToString("0.0 s");
        }

        public override bool Equals(object obj)
        {
            var compareObj = obj as IntervalComboItem;
            if (compareObj != null)
            {
                // NaN never equals itself under ==, so this case is needed for two NaN entries to
                // match.
                if ((double.IsNaN(compareObj.Value)) && (double.IsNaN(Value)))
                {
                    return true;
                }
                else
                {
                    // The comparison is exact, so 1.0 matches the 1-second entry while a computed
                    // 0.2000001 would not match 0.2.
                    return compareObj.Value == this.Value;
                }
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }


}
