/*
 * Bridge sensor model that turns database rows and TEDS templates into bridge-amplifier settings.
 * It picks the bridge completion type, derives the sensitivity from linearization points or TEDS
 * ranges, and finds the bridge resistance. The constructor seeds defaults, and the two
 * SetSensorSpecificSettings overloads later overwrite them. Both overloads run the base class
 * first and then replace or add the bridge-specific values. ToString maps the stored completion
 * type back to a sensor ID string.
 */
namespace Perception.SensorManagement
{
	using System;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	using PerceptionCommon;
	using Perception.SensorManagement.Properties;
	using Perception.SensorManagement.DatabaseSupport.HBMDB;
	using Perception.Win32;

	using Perception.ILO;
	using Perception.ILO.Engine;
	using Engine = Perception.ILO.Engine;

	[ComVisible(true)]
	public class BridgeSensor : Sensor 
	{
		/// <summary>
		/// Seeds the defaults for a new bridge sensor: measurement-bridge conditioner mode,
		/// out-of-range status, a 212000 carrier frequency, V output over mV/V input, and an
		/// unknown transducer. A later database or TEDS load replaces the settings it covers.
		/// </summary>
		public BridgeSensor() : base(SensorType.Bridge, new AmplifierType[] {AmplifierType.Standard})
		{
			SetSetting(SensorSettingType.SignalConSignalConditionerMode, CtrlChannelSignalConditionerMode.MeasurementBridge);
			SetStatus = SensorStatusMask.OutOfRange;
			SetSetting(SensorSettingType.SignalConMeasurementBridgeExcitationFrequency, 0);
			SetSetting(SensorSettingType.SignalConOutputUnit, "V");
			SetSetting(SensorSettingType.SignalConInputSignalUnit, "mV/V");
			SetSetting(SensorSettingType.SignalConSyncCapabilities, 0);
			SetSetting(SensorSettingType.SignalConCarrierFrequency, 212000);
			SetSetting(SensorSettingType.SignalConBridgeZeroingType, 0);
			SetSetting(SensorSettingType.SignalConBridgeTransducerType, BSTransducerType.Unknown);
		}

		/// <summary>
		/// Offers Full, Half and Quarter completion in that order. Index 0 is the Full mode only
		/// when the list arrives empty, because any entries already in it come first.
		/// </summary>
		internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, 
			ref string strModesDescription, ref string strModesToolTipText)
		{
            
			//--------------------------------------------------------
			lstSensorModes.Add(new SensorMode(this, SensorSettingType.SignalConBridgeCompletionType, 
				CtrlChannelBridgeCompletionType.Full, 
				Resources.IDS_BRIDGE_COMPLETION_TYPE_FULL));
			//--------------------------------------------------------
			lstSensorModes.Add(new SensorMode(this, SensorSettingType.SignalConBridgeCompletionType, 
				CtrlChannelBridgeCompletionType.Half, 
				Resources.IDS_BRIDGE_COMPLETION_TYPE_HALF));
			//--------------------------------------------------------
			lstSensorModes.Add(new SensorMode(this, SensorSettingType.SignalConBridgeCompletionType, 
				CtrlChannelBridgeCompletionType.Quarter, 
				Resources.IDS_BRIDGE_COMPLETION_TYPE_QUARTER));

			SetSupportedSensorMode(lstSensorModes[0]);
			strModesDescription = Resources.IDS_BRIDGE_COMPLETION_TYPE_DESCR;
			strModesToolTipText = Resources.IDS_SENSORMODE_TTTEXT_BRIDGE;
		}

