using System.Collections.Generic;
using System.Windows.Input;

namespace Perception.Core.Binding
{
    /// <summary>Commands registered by name (e.g. "Help://OpenHelp"), for views to bind to.</summary>
    public static class CommandProvider
    {
        private static readonly Dictionary<string, ICommand> s_commands = new Dictionary<string, ICommand>();

        public static void RegisterCommand(string name, ICommand command)
        {
            lock (s_commands)
                s_commands[name] = command;
        }

        public static ICommand GetCommand(string name)
        {
            lock (s_commands)
            {
                ICommand command;
                return s_commands.TryGetValue(name, out command) ? command : null;
            }
        }
    }
}
