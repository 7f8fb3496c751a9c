/*
 * Bridges the managed diagnostics logger to the native library. Construction registers the
 * instance as a callback. Asserts, warnings, info messages and exceptions are then forwarded to
 * the matching percLib32 calls. Disposing unregisters it.
 */
using Perception.Core.Diagnostics;
using Perception.Win32;
using System;

namespace Perception.Helpers
{
    internal class ErrorCallbackHelper : IDiagnosticsCallback, IDisposable
    {
        public ErrorCallbackHelper()
        {
            DiagnosticsLogger.Register(this);
        }

        /// <summary>
        /// Implemented explicitly, so Dispose is reachable only through IDisposable; it runs the
        /// pattern overload with disposing true.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private bool disposedValue = false;

        void IDiagnosticsCallback.Assert(string message)
        {
            // The assert condition is always false here, so every call raises the native error
            // assert with the message.
            percLib32.PERC_ASSERT_ERROR(false, message, 5); //Engine callstack in 5 calls deep
        }

        void IDiagnosticsCallback.AssertWarning(string message)
        {
            percLib32.PERC_ASSERT_WARNING(false, message);
        }

        void IDiagnosticsCallback.LogInfo(string message)
        {
            percLib32.PERC_LOG(message, percLib32.PercLogCategory.plcInformation);
        }

        void IDiagnosticsCallback.LogWarning(string message)
        {
            percLib32.PERC_LOG(message, percLib32.PercLogCategory.plcWarning);
        }

        void IDiagnosticsCallback.ReportException(Exception ex)
        {
            percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless; unregistering happens once.
            if (!disposedValue)
            {
                // The class has no finalizer, so this branch runs whenever Dispose is called
                // through IDisposable.
                if (disposing)
                {
                    DiagnosticsLogger.Unregister(this);
                }

                disposedValue = true;
            }
        }
    }
}
