/*
 * Turns TEDS data into sensor objects. ReadVirtualTEDS loads a CComTedsSensor from a file through
 * CSensorFactory. It then picks the transducer template by its ID and maps that ID, plus one
 * property value for one template kind, to a SensorType. SensorManager.Instance creates the
 * sensor, which gets its identity fields and then receives the TEDS sensor for its own settings.
 * Calibration templates are matched by a separate ID range that the read path does not use, and
 * the static helpers index properties by type and test for missing values.
 */
using System;
using System.Collections.Generic;
using PerceptionCommon;
using System.Windows.Forms;
using Perception.ILO.Engine;


namespace Perception.SensorManagement
{
    public class CTedsSupport
    {
              

        /// <summary>
        /// Builds a lookup keyed by property type. When a type appears more than once, the first
        /// occurrence in enumeration order is kept and later ones are skipped, so no duplicate-key
        /// exception is thrown.
        /// </summary>
        internal static Dictionary<Teds_PropertyType, ITedsProperty> GetVTedsProperties(ITedsProperties sensorProps)
        {
           
            Dictionary<Teds_PropertyType, ITedsProperty> vTedsProperties = new Dictionary<Teds_PropertyType, ITedsProperty> ();
            foreach (ITedsProperty vprop in sensorProps)
            {
                if (!vTedsProperties.ContainsKey(vprop.PropertyType))
                {
                    vTedsProperties.Add(vprop.PropertyType, vprop);
                }
            }
            return vTedsProperties;
        }

        /// <summary>
        /// Treats a missing property and a property whose Value is null the same way, so callers
        /// need only one check.
        /// </summary>
        internal static bool IsNull(ITedsProperty itfTedsProperty)
        {
            if (itfTedsProperty == null || itfTedsProperty.Value == null)
            {
                return true;
            }
            return false;
        }
   
