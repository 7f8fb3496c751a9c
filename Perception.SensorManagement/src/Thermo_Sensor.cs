using PerceptionCommon;
using System.Linq;
using Perception.ILO;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.Core.Conversion;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using System.Runtime.InteropServices;
using Perception.Core;

namespace Perception.SensorManagement
{
    /// <summary>
    /// The base class for thermo sensors
    /// </summary>
    /// <seealso cref="Perception.SensorManagement.Sensor"/>
    [ComVisible(true)]
    public abstract class Thermo_Sensor : Sensor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">the sensor type</param>
        /// <param name="supportedTypes">Amplifier types which supports the sensor</param>
        internal Thermo_Sensor(SensorType type, AmplifierType[] supportedTypes)
            :
            base(type, supportedTypes)
        {

        }


        /// <summary>
        /// Fill in correct Temperature Ranges by ThermoCoupleType from ILo, depending on °C, °F and K
        /// </summary>
        /// <param name="sensormode">The selected sensor mode</param>
        /// <param name="strUnits">the sensor units</param>
        /// <param name="dRangeMin">out: sensor min range</param>
        /// <param name="dRangeMax">out: sensor max range</param>
        public abstract void GetTemperatureRanges(SensorMode sensormode,
                                                  string strUnits,
                                                  out double dRangeMin,
                                                  out double dRangeMax);
    }
}
