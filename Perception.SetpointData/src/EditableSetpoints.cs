/*
 * Wraps a named, time-stamped list of setpoints so it can be renamed, synced, extended and cleared
 * through IEditableSetpoints, and stores additions through a writable parent collection.
 */
namespace Perception.SetpointData
{
    using System;
    using System.Collections.Generic;
    using Perception.SetpointData.Interfaces;

    internal class EditableSetpoints : Setpoints, IEditableSetpoints
    {
        private ISetpointsValueNamesProvider _valueNamesProvider;

        public EditableSetpoints(
            SetpointsCollection parent,
            string name,
            DateTime? startTimeUtc,
            IReadOnlyList<ISetpoint> setpoints)
            :
            base(parent, name, startTimeUtc, setpoints)
        {
            // The object acts as its own value-names provider until ValueNamesProvider is set to
            // something else.
            _valueNamesProvider = this;
        }

        /// <summary>
        /// Unlike the other constructor, this one doesn't assign the provider field itself.
        /// </summary>
        public EditableSetpoints(SetpointsCollection parent, ISetpoints setpoints)
            :
            base(parent, setpoints)
        {
        }

        string IEditableSetpoints.Name { get => Name; set => Name = value; }

        void IEditableSetpoints.SyncValues(IReadOnlyList<ISetpoint> setpoints)
            => _setpoints.SyncRange(setpoints);

        internal void AddSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            // The setpoints are appended before storing, so the parent sees the new ones. If the
            // parent isn't a WritableSetpointsCollection, nothing is stored.
            _setpoints.AddRange(setpoints);

            (_parent as WritableSetpointsCollection)?.StoreSetpoints(this);
        }

        /// <summary>
        /// Unlike AddSetpoints, clearing doesn't call the parent's StoreSetpoints.
        /// </summary>
        internal void ClearSetpoints() => _setpoints.Clear();

        internal override ISetpointsValueNamesProvider ValueNamesProvider
        {
            get => _valueNamesProvider;
            set => _valueNamesProvider = value;
        }
    }
}
