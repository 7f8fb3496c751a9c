/*
 * Adds to a key button the cursor reading it requests.
 */
namespace Perception.UserKeys
{
    public interface IDisplayCursorKeyButton : IBaseKeyButton
    {
        DisplayCursorKeyType CursorKeyType { set; get; }
    }
}
