/*
 * Tracks how many holders share an object with an unsigned counter. Callers reach the count only
 * through the interfaces, usually via the static helpers, which act on objects implementing
 * IReferenceCountedObject and skip anything else, including null. Each AddRef or Release reports
 * the new count to OnReferenceCountChanged. When a Release brings the count to zero, the object is
 * disposed if the subclass implements IDisposable.
 */
using System;
using System.Collections.Generic;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public abstract class ReferenceCountedObject : IReferenceCountedObject2, IReferenceCountedObject
    {
        /// <summary>
        /// Starts at 0, so HasReference is false until the first AddRef.
        /// </summary>
        private uint dwRefCount;

        public static void Release(object obj)
        {
            var refCounted = obj as IReferenceCountedObject;
            if (refCounted != null)
            {
                refCounted.Release();
            }
        }

        public static void ReleaseRange(IEnumerable<object> objs)
        {
            if (objs != null)
            {
                foreach (object obj in objs)
                {
                    Release(obj);
                }
            }
        }

        public static void AddRef(object obj)
        {
            var refCounted = obj as IReferenceCountedObject;
            if (refCounted != null)
            {
                refCounted.AddRef();
            }
        }

        public static void AddRefRange(IEnumerable<object> objs)
        {
            if (objs != null)
            {
                foreach (object obj in objs)
                {
                    AddRef(obj);
                }
            }
        }

        void IReferenceCountedObject.AddRef()
        {
            dwRefCount++;
            OnReferenceCountChanged(dwRefCount);
        }

        uint IReferenceCountedObject.Release()
        {
            // A Release at zero only traces a warning, so the uint never wraps below zero.
            if (dwRefCount > 0)
            {
                dwRefCount--;
                OnReferenceCountChanged(dwRefCount);
                // Disposal happens only on the step from 1 to 0, after the hook has already seen
                // 0.
                if (dwRefCount == 0)
                {
                    var disposable = this as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            else
            {
                DebugSettings.TraceVerbose("Warning: calling Release() on already released object");
            }
            return dwRefCount;
        }

        bool IReferenceCountedObject2.HasReference
        {
            get
            {
                return dwRefCount != 0;
            }
        }

        /// <summary>
        /// Called after every change to the count, with the value it now holds.
        /// </summary>
        protected virtual void OnReferenceCountChanged(uint newCount)
        {
        }
    }
}
