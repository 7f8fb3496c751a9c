/*
 * Checks how SensorManager matches sensors to amplifier channels and how data sheet values reach a
 * sensor. Channel plays the channel: each key in Ranges is a capability it has, and the value is
 * that capability's lower and upper end. SensorSupportedByTargetEx asks Channel which of the
 * sensor's capabilities are missing and which values each capability allows. The data sheet tests
 * build a TEDS sensor with one template, call the non-public Sensor methods that read it through
 * reflection, and then read the resulting settings back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.SensorManagement;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.SensorManagement
{
    public class SensorMatchTests
    {
        /// <summary>An amplifier channel as the engine hands it in: the capabilities it has, each with its value range.</summary>
        internal sealed class Channel : ISensorSettingsTarget
        {
            /// <summary>
            /// Maps a capability id to two values, its lower end and its upper end.
            /// </summary>
            public readonly Dictionary<int, double[]> Ranges = new Dictionary<int, double[]>();

            public int ID => 1;
            public void BeginSettings() { }
            public void EndSettings() { }
            public void SetAllSettings(Array settings, Array values) { }
            public void SetLinearizationData(SensorLinearizationType linearizationType, Array linearizationData) { }

            /// <summary>
            /// Lists every requested capability without a key in Ranges as unsupported, and always
            /// sets supported to true.
            /// </summary>
            public void SupportsSensorCapabilities(ISensor sensor, Array capabilities, out Array unsupportedCapabilities, out bool supported, bool exitOnInvalidAmplifier, bool checkAllAmplifierModes)
            {
                unsupportedCapabilities = capabilities.Cast<int>().Where(c => !Ranges.ContainsKey(c)).Cast<object>().ToArray();
                supported = true;
            }

            /// <summary>
            /// Returns the stored range as a RANGE entry. For a capability without a key, the
            /// dictionary lookup throws KeyNotFoundException.
            /// </summary>
            public void GetSupportedCapabilityValues(int capability, out Array values, out SensorEntryType entryType)
            {
                values = Ranges[capability].Cast<object>().ToArray();
                entryType = SensorEntryType.RANGE;
            }
        }

        private static bool Check(Channel channel, double excitation, out SensorManager.SensorNotSupportedByTargetReason reason, out Dictionary<int, List<double>> unsupportedValues)
        {
            // Each check uses a new bridge sensor with only its excitation voltage set.
            var sensor = (BridgeSensor)SensorManager.Instance.CreateSensor(SensorType.BRIDGE, "Load cell", false);
            sensor.SetSetting(SensorSettingType.SignalConMeasurementBridgeExcitationVoltage, excitation);
            // Only the boolean result, the reason and the unsupported values per capability are
            // passed on; the other outputs are dropped.
            return SensorManager.Instance.SensorSupportedByTargetEx(channel, sensor, out reason, out Array caps, out Array capValues, out unsupportedValues, out Array clipped, false, false);
        }

        [Fact]
        public void BridgeSensorMatchesAChannelWhoseExcitationRangeHoldsItsExcitation()
        {
            var channel = new Channel();
            // Capability 903 allows 0.5 to 5.0, and 2.5 lies inside that range.
            channel.Ranges[903] = new[] { 0.5, 5.0 };

            Assert.True(Check(channel, 2.5, out var reason, out var unsupported));
            // A match leaves the reason at 0.
            Assert.Equal(0, (int)reason);
        }

        [Fact]
        public void ExcitationOutsideTheChannelRangeOrAMissingCapabilityIsReported()
        {
            var channel = new Channel();
            channel.Ranges[903] = new[] { 0.5, 5.0 };
            // 10.0 is above the upper end of 5.0, so the value is rejected and listed under
            // capability 903.
            Assert.False(Check(channel, 10.0, out var reason, out var unsupported));
            Assert.Equal(SensorManager.SensorNotSupportedByTargetReason.RequiredCapabilitiesValuesNotSupported, reason);
            Assert.Equal(new[] { 10.0 }, unsupported[903]);

            // A channel with no capabilities fails on the capability itself rather than on its
            // value.
            Assert.False(Check(new Channel(), 2.5, out reason, out unsupported));
            Assert.Equal(SensorManager.SensorNotSupportedByTargetReason.RequiredCapabilitiesNotSupported, reason);
        }

        [Fact]
        public void APotentiometerIsOfferedTheAmplifiersOfABridgeSensor()
        {
            // Both are ratiometric mV/V sensors that the amplifier excites.
            var potentiometer = (PotentiometerSensor)SensorManager.Instance.CreateSensor(SensorType.POTENTIOMETER, "Travel", false);
            var bridge = (BridgeSensor)SensorManager.Instance.CreateSensor(SensorType.BRIDGE, "Load cell", false);

            Assert.Equal(bridge.SupportedAmplifierTypesList, potentiometer.SupportedAmplifierTypesList);
        }

        /// <summary>
        /// A minimal property holder used to fill a data sheet template with typed values.
        /// </summary>
        private sealed class TedsProperty : Perception.ILO.Engine.ITedsProperty
        {
            public Perception.ILO.Engine.Teds_PropertyType PropertyType { get; set; }
            public object Value { get; set; }
        }

        [Fact]
        public void AThermocoupleTypeReadFromTheDataSheetBringsItsOwnRange()
        {
            var sensor = (Thermo_TC_Sensor)SensorManager.Instance.CreateSensor(SensorType.THERMOCOUPLE, "Exhaust", false);
            var template = new Perception.ILO.Engine.CComTedsTemplate { TemplateID = 36 };
            // Type K on the data sheet, where the sensor starts as type B (0 to 1820 °C).
            template.Properties.Add(new TedsProperty { PropertyType = Perception.ILO.Engine.Teds_PropertyType.ThermocoupleType, Value = 3 });
            var tedsSensor = new Perception.ILO.Engine.CComTedsSensor();
            tedsSensor.Templates.Add(template);

            // SetSensorSpecificSettings is non-public, and the parameter type array selects the
            // overload that takes an ITedsSensor.
            typeof(Sensor).GetMethod("SetSensorSpecificSettings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                null, new[] { typeof(Perception.ILO.Engine.ITedsSensor) }, null).Invoke(sensor, new object[] { tedsSensor });

            sensor.GetSetting(SensorSettingType.ThermoCouple_Type, out object type);
            // The thermocouple type setting now holds K, read from the template.
            Assert.Equal((int)Perception.ILO.Engine.CtrlThermoCoupleType.K, Convert.ToInt32(type));
            sensor.GetSetting(SensorSettingType.ModeRangeMin, out object min);
            sensor.GetSetting(SensorSettingType.ModeRangeMax, out object max);
            // The mode range follows the new type, -270 to 1372, which replaces the type B range
            // of 0 to 1820.
            Assert.Equal(-270.0, min);
            Assert.Equal(1372.0, max);
        }

        [Fact]
        public void ACurrentLoopDataSheetWithItsOwnLogicKeepsTheCurrentEndsInMilliamperes()
        {
            var sensor = (CurrentLoopSensor)SensorManager.Instance.CreateSensor(SensorType.CURRENTLOOP, "Pressure", false);
            var template = new Perception.ILO.Engine.CComTedsTemplate { TemplateID = 36 };
            // The data sheet is read by position: a logic other than 0, and the physical values at 4 and 20 mA.
            for (int i = 0; i <= (int)Perception.ILO.Engine.Teds_PropertyType.VT_VSatPoint2; i++)
            {
                var type = Perception.ILO.Engine.Teds_PropertyType.VT_Logic;
                object value = 1;
                // The VT_VOutLL position carries the physical value 0.0, and the VT_VSatPoint2
                // position carries 250.0.
                if (i == (int)Perception.ILO.Engine.Teds_PropertyType.VT_VOutLL)
                {
                    type = Perception.ILO.Engine.Teds_PropertyType.VT_VOutLL;
                    value = 0.0;
                }
                else if (i == (int)Perception.ILO.Engine.Teds_PropertyType.VT_VSatPoint2)
                {
                    type = Perception.ILO.Engine.Teds_PropertyType.VT_VSatPoint2;
                    value = 250.0;
                }
                template.Properties.Add(new TedsProperty { PropertyType = type, Value = value });
            }
            var tedsSensor = new Perception.ILO.Engine.CComTedsSensor();
            tedsSensor.Templates.Add(template);

            // GetMethod by name alone is enough here, though it throws if the name is overloaded.
            typeof(Sensor).GetMethod("SetSensorSpecificLinearization", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(sensor, new object[] { tedsSensor });

            sensor.GetLinearizationSettings(out SensorLinearizationType linearization, out Array factors, out SensorLinConversionType conversion);
            Assert.Equal(SensorLinearizationType.Linear, linearization);
            Assert.Equal(SensorLinConversionType.UseFactory, conversion);
            // The factors are two points: 4 mA gives 0.0 and 20 mA gives 250.0, the two values
            // placed in the template.
            Assert.Equal(new[] { 4.0, 0.0, 20.0, 250.0 }, factors.Cast<double>());
        }

        [Fact]
        public void AnRpmSensorWithoutATimerCounterFrequencyRequiresNone()
        {
            var sensor = (RPMSensor)SensorManager.Instance.CreateSensor(SensorType.RPM, "Shaft", false);
            var channel = new Channel();
            // The channel has every capability the sensor asks for, over any value, but no frequency.
            SensorManager.Instance.SensorSupportedByTargetEx(channel, sensor, out var reason, out Array caps, out Array capValues, out var unsupported, out Array clipped, false, false);
            // When caps is null the loop is skipped; otherwise each capability gets the widest
            // double range.
            foreach (int capability in caps ?? new int[0])
                channel.Ranges[capability] = new[] { double.MinValue, double.MaxValue };

            // 0 (or -1) means no frequency is set.
            sensor.SetSetting(SensorSettingType.SENSORSETTING_TIMERCOUNTER_FREQUENCY, 0.0);

            // With the frequency at 0 and every capability covered, the match succeeds with reason
            // 0.
            Assert.True(SensorManager.Instance.SensorSupportedByTargetEx(channel, sensor, out reason, out caps, out capValues, out unsupported, out clipped, false, false));
            Assert.Equal(0, (int)reason);
        }
    }
}
