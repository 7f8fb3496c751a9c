/*
 * Keeps a registry of measurement method descriptions in which each name appears once, and exposes
 * the hardware manager of the setup object given at construction. Add and disposal take the same
 * lock object, so a registration and the detaching of the list never overlap. On disposal, every
 * registered entry that implements IDisposable is disposed once and the list is emptied.
 */
using System;
using System.Collections.Generic;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    class MeasurementMethodFactory : IPWMeasurementMethodFactory, IDisposable
    {
        IPWSetup _powerWizardSetup;
        /// <summary>
        /// Entries are unique by Name: if "X" is already registered, a later Add of another info
        /// named "X" is ignored and the first one stays.
        /// </summary>
        List<IPWMeasurementMethodInfo> _registeredMeasurementMethodInfos = new List<IPWMeasurementMethodInfo>();
        object _listLock = new object();

        bool _disposedValue = false;

        public MeasurementMethodFactory(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        IPWHardwareManager IPWMeasurementMethodFactory.PowerWizardChannelManager
        {
            get
            {
                return _powerWizardSetup.PowerWizardHardwareManager;
            }
        }

        void IPWMeasurementMethodFactory.Add(IPWMeasurementMethodInfo measurementMethodInfo)
        {
            lock (_listLock)
            {
                // The check and the insert run under one lock, so two callers adding the same name
                // at once still leave a single entry.
                if (!ContainsMethod(measurementMethodInfo))
                {
                    _registeredMeasurementMethodInfos.Add(measurementMethodInfo);
                }
            }
        }

        IReadOnlyList<IPWMeasurementMethodInfo> IPWMeasurementMethodFactory.GetAvailableMeasurementMethodInfo()
        {
            lock (_listLock)
            {
                return _registeredMeasurementMethodInfos;
            }
        }

        /// <summary>
        /// Walks the list comparing each Name with Equals and stops at the first match; it takes no
        /// lock itself and relies on Add holding _listLock.
        /// </summary>
        bool ContainsMethod(IPWMeasurementMethodInfo measurementMethod)
        {
            foreach (var currInfo in _registeredMeasurementMethodInfos)
            {
                if (currInfo.Name.Equals(measurementMethod.Name))
                {
                    return true;
                }
            }

            return false;
        }

        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // The list is detached and the field nulled under the lock, and the entries are
                // then disposed outside it, so no entry's Dispose runs while _listLock is held.
                List<IPWMeasurementMethodInfo> infoListCopy = null;
                lock (_listLock)
                {
                    infoListCopy = _registeredMeasurementMethodInfos;
                    _registeredMeasurementMethodInfos = null;
                }

                for (int index = 0; index < infoListCopy.Count; ++index)
                {
                    var currInfo = infoListCopy[index] as IDisposable;
                    if (currInfo != null)
                    {
                        currInfo.Dispose();
                    }
                }

                infoListCopy.Clear();
            }

            // This runs whether or not disposing is true, so the setup reference is dropped on
            // either path.
            _powerWizardSetup = null;
        }

        void Dispose(bool disposing)
        {
            // The flag makes disposal happen once; a second call does nothing.
            if (!_disposedValue)
            {
                DisposeInternal(disposing);

                _disposedValue = true;
            }
        }

        void IDisposable.Dispose() => Dispose(disposing: true);
    }
}
