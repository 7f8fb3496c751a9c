/*
 * Sensor collection tied to one SensorGroup that keeps the group's status flags in step with its
 * members. An added sensor only ORs its state into the group status. A removal recomputes the
 * status over all remaining members, keeping the Sorted flag.
 */
namespace Perception.SensorManagement
{
	using PerceptionCommon;

	internal class GroupSensors : SensorsCollection
	{
		#region Private Members
		private SensorGroup m_parent;
		#endregion Private Members

		#region Constructor
		/// <summary>
		/// The owning group must not be null, because every add and remove writes its status
		/// through m_parent.
		/// </summary>
		public GroupSensors(SensorGroup parent) : base(false)
		{
			m_parent = parent;
		}
		#endregion Constructor

		#region Internal Operations
        /// <summary>
        /// Removes the sensor from groupFrom's collection, not from this one. It does nothing when
        /// groupFrom is null or its Sensors is not a GroupSensors.
        /// </summary>
        internal void RemoveSensor(ISensor Sensor, SensorGroup groupFrom)
		{
			if (groupFrom != null)
			{
				GroupSensors gs = groupFrom.Sensors as GroupSensors;
				if (gs != null)
				{
					gs.RemoveSensor(Sensor);
				}
			}			
		}
		#endregion Internal Operations
		#region Public Operations

        internal override void AddSensor(ISensor Sensor)
		{
			// The status is updated before the sensor joins. Because mask only ORs in flags,
			// adding a sensor never clears an existing OutOfRange flag.
			CheckGroupStatusAdd(Sensor);
			base.AddSensor(Sensor);
		}
		#endregion Public Operations

		#region Private Helpers
		private void CheckGroupStatusAdd(ISensor sens)
		{
			m_parent.SetGroupStatus(mask(m_parent.Status, sens.Status));
		}

		private GroupStatusMask mask(GroupStatusMask groupMask, SensorStatusMask statusMask)
		{
			if ((statusMask & SensorStatusMask.OutOfRange) == SensorStatusMask.OutOfRange)
			{
				return(groupMask | GroupStatusMask.OutOfRange);
			}
			else
			{
				return(groupMask | GroupStatusMask.Ok);
			}
		}

        internal override void RemoveSensor(ISensor Sensor)
		{
			base.RemoveSensor(Sensor);
			CheckGroupStatus();
		}

		private void CheckGroupStatus()
		{
			// An empty group drops the Ok and OutOfRange flags and keeps only Sorted, if it was
			// set.
			if (Count == 0)
			{
				GroupStatusMask mask = GroupStatusMask.None;

				// keep the sorted flag!!!
				if ((m_parent.Status & GroupStatusMask.Sorted) == GroupStatusMask.Sorted)
				{
					mask |= GroupStatusMask.Sorted;
				}
				m_parent.SetGroupStatus(mask);
				return;
			}

			int okCount = 0;
			int outCount = 0;
			// The collection is indexed from 1 to Count. The scan stops once both an ok and an
			// out-of-range member have been seen, since further members cannot change the result.
			for (int i = 1; i <= Count; i++)
			{
				ISensor snsr = this[i];
				if ((snsr.Status & SensorStatusMask.OutOfRange) == SensorStatusMask.OutOfRange)
				{
					outCount++;
				}
				else
				{
					okCount++;
				}

				if (okCount != 0 && outCount != 0)
				{
					break;
				}
			}

			GroupStatusMask newStatus = GroupStatusMask.None;
			if ((m_parent.Status & GroupStatusMask.Sorted) == GroupStatusMask.Sorted)
			{
				newStatus |= GroupStatusMask.Sorted;
			}

			if (okCount > 0)
			{
				newStatus |= GroupStatusMask.Ok;
			}

			if (outCount > 0)
			{
				newStatus |= GroupStatusMask.OutOfRange;
			}
			m_parent.SetGroupStatus(newStatus);
		}
		#endregion Private Helpers
	}
}
