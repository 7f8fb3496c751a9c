using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.Win32;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using PerceptionCommon;

namespace Perception.SensorManagement
{
	[ComVisible(true)]
	public class FrequencySensor : TCChannelSensorBase
	{
		#region Ctors
		/// <summary>
		/// Public parameterless constructor for COM clients; marks the sensor activated, unlike the
		/// internal constructor that subclasses chain to.
		/// </summary>
		public FrequencySensor()
			: this(PerceptionCommon.SensorType.FREQUENCY)
		{
			SetStatus = PerceptionCommon.SensorStatusMask.ACTIVATED;
		}

		/// <summary>
		/// Lets subclasses reuse the frequency setup under their own sensor type while keeping the
		/// FREQUENCY amplifier and the kHz units.
		/// </summary>
		internal FrequencySensor(PerceptionCommon.SensorType sensorType)
            : base(sensorType, new PerceptionCommon.AmplifierType[] { PerceptionCommon.AmplifierType.FREQUENCY })
		{
			// set defaults
            SetSetting(PerceptionCommon.SensorSettingType.PHYSICAL_UNIT, "kHz");
            // Both units default to kHz, which is why values read in Hz from data sheets are
            // divided by 1000 further down.
            SetSetting(PerceptionCommon.SensorSettingType.ELECTRICAL_UNIT, "kHz");
		}
		#endregion

