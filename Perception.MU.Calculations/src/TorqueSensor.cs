using System;
using System.Collections.Generic;
using Perception.MU.Interfaces;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// A torque sensor (with optional speed pickup) read from its data sheet file. Values that
    /// depend on the sensor's measuring range are lists in the order of NominalTorques; the one
    /// for a nominal torque is picked by position. Percent values are given as in the data sheet.
    /// </summary>
    public class TorqueSensor : BaseSensor, ITorqueSensor
    {
        private List<double> _nominalTorques = new List<double>();
        private List<double> _linearityHysteresis = new List<double>();
        private List<double> _temperatureDrift = new List<double>();
        private List<double> _temperatureOffset = new List<double>();
        private List<double> _parasiticLoad = new List<double>();
        private List<double> _diameters = new List<double>();
        private List<double> _pulsesPerRevolution = new List<double>();
        private List<double> _longitudinalLimitForces = new List<double>();
        private List<double> _lateralLimitForces = new List<double>();
        private List<double> _bendingLimitForces = new List<double>();
        private List<double> _frequency = new List<double>();
        private List<string> _options = new List<string>();
        private List<double> _speed1 = new List<double>();
        private List<double> _speed2 = new List<double>();
        private List<double> _speed3 = new List<double>();

        public TorqueSensor(string name) : base(name)
        {
        }

        internal override string SubFolder
        {
            get { return "TorqueSensors"; }
        }

        public TorqueSensorType TorqueSensorType { get; private set; }

        /// <summary>
        /// The nominal torque (Nm) of the sensor in use, chosen from NominalTorques.
        /// </summary>
        public double NominalTorque { get; set; } = double.NaN;

        public IReadOnlyList<double> NominalTorques => _nominalTorques;

        /// <summary>
        /// Relative standard deviation of the repeatability of the output.
        /// </summary>
        public double RelSDofRepeatabilityFOut { get; private set; }

        /// <summary>
        /// Relative tolerance of the sensitivity.
        /// </summary>
        public double SensitivityTolerance { get; private set; }

        public bool SpeedOption { get; private set; }

        /// <summary>
        /// Pulse tolerance of an incremental speed pickup (degrees).
        /// </summary>
        public double PulseTolerance { get; private set; }

        public double PositionToleranceIncrements { get; private set; }

        public double ToleranceSlotWidth { get; private set; }

        /// <summary>
        /// Load limits (N, Nm) at <see cref="NominalTorque"/>; NaN if the data sheet has none.
        /// </summary>
        public double LongitudinalLimitForce => ValueAt(_longitudinalLimitForces, NominalTorque);
        public double LateralLimitForce => ValueAt(_lateralLimitForces, NominalTorque);
        public double BendingLimitForce => ValueAt(_bendingLimitForces, NominalTorque);

        /// <summary>
        /// The nominal torques as the MU sheet lists them, e.g. "100Nm".
        /// </summary>
        public IReadOnlyList<string> NominalTorquesList => _nominalTorques.ConvertAll(t => t.ToString(System.Globalization.CultureInfo.CurrentCulture) + "Nm");

        /// <summary>
        /// Position of a nominal torque text of NominalTorquesList (-1 if none); the lists below are read at it.
        /// </summary>
        public int GetSelectedNominalTorqueIndex(string nominalTorque)
        {
            return ((List<string>)NominalTorquesList).IndexOf(nominalTorque);
        }

        public IReadOnlyList<double> LongitudinalLimitForceList => _longitudinalLimitForces;
        public IReadOnlyList<double> LateralLimitForceList => _lateralLimitForces;
        public IReadOnlyList<double> BendingLimitForceList => _bendingLimitForces;

        /// <summary>
        /// Speed pickup increments (pulses per revolution) per nominal torque.
        /// </summary>
        public IReadOnlyList<double> NominalTorqueIncrements => _pulsesPerRevolution;

        /// <summary>
        /// Frequencies (Hz) of the torque output the sensor offers, e.g. 60000.
        /// </summary>
        public IReadOnlyList<double> Frequency => _frequency;

        /// <summary>
        /// The speed options of the sensor; the first, second and third give Speed1, Speed2 and Speed3.
        /// </summary>
        public IReadOnlyList<string> Options => _options;

        /// <summary>
        /// Nominal speeds (1000 RPM) per nominal torque for each speed option.
        /// </summary>
        public IReadOnlyList<double> Speed1 => _speed1;
        public IReadOnlyList<double> Speed2 => _speed2;
        public IReadOnlyList<double> Speed3 => _speed3;

        private double ValueAt(List<double> values, double torque_Nom)
        {
            int index = IndexOf(torque_Nom);
            return index >= 0 && index < values.Count ? values[index] : double.NaN;
        }

        private int IndexOf(double torque_Nom)
        {
            return _nominalTorques.IndexOf(torque_Nom);
        }

        private static bool GetRelative(List<double> values, int index, out double value)
        {
            value = double.NaN;
            if (index < 0 || index >= values.Count || double.IsNaN(values[index]))
                return false;

            value = values[index] / MUHelper.PERCENTAGE;
            return true;
        }

        /// <summary>
        /// Relative linearity/hysteresis limit for the nominal torque; false if the data sheet has none.
        /// </summary>
        public bool GetLinearityHysteresisError(double torque_Nom, double torque_RangeMax, double torque_RangeMin, out double relativeError)
        {
            return GetRelative(_linearityHysteresis, IndexOf(torque_Nom), out relativeError);
        }

        /// <summary>
        /// Relative sensitivity drift per kelvin for the nominal torque; false if the data sheet has none.
        /// </summary>
        public bool GetTemperatureDriftError(double torque_Nom, out double relativeErrorPerK)
        {
            return GetRelative(_temperatureDrift, IndexOf(torque_Nom), out relativeErrorPerK);
        }

        /// <summary>
        /// Relative zero drift per kelvin for the nominal torque; false if the data sheet has none.
        /// </summary>
        public bool GetTemperatureOffsetError(double torque_Nom, out double relativeErrorPerK)
        {
            return GetRelative(_temperatureOffset, IndexOf(torque_Nom), out relativeErrorPerK);
        }

        /// <summary>
        /// Relative effect of parasitic loads for the nominal torque (0 if the data sheet has none).
        /// </summary>
        public double GetParasiticLoadEffect(double torque_Nom)
        {
            return GetRelative(_parasiticLoad, IndexOf(torque_Nom), out double value) ? value : 0;
        }

        /// <summary>
        /// Diameter of the speed pickup's slotted disc for the nominal torque (NaN if unknown).
        /// </summary>
        public double GetDiameter(double torque_Nom)
        {
            return ValueAt(_diameters, torque_Nom);
        }

        /// <summary>
        /// Pulses per revolution of the speed pickup for the nominal torque (empty if unknown).
        /// </summary>
        public IReadOnlyList<double> GetPulsesPerRevolution(double torque_Nom)
        {
            int index = IndexOf(torque_Nom);
            if (index >= 0 && index < _pulsesPerRevolution.Count)
                return new List<double>() { _pulsesPerRevolution[index] };
            return new List<double>();
        }

        public override bool ReadFromFile(string inputType, string fileName, out string msg)
        {
            if (!base.ReadFromFile(inputType, fileName, out msg))
                return false;

            var data = MUHelper.GetAllText(inputType, fileName, out msg);
            if (string.IsNullOrEmpty(data))
                return false;

            TorqueSensorType type;
            if (!Enum.TryParse(MUHelper.GetStringValue("SensorType", data), true, out type))
            {
                msg = $"File '{fileName}' has no valid SensorType";
                return false;
            }

            TorqueSensorType = type;
            _nominalTorques = MUHelper.GetDoubleValues("NominalTorques", data) ?? new List<double>();
            _linearityHysteresis = MUHelper.GetDoubleValues("LinearityHysteresis", data) ?? new List<double>();
            _temperatureDrift = MUHelper.GetDoubleValues("TemperatureDrift", data) ?? new List<double>();
            _temperatureOffset = MUHelper.GetDoubleValues("TemperatureOffset", data) ?? new List<double>();
            _parasiticLoad = MUHelper.GetDoubleValues("ParasiticLoad", data) ?? new List<double>();
            _diameters = MUHelper.GetDoubleValues("Diameters", data) ?? new List<double>();
            _pulsesPerRevolution = MUHelper.GetDoubleValues("PulsesPerRevolution", data) ?? new List<double>();
            _longitudinalLimitForces = MUHelper.GetDoubleValues("LongitudinalLimitForces", data) ?? new List<double>();
            _lateralLimitForces = MUHelper.GetDoubleValues("LateralLimitForces", data) ?? new List<double>();
            _bendingLimitForces = MUHelper.GetDoubleValues("BendingLimitForces", data) ?? new List<double>();
            _frequency = MUHelper.GetDoubleValues("Frequency", data) ?? new List<double>();
            _options = MUHelper.GetStringValues("Options", data) ?? new List<string>();
            _speed1 = MUHelper.GetDoubleValues("Speed1", data) ?? new List<double>();
            _speed2 = MUHelper.GetDoubleValues("Speed2", data) ?? new List<double>();
            _speed3 = MUHelper.GetDoubleValues("Speed3", data) ?? new List<double>();
            RelSDofRepeatabilityFOut = MUHelper.GetDoubleValue("Repeatability", data) / MUHelper.PERCENTAGE;
            SensitivityTolerance = MUHelper.GetDoubleValue("SensitivityTolerance", data) / MUHelper.PERCENTAGE;
            SpeedOption = MUHelper.GetBooleanValue("SpeedOption", data);
            PulseTolerance = MUHelper.GetDoubleValue("PulseTolerance", data);
            PositionToleranceIncrements = MUHelper.GetDoubleValue("PositionToleranceIncrements", data);
            ToleranceSlotWidth = MUHelper.GetDoubleValue("ToleranceSlotWidth", data);
            msg = string.Empty;
            return true;
        }
    }
}
