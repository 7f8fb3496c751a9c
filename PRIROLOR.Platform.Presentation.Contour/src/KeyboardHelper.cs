/*
 * Reads the current modifier state from the WPF keyboard; each property tests a single flag, so it
 * stays true while other modifiers are held as well.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows.Input;

    /// <summary>
    /// The state of the modifier keys.
    /// </summary>
    public static class KeyboardHelper
    {
        public static bool IsCtrlDown
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Control) != 0; }
        }

        public static bool IsShiftDown
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Shift) != 0; }
        }
    }
}
