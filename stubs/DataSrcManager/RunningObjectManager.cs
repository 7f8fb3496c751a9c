// Stand-in for the engine's COM type library DataSrcManager: the running-object table through which other
// processes reach the program's managers. Here the table is kept for this process only.
using System.Collections.Generic;

namespace DataSrcManager
{
    public class RunningObjectManager
    {
        private static readonly Dictionary<RunningObjectType, object> s_objects = new Dictionary<RunningObjectType, object>();

        public void SetRunningObject(RunningObjectType type, object runningObject)
        {
            lock (s_objects)
                s_objects[type] = runningObject;
        }

    }
}
