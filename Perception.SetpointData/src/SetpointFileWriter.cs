/*
 * Base for writers that receive setpoints through ISetpointProcessor and write them to a file on a
 * background task. Additions are queued under a lock, and an addition that finds no task draining
 * the queue starts one. That task repeatedly takes the whole queue and passes it to the derived
 * WriteSetpoints until it finds the queue empty. Meanwhile callers can keep adding, and their
 * setpoints are picked up by the running task. Disposal only drops property-change subscribers.
 */
using Perception.Core.Diagnostics;
using Perception.SetpointData.Interfaces;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Perception.SetpointData
{
    public abstract class SetpointFileWriter : ISetpointProcessor, IDisposable, INotifyPropertyChanged
    {
        private readonly string _fileName;
        private readonly string _collectionName;
        private readonly DateTime? _startTimeUtc;
        /// <summary>
        /// Setpoints waiting for the background task; read and changed only under the lock.
        /// </summary>
        private List<ISetpoint> _setpointsToAdd = new List<ISetpoint>();
        private Task _updateTask;
        /// <summary>
        /// True from the moment a task is started until a drain pass finds the queue empty; read
        /// and written only under the lock.
        /// </summary>
        private bool _draining;
        /// <summary>
        /// Static, so every writer instance, of every subclass, shares this one lock.
        /// </summary>
        private static object _readWriteLock = new object();
        private bool _disposedValue;

        internal SetpointFileWriter(string fileName, string collectionName, DateTime? startTimeUtc)
        {
            _fileName = fileName;
            _collectionName = collectionName;
            _startTimeUtc = startTimeUtc;
        }

        #region Interace Implementation
        #region ISetpointProcessor
        void ISetpointProcessor.AddSetpoint(ISetpoint setpoint)
        {
            // Wraps the single setpoint so that it follows the same queued path as a batch.
            AddSetpoints(new List<ISetpoint>() { setpoint });
        }

        void ISetpointProcessor.AddSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            AddSetpoints(setpoints);
        }

        void ISetpointProcessor.RemoveSetpoint(ISetpoint setpoint)
        {
            RemoveSetpoints(new List<ISetpoint>() { setpoint });
        }

        void ISetpointProcessor.RemoveSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            RemoveSetpoints(setpoints);
        }

        void ISetpointProcessor.RemoveAllSetpoints()
        {
            RemoveAllSetpoints();
        }

        #endregion ISetpointProcessor
        #endregion

        #region Private and Internal Members

        private void AddSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            // Queue first, then make sure a task is draining; a running task that has not yet
            // found the queue empty will pick these setpoints up.
            StoreSetpoints(setpoints);
            AddSetpointsAsync();
        }

        private void AddSetpointsAsync()
        {
            lock (_readWriteLock)
            {
                // When _draining is false the second check is not evaluated, so _updateTask may
                // still be null on the first call. The IsCompleted check also starts a new task
                // when the previous one ended without clearing the flag.
                if (!_draining || _updateTask.IsCompleted)
                {
                    _draining = true;
                    _updateTask = Task.Factory.StartNewInMta(() => { AddSetpoints(); });
                }
            }
        }

        private void AddSetpoints()
        {
            List<ISetpoint> setpoints = RestoreSetpoints();
            // Each pass writes everything queued since the previous pass, so batches added while a
            // write is running are merged into one WriteSetpoints call.
            while (setpoints.Count > 0)
            {
                WriteSetpoints(_fileName, _collectionName, _startTimeUtc, setpoints);
                setpoints = RestoreSetpoints();
            }
        }

        private void StoreSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            lock (_readWriteLock)
            { 
                _setpointsToAdd.AddRange(setpoints);
            }
        }

        private List<ISetpoint> RestoreSetpoints()
        {
            List<ISetpoint> setpoints = new List<ISetpoint>();
            lock (_readWriteLock)
            { 
                setpoints.AddRange(_setpointsToAdd);
                _setpointsToAdd.Clear();
                // The flag is cleared inside the same lock as the empty check, so an add that
                // queues after this point sees it false and starts a new task.
                if (setpoints.Count == 0)
                {
                    _draining = false;
                }
            }
            return setpoints;
        }
        
        private void RemoveSetpoints(IReadOnlyList<ISetpoint> setpoints)
        { 
        
        }

        private void RemoveAllSetpoints()
        { 
        
        }

        private void InitSetpoints()
        {
            RemoveAllSetpoints();
        }

        /// <summary>
        /// From the drain loop it receives only non-empty batches, on the background task, with the
        /// file name, collection name and start time given at construction.
        /// </summary>
        protected abstract void WriteSetpoints(string fileName, string collectionName, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints);

        #endregion

        #region Eventing/INPC

        private event PropertyChangedEventHandler _propertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add => _propertyChanged += value; remove => _propertyChanged -= value;
        }
        private void NotifyPropertyChanged(string name)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion Eventing/INPC

        #region IDispose

        /// <summary>
        /// Overrides extend this; with disposing true it asserts that every subscriber has unhooked
        /// and then drops the handler list.
        /// </summary>
        protected virtual void DisposeInternal(bool disposing)
        {
            // do shutdown work in here virtual call from Dispose only. This code assumes that the following variables exist, but this code 
            // may need modifying when this base class is extended.
            // clean up events
            if (disposing)
            {
                if (_propertyChanged != null)
                {
                    DiagnosticsLogger.Assert(_propertyChanged.GetInvocationList().Length == 0, "SetpointFileWriter::DisposeInternal -> Not all propertychanged subscribers have unhooked");
                    _propertyChanged = null;
                }
            }
        }

        private void Dispose(bool disposing)
        {
            // The flag makes every Dispose call after the first do nothing.
            if (!_disposedValue)
            {
                DisposeInternal(disposing);
                _disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion IDspose
    }
}
