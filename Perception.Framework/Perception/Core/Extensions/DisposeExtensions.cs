using System;

namespace Perception.Core.Extensions
{
    /// <summary>
    /// Disposes objects that may or may not be disposable.
    /// </summary>
    public static class DisposeExtensions
    {
        public static void Dispose(object item)
        {
            (item as IDisposable)?.Dispose();
        }
    }
}
