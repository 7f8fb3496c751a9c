/*
 * Tests that check StopDataRecordingViewModel: which stop options are enabled and selected, and
 * what post-trigger mode reaches the system. The constructor attaches a cycle setup and starts
 * every test from Immediately. EnabledOptions folds the six enable flags into one comma-separated
 * string, so each assertion checks the whole set at once. Changes are made on the engine side or
 * through the model's radio-button properties. The results are read back from both.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Perception.Controls.Engine.ViewModels;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.Tests.ControlsEngine
{
    /// <summary>Stop-recording options of the cockpit, through the view model on the engine stand-in.</summary>
    public class StopDataRecordingTests
    {
        private readonly EngineAcquisitionSystem _system = new EngineAcquisitionSystem();
        private readonly EngineCycleModeSetup _cycles = new EngineCycleModeSetup();

        public StopDataRecordingTests()
        {
            _system.CycleModeSetup = _cycles;
            // This gives each test a known post-trigger selection before the model is built.
            _system.PostTriggerMode = CtrlPostTriggerMode.Immediately;
        }

        /// <summary>
        /// The order is fixed, and the result is an empty string when nothing is enabled, for
        /// example while recording.
        /// </summary>
        private static string EnabledOptions(StopDataRecordingViewModel model)
        {
            var enabled = new List<string>();
            if (model.IsEnabledStopAcquisition) enabled.Add("StopAcquisition");
            if (model.IsEnabledEndOfPosttrigger) enabled.Add("EndOfPosttrigger");
            if (model.IsEnabledImmediate) enabled.Add("Immediate");
            if (model.IsEnabledEachTrigger) enabled.Add("EachTrigger");
            if (model.IsEnabledStopTrigger) enabled.Add("StopTrigger");
            if (model.IsEnabledAfterCycles) enabled.Add("AfterCycles");
            return string.Join(",", enabled);
        }

        [Fact]
        public void EachStorageModeEnablesItsPostTriggerOptions()
        {
            var model = new StopDataRecordingViewModel(_system, _system);

            _system.DataStorageMode = CtrlDataStorageMode.AcquisitionManualStore;
            // Manual store enables four post-trigger options, while auto-store and continuous
            // below enable only two.
            Assert.Equal("EndOfPosttrigger,Immediate,EachTrigger,StopTrigger", EnabledOptions(model));
            _system.DataStorageMode = CtrlDataStorageMode.AcquisitionAutoStore;
            Assert.Equal("EndOfPosttrigger,Immediate", EnabledOptions(model));
            _system.DataStorageMode = CtrlDataStorageMode.Continuous;
            Assert.Equal("EndOfPosttrigger,Immediate", EnabledOptions(model));

            // Storage of the whole acquisition stops recording with the acquisition, whatever the mode.
            _system.DataStorageMode = CtrlDataStorageMode.Acquisition;
            Assert.Equal("StopAcquisition", EnabledOptions(model));
            // The selection moves to stop acquisition, so the post-trigger radio properties read
            // false.
            Assert.True(model.IsStopAcquisition);
            Assert.False(model.IsPosttriggerImmediate);
            Assert.False(model.IsEndOfPosttrigger);
        }

        [Fact]
        public void CycleModeLeavesOnlyTheCycleCountAndRecordingLocksEverything()
        {
            var model = new StopDataRecordingViewModel(_system, _system);
            _system.DataStorageMode = CtrlDataStorageMode.AcquisitionManualStore;
            var changes = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            // Setting the cycle flag directly on the setup leaves only AfterCycles enabled and
            // selected, and the change is announced.
            _cycles.UseAcquisitionCycleSetup = true;
            Assert.Equal("AfterCycles", EnabledOptions(model));
            Assert.True(model.IsAfterCycles);
            Assert.False(model.IsPosttriggerImmediate);
            Assert.False(model.IsEndOfPosttrigger);
            Assert.Contains(nameof(model.IsEnabledAfterCycles), changes);

            _cycles.UseAcquisitionCycleSetup = false;
            // Recording disables all six options, so EnabledOptions returns an empty string.
            _system.AcquisitionState = CtrlAcquisitionState.Recording;
            Assert.Equal("", EnabledOptions(model));
            Assert.False(model.IsEndOfPosttrigger);
        }

        [Fact]
        public void OffRemembersTheLastModeThatEndOfPostTriggerAndManualStoreBringBack()
        {
            var model = new StopDataRecordingViewModel(_system, _system);
            // A mode set by the engine shows as the matching radio selection.
            _system.PostTriggerMode = CtrlPostTriggerMode.AtEachTrigger;
            Assert.True(model.IsPosttriggerEachTrigger);

            // Stop acquisition writes Off and disables the post-trigger options.
            model.IsStopAcquisition = true;
            Assert.Equal(CtrlPostTriggerMode.Off, _system.PostTriggerMode);
            Assert.False(model.IsEnabledImmediate);
            // A radio button's "false" when another is chosen writes nothing.
            model.IsStopAcquisition = false;
            // Clearing an option that is not selected writes nothing either.
            model.IsPosttriggerStopTrigger = false;
            Assert.Equal(CtrlPostTriggerMode.Off, _system.PostTriggerMode);

            // End of posttrigger restores the mode held before Off, here AtEachTrigger.
            model.IsEndOfPosttrigger = true;
            Assert.Equal(CtrlPostTriggerMode.AtEachTrigger, _system.PostTriggerMode);

            model.IsPosttriggerStopTrigger = true;
            model.IsStopAcquisition = true;
            _system.DataStorageMode = CtrlDataStorageMode.AcquisitionManualStore;
            // Trace: stop trigger writes AtStopTrigger, stop acquisition writes Off and remembers
            // it, and switching to manual store brings AtStopTrigger back.
            Assert.Equal(CtrlPostTriggerMode.AtStopTrigger, _system.PostTriggerMode);
            Assert.True(model.IsPosttriggerStopTrigger);
        }

        [Fact]
        public void PostTriggerIsShownWithItsUnitAndOnlyANumberIsTaken()
        {
            var model = new StopDataRecordingViewModel(_system, _system);
            _system.PostTriggerInSeconds = 0.5;
            Assert.Equal(0.5.ToString() + " s", model.PostTrigger);

            // A bare number without the unit is accepted.
            model.PostTrigger = "3";
            Assert.Equal(3.0, _system.PostTriggerInSeconds);
            var changes = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // The unit alone is not a number: the value stays 3.0 and "PostTrigger" is raised
            // exactly once.
            model.PostTrigger = "s";
            Assert.Equal(3.0, _system.PostTriggerInSeconds);
            Assert.Equal(new[] { "PostTrigger" }, changes);
        }
    }
}
