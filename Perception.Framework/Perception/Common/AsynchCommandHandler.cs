/*
 * Sends run, stop and pause requests for a CtrlGroup to the thread pool, so the caller's thread
 * does not wait for them. Each command runs under one shared lock, so two commands never run on
 * the group at the same time. An exception is passed to the assertion handler and does not escape
 * the worker thread. After Dispose, new requests are dropped, but requests already queued still
 * run.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception.Common
{
    /// <summary>Runs the acquisition commands of a window (run, stop, pause) off the UI thread, one at a time.</summary>
    public class AsynchCommandHandler : IDisposable
    {
        private readonly Control _owner;
        private readonly CtrlGroup _group;
        private readonly object _lock = new object();
        private bool _disposed;

        public AsynchCommandHandler(Control owner, CtrlGroup group)
        {
            _owner = owner;
            _group = group;
        }

        public void Run()
        {
            // Run resumes a group that is both running and paused, and starts it in every other
            // case.
            Queue(g => { if (g.Running && g.Paused) g.Resume(); else g.Start(); });
        }

        public void Stop()
        {
            Queue(g => g.Stop());
        }

        public void Pause()
        {
            Queue(g => g.Pause());
        }

        private void Queue(Action<CtrlGroup> command)
        {
            if (_disposed || _group == null)
                return;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                lock (_lock)
                {
                    try
                    {
                        command(_group);
                    }
                    catch (Exception ex)
                    {
                        Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                }
            });
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
