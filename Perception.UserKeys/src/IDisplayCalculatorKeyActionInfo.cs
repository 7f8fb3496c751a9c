/*
 * Carries what a display calculator key action needs: the enabled calculations, the target
 * display, the data source name and the time mode.
 */
using Perception.Components;

namespace Perception.UserKeys
{
    public interface IDisplayCalculatorKeyActionInfo : IBaseKeyActionInfo
    {
        bool[] Calculations { set; get; }
        Display Display { set; get; }

        string DatasourceName { set; get; }

        bool UseRelativeTimeToTrigger { set; get; }
    }
}
