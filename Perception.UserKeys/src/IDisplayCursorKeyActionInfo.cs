/*
 * Carries what a display cursor key action needs: the cursor reading, the target display, the data
 * source name and the time mode.
 */
using Perception.Components;

namespace Perception.UserKeys
{
    public interface IDisplayCursorKeyActionInfo : IBaseKeyActionInfo
    {
        DisplayCursorKeyType CursorKeyType { set; get; }
        Display Display { set; get; }

        string DatasourceName { set; get; }

        bool UseRelativeTimeToTrigger { set; get; }
    }
}
