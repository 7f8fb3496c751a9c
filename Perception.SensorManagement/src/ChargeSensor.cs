/*
 * Piezo charge sensor model. It fixes the conditioner to charge measurement with DC-only coupling
 * and coulomb units, and it reports the piezo charge ID as its name.
 */
namespace Perception.SensorManagement
{
	using System.Runtime.InteropServices;

	using PerceptionCommon;
	using Perception.SensorManagement.Properties;
	using ILO;
	using Perception.ILO.Engine;

	[ComVisible(true)]
	public class ChargeSensor : Sensor
	{
		public ChargeSensor() : base(SensorType.Charge, new AmplifierType[] {AmplifierType.Charge})
		{
			SetStatus = SensorStatusMask.OutOfRange;
			SetSetting(SensorSettingType.SignalConSignalConditionerMode, CtrlChannelSignalConditionerMode.MeasurementCharge);
			SetSetting(SensorSettingType.SignalConSignalCoupling, CtrlChannelSignalCoupling.OnlyDCCoupling);
			SetSetting(SensorSettingType.SignalConOutputUnit, "C");
			SetSetting(SensorSettingType.SignalConInputSignalUnit, "C");
		}

		protected override string DefaultNamePrefix
		{
			get
			{
				return Resources.IDS_NAME_PREFIX_CHARGE;
			}
		}

		public override string ToString()
		{
			return(SensorID.PIEZO_CHARGE);
		}

		/// <summary>
		/// For capability 401 the base receives null instead of the caller's list. Every other
		/// capability passes its values through unchanged.
		/// </summary>
		internal override void SetRequiredChannelCapabilitiesList(int capabilities, System.Collections.Generic.List<double> lstNewValues)
		{
			if (capabilities == 401)
			{
				lstNewValues = null;
			}
			base.SetRequiredChannelCapabilitiesList(capabilities, lstNewValues);
		}
    }
}
