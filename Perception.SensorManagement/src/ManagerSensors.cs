/*
 * Top-level sensor collection. Removing a sensor here also removes it from its group's collection,
 * which updates that group's status, and then disposes it.
 */
namespace Perception.SensorManagement
{
	using PerceptionCommon;
    using Perception.Core.Extensions;

	internal class ManagerSensors : SensorsCollection 
	{
		public ManagerSensors() : base(true)
		{
		}

        internal override void AddSensor(ISensor Sensor)
		{
			base.AddSensor(Sensor);
		}

        /// <summary>
        /// The order matters: the sensor leaves this collection and its group before Dispose is
        /// called.
        /// </summary>
        internal override void RemoveSensor(ISensor Sensor)
		{
			base.RemoveSensor (Sensor);

			if (Sensor.Group != null)
			{
				GroupSensors gs = Sensor.Group.Sensors as GroupSensors;
				if (gs != null)
				{
					gs.RemoveSensor(Sensor);
				}
			}
			if (Sensor != null)
			{
				Sensor.Dispose();
			}
		}
	}
}
