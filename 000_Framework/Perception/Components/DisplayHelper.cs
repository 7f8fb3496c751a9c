using DataSrcManager;
using RecordingInterface;

namespace Perception.Components
{
    /// <summary>Finds displays in the component manager and the data source a display's active trace shows.</summary>
    public static class DisplayHelper
    {
        public static Display GetActiveDisplay()
        {
            return ComponentManager.Instance.ActiveDisplay as Display;
        }

        public static Display GetDisplayByUserName(string userName)
        {
            return string.IsNullOrEmpty(userName) ? null : ComponentManager.Instance[userName] as Display;
        }

        /// <summary>The data source of the active display's active trace.</summary>
        public static IDataSrc GetActiveDataSource()
        {
            return GetActiveDataSource(GetActiveDisplay());
        }

        /// <summary>The data source of the pool entry named as the display's active trace; null without one.</summary>
        public static IDataSrc GetActiveDataSource(Display display)
        {
            if (display == null || display.TimeDisplay.ActiveTrace == null)
                return null;
            PoolEntry entry = new DataManagerClass().PoolEntries[display.TimeDisplay.ActiveTrace.Name];
            return entry == null ? null : entry.DataSource;
        }
    }
}
