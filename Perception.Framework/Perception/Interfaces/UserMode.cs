/*
 * Declares the user modes and the handler shape for a mode change, which receives both the old and
 * new mode.
 */
namespace Perception.Interfaces
{
    /// <summary>The program's main user mode.</summary>
    public enum UserMode
    {
        Normal = 0,
        Onboard = 1,
        Client = 2,
        ReplayMode = 3,
        Advanced = 4,
    }

    public delegate void UserModeChangeDelegate(UserMode oldMode, UserMode newMode);
}