        /// <summary>
        /// Returns the first template, in list order, whose ID is 25–39 or 43, or whose
        /// manufacturer ID is 31 with template ID 10 or 11. Returns null if the list is empty or
        /// nothing matches. For example, templates with IDs 40 then 33 yield the 33 one.
        /// </summary>
        public CComTedsTemplate GetTransducerTemplate(ITedsSensor tedsSensor)
        {
            if (tedsSensor.Templates.Count == 0)
            {
                return null;
            }
            ITedsTemplate itfThisTemplate = null;
            // The foreach casts each item to CComTedsTemplate, so an item of another type throws
            // InvalidCastException.
            foreach (CComTedsTemplate template in tedsSensor.Templates)
            {
                itfThisTemplate = (ITedsTemplate)template;
                if ((itfThisTemplate.TemplateID >= 25 && itfThisTemplate.TemplateID <= 39)
                    || itfThisTemplate.TemplateID == 43
                    || (itfThisTemplate.ManufacturerID == 31 
                    && (itfThisTemplate.TemplateID == 10 || itfThisTemplate.TemplateID == 11)))
                {
                    return template;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same first-match scan for IDs 40–42, a range disjoint from the transducer IDs,
        /// so one template never satisfies both methods.
        /// </summary>
        public CComTedsTemplate GetCalibrationTemplate(ITedsSensor tedsSensor)
        {
            if (tedsSensor.Templates.Count == 0)
            {
                return null;
            }
            ITedsTemplate itfThisTemplate = null;
            foreach (CComTedsTemplate template in tedsSensor.Templates)
            {
                itfThisTemplate = (ITedsTemplate)template;
                if (itfThisTemplate.TemplateID >= 40 && itfThisTemplate.TemplateID <= 42)
                {
                    return template;
                }
            }

            return null;
        }

 



        /// <summary>
        /// Read VTeds file from disk and return a preliminary Sensor object with limited population. Used when calling a new sensor to the experiment
        /// </summary>
        /// <param name="file"></param>
        public ISensor    ReadVirtualTEDS(string file)
        {
            ISensorFactory sensorFactory;
            sensorFactory = new CSensorFactory();
            CComTedsSensor tedsSensor = sensorFactory.CreateTedsSensorFromTedFile(file);

            ISensor sensor = null;

            // With no transducer template the file yields null instead of a sensor. A file that
            // holds only calibration templates ends here.
            CComTedsTemplate transducerTemplate = GetTransducerTemplate(tedsSensor);
            if (transducerTemplate == null)
            {
                // it's possibly a calibration file
                return null;
            }

            // An unmapped template gives SensorType -1. Whatever CreateSensor makes of that, a
            // null result ends the read with null.
            sensor = SensorManager.Instance.CreateSensor(
                GetSensorType(transducerTemplate.Properties, transducerTemplate.TemplateID), string.Empty);
            
            if (sensor == null)
            {
                return null;
            }

            // ID and Model both come from ModeNumber. ManufacturerID is shown through the
            // Manufacturers enum, so an ID with no named member prints as its number.
            sensor.ID = tedsSensor.ModeNumber.ToString();
            sensor.SerialNumber = tedsSensor.SerialNumber.ToString();
            sensor.Manufacturer = ((Manufacturers)tedsSensor.ManufacturerID).ToString();
            sensor.Model = tedsSensor.ModeNumber.ToString();

            // The cast requires CreateSensor to return the concrete Sensor class; any other
            // ISensor implementation throws InvalidCastException. SetSensorSpecificSettings then
            // fills in the template-specific settings from the TEDS data.
            Perception.SensorManagement.Sensor pSensor = (Perception.SensorManagement.Sensor)sensor;
            pSensor.SetSensorSpecificSettings(tedsSensor);

            return sensor;
        }


        /// <summary>
        /// Starts at -1 and keeps that value for any template ID not listed in the switch, so
        /// callers get an out-of-range type rather than an exception.
        /// </summary>
        private SensorType GetSensorType(CComTedsProperties sensorProps, int templateId)
        {
            SensorType sensorType = (SensorType)(-1);

            switch ((TedsTemplatesEnum)templateId)
            {
                case TedsTemplatesEnum.Strain_Gage:
                    sensorType = SensorType.Strain;
                    break;
                case TedsTemplatesEnum.Bridge_Sensors:
                    sensorType = SensorType.Bridge;
                    break;
                case TedsTemplatesEnum.HighLevel_Voltage_Output_Sensors:
                    sensorType = SensorType.Voltage;
                    break;
                case TedsTemplatesEnum.Current_Loop_Output_Sensors:
                    sensorType = SensorType.CurrentLoop;
                    break;
                case TedsTemplatesEnum.Thermocouple:
                    sensorType = SensorType.ThermoCouple;
                    break;
                case TedsTemplatesEnum.Resistance_Temperature_Detectors_RTDs:
                    sensorType = SensorType.RTD;
                    break;
                case TedsTemplatesEnum.Resistance_Sensors:
                    sensorType = SensorType.Resistance;
                    break;
                case TedsTemplatesEnum.AC_Linear_Rotary_Variable_Differential_Transformer:
                    sensorType = SensorType.LVDT;
                    break;
                case TedsTemplatesEnum.SELDAVIK_Inductive_Displacement_Transducer:
                    sensorType = SensorType.InductiveDisplacement;
                    break;
                case TedsTemplatesEnum.SELDAVIK_Frequency_Pulse_Sensor:
                    // For frequency/pulse sensors, property 4 decides the type: a value of 0 gives
                    // Encoder, 5 gives Tachometer, and anything else, or missing properties,
                    // leaves -1.
                    if (sensorProps != null && sensorProps.Count >= 4 && sensorProps[4] != null)
                    {
                        // Convert.ToInt32 throws if the property value cannot be converted to a
                        // number.
                        switch (Convert.ToInt32(sensorProps[4].Value))
                        {
                            case 0:
                                sensorType = SensorType.Encoder;
                                break;
                            case 5:
                                sensorType = SensorType.Tachometer;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    sensorType = (SensorType)(-1);
                    break;
            }

            return sensorType;

        }
   
    }
}
