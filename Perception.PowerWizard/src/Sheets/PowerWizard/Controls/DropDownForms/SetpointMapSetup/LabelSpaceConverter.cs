/*
 * Binding converter that turns an int spacing into its entry in
 * SetpointmapSetupViewModel.SpaceMap; non-int values and ints missing from the map pass through
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Perception.Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup
{
    public class LabelSpaceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                int pVal = (int)value;

                if (SetpointmapSetupViewModel.SpaceMap.ContainsKey(pVal))
                    return SetpointmapSetupViewModel.SpaceMap[pVal];
            }

            return value;
        }

        /// <summary>
        /// Returns the value unchanged, so a mapped value is not turned back into its int key.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
