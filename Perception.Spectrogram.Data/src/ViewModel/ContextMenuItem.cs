using System.Drawing;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Perception.Controls.Generic;
using Perception.Interfaces;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Menu entry with a fixed header, icon and command; the icon is converted once at
    /// construction, so later changes to the source bitmap are not reflected.
    /// </summary>
    public class ContextMenuItem : IContextMenuItem
    {
        private readonly BitmapSource _icon;
        private readonly ICommand _command;
        private readonly string _header = string.Empty;
        /// <summary>
        /// Stays empty when the three-argument constructor is used, so a menu without a shortcut
        /// shows no keybind text.
        /// </summary>
        private string _keybind = string.Empty;

        /// <summary>
        ///   Creates a new instance of the context menu item.
        /// </summary>
        /// <param name = "header">The header of the item</param>
        /// <param name = "icon">The icon of the item.</param>
        /// <param name = "command">The command to invoke.</param>
        public ContextMenuItem(string header, Bitmap icon, ICommand command)
        {
            _header = header;

            // The converter is called directly rather than through a binding, which is why
            // culture, parameter and target type are all passed as null.
            var converter = new BitmapToBitmapSourceConverter();
            // The "as" cast leaves the icon null when the converter returns something that is not
            // a BitmapSource.
            _icon = converter.Convert(icon, null, null, null) as BitmapSource;

            _command = command;
        }

        /// <summary>
        ///   Creates a new instance of the context menu item.
        /// </summary>
        /// <param name = "header">The header of the item</param>
        /// <param name = "icon">The icon of the item.</param>
        /// <param name = "command">The command to invoke.</param>
        /// <param name = "keybind">The keybind that is asociated with the command.</param>
        public ContextMenuItem(string header, Bitmap icon, ICommand command, string keybind)
        {
            _header = header;

            var converter = new BitmapToBitmapSourceConverter();
            _icon = converter.Convert(icon, null, null, null) as BitmapSource;

            _command = command;
            // Stored exactly as given; a null keybind here replaces the empty default.
            _keybind = keybind;
        }
        

        /// <summary>
        ///   Gets the header of the item.
        /// </summary>
        /// <value>The header.</value>
        public string Header
        {
            get { return _header; }
        }

        /// <summary>
        ///   Gets the command that will be executed.
        /// </summary>
        /// <value>The command.</value>
        public ICommand Command
        {
            get { return _command; }
        }

        /// <summary>
        ///   Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public BitmapSource Icon
        {
            get { return _icon; }
        }

        /// <summary>
        ///   Gets the keybind that is linked to the <see cref = "Command" />.
        /// </summary>
        /// <value>The keybind.</value>
        public string Keybind
        {
            get { return _keybind; }
        }

    }
}
