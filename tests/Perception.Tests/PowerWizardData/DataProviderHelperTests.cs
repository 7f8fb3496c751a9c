/*
 * Checks DataProviderHelper. A selection entry is matched to a live provider by ID, and a
 * selection is turned into a list of ID strings and back again. Group names are renamed by their
 * leading part.
 */
using System.Collections.Generic;
using Perception.Core;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class DataProviderHelperTests
    {
        [Fact]
        public void AStoredSelectionEntryHandsItsSavedPropertiesToTheLiveProviderThatReplacesIt()
        {
            IPWDataProvider stored = new EmptyDataProvider("Motor1.Power.P");
            stored.Properties.Text = "Saved label";
            IPWDataProvider live = new EmptyDataProvider("Motor1.Power.P");
            var selection = new RangeObservableCollection<IPWDataProvider>(new IPWDataProvider[] { stored });

            // Both providers carry the same ID, so the live one takes the stored one's place in
            // the selection.
            DataProviderHelper.UpdatePowerWizardDataProviders(selection, new List<IPWDataProvider> { live });

            Assert.Same(live, selection[0]);
            // The saved label reaches the live provider, so user settings survive the swap.
            Assert.Equal("Saved label", live.Properties?.Text);
        }

        [Fact]
        public void ASelectionStoredAsIDsComesBackWithItsPlaceholdersAndRenamedGroups()
        {
            var selection = new RangeObservableCollection<IPWDataProvider>(new IPWDataProvider[] { new BlankDataProvider(), new HeaderDataProvider() });
            List<string> ids = DataProviderHelper.GetDataProviderIDs(selection);
            ids.Add("Motor1.Power.P");

            List<IPWDataProvider> restored = DataProviderHelper.GetDataProviders(ids);

            Assert.IsType<BlankDataProvider>(restored[0]);
            Assert.IsType<HeaderDataProvider>(restored[1]);
            Assert.IsType<EmptyDataProvider>(restored[2]);
            // Converting to IDs and back is lossless here. The placeholders come back as their own
            // types, and an unknown ID becomes an EmptyDataProvider that keeps the ID.
            Assert.Equal(ids, new List<string> { restored[0].ID, restored[1].ID, restored[2].ID });

            restored[2].GroupName = "Motor1.Power";
            // Only the leading "Motor1" part of the group name is swapped, so "Motor1.Power"
            // becomes "Drive.Power".
            DataProviderHelper.UpdatePowerWizardDataProviderGroup(restored[2], "Motor1", "Drive");
            Assert.Equal("Drive.Power", restored[2].GroupName);
        }
    }
}
