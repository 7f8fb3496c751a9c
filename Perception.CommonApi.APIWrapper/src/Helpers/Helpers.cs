/*
 * Disposes an object held in a caller's variable and then clears that variable through the ref
 * parameter.
 */
using System;

namespace Perception.CommonApi.APIWrapper.Helpers
{
    internal class Helpers
    {
        internal static void Dispose<T>(ref T obj)
          where T : class, IDisposable
        {
            if (obj != null) obj.Dispose();
            obj = null;
        }
    }
}
