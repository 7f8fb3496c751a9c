using System;
using System.Collections.Generic;
using Engine = Perception.ILO.Engine;
using Perception.ILO;
using PerceptionCommon;
using Perception.SensorManagement.Properties;
using System.Runtime.InteropServices;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using System.Linq;

namespace Perception.SensorManagement
{
    /// <summary>
    /// defines a CurrentLoop sensor
    /// </summary>
    [ComVisible(true)]
    public class CurrentLoopSensor : Sensor
    {
         /// <summary>
        /// constructor setting defaults
        /// </summary>
        public CurrentLoopSensor()
            : base(SensorType.CL, 
                new AmplifierType[] { AmplifierType.CLS, AmplifierType.FieldCurrent})
        {
            // The sensor is marked read-only before any defaults are written.
            base.SetStatus = SensorStatusMask.Readonly;

            SetSetting(SensorSettingType.Offset, 0);
            // The overload limit is below the underload limit here, -10 against 10; keep the pair
            // as it is, since nothing shown reorders them.
            SetSetting(SensorSettingType.OverloadLimit, -10);
            SetSetting(SensorSettingType.UnderloadLimit, 10);
            SetSetting(SensorSettingType.SignalCoupling, Engine.CtrlChannelSignalCoupling.eDevSignalCoupling_DC);
            SetSetting(SensorSettingType.Units, "mA");
            SetSetting(SensorSettingType.GraphUnits, "mA");
            // The four factors are read in pairs: 4 mA maps to 0 and 20 mA maps to 10, the usual 4
            // to 20 mA loop scaled onto 0 to 10.
            SetLinearizationSettings(SensorLinearizationType.Linear, new double[]{4.0,0.0,20.0,10.0}.ToArray(), SensorLinConversionType.UseFactory);

            // reset sensor specific TEDS settings to itself
            SetSetting(SensorSettingType.MinValue, null);
            // These nulls clear values a TEDS record may carry that have no meaning for a current
            // loop; SignalCoupling is cleared as well, overriding the DC coupling set just above.
            SetSetting(SensorSettingType.NominalChargeSensitivity, null);
            SetSetting(SensorSettingType.RangeMode, null);
            SetSetting(SensorSettingType.SignalCoupling, null);

            // Current-loop readings are never treated as an RMS range.
            RMSRange = false;
        }

        /// <summary>
        /// Checks if the sensor mode given is possible with the channel
        /// </summary>
        /// <param name="SensorSettingType"></param>
        /// <param name="newVal"></param>
        internal override void CheckRequiredChannelCapabilities(SensorSettingType SensorSettingType, object newVal)
        {
            // The switchable-loop capability is registered before the base check, so the base sees
            // the requirement for an Offset change.
            if(SensorSettingType == PerceptionCommon.SensorSettingType.Offset)
            {
                SetRequiredChannelCapabilities((int)Engine.ChanEngineeringMode.eDevEngineeringMode_CLSwitchable, newVal);
            }
            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);
        }

        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            // A stored record may fill MinValue and charge sensitivity through the base, so both
            // are cleared again afterwards together with RMSRange.
            base.SetSensorSpecificSettings(dbRow);

