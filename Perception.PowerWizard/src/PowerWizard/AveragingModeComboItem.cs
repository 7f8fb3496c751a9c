/*
 * Fills a WinForms combo box with one entry per averaging mode and selects the entry that matches
 * an averager settings object. Each entry wraps a PWAveragingMode and shows a localized resource
 * string through ToString. Two entries compare equal when they hold the same mode, so an entry
 * built on the fly can select the matching entry already in the list.
 */
using System.Windows.Forms;

using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    internal class AveragingModeComboItem
    {
        /// <summary>
        /// Rebuilds the list from scratch in a fixed order (Off, Interval, Cycles, RTFDB,
        /// RTFDBCycles), then applies the selection from the settings.
        /// </summary>
        internal static void FillAveragingModeCombo(ComboBox cmbAveraging, IPWAveragerSettings settings)
        {
            cmbAveraging.Items.Clear();

            cmbAveraging.Items.Add(new AveragingModeComboItem(PWAveragingMode.Off));
            cmbAveraging.Items.Add(new AveragingModeComboItem(PWAveragingMode.Interval));
            cmbAveraging.Items.Add(new AveragingModeComboItem(PWAveragingMode.Cycles));
            cmbAveraging.Items.Add(new AveragingModeComboItem(PWAveragingMode.RTFDB));
            cmbAveraging.Items.Add(new AveragingModeComboItem(PWAveragingMode.RTFDBCycles));

            SetSelectedAveragingMode(cmbAveraging, settings);
        }

        internal static void SetSelectedAveragingMode(ComboBox cmbAveraging, IPWAveragerSettings settings)
        {
            // A null settings object leaves the current selection as it is. The new entry is never
            // added to the list; the combo box locates the existing entry through Equals, so
            // matching goes by mode value alone.
            if (settings != null)
            {
                // Select the Averaging item that matches the Setting
                cmbAveraging.SelectedItem = new AveragingModeComboItem(settings.Mode);
            }
        }

        #region Class Properties

        internal PWAveragingMode Mode
        {
            get; set;
        }

        #endregion Class Properties

        public AveragingModeComboItem(PWAveragingMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// A mode without a resource string here falls back to the enum member's name.
        /// </summary>
        public override string ToString()
        {
            switch (Mode)
            {
                case PWAveragingMode.Off:
                    return Resources.IDS_AVERAGING_OFF;
                case PWAveragingMode.Interval:
                    return Resources.IDS_AVERAGING_INTERVAL;
                case PWAveragingMode.RTFDB:
                    return Resources.IDS_AVERAGING_RTFDB_INTERVAL;
                case PWAveragingMode.RTFDBCycles:
                    return Resources.IDS_AVERAGING_RTFDB_CYCLES;
                case PWAveragingMode.Cycles:
                    return Resources.IDS_AVERAGING_CYCLES;
            }
            return Mode.ToString();
        }

        /// <summary>
        /// Against anything that is not an AveragingModeComboItem, this falls back to reference
        /// equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var compareObj = obj as AveragingModeComboItem;
            if (compareObj != null)
            {
                return compareObj.Mode == this.Mode;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
