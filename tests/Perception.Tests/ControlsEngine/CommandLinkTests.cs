/*
 * Tests CommandProvider link commands. GetCommand returns a command for a link before anything
 * serves it, and that command forwards to the one registered for the link later. The registration
 * is made with the link upper-cased, so matching ignores case, and a second lookup returns the
 * same command object.
 */
using System;
using System.Windows.Input;
using Perception.Controls.Engine.Helpers;
using Perception.Core.Binding;
using Xunit;

namespace Perception.Tests.ControlsEngine
{
    /// <summary>The cockpit's "settings://" links, resolved by the command provider.</summary>
    public class CommandLinkTests
    {
        /// <summary>
        /// Keeps the last parameter, so the test can see that a forwarded call arrived.
        /// </summary>
        private class RecordingCommand : ICommand
        {
            public object Parameter;
            public event EventHandler CanExecuteChanged;
            public bool CanExecute(object parameter) { return true; }
            public void Execute(object parameter) { Parameter = parameter; }
        }

        [Fact]
        public void ALinkAskedForBeforeItIsServedRunsTheCommandRegisteredLater()
        {
            // A fresh Guid makes the link unique, so no other test can have registered it in the
            // shared provider.
            string link = SettingsLinks.RTFDB + "/" + Guid.NewGuid();
            ICommand command = CommandProvider.GetCommand(link);
            Assert.False(command.CanExecute(null));
            // Executing before registration must not throw, and it does not reach the command
            // registered later.
            command.Execute("ignored");

            bool told = false;
            command.CanExecuteChanged += (s, e) => told = true;
            var served = new RecordingCommand();
            // Registering raises CanExecuteChanged on the command handed out earlier, so anything
            // bound to it can query it again.
            CommandProvider.RegisterCommand(link.ToUpperInvariant(), served);

            Assert.True(told);
            Assert.True(command.CanExecute(null));
            command.Execute(@"D:\Recordings");
            Assert.Equal(@"D:\Recordings", served.Parameter);
            Assert.Same(command, CommandProvider.GetCommand(link));
        }
    }
}
