/*
 * Represents a wake-on-LAN day count as a list entry whose text comes from resource strings, and
 * whose equality and hash depend only on the day count, so two entries with the same count match.
 */
using Perception.Properties;
using System;

namespace Perception.Settings.Controls
{
    internal class WakeOnLanComboItem
    {
        internal int Days { get; private set; }

        public WakeOnLanComboItem(int days)
        {
            this.Days = days;
        }

        public override string ToString()
        {
            // Zero gives the disabled text; any other count, negatives included, is passed to the
            // days format string.
            switch(this.Days)
            {
                case 0:
                    return Resources.IDS_WOL_DISABLED;
                default:
                    return String.Format(Resources.IDS_WOL_DAYS, this.Days);
            }
        }

        public override bool Equals(object obj)
        {
            WakeOnLanComboItem item = obj as WakeOnLanComboItem;
            if (item != null)
            {
                return item.Days == this.Days;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.Days;
        }
    }

}
