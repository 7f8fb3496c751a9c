/*
 * Builds an AcquisitionSetupCockpitViewModel on one EngineAcquisitionSystem, passed as both
 * constructor arguments. It checks that the child view models write to and listen to that same
 * system. Settings flow from the children to the system, system changes raise PropertyChanged on
 * the children, and after Dispose the cockpit's child raises no more notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Perception.Controls.Engine.Helpers;
using Perception.Controls.Engine.ViewModels;
using Perception.Core.Binding;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.Tests.ControlsEngine
{
    /// <summary>The acquisition setup cockpit, built on the engine stand-in.</summary>
    public class AcquisitionSetupCockpitTests
    {
        [Fact]
        public void TheCockpitBuildsItsPartsOnOneSetupAndDropsThemWhenDisposed()
        {
            var system = new EngineAcquisitionSystem();
            var cockpit = new AcquisitionSetupCockpitViewModel(system, system);
            // The CAN command is the same instance the command provider returns for that link, not
            // a separate copy.
            Assert.Same(CommandProvider.GetCommand(SettingsLinks.CANAcqCtrl), cockpit.CommandCanAcqCtrl);
            Assert.True(cockpit.CommandFunctionalIO.CanExecute(null));

            cockpit.StartDataRecording.IsDualMode = true;
            Assert.Equal(CtrlDataStorageMode.FastSlow, system.DataStorageMode);
            cockpit.RecordingSettings.RecordingName = "Cockpit";
            Assert.Equal("Cockpit", system.RecordingName);

            var changes = new List<string>();
            ((INotifyPropertyChanged)cockpit.StopDataRecording).PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // A post-trigger mode change on the system raises a property change on the
            // stop-recording child.
            system.PostTriggerMode = CtrlPostTriggerMode.AtStopTrigger;
            Assert.NotEmpty(changes);

            cockpit.Dispose();
            changes.Clear();
            system.PostTriggerMode = CtrlPostTriggerMode.Immediately;
            // A state change would re-query the WPF commands; a disposed cockpit no longer listens.
            system.AcquisitionState = CtrlAcquisitionState.Recording;
            // Neither a post-trigger change nor a state change after Dispose may add to the list.
            Assert.Empty(changes);
        }
    }
}
