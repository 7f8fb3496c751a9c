/*
 * Describes a resistive sensor on a differential amplifier. Beyond its sensor type and
 * resource-based name prefix, it takes all behavior from the base sensor.
 */
using System.Runtime.InteropServices;
using Perception.Common;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using PerceptionCommon;

namespace Perception.SensorManagement
{
    [ComVisible(true)]
    public class ResistiveSensor : Sensor
	{
        #region Ctors
        public ResistiveSensor()
            : base(PerceptionCommon.SensorType.RESISTIVE, new PerceptionCommon.AmplifierType[]{ PerceptionCommon.AmplifierType.DIFF})
		{ 
		}
        #endregion

        protected override string DefaultNamePrefix
        {
            get { return Properties.Resources.IDS_NAME_PREFIX_RESISTIVE; }
        }
	}
}