		/// <summary>
		/// A change of excitation voltage also registers channel capability 903 with the new value.
		/// Every setting, including that one, still goes through the base check afterwards.
		/// </summary>
		internal override void CheckRequiredChannelCapabilities(SensorSettingType SensorSettingType, object newVal)
		{
			if (SensorSettingType == SensorSettingType.SignalConMeasurementBridgeExcitationVoltage)
			{
				SetRequiredChannelCapabilities(903, newVal);
			}
			base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);
		}

		/// <summary>
		/// Builds bridge settings from a database row in a fixed order: nominal range, base
		/// settings, completion type, excitation frequency, sensitivity, then resistance.
		/// </summary>
		internal override void SetSensorSpecificSettings(SenPara dbRow)
		{
			double nominalSensitivity = 0;
			// The nominal sensitivity is the larger magnitude of the two range limits, for example
			// Range 2 and RangeMin -3 give 3. Without a Range it stays 0, even if RangeMin is set.
			if (dbRow.Range.HasValue)
			{
				nominalSensitivity = Math.Abs(dbRow.Range.Value);
				if (dbRow.RangeMin.HasValue)
					nominalSensitivity = Math.Max(nominalSensitivity, Math.Abs(dbRow.RangeMin.Value));
			}

			base.SetSensorSpecificSettings(dbRow);
			// The base call has just run, so these lines override what it set. An unknown or
			// unlisted database bridge type falls back to Full completion.
			switch (dbRow.GetBridgeType(dbRow.SensorType))
			{
				case BridgeType.Quarter:
					SetSetting(SensorSettingType.SignalConBridgeCompletionType, CtrlChannelBridgeCompletionType.Quarter);
					break;
				case BridgeType.Half:
					SetSetting(SensorSettingType.SignalConBridgeCompletionType, CtrlChannelBridgeCompletionType.Half);
					break;
				case BridgeType.Unknown:
				case BridgeType.Full:
				default:
					SetSetting(SensorSettingType.SignalConBridgeCompletionType, CtrlChannelBridgeCompletionType.Full);
					break;
			}
			SetSetting(SensorSettingType.SignalConMeasurementBridgeExcitationFrequency, dbRow.ExcitationFrequency);

			// The sensitivity stays at 1 when there is no linearization data or the calculation
			// throws. If the calculation returns NaN, NaN is stored.
			double sensitivity = 1;
			if (m_arrLinData != null)
			{
				try
				{
					// The list is built from a clone, so CalcSensitivityInVperV works on a copy
					// rather than the sensor's own array.
					double[] values = m_arrLinData.Clone() as double[];
					if (values != null)
					{
						List<double> arrList = new List<double>(values);
						sensitivity = CalcSensitivityInVperV(arrList, nominalSensitivity);
					}
				}
				catch (Exception exc)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
				}
			}
			SetSetting(SensorSettingType.SensorManagementSensitivity, sensitivity);

			// The fixed table for known sensor types comes first. The row's own resistance is used
			// only when the table gives NaN and the stored value is positive. If neither yields a
			// number, the setting is left untouched.
			double resistance = GetBridgeResistance((short)dbRow.SensorType.Value);
			if (double.IsNaN(resistance))
			{
				if (dbRow.Resistance.HasValue)
				{
					if (dbRow.Resistance.Value > 0)
						resistance = dbRow.Resistance.Value;
				}
			}
			if (!double.IsNaN(resistance))
			{
				SetSetting(SensorSettingType.SensorManagementBridgeResistance, resistance);
			}
			SetSetting(SensorSettingType.SensorManagementNominalSensitivity, nominalSensitivity);
		}

		/// <summary>
		/// Two points use the nominal value divided by the second entry, for example 1000 / 2 = 500
		/// gives 0.5. Four points use the ratio |v3 - v1| / |v2 - v0|: [0, 0, 1000, 2] gives 0.002,
		/// so 1000 / 0.002 = 500000 gives 500. Any other count, or a null list, returns NaN. The
		/// final division by 1000 converts mV/V to V/V.
		/// </summary>
		public static double CalcSensitivityInVperV(List<double> lstValues, double dNominalValue)
		{
		    if (lstValues == null)
		        return double.NaN;

		    double slope = double.NaN;
		    if (lstValues.Count == 2)
		    {
		        double val2 = lstValues[1];
		        slope = dNominalValue / val2;
		    }
		    else if (lstValues.Count == 4)
		    {
		        double val2 = Math.Abs(lstValues[3] - lstValues[1]);

		        double fact1 = Math.Abs(lstValues[2] - lstValues[0]);
		        double val1 = val2 / fact1;
		        slope = dNominalValue / val1;
            }
            if (double.IsNaN(slope))
                return double.NaN;
            return slope / 1000;// 1mV/V = 1/1000 V/V
        }

		/// <summary>
		/// Maps known sensor type codes to fixed resistance values. Any other code returns NaN,
		/// which tells the caller to fall back to the database value.
		/// </summary>
		private double GetBridgeResistance(int SensorType)
		{
			// we need to check for 1k-web-sensors!!!
			switch (SensorType)
			{
				case SELDAVIKSensorTypes.IDS_4L_VIERTEL_1000:
					return 1000;
				case SELDAVIKSensorTypes.IDS_3L_VIERTEL_1000:
					return (1000);
				case SELDAVIKSensorTypes.IDS_3L_VIERTEL_700:
					return (700);
				case SELDAVIKSensorTypes.IDS_3L_VIERTEL_350:
					return (350);
				case SELDAVIKSensorTypes.IDS_3L_VIERTEL_120:
					return (120);
				case SELDAVIKSensorTypes.IDS_4L_VIERTEL_700:
					return (700);
				case SELDAVIKSensorTypes.IDS_4L_VIERTEL_350:
					return (350);
				case SELDAVIKSensorTypes.IDS_4L_VIERTEL_120:
					return (120);
				case SELDAVIKSensorTypes.IDS_DMS_HALB_700:
					return (700);
				case SELDAVIKSensorTypes.IDS_DMS_HALB_350:
					return (350);
				case SELDAVIKSensorTypes.IDS_DMS_HALB_120:
					return (120);
				case SELDAVIKSensorTypes.IDS_DMS_VOLL_700:
					return (700);
				case SELDAVIKSensorTypes.IDS_DMS_VOLL_350:
					return (350);
				case SELDAVIKSensorTypes.IDS_DMS_VOLL_120:
					return (120);
				default:
					return (double.NaN);
			}
		}

		/// <summary>
		/// Without a sensor or a transducer template the method returns before the base call, so
		/// nothing at all changes.
		/// </summary>
		internal override void SetSensorSpecificSettings(ITedsSensor tedsSensor)
		{
			if (tedsSensor == null)
				return;

			ITedsTemplate template = m_TedsSupport.GetTransducerTemplate(tedsSensor);
			if (template == null)
				return;

			base.SetSensorSpecificSettings(tedsSensor);

			ITedsProperty property;
			Dictionary<Engine.Teds_PropertyType, ITedsProperty> dict = CTedsSupport.GetVTedsProperties(template.Properties);
			// TryGetValue sets the out variable to null when a key is missing. Reusing property
			// for each lookup therefore never carries over a stale value.
			dict.TryGetValue(Engine.Teds_PropertyType.Bridge_Type, out property);
			if (IsNull(property) == false)
			{
				// The completion type mapping has no Unknown case. Any value other than Quarter or
				// Half gives Full.
				switch ((BridgeTypeTeds)Convert.ToInt32(property.Value))
				{
					case BridgeTypeTeds.Quarter:
						SetSetting(SensorSettingType.SignalConBridgeCompletionType, CtrlChannelBridgeCompletionType.Quarter);
						break;
					case BridgeTypeTeds.Half:
						SetSetting(SensorSettingType.SignalConBridgeCompletionType, CtrlChannelBridgeCompletionType.Half);
						break;
					case BridgeTypeTeds.Full:
					default:
						SetSetting(SensorSettingType.SignalConBridgeCompletionType, CtrlChannelBridgeCompletionType.Full);
						break;
				}
			}

			dict.TryGetValue(Engine.Teds_PropertyType.RecExcitation, out property);
			if (IsNull(property) == false)
			{
				SetSetting(SensorSettingType.SignalConMeasurementBridgeExcitationVoltage, property.Value);
			}

			// The output unit comes from the template's property at index 1, not from the
			// dictionary lookup.
			SetSetting(SensorSettingType.SignalConOutputUnit, GetPhysicalUnit((PhyscialUnits)Convert.ToInt32(((ITedsProperties)template.Properties)[1].Value)));

			ITedsProperty prop2;
			ITedsProperty prop3;
			dict.TryGetValue(Engine.Teds_PropertyType.Physical_Max, out prop3);
			ITedsProperty prop4;
			dict.TryGetValue(Engine.Teds_PropertyType.Physical_Min, out prop4);
			dict.TryGetValue(Engine.Teds_PropertyType.Sensor_Output_Max, out property);
			dict.TryGetValue(Engine.Teds_PropertyType.Sensor_Output_Min, out prop2);

			// Worked example: a physical max of 100 and min of -100 give a nominal value of 100.
			// Output max 0.002 and min -0.002 give (0.004) * 1000 = 4, so the slope is 100 / 4 =
			// 25. Then 100 / 25 = 4, and 4 / 1000 = 0.004 is stored as the sensitivity.
			double nominalVal = Double.NaN;
			if (IsNull(prop3) == false && IsNull(prop4) == false)
				nominalVal = Math.Max(Math.Abs(Convert.ToDouble(prop3.Value)), Math.Abs(Convert.ToDouble(prop4.Value)));

			double slope = Double.NaN;
			if (IsNull(prop3) == false && IsNull(prop4) == false && IsNull(property) == false && IsNull(prop2) == false)
			{
				double val1 = Convert.ToDouble(prop3.Value);
				double val2 = (Convert.ToDouble(property.Value) - Convert.ToDouble(prop2.Value)) * 1000.0;
				// A zero output span leaves the slope NaN. The sensitivity is then not written and
				// keeps its previous value.
				if (val2 != 0)
					slope = val1 / val2;
			}

			double vperV = Double.NaN;
			double tmpVal = Double.NaN;
			if (double.IsNaN(slope) == false)
			{
				vperV = nominalVal / slope;
				tmpVal = vperV / 1000.0;
				SetSetting(SensorSettingType.SensorManagementSensitivity, tmpVal);
			}

			dict.TryGetValue(Engine.Teds_PropertyType.Bridge_Resistance, out property);
			// ILO can not handle NaNs!!!
			if (IsNull(property) == false && double.IsNaN(Convert.ToDouble(property.Value)) == false)
			{
				SetSetting(SensorSettingType.SensorManagementBridgeResistance, property.Value);
			}

			// This is stored even when it is NaN, which happens when either physical limit is
			// missing.
			SetSetting(SensorSettingType.SensorManagementNominalSensitivity, nominalVal);

			// make sure TEDS sensors are NON_TEDS DC sensors!
			SetSetting(SensorSettingType.SignalConBridgeZeroingType, 0);
		}

		/// <summary>
		/// After the base linearization, a four-entry Student's t polynomial has its entries 0 and
		/// 2 multiplied by 1000 and written back. Entries 1 and 3, and every other linearization
		/// type, are left as the base set them.
		/// </summary>
		internal override void SetSensorSpecificLinearization(ITedsSensor tedsSensor)
		{
			base.SetSensorSpecificLinearization(tedsSensor);

			SensorLinearizationType type;
			Array arrData = null;
			SensorLinConversionType convType;
			GetLinearizationSettings(out type, out arrData, out convType);
			if (type == SensorLinearizationType.SensLinearizationTypePolynomial &&
				convType == SensorLinConversionType.SensorLinConversionTypeStudentsT &&
				arrData != null && arrData.Length == 4)
			{
				arrData.SetValue(((double)arrData.GetValue(0)*1000), 0);
				arrData.SetValue(((double)arrData.GetValue(2)*1000), 2);

				SetLinearizationSettings(type, arrData, convType);
			}
		}

		/// <summary>
		/// If the stored value cannot be cast to a completion type, the failure is reported and
		/// Full is assumed. Unknown is shown as a quarter bridge here, whereas the database load
		/// turns an unknown bridge type into Full.
		/// </summary>
		public override string ToString()
		{
			object val = null;
			GetSetting(SensorSettingType.SignalConBridgeCompletionType, out val);
			ILO.Engine.CtrlChannelBridgeCompletionType defVal = ILO.Engine.CtrlChannelBridgeCompletionType.Full;
			try
			{
				defVal = (ILO.Engine.CtrlChannelBridgeCompletionType)val;
			}
			catch (Exception exec)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exec);
			}

			switch (defVal)
			{
				case ILO.Engine.CtrlChannelBridgeCompletionType.Quarter:
				case ILO.Engine.CtrlChannelBridgeCompletionType.Unknown:
					return(SensorID.BRIDGE_QUARTER);
				case ILO.Engine.CtrlChannelBridgeCompletionType.Half:
					return(SensorID.BRIDGE_HALF);
				default:
					return(SensorID.BRIDGE_FULL);
			}
		}

		protected override string DefaultNamePrefix
		{
			get
			{
				return Resources.IDS_NAME_PREFIX_BRIDGE;
			}
		}
	}
}
