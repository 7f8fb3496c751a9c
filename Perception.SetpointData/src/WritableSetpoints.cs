/*
 * A Setpoints collection that can grow after creation; each AddSetpoints call queues it with its
 * WritableSetpointsCollection parent, which saves it in the background.
 */
using System;
using System.Collections.Generic;
using Perception.SetpointData.Interfaces;

namespace Perception.SetpointData
{
    internal class WritableSetpoints : Setpoints, IWritableSetpoints
    {
        private ISetpointsValueNamesProvider _valueNamesProvider;

        public WritableSetpoints(SetpointsCollection parent, string name, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints) : base(parent, name, startTimeUtc, setpoints)
        {
            // The name-based constructor makes the collection its own value-names provider until
            // the owner assigns another; the copy constructor leaves it null.
            _valueNamesProvider = this;
        }

        public WritableSetpoints(SetpointsCollection parent, ISetpoints setpoints) : base(parent, setpoints) { }

        void IWritableSetpoints.AddSetpoints(DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints)
        {
            // The start time is replaced, even by null, before the new setpoints are stored.
            _startTimeUtc = startTimeUtc;
            AddSetpoints(setpoints);
        }

        /// <summary>
        /// Setpoints already present, by the list's Contains equality, are skipped; the parent is
        /// asked to store the collection even when nothing new was added.
        /// </summary>
        internal void AddSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            foreach (ISetpoint setpoint in setpoints)
            {
                if (!_setpoints.Contains(setpoint))
                {
                    _setpoints.Add(setpoint);
                }
            }

            (_parent as WritableSetpointsCollection)?.StoreSetpoints(this);
        }

        internal void ClearSetpoints()
        {
            // Clears only the in-memory list; no save is queued.
            _setpoints.Clear();
        }

        internal override ISetpointsValueNamesProvider ValueNamesProvider
        {
            get { return _valueNamesProvider; }
            set { _valueNamesProvider = value; }
        }
    }
}
