/*
 * Five callbacks sort native reports by kind: failed and warning assertions, info and warning log
 * lines, and exceptions as objects.
 */
using System;

namespace Perception.Core.Diagnostics
{
    /// <summary>Receives the diagnostics reports of native code.</summary>
    public interface IDiagnosticsCallback
    {
        void Assert(string message);
        void AssertWarning(string message);
        void LogInfo(string message);
        void LogWarning(string message);
        void ReportException(Exception ex);
    }
}
