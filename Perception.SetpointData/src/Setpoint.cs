/*
 * Holds one setpoint: a time stamp plus an ordered list of named single values, some of which are
 * also indexed by an axis type, with valid, checked and status flags that raise property-change
 * notifications only when they actually change. Values enter only through AddValue, which appends
 * to the list while skipping duplicates and, for a type other than Unknown, records the type
 * mapping. The copy constructor replays the source's values and type mappings through that same
 * path. Readers get copies of the list, and lookups return null when nothing matches.
 */
using Perception.Core.Property;
using Perception.SetpointData.Interfaces;
using System;
using System.Linq;
using System.Collections.Generic;
using Perception.Core.Diagnostics;

namespace Perception.SetpointData
{
    public class Setpoint : PropertyChanged, ISetpoint
    {
        #region Fields
        /// <summary>
        /// Values in insertion order; the Values property and the name indexer read copies of this
        /// list, never the list itself.
        /// </summary>
        private List<ISetpointSingleValue> _setpointSingleValues = new List<ISetpointSingleValue>();
        /// <summary>
        /// Maps each axis type to at most one value; a later AddValue with the same type replaces
        /// the earlier entry, and Unknown is never stored.
        /// </summary>
        private Dictionary<SetpointValueType, ISetpointSingleValue> _setpointValueType = new Dictionary<SetpointValueType, ISetpointSingleValue>();
        private readonly double _time = Double.NaN;
        private bool isValid = true;
        private bool isChecked = true;
        private SetpointStatus _status = SetpointStatus.Automatic;

        #endregion

        #region Constructor
        public Setpoint(double time)
        {
            _time = time;
        }

        /// <summary>
        /// Copies the time, the values with their axis types, the flags and the status.
        /// </summary>
        public Setpoint(ISetpoint setpoint) : this(setpoint.Time)
        {
            // The first pass adds every value untyped, so list order matches the source; the
            // second pass then only fills type mappings, because AddValue skips values already in
            // the list.
            foreach (ISetpointSingleValue value in setpoint.Values)
            {
                AddValue(value);
            }
            // Asks the source for every enum member; AddValue ignores Unknown, so only real axis
            // types get mapped.
            foreach (SetpointValueType valueType in Enum.GetValues(typeof(SetpointValueType)))
            {
                ISetpointSingleValue value = setpoint[valueType];
                if (value != null)
                {
                    AddValue(value, valueType);
                }
            }
            // Flags are copied straight into the fields, so no change notifications fire during
            // construction.
            isValid = setpoint.IsValid;
            isChecked = setpoint.IsChecked;
            _status = setpoint.Status;
        }

        #endregion

        #region Interface Implementation

        #region ISetpoint
        double ISetpoint.Time => _time;

        /// <summary>
        /// Returns a fresh snapshot on each call, so adding to or enumerating it does not touch
        /// this setpoint's list.
        /// </summary>
        IReadOnlyList<ISetpointSingleValue> ISetpoint.Values =>
            new List<ISetpointSingleValue>(_setpointSingleValues);

        ISetpointSingleValue ISetpoint.this[string name]
        {
            get
            {
                IReadOnlyList<ISetpointSingleValue> setpointSingleValues =
                    new List<ISetpointSingleValue>(_setpointSingleValues);
                // Linear scan with ordinal, case-sensitive comparison; if several values share a
                // name, the first one added wins.
                foreach (ISetpointSingleValue setpointSingleValue in setpointSingleValues)
                {
                    if (String.Equals(name, setpointSingleValue.Name))
                    {
                        return setpointSingleValue;
                    }
                }
                return null;
            }
        }

        ISetpointSingleValue ISetpoint.this[SetpointValueType setpointValueType]
        {
            get
            {
                // Returns null for types never mapped, Unknown included.
                if (_setpointValueType.ContainsKey(setpointValueType))
                {
                    return _setpointValueType[setpointValueType];
                }
                return null;
            }
        }

        bool ISetpoint.IsValid
        {
            get => isValid;
            set
            {
                // An equal value returns early, so subscribers only hear about real changes.
                if (this.isValid == value)
                {
                    return;
                }

                this.isValid = value;
                this.NotifyPropertyChanged(nameof(ISetpoint.IsValid));
            }
        }
        bool ISetpoint.IsChecked
        {
            get => isChecked;
            set
            {
                if (this.isChecked == value)
                {
                    return;
                }

                this.isChecked = value;
                this.NotifyPropertyChanged(nameof(ISetpoint.IsChecked));
            }
        }

        SetpointStatus ISetpoint.Status => Status;

        #endregion

        /// <summary>
        /// The setter is reachable only from this class and derived classes; through ISetpoint the
        /// status is read-only.
        /// </summary>
        protected SetpointStatus Status
        {
            get => _status;
            set
            {
                if (_status == value)
                {
                    return;
                }

                _status = value;
                NotifyPropertyChanged(nameof(ISetpoint.Status));
            }
        }

        #region Public Methods



        public void AddValue(ISetpointSingleValue newValue)
            => AddValue(newValue, SetpointValueType.Unknown);

        /// <summary>
        /// Builds a new value object from the parts and adds it without an axis type.
        /// </summary>
        public void AddValue(string name, double value, string unit)
        {
            var newValue = new SetpointSingleValue(name, value, unit);
            AddValue(newValue);
        }

        public void AddValue(ISetpointSingleValue newValue, SetpointValueType setpointValueType)
        {
            // Contains uses the value's equality, so adding the same value again only updates the
            // type mapping. Example: AddValue(v, X) then AddValue(v, Y) leaves one list entry,
            // with both X and Y mapped to v.
            if (!_setpointSingleValues.Contains(newValue))
            {
                _setpointSingleValues.Add(newValue);
            }

            if (setpointValueType != SetpointValueType.Unknown)
            {
                _setpointValueType[setpointValueType] = newValue;
            }
            // The Values notification fires on every call, even when the list itself did not
            // change.
            NotifyPropertyChanged(nameof(ISetpoint.Values));
        }

        #endregion

        #endregion
    }
}
