using System;
using System.Windows.Input;

namespace Perception.Core.Binding
{
    /// <summary>A command with an argument of type T; it can always run unless a subclass says otherwise.</summary>
    public abstract class SimpleCommand<T> : ICommand
    {
        public event EventHandler CanExecuteChanged;

        protected abstract void Execute(T argument);

        protected virtual bool CanExecute(T argument)
        {
            return true;
        }

        bool ICommand.CanExecute(object parameter)
        {
            return parameter == null || parameter is T ? CanExecute((T)(parameter ?? default(T))) : false;
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter is T ? (T)parameter : default(T));
        }

        protected void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
