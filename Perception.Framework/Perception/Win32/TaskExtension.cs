using System;
using System.Threading;
using System.Threading.Tasks;

namespace Perception.Win32
{
    public static class TaskExtension
    {
        /// <summary>
        /// Runs the action as a task on a pool thread, which is in the multithreaded apartment
        /// whatever apartment the caller is in.
        /// </summary>
        public static Task StartNewInMta(this TaskFactory factory, Action action)
        {
            return factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>Runs the action on a pool (MTA) thread once the previous task (if any) has ended.</summary>
        public static Task StartNewInMta(this TaskFactory factory, Task previous, Action action)
        {
            if (previous == null)
                return StartNewInMta(factory, action);
            return previous.ContinueWith(task => action(), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
        }

        /// <summary>Runs the action on a pool thread (multithreaded apartment) and waits until it is done.</summary>
        public static void StartInMtaAndWait(this TaskFactory factory, Action action)
        {
            StartNewInMta(factory, action).Wait();
        }
    }
}
