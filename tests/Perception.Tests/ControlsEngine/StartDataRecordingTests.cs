/*
 * Tests that drive StartDataRecordingViewModel against an EngineAcquisitionSystem that has an
 * EngineCycleModeSetup attached, set one side and check the other. Each test writes either through
 * the model's properties or straight onto the system or setup, then asserts on both. The model is
 * built with the same system object for both of its constructor arguments. The cycle flag on the
 * setup changes asynchronously, so checks of UseAcquisitionCycleSetup go through WaitFor, while
 * storage mode, pre-trigger and post-trigger values are asserted at once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Perception.Controls.Engine.ViewModels;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.Tests.ControlsEngine
{
    /// <summary>Start-recording options of the cockpit, through the view model on the engine stand-in.</summary>
    public class StartDataRecordingTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for every test, so each test starts from a fresh
        /// system and setup.
        /// </summary>
        private readonly EngineAcquisitionSystem _system = new EngineAcquisitionSystem();
        private readonly EngineCycleModeSetup _cycles = new EngineCycleModeSetup();

        public StartDataRecordingTests()
        {
            // The setup is attached before any model is built, so providers and cycle counts set
            // on _cycles ahead of construction are what the model reads first.
            _system.CycleModeSetup = _cycles;
        }

        /// <summary>
        /// The model writes the cycle flag to the setup on a worker thread: waits until the setup shows
        /// the expected flag and the writes it queued meanwhile have run.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 200 times at 10 ms each, about 2 s, and leaves the loop as soon as the
            // condition holds.
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(10);
            // Without this pause, a write queued behind the first could flip the value back after
            // a passing check and go unnoticed.
            Thread.Sleep(100);
            // A timeout fails the test here rather than returning a result to the caller.
            Assert.True(condition());
        }

        [Fact]
        public void ChosenStorageModeGoesToTheSetupAndPreTriggerIsEditableOutsideContinuous()
        {
            var model = new StartDataRecordingViewModel(_system, _system);
            // A new model starts in continuous mode, where pre-trigger cannot be edited.
            Assert.True(model.IsContinousMode);
            Assert.False(model.IsEnabledPretrigger);

            // The storage mode flags act as one radio group: dual mode writes FastSlow to the
            // system and clears the continuous flag.
            model.IsDualMode = true;

            Assert.Equal(CtrlDataStorageMode.FastSlow, _system.DataStorageMode);
            Assert.True(model.IsDualMode);
            Assert.False(model.IsContinousMode);
            Assert.True(model.IsEnabledPretrigger);
        }

        [Fact]
        public void PreTriggerIsShownWithItsUnitAndOnlyANumberIsTaken()
        {
            var model = new StartDataRecordingViewModel(_system, _system);
            var changes = new List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // A change made on the engine side raises "PreTrigger". The text is the number in the
            // current culture's format followed by " s".
            _system.PreTriggerInSeconds = 0.125;
            Assert.Equal(0.125.ToString() + " s", model.PreTrigger);
            Assert.Contains("PreTrigger", changes);

            // Text that ends in the unit still parses, so 2.5 reaches the system.
            model.PreTrigger = 2.5.ToString() + " s";
            Assert.Equal(2.5, _system.PreTriggerInSeconds);

            changes.Clear();
            // Text that is not a number leaves the system at 2.5, yet "PreTrigger" is still raised
            // exactly once, so a bound field reads the kept value again.
            model.PreTrigger = "two seconds";
            Assert.Equal(2.5, _system.PreTriggerInSeconds);
            Assert.Equal(new[] { "PreTrigger" }, changes);
        }

        [Fact]
        public void SlowSweepsKeepOnlyThePostTriggerModesTheyAllow()
        {
            var model = new StartDataRecordingViewModel(_system, _system);
            // Slow sweeps do not keep AtEachTrigger: switching to slow sweep replaces it with
            // PrePostUntilPostEnd.
            _system.PostTriggerMode = CtrlPostTriggerMode.AtEachTrigger;
            model.IsSlowSweepMode = true;
            Assert.Equal(CtrlDataStorageMode.Slow, _system.DataStorageMode);
            Assert.Equal(CtrlPostTriggerMode.PrePostUntilPostEnd, _system.PostTriggerMode);

            // The test goes back to continuous first, so choosing slow sweep again below is a new
            // change with PrePostImmediate already set.
            model.IsContinousMode = true;
            _system.PostTriggerMode = CtrlPostTriggerMode.PrePostImmediate;
            model.IsSlowSweepMode = true;
            Assert.Equal(CtrlPostTriggerMode.PrePostImmediate, _system.PostTriggerMode);
        }

        [Fact]
        public void PreTriggerIsLockedWhileRecordingAndWhenTheEngineForbidsIt()
        {
            var model = new StartDataRecordingViewModel(_system, _system);
            model.IsDualMode = true;
            var changes = new List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)model).PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            // Recording locks both pre-trigger and the storage mode choice, and the model
            // announces the pre-trigger change.
            _system.AcquisitionState = CtrlAcquisitionState.Recording;
            Assert.False(model.IsEnabledPretrigger);
            Assert.False(model.IsEnabledDataStorageMode);
            Assert.Contains(nameof(model.IsEnabledPretrigger), changes);

            _system.AcquisitionState = CtrlAcquisitionState.Idle;
            // With the "PreTriggerInSeconds" capability switched off, pre-trigger stays locked
            // even when idle in dual mode, while the storage mode becomes editable again.
            _system.Capabilities.Set("PreTriggerInSeconds", false, null, null);
            Assert.False(model.IsEnabledPretrigger);
            Assert.True(model.IsEnabledDataStorageMode);
        }

        [Fact]
        public void CycleModeRecordsFastSlowAndEndsWhenTheStorageModeCannotCarryIt()
        {
            // The provider list shows "None" first, then the setup's entries, and "None" is
            // selected at first.
            _cycles.AvailableCycleProviders = new[] { "Engine speed" };
            var model = new StartDataRecordingViewModel(_system, _system);
            Assert.Equal(new[] { "None", "Engine speed" }, model.CycleProviders);
            Assert.Equal("None", model.CycleProvider);

            // Cycle mode writes FastSlow but is not the dual-mode flag. It also locks pre-trigger.
            model.IsCycleMode = true;
            Assert.Equal(CtrlDataStorageMode.FastSlow, _system.DataStorageMode);
            Assert.False(model.IsDualMode);
            Assert.False(model.IsEnabledPretrigger);
            WaitFor(() => _cycles.UseAcquisitionCycleSetup);

            // When the engine switches to Slow, cycle mode ends and the model follows into slow
            // sweep. The setup's flag is then cleared asynchronously.
            _system.DataStorageMode = CtrlDataStorageMode.Slow;
            Assert.False(model.IsCycleMode);
            Assert.True(model.IsSlowSweepMode);
            WaitFor(() => !_cycles.UseAcquisitionCycleSetup);
        }

        [Fact]
        public void CycleSetupChoicesFollowTheEngineBothWays()
        {
            _cycles.AvailableCycleProviders = new[] { "Engine speed" };
            // A count set before the model is built is shown at once.
            _cycles.AcquisitionNrOfCycles = 5;
            var model = new StartDataRecordingViewModel(_system, _system);
            Assert.Equal(5, model.NrOfCycles);

            model.NrOfCycles = 8;
            model.CycleProvider = "Engine speed";
            Assert.Equal(8, _cycles.AcquisitionNrOfCycles);
            Assert.Equal("Engine speed", _cycles.CycleProvider);

            // The setup is replaced: the model reads the new one and no longer follows the old.
            var replaced = new EngineCycleModeSetup { AcquisitionNrOfCycles = 2, UseAcquisitionCycleSetup = true };
            // Replacing the system's setup makes the model read the new count and the new cycle
            // flag.
            _system.CycleModeSetup = replaced;
            Assert.Equal(2, model.NrOfCycles);
            Assert.True(model.IsCycleMode);
            WaitFor(() => replaced.UseAcquisitionCycleSetup);
            // Writes to the old setup no longer reach the model, so the count stays 2.
            _cycles.AcquisitionNrOfCycles = 11;
            Assert.Equal(2, model.NrOfCycles);

            // Cycle mode ends when the engine no longer offers it.
            replaced.AvailableCycleProviders = new[] { "Engine speed" };
            // Setting a list first makes the switch to null a real change. With no providers
            // offered, cycle mode ends.
            replaced.AvailableCycleProviders = null;
            Assert.False(model.IsCycleMode);
            WaitFor(() => !replaced.UseAcquisitionCycleSetup);
        }

        [Fact]
        public void TheNoneProviderClearsTheSetupsProviderAndANewSetupWithoutCycleModeEndsIt()
        {
            _cycles.AvailableCycleProviders = new[] { "Engine speed" };
            var model = new StartDataRecordingViewModel(_system, _system);
            model.CycleProvider = "Engine speed";
            // Choosing "None" clears the setup's provider to null or empty, while the model keeps
            // showing "None".
            model.CycleProvider = "None";
            Assert.True(string.IsNullOrEmpty(_cycles.CycleProvider));
            Assert.Equal("None", model.CycleProvider);

            model.IsCycleMode = true;
            WaitFor(() => _cycles.UseAcquisitionCycleSetup);
            // The new setup's flag is false, so cycle mode ends at once, and the model does not
            // set the flag on the new setup.
            var replaced = new EngineCycleModeSetup();
            _system.CycleModeSetup = replaced;
            Assert.False(model.IsCycleMode);
            Assert.False(replaced.UseAcquisitionCycleSetup);
        }
    }
}
