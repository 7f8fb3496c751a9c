/*
 * Turns the last valid value of the first graph data series into a text readout held in one
 * readout group. The host calls FormatReadout with the readout data and graph extras. That method
 * finds or creates the group under a fixed GUID and hides it while it has no items. It then finds
 * or creates one item under a second GUID and writes the formatted value or "?". The static
 * ValidateReadoutData only makes sure the same group exists.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Linq;

    /// <summary>
    /// This provider posts the last valid value of a profile.
    /// </summary>
    public class ProfileValueReadoutProvider : IReadoutProvider<IGraphDataCollection>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProfileValueReadoutProvider()
        {
        }

        /// <summary>
        /// The functionality of updating IReadoutData has been moved to the
        /// FormatReadout() method.
        /// </summary>
        public static bool ValidateReadoutData(IReadoutData readoutData)
        {
            // Null input returns false; any other input returns true, whether the group already
            // existed or was created here.
            if (readoutData == null)
            {
                return false;
            }

            // A missing group shows up as a null lookup result and is then created with the same
            // arguments FormatReadout uses.
            IReadoutGroup group = readoutData.Groups[ProfileValueReadoutProvider.Group];
            if (group == null)
            {
                // Make sure we have a group for this readout
                group = readoutData.Groups.Create(
                    ProfileValueReadoutProvider.Group, ProfileValueReadoutProvider.GroupName, 10);
            }

            return true;
        }
        #region Internals
        public static string InternalName = "Last value readout provider";
        public static string GroupName = "Instantaneous";
        /// <summary>
        /// The fixed Group and Key GUIDs let repeated calls find the existing group and item
        /// instead of creating duplicates.
        /// </summary>
        private static readonly Guid Group = Guid.Parse("{8BE3C768-6094-4ADF-80E2-1BFB74DFADF4}");
        private static readonly Guid Key = Guid.Parse("{1B7C2344-DCAA-492F-8DF3-ED719FFA2859}");
        #endregion

        #region IReadoutProvider<IGraphDataCollection> Members
        string IReadoutProvider<IGraphDataCollection>.Name
        {
            get { return ProfileValueReadoutProvider.InternalName; }
        }

        void IReadoutProvider<IGraphDataCollection>.FormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged)
        {
            if (readoutData == null)
            {
                return;
            }

            // When the data has not changed, the item keeps the value written on an earlier call.
            if (!dataChanged)
            {
                return;
            }

            // If Groups is null, the null-conditional calls leave group null, and the check below
            // exits.
            IReadoutGroup group = readoutData.Groups?[ProfileValueReadoutProvider.Group];
            if (group == null)
            {
                // Make sure we have a group for this readout
                group = readoutData.Groups?.Create(ProfileValueReadoutProvider.Group, ProfileValueReadoutProvider.GroupName, 10);
            }

            if (group == null)
            {
                return;
            }

            // Assume nothing to display
            if (!group.Items.Any())
            {
                // Only an empty group is hidden; a group that already holds the item keeps its
                // visibility even if a later check exits early.
                group.IsVisible = false;
            }

            if (extra == null)
            {
                return;
            }

            // Only the first series in the collection is read; any further series are ignored.
            IGraphData output = extra.Data?.FirstOrDefault();

            if (output == null)
            {
                return;
            }

            if (extra.AxisMapping == null)
            {
                return;
            }

            string inputUnits = extra.AxisMapping.GetUnitText(AxisOrientation.Level, false);

            // We have something to display
            group.IsVisible = true;

            // Get the graph item we need to update
            IReadoutGroupItem item = group.Items[ProfileValueReadoutProvider.Key];

            // The item is created once with an empty label, and later calls overwrite only its
            // Value.
            if (item == null)
            {
                item = group.Items.Create(ProfileValueReadoutProvider.Key, string.Empty, 0);
            }

            string measurementString = string.Empty;
            // If no valid value is found, measurementString stays empty and becomes "?" below.
            if (Normalize.GetLastValidArrayValue(output.GetValues(), out float yPos))
            {
                extra.AxisMapping.Validate(yPos, inputUnits, AxisOrientation.Level, false, out float outputResult);
                extra.AxisMapping.ValidateUnit(inputUnits, AxisOrientation.Level, false, out string displayUnits);

                // Without display units, F0 rounds to a whole number, so 12.6 gives "13".
                measurementString = string.IsNullOrEmpty(displayUnits) ? string.Format("{0:F0}", outputResult) : FloatingPointString.Format(outputResult, true, 2, displayUnits);
            }

            // Trimming makes whitespace-only text count as empty, so it also becomes "?".
            measurementString = measurementString.Trim();
            if (string.IsNullOrEmpty(measurementString))
            {
                // Set dummy text (this is required by our running text implementation)
                measurementString = "?";
            }

            item.Value = measurementString;
        }

        /// <summary>
        /// ProviderAdded and ProviderRemoved do nothing, so the group is only created by
        /// FormatReadout or ValidateReadoutData.
        /// </summary>
        void IReadoutProvider<IGraphDataCollection>.ProviderAdded(IReadoutData readoutData)
        {
        }

        void IReadoutProvider<IGraphDataCollection>.ProviderRemoved(IReadoutData readoutData)
        {
        }

        /// <summary>
        /// The getter always returns an empty string, and the setter discards any value given.
        /// </summary>
        string IReadoutProvider<IGraphDataCollection>.FilterItems
        {
            get
            {
                return string.Empty;
            }

            set
            {
            }
        }
        #endregion
    }
}