            SetSetting(SensorSettingType.MinValue, null);
            SetSetting(SensorSettingType.NominalChargeSensitivity, null);
            RMSRange = false;
        }

        /// <summary>
        /// (Re)sets multiple sensor settings to the value given in the TEDS
        /// </summary>
        /// <param name="tedsSensor"></param>
        internal override void SetSensorSpecificSettings(Engine.ITedsSensor tedsSensor)
        {
            base.SetSensorSpecificSettings(tedsSensor);

            //get transducer information
            Engine.ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (tedsTemplate == null) return;

            Dictionary<Engine.Teds_PropertyType, Engine.ITedsProperty> VTedsTypes = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);
            Engine.ITedsProperty prop;

            // set sensor specific TEDS settings
            VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_NomSensitivity, out prop);
            if (!IsNull(prop))
            {
                SetSetting(SensorSettingType.Offset, prop.Value);
            }

            // Indexing Properties directly, unlike the dictionary lookups above, assumes the
            // template always has a physical-units entry; a missing one throws rather than being
            // skipped.
            SetSetting(SensorSettingType.Units, GetPhysicalUnit((PhyscialUnits)Convert.ToInt32(tedsTemplate.Properties[(int)Engine.Teds_PropertyType.VT_PhysicalUnits].Value)));
        }

        /// <summary>
        /// sets sensor specific linearizations according to the TEDS
        /// </summary>
        /// <param name="tedsSensor"></param>
        internal override void SetSensorSpecificLinearization(Engine.ITedsSensor tedsSensor)
        {
            base.SetSensorSpecificLinearization(tedsSensor);

            // return without modification if null
            if (tedsSensor == null) return;

            // try to retrieve TEDS template and retrieve its properties
            Engine.ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (tedsTemplate == null) return;

            Engine.ITedsProperty prop;
            Dictionary<Engine.Teds_PropertyType, Engine.ITedsProperty> VTedsTypes = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

            bool bIncomplete = false;
            double dOUnderrange = 0, dOOverrange = 0, dOSlope = 0, dOOffset = 0;

            // determine logical output value of CL device, based on TEDS property 4: Logic
            if (Convert.ToInt32(tedsTemplate.Properties[(int)Engine.Teds_PropertyType.VT_Logic].Value).Equals(0))
            {
                dOUnderrange = 4.0;
                dOOverrange = 20.0;
            }
            else
            {
                PerceptionCommon.SensorLinearizationType e1 = PerceptionCommon.SensorLinearizationType.Linear;
                PerceptionCommon.SensorLinConversionType e2 = PerceptionCommon.SensorLinConversionType.UseFactory;
                System.Array o = null;

                GetLinearizationSettings(out e1, out o, out e2);
                if ((e1 == PerceptionCommon.SensorLinearizationType.Linear) && (e2 == PerceptionCommon.SensorLinConversionType.UseFactory) && (o != null) && (o.Length == 4))
                {
                    // The factors are already in mA, as this class writes them; for example 4.0
                    // stays 4.0.
                    dOUnderrange = (double)o.GetValue(0);
                    dOOverrange = (double)o.GetValue(2);
                }
                else
                {
                    // When the current linearization is not a four-factor linear table, no
                    // electrical end points are known and the existing linearization is kept.
                    return; // don't need to do anything, this data would be right already.
                }
            }

            // The TEDS lower output value becomes the physical value paired with the low current
            // end.
            VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_VOutLL, out prop);
            if (prop == null) bIncomplete = true; else dOSlope = Convert.ToDouble(prop.Value);

            VTedsTypes.TryGetValue(Engine.Teds_PropertyType.VT_VSatPoint2, out prop);
            // The second saturation point becomes the physical value paired with the high current
            // end.
            if (prop == null) bIncomplete = true; else dOOffset = Convert.ToDouble(prop.Value);

            // sensor specific items are described in TEDS terms.  Convert to the way THIS Linearization is described, continue with the sanity check
            if (!bIncomplete)
            {
                // Factor order is low electrical, low physical, high electrical, high physical,
                // matching the constructor default {4, 0, 20, 10}.
                double[] factors = { dOUnderrange, dOSlope, dOOverrange, dOOffset };
                this.SetLinearizationSettings(SensorLinearizationType.Linear, factors.ToArray(), SensorLinConversionType.UseFactory);
            }
        }

        /// <summary>
        /// Returns the sensor's min and max readings allowed in mA
        /// </summary>
        /// <param name="tedsSensor"></param>
        /// <param name="dMinElectrical"></param>
        /// <param name="dMaxElectrical"></param>
        internal override void GetSpecificTEDSTemplateValues(Engine.ITedsSensor tedsSensor, out double dMinElectrical, out double dMaxElectrical)
        {
            // Both outputs start at zero, so a null sensor or missing template returns 0 to 0.
            dMinElectrical = 0.0;
            dMaxElectrical = 0.0;

            if (tedsSensor == null) return;

            //get transducer information
            Engine.ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
            if (tedsTemplate == null) return;

            Dictionary<Engine.Teds_PropertyType, Engine.ITedsProperty> VTedsTypes = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

            // determine logical output value of CL device, based on TEDS property 4: Logic
            if (Convert.ToInt32(tedsTemplate.Properties[(int)Engine.Teds_PropertyType.VT_Logic].Value).Equals(0))
            {
                dMinElectrical = 4.0;
                dMaxElectrical = 20.0;
            }
            else
            {
                base.GetSpecificTEDSTemplateValues(tedsSensor, out dMinElectrical, out dMaxElectrical);
            }

        }

        /// <summary>
        /// Sensor.ToString() override
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return SensorID.CURRENT_LOOP;
        }

        /// <summary>
        /// Gets the name prefix
        /// </summary>
        protected override string DefaultNamePrefix
        {
            get { return Resources.IDS_NAME_PREFIX_CURRENTLOOP; }
        }

    }
}
