using System.Windows.Forms;

namespace Perception.Win32
{
    /// <summary>The user interface's key state, as the Windows call gives it (0x8000 while the key is down).</summary>
    public static class User32
    {
        public static short GetKeyState(VK key)
        {
            Keys modifier = key == VK.VK_SHIFT ? Keys.Shift : key == VK.VK_CONTROL ? Keys.Control : key == VK.VK_MENU ? Keys.Alt : Keys.None;
            return (short)((Control.ModifierKeys & modifier) != 0 && modifier != Keys.None ? 0x8000 : 0);
        }
    }
}
