/*
 * Tests of TimebaseGroupViewModel over an EngineTimebaseGroup named "Group A", with three sample
 * rates and two reduced rates. The model exposes each rate list as items carrying a Rate. It
 * writes the chosen item's rate and the storage flags to the group. It turns group and storage
 * mode changes into PropertyChanged names, and it stops following the group once disposed. Two
 * models over groups with the same name compare equal.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Perception.Controls.Engine.ViewModels;
using Perception.Core.ViewModels;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.Tests.ControlsEngine
{
    /// <summary>Rates of a timebase group, through the view model on the engine stand-in.</summary>
    public class TimebaseGroupTests
    {
        private readonly EngineAcquisitionSystem _system = new EngineAcquisitionSystem();
        /// <summary>
        /// A fresh group comes with each test instance, so rate changes in one test do not reach
        /// another.
        /// </summary>
        private readonly EngineTimebaseGroup _group = new EngineTimebaseGroup("Group A", new[] { 1000.0, 10000.0, 100000.0 }, new[] { 10.0, 100.0 });

        [Fact]
        public void RatesAreListedAndTheChosenOneGoesToTheGroup()
        {
            var model = new TimebaseGroupViewModel(_group, _system);
            Assert.Equal(new[] { 1000.0, 10000.0, 100000.0 }, model.SampleRates.Select(r => r.Rate));
            Assert.Equal(new[] { 10.0, 100.0 }, model.ReducedSampleRates.Select(r => r.Rate));
            // The first selection is one of the listed items, not a separate object.
            Assert.Contains(model.SampleRate, model.SampleRates);

            model.SampleRate = model.SampleRates[2];
            model.ReducedSampleRate = model.ReducedSampleRates[1];
            Assert.Equal(100000.0, _group.SampleRate);
            Assert.Equal(100.0, _group.ReducedSampleRate);
            // After the write, the selection is still the chosen list item.
            Assert.Equal(model.SampleRates[2], model.SampleRate);

            // A cleared selection leaves the group's rate as it is.
            model.SampleRate = null;
            // A null selection is ignored rather than written.
            Assert.Equal(100000.0, _group.SampleRate);
        }

        [Fact]
        public void TheRateListFollowsTheGroup()
        {
            var model = new TimebaseGroupViewModel(_group, _system);
            var rates = model.SampleRates;
            var changes = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            // The model updates the same collection in place (Assert.Same) and raises
            // "VisibilityGroup".
            _group.SetSampleRates(new[] { 500.0, 2000.0 });
            Assert.Same(rates, model.SampleRates);
            Assert.Equal(new[] { 500.0, 2000.0 }, rates.Select(r => r.Rate));
            Assert.Contains("VisibilityGroup", changes);

            // After Dispose, the model no longer follows the group, so the list keeps its previous
            // rates.
            model.Dispose();
            _group.SetSampleRates(new[] { 1.0 });
            Assert.Equal(new[] { 500.0, 2000.0 }, rates.Select(r => r.Rate));
        }

        [Fact]
        public void EachStoredRateFlagIsSetAndClearedOnItsOwn()
        {
            var model = new TimebaseGroupViewModel(_group, _system);
            // By default only the full sample rate is stored.
            Assert.True(model.IsSampleRateSelected);
            Assert.False(model.IsReducedRateSelected);

            model.IsReducedRateSelected = true;
            // The two flags combine as bits: adding the reduced rate gives useSampleRate |
            // useReducedSampleRate, and clearing both leaves None.
            Assert.Equal(CtrlRateStorageSelection.useSampleRate | CtrlRateStorageSelection.useReducedSampleRate, _group.RateStorageSelection);
            model.IsSampleRateSelected = false;
            Assert.Equal(CtrlRateStorageSelection.useReducedSampleRate, _group.RateStorageSelection);
            Assert.True(model.IsReducedRateSelected);
            model.IsReducedRateSelected = false;
            Assert.Equal(CtrlRateStorageSelection.None, _group.RateStorageSelection);
        }

        [Fact]
        public void GroupChangesAndTheStorageModeAreAnnounced()
        {
            var model = new TimebaseGroupViewModel(_group, _system);
            var changes = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            _group.SampleRate = 10000;
            _group.RateStorageSelection = CtrlRateStorageSelection.useReducedSampleRate;
            _system.DataStorageMode = CtrlDataStorageMode.AcquisitionManualStore;
            // The exact order matters: SampleRate, then both flags from the one
            // RateStorageSelection change, then VisibilitySecondRate from the storage mode.
            Assert.Equal(new[] { "SampleRate", "IsSampleRateSelected", "IsReducedRateSelected", "VisibilitySecondRate" }, changes);
        }

        [Fact]
        public void GroupsOfTheSameNameAreEqual()
        {
            // Only the name decides equality; the rate lists here are empty.
            var other = new EngineTimebaseGroup("Group A", new double[0], new double[0]);
            var third = new EngineTimebaseGroup("Group B", new double[0], new double[0]);
            Assert.Equal(new TimebaseGroupViewModel(_group, _system), new TimebaseGroupViewModel(other, _system));
            Assert.NotEqual(new TimebaseGroupViewModel(_group, _system), new TimebaseGroupViewModel(third, _system));
        }
    }
}
