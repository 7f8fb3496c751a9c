using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Perception.Core.Binding
{
    /// <summary>
    /// Commands by link ("settings://...", "Help://..."). A part registers the command that serves a
    /// link; views ask for the link, and may do so before it is registered: the command handed out
    /// runs whatever is registered under its link when it is executed.
    /// </summary>
    public static class CommandProvider
    {
        private static readonly Dictionary<string, ICommand> s_commands = new Dictionary<string, ICommand>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, LinkCommand> s_links = new Dictionary<string, LinkCommand>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterCommand(string link, ICommand command)
        {
            LinkCommand linkCommand;
            lock (s_commands)
            {
                s_commands[link] = command;
                s_links.TryGetValue(link, out linkCommand);
            }
            linkCommand?.RaiseCanExecuteChanged();
        }

        public static ICommand GetCommand(string link)
        {
            lock (s_commands)
            {
                LinkCommand command;
                if (!s_links.TryGetValue(link, out command))
                    s_links[link] = command = new LinkCommand(link);
                return command;
            }
        }

        private static ICommand Registered(string link)
        {
            lock (s_commands)
            {
                ICommand command;
                s_commands.TryGetValue(link, out command);
                return command;
            }
        }

        private class LinkCommand : ICommand
        {
            private readonly string _link;

            public LinkCommand(string link)
            {
                _link = link;
            }

            public event EventHandler CanExecuteChanged;

            public void RaiseCanExecuteChanged()
            {
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }

            /// <summary>A link nothing serves cannot run.</summary>
            public bool CanExecute(object parameter)
            {
                ICommand command = Registered(_link);
                return command != null && command.CanExecute(parameter);
            }

            public void Execute(object parameter)
            {
                Registered(_link)?.Execute(parameter);
            }
        }
    }
}
