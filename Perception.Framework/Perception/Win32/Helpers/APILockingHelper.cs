using System;
using System.Threading;

namespace Perception.Win32.Helpers
{
    /// <summary>
    /// One process-wide lock for calls into a device API that is not thread-safe:
    /// <c>using (APILockingHelper.Lock) { ... }</c>. The lock is re-entrant on the same thread.
    /// </summary>
    public static class APILockingHelper
    {
        private static readonly object s_apiLock = new object();

        public static IDisposable Lock
        {
            get
            {
                Monitor.Enter(s_apiLock);
                return new Releaser();
            }
        }

        private sealed class Releaser : IDisposable
        {
            private int m_released;

            public void Dispose()
            {
                if (Interlocked.Exchange(ref m_released, 1) == 0)
                    Monitor.Exit(s_apiLock);
            }
        }
    }
}
