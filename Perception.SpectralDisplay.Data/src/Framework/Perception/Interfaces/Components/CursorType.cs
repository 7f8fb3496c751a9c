/*
 * Cursor kinds; FFTDataTrace tracks with Replay and leaves the free cursor NONE.
 */
namespace Perception.Interfaces.Components
{
    public enum CursorType
    {
        NONE,
        Disabled,
        Live,
        Replay
    }
}
