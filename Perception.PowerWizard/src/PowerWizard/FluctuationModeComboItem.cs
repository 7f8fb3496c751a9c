/*
 * Fills a combo box with the three fluctuation modes and selects the entry that matches a
 * fluctuation settings object. Each entry wraps a PWFluctuationMode, shows a localized label
 * through ToString, and equals any entry with the same mode, so a new entry can select the
 * matching list entry.
 */
using System.Windows.Forms;

using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    internal class FluctuationModeComboItem
    {
        /// <summary>
        /// Clears the list and refills it in the order Off, Interval, Cycles before the selection
        /// is applied.
        /// </summary>
        internal static void FillFluctuationModeCombo(ComboBox cmbAveraging, IPWFluctuationSettings settings)
        {
            cmbAveraging.Items.Clear();

            cmbAveraging.Items.Add(new FluctuationModeComboItem(PWFluctuationMode.Off));
            cmbAveraging.Items.Add(new FluctuationModeComboItem(PWFluctuationMode.Interval));
            cmbAveraging.Items.Add(new FluctuationModeComboItem(PWFluctuationMode.Cycles));

            SetSelectedFluctuationMode(cmbAveraging, settings);
        }

        internal static void SetSelectedFluctuationMode(ComboBox cmbAveraging, IPWFluctuationSettings settings)
        {
            // A null settings object leaves the selection alone. Otherwise the combo box finds the
            // existing entry with an equal mode, so the new entry is only used for comparison.
            if (settings != null)
            {
                // Select the Averaging item that matches the Setting
                cmbAveraging.SelectedItem = new FluctuationModeComboItem(settings.Mode);
            }
        }

        #region Class Properties

        internal PWFluctuationMode Mode
        {
            get; set;
        }

        #endregion Class Properties

        public FluctuationModeComboItem(PWFluctuationMode mode)
        {
            Mode = mode;
        }

        public override string ToString()
        {
            switch (Mode)
            {
                case PWFluctuationMode.Off:
                    return Resources.IDS_FLUCTUATION_OFF;
                case PWFluctuationMode.Interval:
                    return Resources.IDS_FLUCTUATION_INTERVAL;
                case PWFluctuationMode.Cycles:
                    return Resources.IDS_FLUCTUATION_CYCLES;
            }
            // Any mode not handled above is shown by its enum member's name.
            return Mode.ToString();
        }

        public override bool Equals(object obj)
        {
            var compareObj = obj as FluctuationModeComboItem;
            if (compareObj != null)
            {
                return compareObj.Mode == this.Mode;
            }

            // For an object of another type, equality falls back to reference identity.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
