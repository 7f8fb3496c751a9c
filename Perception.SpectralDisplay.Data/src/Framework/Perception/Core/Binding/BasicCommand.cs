using System;
using ICommand = System.Windows.Input.ICommand;

namespace Perception.Core.Binding
{
    /// <summary>
    /// A command that runs an action, enabled or not as given when it is made (or changed through IsEnabled).
    /// </summary>
    public class BasicCommand : ICommand
    {
        private readonly Action _execute;
        private bool _isEnabled;

        public BasicCommand(Action execute, bool isEnabled = true)
        {
            _execute = execute;
            _isEnabled = isEnabled;
        }

        public event EventHandler CanExecuteChanged;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Whether the command can run now.
        /// </summary>
        public bool CanExecute
        {
            get => IsEnabled;
            set => IsEnabled = value;
        }

        bool ICommand.CanExecute(object parameter) => _isEnabled;

        public void Execute(object parameter)
        {
            if (_isEnabled)
                _execute?.Invoke();
        }
    }
}
