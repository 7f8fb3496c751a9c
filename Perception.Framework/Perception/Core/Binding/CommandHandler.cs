/*
 * Wraps an action and an optional condition as a command that ignores its parameter. Execute
 * checks CanExecute first, so when the condition is false the action is skipped.
 */
using System;
using System.Windows.Input;

namespace Perception.Core.Binding
{
    /// <summary>A command that runs an action, when its condition (if any) allows it.</summary>
    public class CommandHandler : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public CommandHandler(Action execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // A null condition means the command can always run.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute?.Invoke();
        }
    }
}
