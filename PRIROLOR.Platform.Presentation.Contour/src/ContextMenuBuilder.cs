namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Builds the context menu items of the plot controls.
    /// </summary>
    public static class ContextMenuBuilder
    {
        /// <summary>
        /// An item that runs the command on the target with the parameter.
        /// </summary>
        public static MenuItem CreateMenuItem(string header, ICommand command = null, object parameter = null, IInputElement target = null, bool isCheckable = false, bool isChecked = false)
        {
            return new MenuItem
            {
                Header = header,
                Command = command,
                CommandParameter = parameter,
                CommandTarget = target,
                IsCheckable = isCheckable,
                IsChecked = isChecked
            };
        }

        /// <summary>
        /// An item that copies the element's automation status to the clipboard.
        /// </summary>
        public static MenuItem CreateCopyAutomationStatus(string name, UIElement element)
        {
            return CreateMenuItem("Copy " + name + " Status", CompositeCommands.CopyAutomationStatus, null, element);
        }
    }
}
