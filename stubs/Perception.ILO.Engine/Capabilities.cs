// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the capabilities of a setting: whether
// it can be changed, how it is entered (a list of values, each enabled or not, or a range from lower to upper bound).
using System;

namespace Perception.ILO.Engine
{
    public class Capabilities
    {
        public Capabilities(CtrlSettingUsage settingUsage)
        {
            SettingUsage = settingUsage;
            LowerBound = 0.0;
            UpperBound = 0.0;
        }

        /// <summary>A setting chosen from a list of values; every value is enabled unless enabled says otherwise.</summary>
        public Capabilities(CtrlSettingUsage settingUsage, Array valueListItems, Array valueListItemsEnabled = null)
            : this(settingUsage)
        {
            EntryType = CtrlEntryType.ctrlEntryList;
            ValueListItems = valueListItems;
            if (valueListItems != null && valueListItemsEnabled == null)
                valueListItemsEnabled = new CtrlEntryEnabled[valueListItems.Length];
            ValueListItemsEnabled = valueListItemsEnabled;
        }

        /// <summary>A setting entered as a number from lower to upper bound.</summary>
        public Capabilities(CtrlSettingUsage settingUsage, double lowerBound, double upperBound)
            : this(settingUsage)
        {
            EntryType = CtrlEntryType.EditControl;
            SettingsType = CtrlSettingType.ctrlSettingTypeFloat;
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        /// <summary>The capabilities of a setting the item does not have.</summary>
        public static Capabilities NotSupported
        {
            get { return new Capabilities(CtrlSettingUsage.NotAvailable); }
        }

        public CtrlSettingUsage SettingUsage { get; private set; }
        public CtrlEntryType EntryType { get; set; }
        public CtrlSettingType SettingsType { get; set; }
        public Array ValueListItems { get; private set; }
        public Array ValueListItemsEnabled { get; private set; }
        public object LowerBound { get; set; }
        public object UpperBound { get; set; }

        /// <summary>Whether the value is in the list of values and enabled there.</summary>
        public bool IsListItemAllowed(object value)
        {
            if (ValueListItems == null)
                return false;
            for (int i = ValueListItems.GetLowerBound(0); i <= ValueListItems.GetUpperBound(0); i++)
            {
                object item = ValueListItems.GetValue(i);
                if (item != null && Convert.ToDouble(item) == Convert.ToDouble(value))
                    return ValueListItemsEnabled == null || !Equals(ValueListItemsEnabled.GetValue(i), CtrlEntryEnabled.Disabled);
            }
            return false;
        }
    }
}
