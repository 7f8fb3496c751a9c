/*
 * Disposes any object that implements IDisposable and does nothing for other objects or null.
 */
using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public static class SafeDispose
    {
        public static void Dispose(object obj)
        {
            IDisposable disposable = obj as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
