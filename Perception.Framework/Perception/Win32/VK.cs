/*
 * Win32 virtual-key codes of the Shift, Ctrl and Alt modifier keys.
 */
namespace Perception.Win32
{
    /// <summary>Virtual key codes.</summary>
    public enum VK
    {
        VK_SHIFT = 0x10,
        VK_CONTROL = 0x11,
        VK_MENU = 0x12,
    }
}
