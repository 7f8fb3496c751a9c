/*
 * Models an inductive bridge transducer. The constructor defaults to bridge supply, a full-bridge
 * transducer, carrier frequency 212000 and mV/V as the electrical unit. Settings then arrive
 * either from a database row or from a TEDS template. Both paths derive the bridge completion
 * type, excitation, a bridge sensitivity divided by 1000, resistance and mechanical range. After
 * the TEDS settings, the linearization table is rescaled by 1000. ToString maps the stored
 * completion type back to a sensor ID.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using Perception.Win32;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using PerceptionCommon;
namespace Perception.SensorManagement
{
	[ComVisible(true)]
	public class InductiveBridgeSensor : Sensor
	{
		#region SELDAVIK Physical units
		/// <summary>
		/// The member order matches the integer unit code read from TEDS template property 1, from
		/// 0 Meter to 4 Degrees. Each member name is also used as a resource key in
		/// GetPhysicalUnit_SELDAVIK.
		/// </summary>
		private enum SELDAVIK_PhysicalUnits
		{
			Meter,
			Millimeter,
			Inch,
			Radians,
			Degrees
		};
		#endregion

		#region Ctors
		public InductiveBridgeSensor()
            : base(PerceptionCommon.SensorType.INDUCTIVE_BRIDGE, new PerceptionCommon.AmplifierType[] { PerceptionCommon.AmplifierType.INDUCTIVE })
		{
			// set defaults
			SetSetting(SensorSettingType.SIGNALCONDITIONER_MODE, CtrlChannelSignalConditionerMode.BRIDGE_SUPPLY);
			SetSetting(SensorSettingType.EXCITATION_FREQUENCY, 0);
            SetSetting(SensorSettingType.PHYSICAL_UNIT, "V");
            SetSetting(SensorSettingType.ELECTRICAL_UNIT, "mV/V");
			SetSetting(SensorSettingType.SHUNT_MODE, 0);
			SetSetting(SensorSettingType.CARRIER_FREQUENCY, 212000);	
			SetSetting(SensorSettingType.BRIDGE_SUPPLY_SENSE_MODE, 0);
			SetSetting(SensorSettingType.BS_TRANSDUCER_TYPE, BSTransducerType.FULL_BRIDGE_FEED_TENSION);
		}

		/// <summary>
		/// Offers full, half and quarter bridge completion as selectable modes, each writing
		/// BRIDGE_COMPLETION_TYPE. The first entry, full bridge, becomes the supported default, so
		/// the list order matters.
		/// </summary>
		internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
		{
			lstSensorModes.Add(new SensorMode(this, SensorSettingType.BRIDGE_COMPLETION_TYPE, CtrlChannelBridgeCompletionType.FULL_BRIDGE, Properties.Resources.IDS_BRIDGE_COMPLETION_TYPE_FULL));
			lstSensorModes.Add(new SensorMode(this, SensorSettingType.BRIDGE_COMPLETION_TYPE, CtrlChannelBridgeCompletionType.HALF_BRIDGE, Properties.Resources.IDS_BRIDGE_COMPLETION_TYPE_HALF));
			lstSensorModes.Add(new SensorMode(this, SensorSettingType.BRIDGE_COMPLETION_TYPE, CtrlChannelBridgeCompletionType.QUARTER_BRIDGE, Properties.Resources.IDS_BRIDGE_COMPLETION_TYPE_QUARTER));
			SetSupportedSensorMode(lstSensorModes[0]);

            strModesDescription = Properties.Resources.IDS_BRIDGE_COMPLETION_TYPE_DESCR;
            strModesToolTipText = Properties.Resources.IDS_SENSORMODE_TTTEXT_BRIDGE;
		}

		#endregion

        internal override void CheckRequiredChannelCapabilities(PerceptionCommon.SensorSettingType SensorSettingType, object newVal)
        {
            // set additional capabilities
            if (SensorSettingType == PerceptionCommon.SensorSettingType.EXCITATION_VALUE)
            {
                // A new excitation value also adds requirement 903 with that value before the base
                // checks run. Every other setting goes straight to base.
                SetRequiredChannelCapabilities(903, newVal);
            }

            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);
        }


        /// <summary>
        /// Take sensor specific database settings
        /// </summary>
        /// <param name="dbRow">Database driver's row object</param>
		internal override void SetSensorSpecificSettings(SenPara dbRow)
		{
			base.SetSensorSpecificSettings(dbRow);

			// bridge completion type
			switch (dbRow.GetBridgeType(dbRow.SensorType))
			{
				case BridgeType.Quarter:
					SetSetting(SensorSettingType.BRIDGE_COMPLETION_TYPE, CtrlChannelBridgeCompletionType.QUARTER_BRIDGE);
					break;
				case BridgeType.Half:
					SetSetting(SensorSettingType.BRIDGE_COMPLETION_TYPE, CtrlChannelBridgeCompletionType.HALF_BRIDGE);
					break;
				// Unknown and unlisted bridge types fall back to full bridge, which matches the
				// constructor's full-bridge transducer default.
				case BridgeType.Unknown:
				case BridgeType.Full:
				default:
					SetSetting(SensorSettingType.BRIDGE_COMPLETION_TYPE, CtrlChannelBridgeCompletionType.FULL_BRIDGE);
					break;
			}
			// excitation frequency
			SetSetting(SensorSettingType.EXCITATION_FREQUENCY, dbRow.ExcitationFrequency);

			// adaption of database-routine mV/V <-> mV/V/unit
			double sensitivityMag = 0;
			// sensitivityMag is the larger absolute end of the range, so Range 2 and RangeMin -3
			// give 3. Without Range it stays 0, and RangeMin on its own is ignored.
			if (dbRow.Range.HasValue)
			{
				sensitivityMag = Math.Abs(dbRow.Range.Value);
				if (dbRow.RangeMin.HasValue)
				{
					sensitivityMag = Math.Max(sensitivityMag, Math.Abs(dbRow.RangeMin.Value));
				}
			}

			double deflection = 0;
			// Deflection is Range per unit of the P1X to P2X span. It stays 0 when Range or either
			// point is missing, or when P1X equals P2X, which also avoids a division by zero.
			if (dbRow.Range.HasValue && dbRow.P1X.HasValue && dbRow.P2X.HasValue)
			{
				if ((dbRow.P2X.Value - dbRow.P1X.Value) != 0)
				{
					deflection = dbRow.Range.Value / (dbRow.P2X.Value - dbRow.P1X.Value);
				}
			}

			// With a deflection of 0 the sensitivity is not set.
			if (deflection != 0)
			{
				// Worked example: Range 2, RangeMin -3, P1X 0 and P2X 4 give a magnitude of 3 and
				// a deflection of 0.5. That makes 6 here and 0.006 after the division by 1000
				// below.
				double dSensitivity_muth = sensitivityMag / deflection;

				double dSensitivitySI = dSensitivity_muth / 1000;

				SetSetting(SensorSettingType.BRIDGE_SENSITIVITY, dSensitivitySI);
			}

			// bridge resistance given by the sensor type
			double dBridgeResistance = GetBridgeResistance((short)dbRow.SensorType.Value);

			// if bridge resistance was not calculated, then take the value from the database
			if (Double.IsNaN(dBridgeResistance))
			{
				// The table lookup wins. Only when the sensor type is not in the table is the
				// row's resistance used, and only if it is positive; a zero or negative value
				// leaves NaN and no resistance is set.
				if (dbRow.Resistance.HasValue)
				{
					if (dbRow.Resistance.Value > 0)
					{
						dBridgeResistance = dbRow.Resistance.Value;
					}
				}
			}

			if (!Double.IsNaN(dBridgeResistance))
			{
				SetSetting(SensorSettingType.RESISTANCE_VALUE, dBridgeResistance);
			}

			// set the mechanical range
			SetSetting(SensorSettingType.MECHANICAL_RANGE, sensitivityMag);

			// changing EXCITATION_FREQUENCY changes MODULEID also, let this be the last statement!
			SetSetting(SensorSettingType.EXCITATION_FREQUENCY, dbRow.ExcitationFrequency);

		}

		#region Implementation

		/// <summary>
		/// Take sensor specific TEDS settings
		/// </summary>
		/// <param name="tedsSensor">TEDS transducer node</param>
		internal override void SetSensorSpecificSettings(ITedsSensor tedsSensor)
		{
			if (tedsSensor == null)
				return;

			// Without a transducer template nothing is applied, not even the base settings,
			// because base is called only after this check.
			ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
			if (tedsTemplate == null)
				return;

			base.SetSensorSpecificSettings(tedsSensor);

			Dictionary<Teds_PropertyType, ITedsProperty> amplifierProperties = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);
			ITedsProperty amplifierProperty;

			//BridgeType
			amplifierProperties.TryGetValue(Teds_PropertyType.BridgeType, out amplifierProperty);
			// If BridgeType is absent, the completion type is left unchanged. Any value other than
			// quarter or half maps to full bridge.
			if (!IsNull(amplifierProperty))
			{
				switch ((BridgeTypeTeds)System.Convert.ToInt32(amplifierProperty.Value))
				{
					case BridgeTypeTeds.Quarter:
						SetSetting(SensorSettingType.BRIDGE_COMPLETION_TYPE, CtrlChannelBridgeCompletionType.QUARTER_BRIDGE);
						break;
					case BridgeTypeTeds.Half:
						SetSetting(SensorSettingType.BRIDGE_COMPLETION_TYPE, CtrlChannelBridgeCompletionType.HALF_BRIDGE);
						break;
					case BridgeTypeTeds.Full:
					default:
						SetSetting(SensorSettingType.BRIDGE_COMPLETION_TYPE, CtrlChannelBridgeCompletionType.FULL_BRIDGE);
						break;
				}
			}

			//Excitation value
			amplifierProperties.TryGetValue(Teds_PropertyType.NominalFrequency, out amplifierProperty);
			// NominalFrequency is stored as the excitation value. The excitation frequency instead
			// comes from ExcitationFrequencyForNominal further down.
			if (!IsNull(amplifierProperty))
			{
				SetSetting(SensorSettingType.EXCITATION_VALUE, amplifierProperty.Value);
			}

			//Physical unit
			SetSetting(SensorSettingType.PHYSICAL_UNIT, GetPhysicalUnit_SELDAVIK(
				(SELDAVIK_PhysicalUnits)Convert.ToInt32(tedsTemplate.Properties[1].Value)));

			//excitation frequency
			amplifierProperties.TryGetValue(Teds_PropertyType.ExcitationFrequencyForNominal, out amplifierProperty);
			// This is applied after the physical unit. The unit is read from template property 1
			// directly by index rather than from the property dictionary.
			if (!IsNull(amplifierProperty))
			{
				SetSetting(SensorSettingType.EXCITATION_FREQUENCY, amplifierProperty.Value);
			}
				
			ITedsProperty amplifierProperty1;
			ITedsProperty amplifierProperty2;
			ITedsProperty amplifierProperty3;
			amplifierProperties.TryGetValue(Teds_PropertyType.MaxMechanic, out amplifierProperty);
			amplifierProperties.TryGetValue(Teds_PropertyType.MinMechanic, out amplifierProperty1);

			amplifierProperties.TryGetValue(Teds_PropertyType.MaxEquivalentSignal, out amplifierProperty2);
			amplifierProperties.TryGetValue(Teds_PropertyType.MinEquivalentSignal, out amplifierProperty3);

			// deflectionRange is the larger absolute mechanical limit. It stays NaN unless both
			// MaxMechanic and MinMechanic are present.
			double deflectionRange = double.NaN;
			if (!IsNull(amplifierProperty) && !IsNull(amplifierProperty1))
			{
				deflectionRange = Math.Max(Math.Abs(System.Convert.ToDouble(amplifierProperty.Value)), Math.Abs(System.Convert.ToDouble(amplifierProperty1.Value)));
			}

			double denominator = double.NaN;
			if (!IsNull(amplifierProperty) && !IsNull(amplifierProperty1) && !IsNull(amplifierProperty2) && !IsNull(amplifierProperty3))
			{
				double maxMechanical = Convert.ToDouble(amplifierProperty.Value);
                // The equivalent-signal span is scaled by 1000; for example, MaxEquivalentSignal
                // 0.002 and MinEquivalentSignal -0.002 give 4. A zero span leaves the denominator
                // NaN, so no sensitivity is written.
                double maxEqSignal = (Convert.ToDouble(amplifierProperty2.Value) - Convert.ToDouble(amplifierProperty3.Value)) * 1000;
				if (maxEqSignal != 0)
				{
					denominator = maxMechanical / maxEqSignal;
				}
			}
			double sensitivity = double.NaN;
			double sensitivityInSiUnits = double.NaN;
			if (!double.IsNaN(denominator))
			{
				// Continuing the example with MaxMechanic 10 and MinMechanic -10: the denominator
				// is 10 / 4 = 2.5, the sensitivity is 10 / 2.5 = 4, and 0.004 is stored. Only
				// MaxMechanic enters the denominator, while deflectionRange uses both limits.
				sensitivity = deflectionRange / denominator;
				sensitivityInSiUnits = sensitivity / 1000;
				SetSetting(SensorSettingType.BRIDGE_SENSITIVITY, sensitivityInSiUnits);
			}
	
			ITedsProperty amplifierProperty4;
			amplifierProperties.TryGetValue(Teds_PropertyType.Resistance, out amplifierProperty4);
			// Resistance is written only when the property is present and its value converts to a
			// number other than NaN.
			if (!IsNull(amplifierProperty4) && !double.IsNaN(Convert.ToDouble(amplifierProperty4.Value)))
			{
				SetSetting(SensorSettingType.RESISTANCE_VALUE, amplifierProperty4.Value);
			}

            // This is written unconditionally, so it receives NaN when either mechanical limit is
            // missing.
            SetSetting(SensorSettingType.MECHANICAL_RANGE, deflectionRange);
		}

		internal override void SetSensorSpecificLinearization(ITedsSensor tedsSensor)
		{
			base.SetSensorSpecificLinearization(tedsSensor);

			// units must be mV/V/..  instead V/..
			PerceptionCommon.SensorLinearizationType linType;
			SensorLinConversionType linConvType;
			System.Array arr = null;
			GetLinearizationSettings(out linType, out arr, out linConvType);
			// Only an unlinearized, unconverted four-element table is rescaled. Elements 0 and 2
			// are multiplied by 1000, so 0.002 becomes 2, while elements 1 and 3 are kept and the
			// table is written back. Any other linearization stays as base left it.
			if(linType == SensorLinearizationType.NO_LIN &&
				linConvType == SensorLinConversionType.NONE &&
				arr != null && arr.Length == 4)
			{
				arr.SetValue((double)arr.GetValue(0) * 1000.00, 0);
				arr.SetValue((double)arr.GetValue(2) * 1000.00, 2);
				SetLinearizationSettings(linType, arr, linConvType);
			}
		}
        /// <summary>
		/// Convert the Enum-Value to the physical unit of the SELDAVIK-Software
		/// </summary>
		/// <param name="physicalUnit"></param>
		/// <returns></returns>
		private string GetPhysicalUnit_SELDAVIK(SELDAVIK_PhysicalUnits physicalUnit)
		{
			// The enum member's name, such as Millimeter, is looked up as a key in the assembly's
			// resources. A code outside the enum yields its number as the name. GetString returns
			// null for a missing key, and that null then becomes the physical unit.
			ResourceManager rm = new ResourceManager("Perception.SensorManagement.Properties.Resources",
				Assembly.GetExecutingAssembly());
			string unit = string.Empty;
			unit = rm.GetString(physicalUnit.ToString());

			return unit;
		}
		
		/// <summary>
		/// Bridge has always physical unit Vol per Vol, therefore
		/// linearisation data should not be set for bridges.
		/// </summary>
		internal override bool LinearizationDataNeeded
		{
			get { return false; } 
		}
		#endregion

		#region HelpFunctions
		/// <summary>
		/// Maps known sensor type codes to fixed bridge resistances of 1000, 700, 350 or 120. Every
		/// other code returns NaN, which makes the database path fall back to the row's resistance.
		/// </summary>
		private double GetBridgeResistance(int SensorType)
		{
			switch (SensorType)
			{
				case (int)PerceptionCommon.SensorType.Perc3B_3_G1_1_V33_MICRO_TO_TEN_MILLI:
					return 1000.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_G1_1_V33_MICRO_TO_MILLI:
					return 1000.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_G1_1_V33:
					return 700.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_G1_1_V:
					return 350.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_K1_1_MILLI_TO_KSI:
					return 120.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_G2_2_V33:
					return 700.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_G2_2_V:
					return 350.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_K2_2_KILO:	
					return 120.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_G3_3_V33:
					return 700.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_G3_3_V:
					return 350.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_K3_3:
					return 120.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_G4_4_V33:
					return 700.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_G4_4_V:
					return 350.0;
				case (int)PerceptionCommon.SensorType.Perc3B_3_K4_4:
					return 120.0;
			}

			return double.NaN;
		}
		#endregion
       
        /// <summary>
        /// Returns String that specifies the current instance of the Sensor
        /// </summary>
        /// <returns>String that specifies the current instance of the Sensor</returns>
        public override string ToString()
        {
            // this cast is safe because the bridge completion type is always a CtrlChannelBridgeCompletionType
            object bridgeCompletionType=null;
            GetSetting(PerceptionCommon.SensorSettingType.BRIDGE_COMPLETION_TYPE,out bridgeCompletionType);

            CtrlChannelBridgeCompletionType bcType = CtrlChannelBridgeCompletionType.FULL_BRIDGE;
            // If the stored setting is not a boxed CtrlChannelBridgeCompletionType, the cast
            // throws. The failure is reported through the assert helper and the full-bridge
            // fallback is kept.
            try
            {
                 bcType = (CtrlChannelBridgeCompletionType)bridgeCompletionType;
            }
            catch (System.Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
                
            switch (bcType)
            {
                case CtrlChannelBridgeCompletionType.QUARTER_BRIDGE:
                // The internal full-bridge completion reports as the quarter-bridge ID. Every
                // value not listed here, including full bridge, reports as the full-bridge ID.
                case CtrlChannelBridgeCompletionType.FULL_BRIDGE_INTERNAL:
                    return SensorID.INDUCTIVE_BRIDGE_QUARTER;
                case CtrlChannelBridgeCompletionType.HALF_BRIDGE:
                    return SensorID.INDUCTIVE_BRIDGE_HALF;
                default:
                    return SensorID.INDUCTIVE_BRIDGE_FULL;
            }
        }

        protected override string DefaultNamePrefix
        {
            get { return Properties.Resources.IDS_NAME_PREFIX_IND_BRIDGE; }
        }
	}
}
