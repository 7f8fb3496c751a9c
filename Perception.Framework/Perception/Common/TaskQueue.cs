using System;
using System.Collections.Generic;
using System.Threading;

namespace Perception.Common
{
    /// <summary>
    /// Runs queued actions one after another, in the order queued, on a worker thread of the
    /// multithreaded apartment (for engine calls that must not run on the UI's STA thread).
    /// </summary>
    public class TaskQueue
    {
        private readonly Queue<Action> _actions = new Queue<Action>();
        private readonly object _lock = new object();
        private bool _running;

        public void Enqueue(Action action)
        {
            if (action == null)
                return;
            lock (_lock)
            {
                _actions.Enqueue(action);
                if (_running)
                    return;
                _running = true;
            }
            Thread thread = new Thread(Run) { IsBackground = true, Name = "TaskQueue" };
            thread.SetApartmentState(ApartmentState.MTA);
            thread.Start();
        }

        private void Run()
        {
            while (true)
            {
                Action action;
                lock (_lock)
                {
                    if (_actions.Count == 0)
                    {
                        _running = false;
                        return;
                    }
                    action = _actions.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Core.Diagnostics.DiagnosticsLogger.ReportException(ex);
                }
            }
        }
    }
}
