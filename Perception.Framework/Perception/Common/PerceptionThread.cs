using System.Threading;

namespace Perception.Common
{
    /// <summary>Makes the program's threads.</summary>
    public static class PerceptionThread
    {
        /// <summary>A named single-threaded-apartment thread, as windows need; not started.</summary>
        public static Thread CreateUIThread(ThreadStart start, string name)
        {
            var thread = new Thread(start) { Name = name };
            thread.SetApartmentState(ApartmentState.STA);
            return thread;
        }
    }
}
