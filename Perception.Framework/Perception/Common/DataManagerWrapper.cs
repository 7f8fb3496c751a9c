using DataSrcManager;

namespace Perception.Common
{
    /// <summary>The engine's data manager (the pool of named data sources) of the process.</summary>
    public static class DataManagerWrapper
    {
        private static DataManager s_dataManager;

        public static DataManager DataManager
        {
            get { return s_dataManager ?? (s_dataManager = new DataManagerClass()); }
        }
    }
}
