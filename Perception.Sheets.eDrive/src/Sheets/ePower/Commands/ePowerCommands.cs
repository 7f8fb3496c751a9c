/*
 * Registers one getting-started command under the ePower URI when the class is first used: the
 * static constructor creates the single private instance, and that constructor calls
 * RegisterCommands. Running the command opens the getting-started form modelessly over the active
 * form.
 */
using Perception.Core.Binding;
using Perception.Sheets.eDrive.GettingStarted;
using System.Windows.Forms;

namespace Perception.Sheets.ePower.Commands
{
    class ePowerCommands
    {
        private CommandHandler _gettingStarted;

        static ePowerCommands _commands;

        static ePowerCommands()
        {
            _commands = new ePowerCommands();
           
        }

        private ePowerCommands()
        {
            RegisterCommands();
        }

        internal void RegisterCommands()
        {
            _gettingStarted = new CommandHandler(ExecuteGettingStarted, CanExecuteGettingStarted);
            CommandProvider.RegisterCommand("ePower://GettingStarted", _gettingStarted);
        }

        private bool CanExecuteGettingStarted()
        {
            return true;
        }

        private void ExecuteGettingStarted()
        {
            
            // Form.ActiveForm is null when no form of the application has focus, so the owner
            // passed on may be null.
            Form form = Form.ActiveForm;
            GettingStartedForm.ShowModeless(form);
        }
    }
}
