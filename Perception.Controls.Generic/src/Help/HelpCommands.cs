using Perception.Core.Binding;
using System;

namespace Perception.Controls.Generic.Help
{
    internal class HelpCommands
    {
        static HelpCommands()
        {
            _commands = new HelpCommands();
        }

        private HelpCommands()
        {
            RegisterCommands();
        }

        internal void RegisterCommands()
        {
            _openHelp = new OpenHelpCommand();
            CommandProvider.RegisterCommand("Help://OpenHelp", _openHelp);
        }

        private OpenHelpCommand _openHelp;

        internal class OpenHelpCommand : SimpleCommand<string>
        {
            protected override void Execute(string argument)
            {
                if (string.IsNullOrEmpty(argument))
                    return;
                // "guide.pdf;intro" opens guide.pdf at destination intro, while "guide.pdf" alone
                // uses the default reader; anything after a second semicolon is ignored.
                var parts = argument.Split(';');
                if (parts.Length == 1)
                {
                    PDFHelper.OpenPDFUsingDefaultReader(parts[0]);
                }
                else if (parts.Length > 1)
                {
                    PDFHelper.OpenPDF_at_NamedDestination(parts[0], parts[1]);
                }
            }
        }

        private static HelpCommands _commands;
    }
}
