/*
 * Queues writable setpoint collections and saves them into this collection's NSS file on a
 * background MTA task. StoreSetpoints adds to the pending list under a lock and starts a task only
 * when none is running. The task drains the list repeatedly and clears _saving only when it finds
 * the list empty, so items queued during a save are written by the same task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Perception.Core.Diagnostics;
using Perception.SetpointData.Interfaces;
using Perception.Win32;

namespace Perception.SetpointData
{
	internal class WritableSetpointsCollection : SetpointsCollection, IWritableSetpointsCollection
	{
		private Task _updateTask;
		private bool _saving;
		/// <summary>
		/// Static, so all instances share one lock although each has its own pending list.
		/// </summary>
		private static object _lock = new object();

		private List<ISetpoints> _setpointsToSave = new List<ISetpoints>();

		internal WritableSetpointsCollection(string fileName, string referenceName) : base(fileName, referenceName, out bool _)
		{
		}

		IWritableSetpoints IWritableSetpointsCollection.CreateSetpoints(string name, ISetpointsValueNamesProvider valueNamesProvider)
		{
			// The cast relies on the collections being built by the CreateSetpoints override
			// below.
			WritableSetpoints writableSetpoints = GetSetpoints(name) as WritableSetpoints;
			writableSetpoints.ValueNamesProvider = valueNamesProvider;
			return writableSetpoints;
		}

		internal void StoreSetpoints(ISetpoints setpoints)
		{
			lock (_lock)
			{
				// A collection already waiting is not queued twice; its contents are read only
				// when it is written.
				if (_setpointsToSave.Contains(setpoints)) { return; }
				_setpointsToSave.Add(setpoints);
			}
			SaveSetpointsAsync();
		}

		private List<ISetpoints> RestoreSetpoints()
		{
			List<ISetpoints> setpoints = new List<ISetpoints>();
			lock (_lock)
			{
				setpoints.AddRange(_setpointsToSave);
				_setpointsToSave.Clear();
				// _saving is cleared under the same lock that found the queue empty, so a
				// concurrent StoreSetpoints either had its item taken or starts a new task.
				if (setpoints.Count == 0) { _saving = false; }
			}
			return setpoints;
		}

		private void SaveSetpointsAsync()
		{
			lock (_lock)
			{
				// _updateTask is set whenever _saving is true, so it is only read once a task has
				// been started.
				if (!_saving || _updateTask.IsCompleted)
				{
					_saving = true;
					_updateTask = Task.Factory.StartNewInMta(() => SaveSetpoints());
				}
			}
		}

		private void SaveSetpoints()
		{
			for (List<ISetpoints> setpointsToSave = RestoreSetpoints(); setpointsToSave.Count > 0; setpointsToSave = RestoreSetpoints())
			{
				foreach (ISetpoints setpoints in setpointsToSave)
				{
					SaveSetpoints(setpoints.Name, setpoints.StartTimeUtc, setpoints.Setpoints);
				}
			}
		}

		private void SaveSetpoints(string name, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints)
		{
			// Each collection is written into the same file under its own name.
			SetpointsWriter.SaveToNSSFile(_fileName, name, startTimeUtc, setpoints);
		}

		protected override ISetpoints CreateSetpoints(string name, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints)
		{
			return new WritableSetpoints(this, name, startTimeUtc, setpoints);
		}

		internal void ClearSetpoints()
		{
			foreach (ISetpoints setpoints in _setpoints)
			{
				WritableSetpoints sp = setpoints as WritableSetpoints;
				// Empties each writable collection in memory without queuing a save.
				sp?.ClearSetpoints();
			}
		}

		internal string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}
	}
}