		#region Abstract implementation
        internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
        {
            // The order here matters: the first entry added becomes the default supported mode
            // below.
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.IMP_UNIDIRECTIONAL, Properties.Resources.IDS_TIMERCOUNTER_TYPE_UNI));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.IMP_BIDIRECTIONAL, Properties.Resources.IDS_TIMERCOUNTER_TYPE_BI));
            lstSensorModes.Add(new SensorMode(this, PerceptionCommon.SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.QUADRATURE, Properties.Resources.IDS_TIMERCOUNTER_TYPE_QUADRATURE));
            // Unidirectional impulse counting is the default mode because it is added first.
            SetSupportedSensorMode(lstSensorModes[0]);

            strModesDescription = Properties.Resources.IDS_FREQUENCY_TYPE;
            strModesToolTipText = Properties.Resources.IDS_SENSORMODE_TTTEXT_FREQUENCY;
        }
       
        protected override string DefaultNamePrefix 
        { 
            get{  return Properties.Resources.IDS_NAME_PREFIX_FREQUENCY;  } 
        }

        /// <summary>
        /// Take sensor specific database settings
        /// </summary>
        /// <param name="dbRow">Database driver's row object</param>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            base.SetSensorSpecificSettings(dbRow);
            // Quadrature is tested before bidirectional, so a row that matches both ends up in
            // quadrature mode.
            if (IsQuadratureMode( dbRow ) )
            {
                // == Quadrature
                SetSetting(SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.QUADRATURE);
            }
            else if( IsBiDirectionalMode( dbRow ) )
            {
                // == Bidirectional
                SetSetting(SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.IMP_BIDIRECTIONAL);
            }
            else
            {
                // == Standard
                SetSetting(SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.IMP_UNIDIRECTIONAL);
            }
        }

        /// <summary>
        /// Get sensor specific and common TEDS properties of digital sensors
        /// </summary>
        /// <param name="tedsSensor">TEDS transducer node</param>
        internal override void SetSensorSpecificSettings( ITedsSensor tedsSensor )
        {
            if( tedsSensor == null )
                return;

            ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (tedsTemplate == null)
                return;

            // The base settings are applied only once a transducer template exists; a null sensor
            // or template leaves every setting untouched.
            base.SetSensorSpecificSettings(tedsSensor);

        	// Only template 10 from manufacturer 31 carries the frequency-specific properties; any
        	// other template keeps just the base settings.
        	if( tedsTemplate.TemplateID != 10 ||
				tedsTemplate.ManufacturerID != 31)
				return;

        	Dictionary<Teds_PropertyType, ITedsProperty> amplifierProperties = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);
        	ITedsProperty amplifierProperty;

			// TIMERCOUNTER_TYPE IMP_UNIDIRECTIONAL, IMP_BIDIRECTIONAL, QUADRATURE
        	// Count Direction Mode. Describes the interpretation of count evaluation signals in case of a digital
        	// sensor.
        	// 0 Defined elsewhere.
        	// 1 Bi-directional counter.
        	// 2 µP
        	// 4 A counts up, B determines direction.
        	// 5 A counts up and B counts down, each counts twice on rising and falling edges of both evaluation
        	// signals.
			SetSetting(SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.IMP_UNIDIRECTIONAL);
			amplifierProperties.TryGetValue(Teds_PropertyType.CountDirectionMode, out amplifierProperty);
        	if (amplifierProperty != null)
        	{
				// Convert.ToInt32 throws if the value cannot be converted, so a malformed property
				// stops the rest of this method.
				switch (System.Convert.ToInt32(amplifierProperty.Value))
				{
					case 0:			// defined elsewhere
						break;
					case 1:			// Bi-directional counter
						SetSetting(SensorSettingType.TIMERCOUNTER_TYPE,	CtrlTimerCounterMode.IMP_BIDIRECTIONAL);
						break;
					case 2:			// µP
						// Code 2 is treated the same way as a bi-directional counter.
						SetSetting(SensorSettingType.TIMERCOUNTER_TYPE, CtrlTimerCounterMode.IMP_BIDIRECTIONAL);
						break;
					case 4:			// A counts up, B determines direction
						SetSetting(SensorSettingType.TIMERCOUNTER_TYPE,	CtrlTimerCounterMode.QUADRATURE);
						break;
					case 5:			//  A counts up and B counts down, each counts twice on rising 
									//  and falling edges of both evaluation signals.
						SetSetting(SensorSettingType.TIMERCOUNTER_TYPE,	CtrlTimerCounterMode.QUADRATURE);
						break;
				}
			}

        	amplifierProperties.TryGetValue(Teds_PropertyType.NominalFrequency, out amplifierProperty);
        	if (!IsNull(amplifierProperty))
			{
				SetSetting(SensorSettingType.EXCITATION_VALUE, amplifierProperty.Value);
			}

        	ITedsProperty amplifierProperty2;
        	amplifierProperties.TryGetValue(Teds_PropertyType.MaxMechanic, out amplifierProperty);
			amplifierProperties.TryGetValue(Teds_PropertyType.MinMechanic, out amplifierProperty2);
        	// The range is set only when both limits are present, so it is never left half
        	// updated.
        	if (!IsNull(amplifierProperty) && !IsNull(amplifierProperty2))
        	{
        		// The data sheet limits are in Hz and are scaled to kHz, e.g. 5000 Hz becomes a
        		// range maximum of 5.
        		SetSetting(SensorSettingType.RANGE_Max, System.Convert.ToDouble(amplifierProperty.Value) / 1000.0);
        		SetSetting(SensorSettingType.RANGE_Min, System.Convert.ToDouble(amplifierProperty2.Value) / 1000.0);
				// The range is taken as given limits rather than an RMS range.
				RMSRange = false;
			}
		}

		internal override void SetSensorSpecificLinearization(ITedsSensor tedsSensor)
		{
			// units must be kHz instead Hz
			base.SetSensorSpecificLinearization(tedsSensor);

			PerceptionCommon.SensorLinearizationType linType;
			PerceptionCommon.SensorLinConversionType linConvType;
			System.Array arr = null;
			GetLinearizationSettings(out linType, out arr, out linConvType);
			// Only a plain two-point table of four values is rescaled; any other linearization is
			// left as it is.
			if(linType == SensorLinearizationType.NO_LIN &&
				linConvType == PerceptionCommon.SensorLinConversionType.NONE &&
				arr != null && arr.Length == 4)
			{
				// Entries 0 and 2 are the frequency values and go from Hz to kHz, e.g. 2000
				// becomes 2; entries 1 and 3 stay unchanged.
				arr.SetValue((double)arr.GetValue(0)  / 1000.00, 0);
				arr.SetValue((double)arr.GetValue(2)  / 1000.00, 2);
				SetLinearizationSettings(linType, arr, linConvType);
			}
		}

        /// <summary>
        /// Returns String that specifies the current instance of the TimeCounter
        /// </summary>
        /// <returns>String that specifies the current instance of the TimeCounter</returns>
        public override string ToString()
        {
            // this cast is safe because the timer counter mode is always a CtrlTimerCounterMode
            object tc = null;
            GetSetting(PerceptionCommon.SensorSettingType.TIMERCOUNTER_TYPE, out tc);

            CtrlTimerCounterMode tcMode = CtrlTimerCounterMode.IMP_UNIDIRECTIONAL;
            try
            {
                // If the cast fails, an assertion is raised and the name falls back to the
                // unidirectional ID.
                tcMode = (CtrlTimerCounterMode)tc;
            }
            catch (System.Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }

            switch (tcMode)
            {
                case CtrlTimerCounterMode.IMP_UNIDIRECTIONAL:
                    return SensorID.FREQUENCY_UNI;
                case CtrlTimerCounterMode.IMP_BIDIRECTIONAL:
                    return SensorID.FREQUENCY_BI;
                case CtrlTimerCounterMode.QUADRATURE:
                    return SensorID.FREQUENCY_QUAD;
                default:
                    percLib32.PERC_ASSERT_FAILURE_MSG("Unsupported TimeCounter mode.");
                    // Placeholder name returned for a mode this class does not define.
                    return "???";
            }
        }
		#endregion
    }
}
